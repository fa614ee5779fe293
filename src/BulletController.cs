/*
 * Drives one fired bullet. It tracks enemy bullets in a shared static list, checks for hits, and
 * ends its life after duration or once it leaves the view. A bullet with a Collider2D relies on
 * physics triggers, while one without a collider polls a circle-distance test against the player.
 * When its lifetime runs out, a bullet that also carries a BulletSpawner starts that spawner, so
 * it can break into new bullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BulletController : MonoBehaviour {
	public static int id = 0;
	public MovePattern movePattern;
	[SerializeField] private GameObject collisionEffect;
	private BulletSpawner bulletSpawner;
	[HideInInspector]
	public SpriteRenderer spriteRenderer;
	private Collider2D col;
	[HideInInspector]
	public static List<BulletController> enemyBullets = new List<BulletController>();
	public float duration;
	public LayerMask targetMask;
	private static GameObject bulletCollisionEffects;
	private bool visible;
	public float colRadius = 0.2f;
	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		bulletSpawner = GetComponent<BulletSpawner>();
		// Each new bullet sits a step nearer the camera than the one before, so sprites layer in
		// spawn order; the sixth bullet (id 5) is moved by -0.0005 on z.
		transform.Translate(0, 0, -(id++) * 0.0001f);
		if (bulletCollisionEffects == null) {
			bulletCollisionEffects = new GameObject("Bullet Collision Effects");
		}
	}
	void Start () {
		if (tag == "Bullet/Enemy") {
			enemyBullets.Add(this);
		}
		col = GetComponent<Collider2D>();
		StartCoroutine(BulletDestroy());
		if (col != null) {
			// BulletDestroy was already started, and it keeps running after this behaviour is
			// disabled.
			enabled = false;
		}
		else {
			StartCoroutine(CheckCol());
		}
	}
	void OnBecameVisible() {
		visible = true;
	}
	void OnBecameInvisible() {
		Destroy(gameObject);
	}
	void OnDestroy() {
		if (tag == "Bullet/Enemy") {
			enemyBullets.Remove(this);
		}
	}
	IEnumerator CheckCol() {
		while (true) {
			if (
				tag == "Bullet/Enemy" &&
			    PlayerController.instance.col.enabled &&
			    (PlayerController.instance.col as CircleCollider2D).radius + colRadius >=
			    Vector2.Distance(transform.position, PlayerController.instance.transform.position)
			   ) {
				PlayerController.instance.Colliding(gameObject);
			}
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
	}
	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.CompareTag("Enemy") && !CompareTag("Bullet/Enemy")) {
			ObjectPool.Instantiates(collisionEffect, transform.position, Quaternion.identity).transform.parent = bulletCollisionEffects.transform;
			ObjectPool.Destroys(gameObject);
		}
		else if (other.gameObject.CompareTag("Player")) {
			ObjectPool.Destroys(gameObject);
			enemyBullets.Remove(this);
		}
	}
	void OnDrawGizmosSelected() {
		Gizmos.color = new Color(0, 1, 0);
		Gizmos.DrawWireSphere(transform.position, colRadius);
	}
	IEnumerator BulletDestroy() {
		yield return new WaitForSeconds(duration);
		if (bulletSpawner) {
			bulletSpawner.StartShooting();
		}
		if (tag == "Bullet/Enemy") {
			enemyBullets.Remove(this);
		}
		Destroy(gameObject);
	}
}
