/*
 * Builds the two story scenes. Both first ensure the persistent objects, make a camera without a
 * target and add UIFunctions. Shelter adds a ShelterController given the persistent dialog system
 * and a background sprite. Prologue fills a canvas with hidden scenery for its controller. It adds
 * eleven conversation lines alternating between two speakers, played with a background clip.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Shelter" scene (a conversation over the shelter background) and the "Prologue" scene (the opening conversation and its scenery).
/// </summary>
static class StoryScenes
{
	public static void BuildShelter()
	{
		Persistent.Ensure();
		MenuScene.MakeCamera(null);
		B.Go("UIFunctions").AddComponent<UIFunctions>();
		ShelterController shelter = B.Go("Shelter").AddComponent<ShelterController>();
		shelter.dialogSystem = Persistent.dialog;
		shelter.background = B.Sprite("Shelter Background");
	}

	public static void BuildPrologue()
	{
		Persistent.Ensure();
		MenuScene.MakeCamera(null);
		B.Go("UIFunctions").AddComponent<UIFunctions>();
		Transform canvas = B.Ui("Canvas", null).transform;
		PrologueController pc = B.Go("Prologue", canvas).AddComponent<PrologueController>();
		pc.darkBG = Scenery("Dark Background", canvas);
		pc.astralSpirits = Scenery("Astral Spirits", canvas);
		pc.people = new[] { Scenery("People 1", canvas), Scenery("People 2", canvas), Scenery("People 3", canvas) };
		pc.guardianGirls = Scenery("Title Group", canvas);
		B.Text("Title", pc.guardianGirls.transform, "Shoot-'em-up");
		// The loop runs over lines.Length and indexes text, so both arrays must hold eleven items.
		Conversation.Dialog[] lines = new Conversation.Dialog[11];
		string[] text = { "Long ago the sky was calm.", "People lived under the clouds.", "They farmed and they sang.", "Then the storms changed.", "Dark shapes came down.",
			"The people hid in fear.", "But the spirits answered.", "Another village cried out.", "Light gathered in the dark.", "The last village prayed.", "And the guardians woke." };
		for (int i = 0; i < lines.Length; i++)
			lines[i] = Persistent.L(i % 2 == 0 ? "Necta" : "Mikan", text[i]);
		pc.conversation = Persistent.Talk("Conversation Prologue", "", lines);
		pc.conversation.bgm = B.Clip("Prologue Theme", 60);
	}

	/// <summary>
	/// Makes an image with the sprite of the same name and attaches its Transition. The image is
	/// then hidden, and the transition is returned for the controller.
	/// </summary>
	static Transition Scenery(string name, Transform parent)
	{
		Image image = B.Image(name, parent, B.Sprite(name));
		Transition t = B.Transition(image.gameObject);
		image.gameObject.SetActive(false);
		return t;
	}
}
