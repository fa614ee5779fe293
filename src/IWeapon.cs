/*
 * Weapon contract: fire through a given BulletSpawner and set a paused state.
 */
using UnityEngine;

public interface IWeapon
{
    void Shoot(BulletSpawner tess);

    void Pause(bool state);
}
