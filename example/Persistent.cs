/*
 * Creates, once per process, the objects shared across scenes. These are a DataStorage holding
 * empty save data, stage data, a code string, skin bonuses, the loading-screen prefab and seven
 * conversations, plus the dialog UI. Ensure returns at once when it already ran or a DataStorage
 * instance exists, so each scene builder can call it first. The actor list is built before the
 * conversations because Talk stores the static actors field in each one. Conversation lines come
 * from L and are adjusted by chained extension methods, each of which edits the line and returns
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects that live across scenes: DataStorage (save, stages, conversations, skin bonuses, loading screen) and DialogSystem.
/// </summary>
static class Persistent
{
	static bool created;
	public static ListActor actors;
	public static DialogSystem dialog;

	public static void Ensure()
	{
		// created guards against repeated calls in this process; the instance check also skips
		// building when a DataStorage is already present.
		if (created || DataStorage.instance != null)
			return;
		created = true;
		DataStorage data = B.Go("DataStorage").AddComponent<DataStorage>();
		data.currentData = new SaveData { optionData = new OptionData() };
		data.stages = Stages.Build();
		data.stageDetails = Stages.Details();
		data.code = "CRYSTAL250";
		data.difficultyColors = new[] { Color.green, Color.yellow, Color.red };
		data.skinsBonus = new Dictionary<string, SkinStatBonus>
		{
			{ "necta1", new SkinStatBonus { health = 1, attackSpeed = 0.25f } },
			{ "mikan1", new SkinStatBonus { credits = 1, powerUpRate = 0.2f } },
			{ "mao1", new SkinStatBonus { skillCd = 0.2f, health = 1 } },
			{ "ghina1", new SkinStatBonus { attackSpeed = 0.1f, credits = 1 } },
		};
		data.loadingScreen = LoadingScreen();
		// Must come before the conversations: Talk copies actors into each Conversation, and
		// before this call it is null.
		actors = Actors();
		data.allConversations = new[]
		{
			Talk("Conversation 1-1 shelter", "",
				L("Necta", "Morning! The shelter is quiet today.", "Necta Smile").Show("Shelter Map"),
				L("Mikan", "Too quiet. Something is coming.").Shake(1),
				L("Necta", "Sirens! They are at the gate!", "Necta Angry").Screen(),
				L("Mikan", "Then we fly. Stage 1-1, go!", "", "Mikan Smile"),
				L("Necta", "Right behind you.").Hide()),
			Talk("Conversation 1-1 preBattle", "",
				L("Mikan", "Enemies ahead."), L("Necta", "Shoot them down!", "Necta Angry"), L("Mikan", "Watch the bullets."), L("Necta", "Here we go!")),
			Talk("Conversation 1-10 preBattle", "",
				L("Necta", "That one is huge!"), L("Mikan", "The boss of this sky."), L("Necta", "Dodge the chains.", "Necta Angry").Screen(), L("Mikan", "Together!")),
			Talk("Conversation 1-10 afterBattle", "",
				L("Mikan", "It is breaking apart!"), L("Necta", "It's gone.", "Necta Smile"), L("Mikan", "The sky is clear."), L("Necta", "Let's go home.")),
			Talk("Conversation 1-3 Shelter b", "",
				L("Necta", "So this is the shelter."), L("Mikan", "Our new home."), L("Necta", "Then we guard it.", "Necta Smile"), L("Mikan", "Let's fly.")),
			Talk("Conversation Temp Ending", "Menu",
				L("Necta", "The first sky is free."), L("Mikan", "More skies wait."), L("Necta", "To be continued!", "Necta Smile"), L("Mikan", "Thanks for playing!")),
			Talk("Conversation 1-3 shelter", "Prologue",
				L("Mikan", "Do you know why we fly?"), L("Necta", "Tell me the old story."), L("Mikan", "Then listen.", "", "Mikan Smile")),
		};
		// Entries 0, 4 and 6 share one clip, because B.Clip returns the cached instance for the
		// name; the 30-second length comes from the first call.
		data.allConversations[0].bgm = B.Clip("Shelter Theme", 30);
		data.allConversations[4].bgm = data.allConversations[6].bgm = B.Clip("Shelter Theme", 30);
		// Conversation 0 becomes the dialog system's initial conversation.
		DialogUi(data.allConversations[0]);
	}

	static GameObject LoadingScreen()
	{
		GameObject root = B.Prefab("Loading Screen");
		// Built inactive, so Awake and OnEnable of the components added below wait until the
		// object is activated.
		root.SetActive(false);
		root.AddComponent<CanvasGroup>();
		root.AddComponent<Image>();
		// The sheet sits on the root before Loading: Loading.OnEnable plays it, which needs the sheet's Awake done.
		SpriteSheet sheet = root.AddComponent<SpriteSheet>();
		sheet.sprites = new[] { B.Sprite("run 0"), B.Sprite("run 1"), B.Sprite("fly 0"), B.Sprite("fly 1") };
		// from and to index the sprites array: run plays frames 0 to 1 and fly plays 2 to 3, both
		// at 4 frames a second.
		sheet.animations = new[] { new AnimateSheet { name = "run", from = 0, to = 1, fps = 4 }, new AnimateSheet { name = "fly", from = 2, to = 3, fps = 4 } };
		sheet.realTime = true;
		// The loading screen's Transition starts from alpha 0.
		B.Set(B.Transition(root), "fromAlpha", 0f);
		Loading loading = root.AddComponent<Loading>();
		loading.loadingText = B.Text("Loading Text", root.transform, "Loading.");
		loading.tipsText = B.Text("Tip", root.transform);
		loading.tipsList = new[] { "Tip: drag anywhere to move your ship.", "Tip: tap twice quickly to fire your skill.", "Tip: skins give permanent bonuses." };
		loading.spriteSheet = sheet;
		return root;
	}

	static void DialogUi(Conversation fallback)
	{
		GameObject root = B.Ui("Dialog System", null);
		root.AddComponent<CanvasGroup>();
		root.AddComponent<AudioSource>();
		dialog = root.AddComponent<DialogSystem>();
		dialog.conversation = fallback;
		dialog.backgroundImage = B.Image("Dialog Background", root.transform);
		// Two actor slots, each an actor image with an expression image as its child.
		Image[] bases = new Image[2], faces = new Image[2];
		for (int i = 0; i < 2; i++)
		{
			bases[i] = B.Image("Actor " + (i + 1), root.transform);
			faces[i] = B.Image("Expression", bases[i].transform);
		}
		B.Set(dialog, "baseImages", bases);
		B.Set(dialog, "expressionImages", faces);
		B.Set(dialog, "showImage", B.Image("Line Image", root.transform));
		GameObject box = B.Ui("Dialog Box", root.transform);
		B.Set(dialog, "dialogBox", box.AddComponent<CanvasGroup>());
		B.Set(dialog, "nameText", B.Text("Name", box.transform));
		B.Set(dialog, "messageText", B.Text("Message", box.transform));
		B.Set(dialog, "pressButton", B.Image("Press", box.transform, B.Sprite("arrow")).gameObject);
		B.Button("Dialog", root.transform, dialog.NextDialog);
		B.Button("Skip", root.transform, dialog.SwitchSkip);
	}

	static ListActor Actors()
	{
		ListActor list = ScriptableObject.CreateInstance<ListActor>();
		list.name = "Actors";
		string[] names = { "Necta", "Mikan", "Mao", "Ghina" };
		// Each actor has two base sprites and two expressions. The expression sprites are named
		// like the face strings given to L, for example "Necta Angry".
		list.actors = new Conversation.Actor[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			string n = names[i];
			list.actors[i] = new Conversation.Actor
			{
				name = n,
				spriteBase = new[] { B.Sprite(n + " Dialog 0"), B.Sprite(n + " Dialog 1") },
				expressions = new[] { B.Sprite(n + " Smile"), B.Sprite(n + " Angry") },
				expressionPos = new Vector2(0, 120),
				expressionSize = new Vector2(100, 100),
			};
		}
		return list;
	}

	/// <summary>A line: the speaker talks; Necta and Mikan are on screen; faces are expression sprite names per actor.</summary>
	public static Conversation.Dialog L(string who, string message, params string[] faces)
	{
		return new Conversation.Dialog
		{
			allActors = new[] { "Necta", "Mikan" },
			talkingActors = who,
			expressions = faces,
			actorsEffect = new DialogCharacterEffect[0],
			message = message,
			sfx = B.Clip("Talk"),
		};
	}

	static Conversation.Dialog Show(this Conversation.Dialog d, string sprite) { d.showImage = B.Sprite(sprite); return d; }
	/// <summary>
	/// The array is sized actor + 1 so that index actor exists: Shake(1) gives two entries, with
	/// shake at index 1 and the default value at index 0.
	/// </summary>
	static Conversation.Dialog Shake(this Conversation.Dialog d, int actor) { d.actorsEffect = new DialogCharacterEffect[actor + 1]; d.actorsEffect[actor] = DialogCharacterEffect.shake; return d; }
	static Conversation.Dialog Screen(this Conversation.Dialog d) { d.screenEffect = DialogScreenEffect.shake; return d; }
	static Conversation.Dialog Hide(this Conversation.Dialog d) { d.hideAfter = true; return d; }

	/// <summary>
	/// Each conversation gets the static actors list, so Actors must have run first; every
	/// conversation is tagged Story, and next is stored as nextScene.
	/// </summary>
	public static Conversation Talk(string name, string next, params Conversation.Dialog[] lines)
	{
		Conversation c = ScriptableObject.CreateInstance<Conversation>();
		c.name = name;
		c.listActor = actors;
		c.dialogs = lines;
		c.tags = new List<string> { "Story" };
		c.nextScene = next;
		return c;
	}
}
