/*
 * A serializable pairing of a behaviour with a delay in seconds, shown as one entry in inspector
 * lists.
 */
using UnityEngine;

[System.Serializable]
public class EnemySeqAndDelay
{
	public MonoBehaviour sequence;

	public float delay;
}
