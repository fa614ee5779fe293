/*
 * Plays the story and stage jobs from scripted input and checks slices of the returned log. Skin
 * and Next are script pieces joined into longer scripts. After and Block cut the log at the nth
 * run of a command, so each assert reads only that command's output. Most runs begin with
 * Harness.DebugCode to open characters and stages, and two runs pass "Main" as a second argument
 * and skip the menu taps. Results that change over time are sampled with waits and compared across
 * show commands.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The story and stage-play jobs (11 to 18), each played through the start in a fresh process.
/// </summary>
public class PlayJobTests
{
	/// <summary>
	/// Redeems the code for enough crystals, then buys and selects the second skin of the first
	/// character shown; the stage test expects Necta Skin 1 as the player after it.
	/// </summary>
	const string Skin = "tap \"Redeem Code\"\ntype Code CRYSTAL250\ntap Redeem\ntap \"Redeem Back\"\ntap Characters\ntap \"Skin 2\"\ntap Buy\ntap Select\n";

	/// <summary>
	/// Each repeat taps Dialog twice. The first tap finishes typing the current line, as the full
	/// Message after one tap shows, and the second moves on, so Next(n) advances n lines.
	/// </summary>
	static string Next(int lines)
	{
		return string.Concat(Enumerable.Repeat("tap Dialog\nwait 0.1\ntap Dialog\nwait 0.1\n", lines));
	}

	/// <summary>
	/// Finds the nth run of the command by searching again one past the previous hit. The trailing
	/// newline keeps After(log, "show") from matching "show Canvas". A command that never ran fails
	/// the test with its name. Returns the log from that command to the end.
	/// </summary>
	static string After(string log, string command, int n = 1)
	{
		int at = -1;
		for (int i = 0; i < n; i++)
			at = log.IndexOf("> " + command + "\n", at + 1);
		Assert.True(at >= 0, command + " not run");
		return log.Substring(at);
	}

	/// <summary>
	/// Cuts After's result at the next command marker, leaving one command and its output, or the
	/// rest of the log if it was the last command.
	/// </summary>
	static string Block(string log, string command, int n = 1)
	{
		string part = After(log, command, n);
		int end = part.IndexOf("\n> ", 2);
		return end < 0 ? part : part.Substring(0, end);
	}

	[Fact]
	public void DialogueTypesLinesEndsWithItsEventAndIsNotReplayed()
	{
		string dir = Harness.NewDataFolder();
		// One long run covers several steps. The shelter conversation plays after the skin
		// purchase, the pre-battle conversation is skipped in Main, and a full stage follows. Then
		// Reset Story is used from Options and the shelter conversation is played again.
		string log = Harness.Play(dir, "tap \"Touch Screen\"\n" + Skin + "tap Play\ntap Start\nwait 3\nshow \"Dialog System\"\ntap Dialog\nwait 0.1\nshow Message\ntap Dialog\nwait 0.1\nshow Name\n"
			+ Next(3) + "tap Dialog\nwait 0.1\ntap Dialog\nwait 1\nshow \"Dialog System\"\ntap Dialog\nwait 4\nshow\ntap Skip\nwait 0.5\nshow\nwait 15\n"
			+ "tap Menu\nwait 4\nkey Cancel\nwait 1\ntap Options\ntap \"Reset Story\"\nkey Cancel\nwait 1\ntap Play\ntap \"Stage 1\"\ntap Start\nwait 3\n" + Next(5) + "wait 1\ntap Dialog\nwait 3\ntap Skip\nwait 15\n");
		string first = Block(log, "show \"Dialog System\"");
		Assert.Contains("Name text=\"Necta\"", first);
		Assert.Contains("Message text=\"Morning! <color=#ffffff00>", first);
		Assert.Contains("Actor 1 sprite=Necta Dialog 1", first);
		Assert.Contains("Expression sprite=Necta Smile", first);
		Assert.Contains("Line Image sprite=Shelter Map color=(1,1,1,1)", first);
		Assert.Contains("Message text=\"Morning! The shelter is quiet today.\"", Block(log, "show Message"));
		Assert.Contains("Name text=\"Mikan\"", Block(log, "show Name"));
		// At the second Dialog System show, the last line is still in the text but the box is
		// hidden, and conversation_complete appears only after this point.
		string hidden = Block(log, "show \"Dialog System\"", 2);
		Assert.Contains("Dialog System alpha=0", hidden);
		Assert.Contains("Right behind you.", hidden);
		Assert.DoesNotContain("conversation_complete", log.Substring(0, log.IndexOf(hidden)));
		Assert.Contains("conversation_complete: id=Conversation 1-1 shelter, skip=False, seconds_spent=", log.Substring(log.IndexOf(hidden)));
		string main = Block(log, "show");
		Assert.Contains("Scene: Main", main);
		Assert.Contains("Message: Enemies ahead.", main);
		// Main first shows the pre-battle message; the stage title appears only after Skip ends
		// that conversation with skip=True.
		Assert.DoesNotContain("Stage: ", main);
		Assert.Contains("conversation_complete: id=Conversation 1-1 preBattle, skip=True", After(log, "tap Skip"));
		Assert.Contains("Stage: Stage 1-1", Block(log, "show", 2));
		Assert.Contains("level complete", log);
		Assert.Contains("conversation_complete: id=Conversation 1-1 shelter, skip=False", After(log, "tap \"Reset Story\""));
		// A separate run on the same folder: the shelter conversation, done again after the reset,
		// is not replayed and Start goes straight to the stage.
		string again = Harness.Play(dir, "tap \"Touch Screen\"\ntap Play\ntap \"Stage 1\"\ntap Start\nwait 4\nshow\n");
		Assert.DoesNotContain("Conversation 1-1 shelter", again);
		Assert.Contains("Scene: Main", again);
		Assert.Contains("Stage: Stage 1-1", again);
	}

	[Fact]
	public void PrologueInStage3StoryRevealsSceneryGoesOnToTheStageAndKeepsConversationsDone()
	{
		string dir = Harness.NewDataFolder();
		// Stage 3 opens with a conversation that reveals the scenery line by line, and each Canvas
		// show checks one more piece. First come the dark background with Astral Spirits and
		// People 1, then People 2, People 3 and the title. The stage is then cleared, stage 1 is
		// played with skips, and stage 3 is started again without any message.
		string log = Harness.Play(dir, Harness.DebugCode + "tap Play\ntap \"Stage 3\"\ntap Start\nwait 3\n" + Next(3) + "wait 3\n" + Next(4) + "show Canvas\n" + Next(1) + "show Canvas\n" + Next(2) + "show Canvas\n" + Next(2) + "show Canvas\n" + Next(2) + "show Canvas\nwait 8\nshow\n"
			+ Next(4) + "wait 40\nshow\ntap Menu\nwait 4\ntap \"Stage 1\"\ntap Start\nwait 3\ntap Skip\nwait 1\ntap Dialog\nwait 3\ntap Skip\nwait 30\ntap Menu\nwait 4\ntap \"Stage 3\"\ntap Start\nwait 4\nshow\n");
		Assert.DoesNotContain("Dark Background", Block(log, "show Canvas"));
		string five = Block(log, "show Canvas", 2);
		Assert.Contains("Dark Background", five);
		Assert.Contains("Astral Spirits", five);
		Assert.Contains("People 1", five);
		Assert.DoesNotContain("People 2", five);
		Assert.Contains("People 2", Block(log, "show Canvas", 3));
		Assert.DoesNotContain("People 3", Block(log, "show Canvas", 3));
		Assert.Contains("People 3", Block(log, "show Canvas", 4));
		Assert.DoesNotContain("Title Group", Block(log, "show Canvas", 4));
		Assert.Contains("Title text=\"Shoot-'em-up\"", Block(log, "show Canvas", 5));
		string shelter = Block(log, "show");
		Assert.Contains("Scene: Shelter", shelter);
		Assert.Contains("Message: So this is the shelter.", shelter);
		Assert.Contains("Stage: Stage 1-3", Block(log, "show", 2));
		Assert.Contains("Title: Stage Cleared!", Block(log, "show", 2));
		string again = Block(log, "show", 3);
		Assert.Contains("Stage: Stage 1-3", again);
		Assert.DoesNotContain("Message:", again);
		// Exactly these three ids, in the order the conversations were played.
		Assert.Equal(new[] { "Conversation 1-3 shelter", "Conversation 1-1 shelter", "Conversation 1-1 preBattle" }, Harness.ReadSave(dir).doneConversation);
	}

	[Fact]
	public void StageStartsWithTheChosenStageCharacterAndSkin()
	{
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + Skin + "tap Play\ntap \"Stage 2\"\ntap Normal\ntap Start\nwait 3\nshow\nshow Player\nshow Hearts\nshow \"View Camera\"\nshow Map\nshow \"Cloud 1\"\nshow \"Stage 1-2(Clone)\"\n");
		// Normal chosen on the stage list shows in the stage title, and the player is Necta in the
		// bought skin, with four hearts.
		Assert.Contains("Stage: Stage 1-2\\n<color=#FFEB04>normal</color>", Block(log, "show"));
		Assert.Contains("Necta Skin 1(Clone)", Block(log, "show Player"));
		Assert.Equal(4, Regex.Matches(Block(log, "show Hearts"), "Heart sprite").Count);
		Assert.Contains("clip=Level 1 volume=1 playing", Block(log, "show \"View Camera\""));
		Assert.Contains("sprite=Map 1", Block(log, "show Map"));
		Assert.Contains("color=(0.8,0.9,1,1)", Block(log, "show \"Cloud 1\""));
		Assert.Contains("Stage 1-2(Clone) pos=", log);
	}

	[Fact]
	public void DragMovesTheShipBothWaysInsideItsBoundsAndDoubleTapFiresTheSkill()
	{
		string log = Harness.Play(Harness.NewDataFolder(), "touch 0 0\nmove 1 1\nwait 0.2\nshow Col\nrelease\ntap \"Switch Control\"\nshow \"Move Type\"\nshow Col\n"
			+ "touch 0 0\nwait 0.2\nshow Col\nmove 9 9\nwait 0.5\nshow Col\nrelease\ntouch 0 0\nrelease\ntouch 0 0\nrelease\nshow Canvas\nwait 100\ntouch 0 0\nrelease\ntouch 0 0\nrelease\nshow Canvas\n", "Main");
		// The ship starts at (0,-3). In normal control a drag of (1,1) moves it by the same delta
		// to (1,-2), and switching control does not move it.
		Assert.Contains("Col pos=(1,-2)", Block(log, "show Col"));
		Assert.Contains("text=\"enhanced\"", Block(log, "show \"Move Type\""));
		Assert.Contains("Col pos=(1,-2)", Block(log, "show Col", 2));
		// In enhanced control, touching (0,0) puts the ship at (0,1), and a drag toward (9,9)
		// stops at the bounds, (2.5,4.5).
		Assert.Contains("Col pos=(0,1)", Block(log, "show Col", 3));
		Assert.Contains("Col pos=(2.5,4.5)", Block(log, "show Col", 4));
		// The first double tap shows no cut-in; after a 100 s wait, the same double tap brings up
		// Necta's cut-in.
		Assert.DoesNotContain("Cut In", Block(log, "show Canvas"));
		Assert.Contains("Necta Cut In(Clone)", Block(log, "show Canvas", 2));
	}

	[Fact]
	public void WeaponSetsFollowThePowerLevelAndLasersSpreadAndHit()
	{
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Characters\ntap Mikan\ntap Select\ntap Play\ntap \"Stage 5\"\ntap Start\nwait 3\nshow Player\nshow \"Power Bars\"\n"
			+ "tap \"Power Up\"\nshow Player\nshow \"Power Bars\"\ntap \"Power Up\"\ntap \"Power Up\"\nshow Player\ntouch 0 0\nmove -1.2 0\nwait 2.5\nshow Score\n");
		Assert.DoesNotContain("Level 1", Block(log, "show Player"));
		Assert.Contains("Power Bar 2 sprite=none color=(1,1,1,1) fill=0", Block(log, "show \"Power Bars\""));
		// One Power Up adds a Level 1 weapon with a laser at the ship's x. Three give lasers at
		// -0.4 and 0.4, and each logs power up!!!.
		Assert.Contains("Level 1 pos=(0,-3)\n      Laser pos=(0,-3)", Block(log, "show Player", 2));
		Assert.Contains("Power Bar 3 sprite=none color=(1,1,1,1) fill=0", Block(log, "show \"Power Bars\"", 2));
		Assert.DoesNotContain("Power Bar 2 sprite=none color=(1,1,1,1) fill", Block(log, "show \"Power Bars\"", 2));
		Assert.Equal(3, Regex.Matches(log, "power up!!!").Count);
		string full = Block(log, "show Player", 3);
		Assert.Contains("Laser pos=(-0.4,-3)", full);
		Assert.Contains("Laser pos=(0.4,-3)", full);
		Assert.Contains("text=\"100\"", Block(log, "show Score"));
		string boss = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Characters\ntap Mikan\ntap Select\ntap Play\ntap \"Stage 10\"\ntap Start\nwait 12\ntap Skip\ntap \"Power Up\"\ntap \"Power Up\"\ntap \"Power Up\"\nwait 9\nshow Score\n");
		// With full power in stage 10, the score must reach 1000; the whole log is the failure
		// message.
		Assert.True(int.Parse(Regex.Match(Block(boss, "show Score"), "text=\"(\\d+)\"").Groups[1].Value) >= 1000, boss);
		string main = Harness.Play(Harness.NewDataFolder(), "wait 0.5\nshow \"Player Bullet(Clone)\"\nshow \"Trail Bullet(Clone)\"\n", "Main");
		// Started in Main, a player bullet must appear within 0.5 s with x 0 and a y whose first
		// digit is 1 to 4.
		Assert.Matches("Player Bullet\\(Clone\\) pos=\\(0,[1-4]", main);
		Assert.Contains("Trail Bullet(Clone) pos=", main);
		string pairs = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 2\"\ntap Start\nwait 5\nshow \"Bullets Parent\"\ntap \"Power Up\"\ntap \"Power Up\"\ntap \"Power Up\"\nwait 1.5\nshow \"Bullets Parent\"\n");
		// Enemy bullets are grouped by y; at least one y must hold exactly two, a pair fired side
		// by side.
		Assert.Contains(Regex.Matches(Block(pairs, "show \"Bullets Parent\""), "Enemy Bullet\\(Clone\\) pos=\\([-\\d.]+,([-\\d.]+)\\)").GroupBy(m => m.Groups[1].Value), fan => fan.Count() == 2);
		// Trail bullets are grouped by their y text, with x parsed in the invariant culture so
		// "0.4" reads the same under any locale. Each row must span 0.8 in x to two decimals, as
		// -0.4 to 0.4 does.
		IGrouping<string, float>[] trails = Regex.Matches(Block(pairs, "show \"Bullets Parent\"", 2), "Trail Bullet\\(Clone\\) pos=\\(([-\\d.]+),([-\\d.]+)\\)")
			.GroupBy(m => m.Groups[2].Value, m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		Assert.True(trails.Length >= 3, pairs);
		foreach (IGrouping<string, float> sweep in trails)
			Assert.Equal(0.8f, sweep.Max() - sweep.Min(), 2);
	}

	[Fact]
	public void WavesPlayMirroredBundledAndForTheirDifficultyUntilTheStageCompletes()
	{
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 5\"\ntap Start\nwait 3\ntouch 0 0\nmove -1.2 0\nwait 2.5\nshow \"Gunner(Clone)\"\nwait 25\nshow\ntap Menu\nwait 4\ntap \"Stage 4\"\ntap Start\nwait 5\nshow \"Bundle(Clone)\"\nshow \"Seq Hard Only(Clone)\"\nwait 30\nshow\n");
		Assert.Contains("Gunner(Clone) pos=(1.2,", Block(log, "show \"Gunner(Clone)\""));
		Assert.Contains("Title: Stage Cleared!", Block(log, "show"));
		string bundle = Block(log, "show \"Bundle(Clone)\"");
		Match y = Regex.Match(bundle, "Bundle\\(Clone\\) pos=\\(0,([-0-9.]+)\\)");
		Assert.True(y.Success, bundle);
		// The minion sits 0.8 to the right of the bundle at the same y, so it moves with the
		// bundle.
		Assert.Contains("Minion(Clone) pos=(0.8," + y.Groups[1].Value + ")", bundle);
		Assert.Contains("no active object", Block(log, "show \"Seq Hard Only(Clone)\""));
		Assert.Contains("Stage: Stage 1-4", Block(log, "show", 2));
		Assert.Contains("Title: Stage Cleared!", Block(log, "show", 2));
		string eight = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 8\"\ntap Start\nwait 2.6\ntap \"Power Up\"\ntap \"Power Up\"\ntap \"Power Up\"\n"
			+ string.Concat(Enumerable.Repeat("wait 0.5\nshow \"Minion(Clone)\"\nshow \"Stage Cleared\"\n", 60)));
		// Each show block becomes '.' when nothing is active, 'm' for a Minion and 'C' for Stage
		// Cleared. For sixty samples such as '..mm..CC', no 'm' may follow the first 'C', so the
		// stage clears only after the last minion.
		string seq = string.Concat(eight.Split("\n> ").Where(b => b.StartsWith("show \"")).Select(b => b.Contains("no active") ? "." : b.StartsWith("show \"Minion") ? "m" : "C"));
		Assert.Contains("m", seq);
		Assert.Contains("C", seq);
		Assert.DoesNotContain("m", seq.Substring(seq.IndexOf('C')));
	}

	[Fact]
	public void EnemiesDieWithScoreAndDropsAndHitsCostTheShipAHeart()
	{
		// In normal control, a drag of (-1.2,7.5) from (0,-3) would reach y 4.5, the upper bound
		// seen in the drag test. From there the checks are: a score of 100, power bar 2 filled to
		// 0.25, a cooldown fill from 0.40 to 0.59 one second after the skill, and two hearts left
		// three seconds later.
		string log = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 5\"\ntap Start\nwait 3\ntouch 0 0\nmove -1.2 7.5\nwait 1.8\nshow Score\nshow \"Power Bars\"\ntap Skill\ntap Resume\nwait 1\nshow Cooldown\nwait 3\nshow Hearts\n");
		Assert.Contains("text=\"100\"", Block(log, "show Score"));
		Assert.Contains("Power Bar 2 sprite=none color=(1,1,1,1) fill=0.25", Block(log, "show \"Power Bars\""));
		Assert.Matches("Cooldown sprite=none color=\\(1,1,1,1\\) fill=0\\.[45]\\d", Block(log, "show Cooldown"));
		Assert.Equal(2, Regex.Matches(Block(log, "show Hearts"), "Heart sprite").Count);
	}

	[Fact]
	public void SkillPausesOnItsCutInThenActsForEachCharacter()
	{
		string necta = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Play\ntap \"Stage 7\"\ntap Start\nwait 7\nshow Score\ntap Skill\nshow \"Enemy Bullet(Clone)\"\nwait 0.5\nshow \"Enemy Bullet(Clone)\"\nshow Canvas\ntap Resume\nwait 0.5\nshow \"Enemy Bullet(Clone)\"\nshow Score\nwait 3\nshow Fade\n");
		Assert.Contains("text=\"0\"", Block(necta, "show Score"));
		// The first bullet's position is captured and found again 0.5 s later, so the skill's
		// cut-in pauses the game.
		string bullet = Regex.Match(Block(necta, "show \"Enemy Bullet(Clone)\""), "pos=\\S+").Value;
		Assert.Contains(bullet, Block(necta, "show \"Enemy Bullet(Clone)\"", 2));
		string cut = Block(necta, "show Canvas");
		Assert.Contains("Fade sprite=none color=(0,0,0,0.7)", cut);
		Assert.Contains("Necta Cut In(Clone)", cut);
		// After Resume, Necta's skill clears the enemy bullets and scores 150, then the fade goes
		// back to clear.
		Assert.Contains("no active object", Block(necta, "show \"Enemy Bullet(Clone)\"", 3));
		Assert.Contains("text=\"150\"", Block(necta, "show Score", 2));
		Assert.Contains("color=(0,0,0,0)", Block(necta, "show Fade"));
		string mao = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Characters\ntap Mao\ntap Select\ntap Play\ntap \"Stage 7\"\ntap Start\nwait 7\nshow Score\ntap Skill\ntap Resume\ntouch 0 0\nmove -1.5 0\nwait 0.5\nshow \"Mao Skill(Clone)\"\nwait 1\nshow Score\nwait 4\nshow \"Mao Skill(Clone)\"\n");
		Assert.Contains("text=\"0\"", Block(mao, "show Score"));
		// Mao's laser follows the ship to x -1.5 and hits higher up; the skill object is gone four
		// seconds later.
		Assert.Matches("Laser Impact pos=\\(-1.5,[3-9]", Block(mao, "show \"Mao Skill(Clone)\""));
		Assert.Contains("text=\"150\"", Block(mao, "show Score", 2));
		Assert.Contains("no active object", Block(mao, "show \"Mao Skill(Clone)\"", 2));
		string mikan = Harness.Play(Harness.NewDataFolder(), Harness.DebugCode + "tap Characters\ntap Mikan\ntap Select\ntap Play\ntap \"Stage 7\"\ntap Start\nwait 7\ntap Skill\ntap Resume\nwait 0.1\nshow \"Mikan Missile(Clone)\"\nwait 1.2\nshow \"Mikan Explosion(Clone)\"\nwait 0.5\nshow \"Mikan Missile(Clone)\"\nshow Score\n");
		Assert.Contains("Mikan Missile(Clone) pos=", Block(mikan, "show \"Mikan Missile(Clone)\""));
		Assert.Contains("Mikan Explosion(Clone) pos=(-1.5,1.5)", Block(mikan, "show \"Mikan Explosion(Clone)\""));
		Assert.Contains("text=\"150\"", Block(mikan, "show Score"));
		Assert.Contains("no active object", Block(mikan, "show \"Mikan Missile(Clone)\"", 2));
	}
}
