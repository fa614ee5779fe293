using UnityEngine;

/// <summary>
/// Missile of Mikan's skill: its MovePattern flies it to the target that the skill adds, and
/// Explode leaves the explosion where the missile is and removes the missile.
/// </summary>
public class MissileMikan : MonoBehaviour
{
    [HideInInspector]
    public MovePattern movePattern;

    [SerializeField]
    private GameObject explosion;

    private void Awake()
    {
        movePattern = GetComponent<MovePattern>();
    }

    public void Explode()
    {
        ObjectPool.Instantiates(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
