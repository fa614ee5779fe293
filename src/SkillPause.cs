/*
 * A pause panel for a skill. Enabling it sets GameController.gameTime to 0. Resume sets it back to
 * 1, hides the panel and calls onResume. The portrait uses the current character's saved skin when
 * one is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPause : MonoBehaviour
{
    public System.Action onResume;
    public Image portraitImage;
    public Sprite[] skins;
    private void Start() {
        if (DataStorage.instance.currentData.charSkins.ContainsKey(DataStorage.currentCharacterName)) {
            // The saved skin value is used as an index into skins, so it must lie within the
            // array.
            portraitImage.sprite = skins[DataStorage.instance.currentData.charSkins[DataStorage.currentCharacterName]];
        }
    }
    private void OnEnable() {
        GameController.gameTime = 0f;
    }
    public void Resume() {
        GameController.gameTime = 1f;
        this.gameObject.SetActive(false);
        if (onResume != null) onResume();
    }
}
