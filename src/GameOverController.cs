/*
 * Runs the continue screen that opens when the player is out of lives. The screen pauses the game
 * and counts down in real time. It offers a continue with a credit, or, when credits are gone, one
 * rewarded video per controller or a crystal purchase. Every path that succeeds goes through
 * Continue. Continue spends one credit, revives the player, hides the screen and resumes time. The
 * ad and crystal paths first add a credit to make up for it. If the countdown runs out, the end
 * window is shown and the game-over count goes up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameOverController : MonoBehaviour {
    public GameObject continueWindow;
    public GameObject endWindow;
    public Slider countDownSlider;
    public Image[] chibiContinue;
    public Image chibiGameOver;
    public Text creditsText;
    public Text crystalLeft;

    public Button yesButton;
    public Button watchVideoButton;
    public Button crystalUseButton;

    public float countDownDur = 10f;
    public static int continueCount;
    public static int gameOverCount;
    private int reqCrystal {
        get {
            // The crystal price doubles with each purchase made with this controller: 100, then
            // 200, then 400.
            return 100 * (int)Mathf.Pow(2, crystalUseCount);
        }
    }
    private float countDown;
    private bool videoWatched = false;
    private int crystalUseCount = 0;

    void Awake() {
        for (int i = 0; i < chibiContinue.Length; i++) {
            // Every continue portrait and the game-over portrait use the sprites of the currently
            // selected character.
            chibiContinue[i].sprite = PlayerController.instance.characterChoices[PlayerController.instance.characterIndex].chibiContinue;
        }
        chibiGameOver.sprite = PlayerController.instance.characterChoices[PlayerController.instance.characterIndex].chibiGameOver;
    }

    void OnEnable() {
        countDownSlider.maxValue = countDownDur;
        crystalLeft.text = DataStorage.crystal.ToString();
        crystalUseButton.GetComponentInChildren<Text>(true).text = reqCrystal.ToString();
        countDown = countDownDur;
        continueWindow.SetActive(true);
        // Passing false tweens the time scale to zero, so the game is paused behind the window.
        GameController.instance.Pause(false);

        watchVideoButton.gameObject.SetActive(false);
        crystalUseButton.gameObject.SetActive(false);

        // The plain continue button appears only while credits remain. Otherwise the ad button
        // (not yet watched and an ad ready) and the crystal button are offered.
        yesButton.gameObject.SetActive(!(GameController.instance.credits <= 0));
        if (GameController.instance.credits <= 0) {
            if (!videoWatched && Advertisement.IsReady("rewardedVideo")) {
                watchVideoButton.gameObject.SetActive(true);
            }
            crystalUseButton.gameObject.SetActive(true);
        }
        creditsText.text = "Credits: " + GameController.instance.credits.ToString();

        StartCoroutine(CountingDown());
    }

    IEnumerator CountingDown() {
        while (true) {
            // Uses unscaled time because the time scale is being driven to zero while this window
            // is open.
            countDown -= Time.unscaledDeltaTime;
            countDownSlider.value = countDown;
            if (countDown <= 0f) {
                endWindow.SetActive(true);
                GameController.instance.Pause(false);
                gameOverCount++;
                break;
            }
            yield return null;
        }
    }

    public void Continue() {
        continueCount++;
        PlayerController.instance.Continue();
        GameController.instance.credits--;
        continueWindow.SetActive(false);
        // Deactivating this object also stops the countdown coroutine. OnEnable restarts it with a
        // full timer next time.
        gameObject.SetActive(false);
        GameController.instance.Pause(true);
    }

    public void ShowRewardedAd() {
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public void UseCrystal() {
        if (DataStorage.crystal >= reqCrystal) {
            DataStorage.crystal -= reqCrystal;
            DataStorage.instance.Save();
            // Adds a credit to make up for the one Continue spends, so the purchase is paid in
            // crystals, not credits.
            crystalUseCount++;
            GameController.instance.credits++;
            Continue();
        }
    }

    private void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Once set, the ad button stays hidden for this controller's later openings.
                videoWatched = true;
                GameController.instance.credits++;
                Continue();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void DecCountDown() {
        // Takes one second off the countdown for each call.
        countDown--;
    }
    
    void End() {
        
    }
}
