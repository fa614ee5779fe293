/*
 * Unlocks a debug mode when the typed characters end with the configured code. Activation is held
 * in a static flag, so it lasts across scenes and hides every later DebugMode object as it wakes.
 * Activation unlocks a character, sets the cleared-stage progress and plays this object's sound
 * once.
 */
using UnityEngine;

public class DebugMode : MonoBehaviour
{
	public string code;

	public string currentCode;

	public static bool activated;

	private void Awake()
	{
		gameObject.SetActive(!activated);
	}

	/// <summary>
	/// Keeps a sliding window of the last `code.Length` typed characters and uses only the first
	/// character of each input. For example, with code "abc", typing x, a, b, c gives "xabc", which
	/// is trimmed to "abc" and matches.
	/// </summary>
	public void InputCode(string x)
	{
		currentCode += x[0];
		if (currentCode.Length > code.Length)
		{
			currentCode = currentCode.Substring(1, code.Length);
		}
		if (code == currentCode)
		{
			Activate();
		}
	}

	private void Activate()
	{
		if (!activated)
		{
			activated = true;
			if (!DataStorage.instance.currentData.unlockedCharacters.Contains("mao"))
			{
				DataStorage.instance.currentData.unlockedCharacters.Add("mao");
			}
			GetComponent<AudioSource>().Play();
			DataStorage.instance.currentData.clearedStage = 20;
		}
	}
}
