/*
 * Turns the sprite into a laser beam that reaches upward, up to 12 units, to the first collider on
 * the target layers. It damages that collider at most once per cd seconds. Turning a laser on or
 * off asks the nearest ancestor LaserPositioning to space out the active lasers again.
 */
using UnityEngine;

public class Laser : MonoBehaviour, IWeapon {
    SpriteRenderer spriteRenderer;
    public LayerMask targetLayerMask;
    public int damage;
    LaserPositioning laserParent;
    float lastDamageTime;
    public float cd = 0.1f;
	void Awake () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Walks up the parents and keeps the first LaserPositioning found.
        for (Transform t = transform.parent; t != null; t = t.parent) {
            laserParent = t.GetComponent<LaserPositioning>();
            if (laserParent != null) break;
        }
	}

    private void OnEnable() {
        laserParent.Reposition();
    }

    private void OnDisable() {
        laserParent.Reposition();
    }

    private void FixedUpdate() {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.up, 12f, targetLayerMask);
        float distance = 12f;
        if (hit.collider != null) {
            distance = Mathf.Abs(hit.point.y - transform.position.y);
            if (Time.time - lastDamageTime >= cd) {
                lastDamageTime = Time.time;
                // Damage is delivered by message, so any component on the hit object with a Damage
                // method receives it, and objects without one are ignored.
                hit.collider.SendMessage("Damage", damage, SendMessageOptions.DontRequireReceiver);
            }
        }
        // The beam shortens at once when blocked closer, but grows back at 20 units per second.
        // Going from 0 to the full 12 units takes 0.6 seconds.
        spriteRenderer.size = new Vector2(spriteRenderer.size.x, (distance < spriteRenderer.size.y) ? distance :
            Mathf.MoveTowards(spriteRenderer.size.y, distance, Time.fixedDeltaTime * 20));

    }

    public void Shoot(BulletSpawner tess) {
    }

    public void Pause(bool state) {
        spriteRenderer.enabled = !state;
        enabled = !state;
    }
}
