/*
 * Shakes the camera named View Camera on every enable. Any running tween is killed and the camera
 * is reset to (0,0,-10) first, so repeated shakes don't drift. It then shakes for 0.5 seconds at
 * strength 0.5 with vibrato 50.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenShake : MonoBehaviour
{
    Camera viewCamera;
    void Awake()
    {
        // The camera is found once by name, so it must exist when this object wakes.
        viewCamera = GameObject.Find("View Camera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        viewCamera.DOKill();
        viewCamera.transform.position = new Vector3(0,0,-10);
        
        viewCamera.DOShakePosition(.5f, .5f, 50, 90, true);
    }

}
