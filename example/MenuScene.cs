/*
 * Builds the menu scene. A touch-to-start button reveals the main panel, whose buttons open the
 * stage, characters, shop, options and redeem windows by starting their Transitions. Every window
 * comes from Window, which parents it to the static canvas set early in Build and adds a back
 * button as its first child; the characters window relies on that position. The shop is built
 * before the characters window because that window stores it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "Menu" scene: touch screen, menu, stage selection, characters and skins, crystal shop, redeem code, options, quit window, debug code.
/// </summary>
static class MenuScene
{
	static Transform canvas;

	public static void Build()
	{
		Persistent.Ensure();
		MakeCamera(B.Clip("Menu Theme", 60));
		UIFunctions ui = B.Go("UIFunctions").AddComponent<UIFunctions>();
		canvas = B.Ui("Canvas", null).transform;
		canvas.gameObject.AddComponent<Canvas>();
		Image bg = B.Image("Background", canvas, B.Sprite("Menu Background"));
		bg.material = new Material("Hue Shift");
		bg.gameObject.AddComponent<BackgroundHue>();
		B.Text("Title", canvas, "Shoot-'em-up");
		MenuController menu = B.Go("MenuController", canvas).AddComponent<MenuController>();
		menu.versionText = B.Text("Version", canvas);
		menu.backButtons = new List<Button>();

		GameObject panel = B.Ui("Menu", canvas);
		Transition panelT = B.Transition(panel);
		panel.SetActive(false);
		// Created with an empty handler because the real listener needs the touch variable itself.
		// That listener is added once touch is assigned; it hides the button and starts the
		// panel's transition.
		GameObject touch = Btn("Touch Screen", canvas, () => { }).gameObject;
		touch.GetComponent<Button>().onClick.AddListener(() => { touch.SetActive(false); panelT.StartTransition(); });
		menu.touchScreen = touch;

		Transition stage = StageWindow(touch);
		menu.stageSelection = stage.gameObject;
		// Found by the name Window derives; this adds a return to the main panel alongside the
		// button's closing handler.
		stage.transform.Find("Stage Back").GetComponent<Button>().onClick.AddListener(panelT.StartTransition);
		Transition shop = ShopWindow();
		Transition chars = CharactersWindow(shop);
		Transition redeem = RedeemWindow();
		Transition options = OptionsWindow();
		Transition quit = Window("Quit Window", out Transform q);
		B.Text("Question", q, "Quit the game?");
		Btn("Quit", q, ui.QuitGame);
		menu.quitWindow = quit.gameObject;

		Btn("Play", panel.transform, stage.StartTransition);
		Btn("Characters", panel.transform, chars.StartTransition);
		Btn("Shop", panel.transform, shop.StartTransition);
		Btn("Options", panel.transform, options.StartTransition);
		Btn("Redeem Code", panel.transform, redeem.StartTransition);
		Btn("Website", panel.transform, () => ui.OpenUrl("https://example.com/shoot-em-up"));
		GameObject debug = B.Ui("Debug", panel.transform);
		DebugMode dm = debug.AddComponent<DebugMode>();
		dm.code = "1212343";
		debug.AddComponent<AudioSource>().clip = B.Clip("Debug Unlocked");
		// Each iteration copies i into its own string d, so the buttons send the digits 1 to 4.
		// Capturing i itself would share one variable across all four lambdas.
		for (int i = 1; i <= 4; i++)
		{
			string d = i.ToString();
			B.Button("Debug " + d, debug.transform, () => dm.InputCode(d));
		}
	}

	/// <summary>Camera tagged MainCamera with the AudioSource that plays its music (and conversation music).</summary>
	public static void MakeCamera(AudioClip music)
	{
		GameObject cam = B.Go("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		AudioSource source = cam.AddComponent<AudioSource>();
		// With no music, the camera still gets an AudioSource but no SoundManager.
		if (music == null)
			return;
		SoundManager sound = cam.AddComponent<SoundManager>();
		// A single music entry named after the clip, playing through the camera's source.
		sound.soundClips = new List<SoundClip> { new SoundClip { name = music.name, clip = new List<AudioClip> { music }, pitch = 1, volume = 1, soundType = SoundType.music, audioSource = source } };
		B.Set(sound, "music", true);
	}

	static Button Btn(string name, Transform parent, UnityAction onClick)
	{
		Button b = B.Button(name, parent, onClick);
		// Every menu button gets the same cached 0.2-second Click clip.
		b.gameObject.AddComponent<ButtonSound>().custom = B.Clip("Click", 0.2f);
		return b;
	}

	/// <summary>An inactive window with a Transition and its back button (closes it; the back key presses it).</summary>
	static Transition Window(string name, out Transform t)
	{
		GameObject w = B.Ui(name, canvas);
		w.AddComponent<CanvasGroup>();
		Transition tr = B.Transition(w);
		w.SetActive(false);
		t = w.transform;
		// The back button is created right after the window, so it is the window's first child.
		// Its name is the window name minus " Window" plus " Back"; for example, "Stage Window"
		// gives "Stage Back".
		Btn(name.Replace(" Window", "") + " Back", t, () => tr.OutTransition(false)).gameObject.AddComponent<BackButtonController>();
		return tr;
	}

	static Transition StageWindow(GameObject touch)
	{
		Transition tr = Window("Stage Window", out Transform w);
		StageSelection sel = w.gameObject.AddComponent<StageSelection>();
		B.Set(sel, "touchTheScreen", touch);
		B.Set(sel, "chapterTitle", B.Text("Chapter Title", w));
		Image line = B.Image("Line", w, B.Sprite("Map Line"));
		B.Set(sel, "lineImage", line);
		sel.lineMaterials = new[] { new Material("Line Map 1") };
		SlideChoice slide = B.Ui("Map Slide", w).AddComponent<SlideChoice>();
		GridLayoutGroup grid = B.Ui("Maps", slide.transform).AddComponent<GridLayoutGroup>();
		// Each map image fills a 300 by 500 cell, with 20 units between cells horizontally; only
		// one map is added.
		grid.cellSize = new Vector2(300, 500);
		grid.spacing = new Vector2(20, 0);
		B.Image("Map 1", grid.transform, B.Sprite("Map 1"));
		slide.slideLayout = grid;
		B.Set(sel, "mapChoice", slide);
		Button[] stages = new Button[10];
		Transform list = B.Ui("Stages", w).transform;
		for (int i = 0; i < 10; i++)
		{
			// A null handler makes B.Button skip AddListener.
			Button b = stages[i] = Btn("Stage " + (i + 1), list, null);
			B.Image("Selected", b.transform, B.Sprite("Stage Selected"));
			B.Image("Lock", b.transform, B.Sprite("Lock"));
			Transform stars = B.Ui("Stars", b.transform).transform;
			for (int j = 1; j <= 3; j++)
				B.Image("Star " + j, stars, B.Sprite("Star"));
		}
		B.Set(sel, "stageChoiceButtons", stages);
		// Both arrows move the slide one step in their direction, then refresh the selection.
		B.Set(sel, "rightButton", Btn("Right", w, () => { slide.MoveSlide(1); sel.Refresh(); }));
		B.Set(sel, "leftButton", Btn("Left", w, () => { slide.MoveSlide(-1); sel.Refresh(); }));
		string[] names = { "Easy", "Normal", "Hard" };
		Color[] colors = { Color.green, Color.yellow, Color.red };
		Image[] diff = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			// d holds this iteration's index, so each difficulty button passes 0, 1 or 2. The
			// colour goes to the button's Text label, which is found even if inactive.
			int d = i;
			Button b = Btn(names[i], w, () => sel.DifficultySelect(d));
			b.GetComponentInChildren<Text>(true).color = colors[i];
			// b.image is the Image that B.Button added; these are collected as the difficulty
			// images.
			diff[i] = b.image;
		}
		B.Set(sel, "difficultyImages", diff);
		B.Set(sel, "difficultySprites", new[] { B.Sprite("Difficulty Off"), B.Sprite("Difficulty On") });
		B.Set(sel, "statisticsText", B.Text("Statistics", w));
		Btn("Start", w, sel.StartGame2);
		return tr;
	}

	static Transition CharactersWindow(Transition shop)
	{
		Transition tr = Window("Characters Window", out Transform w);
		CharacterSelection cs = w.gameObject.AddComponent<CharacterSelection>();
		string[] names = { "Necta", "Mikan", "Mao", "Ghina" };
		CharacterChoice[] choices = new CharacterChoice[4];
		cs.characterButtons = new Button[4];
		// The last unlocked character shown is the one kept when the window closes on a locked preview.
		Button select = null;
		string kept = names[0];
		for (int i = 0; i < 4; i++)
		{
			string n = names[i];
			GameObject obj = B.Ui(n + " Character", w);
			B.Transition(obj);
			B.Image("Potrait Character", obj.transform);
			choices[i] = new CharacterChoice
			{
				name = n, characterObj = obj, nameBG = B.Sprite(n + " Name BG"),
				skinIcons = new[] { B.Sprite(n + " Icon 0"), B.Sprite(n + " Icon 1") },
				skins = new[] { B.Sprite(n + " Skin 0"), B.Sprite(n + " Skin 1") },
			};
			// A click always calls SelectCharacter; kept changes only when the Select button is
			// interactable at that moment.
			cs.characterButtons[i] = Btn(n, w, () => { cs.SelectCharacter(n); if (select.interactable) kept = n; });
		}
		B.Set(cs, "characterChoices", choices);
		cs.skinButtons = new Button[2];
		for (int i = 0; i < 2; i++)
		{
			int s = i;
			Button b = cs.skinButtons[i] = Btn("Skin " + (i + 1), w, () => cs.ChangeSkin(s));
			B.Transition(b.gameObject);
			B.Image("Lock", b.transform, B.Sprite("Lock"));
		}
		GameObject lockScreen = B.Ui("Lock Screen", w);
		B.Set(cs, "lockScreen", B.Transition(lockScreen));
		B.Set(cs, "skinPriceText", B.Text("Price", lockScreen.transform));
		Btn("Buy", lockScreen.transform, cs.BuySkin);
		Image nameBG = B.Image("Name BG", w);
		B.Transition(nameBG.gameObject);
		B.Set(cs, "nameBG", nameBG);
		B.Set(cs, "nameText", B.Text("Name", nameBG.transform));
		GameObject bonus = B.Ui("Bonus Panel", w);
		B.Transition(bonus);
		B.Set(cs, "skinBonusText", B.Text("Bonus", bonus.transform));
		B.Set(cs, "crystalText", B.Text("Crystals", w));
		// GetChild(0) is the back button that Window created first.
		Button back = w.GetChild(0).GetComponent<Button>();
		// Runs alongside the back button's closing handler: if Select is not interactable, the
		// preview is reset to kept.
		back.onClick.AddListener(() => { if (!select.interactable) cs.SelectCharacter(kept); });
		// Select invokes every listener on back, so choosing a character closes the window exactly
		// as back does.
		B.Set(cs, "selectButton", select = Btn("Select", w, () => back.onClick.Invoke()));
		// One price per skin button: index 0 costs 0 and index 1 costs 200.
		B.Set(cs, "skinPrices", new[] { 0, 200 });
		B.Set(cs, "buySFX", B.Clip("Buy Skin"));
		B.Set(cs, "shopWindow", shop);
		return tr;
	}

	static Transition ShopWindow()
	{
		Transition tr = Window("Shop Window", out Transform w);
		ShopController shop = w.gameObject.AddComponent<ShopController>();
		B.Sound(w.gameObject, "buy");
		Purchaser purchaser = shop.purchaser = w.gameObject.AddComponent<Purchaser>();
		shop.crystalText = B.Text("Shop Crystals", w);
		string[] ids = { "crystal_100", "crystal_550", "crystal_1200" };
		int[] amounts = { 100, 550, 1200 };
		shop.priceTexts = new Text[3];
		purchaser.productWrappers = new ProductWrapper[3];
		for (int i = 0; i < 3; i++)
		{
			// id is copied per iteration so each button buys its own product; ids, amounts, price
			// texts and wrappers share index i.
			string id = ids[i];
			Button b = Btn("Buy " + amounts[i], w, () => purchaser.BuyProductID(id));
			shop.priceTexts[i] = B.Text("Price " + amounts[i], b.transform, "Loading");
			ProductWrapper p = purchaser.productWrappers[i] = new ProductWrapper { productId = id, productEvent = new UnityEvent() };
			// When this product's event fires, BuyCrystal receives the amount bound here, for
			// example 550 for crystal_550.
			p.productEvent.AddPersistentListener(shop, "BuyCrystal", amounts[i]);
		}
		Btn("Restore", w, purchaser.RestorePurchases);
		return tr;
	}

	static Transition RedeemWindow()
	{
		Transition tr = Window("Redeem Window", out Transform w);
		RedeemCode rc = w.gameObject.AddComponent<RedeemCode>();
		B.Set(rc, "inputCode", B.Ui("Code", w).AddComponent<InputField>());
		GameObject notif = B.Ui("Redeemed", w);
		B.Text("Notice", notif.transform, "You got 250 crystals!");
		B.Set(rc, "notif", B.Transition(notif));
		// The notice is built active, given its Transition, then hidden.
		notif.SetActive(false);
		B.Set(rc, "crystal", B.Text("Redeem Crystals", w));
		Btn("Redeem", w, rc.SubmitCode);
		return tr;
	}

	static Transition OptionsWindow()
	{
		Transition tr = Window("Options Window", out Transform w);
		Option op = w.gameObject.AddComponent<Option>();
		B.Set(op, "controlSprites", new[] { B.Sprite("Control Off"), B.Sprite("Control On") });
		// The two control buttons have no click handlers here; they are passed as an array to the
		// Option component.
		B.Set(op, "controlImages", new[] { Btn("Normal Control", w, null), Btn("Enhanced Control", w, null) });
		B.Text("Music Label", w, "Music");
		B.Set(op, "musicSlider", B.Ui("Music", w).AddComponent<Slider>());
		B.Text("Sound Label", w, "Sound");
		B.Set(op, "sfxSlider", B.Ui("Sound", w).AddComponent<Slider>());
		Btn("Reset Story", w, op.ResetStory);
		return tr;
	}
}
