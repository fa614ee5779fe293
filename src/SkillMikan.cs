/*
 * Launches one missile per TargetMovement child, each aimed at its own target, 0.05 s apart. After
 * one second it explodes them in launch order with the same spacing, then empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillMikan : MonoBehaviour
{
    public MissileMikan missileMikan;
    private List<MissileMikan> launchedMissiles = new List<MissileMikan>();
    private TargetMovement[] missileTargets;
    private void Awake() {
        // Targets are collected once in Awake, so children added later are not used.
        missileTargets = GetComponentsInChildren<TargetMovement>();
    }
    private void OnEnable() {
        StartCoroutine(Activate());
    }
    private IEnumerator Activate() {
        for (int i = 0; i < missileTargets.Length; i++) {
            MissileMikan spawned = Instantiate(missileMikan, PlayerController.instance.transform.position, Quaternion.identity);
            spawned.movePattern.targets.Add(missileTargets[i]);
            launchedMissiles.Add(spawned);
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < launchedMissiles.Count; i++) {
            launchedMissiles[i].Explode();
            yield return new WaitForSeconds(0.05f);
        }
        // Clearing the list lets a later enable start with no old missiles.
        launchedMissiles.Clear();
    }
}
