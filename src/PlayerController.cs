/*
 * Drives the player ship. Awake spawns the chosen character, using the saved skin, together with
 * its power-level children, and shortens weapon cooldowns by the skin attack-speed bonus. Update
 * charges the skill and flies the ship off screen once the stage is cleared. After a continue it
 * glides the ship back to its start; otherwise it steers toward the first touch, and a quick
 * double tap fires the skill. Damage, power level and skill charge feed the GameController UI,
 * while the Invulnerable coroutine and PlayerSkill both switch the shared collider off and on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PlayerController : HitAble
{
    public static PlayerController instance;
    public CharacterChoiceGameplay[] characterChoices;
    [SerializeField] float speed;
    [SerializeField] Vector2 boundary;
    [SerializeField] bool useVelocity;

    [SerializeField] Text moveTypeText;



    /// <summary>
    /// Filled in Awake from the power container's children, and indexed with the same i as
    /// powerLevelsUI, so it must have at least that many entries.
    /// </summary>
    GameObject[] powerLevels;//childs of second layer
    [SerializeField] Image[] powerLevelsUI;

    /// <summary>
    /// Used when DataStorage.currentCharacterName is empty; it is compared against lowercased
    /// choice names, so it must be lowercase to match.
    /// </summary>
    [SerializeField] string testCharacter;

    [SerializeField]
    Image skillIcon;
    Vector2 startPos;
    float _currentPowerLevel;
    Rigidbody2D rb;
    /// <summary>
    /// delta is the offset from the press point to the ship, so normal control keeps the ship at
    /// that offset while dragging; target is the clamped destination shared by Update and
    /// FixedUpdate.
    /// </summary>
    Vector2 delta, target;
    [HideInInspector]
    public Collider2D col;
    float _skillCharge;
    Image skillCooldownImage;
    [SerializeField]
    float invulnerableDur = 2f;
    bool respawning = false;

    SpriteRenderer sprite;
    Blinking blinking;
    PlayerSkill skill;
    [HideInInspector]
    public SoundManager soundManager;
    /// <summary>
    /// Static, so it applies to whichever player is active; while true, Damage turns every hit into
    /// 0.
    /// </summary>
    public static bool invul = false;
    public GameObject powerUpEffect;
    [SerializeField]
    Image damagedFade;
    [HideInInspector]
    public int characterIndex;
    /// <summary>
    /// Highest whole level reached so far; the power-up effect spawns only when the level climbs
    /// above it, so losing and regaining a level shows no effect the second time.
    /// </summary>
    int lastPower;
    Vector2 lastTouchPos;
    float lastTouchTime;

    /// <summary>
    /// The setter also fills the cooldown overlay (the skill button's first child Image, fetched
    /// once) with 1 minus the charge, and makes the button interactable only at 1 or more; the
    /// value itself is not clamped.
    /// </summary>
    public float skillCharge
    {
        get
        {
            return _skillCharge;
        }
        set
        {
            _skillCharge = value;

            if(skillCooldownImage == null)
                skillCooldownImage = GameController.instance.skillButton.transform.GetChild(0).GetComponent<Image>();

            skillCooldownImage.fillAmount = 1 - skillCharge;
            GameController.instance.skillButton.interactable = skillCharge >= 1;
        }
    }

    public float currentPowerLevel
    {
        get
        {
            return _currentPowerLevel;
        }
        set
        {
            // Clamped to 0..3; child i is shown when i <= level and bar i gets level - i + 1, e.g.
            // level 1.5 gives 2.5, 1.5, 0.5, -0.5 for i = 0..3, which fillAmount clamps to full,
            // full, half, empty.
            _currentPowerLevel = Mathf.Clamp(value, 0, 3);

            if (lastPower < (int)_currentPowerLevel)
            {
                Instantiate(powerUpEffect, (Vector2)transform.position + Vector2.up * 1, Quaternion.identity, GameController.instance.canvas.transform);
                print("power up!!!");
                lastPower = (int)_currentPowerLevel;
            }

            for (int i = 0; i < powerLevelsUI.Length; i++)
            {
                // Switching off first makes each child that stays on go through OnDisable and
                // OnEnable again.
                powerLevels[i].SetActive(false);
                powerLevelsUI[i].fillAmount = currentPowerLevel - i + 1;
                powerLevels[i].SetActive(i <= _currentPowerLevel);
                
                
            }
        }
    }

    public void SwitchControl ()
    {
        if (DataStorage.instance.currentData.optionData.controlType == ControlType.enhanced)
        {
            DataStorage.instance.currentData.optionData.controlType = ControlType.normal;
        }
        else
        {
            DataStorage.instance.currentData.optionData.controlType = ControlType.enhanced;
        }

        moveTypeText.text = DataStorage.instance.currentData.optionData.controlType.ToString();
    }

    public void PauseShoot(bool state)
    {
        print("pause " + state);
        // Includes inactive children, so weapons on hidden power levels get the same pause state.
        IWeapon[] iweapon = GetComponentsInChildren<IWeapon>(true);
        for (int i = 0; i < iweapon.Length; i++)
        {
            iweapon[i].Pause(state);
        }
    }

    void Awake ()
    {
        if (instance != this)
        {
            instance = this;
        }

        startPos = transform.position;

        // The skin health bonus is added to defHealth itself, so Continue later restores this
        // boosted value.
        defHealth += GameController.instance.totalSkinBonus.health;
        health = defHealth;

        Transform powerLevel = null;

        skill = GetComponent<PlayerSkill>();
        //disable all, activate selected
        if(DataStorage.currentCharacterName == string.Empty)
        {
            DataStorage.currentCharacterName = testCharacter;
        }

        for (int i = 0; i < characterChoices.Length; i++)
        {
            // Choice names are lowercased before the compare, so currentCharacterName must already
            // be lowercase.
            if (characterChoices[i].name.ToLower() == DataStorage.currentCharacterName)
            {
                // Runs backwards because DestroyImmediate removes each child at once; every child
                // except the one named Col is removed.
                for (int j = transform.childCount - 1; j >= 0; j--)
                {
                    if(transform.GetChild(j).name != "Col")
                    {
                        DestroyImmediate(transform.GetChild(j).gameObject);
                    }
                }
            

                GameObject charObj;
                // Uses the saved skin index for this character when there is one, else the first
                // skin.
                if (DataStorage.instance.currentData.charSkins.ContainsKey(DataStorage.currentCharacterName))
                {
                    charObj = characterChoices[i].characterObjs[DataStorage.instance.currentData.charSkins[DataStorage.currentCharacterName]].gameObject;
                }
                else
                {
                    charObj = characterChoices[i].characterObjs[0].gameObject;
                }
                Instantiate(charObj, transform.position + charObj.transform.position, Quaternion.identity, transform);

                characterIndex = i;
                

                // Multiplying by (1,1,1,0) keeps the character colour but zeroes alpha, so the
                // line stays invisible until PlayerSkill fades it in.
                skill.lineEffect.color = characterChoices[i].color * new Color(1,1,1,0);

                skillIcon.sprite = characterChoices[i].skillIcon;
                skill.potraitPref = characterChoices[i].skillCutIn;
                skill.skillPref = characterChoices[i].skillPref;

                powerLevel = Instantiate(characterChoices[i].powers, transform).transform;
                break;
            }

        }

        PauseShoot(true);

        // When no choice matched, the Powers child of the first active child is used instead.
        if (powerLevel == null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    
                    powerLevel = transform.GetChild(i).Find("Powers");
                    break;
                }
            }
        }

        print("set from skin");
        BulletSpawner[] bulletspawner = powerLevel.GetComponentsInChildren<BulletSpawner>();
        for (int i = 0; i < bulletspawner.Length; i++)
        {
            // Dividing by 1 + bonus speeds up fire: a 0.25 bonus turns a loopDelay of 1 into 0.8;
            // laser cooldowns below scale the same way.
            bulletspawner[i].shootSpec.loopDelay /= 1 + GameController.instance.totalSkinBonus.attackSpeed;
        }

        Laser[] laser = powerLevel.GetComponentsInChildren<Laser>();
        for (int i = 0; i < laser.Length; i++)
        {
            laser[i].cd /= 1 + GameController.instance.totalSkinBonus.attackSpeed;
        }

        powerLevels = new GameObject[powerLevel.childCount];
        for (int i = 0; i < powerLevel.childCount; i++)
        {
            powerLevels[i] = powerLevel.GetChild(i).gameObject;
        }

        soundManager = GetComponentInChildren<SoundManager>();
        sprite = GetComponent<SpriteRenderer>();
        blinking = GetComponent<Blinking>();
        col = GetComponentInChildren<Collider2D>();
        // Going through the property shows only level 0 and syncs the bars; lastPower is still 0,
        // so no effect spawns.
        currentPowerLevel = 0;

    }

    protected override void Start()
    {
        base.Start();

        rb = GetComponent<Rigidbody2D>();

        // Levels whose number ends in 9 (e.g. 19 % 10 == 9) and level -1 start at power 3, which
        // also spawns the power-up effect because lastPower is 0.
        if (GameController.selectedLevel % 10 == 9 || GameController.selectedLevel == -1)
        {
            currentPowerLevel = 3;
        }

    }

    void Update()
    {

        // At 0.01 per second times (1 + skill cooldown bonus), a full charge takes 100 seconds
        // with no bonus and 80 with 0.25.
        skillCharge += Time.deltaTime * 0.01f * (1 + GameController.instance.totalSkinBonus.skillCd);
        if (GameController.instance.stageCleared)
        {
            // The ship rises toward y = 8 at 8 units per second with its collider off, and input
            // is ignored.
            col.enabled = false;
            target = new Vector3(transform.position.x, 8, transform.position.z);
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 8);
            col.enabled = false;
            return;
        }



        // Set by Continue; the ship returns to startPos at 2 units per second, and respawning
        // clears once MoveTowards lands exactly on it.
        if (respawning)
        {
            target = startPos;
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 2);
            if (transform.position == (Vector3)target)
            {
                respawning = false;
            }
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            delta = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        

        if (Input.touchCount > 0)
        {
            // Only the first touch steers, and only when it is not over UI; normal control keeps
            // the press offset, enhanced places the ship one unit above the finger, and the target
            // is clamped to ±boundary.
            if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                if (Input.GetMouseButton(0))
                {
                    target = (Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) + (DataStorage.instance.currentData.optionData.controlType == ControlType.normal ? delta : (Vector2.up * 1));
                    target = new Vector2(Mathf.Clamp(target.x, -boundary.x, boundary.x), Mathf.Clamp(target.y, -boundary.y, boundary.y));
                    if (!useVelocity)
                    {
                        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
                    }
                }
                
            }
        }


        if (Input.touchCount > 0)
        {
            if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                Touch firstTouch = Input.GetTouch(0);
                if (firstTouch.phase == TouchPhase.Began)
                {
                    // A touch that starts within 0.2 world units and 0.2 seconds of the previous
                    // start fires the skill; the start point and time are stored on every new
                    // touch.
                    if (Vector2.Distance(lastTouchPos, Camera.main.ScreenToWorldPoint(firstTouch.position)) < .2f && Time.time - lastTouchTime < 0.2f)
                    {
                        //active skill
                        ActivateSkill();
                    }
                    lastTouchPos = Camera.main.ScreenToWorldPoint(firstTouch.position);
                    lastTouchTime = Time.time;
                }
            }
        }

    }

    void FixedUpdate()
    {
        if (!useVelocity)
        {
            return;
        }

        // The offset is used as is within 1 unit and normalized beyond that, so speed eases off
        // over the last unit; the body stops when nothing is pressed.
        Vector2 targetVelocity = (target - (Vector2)transform.position);
        if (targetVelocity.magnitude > 1)
        {
            targetVelocity.Normalize();
        }
        if (Input.GetMouseButton(0))
        {
            rb.velocity = targetVelocity * speed;
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    protected override void HealthChanged()
    {
        GameController.instance.SetHeart(health);
    }

    protected override void Damage(int x)
    {
        // With invul the hit still runs through base.Damage as 0, so the flash, combo reset and
        // half-level power loss below still happen.
        if (invul)
            x = 0;

        base.Damage(x);
        damagedFade.DOKill();
        damagedFade.DOFade(0, 0);
        // The overlay is snapped clear, then faded in and back out in two 0.02-second yoyo loops.
        damagedFade.DOFade(1, 0.02f).SetLoops(2, LoopType.Yoyo);
        GameController.combo = 0;
        if (health > 0)
        {
            soundManager.Play("Damaged");
            currentPowerLevel -= 0.5f;
            // The grace period starts only while the collider is on, so a hit during a skill or an
            // earlier grace period does not start another.
            if (col.enabled)
            {
                StartCoroutine(Invulnerable());
            }
            
        }


    }
    
    public override void Die()
    {
        base.Die();
        soundManager.Play("Dead");
        // Deactivating stops Update and this object's coroutines until Continue turns it back on.
        gameObject.SetActive(false);
        GameController.instance.DoGameOver();
    }

    /// <summary>
    /// Refills health, starts a grace period, drops the ship to (0, -5.5) and sets respawning so
    /// that Update glides it back to startPos.
    /// </summary>
    public void Continue()
    {
        gameObject.SetActive(true);
        health = defHealth;
        StartCoroutine(Invulnerable());
        transform.position = new Vector3(0, -5.5f, transform.position.z);
        respawning = true;
    }

    public void Colliding (GameObject other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("Bullet/Enemy"))
        {
            Damage(1);
        }
    }

    private void OnTriggerEnter2D (Collider2D other)
    {
        Colliding(other.gameObject);
    }
    
    public void ActivateSkill ()
    {
        // Needs a full charge; setting it to 0 also disables the button before PlayerSkill runs.
        if (skillCharge >= 1)
        {
            skillCharge = 0;
            skill.ActivateSkill();

            soundManager.Play("Skill");
            soundManager.Play("Skill SFX");
        }
    }

    /// <summary>
    /// Switches the collider off for invulnerableDur seconds while the sprite blinks.
    /// </summary>
    IEnumerator Invulnerable ()
    {
        col.enabled = false;
        blinking.DoBlinking(0.05f);
        yield return new WaitForSeconds(invulnerableDur);
        blinking.StopBlinking();
        col.enabled = true;
    }
}
