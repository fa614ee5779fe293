/*
 * After firstDelay, throws the chain at the player, then repeats every delay while loop is set or
 * stops after one throw. With chainOffset 0 the aim gets up to 0.3 units of random jitter;
 * otherwise the direction to the player is rotated by chainOffset degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(Chain))]
public class ChainController : MonoBehaviour {
	public float delay = 7;
	public bool loop;
	public float firstDelay;
	private Vector2 lastPlayerPos;
	private Chain chain;
	public float chainOffset;
    void Start () {
	    StartCoroutine(LoopAroundPlayer());
    }
    IEnumerator LoopAroundPlayer () {
	    chain = GetComponent<Chain>();
		yield return new WaitForSeconds(firstDelay);
		do {
			Vector2 delta = (Vector2)(Quaternion.Euler(0, 0, chainOffset) * (PlayerController.instance.transform.position - transform.position));
			if (chainOffset == 0) {
			    chain.ThrowChain((Vector2)PlayerController.instance.transform.position + (Vector2)Random.insideUnitSphere * 0.3f);
			}
			else {
				chain.ThrowChain((Vector2)transform.position + delta);
			}
			yield return new WaitForSeconds(delay);
		} while (loop);
    }
}
