/*
 * Shows a loading screen. It plays a random sprite-sheet animation, shows a random tip, and cycles
 * the loading text through one, two and three dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    public Text loadingText;
    public Text tipsText;
    public SpriteSheet spriteSheet;
    public string[] tipsList;
    public float dotsDelay = 0.5f;
    void OnEnable() {
        StartCoroutine(Dots());
        spriteSheet.Play(spriteSheet.animations[Random.Range(0, spriteSheet.animations.Length)].name);
        tipsText.text = tipsList[Random.Range(0, tipsList.Length)];
    }

    IEnumerator Dots() {
        int count = 0;
        while(true) {
            string s = "Loading.";
            for (int i = 0; i < count; i++) {
                s += ".";
            }
            loadingText.text =  s;
            // count cycles through 0, 1 and 2, so the text reads "Loading.", "Loading.." and
            // "Loading..." in turn, changing once per second.
            count = (count + 1) % 3;
            yield return new WaitForSeconds(1f);
        }
    }
}
