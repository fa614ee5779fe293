/*
 * Checks the rules under the jobs by calling the game's classes directly in this process. Helpers
 * put components on inactive objects so no Unity message runs before fields are set, register the
 * DataStorage and GameController instances by hand, and capture console output. Engine.Step is
 * called where time must pass, as for fades, pooled destroys and store initialisation. Because
 * static state persists, each test resets the statics it reads, and Dispose calls
 * Harness.DestroyBuiltObjects after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, through the game's own classes in this process. Each test sets
/// up the static state it reads, since the game keeps static state per process.
/// </summary>
public class RuleTests : IDisposable
{
	public void Dispose()
	{
		Harness.DestroyBuiltObjects();
	}

	/// <summary>
	/// Opens the protected Damage to the test and counts Die calls.
	/// </summary>
	class Target : HitAble
	{
		public int deaths;
		public override void Die() { deaths++; }
		public void Hit(int x) { Damage(x); }
	}

	/// <summary>A component added to an inactive object, so no message runs before its fields are set.</summary>
	static T Idle<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static DataStorage Storage()
	{
		DataStorage storage = Idle<DataStorage>("Data Storage");
		DataStorage.instance = storage;
		return storage;
	}

	/// <summary>
	/// scoreText, comboText and fadeImage are set because AddScore and FadeScreen write to them.
	/// </summary>
	static GameController Game()
	{
		Storage();
		GameController game = Idle<GameController>("Game Controller");
		game.scoreText = Idle<Text>("Score");
		game.comboText = Idle<Text>("Combo");
		game.fadeImage = Idle<Image>("Fade");
		GameController.instance = game;
		return game;
	}

	/// <summary>
	/// Console.Out is restored in finally, so a throwing action does not leave output redirected.
	/// </summary>
	static string Captured(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try { action(); }
		finally { Console.SetOut(old); }
		return writer.ToString();
	}

	[Fact]
	public void SaveKeepsDictionariesAndListsThroughTheBinder()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Harness.NewDataFolder());
		DataStorage storage = Storage();
		storage.currentData.optionData.audioVolume = new Dictionary<string, float> { { "music", 0.3f } };
		storage.currentData.charSkins["mikan"] = 1;
		storage.currentData.stageRecords.Add(new StageRecord { hiScore = new List<int> { 0, 900 } });
		storage.currentData.selectedDifficulty = Difficulty.hard;
		storage.Save();
		// A blank SaveData before Load, so every asserted value must come from the file.
		storage.currentData = new SaveData();
		storage.Load();
		Assert.Equal(0.3f, storage.currentData.optionData.audioVolume["music"]);
		Assert.Equal(1, storage.currentData.charSkins["mikan"]);
		Assert.Equal(900, storage.currentData.stageRecords[0].hiScore[1]);
		Assert.Equal(Difficulty.hard, storage.currentData.selectedDifficulty);
	}

	[Fact]
	public void ScoreScalesByComboAndDifficultyAndFreezesOnClear()
	{
		GameController game = Game();
		GameController.combo = 50;
		GameController.score = 0;
		GameController.selectedDifficulty = Difficulty.normal;
		GameController.AddScore(100);
		Assert.Equal(150, GameController.score, 3);
		Assert.Equal("x51", game.comboText.text);
		GameController.combo = 0;
		GameController.selectedDifficulty = Difficulty.easy;
		GameController.AddScore(100);
		GameController.selectedDifficulty = Difficulty.hard;
		GameController.AddScore(100);
		// The results fit score × (1 + combo/100) × a difficulty factor. At combo 50 on normal,
		// 100 × 1.5 is 150. At combo 0 on easy, 100 × 0.5 is 50. At combo 1 on hard, 100 × 1.01 ×
		// 2 is 202.
		Assert.Equal(150 + 50 + 202, GameController.score, 3);
		Assert.Equal("402", game.scoreText.text);
		game.stageCleared = true;
		GameController.AddScore(100);
		Assert.Equal(150 + 50 + 202, GameController.score, 3);
		// While the stage is cleared, the score stays put and combo stays at 2, one for each
		// earlier call since it was reset to 0.
		Assert.Equal(2, GameController.combo);
	}

	[Fact]
	public void FadeLayersDropTheOldestAndShowTheNewest()
	{
		// stackFade is a private static list that keeps layers from earlier tests, so it is
		// emptied by reflection.
		GameController game = Game();
		((List<float>)typeof(GameController).GetField("stackFade", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		game.fadeImage.gameObject.SetActive(true);
		GameController.FadeScreen(0.5f, 0.1f);
		GameController.FadeScreen(0.8f, 0.1f);
		GameController.FadeScreen(0f, 0.1f);
		for (int i = 0; i < 12; i++)
			Engine.Step();
		// Layers 0.5 and 0.8 are pushed, then a 0 drops the oldest and leaves 0.8 shown; a second
		// 0 drops that one too, and alpha ends at 0.
		Assert.Equal(0.8f, game.fadeImage.color.a, 3);
		GameController.FadeScreen(0f, 0.1f);
		for (int i = 0; i < 12; i++)
			Engine.Step();
		Assert.Equal(0f, game.fadeImage.color.a, 3);
	}

	[Fact]
	public void HitAbleDiesOnlyOnTheHitThatEmptiesIt()
	{
		Target target = Idle<Target>("Target");
		target.health = 3;
		target.Hit(5);
		target.Hit(1);
		// 3 − 5 = −2 kills once; the next hit, down to −3, does not call Die again.
		Assert.Equal(-3, target.health);
		Assert.Equal(1, target.deaths);
	}

	[Fact]
	public void SkinBonusesAddUpAndDescribeThemselves()
	{
		SkinStatBonus total = new SkinStatBonus { health = 1, attackSpeed = 0.25f } + new SkinStatBonus { health = 2, skillCd = 0.5f };
		Assert.Equal(3, total.health);
		// Sums field by field and describes only the nonzero bonuses; health 1 + 2 = 3.
		Assert.Equal("Attack Speed +25%\nHealth +3\nSkill Cd +50%", total.Description());
		DataStorage storage = Storage();
		storage.skinsBonus = new Dictionary<string, SkinStatBonus> { { "necta1", total } };
		storage.currentData.unlockedSkins.AddRange(new[] { "necta1", "mao2" });
		// mao2 has no entry in skinsBonus and adds nothing, so the total is necta1's health of 3.
		Assert.Equal(3, DataStorage.totalSkinBonus.health);
	}

	[Fact]
	public void DifficultyDeltaSpeedsDelaysAndAddsTheRest()
	{
		ShootSpec spec = new ShootSpec { loopDelay = 1, speed = 2, burstCount = 3 };
		spec.Combine(new ShootSpec(true) { loopDelay = 0.2f, speed = 1, burstCount = 2 }, 2);
		// With factor 2: loopDelay 1 − 0.2 × 2 = 0.6, speed 2 + 1 × 2 = 4, burstCount 3 + 2 × 2 =
		// 7.
		Assert.Equal(0.6f, spec.loopDelay, 3);
		Assert.Equal(4f, spec.speed, 3);
		Assert.Equal(7, spec.burstCount);
	}

	[Fact]
	public void PoolHandsOutPooledCopiesAndTakesThemBack()
	{
		GameObject prefab = new GameObject("Spark");
		prefab.transform.SetParent(Engine.PrefabRoot);
		ObjectPool pool = Idle<ObjectPool>("Pool");
		pool.inputPool = new List<PoolAble> { new PoolAble { theObject = prefab, startCount = 1 } };
		pool.gameObject.SetActive(true);
		GameObject first = ObjectPool.Instantiates(prefab, new Vector3(1, 2, 0), Quaternion.identity);
		GameObject second = ObjectPool.Instantiates(prefab, Vector3.zero, Quaternion.identity);
		Assert.True(first.activeInHierarchy);
		Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
		// The pool starts with one copy, yet a second request while the first is out still gives a
		// distinct object.
		Assert.NotSame(first, second);
		ObjectPool.Destroys(first);
		Assert.False(first.activeInHierarchy);
		// Destroys only deactivates a pooled copy, and the next request hands the same one back.
		// An object the pool never made is destroyed after a step, which Unity's overloaded ==
		// then reports as null.
		Assert.Same(first, ObjectPool.Instantiates(prefab, Vector3.zero, Quaternion.identity));
		GameObject stranger = new GameObject("Stranger");
		ObjectPool.Destroys(stranger);
		Engine.Step();
		Assert.True(stranger == null);
	}

	[Fact]
	public void StoreAnswersUnpaidRefusesReceiptsAndUnknownProducts()
	{
		Purchaser purchaser = Idle<Purchaser>("Purchaser");
		bool credited = false;
		UnityEvent credit = new UnityEvent();
		credit.AddListener(() => credited = true);
		purchaser.productWrappers = new[] { new ProductWrapper { productId = "crystal_100", productEvent = credit } };
		UnityPurchasing.catalog = new Dictionary<string, string> { { "crystal_100", "$0.99" } };
		// Clearing the static controller makes activation plus a step initialise the store again.
		Purchaser.m_StoreController = null;
		purchaser.gameObject.SetActive(true);
		Engine.Step();
		string log = Captured(() =>
		{
			purchaser.BuyProductID("crystal_999");
			purchaser.BuyProductID("crystal_100");
		});
		Assert.Contains("BuyProductID: FAIL", log);
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'crystal_100'", log);
		// The flag is static, so finally resets it for other tests.
		UnityPurchasing.deliverPurchases = true;
		try { log = Captured(() => purchaser.BuyProductID("crystal_100")); }
		finally { UnityPurchasing.deliverPurchases = false; }
		Assert.Contains("Invalid receipt, not unlocking content", log);
		// The purchase comes through but its receipt is refused, so the credit event never runs.
		Assert.False(credited);
	}

	[Fact]
	public void HelpersCurveFindChildrenAndNames()
	{
		Vector3[] curve = Curver.MakeSmoothCurve(new[] { Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0) }, 2);
		// Three points with smoothness 2 give six points, keeping both end points; with smoothness
		// 1, index 1 is (1,1,0).
		Assert.Equal(6, curve.Length);
		Assert.Equal(Vector3.zero, curve[0]);
		Assert.Equal(new Vector3(2, 0, 0), curve[5]);
		Assert.Equal(new Vector3(1, 1, 0), Curver.MakeSmoothCurve(new[] { Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0) }, 1)[1]);
		GameObject root = new GameObject("Root");
		GameObject deep = new GameObject("Deep");
		deep.transform.SetParent(new GameObject("Middle").transform);
		deep.transform.parent.SetParent(root.transform);
		Assert.Same(deep.transform, root.transform.FindChildByRecursive("Deep"));
		Assert.Null(root.transform.FindChildByRecursive("Nowhere"));
		List<HasName> names = new List<HasName> { new HasName { name = "a" }, new HasName { name = "b" } };
		Assert.Same(names[1], HasName.FindName("b", names));
		Assert.Null(HasName.FindName("c", names));
	}
}
