/*
 * Spawns a fixed group of enemies as children of `bundle`, each at its offset from this object.
 * Each one's own movement is turned off and its rigidbody removed, so the group moves only with
 * the bundle's transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBundle : MonoBehaviour
{
	[System.Serializable]
	private class EnemyAndPos
	{
		[SerializeField]
		internal Vector3 position;

		[SerializeField]
		internal EnemyController enemy;
	}

	[SerializeField]
	private List<EnemyAndPos> enemyAndPos;

	[SerializeField]
	private GameObject bundle;

	public bool mirror;

	private void Start()
	{
		foreach (EnemyAndPos item in enemyAndPos)
		{
			// Negates the stored offset itself. EnemySequence sets `mirror` right after
			// Instantiate and before this Start runs, so the flag is already in place.
			if (mirror)
			{
				item.position.x *= -1f;
			}
			EnemyController enemyController = Instantiate(item.enemy, transform.position + item.position, item.enemy.transform.rotation, bundle.transform);
			enemyController.movePattern.enabled = false;
			Destroy(enemyController.movePattern.rb);
		}
	}
}
