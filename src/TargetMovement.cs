/*
 * Data for one movement waypoint: speed, turn rate, wait, duration and behavior flags.
 */
using UnityEngine;

public class TargetMovement : MonoBehaviour
{
    [HideInInspector]
    public Vector3 offset;
    /// <summary>
    /// Defaults to infinity, so the waypoint has no time limit unless one is set.
    /// </summary>
    public float duration = Mathf.Infinity;
    public float rotateSpeed;
    public float speed;
    public float wait;
    public bool shoot;
    public bool speedOnly;
    public bool ignoreSpeed;
    private void Awake() {
        // speedOnly replaces the turn rate with a tiny nonzero value rather than zero.
        if (speedOnly) rotateSpeed = 0.00001f;
    }
}
