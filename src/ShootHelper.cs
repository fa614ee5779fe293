/*
 * Sends a shoot command to the BulletSpawner components in its array, either to all of them or
 * only to those whose id matches.
 */
using UnityEngine;

public class ShootHelper : MonoBehaviour {
    public BulletSpawner[] bulletSpawner;
    public void Shoot() {
        if (bulletSpawner != null) {
            for (int i = 0; i < bulletSpawner.Length; i++) {
                bulletSpawner[i].StartShooting();
            }
        }
    }
    public void ShootID(int id) {
        if (bulletSpawner != null) {
            for (int i = 0; i < bulletSpawner.Length; i++) {
                // Every spawner with a matching id starts, so duplicate ids fire together; no
                // match does nothing.
                if (bulletSpawner[i].id == id) bulletSpawner[i].StartShooting();
            }
        }
    }
}
