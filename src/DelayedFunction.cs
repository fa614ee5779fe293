/*
 * Calls a UnityEvent once after `delay` seconds, or again every `delay` seconds while `loop` stays
 * true. `loop` is checked after each call, so clearing it stops the repetition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class DelayedFunction : MonoBehaviour
{
	public UnityEvent functionToCall;

	public float delay;

	public bool loop;

	private IEnumerator Start()
	{
		do
		{
			yield return new WaitForSeconds(delay);
			functionToCall.Invoke();
		}
		while (loop);
	}
}
