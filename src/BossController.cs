/*
 * Runs a boss fight made of phases: each phases entry is an object enabled in turn, with its hit
 * points in healths and its own colored health bar built in Awake. Start hides the bars and runs
 * Warning, which then runs PhaseTransition. When a phase ends, Die drops pickups and advances
 * currentPhase, then either starts the next PhaseTransition or ends the level, after the
 * after-battle dialog if there is one. health holds 99999 between phases and becomes
 * healths[currentPhase] only once the next phase starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BossController : EnemyController
{
    public int[] healths;
    public GameObject[] phases;
    [SerializeField]
    protected int currentPhase;
    public Image healthImage;
    public ShootHelper shootHelper;
    [HideInInspector]
    public Animator animator;
    Collider2D col;
    Vector3 startPos;
    public Animator skill;
    float warningDelay = 3;
    public Action phaseTransitionComplete;
    public int dieDialogIndex;

    SoundManager sound;
    bool ready;

    Action<int, bool> onNextDialog;

    /// <summary>
    /// Indexed by phase number; slots before the starting currentPhase stay null.
    /// </summary>
    Image[] healthImages = new Image[6];

    [SerializeField]
    private StartTransition magicRune;

    /// <summary>
    /// Phases after the current one; e.g. 4 phases at currentPhase 1 gives 2.
    /// </summary>
    int phaseLeft { get { return phases.Length - currentPhase - 1; } }

    protected virtual void Awake()
    {
        sound = GetComponent<SoundManager>();
        // The animator sits on the parent and stays off until a phase begins.
        animator = transform.parent.GetComponent<Animator>();
        animator.enabled = false;
        transform.parent.GetComponentInChildren<Canvas>().worldCamera = GameObject.Find("View Camera").GetComponent<Camera>();
        for (int i = currentPhase; i < phases.Length; i++)
        {
            // Each clone goes to the front of the sibling list, so later phases draw underneath
            // and the current phase's bar covers the next one until it empties.
            healthImages[i] = Instantiate(healthImage, healthImage.transform.parent, false);
            healthImages[i].transform.SetAsFirstSibling();
            healthImages[i].gameObject.SetActive(true);
            Color c = Color.clear;
            // The color depends on how many phases follow i: the last is red, the one before
            // yellow, and so on; e.g. with 3 phases, phase 0 is green.
            switch (phases.Length - i - 1)
            {
                case 0:
                    c = Color.red;
                    break;
                case 1:
                    c = Color.yellow;
                    break;
                case 2:
                    c = Color.green;
                    break;
                case 3:
                    c = Color.cyan;
                    break;
                case 4:
                    c = Color.blue;
                    break;
                case 5:
                    c = Color.magenta;
                    break;
            }
            healthImages[i].color = c;
        }

    }
    protected override void Start()
    {
        base.Start();
        isBoss = true;
        // skill now refers to a clone under the game canvas, so later Play calls act on that
        // clone.
        skill = Instantiate(skill, GameController.instance.canvas.transform, false);
        // Placeholder health until PhaseTransition sets the real value.
        health = 99999;
        col = GetComponentInChildren<Collider2D>();
        // Position the boss moves back to at the start of every phase transition.
        startPos = col.transform.position;
        if (magicRune != null)
        {
            magicRune.Deactivate();
        }
        healthImage.transform.parent.gameObject.SetActive(false);
        StartCoroutine(Warning());
    }

    IEnumerator Warning()
    {
        // The boss starts high up; from level 1 on, the warning window shows for warningDelay
        // seconds, while level 0 skips it and snaps to startPos.
        transform.position = Vector3.up * 5.7f;
        if (GameController.selectedLevel > 0)
        {
            yield return new WaitForSeconds(2);
            GameController.instance.warningWindow.StartTransition();
            yield return new WaitForSeconds(warningDelay);
            GameController.instance.warningWindow.OutTransition(false, false);
        }
        else
            transform.position = startPos;

        StartCoroutine(PhaseTransition());
    }

    protected override void HealthChanged()
    {
        // Die advances currentPhase past the last index, hence the check; e.g. 300 of 1200 hit
        // points fills the bar to 0.25.
        if (currentPhase < phases.Length)
            healthImages[currentPhase].fillAmount = (float)health / (float)healths[currentPhase];
    }

    protected override void Damage(int x)
    {
        base.Damage(x);
    }

    float lastTime;

    public override void Die()
    {
        if (magicRune != null)
        {
            magicRune.Deactivate();
        }
        healthImage.transform.parent.gameObject.SetActive(false);
        // The award drops by 5 for each second spent in the phase since lastTime; e.g. score 1000
        // after 40 seconds adds 800.
        GameController.AddScore(score - (Time.timeSinceLevelLoad - lastTime) * 5f);
        phases[currentPhase].SetActive(false);
        Instantiate(dieEffect, transform.position, Quaternion.identity);

        currentPhase++;
        if (currentPhase < phases.Length)
        {
            float amount = 0;
            // Spawns pickups until their summed value reaches the target; e.g. skillPlus 3 with
            // pickups worth 2 spawns two.
            while (amount < skillPlus)
            {
                Instantiate(GameController.instance.skillUpPref, transform.position, Quaternion.identity);
                amount += GameController.instance.skillUpPref.skillPlus;
            }
            amount = 0;
            while (amount < powerPlus)
            {
                Instantiate(GameController.instance.powerUpPref, transform.position, Quaternion.identity);
                amount += GameController.instance.powerUpPref.powerPlus;
            }

            float c = 1f;
            // Crystal chance is scaled by difficulty and rolled four times independently; e.g.
            // crystalChance 0.2 on hard gives 0.3 per roll.
            switch (GameController.selectedDifficulty)
            {
                case Difficulty.easy:
                    c = 0.5f;
                    break;
                case Difficulty.normal:
                    c = 1f;
                    break;
                case Difficulty.hard:
                    c = 1.5f;
                    break;
            }
            for (int i = 0; i < 4; i++)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= crystalChance*c)
                {
                    {
                        Instantiate(GameController.instance.CrystalDropPref, transform.position, Quaternion.identity);
                    }
                }
            }
        }
        health = 99999;
        print(currentPhase);
        if (currentPhase < phases.Length)
        {
            StartCoroutine(PhaseTransition());
        }
        else
        {
            print("harusnya end");
            PlayerController.instance.PauseShoot(true);
            Instantiate(GameController.instance.cleaner);
            // On the final phase, if an after-battle conversation is found, the explosion and
            // hiding wait for dialog index dieDialogIndex and LevelComplete waits for the dialog's
            // end.
            if (DataStorage.FindConversation(DialogTime.afterBattle, true))
            {
                // Any earlier handler is removed first so only this one stays subscribed.
                DialogSystem.instance.onNextDialog -= onNextDialog;
                onNextDialog = (x, end) => {
                    if (x == dieDialogIndex)
                    {
                        Instantiate(dieEffect, transform.position, Quaternion.identity);
                        gameObject.SetActive(false);
                    }
                    if(end)
                    {
                        print("end");
                        GameController.instance.LevelComplete();
                    }
                };
                DialogSystem.instance.onNextDialog += onNextDialog;
            }
            else
            {
                Instantiate(dieEffect, transform.position, Quaternion.identity);
                gameObject.SetActive(false);
                print("end");
                GameController.instance.LevelComplete();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes so the dialog system no longer calls into this destroyed boss.
        if (onNextDialog != null)
            DialogSystem.instance.onNextDialog -= onNextDialog;
    }

    protected virtual IEnumerator PhaseTransition()
    {
        GameController.FadeScreen(0f, 0.5f);
        yield return new WaitForEndOfFrame();
        Instantiate(GameController.instance.cleaner);
        animator.enabled = false;
        // Moves back at one unit per second, one step per frame, until exactly at startPos.
        while (transform.position != startPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, startPos, Time.deltaTime);
            yield return new WaitForSeconds(0);
        }
        // Only the first phase may wait for a pre-battle dialog; ready becomes true when it ends,
        // otherwise at once.
        if (currentPhase == 0)
        {
            if (DataStorage.FindConversation(DialogTime.preBattle, true))
            {
                onNextDialog = (x, end) => {
                    if (end == true)
                    {
                        ready = true;
                        GameController.instance.StartCoroutine(GameController.instance.ShowStageText());
                        PlayerController.instance.skillCharge = .97f;
                    }
                };
                DialogSystem.instance.onNextDialog += onNextDialog;
            }
            else
            {
                ready = true;
                PlayerController.instance.skillCharge = .97f;
            }
        }
        else
        {
            ready = true;
            PlayerController.instance.skillCharge = .97f;
        }
        yield return new WaitUntil(() => ready);
        PlayerController.instance.PauseShoot(false);
        // Includes inactive spawners because the phase object is not enabled until later.
        shootHelper.bulletSpawner = phases[currentPhase].GetComponentsInChildren<BulletSpawner>(true);
        yield return new WaitForSeconds(2.5f);
        if(currentPhase == 0)
        {
            // Track name comes from the level group; e.g. selectedLevel 12 plays "Level 2 Boss".
            GameController.instance.BGM.Play("Level " + (GameController.selectedLevel / 10 + 1).ToString() + " Boss", false, false);
        }
        // Odd-numbered phases of a boss with a rune darken the screen, play the skill animation
        // and sound, and then activate the rune.
        if (currentPhase % 2 == 1 && magicRune!=null)
        {
            GameController.FadeScreen(0.7f, 0.5f);
            skill.Play("Skill");
            sound.Play("Skill", false, false);
            
        }
        yield return new WaitForSeconds(0.5f);
        healthImage.transform.parent.gameObject.SetActive(true);


        if (currentPhase % 2 == 1 && magicRune != null)
        {
            magicRune.Activate();
        }
        // The real health, collider and a rebound animator with the phase number are all set
        // before the phase object goes live.
        health = healths[currentPhase];
        col.enabled = true;
        animator.enabled = true;
        animator.Rebind();
        animator.SetInteger("phase", currentPhase);

        yield return new WaitForSeconds(0);
        // Activated a frame later; lastTime starts the scoring clock that Die reads, and listeners
        // hear the phase is ready.
        phases[currentPhase].SetActive(true);
        lastTime = Time.timeSinceLevelLoad;
        if (phaseTransitionComplete != null)
            phaseTransitionComplete();
    }
}
