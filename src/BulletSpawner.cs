/*
 * Fires bullet patterns described by a ShootSpec. Awake shifts the spec by the difficulty spec,
 * and then LoopingShoot runs nested loops of sequences, streams and bursts and works out each
 * shot's angle. It calls Shoot, which instantiates the bullet and copies speed, direction and
 * lateness onto its movePattern. The shooting counter and an optional Animator let several running
 * loops freeze the parent animation together and release it when the last one ends.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class ShootSpec {
	
	public float speed = 1;
	public int loopCount = 1;
	public float loopDelay = 1;
	public int seqCount = 1;
	public float seqDelay = 1;
	public float duration = 5;
	public float bulletDuration = float.PositiveInfinity;
	public int burstCount = 1;
	public float burstDirection;
	public float burstWidth;
	public int streamCount = 1;
	public float streamDelay = 0.2f;
	public float scale = 1;
	public string sfxName = string.Empty;
	public BulletController bullet;
	public float firstDelay;
	public float targetSpeed;
	public float accelerationSpeed;
	public float streamIncreaseSpeed;
	public float burstIncreaseSpeed;
	public bool flipBurst;
	public float flipFlop;
	public bool toPlayer;

	public ShootSpec (bool fromZero = false) {
		if (fromZero) {
			firstDelay = 0;
			speed = 0;
			targetSpeed = 0;
			accelerationSpeed = 0;
			streamIncreaseSpeed = 0;
			burstIncreaseSpeed = 0;
			loopCount = 0;
			loopDelay = 0;
			seqCount = 0;
			seqDelay = 0;
			duration = 0;
			bulletDuration = 0;
			burstCount = 0;
			burstDirection = 0;
			burstWidth = 0;
			streamCount = 0;
			streamDelay = 0;
			scale = 0;
			flipFlop = 0;
		}
	}
	/// <summary>
	/// Adds other, scaled by direction, to each numeric field but subtracts the four delays, so a
	/// positive direction raises speeds and counts while shortening the waits; flipBurst, toPlayer,
	/// sfxName and bullet are not changed.
	/// </summary>
	public void Combine (ShootSpec other, int direction = 1) {
		firstDelay -= other.firstDelay * direction;
		speed += other.speed * direction;
		targetSpeed += other.targetSpeed * direction;
		accelerationSpeed += other.accelerationSpeed * direction;
		streamIncreaseSpeed += other.streamIncreaseSpeed * direction;
		burstIncreaseSpeed += other.burstIncreaseSpeed * direction;
		loopCount += other.loopCount * direction;
		loopDelay -= other.loopDelay * direction;
		seqCount += other.seqCount * direction;
		seqDelay -= other.seqDelay * direction;
		duration += other.duration * direction;
		bulletDuration += other.bulletDuration * direction;
		burstCount += other.burstCount * direction;
		burstDirection += other.burstDirection * direction;
		burstWidth += other.burstWidth * direction;
		streamCount += other.streamCount * direction;
		streamDelay -= other.streamDelay * direction;
		scale += other.scale * direction;
		flipFlop += other.flipFlop * direction;
	}
}
public class BulletSpawner : MonoBehaviour, IWeapon {
	public static GameObject bulletsParent;
	public ShootSpec shootSpec = new ShootSpec();
	/// <summary>
	/// Built with fromZero, so only the values set on it shift shootSpec; with every field at 0,
	/// Combine changes nothing.
	/// </summary>
	public ShootSpec difficulty = new ShootSpec(true);
	public bool shootOnAwake;
	public float rotationSpeed, rotationRange;
	[SerializeField] private Sprite bulletSprite;
	[HideInInspector] private bool paused;
	[HideInInspector] public int shooting;
	private float startTime;
	public bool stopWhenShooting;
	private Animator animator;
	public System.Action preLoop;
	public System.Action postLoop;
	public int id;
	SoundManager sound;
	void Awake () {
		sound = GetComponent<SoundManager>();
		if (bulletsParent == null) {
			bulletsParent = new GameObject("Bullets Parent");
		}
		// When the difficulty cast to int is 1 the multiplier is 0 and the spec is unchanged; at 2
		// a difficulty speed of 0.5 adds 0.5, and at 0 it subtracts 0.5.
		shootSpec.Combine(difficulty, (int)GameController.selectedDifficulty-1);
	}
	void OnEnable () {
		startTime = Time.time;
		if (shootOnAwake) {
			StartCoroutine("LoopingShoot");
		}
	}
	
	public void StartShooting () {
		StartCoroutine("LoopingShoot");
	}
	
	IEnumerator LoopingShoot () {
		int count = 0;
		if (shootSpec.firstDelay > 0) {
			yield return new WaitForSeconds(shootSpec.firstDelay);
		}
		// trueDelay sums the delays scheduled since the last shot, and late is how far real time
		// ran past that schedule; each bullet receives it as movePattern.late.
		float late = 0;
		float trueDelay = 0;
		float lastShoot = Time.time;
		// A loopCount of 0 repeats forever.
		while (count < shootSpec.loopCount || shootSpec.loopCount == 0) {
			// shooting counts the loops in progress, so when StartShooting calls overlap, the
			// animator speed is restored only when the last loop finishes.
			shooting++;
			if (stopWhenShooting) {
				if (animator == null) {
					animator = GetComponentInParent<Animator>();
				}
				animator.speed = 0;
			}
			if (preLoop != null) {
				preLoop();
			}
			for (int i = 0; i < shootSpec.seqCount; i++) {
				if (sound != null) {
					sound.Play("Sequence", false, true);
				}
				for (int ii = 0; ii < shootSpec.streamCount; ii++) {
					if (sound != null) {
						sound.Play("Stream", false, true);
					}
					for (int a = 0; a < shootSpec.burstCount; ++a) {
						if (sound != null) {
							sound.Play("Burst", false, true);
						}
						int addBurst = 1;
						// A width of 0 or 360 means a full ring: the width is stored as 360 and
						// divided by burstCount, so 4 bullets are 90 degrees apart with offsets
						// -180, -90, 0 and 90, and none is doubled at 360.
						if (shootSpec.burstWidth == 0 || shootSpec.burstWidth == 360) {
							shootSpec.burstWidth = 360;
							addBurst = 0;
						}
						late = Time.time - lastShoot - trueDelay;
						float angle;
						if (!shootSpec.toPlayer) {
							// The sweep uses the scheduled shot time rather than the current time,
							// so frame lag does not bend the pattern; rotationSpeed 1 gives 30
							// degrees after 3 seconds.
							angle = (lastShoot + trueDelay - startTime) * 10 * rotationSpeed;
							if (rotationRange > 0) {
								// With a range the sweep ping-pongs around 0: for range 60, angle
								// 50 gives 20, and angle 70, which falls in an odd span, gives 60
								// - 10 - 30 = 20 on its way back.
								if (Mathf.FloorToInt(angle / rotationRange) % 2 != 0) {
									angle = rotationRange - Mathf.Repeat(angle, rotationRange) - rotationRange / 2;
								}
								else {
									angle = Mathf.Repeat(angle, rotationRange) - rotationRange / 2;
								}
							}
							angle += transform.rotation.eulerAngles.z;
						}
						else {
							Vector3 diff = PlayerController.instance.transform.position - transform.position;
							// Bullets travel along Vector3.up rotated by this angle, which points
							// 90 degrees past the Atan2 angle, so the 90 is subtracted.
							angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90;
						}
						// Fan bullets are spread evenly around the middle; with width 90, burstCount 3
						// gives offsets -45, 0 and 45, and burstCount 2 gives -45 and 45. A ring keeps
						// a bullet on the aim direction.
						Shoot(Quaternion.Euler(0, 0, angle + shootSpec.burstWidth / Mathf.Clamp(shootSpec.burstCount-addBurst, 1, float.PositiveInfinity) * (shootSpec.flipBurst?-1:1) * (a - (addBurst == 0 ? shootSpec.burstCount/2 : (shootSpec.burstCount-1)/2f)) + shootSpec.burstDirection) * Vector3.up, late, ii, a);
						trueDelay = 0;
						lastShoot = Time.time;
					}
					if (shootSpec.streamDelay > 0) yield return new WaitForSeconds(shootSpec.streamDelay);
					trueDelay += shootSpec.streamDelay;
				}
				if (shootSpec.seqDelay > 0) yield return new WaitForSeconds(shootSpec.seqDelay);
				trueDelay += shootSpec.seqDelay;
			}
			shooting--;
			if (animator && stopWhenShooting && shooting == 0) {
				animator.speed = 1;
			}
			if (postLoop != null) {
				postLoop();
			}
			// An endless loop with no positive delay waits a frame, so it cannot spin within one.
			if (shootSpec.loopDelay > 0) yield return new WaitForSeconds(shootSpec.loopDelay);
			else if (shootSpec.loopCount == 0 && shootSpec.streamDelay <= 0 && shootSpec.seqDelay <= 0) yield return null;
			trueDelay += shootSpec.loopDelay;
			count++;
		}
	}
	void OnDisable () {
		if (animator != null) {
			// Resets the counter and releases a frozen animation whenever the spawner is disabled.
			shooting = 0;
			animator.speed = 1;
		}
	}
	
	public void Shoot (Vector3 direction, float late = 0, int streamIndex = 0, int burstIndex = 0) {
		// A scale of 0 is read as 1, and the spec keeps that 1 afterward.
		if (shootSpec.scale == 0) {
			shootSpec.scale = 1;
		}
		// While paused, the loop keeps running and its timing advances; only the bullets are
		// skipped.
		if (paused) {
			return;
		}
		// The bullet spawns at the spawner's position, offset on z by the prefab's own z.
		BulletController b = Instantiate(shootSpec.bullet, transform.position + Vector3.forward * shootSpec.bullet.transform.position.z, Quaternion.identity);
		if (shootSpec.sfxName != string.Empty && sound != null) {
			sound.Play(shootSpec.sfxName, false, false);
		}
		if (bulletSprite != null) {
			b.spriteRenderer.sprite = bulletSprite;
		}
		b.transform.localScale = b.transform.localScale * shootSpec.scale;
		b.transform.SetParent(bulletsParent.transform);
		// Speed grows with the bullet's place in the volley: speed 2 with streamIncreaseSpeed 0.5
		// gives the fourth stream (index 3) a speed of 3.5.
		b.movePattern.speed = shootSpec.speed + shootSpec.streamIncreaseSpeed * streamIndex + shootSpec.burstIncreaseSpeed * burstIndex;
		b.movePattern.late = late;
		b.movePattern.directionOffset = shootSpec.flipFlop;
		b.movePattern.direction = direction;
		b.movePattern.targetSpeed = shootSpec.targetSpeed;
		b.movePattern.accelerationSpeed = shootSpec.accelerationSpeed;
		b.duration = shootSpec.bulletDuration;
		// The sign flips on every shot, so consecutive bullets get opposite directionOffset
		// values.
		shootSpec.flipFlop = -shootSpec.flipFlop;
	}
	
	public void Shoot (BulletSpawner tess) {
	}
	
	public void Pause (bool state) {
		paused = state;
	}
}
