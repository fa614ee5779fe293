/*
 * Spawns objPref under this object's parent right away and again every delay seconds, for as long
 * as this object lives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopInstantiate : MonoBehaviour {
    public float delay;
    public GameObject objPref;
    // Use this for initialization
    IEnumerator Start () {
        while (true) {
            Instantiate(objPref, transform.parent);
            yield return new WaitForSeconds(delay);
        }
	}
}
