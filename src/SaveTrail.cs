/*
 * When this object is destroyed, the child trail is detached and destroyed trail.time seconds
 * later, so its tail can finish fading.
 */
using UnityEngine;

public class SaveTrail : MonoBehaviour
{
    TrailRenderer trail;

    void Start()
    {
        trail = GetComponentInChildren<TrailRenderer>();
    }

    private void OnDestroy()
    {
        trail.transform.parent = null;
        Destroy(trail.gameObject, trail.time);
    }
}
