/*
 * When a skill object is enabled, it sends every tracked enemy bullet back to the pool. While a
 * skill overlaps bullets of the opposing side, which are Player bullets when isEnemy is set, it
 * destroys them on each physics step.
 */
using UnityEngine;
public class Damage : MonoBehaviour {
	public int damageValue;
	public bool isEnemy;
	public bool skill;
	public bool continous;
	void OnEnable () {
		if (skill) {
			if (BulletController.enemyBullets.Count > 0) {
				for (int i = 0; i < BulletController.enemyBullets.Count; i++) {
					ObjectPool.Destroys(BulletController.enemyBullets[i].gameObject);
				}
			}
		}
	}
	void OnTriggerStay2D (Collider2D other) {
		OnTriggerEnter2D(other);
	}
	void OnTriggerEnter2D (Collider2D other) {
		string enemyTag = isEnemy?"Player":"Enemy";
		if (other.tag.StartsWith("Bullet/" + enemyTag)) {
			if (skill) {
				Destroy(other.gameObject);
			}
		}
	}
}
