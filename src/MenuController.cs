/*
 * Controls the main menu. It reopens stage selection when returning from a stage, maps the Cancel
 * button to the newest back button or the quit window, and records a finished head dialog as done
 * when a conversation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {
    public GameObject stageSelection;
    public GameObject quitWindow;
    public GameObject touchScreen;

    public static MenuController instance;

    public Text versionText;
    public List<Button> backButtons;

    private static bool onNextDialogAdded;

    private void Awake() {
        instance = this;
        GameOverController.gameOverCount = 0;
        // GameController sets this flag when a stage starts, so coming back to the menu skips the
        // touch screen and goes straight to stage selection. The flag is cleared so it applies
        // only once.
        if (StageSelection.openStageSelection) {
            touchScreen.SetActive(false);
            stageSelection.SetActive(true);
            StageSelection.openStageSelection = false;
        }
        // The static flag keeps later menu loads from subscribing again, so the handler is added
        // only once per run.
        if (!onNextDialogAdded) {
            DialogSystem.instance.onNextDialog += OnNextDialog;
            onNextDialogAdded = true;
        }
        versionText.text = Application.version;
    }

    void Update() {
        if (Input.GetButtonDown("Cancel")) {
            if (backButtons.Count > 0) {
                // backButtons works as a stack, and Cancel presses the most recently added one.
                backButtons[backButtons.Count - 1].onClick.Invoke();
            } else if (!quitWindow.activeSelf) {
                quitWindow.GetComponent<Transition>().StartTransition();
            }
        }
    }

    private void OnNextDialog(int dialogIndex, bool end) {
        if (end) {
            string temp = DialogSystem.instance.conversation.nextScene;
            // Reads as: no next scene, or next scene "Main" with a head dialog set. The dialog is
            // added to the done list only if it is not already there, and is then cleared.
            if (temp == string.Empty || temp == "Main" && DataStorage.headDialog != string.Empty) {
                if (!DataStorage.instance.currentData.doneConversation.Contains(DataStorage.headDialog)) {
                    DataStorage.instance.currentData.doneConversation.Add(DataStorage.headDialog);
                }
                DataStorage.headDialog = string.Empty;
            }
        }
    }
    
}
