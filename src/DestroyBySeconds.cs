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
			Object.Destroy(base.gameObject);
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
