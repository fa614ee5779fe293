/*
 * Plays the player's special skill. Start creates hidden copies of the skill object and the
 * portrait cut-in. ActivateSkill fades the screen and the line effect in, shows the portrait and
 * then the skill object, and keeps the player's collider off until the skill object's delay has
 * passed. The portrait's onResume callback stops the particles and fades the line out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerSkill : MonoBehaviour
{
    public DestroyBySeconds skillPref;
    public Image lineEffect;

    [SerializeField]
    ParticleSystem particle;
    [HideInInspector]
    public SkillPause potraitPref;
    DestroyBySeconds skillObj;
    Animator potraitAnim;
    SkillPause potraitObj;


    void Start()
    {
        skillPref.gameObject.SetActive(false);
        skillObj = Instantiate(skillPref, skillPref.transform.position, skillPref.transform.rotation);

        potraitPref.gameObject.SetActive(false);
        potraitObj = Instantiate(potraitPref, GameController.instance.canvas.transform, false);
        potraitObj.onResume = () =>
        {
            particle.Stop();
            lineEffect.DOFade(0, 0.5f).SetUpdate(true);
        };
        potraitAnim = potraitObj.GetComponent<Animator>();
    }

    public void ActivateSkill ()
    {
        // While the previous skill object is still active, a new activation does nothing.
        if (skillObj.gameObject.activeSelf)
            return;

        PlayerController.instance.col.enabled = false;
        GameController.FadeScreen(.7f, .5f);
        // SetUpdate(true) runs the fade on unscaled time, so it plays even with the time scale at
        // zero.
        lineEffect.DOFade(1, 0.5f).SetUpdate(true);
        particle.gameObject.SetActive(true);
        StartCoroutine(WaitOneFrame());
        potraitAnim.gameObject.SetActive(true);
        StartCoroutine(SkillDone());
    }

    IEnumerator SkillDone ()
    {
        yield return new WaitForSeconds(skillObj.delay);

        PlayerController.instance.col.enabled = true;
        GameController.FadeScreen(0, 0.5f);
    }

    IEnumerator WaitOneFrame ()
    {
        // Waits 0.1 seconds before showing the skill object.
        yield return new WaitForSeconds(0.1f);
        skillObj.gameObject.SetActive(true);
    }
}
