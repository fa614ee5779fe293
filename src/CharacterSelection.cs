/*
 * Runs the character and skin selection screen. Start indexes the choices by lowercased name,
 * shows those missing from the saved unlock list as locked, and selects the first one.
 * DataStorage.currentCharacterName holds the shown character and also keys the saved skin choice,
 * the unlocked skins and the skin bonuses, so it must be set before ChangeSkin or BuySkin is used.
 * Skins are bought with crystals, and the save is written right after a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class CharacterChoice {
	public string name;
	public GameObject characterObj;
	public Sprite nameBG;
	public Sprite[] skinIcons;
	public Sprite[] skins;
	public bool locked;
};
[System.Serializable]
public class CharacterChoiceGameplay {
	public string name;
	public GameObject[] characterObjs;
	public GameObject powers;
	public Sprite skillIcon;
	public Sprite chibiContinue;
	public Sprite chibiGameOver;
	public SkillPause skillCutIn;
	public Color color;
	public DestroyBySeconds skillPref;
}
public class CharacterSelection : MonoBehaviour {
	[SerializeField] private CharacterChoice[] characterChoices;
	private Dictionary<string, CharacterChoice> _characterChoices;
	public Button[] characterButtons, skinButtons;
	[SerializeField] private Transition lockScreen;
	[SerializeField] private Text nameText, skinPriceText, crystalText, skinBonusText;
	[SerializeField] private Image nameBG;
	[SerializeField] private Button selectButton;
	[SerializeField] private int[] skinPrices;
	[SerializeField] private AudioClip buySFX;
	[SerializeField] private Transition shopWindow;
	private int selectedSkinIndex;
	void Start () {
		// Cleared so the first SelectCharacter finds no previous character to hide and treats the
		// choice as a change.
		DataStorage.currentCharacterName = string.Empty;
		_characterChoices = new Dictionary<string, CharacterChoice>();
		for (int i = 0; i < characterChoices.Length; i++) {
			// Duplicate names, even ones that differ only in case, make Add throw.
			_characterChoices.Add(characterChoices[i].name.ToLower(), characterChoices[i]);
			characterChoices[i].locked = !DataStorage.instance.currentData.unlockedCharacters.Contains(characterChoices[i].name.ToLower());
			if (characterChoices[i].locked) {
				// Locked characters show as black silhouettes with a darkened button.
				Image[] images = characterChoices[i].characterObj.GetComponentsInChildren<Image>();
				foreach (Image image in images) {
					image.color = Color.black;
				}
				characterButtons[i].image.color = new Color(0.2f, 0.2f, 0.2f);
			}
			if (i == 0) {
				SelectCharacter(characterChoices[i].name.ToLower());
			}
			else {
				characterChoices[i].characterObj.SetActive(false);
			}
		}
		if (DataStorage.currentCharacterName != string.Empty) {
			SelectCharacter(DataStorage.currentCharacterName);
		}
		lockScreen.gameObject.SetActive(false);
		crystalText.text = DataStorage.crystal.ToString();
	}
	public void ChangeSkin (int skinIndex) {
		// A locked skin is previewed, but only an unlocked one is stored as the character's
		// choice.
		selectedSkinIndex = skinIndex;
		if (IsSkinUnlocked(skinIndex)) {
			DataStorage.instance.currentData.charSkins[DataStorage.currentCharacterName] = skinIndex;
		}
		SelectCharacter();
	}
	bool IsSkinUnlocked (int skinIndex) {
		// Skin 0 is always free; any other skin is unlocked by an entry of the character name
		// followed by its index, so skin 2 needs the name plus 2.
		return skinIndex == 0 || DataStorage.instance.currentData.unlockedSkins.Contains(DataStorage.currentCharacterName + skinIndex.ToString());
	}
	public void BuySkin () {
		if (DataStorage.crystal >= skinPrices[selectedSkinIndex]) {
			// The unlock is recorded before ChangeSkin, so that call sees it and stores the skin
			// as the character's choice.
			DataStorage.instance.currentData.unlockedSkins.Add(DataStorage.currentCharacterName + selectedSkinIndex.ToString());
			DataStorage.crystal -= skinPrices[selectedSkinIndex];
			crystalText.text = DataStorage.crystal.ToString();
			ChangeSkin(selectedSkinIndex);
				AudioSource audioSource = new GameObject("Play Button Sound").AddComponent<AudioSource>();
				audioSource.PlayOneShot(buySFX, SoundManager.audioVolume[SoundType.sfx.ToString()]);
				Destroy(audioSource.gameObject, buySFX.length);
			DataStorage.instance.Save();
		}
		else {
			// With too few crystals the shop window opens instead.
			shopWindow.StartTransition();
		}
	}
	public void SelectCharacter () {
		SelectCharacter(DataStorage.currentCharacterName);
	}
	public void SelectCharacter (string characterName) {
		if (DataStorage.currentCharacterName != string.Empty) {
			// The previous character's object is hidden before the lookup, and an unknown
			// characterName then throws from the dictionary indexer.
			_characterChoices[DataStorage.currentCharacterName].characterObj.SetActive(false);
		}
		characterName = characterName.ToLower();
		CharacterChoice character = _characterChoices[characterName];
		nameBG.sprite = character.nameBG;
		if (nameText != null) {
			nameText.text = _characterChoices[characterName].name;
		}
		// Switching to a different character replays the intro transitions and loads that
		// character's saved skin, or skin 0 when charSkins holds no entry for it.
		if (characterName != DataStorage.currentCharacterName) {
			for (int i = 0; i < skinButtons.Length; i++) {
				skinButtons[i].GetComponent<Transition>().StartTransition();
			}
			if (nameText != null) {
				nameText.transform.parent.GetComponent<Transition>().StartTransition();
			}
			else {
				nameBG.GetComponent<Transition>().StartTransition();
			}
			DataStorage.instance.currentData.charSkins.TryGetValue(characterName, out selectedSkinIndex);
		}
		character.characterObj.GetComponent<Transition>().StartTransition();
		// selectedSkinIndex must fall within this character's skins array.
		character.characterObj.transform.Find("Potrait Character").GetComponent<Image>().sprite = character.skins[selectedSkinIndex];
		selectButton.interactable = !character.locked;
		DataStorage.currentCharacterName = characterName;
		string suffix = string.Empty;
		// A locked skin raises the lock screen and shows its price from skinPrices; the bonus text
		// is prefixed with Permanent or Unlock accordingly.
		if (IsSkinUnlocked(selectedSkinIndex)) {
			lockScreen.OutTransition(false);
			suffix = "Permanent";
		}
		else {
			lockScreen.StartTransition();
			skinPriceText.text = skinPrices[selectedSkinIndex].ToString();
			suffix = "Unlock";
		}
		// The bonus key uses the same name-plus-index form as the unlocked skins.
		if (DataStorage.instance.skinsBonus.ContainsKey(characterName + selectedSkinIndex.ToString())) {
			skinBonusText.transform.parent.GetComponent<Transition>().StartTransition();
			skinBonusText.text = suffix + " Bonus:\n" + DataStorage.instance.skinsBonus[characterName + selectedSkinIndex.ToString()].Description();
		}
		else {
			skinBonusText.transform.parent.GetComponent<Transition>().OutTransition(false);
		}
		// skinButtons needs at least as many entries as this character's skinIcons; each button
		// stays grey with its Lock child shown until the skin is unlocked, and every button is
		// disabled for a locked character.
		for (int i = 0; i < character.skinIcons.Length; i++) {
			skinButtons[i].image.sprite = character.skinIcons[i];
			skinButtons[i].image.color = IsSkinUnlocked(i) ? Color.white : Color.gray;
			skinButtons[i].transform.Find("Lock").gameObject.SetActive(!IsSkinUnlocked(i));
			skinButtons[i].interactable = !character.locked;
		}
	}
}
