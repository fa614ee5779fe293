/*
 * Spawns enemies from a prefab list in the order given by enemyID, one every `delay` seconds, each
 * at a random point in a centred area. After each spawn, the spawn point moves by moveAfterSpawn.
 * Mirroring reflects the sequence, its targets and its step across x = 0 before the first spawn. A
 * static count tracks how many sequences are still spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySequence : MonoBehaviour
{
	public MovePattern[] enemies;

	[SerializeField]
	private int[] enemyID;

	[SerializeField]
	private Transform spawnPoints;

	[SerializeField]
	private Vector2 moveAfterSpawn;

	public List<TargetMovement> targets;

	/// <summary>
	/// Goes up when a sequence starts and down only when a non-looping sequence finishes its
	/// spawns.
	/// </summary>
	public static int count = 0;

	public Vector2 spawnArea;

	public float delay;

	public bool mirror;

	public bool loop;

	private int enemyIndex;

	private Vector3 startPos;

	private void Start()
	{
		count++;
		if (mirror)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				// Detaches each target first so that reflecting this object does not carry child
				// targets with it. Translating by -2x turns x into -x for an unrotated transform:
				// x = 3 moves by -6 to -3.
				targets[i].transform.SetParent(null);
				targets[i].transform.Translate(-Vector3.right * targets[i].transform.position.x * 2f);
			}
			transform.Translate(-Vector3.right * transform.position.x * 2f);
			moveAfterSpawn.x = -moveAfterSpawn.x;
		}
		startPos = transform.position;
		StartCoroutine(Spawning());
	}

	private IEnumerator Spawning()
	{
		do
		{
			int i = 0;
			while (i < enemyID.Length)
			{
				// A random offset with each axis in [-size/2, size/2] of spawnArea.
				Vector2 randomArea = new Vector2(Random.Range(-spawnArea.x / 2f, spawnArea.x / 2f), Random.Range(-spawnArea.y / 2f, spawnArea.y / 2f));
				MovePattern spawnedEnemy = Instantiate(enemies[enemyID[i]], transform.position + (Vector3)randomArea, enemies[enemyID[i]].transform.rotation);
				EnemyBundle bundle = spawnedEnemy.GetComponent<EnemyBundle>();
				if (bundle)
				{
					bundle.mirror = mirror;
				}
				// Tells the enemy how far the spawn point has drifted. With a step of (1,0), the
				// third enemy gets (2,0). The drift is not reset between loops.
				spawnedEnemy.targetOffset = transform.position - startPos;
				if (targets.Count > 0)
				{
					// Each enemy gets its own copy of the target list. An empty list leaves the
					// prefab's targets unchanged.
					spawnedEnemy.targets = new List<TargetMovement>(targets);
				}
				yield return new WaitForSeconds(delay);
				transform.Translate(moveAfterSpawn);
				i++;
			}
		}
		while (loop);
		count--;
	}
}
