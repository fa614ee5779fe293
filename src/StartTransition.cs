/*
 * A tweened overlay. Awake makes every child sprite renderer transparent. Activate shrinks the
 * overlay from scale 2 to 1 and fades the renderers to 0.7 alpha over half a second. Deactivate
 * grows it back to 2 and fades the renderers out over the same time.
 */
using DG.Tweening;
using UnityEngine;

public class StartTransition : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] renderers;
    private void Awake() {
        // Replaces the serialized array with the renderers found at Awake, including any on this
        // object.
        renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].color = new Color(1, 1, 1, 0);
        }
    }
    public void Activate() {
        transform.localScale = Vector3.one * 2f;
        transform.DOScale(1f, 0.5f);
        print(renderers.Length);
        for (int i = 0; i < renderers.Length; i++) {
            // Resetting alpha to 0 first makes each fade start from transparent.
            renderers[i].color = new Color(1, 1, 1, 0);
            renderers[i].DOFade(0.7f, 0.5f);
        }
    }
    public void Deactivate() {
        transform.DOScale(2f, 0.5f);
        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].DOFade(0f, 0.5f);
        }
    }
}
