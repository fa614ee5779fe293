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

	/// <summary>
	/// Waits delay seconds, then returns to the pool, destroys, or deactivates the object.
	/// </summary>
	private IEnumerator OnActive()
	{
		yield return new WaitForSeconds(delay);
		if (pooled)
		{
			ObjectPool.Destroys(base.gameObject);
		}
		else if (!deactivateOnly)
		{
			// Destroy takes delay again, so the object disappears about twice delay after being
			// enabled.
			Object.Destroy(base.gameObject, delay);
		}
		else
		{
			Deactivate();
		}
	}

	private void Deactivate()
	{
		base.gameObject.SetActive(value: false);
	}
}
