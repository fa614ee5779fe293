/*
 * Extends a chain sprite from its pivot toward a target while keeping its box collider the same
 * length, then retracts it to zero after duration. If the tip crosses the screen border while
 * extending, the chain stops there, plays an impact sound and shakes the camera.
 */
using UnityEngine;
using DG.Tweening;
public class Chain : MonoBehaviour {
	public float speed = 1;
	public float duration = 4;
	private SpriteRenderer spriteRenderer;
	private SoundManager sound;
	private BoxCollider2D col;
	private bool moving;
	private bool isThrow = true;
	void Start () {
		sound = GetComponent<SoundManager>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		col = GetComponent<BoxCollider2D>();

	}
	public void ThrowChain (Vector2 position) {
		Vector2 diff = position - (Vector2)transform.position;
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		sound.Play("chain", false, false);
		// The chain grows along its local down axis, so adding 90 points it at the target; a
		// target straight to the right gives 90 degrees, which turns (0,-1) into (1,0).
		transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
		spriteRenderer.size = new Vector2(spriteRenderer.size.x, 0);
		moving = true;
		isThrow = true;
		Invoke("PullChain", duration);
	}
	void PullChain () {
		isThrow = false;
		moving = true;
		sound.Play("reversed", false, false);
	}
	void Update () {
		if (moving) {
			spriteRenderer.size += (isThrow?1:-1) * Vector2.up * speed * Time.deltaTime;
			if (!isThrow) {
				if (spriteRenderer.size.y < 0) {
					moving = false;
					spriteRenderer.size = new Vector2(spriteRenderer.size.x, 0);
				}
			}
			col.size = new Vector2(col.size.x, spriteRenderer.size.y);
			// The collider is offset by half the length downward, so it spans from the pivot to
			// the tip.
			col.offset = new Vector2(col.offset.x, -spriteRenderer.size.y / 2);
		}
		Vector2 end = (Vector2)(transform.position - transform.rotation * (Vector3)(new Vector2(0, spriteRenderer.size.y)));
		if (end.x > GameController.borderScreen.x || end.x < -GameController.borderScreen.x || end.y > GameController.borderScreen.y || end.y < -GameController.borderScreen.y) {
			if (moving && isThrow) {
				moving = false;
				Camera c = GameObject.Find("View Camera").GetComponent<Camera>();
				c.DOKill();
				// The camera is recentred before shaking, so a new shake does not start from an
				// offset left by the previous one.
				c.transform.position = new Vector3(0, 0, -10);
				c.DOShakePosition(0.25f, 0.2f, 50, 90, true);
				sound.Play("impact", false, false);
			}
		}
	}
}
