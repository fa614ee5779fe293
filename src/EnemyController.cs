/*
 * Enemy health, damage intake and death rewards built on HitAble. Each enabled enemy registers in
 * the static allEnemies list and leaves it when destroyed. Hits from player bullets come through
 * the trigger callbacks; continuous damage sources stay in `inside` and deal damage every physics
 * step until they exit. Die grants score and drops only when health has run out, and in every case
 * destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : HitAble
{
	[HideInInspector]
	public MovePattern movePattern;

	[HideInInspector]
	public BulletSpawner bulletSpawner;

	[SerializeField]
	protected float powerPlus;

	[SerializeField]
	protected float skillPlus;

	[SerializeField]
	protected float crystalChance;

	public bool isBoss;

	public bool shootOnDie;

	public int score;

	private static int enemyKillCount = 0;

	public static List<EnemyController> allEnemies = new List<EnemyController>();

	private SpriteRenderer sprite;

	/// <summary>
	/// Holds each overlapping continuous-damage collider with its Damage component. Entries are
	/// added on enter and removed on exit.
	/// </summary>
	private Dictionary<Collider2D, Damage> inside = new Dictionary<Collider2D, Damage>();

	protected override void Start()
	{
		base.Start();
		bulletSpawner = GetComponentInChildren<BulletSpawner>();
	}

	private void OnEnable()
	{
		// Health is reset on each enable as well as on first spawn.
		health = defHealth;
		allEnemies.Add(this);
	}

	private void Awake()
	{
		movePattern = GetComponent<MovePattern>();
		sprite = GetComponentInChildren<SpriteRenderer>();
	}

	protected virtual void FixedUpdate()
	{
		foreach (Damage value in inside.Values)
		{
			Damage(value.damageValue);
		}
	}

	public override void Die()
	{
		base.Die();
		if (health <= 0)
		{
			enemyKillCount++;
			GameController.AddScore(score);
			// The counter is static and shared by all enemies, so the sound plays on every 25th
			// kill in the session.
			if (enemyKillCount % 25 == 0)
			{
				PlayerController.instance.soundManager.Play("Enemy Kill", false, false);
			}
			float skillAmount = 0f;
			// Spawns pickups until their total value reaches skillPlus. skillPlus 2.5 with a
			// pickup worth 1 spawns three. The pickup's value must be positive or the loop never
			// ends. The power loop below works the same way.
			while (skillAmount < skillPlus)
			{
				Instantiate(GameController.instance.skillUpPref, transform.position, Quaternion.identity);
				skillAmount += GameController.instance.skillUpPref.skillPlus;
			}
			float powerAmount = 0f;
			while (powerAmount < powerPlus)
			{
				Instantiate(GameController.instance.powerUpPref, transform.position, Quaternion.identity);
				powerAmount += GameController.instance.powerUpPref.powerPlus;
			}
			float chanceScale = 1f;
			switch (GameController.selectedDifficulty)
			{
			case Difficulty.easy:
				chanceScale = 0.5f;
				break;
			case Difficulty.normal:
				chanceScale = 1f;
				break;
			case Difficulty.hard:
				chanceScale = 1.3f;
				break;
			}
			// Scales the drop chance by difficulty. For example, 0.4 on hard gives 0.52, and on
			// easy gives 0.2.
			if (Random.Range(0f, 1f) <= crystalChance * chanceScale)
			{
				Instantiate(GameController.instance.CrystalDropPref, transform.position, Quaternion.identity);
			}
			if (shootOnDie)
			{
				// Starts the final volley before the Destroy below, which Unity defers to the end
				// of the frame.
				bulletSpawner.StartShooting();
			}
		}
		Destroy(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Bullet/Player"))
		{
			Damage damage = other.GetComponent<Damage>();
			if (damage)
			{
				// A skill hit takes away all remaining health from non-boss enemies. Bosses take
				// its normal damage value.
				if (damage.skill && !isBoss)
				{
					Damage(health);
				}
				else
				{
					Damage(damage.damageValue);
				}
				// Only a still-living enemy keeps a continuous source for per-step damage.
				if (health > 0 && damage.continous)
				{
					inside.Add(other, damage);
					print("added");
				}
			}
			else
			{
				Damage(1);
			}
		}
		// Weapons stay off until this trigger meets the collider tagged MainCamera.
		if (other.gameObject.CompareTag("MainCamera") && bulletSpawner)
		{
			bulletSpawner.enabled = true;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (inside.Remove(other))
		{
			print("REMOVED");
		}
	}

	protected virtual void OnDestroy()
	{
		allEnemies.Remove(this);
	}
}
