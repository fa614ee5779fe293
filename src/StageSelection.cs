/*
 * The stage select screen. Stages come in chapters of ten, so a stage number is the button slot
 * plus mapChoice.index times ten. That number indexes DataStorage.stages, stageRecords and
 * GameController.selectedLevel. Awake wires the buttons, hooks Slide to the carousel, records the
 * difficulty colors, refreshes the buttons and applies the current difficulty. Sliding updates the
 * arrows, the title and the selected slot; choosing a difficulty updates the stats. StartGame2
 * stores the chosen stage, saves and loads the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelection : MonoBehaviour
{
    [SerializeField]
    private Button[] stageChoiceButtons;
    [SerializeField]
    private Button rightButton, leftButton;
    [SerializeField]
    private Image lineImage;
    [SerializeField]
    private SlideChoice mapChoice;
    public Material[] lineMaterials;
    [SerializeField]
    private GameObject touchTheScreen;
    [SerializeField]
    private Text chapterTitle;
    [SerializeField]
    private Image[] difficultyImages;
    [SerializeField]
    private Sprite[] difficultySprites;
    [SerializeField]
    private Text statisticsText;
    public static bool openStageSelection;
    /// <summary>
    /// Slot within the current chapter, 0 to 9.
    /// </summary>
    int selectedLevel;
    void Awake()
    {
        touchTheScreen.SetActive(false);
        for (int i = 0; i < stageChoiceButtons.Length; i++) {
            // Copying the loop variable gives each listener its own slot; capturing i directly
            // would share its final value.
            int s = i;
            stageChoiceButtons[i].onClick.AddListener(() => SelectLevel(s));
            // Runs before SlideChoice.Start, so mapChoice.index still holds its value from before
            // the saved map is applied.
            if (DataStorage.instance.stages[i + mapChoice.index * 10] == null) {
                stageChoiceButtons[i].interactable = false;
            }
        }

        // Set in Awake, so the MoveSlide call in SlideChoice.Start already reaches Slide.
        mapChoice.onSlide = Slide;
        DataStorage.instance.difficultyColors = new Color[difficultyImages.Length];
        for (int i = 0; i < difficultyImages.Length; i++) {
            // Each difficulty's color is taken from the Text under its image, indexed by
            // Difficulty value, for use in the stats text.
            DataStorage.instance.difficultyColors[i] = difficultyImages[i].GetComponentInChildren<Text>().color;
        }
        Refresh();
        // Applies the current difficulty so its image is highlighted and the stats are filled.
        DifficultySelect((int)GameController.selectedDifficulty);
    }
    public void SelectLevel(int x) {
        selectedLevel = x;
        for(int i = 0; i < stageChoiceButtons.Length; i++) {
            // Only the button at slot x shows its marker.
            stageChoiceButtons[i].transform.GetChild(1).gameObject.SetActive(i == x);
        }
        RefreshSelectedLevel();
    }
    public void Slide() {
        // The right arrow is enabled only when clearedStage reaches the next chapter and that
        // chapter exists. With clearedStage 12 at index 0, 1 <= 1 holds, so it is on if a second
        // child exists; at index 1, 2 <= 1 fails.
        rightButton.interactable = mapChoice.index + 1 <= DataStorage.instance.currentData.clearedStage / 10
            && mapChoice.index + 1 < mapChoice.slideLayout.transform.childCount;
        leftButton.interactable = mapChoice.index > 0;
        chapterTitle.text = "<size=12>Chapter " + (mapChoice.index + 1) + "</size>\n" + DataStorage.instance.stageDetails[mapChoice.index].name;
        // If the chapter's last stage (index×10+9) is beyond clearedStage, the slot of
        // clearedStage is chosen; otherwise slot 9 is chosen. With clearedStage 12, chapter index
        // 1 checks 19 > 12 and picks slot 2 (stage 2-3), while index 0 checks 9 > 12 and picks
        // slot 9.
        if (mapChoice.index * 10 + 10 - 1 > DataStorage.instance.currentData.clearedStage) {
            SelectLevel(DataStorage.instance.currentData.clearedStage % 10);
        } else SelectLevel(9);
    }
    void RefreshSelectedLevel() {
        int score = 0, combo = 0;
        // A record is shown only if this stage has one with an entry for the difficulty; otherwise
        // score and combo stay 0. maxCombo is read at the same index as hiScore.
        if (DataStorage.instance.currentData.stageRecords.Count > selectedLevel + mapChoice.index * 10 && 
            DataStorage.instance.currentData.stageRecords[selectedLevel + mapChoice.index * 10].hiScore.Count > (int)GameController.selectedDifficulty) {
            score = DataStorage.instance.currentData.stageRecords[selectedLevel + mapChoice.index * 10].hiScore[(int)GameController.selectedDifficulty];
            combo = DataStorage.instance.currentData.stageRecords[selectedLevel + mapChoice.index * 10].maxCombo[(int)GameController.selectedDifficulty];
        }
        // The difficulty color becomes hex for the rich-text tag, so the difficulty value must be
        // below the number of difficulty images.
        string hexCol = ColorUtility.ToHtmlStringRGB(DataStorage.instance.difficultyColors[(int)GameController.selectedDifficulty]);
        // Slot 2 in chapter index 0 reads as "Stage 1-3".
        statisticsText.text =
            "<size=22>Stage " + (mapChoice.index + 1) + "-" + (selectedLevel + 1) + "\n" +
            "<color=#" + hexCol + ">" + GameController.selectedDifficulty.ToString() + "</color></size>\n" + 
            "\nHi-Score: " + score + "\nMax Combo: " + combo;
    }
    public void Refresh() {
        // One line material per chapter, shared by every button.
        lineImage.material = lineMaterials[mapChoice.index];
        for (int i = 0; i < stageChoiceButtons.Length; i++) {
            stageChoiceButtons[i].image.material = lineImage.material;
        }
        for (int i = 0; i < stageChoiceButtons.Length; i++) {
            // A button is enabled only when a stage exists at that number and clearedStage is at
            // least that number, so clearedStage 12 unlocks stages 0 through 12.
            stageChoiceButtons[i].interactable = DataStorage.instance.stages[i + mapChoice.index * 10] != null && !(DataStorage.instance.currentData.clearedStage < i + mapChoice.index * 10);
            stageChoiceButtons[i].GetComponentInChildren<Text>().enabled = stageChoiceButtons[i].interactable;
            stageChoiceButtons[i].transform.Find("Lock").gameObject.SetActive(!stageChoiceButtons[i].interactable);
            Transform star = stageChoiceButtons[i].transform.Find("Stars");
            // Star j stands for difficulty j: clear when the stage is locked, white when that
            // difficulty's hi-score is above 0, black otherwise.
            for (int j = 0; j < star.childCount; j++) {
                if (!stageChoiceButtons[i].interactable) star.GetChild(j).GetComponent<Image>().color = Color.clear;
                else if (DataStorage.instance.currentData.stageRecords.Count > i + mapChoice.index * 10 && 
                DataStorage.instance.currentData.stageRecords[i + mapChoice.index * 10].hiScore.Count > j && 
                DataStorage.instance.currentData.stageRecords[i + mapChoice.index * 10].hiScore[j] > 0)
                    star.GetChild(j).GetComponent<Image>().color = Color.white;
                else star.GetChild(j).GetComponent<Image>().color = Color.black;
            }
        }
    }
    public void DifficultySelect(int x) {
        GameController.selectedDifficulty = (Difficulty)x;
        for (int i = 0; i < difficultyImages.Length; i++) {
            // Sprite 1 marks the chosen difficulty and sprite 0 marks the rest.
            difficultyImages[i].sprite = i == x ? difficultySprites[1] : difficultySprites[0];
        }
        RefreshSelectedLevel();
    }
    /// <summary>
    /// Static so it can be called without an instance. It saves first, then loads Shelter when
    /// DataStorage.FindConversation reports a shelter conversation, or Main otherwise.
    /// </summary>
    public static void StartGame() {
        DataStorage.instance.Save();
        if (DataStorage.FindConversation(DialogTime.shelter, false)) UIFunctions.GoToScene2("Shelter");
        else UIFunctions.GoToScene2("Main");
    }
    public void StartGame2() {
        // Converts the slot to the stage number, for example slot 2 in chapter index 1 gives 12.
        GameController.selectedLevel = selectedLevel + mapChoice.index * 10;
        StartGame();
    }
}
