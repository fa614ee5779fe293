/*
 * Clears the field once on Start: it destroys every tracked enemy bullet, kills each non-boss
 * enemy, and then removes itself.
 */
using UnityEngine;
public class Cleaner : MonoBehaviour {
	void Start () {
		print("cleaning");
		for (int i = 0; i < BulletController.enemyBullets.Count; i++) {
			Destroy(BulletController.enemyBullets[i].gameObject);
		}
		for (int i = 0; i < EnemyController.allEnemies.Count; i++) {
			if (!EnemyController.allEnemies[i].isBoss) {
				EnemyController.allEnemies[i].Die();
			}
		}
		Destroy(gameObject);
	}
	
}
