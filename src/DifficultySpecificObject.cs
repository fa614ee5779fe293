/*
 * Keeps this object active on wake only if its flag for the selected difficulty is set. Any
 * difficulty value other than the three handled leaves it inactive.
 */
using UnityEngine;

public class DifficultySpecificObject : MonoBehaviour
{
	[SerializeField]
	private bool easy = true;

	[SerializeField]
	private bool normal = true;

	[SerializeField]
	private bool hard = true;

	private void Awake()
	{
		bool active = false;
		switch (GameController.selectedDifficulty)
		{
		case Difficulty.easy:
			active = easy;
			break;
		case Difficulty.normal:
			active = normal;
			break;
		case Difficulty.hard:
			active = hard;
			break;
		}
		gameObject.SetActive(active);
	}
}
