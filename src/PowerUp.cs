/*
 * Runs a collectible pickup. It gets a random impulse sideways and upward on start and is pulled
 * toward the player once within range. Within 0.5 units it disables itself, hides, stops its
 * physics and grants its power, skill charge, score and crystals.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    public float skillPlus;
    public float powerPlus;
    public int scorePlus;
    public int crystalPlus;
    public float maxSpeed = 3;
    public float range = 2;
    float speed;
    public Rigidbody2D rb;
    public SoundManager sound;

    void Start()
    {
        rb.AddForce(new Vector2(Random.Range(-2f, 2f), Random.Range(0f, 2f)), ForceMode2D.Impulse);
    }

    private void OnValidate()
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
    }

    void FixedUpdate()
    {
        Vector2 diff = PlayerController.instance.transform.position - transform.position;
        if (diff.magnitude < .5f)
        {
            this.enabled = false;
            rb.isKinematic = true;
            rb.velocity = Vector2.zero;
            GetComponent<SpriteRenderer>().enabled = false;
            //distribute reward
            PlayerController.instance.currentPowerLevel += powerPlus * (1 + GameController.instance.totalSkinBonus.powerUpRate);
            PlayerController.instance.skillCharge += skillPlus;
            GameController.score += scorePlus;
            GameController.instance.crystalObtained += crystalPlus;
            sound.Play("Buff");
        }
        else if (diff.magnitude < range)
        {
            rb.AddForce(diff.normalized * Time.deltaTime * 400);

            // Keeps the current speed but points it straight at the player, so the pickup heads
            // directly inward.
            rb.velocity = diff.normalized * rb.velocity.magnitude;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0, 1, 0, 0.3f);
        Gizmos.DrawSphere(transform.position, range);
    }
}
