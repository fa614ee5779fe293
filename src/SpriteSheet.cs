/*
 * Frame animation over a sprite array, drawn to a SpriteRenderer or, when there is none, to a UI
 * Image. Play stops any running coroutine and starts one for a named range. With no name, it loops
 * animations[0] if loopIdle is set. OnEnable calls Play with no name, so the idle animation starts
 * whenever the object is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AnimateSheet {
    public string name;
    /// <summary>
    /// from and to are inclusive sprite indices; fps sets how long each frame shows.
    /// </summary>
    public int from, to, fps;
}

public class SpriteSheet : MonoBehaviour {
    public Sprite[] sprites;
    public AnimateSheet[] animations;
    public bool loopIdle;
    private int i;
    private SpriteRenderer spriteRenderer;
    private Image image;
    /// <summary>
    /// The running coroutine is kept so that Play can stop it before starting the next one.
    /// </summary>
    private IEnumerator played;
    [HideInInspector]
    public bool playing;
    [HideInInspector]
    public int index;
    /// <summary>
    /// When set, frame delays follow real time instead of scaled game time.
    /// </summary>
    public bool realTime;

    private void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null) {
            image = GetComponent<Image>();
            print(image);
        }
    }
    private void OnEnable() {
        Play();
    }
    private void Update() {
    }
    public void Play(string animationName = "", bool loop = false, float speed = 1f) {
        bool found = false;
        if (played != null) StopCoroutine(played);

        if (animationName == string.Empty) {
            if (loopIdle) {
                // With no name and loopIdle off, nothing starts, but any earlier run has already
                // been stopped.
                played = Playing(animations[0], true, speed);
                StartCoroutine(played);
            }
        }
        else {
            foreach (AnimateSheet a in animations) {
                // Animation names match regardless of case.
                if (string.Compare(a.name, animationName, true) == 0) {
                    played = Playing(a, loop, speed);
                    StartCoroutine(played);
                    found = true;
                }
            }
            if (!found) Debug.LogError("animation " + animationName + " not found!");
        }
    }
    /// <summary>
    /// Shows frames from to to, inclusive. For example, from 2 to 5 at 10 fps shows 4 frames of 0.1
    /// s each, then sets playing to false. With loop set, i wraps back to from, so the run only
    /// ends when it is stopped.
    /// </summary>
    private IEnumerator Playing(AnimateSheet animation, bool loop, float speed) {
        playing = true;
        i = animation.from;
        while (i <= animation.to) {
            if (spriteRenderer)
                spriteRenderer.sprite = sprites[i];
            else
                image.sprite = sprites[i];
            index = i;
            i++;
            if (realTime) {
                float delay = 1f / animation.fps;
                float startTime = Time.realtimeSinceStartup;
                // Checking realtimeSinceStartup every frame keeps the wait running even when
                // Time.timeScale is 0.
                while (Time.realtimeSinceStartup - startTime < delay) {
                    yield return null;
                }
            }
            else {
                // WaitForSeconds uses scaled time, so a timeScale of 0 holds the current frame.
                yield return new WaitForSeconds(1f / animation.fps);
            }
            // The wrap comes after the last frame's delay, so the last frame shows for its full
            // time.
            if (i > animation.to && loop)
                i = animation.from;
        }
        playing = false;
    }
}
