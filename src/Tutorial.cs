/*
 * Steps through the tutorial sections once per player, advancing on any of the given buttons and
 * saving a completion flag in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {

	[SerializeField]
	private Transition[] tutorialSections;
	[SerializeField]
	private Button[] buttons;
	private bool on;
	/// <summary>
	/// A value of -1 means no section is shown yet.
	/// </summary>
	private int sectionIndex = -1;

	// Use this for initialization
	void Start () {
		// A stored 1 marks the tutorial as finished, so it never starts again.
		if (PlayerPrefs.GetInt("Tutorial") != 1)
		{
			foreach (Button b in buttons)
			{
				b.onClick.AddListener(delegate() { Next(); });
			}
			on = true;
			Next();
		}
	}

	public void Next()
	{
		if (on)
		{
			if (sectionIndex >= 0)
			{
				// Hiding with false deactivates the previous section once its out animation ends.
				tutorialSections[sectionIndex].OutTransition(false);
			}
			sectionIndex++;
			// Moving past the last section saves completion and ignores further clicks.
			if (sectionIndex == tutorialSections.Length)
			{
				PlayerPrefs.SetInt("Tutorial", 1);
				on = false;
			}
			else
				tutorialSections[sectionIndex].StartTransition();
		}
	}
}
