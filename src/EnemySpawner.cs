/*
 * Endlessly creates a randomly chosen wave prefab and waits that wave's duration before creating
 * the next. With an empty list nothing starts.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour
{
	[SerializeField]
	private EnemyWave[] enemySeq;

	[SerializeField]
	private Vector2 spawnPos;

	[SerializeField]
	private Vector2 randomDelayRange = new Vector2(1f, 2f);

	private void Start()
	{
		if (enemySeq.Length > 0)
		{
			StartCoroutine(SpawnSequence());
		}
	}

	private IEnumerator SpawnSequence()
	{
		while (true)
		{
			// The integer Random.Range excludes the upper bound, so every index from 0 to Length -
			// 1 can be picked.
			EnemyWave spawnedSeq = Instantiate(enemySeq[Random.Range(0, enemySeq.Length)]);
			yield return new WaitForSeconds(spawnedSeq.duration);
			print("seq name: " + spawnedSeq.name);
		}
	}
}
