/*
 * Fades an enemy's sprites each frame according to its distance from the player.
 */
using UnityEngine;

public class StealthEnemy : MonoBehaviour
{
    private SpriteRenderer[] rends;
    public float visibleRange = 2f;
    private void Start() {
        rends = GetComponentsInChildren<SpriteRenderer>();
    }
    private void Update() {
        Vector2 dist = transform.position - PlayerController.instance.transform.position;
        foreach(SpriteRenderer s in rends) {
            // Alpha is (range - distance) / range: with range 2, a distance of 0.5 gives 0.75, and
            // a distance of 2 or more gives 0 or less. The RGB values are kept.
            s.color = new Color(s.color.r, s.color.g, s.color.b, (visibleRange - dist.magnitude) / visibleRange);
        }
    }
}
