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

	private Dictionary<Collider2D, Damage> inside = new Dictionary<Collider2D, Damage>();

	protected override void Start()
	{
		base.Start();
		bulletSpawner = GetComponentInChildren<BulletSpawner>();
	}

	/// <summary>
	/// Health resets each enable, and the enemy joins the global list until destroyed.
	/// </summary>
	private void OnEnable()
	{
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
		// Colliders held in inside deal their damage every physics step.
		foreach (Damage value in inside.Values)
		{
			this.Damage(value.damageValue);
		}
	}

	public override void Die()
	{
		base.Die();
		// Drops and score happen only when killed by damage; otherwise the enemy is just removed.
		if (health <= 0)
		{
			enemyKillCount++;
			GameController.AddScore(score);
			// The kill sound plays on every 25th kill across all enemies.
			if (enemyKillCount % 25 == 0)
			{
				PlayerController.instance.soundManager.Play("Enemy Kill", false, false);
			}
			float num = 0f;
			// Spawns enough pickups to cover the amount, rounding up; with a prefab value of 0.5
			// and skillPlus 1.2, three drop.
			while (num < skillPlus)
			{
				Object.Instantiate(GameController.instance.skillUpPref, base.transform.position, Quaternion.identity);
				num += GameController.instance.skillUpPref.skillPlus;
			}
			float num2 = 0f;
			while (num2 < powerPlus)
			{
				Object.Instantiate(GameController.instance.powerUpPref, base.transform.position, Quaternion.identity);
				num2 += GameController.instance.powerUpPref.powerPlus;
			}
			// Crystal chance is scaled by difficulty: with chance 0.4, easy gives 0.2 and hard
			// 0.52.
			float num3 = 1f;
			switch (GameController.selectedDifficulty)
			{
			case Difficulty.easy:
				num3 = 0.5f;
				break;
			case Difficulty.normal:
				num3 = 1f;
				break;
			case Difficulty.hard:
				num3 = 1.3f;
				break;
			}
			if (Random.Range(0f, 1f) <= crystalChance * num3)
			{
				Object.Instantiate(GameController.instance.CrystalDropPref, base.transform.position, Quaternion.identity);
			}
			if (shootOnDie)
			{
				bulletSpawner.StartShooting();
			}
		}
		Object.Destroy(base.gameObject);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Bullet/Player"))
		{
			Damage component = other.GetComponent<Damage>();
			if ((bool)component)
			{
				// Skill hits kill non-boss enemies outright.
				if (component.skill && !isBoss)
				{
					this.Damage(health);
				}
				else
				{
					this.Damage(component.damageValue);
				}
				// Continuous damage is tracked only if the enemy survives; a collider entering
				// twice throws on Add.
				if (health > 0 && component.continous)
				{
					inside.Add(other, component);
					print("added");
				}
			}
			else
			{
				this.Damage(1);
			}
		}
		// Shooting starts once the enemy enters the camera trigger.
		if (other.gameObject.CompareTag("MainCamera") && (bool)bulletSpawner)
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
