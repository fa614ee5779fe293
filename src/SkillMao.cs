/*
 * Runs a laser skill that sits on the player. On enable the beam grows to 13 units over one
 * second, with the impact effect and box collider moved in step, and its particles are set to
 * loop. After duration seconds, SkillDone shrinks the width to zero over one second and stops the
 * particles looping.
 */
using DG.Tweening;
using UnityEngine;

public class SkillMao : MonoBehaviour
{
    private LineRenderer line;
    public float duration = 3f;
    public GameObject laserImpact;
    private ParticleSystem[] particles;
    private BoxCollider2D col;
    /// <summary>
    /// Read once in Awake and restored on each enable, so a beam shrunk by SkillDone starts at full
    /// width again.
    /// </summary>
    private float startWidth;

    private void Awake() {
        line = GetComponent<LineRenderer>();
        particles = GetComponentsInChildren<ParticleSystem>();
        startWidth = line.widthMultiplier;
        col = GetComponent<BoxCollider2D>();
    }
    private void OnEnable() {
        float laserLength = 0f;
        laserImpact.SetActive(true);
        line.widthMultiplier = startWidth;
        DOTween.To(() => laserLength, x => laserLength = x, 13f, 1f).SetOptions(false).OnUpdate(() => {
            line.SetPosition(1, Vector3.up * laserLength);
            laserImpact.transform.localPosition = Vector3.up * laserLength;
            // The collider has half the line width and the current length. Its offset is half the
            // length, so the box spans from the origin to the tip; at length 13 its center sits at
            // 6.5.
            col.size = new Vector2(startWidth / 2f, laserLength);
            col.offset = new Vector2(0f, laserLength / 2f);
        }).OnComplete(() => {
            laserImpact.SetActive(false);
        });
        foreach (ParticleSystem particle in particles) {
            ParticleSystem.MainModule mainMod = particle.main;
            mainMod.loop = true;
        }
        // SkillDone is scheduled by its name string, so renaming the method would silently stop
        // the shrink.
        Invoke("SkillDone", duration);
    }
    private void Update() {
        transform.position = PlayerController.instance.transform.position;
    }
    private void SkillDone() {
        float laserWidth = line.startWidth;
        // The width tween writes into widthMultiplier and halves it for the collider width on each
        // update.
        DOTween.To(() => laserWidth, x => laserWidth = x, 0f, 1f).SetOptions(false).OnUpdate(() => {
            line.widthMultiplier = laserWidth;
            col.size = new Vector2(laserWidth / 2f, col.size.y);
            col.offset = Vector2.zero;
        });
        foreach (ParticleSystem particle in particles) {
            ParticleSystem.MainModule mainMod = particle.main;
            mainMod.loop = false;
        }
    }
}
