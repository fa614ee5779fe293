/*
 * Stretches a box collider along the path the object has covered since Start, and only for the
 * trail's lifetime.
 */
using UnityEngine;

public class StraightTrailCol : MonoBehaviour
{
    public TrailRenderer trail;
    private BoxCollider2D boxCol;
    private float startTime;
    private Vector2 startPos;
    private float colY;

    private void Start() {
        startTime = Time.time;
        boxCol = GetComponent<BoxCollider2D>();
        startPos = transform.position;
        colY = boxCol.size.y;
    }
    private void Update() {
        if (Time.time - startTime < trail.time) {
            // Height is 0.66 times the distance from the start point, so moving 3 units gives
            // 1.98.
            boxCol.size = new Vector2(boxCol.size.x, Vector2.Distance(startPos, transform.position) * 0.66f);
            // The center shifts by half the change in height, keeping one end in place; after
            // trail.time the last size stays.
            boxCol.offset = new Vector2(0f, (colY - boxCol.size.y) / 2f);
        }
    }
}
