/*
 * Plays the menu's jobs end to end and checks what they leave behind. Most tests prepare a data
 * folder and sometimes seed it with Harness.WriteSave. They then pass a script of tap, key, type,
 * slide, wait and show commands to Harness.Play, search the returned log for object states, scene
 * names and logged messages, and read the save back with Harness.ReadSave. Fresh and Ready build
 * the seed data. One test instead builds a shop on inactive objects in this process and calls it
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu's jobs (1 to 10 of JOBS.md), each played through the start in a fresh process with its own data folder.
/// </summary>
public class MenuJobTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so objects built in
	/// this process, as in the BuyCrystal test, are cleared before the next test.
	/// </summary>
	public void Dispose()
	{
		Harness.DestroyBuiltObjects();
	}

	/// <summary>
	/// Continues a script that stands on the stage list. It starts stage 1, waits long enough for
	/// the stage to end, returns with Menu and taps Touch Screen again so the following commands
	/// act on the main menu. A raw string literal has no final line break, so callers add a newline
	/// before it and start the next literal with an empty line.
	/// </summary>
	const string ToStageClearAndMenu = """
		tap "Stage 1"
		tap Start
		wait 50
		tap Menu
		wait 3
		key Cancel
		wait 1
		tap "Touch Screen"
		""";

	/// <summary>
	/// Fresh save data with its own OptionData, so tests can set option fields such as audioVolume
	/// before writing it.
	/// </summary>
	static SaveData Fresh()
	{
		return new SaveData { optionData = new OptionData() };
	}

	/// <summary>
	/// Builds a data folder whose save marks both stage 1 conversations done, so starting stage 1
	/// plays no dialogue. playerprefs.txt with Tutorial=1 is written only when tutorialDone is
	/// true; the tutorial test passes false so that the tutorial appears.
	/// </summary>
	static string Ready(bool tutorialDone = true)
	{
		string dir = Harness.NewDataFolder();
		SaveData data = Fresh();
		data.doneConversation.AddRange(new[] { "Conversation 1-1 shelter", "Conversation 1-1 preBattle" });
		Harness.WriteSave(dir, data);
		if (tutorialDone)
			File.WriteAllText(Path.Combine(dir, "playerprefs.txt"), "Tutorial=1\n");
		return dir;
	}

	/// <summary>Job 1: a foreign type in the save is refused and the run goes on fresh; what it saves, with the version, is there next run.</summary>
	[Fact]
	public void SaveIsReadAtBootRefusesForeignTypesAndKeepsWhatARunSaved()
	{
		string dir = Harness.NewDataFolder();
		// A Vector2 in place of SaveData is refused; the run must log that and go on with fresh
		// data, which the crystal count of 0 shows.
		Harness.WriteSave(dir, new Vector2(1, 2));
		string first = Harness.Play(dir, """
			show Version
			tap "Touch Screen"
			tap Characters
			show Crystals
			key Cancel
			wait 1
			tap "Redeem Code"
			type Code CRYSTAL250
			tap Redeem
			key Cancel
			wait 1
			tap Options
			slide Music 0.3
			tap "Enhanced Control"
			key Cancel
			wait 1
			""");
		Assert.Contains("Unexpected type in save data: UnityEngine.Vector2", first);
		Assert.Contains("Crystals text=\"0\"", first);
		SaveData saved = Harness.ReadSave(dir);
		Assert.Equal(new[] { "necta", "mikan" }, saved.unlockedCharacters);
		Assert.False(string.IsNullOrEmpty(saved.lastVersion));
		Assert.Contains("Version text=\"" + saved.lastVersion + "\"", first);
		// The second run reads what the first saved: no refusal this time, 250 crystals from the
		// code, music at 0.3 and enhanced control.
		string second = Harness.Play(dir, """
			tap "Touch Screen"
			tap Characters
			show Crystals
			key Cancel
			wait 1
			tap Options
			show "Options Window"
			""");
		Assert.DoesNotContain("Unexpected type", second);
		Assert.Contains("Crystals text=\"250\"", second);
		Assert.Contains("Music value=0.3", second);
		Assert.Contains("Enhanced Control sprite=Control On", second);
	}

	/// <summary>Job 2: the menu opens, the back key closes the open window, then opens the quit window, whose Quit ends the run.</summary>
	[Fact]
	public void BackKeyClosesTheTopWindowElseAsksToQuit()
	{
		string output = Harness.Play(Harness.NewDataFolder(), """
			show Version
			tap "Touch Screen"
			tap Website
			tap Options
			key Cancel
			wait 1
			show "Options Window"
			show "Quit Window"
			key Cancel
			wait 1
			show "Quit Window"
			tap Quit
			show
			""");
		Assert.Contains("Version text=\"1.0.3\"", output);
		Assert.Contains("OpenURL: https://example.com/shoot-em-up", output);
		Assert.Contains("! no active object \"Options Window\"", output);
		Assert.Contains("! no active object \"Quit Window\"", output);
		Assert.Contains("Question text=\"Quit the game?\"", output);
		// The final show must print nothing after the quit line, so the run stops at Quit.
		Assert.EndsWith("Application.Quit", output.Trim());
	}

	/// <summary>Job 3: locks, stars, statistics per difficulty in its colour; Start saves and goes to Shelter or Main.</summary>
	[Fact]
	public void StageSelectionLocksStarsStatisticsAndStart()
	{
		string dir = Harness.NewDataFolder();
		string fresh = Harness.Play(dir, """
			tap "Touch Screen"
			tap Play
			wait 1
			show Stages
			tap Start
			wait 3
			show
			""");
		// With no conversations done, the fresh run lands in Shelter. The seeded save below marks
		// the stage 1 shelter conversation done, so that run lands in Main.
		Assert.Contains("Stage 1 sprite=none color=(1,1,1,1) interactable=True", fresh);
		Assert.Contains("Stage 2 sprite=none color=(1,1,1,1) interactable=False", fresh);
		Assert.Contains("Scene: Shelter", fresh);
		Assert.True(File.Exists(Path.Combine(dir, "save.dat")));
		SaveData data = Fresh();
		data.clearedStage = 1;
		// The lists are indexed by difficulty, with normal at 1. Only that slot is nonzero, which
		// gives Hi-Score 900 and Max Combo 40 in the normal statistics and stars that are dark,
		// lit, dark.
		data.stageRecords.Add(new StageRecord { hiScore = new List<int> { 0, 900, 0 }, maxCombo = new List<int> { 0, 40, 0 } });
		data.doneConversation.Add("Conversation 1-1 shelter");
		Harness.WriteSave(dir, data);
		string played = Harness.Play(dir, """
			tap "Touch Screen"
			tap Play
			wait 1
			tap "Stage 1"
			tap Normal
			show "Stage Window"
			tap Start
			wait 3
			show
			""");
		Assert.Contains("Chapter 1</size>\\nSky Garden", played);
		Assert.Matches(@"Stage 1 .*\n(.*\n)*?\s+Star 1 sprite=Star color=\(0,0,0,1\)\n\s+Star 2 sprite=Star color=\(1,1,1,1\)\n\s+Star 3 sprite=Star color=\(0,0,0,1\)", played);
		Assert.Contains("Stage 2 sprite=none color=(1,1,1,1) interactable=True", played);
		// clearedStage 1 opens stage 2 but leaves stage 3 locked.
		Assert.Contains("Stage 3 sprite=none color=(1,1,1,1) interactable=False", played);
		Assert.Contains("Right sprite=none color=(1,1,1,1) interactable=False", played);
		Assert.Contains("Normal sprite=Difficulty On", played);
		Assert.Contains("Stage 1-1\\n<color=#FFEB04>normal</color></size>\\n\\nHi-Score: 900\\nMax Combo: 40", played);
		Assert.Contains("Scene: Main", played);
		Assert.Equal(Difficulty.normal, Harness.ReadSave(dir).selectedDifficulty);
	}

	/// <summary>Job 4, from an older save without skins: locked characters dark and not selectable; a skin previewed with price and bonus, bought, kept; too few crystals opens the shop.</summary>
	[Fact]
	public void CharactersLockedSkinsPreviewedBoughtAndKept()
	{
		string dir = Harness.NewDataFolder();
		SaveData data = Fresh();
		data.crystal = 200;
		// charSkins is null as in an older save; buying must still create it, ending with necta at
		// skin 1.
		data.charSkins = null;
		data.doneConversation.AddRange(new[] { "Conversation 1-1 shelter", "Conversation 1-1 preBattle" });
		Harness.WriteSave(dir, data);
		// Mao is locked, so his portrait is dark and Select is disabled. Necta's second skin costs
		// 200, exactly the crystals given, so buying it leaves 0 and turns its bonus label from
		// Unlock to Permanent. Mikan's second skin is then unaffordable, and tapping Buy opens the
		// shop window instead.
		string output = Harness.Play(dir, """
			tap "Touch Screen"
			tap Characters
			wait 1
			tap Mao
			wait 1
			show "Mao Character"
			show Select
			tap Necta
			wait 1
			tap "Skin 2"
			wait 1
			show "Lock Screen"
			show Bonus
			tap Buy
			wait 1
			show Crystals
			show Bonus
			tap Mikan
			wait 1
			tap "Skin 2"
			wait 1
			tap Buy
			wait 1
			show "Shop Window"
			key Cancel
			wait 1
			tap Necta
			wait 1
			show "Necta Character"
			tap Mikan
			tap Ghina
			key Cancel
			wait 1
			tap Play
			tap Start
			wait 3
			show Player
			""");
		Assert.Contains("Potrait Character sprite=Mao Skin 0 color=(0,0,0,1)", output);
		Assert.Contains("Select sprite=none color=(1,1,1,1) interactable=False", output);
		Assert.Contains("Price text=\"200\"", output);
		Assert.Contains("Bonus text=\"Unlock Bonus:\\nAttack Speed +25%\\nHealth +1\"", output);
		Assert.Contains("Crystals text=\"0\"", output);
		Assert.Contains("Bonus text=\"Permanent Bonus:\\nAttack Speed +25%\\nHealth +1\"", output);
		Assert.Contains("Shop Window alpha=1", output);
		Assert.Contains("Potrait Character sprite=Necta Skin 1 color=(1,1,1,1)", output);
		// Searches only from the show Player command, so the clone found is the stage's player:
		// Mikan in skin 0, unchanged by the later tap on Ghina.
		Assert.Contains("Mikan Skin 0(Clone)", output.Substring(output.IndexOf("> show Player")));
		SaveData saved = Harness.ReadSave(dir);
		// The second skin button is stored as index 1: necta1 in unlockedSkins and 1 in charSkins.
		Assert.Equal(new[] { "necta1" }, saved.unlockedSkins);
		Assert.Equal(1, saved.charSkins["necta"]);
		Assert.Equal(0, saved.crystal);
	}

	/// <summary>Job 5: prices fill in once initialised (again in a second shop window), a purchase is answered unpaid, Restore is unsupported here.</summary>
	[Fact]
	public void ShopShowsPricesAndTheStoreAnswersUnpaid()
	{
		string dir = Ready();
		string output = Harness.Play(dir, """
			tap "Touch Screen"
			tap Shop
			show "Shop Window"
			tap "Buy 100"
			tap Restore
			key Cancel
			wait 1
			tap Play
			wait 1
			""" + "\n" + ToStageClearAndMenu + """

			tap Shop
			show "Shop Window"
			""");
		// The store initialises once per run, yet both shop windows must show all three prices in
		// order. Hence one initialisation line and two matches.
		Assert.Single(Regex.Matches(output, "OnInitialized: PASS"));
		Assert.Equal(2, Regex.Matches(output, @"Price 100 text=""\$0\.99""(.*\n)*?.*Price 550 text=""\$4\.99""(.*\n)*?.*Price 1200 text=""\$9\.99""").Count);
		Assert.DoesNotContain("text=\"Loading\"", output);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'crystal_100'", output);
		Assert.Equal(0, Harness.ReadSave(dir).crystal);
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", output);
	}

	/// <summary>Job 5: BuyCrystal adds the pack, plays "buy", shows the total and saves.</summary>
	[Fact]
	public void BuyCrystalCreditsPlaysShowsAndSaves()
	{
		string dir = Harness.NewDataFolder();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
		// Components go on inactive objects and the instances are set by hand, so nothing runs
		// before the fields are set; only the shop object is activated later.
		GameObject storage = new GameObject("Data Storage");
		storage.SetActive(false);
		DataStorage.instance = storage.AddComponent<DataStorage>();
		DataStorage.instance.currentData = Fresh();
		// Starting from 100 crystals, BuyCrystal(550) should give 650 in the static count, in the
		// crystal text and in the saved file.
		DataStorage.crystal = 100;
		SoundManager.audioVolume = new Dictionary<string, float> { { "music", 1 }, { "sfx", 1 } };
		GameObject go = new GameObject("Shop Window");
		go.SetActive(false);
		ShopController shop = go.AddComponent<ShopController>();
		shop.crystalText = new GameObject("Shop Crystals").AddComponent<Text>();
		shop.purchaser = go.AddComponent<Purchaser>();
		shop.purchaser.productWrappers = new ProductWrapper[0];
		AudioSource source = go.AddComponent<AudioSource>();
		AudioClip buy = new AudioClip("buy");
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.soundClips = new List<SoundClip> { new SoundClip { name = "buy", clip = new List<AudioClip> { buy }, pitch = 1, volume = 1, soundType = SoundType.sfx, audioSource = source } };
		// Sets the private playOnAwake field to false by reflection. The assert after activation
		// then checks that the source is idle, so the later playing state comes from BuyCrystal.
		typeof(SoundManager).GetField("playOnAwake", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sound, false);
		go.SetActive(true);
		Assert.False(source.isPlaying);
		shop.BuyCrystal(550);
		Assert.Equal(650, DataStorage.crystal);
		Assert.Same(buy, source.clip);
		Assert.True(source.isPlaying);
		Assert.Equal("650", shop.crystalText.text);
		Assert.Equal(650, Harness.ReadSave(dir).crystal);
	}

	/// <summary>Job 6: the code gives 250 crystals once, shown and saved; again "Code Used!", a wrong one "Code Invalid!".</summary>
	[Fact]
	public void RedeemCodeGivesCrystalsOnce()
	{
		string dir = Harness.NewDataFolder();
		// The same code is entered twice and a wrong one once; the crystal text must stay at 250
		// and never reach 500.
		string output = Harness.Play(dir, """
			tap "Touch Screen"
			tap "Redeem Code"
			type Code CRYSTAL250
			tap Redeem
			show "Redeem Window"
			type Code CRYSTAL250
			tap Redeem
			show Code
			type Code NOPE
			tap Redeem
			show Code
			show "Redeem Crystals"
			""");
		Assert.Contains("Redeem Crystals text=\"250\"", output);
		Assert.Contains("Notice text=\"You got 250 crystals!\"", output);
		Assert.Contains("Code input=\"Code Used!\"", output);
		Assert.Contains("Code input=\"Code Invalid!\"", output);
		Assert.DoesNotContain("Redeem Crystals text=\"500\"", output);
		SaveData saved = Harness.ReadSave(dir);
		Assert.Equal(250, saved.crystal);
		Assert.Equal(new[] { "CRYSTAL250" }, saved.redeemedCodes);
	}

	/// <summary>Job 7: sliders start at the saved volumes and set them (the music follows), control buttons switch, Reset Story forgets, closing saves.</summary>
	[Fact]
	public void OptionsSetVolumesControlAndResetStory()
	{
		string dir = Harness.NewDataFolder();
		SaveData data = Fresh();
		// These saved volumes must be the sliders' starting values, and the done conversation is
		// what Reset Story must clear.
		data.optionData.audioVolume = new Dictionary<string, float> { { "music", 0.4f }, { "sfx", 0.6f } };
		data.doneConversation.Add("Conversation 1-1 shelter");
		Harness.WriteSave(dir, data);
		string output = Harness.Play(dir, """
			tap "Touch Screen"
			tap Options
			wait 1
			show "Options Window"
			tap "Reset Story"
			slide Music 0.2
			slide Sound 0.5
			tap "Enhanced Control"
			wait 0.1
			show "Main Camera"
			show "Options Window"
			key Cancel
			wait 1
			""");
		Assert.Contains("Music value=0.4", output);
		Assert.Contains("Sound value=0.6", output);
		Assert.Contains("Normal Control sprite=Control On", output);
		// The Main Camera's music source follows the Music slider at once, reaching 0.2 within the
		// 0.1 s wait. Normal Control starts On and turns Off once Enhanced Control is tapped.
		Assert.Contains("clip=Menu Theme volume=0.2", output);
		Assert.Contains("Normal Control sprite=Control Off", output);
		Assert.Contains("Enhanced Control sprite=Control On", output);
		SaveData saved = Harness.ReadSave(dir);
		Assert.Empty(saved.doneConversation);
		Assert.Equal(0.2f, saved.optionData.audioVolume["music"]);
		Assert.Equal(0.5f, saved.optionData.audioVolume["sfx"]);
		Assert.Equal(ControlType.enhanced, saved.optionData.controlType);
	}

	/// <summary>Job 8: the tutorial's sections step one by one on its buttons; the next run shows none.</summary>
	[Fact]
	public void TutorialStepsOnceThenIsSkipped()
	{
		string dir = Ready(false);
		const string start = """
			tap "Touch Screen"
			tap Play
			wait 1
			tap Start
			wait 4
			show Tutorial

			""";
		string[] shows = Harness.Play(dir, start + """
			tap "Tutorial Next"
			wait 1
			show Tutorial
			tap "Tutorial Next"
			wait 1
			tap "Tutorial Next"
			wait 1
			show Tutorial
			""").Split("> show Tutorial");
		Assert.Contains("Drag anywhere to move your ship.", shows[1]);
		Assert.DoesNotContain("Tutorial 2", shows[1]);
		Assert.Contains("Collect pickups to power up your weapons.", shows[2]);
		Assert.DoesNotContain("Tutorial 1", shows[2]);
		Assert.DoesNotContain("Tip", shows[3]);
		// A second run on the same folder, where the test writes no playerprefs, must show no Tip,
		// so the first run stored that the tutorial was done.
		Assert.DoesNotContain("Tip", Harness.Play(dir, start).Split("> show Tutorial")[1]);
	}

	/// <summary>Job 9: the secret sequence after wrong presses unlocks Mao and the stages; the debug object is gone when the menu comes back.</summary>
	[Fact]
	public void DebugCodeUnlocksMaoAndStages()
	{
		// The leading Debug 3 is a wrong press. The unlock sound must not be playing after Debug
		// 4, but must play after the next Debug 3.
		string output = Harness.Play(Ready(), """
			tap "Touch Screen"
			tap "Debug 3"
			tap "Debug 1"
			tap "Debug 2"
			tap "Debug 1"
			tap "Debug 2"
			tap "Debug 3"
			tap "Debug 4"
			show Debug
			tap "Debug 3"
			show Debug
			tap Characters
			wait 1
			tap Mao
			wait 1
			show "Mao Character"
			show Select
			key Cancel
			wait 1
			tap Play
			wait 1
			show "Stage 10"
			""" + "\n" + ToStageClearAndMenu + """

			show Menu
			""");
		string[] shows = output.Split("> show Debug");
		Assert.DoesNotContain("playing", shows[1]);
		Assert.Contains("clip=Debug Unlocked volume=1 playing", shows[2]);
		Assert.Contains("Potrait Character sprite=Mao Skin 0 color=(1,1,1,1)", output);
		Assert.Contains("Select sprite=none color=(1,1,1,1) interactable=True", output);
		Assert.Contains("Stage 10 sprite=none color=(1,1,1,1) interactable=True", output);
		// Looks only at the last show Menu, after returning from a stage: the menu is there and
		// the debug object is not.
		string menu = output.Substring(output.LastIndexOf("> show Menu"));
		Assert.Contains("Play sprite", menu);
		Assert.DoesNotContain("Debug", menu);
	}

	/// <summary>Job 10: the loading screen covers each scene change with growing dots, a tip and its animation, and goes when the scene is in.</summary>
	[Fact]
	public void LoadingScreenCoversEachSceneChange()
	{
		// The loading screen is sampled 0.2, 0.45, 1.45 and 3.45 s after Start, then 0.2 and 3.2 s
		// after Menu. Between the first two samples the sprite must change, so the animation moves
		// on within 0.25 s.
		string output = Harness.Play(Ready(), """
			tap "Touch Screen"
			tap Play
			wait 1
			tap "Stage 1"
			tap Start
			wait 0.2
			show "Loading Screen(Clone)"
			wait 0.25
			show "Loading Screen(Clone)"
			wait 1
			show "Loading Screen(Clone)"
			wait 2
			show "Loading Screen(Clone)"
			show
			wait 50
			tap Menu
			wait 0.2
			show "Loading Screen(Clone)"
			wait 3
			show "Loading Screen(Clone)"
			show
			""");
		string[] shows = output.Split("> show \"Loading Screen(Clone)\"");
		string[] tips = { "Tip: drag anywhere to move your ship.", "Tip: tap twice quickly to fire your skill.", "Tip: skins give permanent bonuses." };
		Assert.Contains("Loading Text text=\"Loading.\"", shows[1]);
		Assert.Contains("Loading Text text=\"Loading..\"", shows[3]);
		// Array.Find picks the tip shown in the first sample; the third sample must show that same
		// tip, so it stays for the whole load.
		Assert.Contains(Array.Find(tips, t => shows[1].Contains("Tip text=\"" + t + "\"")), shows[3]);
		Assert.NotEqual(Regex.Match(shows[1], "sprite=(.*?) color").Value, Regex.Match(shows[2], "sprite=(.*?) color").Value);
		// Each part starts right after its command, so the first output line is the missing-object
		// notice: by then the screen is gone and the new scene is loaded.
		Assert.StartsWith("\n! no active object", shows[4]);
		Assert.Contains("Scene: Main", shows[4]);
		Assert.Contains("Loading Text text=\"Loading.\"", shows[5]);
		Assert.StartsWith("\n! no active object", shows[6]);
		Assert.Contains("Scene: Menu", shows[6]);
	}
}
