/*
 * Spins the object around its local z axis at rotateSpeed × 10 degrees per second, e.g. 100
 * degrees per second at the default of 10.
 */
using UnityEngine;

public class Rotating : MonoBehaviour
{
    Rigidbody2D rb;
    [SerializeField]
    float rotateSpeed = 10;

    void Start()
    {
        
    }

    void Update()
    {
        transform.localRotation = Quaternion.Euler(0, 0, transform.localEulerAngles.z + (rotateSpeed * 10 * Time.deltaTime));
    }
}
