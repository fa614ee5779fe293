/*
 * Makes a sprite pulse by moving its material's "_Val" float back and forth between the two ends
 * of valueRange, at 3 units per second. Reading Renderer.material gives this renderer its own
 * material copy, so other sprites are not affected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlowingHSV : MonoBehaviour {
    public Vector2 valueRange;
    float speed = 3;
    SpriteRenderer spriteRenderer;
	IEnumerator Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        float val = valueRange.x;
        while (true) {
            while (val < valueRange.y) {
                // The value can pass the range end by up to one frame's step before the direction
                // turns.
                spriteRenderer.material.SetFloat("_Val", val += Time.deltaTime * speed);
                yield return null;
            }
            while (val > valueRange.x) {
                spriteRenderer.material.SetFloat("_Val", val -= Time.deltaTime * speed);
                yield return null;
            }
        }
	}
}
