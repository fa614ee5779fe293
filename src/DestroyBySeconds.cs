/*
 * Ends the object's life `delay` seconds after each enable. Each enable starts a fresh timer.
 */
using UnityEngine;
using System.Collections;

public class DestroyBySeconds : MonoBehaviour
{
	public float delay;

	public bool deactivateOnly;

	public bool pooled;

	private void OnEnable()
	{
		StartCoroutine(OnActive());
	}

	private IEnumerator OnActive()
	{
		yield return new WaitForSeconds(delay);
		// The checks run in order: `pooled` wins over `deactivateOnly`, and in that case the
		// object goes to ObjectPool.Destroys instead of being destroyed or deactivated.
		if (pooled)
		{
			ObjectPool.Destroys(gameObject);
		}
		else if (!deactivateOnly)
		{
			Destroy(gameObject);
		}
		else
		{
			Deactivate();
		}
	}

	private void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
