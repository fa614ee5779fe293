/*
 * Spawns a heart-shaped bullet formation at the player's position and brings it to life in stages.
 * Hearts from the left and right lists appear in pairs, one pair every 0.02 seconds. Two seconds
 * later the even-indexed hearts start their move patterns. Two seconds after that, the odd-indexed
 * hearts still alive start theirs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HeartFormation : MonoBehaviour {
    public List<BulletController> leftHearts;
    public List<BulletController> rightHearts;

    private SoundManager soundManager;
    void Awake() {
        transform.position = PlayerController.instance.transform.position;
        soundManager = GetComponent<SoundManager>();
        StartCoroutine(Appear());
    }

    IEnumerator Appear() {
        // Runs until the longer list is used up, so the two lists can be of different lengths. The
        // appear sound plays on every third index.
        for (int i = 0; i < leftHearts.Count || i < rightHearts.Count; i++){
            if (i % 3 == 0)
                soundManager.Play("appear");
            if (leftHearts.Count > i) {
                leftHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                // The bullet component is enabled here, when the heart appears, while its move
                // pattern stays off for now.
                leftHearts[i].enabled = true;
            }
            if (rightHearts.Count > i) {
                rightHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                rightHearts[i].enabled = true;
            }
            yield return new WaitForSeconds(0.02f);
        }

        yield return new WaitForSeconds(2f);
        
        for (int i = 0; i < leftHearts.Count || i < rightHearts.Count; i+=2) {
            if (leftHearts.Count > i) {
                leftHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                leftHearts[i].movePattern.enabled = true;
            }
            if (rightHearts.Count > i) {
                rightHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                rightHearts[i].movePattern.enabled = true;
            }
        }

        yield return new WaitForSeconds(2f);

        for (int i = 1; i < leftHearts.Count || i < rightHearts.Count; i+=2) {
            // Hearts destroyed during the pauses compare equal to null and are skipped.
            if (leftHearts.Count > i && leftHearts[i] != null) {
                leftHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                leftHearts[i].movePattern.enabled = true;
            }
            if (rightHearts.Count > i && rightHearts[i] != null) {
                rightHearts[i].transform.DORotate(Vector3.zero, 0.5f);
                rightHearts[i].movePattern.enabled = true;
            }
        }
    }

}
