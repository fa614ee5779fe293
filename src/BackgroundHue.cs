using UnityEngine;
using UnityEngine.UI;

public class BackgroundHue : MonoBehaviour
{
    Image image;
    public float speed = 3;
    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
        image.material.SetFloat("_HueShift", 173);
    }

    // Update is called once per frame
    void Update()
    {
        // The value is read back from the material every frame, so the shift grows without bound
        // at speed per second.
        image.material.SetFloat("_HueShift", image.material.GetFloat("_HueShift") + Time.deltaTime * speed);
    }
}
