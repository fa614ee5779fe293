/*
 * Drives whole play sessions through Harness.Play with text scripts of taps, touches, waits and
 * show commands, then reads the echoed log to check the boss stage, stage clears, continues, the
 * debug menu and visual effects. Each session starts from a fresh data folder or one seeded with
 * Harness.WriteSave, and saved results are read back with Harness.ReadSave. The helpers split the
 * log into per-command blocks and pull numbers out with regexes, so timings and positions can be
 * compared as floats. The last test builds the Main scene directly and calls the controllers
 * itself, then resets the shared singletons, ad mode and time scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Jobs 19 to 23 (boss, stage clear, game over and continue, debug menu in play, effects), played from the start,
/// and the rules they rest on that a run cannot reach.
/// </summary>
public class StageEndJobTests
{
	/// <summary>
	/// Later waits in a script count from the end of this script's 14 seconds of waiting.
	/// </summary>
	const string Stage10 = "tap Play\ntap \"Stage 10\"\ntap Start\nwait 12\ntap Skip\nwait 2\n";
	/// <summary>
	/// Touches at (0,-3), moves to (2.5,-4.5), holds for half a second and releases; the death
	/// scenarios then only wait for the player to be hit there.
	/// </summary>
	const string Corner = "touch 0 -3\nmove 2.5 -4.5\nwait 0.5\nrelease\n";

	static string Repeat(string commands, int times) { return string.Concat(Enumerable.Repeat(commands, times)); }

	/// <summary>What the commands starting with CMD printed, in order.</summary>
	static string[] After(string log, string cmd) { return log.Split("\n> ").Where(b => b.StartsWith(cmd)).ToArray(); }

	/// <summary>
	/// Parses capture group 1 of each match as a float with the invariant culture, so a dot decimal
	/// like -4.5 reads the same under any machine locale; no match gives an empty array.
	/// </summary>
	static float[] Numbers(string text, string pattern)
	{
		return Regex.Matches(text, pattern).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	[Fact]
	public void Job19BossComesDownFightsPhaseByPhaseAndCompletesTheStage()
	{
		// Thirty-two rounds 0.5 s apart cover 16 s of the fight; After(log, "show\n") picks out
		// only the bare screen dumps, because targeted shows start with "show " instead.
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "wait 20\ntap Play\ntap \"Stage 10\"\ntap Start\nwait 5\nshow Warning\nshow \"Boss Body\"\nwait 7\nshow\ntap Skip\n"
			+ Repeat("wait 0.5\nshow Boss\nshow \"View Camera\"\nshow \"Skill Pickup(Clone)\"\n", 32) + "show\ntap Skip\nwait 0.5\nshow \"Boss Body\"\n");
		Assert.Contains("Title text=\"WARNING!\"", After(log, "show Warning")[0]);
		Assert.Contains("Boss Body pos=(0,5.7)", log);
		Assert.Contains("Message: That one is huge!", After(log, "show\n")[0]);
		// The health bar must be seen in all three colors during the fight: green, Unity's yellow
		// and red.
		foreach (string bar in new[] { "(0,1,0,1) fill=", "(1,0.92,0.02,1) fill=", "(1,0,0,1) fill=" })
			Assert.Contains("Boss Health color=" + bar, log);
		Assert.Contains("clip=Level 1 Boss volume=1 playing", log);
		Assert.Contains("Rune Outer pos=(0,2.5) sprite=Rune Outer color=(1,1,1,0.7)", log);
		Assert.Contains("Chain pos=(0,2.5)", log);
		Assert.Contains("Heart Formation(Clone)", log);
		Assert.Contains("Skill Pickup(Clone) pos=", log);
		// The last bare dump follows the final Skip, after the boss has broken apart.
		string end = After(log, "show\n").Last();
		Assert.InRange(Numbers(end, "Score: (\\d+)")[0], 1, 1514);
		Assert.Contains("Message: It is breaking apart!", end);
		Assert.Contains("level complete", log);
		Assert.Contains("no active object \"Boss Body\"", After(log, "show \"Boss Body\"").Last());
		// A second run finds the boss already in phase 3 ten seconds into the fight, then moves
		// the player to the corner and expects at least one enemy bullet above y 3.2 two seconds
		// later.
		string third = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "wait 20\n" + Stage10 + "wait 10\nshow Boss\n" + Corner + "wait 2\nshow \"Bullets Parent\"\n");
		Assert.Contains("Phase 3", After(third, "show Boss")[0]);
		Assert.Contains(Numbers(After(third, "show \"Bullets Parent\"")[0], "Enemy Bullet\\(Clone\\) pos=\\([-\\d.]+,([-\\d.]+)\\)"), y => y > 3.2f);
	}

	[Fact]
	public void Job20StageClearRecordsUnlocksMaoSavesAndGoesOn()
	{
		string folder = Harness.NewDataFolder();
		// Stage 9 is cleared and all ten records hold 99999 points with a combo of 0, so the clear
		// must keep that hi-score while raising the max combo.
		SaveData data = new SaveData { clearedStage = 9, optionData = new OptionData { audioVolume = new Dictionary<string, float> { { "music", 1 }, { "sfx", 1 } } } };
		for (int i = 0; i < 10; i++)
			data.stageRecords.Add(new StageRecord { hiScore = new List<int> { 99999 }, maxCombo = new List<int> { 0 } });
		data.doneConversation.AddRange(new[] { "Conversation 1-1 shelter", "Conversation 1-1 preBattle" });
		Harness.WriteSave(folder, data);
		// The bare dumps are, in order: the clear screen, the shelter, the hi-score panel, stage
		// 1's clear and the next stage's screen.
		string log = Harness.Play(folder, "tap \"Touch Screen\"\n" + Stage10 + "wait 15\ntap Skip\nwait 6\nshow\ntap Next\nwait 3\nshow\ntap Skip\nwait 4\nshow\ntap \"Stage 1\"\ntap Start\nwait 30\nshow\ntap Next\nwait 3\nshow\n");
		string[] shows = After(log, "show\n");
		// The doubled backslashes match a literal backslash-n in the printed statistics, not a
		// newline.
		Assert.Matches("Title: Stage Cleared!\n.*Statistics: Score: \\d+\\\\n\\\\nCombo: 3\\\\n\\\\n:\\d+", shows[0]);
		Assert.Contains("Notice: New character unlocked: Mao!", shows[0]);
		Assert.Contains("Analytics level_complete: level=10, difficulty=easy", log);
		Assert.Contains("Scene: Shelter\n  Name: Necta\n  Message: The first", shows[1]);
		Assert.Contains("Hi-Score: 99999\\nMax Combo: 3", shows[2]);
		Assert.Contains("Stage: Stage 1-2", shows[4]);
		SaveData saved = Harness.ReadSave(folder);
		Assert.Equal(10, saved.clearedStage);
		Assert.Contains("mao", saved.unlockedCharacters);
		// Each record field keeps its own best: the old hi-score stays while max combo rises from
		// 0 to 3.
		Assert.Equal(99999, saved.stageRecords[9].hiScore[0]);
		Assert.Equal(3, saved.stageRecords[9].maxCombo[0]);
		// The numbers after a colon at a line end in both clear screens are the crystals earned,
		// and they must add up to the saved total.
		Assert.Equal(Numbers(shows[0] + shows[3], ":(\\d+)\n").Sum(), saved.crystal);
		string hit = Harness.NewDataFolder();
		// Moving straight up to (-1.2,7.5) in stage 5 leaves the combo at x0, yet a best combo of
		// 1 is saved under index 4.
		Assert.Contains("Combo: x0", Harness.Play(hit, Harness.DebugCode + "tap Play\ntap \"Stage 5\"\ntap Start\nwait 3\ntouch 0 0\nmove -1.2 7.5\nwait 30\nshow\n"));
		Assert.Equal(1, Harness.ReadSave(hit).stageRecords[4].maxCombo[0]);
	}

	[Fact]
	public void Job21GameOverCountsDownContinuesRevivesWithCrystalsAndEnds()
	{
		// One revive cycle: 1.3 s, the corner move, then 10 s for the player to be hit again and
		// the window to reopen.
		string revive = "wait 1.3\n" + Corner + "wait 10\n";
		// The redeem code grants the 250 crystals that the later windows show.
		string log = Harness.Play(Harness.NewDataFolder(), "tap \"Touch Screen\"\ntap \"Redeem Code\"\ntype Code CRYSTAL250\ntap Redeem\ntap \"Redeem Back\"\n" + Harness.DebugCode + Stage10
			+ "tap Pause\nwait 1\nshow \"Layer 1\"\nwait 1\nshow \"Layer 1\"\ntap Resume\nwait 1\nshow \"Layer 1\"\n" + Corner + "wait 10\nshow \"Continue Window\"\nshow \"Layer 1\"\nwait 1\nshow \"Count Down\"\nshow \"Layer 1\"\ntap \"Continue Window\"\nshow \"Count Down\"\n"
			+ "tap Continue\n" + revive + "tap Continue\nwait 0.5\nshow Player\nshow Hearts\n" + revive + "tap Continue\n" + revive + "show \"Continue Window\"\ntap \"Use Crystal\"\n" + revive
			+ "show \"Continue Window\"\ntap \"Use Crystal\"\nwait 8\nshow \"Game Over\"\n");
		// Readings 0 and 1 are taken while paused, 2 after Resume, 3 and 4 a second apart with the
		// continue window open; the layer holds still while paused or waiting to continue.
		float[] layer = Numbers(log, "Layer 1 pos=\\(0,([-\\d.]+)\\)");
		Assert.Equal(layer[0], layer[1]);
		Assert.NotEqual(layer[1], layer[2]);
		Assert.Equal(layer[3], layer[4]);
		// The first window has 3 credits and a plain Continue button; the three Continue taps
		// spend them, so later windows offer Use Crystal instead.
		string[] windows = After(log, "show \"Continue Window\"");
		Assert.Contains("Credits: 3", windows[0]);
		Assert.Contains("\n  Continue sprite", windows[0]);
		Assert.DoesNotContain("Use Crystal", windows[0]);
		// Consecutive countdown readings must each be about one second apart.
		float[] count = Numbers(log, "Count Down value=([\\d.]+)");
		Assert.InRange(count[0] - count[1], 0.95f, 1.05f);
		Assert.InRange(count[1] - count[2], 0.95f, 1.05f);
		// After a continue, the player reappears near y -4 with all three hearts.
		Assert.Contains("Player pos=(0,-4.", After(log, "show Player")[0]);
		Assert.Equal(3, Regex.Matches(After(log, "show Hearts")[0], "Heart sprite").Count);
		foreach (string w in windows.Skip(1))
		{
			Assert.Contains("Credits: 0", w);
			Assert.DoesNotContain("\n  Continue sprite", w);
			Assert.DoesNotContain("Watch Ad", w);
		}
		// [^>]* keeps each match inside one command's output, since blocks are split at "> ". The
		// price goes from 100 to 200 after one use, leaving 150 crystals, below the next price, so
		// the last Use Crystal tap ends in Game Over.
		Assert.Matches("Crystal Left text=\"250\"[^>]*Use Crystal[^>]*text=\"100\"", windows[1]);
		Assert.Matches("Crystal Left text=\"150\"[^>]*Use Crystal[^>]*text=\"200\"", windows[2]);
		Assert.Contains("End Window\n    Title text=\"Game Over\"", After(log, "show \"Game Over\"")[0]);
	}

	[Fact]
	public void Job22DebugMenuOnlyInDebugModeRaisesPowerAndMakesInvulnerable()
	{
		// Without the debug code, the stage plays normally and no Power Up control appears
		// anywhere in the log.
		string plain = Harness.Play(Harness.NewDataFolder(), "tap \"Touch Screen\"\ntap Play\ntap Start\nwait 3\ntap Skip\nwait 1\ntap Dialog\nwait 5\nshow\n");
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + Stage10 + "tap Invulnerable\n" + Corner + "wait 20\nshow Hearts\nshow \"Power Bars\"\ntap \"Power Up\"\nshow \"Power Bars\"\n");
		Assert.Contains("Scene: Main", plain);
		Assert.DoesNotContain("Power Up", plain);
		// Invulnerable keeps all three hearts through 20 s in the corner, so no continue window
		// opens.
		Assert.DoesNotContain("Continue Window", log);
		Assert.Equal(3, Regex.Matches(After(log, "show Hearts")[0], "Heart sprite").Count);
		// Power Bar 2 prints fill=0 before Power Up and no fill field after it.
		Assert.Contains("Power Bar 2 sprite=none color=(1,1,1,1) fill=0", After(log, "show \"Power Bars\"")[0]);
		Assert.Contains("Power Bar 2 sprite=none color=(1,1,1,1)\n", After(log, "show \"Power Bars\"")[1]);
	}

	[Fact]
	public void Job23EffectsOfTheBossStage()
	{
		// 150 samples 0.1 s apart cover 15 s of the stage.
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + Stage10 + Repeat("wait 0.1\nshow Background\nshow \"View Camera\"\nshow \"Rune Circle\"\nshow \"Big Explosion(Clone)\"\nshow \"Heart Formation(Clone)\"\n", 150));
		float[] near = Numbers(log, "Layer 1 pos=\\(0,([-\\d.]+)\\)"), far = Numbers(log, "Layer 2 pos=\\(0,([-\\d.]+)\\)");
		// Per 0.1 s sample, the near layer moves down 0.06 and the far one 0.14, which is 0.6 and
		// 1.4 units per second.
		Assert.Equal(-0.06f, near[1] - near[0], 2);
		Assert.Equal(-0.14f, far[1] - far[0], 2);
		// A step of 11.86 is the far layer's usual -0.14 plus a 12-unit jump back up; a New Game
		// Object also sits 12 above the far layer's first position.
		Assert.Contains(far.Zip(far.Skip(1), (a, b) => b - a), d => Math.Abs(d - 11.86f) < 0.01f);
		Assert.Contains("New Game Object pos=(0," + (far[0] + 12).ToString(CultureInfo.InvariantCulture) + ")", log);
		// The camera must leave the origin at least once.
		Assert.Matches("View Camera pos=\\((?!0,0\\))", log);
		int[] orbs = After(log, "show \"Rune Circle\"").Select(b => Regex.Matches(b, "  Orb").Count).ToArray();
		// Orb counts of 0 to 4 in the rune circle must all be seen, and no other count.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, orbs.Distinct().OrderBy(n => n));
		string blasts = string.Concat(After(log, "show \"Big Explosion(Clone)\"").Select(b => b.Contains("no active") ? "." : "x"));
		// Each sample without an explosion gives a dot and each with one an x: it must appear
		// after a quiet start, stay 5 to 7 samples (about 0.5 to 0.7 s), then go.
		Assert.Matches("^\\.+x{5,7}\\.", blasts);
		Assert.Contains("Heart Formation(Clone) pos=", log);
	}

	[Fact]
	public void Job23EffectsOfStages6And7()
	{
		// Drags the player sideways to (2.5,-3); stage 6 swaps in (1.5,-3).
		string side = "tap Start\nwait 3\ntouch 0 -3\nmove 2.5 -3\nwait 0.5\nrelease\n";
		string six = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 6\"\n" + side.Replace("2.5 -3", "1.5 -3") + "tap Invulnerable\nwait 3\n" + Repeat("wait 0.25\nshow \"Stealth(Clone)\"\n", 60));
		float[][] stealth = Regex.Matches(six, "Stealth\\(Clone\\) pos=\\(([-\\d.]+),([-\\d.]+)\\) sprite=Stealth color=\\(1,1,1,([-\\d.]+)\\)")
			.Select(m => new[] { 1, 2, 3 }.Select(g => float.Parse(m.Groups[g].Value, CultureInfo.InvariantCulture)).ToArray()).ToArray();
		Assert.True(stealth.Length > 20);
		// Alpha must equal (2.5 - distance to the player at (1.5,-3)) / 2.5 within 0.03: distance
		// 1 gives 0.6, distance 2.5 gives zero, and anything farther gives a negative value.
		foreach (float[] s in stealth)
			Assert.Equal((2.5f - Vector2.Distance(new Vector2(s[0], s[1]), new Vector2(1.5f, -3))) / 2.5f, s[2], 0.03f);
		Assert.Contains(stealth, s => s[2] < 0);
		Assert.Contains(stealth, s => s[2] > 0.3f);
		// The enemy must pass below y -6.5 and be gone by the last sample.
		Assert.Contains(stealth, s => s[1] < -6.5f);
		Assert.Contains("no active object", After(six, "show \"Stealth").Last());
		string seven = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 7\"\n" + side + "wait 10\n" + Repeat("wait 0.05\nshow \"Enemy Trail Bullet(Clone)\"\nshow Trail\n", 70));
		string[] bullets = After(seven, "show \"Enemy Trail"), trails = After(seven, "show Trail");
		// Takes the first bullet position in each sample; an empty sample gives Vector2.zero
		// through FirstOrDefault.
		Vector2[] pos = bullets.Select(b => Numbers(b, "Bullet\\(Clone\\) pos=\\(([-\\d.]+),").Zip(Numbers(b, "Bullet\\(Clone\\) pos=\\([-\\d.]+,([-\\d.]+)\\)"), (x, y) => new Vector2(x, y)).FirstOrDefault()).ToArray();
		// b means a trail bullet is active, t means only a trail remains, and a dot means neither.
		string seq = string.Concat(bullets.Select((b, i) => !b.Contains("no active") ? "b" : trails[i].Contains("no active") ? "." : "t"));
		// The first upward jump of over 0.1 between two bullet samples, with the earlier one above
		// y -4, marks where the first-listed bullet changed; the sample before it must lie 0.25 to
		// 0.5 from the player.
		int hit = Enumerable.Range(1, pos.Length - 1).First(i => seq[i - 1] == 'b' && seq[i] == 'b' && pos[i].y > pos[i - 1].y + 0.1f && pos[i - 1].y > -4) - 1;
		Assert.InRange(Vector2.Distance(pos[hit], new Vector2(2.5f, -3)), 0.25f, 0.5f);
		// After a bullet goes, its trail stays 7 to 9 samples, which is 0.35 to 0.45 s.
		Assert.Matches("bt{7,9}\\.", seq);
		int left = seq.IndexOf("bt") + 1;
		// left is the first trail-only sample: the trail dump is unchanged six samples later and
		// sits 0 to 0.3 below the bullet's last y.
		Assert.Equal(trails[left], trails[left + 6]);
		Assert.InRange(Numbers(trails[left], "pos=\\([-\\d.]+,([-\\d.]+)\\)")[0] - pos[left - 1].y, -0.3f, 0);
	}

	[Fact]
	public void RewardedAdShowsOnlyWhenReadyAndRevivesOnce()
	{
		// Points storage at a fresh folder and clears the storage singleton and selected level, so
		// the scene starts from empty data.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Harness.NewDataFolder());
		DataStorage.instance = null;
		GameController.selectedLevel = -1;
		// Builds Main by reflection from MainScene in the Example assembly; one Step advances the
		// engine before the controllers are read.
		Engine.RegisterScene("Main", () => Type.GetType("MainScene, Example").GetMethod("Build").Invoke(null, null));
		Engine.RegisterScene("Empty", () => { });
		Engine.LoadFirstScene("Main");
		Engine.Step();
		try
		{
			GameOverController over = GameController.instance.GameOverWindow.GetComponent<GameOverController>();
			GameController.instance.credits = 0;
			// With 0 credits and a ready test ad that finishes, dying must offer the watch-video
			// button, and watching the ad revives the player without spending credits.
			Advertisement.SetTestAd(true, ShowResult.Finished);
			PlayerController.instance.Die();
			Assert.True(over.watchVideoButton.gameObject.activeSelf);
			over.watchVideoButton.onClick.Invoke();
			Assert.True(PlayerController.instance.gameObject.activeSelf);
			Assert.False(over.gameObject.activeSelf);
			Assert.Equal(0, GameController.instance.credits);
			// A ready ad does not bring the button back: the ad revive is offered once.
			Advertisement.SetTestAd(true, ShowResult.Finished);
			PlayerController.instance.Die();
			Assert.False(over.watchVideoButton.gameObject.activeSelf);
		}
		finally
		{
			// Restores shared state for other tests: ads off, an empty scene, built objects
			// destroyed, the singleton cleared and time at normal speed.
			Advertisement.SetTestAd(false, ShowResult.Failed);
			Engine.LoadFirstScene("Empty");
			Harness.DestroyBuiltObjects();
			DataStorage.instance = null;
			Time.timeScale = 1;
		}
	}
}
