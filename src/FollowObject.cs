/*
 * Keeps this object at a fixed offset from a target transform, using the offset the two had when
 * Start ran.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour {
    public Transform target;
    Vector3 delta;
	// Use this for initialization
	void Start () {
        delta = transform.position - target.position;
        if (name == "Chain")
            print(delta);
	}
	
	/// <summary>
	/// LateUpdate runs after the target has moved in Update, so the follower does not lag a frame
	/// behind.
	/// </summary>
	void LateUpdate () {
        transform.position = target.position + delta;
	}
}
