/*
 * Keeps one persistent store of the player's progress for the whole game session and writes it to
 * and reads it from a binary file. The first instance to wake becomes the static instance, loads
 * the save file and takes its loading-screen prefab with it across scenes; later copies destroy
 * themselves. The static helpers (crystal, totalSkinBonus, FindConversation) read
 * `instance.currentData`, so they only work after that first Awake. Save overwrites the file with
 * `currentData`, and Load replaces `currentData` with whatever the file holds.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;
using Sirenix.OdinInspector;

public class DataStorage : SerializedMonoBehaviour
{
	/// <summary>
	/// Limits which types the formatter may create while reading a save: only types from the
	/// assembly that defines SaveData or from the core library, and never a delegate or a delegate
	/// serialization holder.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// An unresolved name gives null here and is rejected below. The exception leaves
			// Deserialize and so ends Load with an error.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || (type.Assembly != typeof(SaveData).Assembly && type.Assembly != typeof(object).Assembly) || typeof(Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
			{
				throw new SerializationException("Unexpected type in save data: " + typeName);
			}
			return type;
		}
	}

	public static DataStorage instance;

	public static string currentCharacterName = "";

	public SaveData currentData;

	public GameObject[] stages;

	public GameObject loadingScreen;

	public Stage[] stageDetails;

	public Conversation[] allConversations;

	public static string headDialog;

	public Color[] difficultyColors;

	public string code;

	/// <summary>
	/// Recomputed on every read by adding up, with SkinStatBonus's + operator, the bonus entry of
	/// each unlocked skin. It starts from a new SkinStatBonus, so an empty unlock list yields that
	/// default value.
	/// </summary>
	public static SkinStatBonus totalSkinBonus
	{
		get
		{
			SkinStatBonus skinStatBonus = new SkinStatBonus();
			// An unlocked skin with no key in skinsBonus adds nothing.
			foreach (string unlockedSkin in instance.currentData.unlockedSkins)
			{
				if (instance.skinsBonus.ContainsKey(unlockedSkin))
				{
					skinStatBonus += instance.skinsBonus[unlockedSkin];
				}
			}
			return skinStatBonus;
		}
	}

	/// <summary>
	/// Passes straight through to the crystal count in the loaded save data, so a value written
	/// here is only kept on disk by a later Save.
	/// </summary>
	public static int crystal
	{
		get
		{
			return instance.currentData.crystal;
		}
		set
		{
			instance.currentData.crystal = value;
		}
	}

	public Dictionary<string, SkinStatBonus> skinsBonus;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			// Swaps the prefab reference for a live instance kept across scene loads; HideLoading
			// hides it again after every scene finishes loading.
			loadingScreen = Instantiate(loadingScreen);
			DontDestroyOnLoad(loadingScreen);
			SceneManager.sceneLoaded += HideLoading;
			loadingScreen.SetActive(false);
			// Runs before the charSkins check, so that check covers both data read from the file
			// and the inspector-assigned data kept when no file exists.
			Load();
			if (currentData.charSkins == null)
			{
				currentData.charSkins = new Dictionary<string, int>();
				print("charskins null");
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Looks up the conversation for the selected level and the given moment by building its name
	/// from the level index: level 13 gives "Conversation 2-4 " followed by the dialogTime,
	/// compared without case. It returns true only when such a conversation exists and its name is
	/// not in doneConversation. In that case it sets headDialog, and it starts playback only if
	/// `play` is set.
	/// </summary>
	public static bool FindConversation(DialogTime dialogTime, bool play = true)
	{
		Conversation conversation = Array.Find(instance.allConversations, (Conversation a) => string.Compare(a.name, "Conversation " + (GameController.selectedLevel / 10 + 1).ToString() + "-" + (GameController.selectedLevel % 10 + 1).ToString() + " " + dialogTime, true) == 0);
		if (conversation != null && !instance.currentData.doneConversation.Contains(conversation.name))
		{
			headDialog = conversation.name;
			if (play)
			{
				DialogSystem.instance.SetConversation(conversation);
			}
		}
		else
		{
			return false;
		}
		return conversation != null;
	}

	private void HideLoading(Scene scene, LoadSceneMode mode)
	{
		loadingScreen.SetActive(false);
	}

	public void Save()
	{
		print("saving");
		currentData.lastVersion = Application.version;
		print(currentData.lastVersion);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream = File.Create(Application.persistentDataPath + "/save.dat");
		binaryFormatter.Serialize(fileStream, currentData);
		fileStream.Close();
	}

	public void Load()
	{
		// With no save file, currentData is left unchanged.
		if (File.Exists(Application.persistentDataPath + "/save.dat"))
		{
			Debug.Log("loading");
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new SaveDataBinder();
			FileStream fileStream = File.Open(Application.persistentDataPath + "/save.dat", FileMode.Open);
			try
			{
				currentData = (SaveData)binaryFormatter.Deserialize(fileStream);
			}
			finally
			{
				fileStream.Close();
			}
		}
	}

	/// <summary>
	/// Polls every frame and saves whenever the whole-second count of real time has gone up, so it
	/// saves at most once per second. For example, it saves on the first frame after 4.0 s and then
	/// not again until 5.0 s.
	/// </summary>
	private IEnumerator AutoSave()
	{
		int lastSave = (int)Time.realtimeSinceStartup;
		while (true)
		{
			if (lastSave < (int)Time.realtimeSinceStartup)
			{
				lastSave = (int)Time.realtimeSinceStartup;
				Save();
			}
			yield return null;
		}
	}
}
