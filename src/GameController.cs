/*
 * Holds the in-stage state as a scene singleton: score, combo, credits, crystals, screen fades and
 * the time scale. Other scripts reach it through static properties that forward to the instance.
 * Awake sets the singleton first, resets the counters, dresses the scene for the selected stage
 * and instantiates that stage's prefab. When a wave reports completion, LevelComplete runs a
 * coroutine. It freezes score and combo, stores per-difficulty records, sends analytics, fades out
 * and shows the results window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Index into the stage list, where each group of ten stages shares one map. -1 means no stage
    /// is selected, and Awake then spawns nothing.
    /// </summary>
    public static int selectedLevel = -1;
    public static GameController instance;
    public GameObject GameOverWindow;
    public Image fadeImage;
    public Button skillButton;
    public Canvas canvas;

    public int credits = 3;
    public Transform heartLayout;

    public PowerUp powerUpPref;
    public PowerUp skillUpPref;
    public PowerUp CrystalDropPref;

    [HideInInspector]
    public bool stageCleared = false;
    public GameObject cleaner;

    public SpriteRenderer[] clouds;
    public Material[] minionMaterials;
    public SpriteRenderer map;
    
    public Transition warningWindow;
    public Transition stageClearedWindow;

    public GameObject[] allMinions;

    public Text scoreText;

    private float _score = 0;
    public Text comboText;

    private int _combo;

    private int maxCombo = 0;

    public GameObject debugMenu;

    private SpriteRenderer minionSprite;

    public static Difficulty selectedDifficulty {
        get {
            return DataStorage.instance.currentData.selectedDifficulty;
        }
        set {
            DataStorage.instance.currentData.selectedDifficulty = value;
        }
    }

    public static float gameTime {
        get {
            return Time.timeScale;
        }
        set {
            // Sets the time scale and the music pitch together, so the music slows down or stops
            // along with gameplay.
            Time.timeScale = instance.BGM.audioSource.pitch = value;
        }
    }

    public static float score {
        get {
            return instance._score;
        }
        set {
            // Once the stage is cleared, assignments are ignored, so late kills cannot change the
            // final result.
            if (instance.stageCleared) return;
            instance._score = value;
            instance.scoreText.text = ((int)value).ToString("0");
        }
    }

    /// <summary>
    /// The difficulty factor is 2 to the power of the difficulty index, times 0.5, giving 0.5, 1, 2
    /// and so on. Each combo step adds 1 percent. For example, x = 100 at combo 50 on index 1 adds
    /// 100 * 1.5 * 1 = 150. The combo then goes up by one.
    /// </summary>
    public static void AddScore(float x) {
        float diff = Mathf.Pow(2, (int)selectedDifficulty) * 0.5f;
        score += x * (1 + 0.01f * combo) * diff;
        combo++;
    }

    public static int combo {
        get {
            return instance._combo;
        }
        set {
            if (instance.stageCleared) return;
            instance._combo = value;
            // Tracks the highest combo in the stage, so it survives later combo resets and can be
            // written to the stage record.
            if (value > instance.maxCombo) {
                instance.maxCombo = value;
            }
            instance.comboText.text = "x" + value.ToString();
        }
    }

    public static Vector2 borderScreen {
        get {
            return instance.borderScreenObj.position;
        }
    }
    
    [SerializeField] Transform borderScreenObj;

    /// <summary>
    /// The cleaner prefab is spawned at the moment of completion, before the delayed results
    /// sequence starts.
    /// </summary>
    public void LevelComplete() {
        Instantiate(cleaner);
        StartCoroutine(ToNextLevel());
    }

    public void NextLevel() {
        selectedLevel++;

        if (selectedLevel >= DataStorage.instance.stages.Length) {
            ShelterController.conversation = System.Array.Find(DataStorage.instance.allConversations,
                                                                a => string.Compare(a.name, "Conversation Temp Ending", true) == 0);
            UIFunctions.GoToScene2("Shelter");
        } else {
            StageSelection.StartGame();
        }
    }

    IEnumerator ToNextLevel() {
        print("level complete");
        yield return new WaitForSeconds(1f);
        // Set after a one-second wait, so score and combo can still change during that second.
        instance.stageCleared = true;

        if (selectedLevel == 9 && !DataStorage.instance.currentData.unlockedCharacters.Contains("mao")) {
            newCharacterNotif.SetActive(true);
            print("jalan");
            DataStorage.instance.currentData.unlockedCharacters.Add("mao");
        }

        if (selectedLevel > -1) {
            // Grows the records list and each record's per-difficulty lists as needed. The indexed
            // writes below then always have a slot, created with 0 if new. Existing values are
            // only ever raised.
            while (DataStorage.instance.currentData.stageRecords.Count <= selectedLevel) {
                DataStorage.instance.currentData.stageRecords.Add(new StageRecord());
                print(DataStorage.instance.currentData.stageRecords.Count);
            }
            StageRecord stageRecord = DataStorage.instance.currentData.stageRecords[selectedLevel];
            while (stageRecord.hiScore.Count <= (int)selectedDifficulty) {
                stageRecord.hiScore.Add(0);
                stageRecord.maxCombo.Add(0);
            }
            stageRecord.hiScore[(int)selectedDifficulty] = Mathf.Max((int)score, stageRecord.hiScore[(int)selectedDifficulty]);
            stageRecord.maxCombo[(int)selectedDifficulty] = Mathf.Max(maxCombo, stageRecord.maxCombo[(int)selectedDifficulty]);
            if (!DebugMode.activated) {
                // Analytics receives a 1-based level number.
                int level = selectedLevel + 1;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("difficulty", selectedDifficulty.ToString());
                param.Add("score", (int)score);
                param.Add("game_over", GameOverController.gameOverCount);
                param.Add("continue", GameOverController.continueCount);
                AnalyticsEvent.LevelComplete(level, param);
            }
        }

        float fadeDuration = 0.5f;
        // Music volume and the screen fade both tween over the same half second.
        DOTween.To(() => BGM.musicVolMod, x => BGM.musicVolMod = x, 0, fadeDuration);
        fadeImage.DOFade(1, fadeDuration);
        // clearedStage stores how many stages are cleared, counting from one, and it never goes
        // down.
        if (selectedLevel + 1 > DataStorage.instance.currentData.clearedStage)
            DataStorage.instance.currentData.clearedStage = selectedLevel + 1;

        DataStorage.crystal += crystalObtained;
        DataStorage.instance.Save();

        // Scaled-time wait, so this assumes gameplay is not paused.
        yield return new WaitForSeconds(2f);
        stageClearedWindow.StartTransition();
        GameOverController.gameOverCount = 0;

        stageText.gameObject.GetComponent<Transition>().StartTransition();
        statisticsText.text = "Score: " + scoreText.text + "\n\nCombo: " + maxCombo.ToString() + "\n\n:" + crystalObtained.ToString();

        BGM.audioSource.DOFade(DataStorage.instance.currentData.optionData.audioVolume[SoundType.music.ToString()],
                              fadeDuration).OnComplete(() => BGM.audioSource.Stop());
    }

    private void SetStage() {
        // The tenth stage of each group (index 9, 19, ...) does not start the group's level music
        // here. For example, stage 13 plays "Level 2".
        if (selectedLevel % 10 != 9) {
            BGM.Play("Level " + (selectedLevel / 10 + 1).ToString());
            print(selectedLevel);
        }
        map.sprite = DataStorage.instance.stageDetails[selectedLevel / 10].map;
        for (int i = 0; i < allMinions.Length; i++) {
            allMinions[i].GetComponentInChildren<SpriteRenderer>().material = minionMaterials[selectedLevel / 10];
        }
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i].color = DataStorage.instance.stageDetails[selectedLevel / 10].cloudColor;
        }
    }

    [HideInInspector]
    public int crystalObtained = 0;

    [HideInInspector]
    public SkinStatBonus totalSkinBonus;

    /// <summary>
    /// The instance is set before score and combo are reset, because their setters read the
    /// instance's fields and text components.
    /// </summary>
    void Awake() {
        DataStorage.instance.currentData.lastMap = selectedLevel / 10;
        GameOverController.continueCount = 0;
        instance = this;
        totalSkinBonus = DataStorage.totalSkinBonus;
        credits += totalSkinBonus.credits;
        BulletController.id = 0;
        score = 0;
        combo = 0;
        StageSelection.openStageSelection = true;
        Application.targetFrameRate = 200;
        BGM = Camera.main.GetComponent<SoundManager>();
        string colorDiff = string.Empty;
        if (selectedLevel >= 0) {
            debugMenu.SetActive(DebugMode.activated);
            SetStage();
            colorDiff = ColorUtility.ToHtmlStringRGB(DataStorage.instance.difficultyColors[(int)selectedDifficulty]);
        }
        // Shows the group and the position in the group, counting from one. For example,
        // selectedLevel 13 reads "Stage 2-4".
        stageText.text = "Stage " + (selectedLevel / 10 + 1).ToString() + "-" + (selectedLevel % 10 + 1).ToString() + 
                          "\n<color=#" + colorDiff + ">" + selectedDifficulty.ToString() + "</color>";
        skillButton.onClick.AddListener(
            () => {
                PlayerController.instance.ActivateSkill();
            }
        );
        if (selectedLevel > -1) {
            // The stage prefab is created last, once the singleton, the counters and the scene
            // look are all in place.
            Instantiate(DataStorage.instance.stages[selectedLevel]);
        }
    }

    public Text statisticsText;
    public Text stageText;
    public GameObject newCharacterNotif;

    public IEnumerator ShowStageText()
    {
        // Puts the player's skill charge at 0.97 whenever the stage text is shown.
        PlayerController.instance.skillCharge = 0.97f;
        Transition stageTrans = stageText.GetComponent<Transition>();
        stageTrans.StartTransition();
        yield return new WaitForSeconds(2f);
        stageTrans.OutTransition(false);
    }

    [HideInInspector]
    public SoundManager BGM;
    public void Pause(bool resume) {
        // The tween uses unscaled time. It drives the time scale itself, so a scaled tween would
        // stall once time reached zero. Passing true tweens to 1 and passing false tweens to 0.
        DOTween.To(() => gameTime, x => gameTime = x, resume ? 1 : 0, 0.5f).SetUpdate(true);
    }

    static List<float> stackFade = new List<float>();

    public void DoGameOver() {
        GameOverWindow.SetActive(true);
    }

    /// <summary>
    /// Keeps a stack of requested fade levels. A positive alpha pushes a level. A zero or negative
    /// alpha removes the oldest one. The screen fades to the newest remaining level. For example,
    /// 0.5 then 0.8 gives 0.8, a 0 then still gives 0.8, and a second 0 gives 0.
    /// </summary>
    public static void FadeScreen(float alpha, float duration = 1f) {
        if (alpha > 0f) {
            stackFade.Add(alpha);
        } else if (stackFade.Count > 0) {
            stackFade.RemoveAt(0);
        }
        float target = 0f;
        if (stackFade.Count > 0) {
            target = stackFade[stackFade.Count - 1];
        }
        instance.fadeImage.DOFade(target, duration).SetUpdate(true);
    }
    
    /// <summary>
    /// Shows the first x heart icons and hides the rest. Any x at or above the child count shows
    /// all of them.
    /// </summary>
    public void SetHeart(int x) {
        for (int i = 0; i < heartLayout.childCount; i++) {
            heartLayout.GetChild(i).gameObject.SetActive(i < x);
        }
    }

    public void PowerUp(float x) {
        PlayerController.instance.currentPowerLevel += x;
    }

    public void SwitchInvul() {
        PlayerController.invul = !PlayerController.invul;
    }
}
