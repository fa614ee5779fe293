/*
 * Builds map 1's ten stage prefabs once and caches them. Effects and bullets come first, because
 * Enemy and Gun capture them. Then come the enemies, a bundle prefab carrying three minions,
 * sequences that spawn one kind of mover along waypoints, and helper waves. Last come the stage
 * waves, each a list of sequences or waves with delays, and the boss. Private fields are filled
 * through B.Set. Details gives the map's display name, cloud color and map sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Map 1: its ten stage prefabs (waves, sequences, enemies, bullets, effects; 1-10 holds the boss) and its details.
/// </summary>
static class Stages
{
	/// <summary>
	/// Holds the basic minion after Build has run. It is null before.
	/// </summary>
	public static GameObject[] Minions;
	/// <summary>
	/// Cache: after the first Build, later calls return this same array without rebuilding.
	/// </summary>
	static GameObject[] stages;
	static BulletController bullet, trail;
	static GameObject explosion, bigExplosion;
	/// <summary>
	/// Shared spawn point. Most sequences use only its y and choose their own x.
	/// </summary>
	static readonly Vector2 Top = new Vector2(0, 5.8f);

	public static Stage[] Details()
	{
		return new[] { new Stage { name = "Sky Garden", cloudColor = new Color(0.8f, 0.9f, 1f), map = B.Sprite("Map 1") } };
	}

	public static GameObject[] Build()
	{
		if (stages != null)
			return stages;
		// The explosion must exist before any Enemy call, since Enemy stores it as the die effect.
		// Moved later, enemies would get null.
		explosion = Effect("Enemy Explosion", 0.4f);
		bigExplosion = Effect("Big Explosion", 0.6f);
		bigExplosion.AddComponent<ScreenShake>();
		// Bullets are created before the guns because Spec captures them.
		bullet = Bullet("Enemy Bullet", false);
		trail = Bullet("Enemy Trail Bullet", true);

		// Enemies
		EnemyController minion = Enemy("Minion", 2, 100, 1);
		// The minion's gun sits on a child: two bullets over a 120 degree burst aimed at 180, loop
		// count 0, loop delay 1.5. The second spec becomes the spawner's difficulty value.
		Gun(B.Go("Gun", minion.transform), Spec(bullet, 2, 0, 1.5f, 2, 120, 180), new ShootSpec(true) { loopDelay = 0.3f }, true);
		EnemyController gunner = Enemy("Gunner", 3, 200, 2.5f);
		// The gunner fires from its own object, aimed at the player, in streams of five, and does
		// not shoot on awake.
		Gun(gunner.gameObject, Spec(bullet, 3, 1, 0, 1, 0, 0, 5, true), new ShootSpec(true) { streamCount = 2 }, false);
		EnemyController glow = Enemy("Glow Minion", 2, 150, 1.2f);
		glow.gameObject.AddComponent<GlowingHSV>().valueRange = new Vector2(0.6f, 1.4f);
		// The homing enemy uses a circle collider and turns at rotateSpeed 2. It destroys itself
		// after 6 seconds.
		EnemyController homing = Enemy("Homing", 2, 150, 1.8f, true);
		homing.movePattern.rotateSpeed = 2;
		homing.gameObject.AddComponent<DestroyBySeconds>().delay = 6;
		EnemyController stealth = Enemy("Stealth", 2, 200, 1.2f);
		stealth.gameObject.AddComponent<StealthEnemy>().visibleRange = 2.5f;
		EnemyController spinner = Enemy("Spinner", 5, 300, 2, true);
		// The spinner's gun is a rotating child that fires four bullets with zero burst width.
		GameObject sg = B.Go("Gun", spinner.transform);
		sg.AddComponent<Rotating>();
		Gun(sg, Spec(bullet, 2, 0, 0.4f, 4), new ShootSpec(true) { loopDelay = 0.1f }, true);
		EnemyController big = Enemy("Big", 8, 500, 2);
		// The big enemy is scaled 1.5 times, dies with the big explosion and fires aimed trail
		// bullets in streams of three.
		big.transform.localScale = Vector3.one * 1.5f;
		B.Set(big, "dieEffect", bigExplosion);
		Gun(big.gameObject, Spec(trail, 4, 1, 0, 1, 0, 0, 3, true), new ShootSpec(true) { streamCount = 1 }, false);
		EnemyController carrier = Enemy("Carrier", 20, 600, 2);
		// The carrier's three guns hang under a RandomActivateChild with delay 1. Their local x is
		// i*0.5-0.5, giving -0.5, 0 and 0.5 at y -0.3. Unlike the other enemy guns they are
		// enabled here.
		RandomActivateChild guns = B.Go("Guns", carrier.transform).AddComponent<RandomActivateChild>();
		B.Set(guns, "delay", 1f);
		for (int i = 0; i < 3; i++)
		{
			GameObject g = B.Go("Gun " + (i + 1), guns.transform);
			g.transform.localPosition = new Vector3(i * 0.5f - 0.5f, -0.3f, 0);
			Gun(g, Spec(bullet, 2.5f, 0, 1.2f, 3, 60, 180), new ShootSpec(true) { burstCount = 1 }, true).enabled = true;
		}
		// Only the basic minion is exposed.
		Minions = new[] { minion.gameObject };

		// The bundle moves down at 1.5 and is destroyed after 8 seconds. It carries three minions
		// at the offsets below.
		GameObject bundleGo = B.Prefab("Bundle");
		MovePattern bundle = bundleGo.AddComponent<MovePattern>();
		bundle.rb = bundleGo.AddComponent<Rigidbody2D>();
		bundle.speed = 1.5f;
		bundle.direction = Vector2.down;
		bundleGo.AddComponent<DestroyBySeconds>().delay = 8;
		EnemyBundle eb = bundleGo.AddComponent<EnemyBundle>();
		B.Set(eb, "bundle", bundleGo);
		// EnemyAndPos is a non-public nested type, so the list is built as List of that exact type
		// by reflection. A List<object> could not be assigned to the field.
		Type pairType = typeof(EnemyBundle).GetNestedType("EnemyAndPos", System.Reflection.BindingFlags.NonPublic);
		IList pairs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pairType));
		foreach (Vector3 p in new[] { new Vector3(-0.8f, 0), new Vector3(0, 0.4f), new Vector3(0.8f, 0) })
		{
			// The true argument lets Activator use a non-public constructor.
			object pair = Activator.CreateInstance(pairType, true);
			B.Set(pair, "position", p);
			B.Set(pair, "enemy", minion);
			pairs.Add(pair);
		}
		B.Set(eb, "enemyAndPos", pairs);

		// Sequences
		MovePattern mm = minion.movePattern;
		// Seq arguments are name, start, mover, spawn count, delay between spawns and
		// moveAfterSpawn step. The column spawns three minions 1.5 s apart, shifting 0.25 in x.
		EnemySequence column = Seq("Seq Column", new Vector2(-0.25f, Top.y), mm, 3, 1.5f, new Vector2(0.25f, 0));
		// Waypoints with z 0 have no wait, so the arc's minions pass through without shooting.
		EnemySequence arc = Seq("Seq Arc", new Vector2(-2, Top.y), mm, 4, 0.8f, Vector2.zero, new Vector3(-1, 2), new Vector3(2, 0), new Vector3(5, -1));
		EnemySequence dropL = Seq("Seq Drop Left", new Vector2(-1.5f, Top.y), mm, 3, 1, Vector2.zero);
		EnemySequence dropR = Seq("Seq Drop Right", new Vector2(1.5f, Top.y), mm, 3, 1, Vector2.zero);
		EnemySequence random = Seq("Seq Random", Top, mm, 3, 0.7f, Vector2.zero);
		// The random sequence spreads spawns over a 3-wide area in x.
		random.spawnArea = new Vector2(3, 0);
		EnemySequence bundles = Seq("Seq Bundle", Top, bundle, 2, 3, Vector2.zero);
		EnemySequence hard = Seq("Seq Hard Only", new Vector2(-2, Top.y), mm, 3, 0.6f, new Vector2(2, 0));
		// The DifficultySpecificObject has easy set to false.
		hard.gameObject.AddComponent<DifficultySpecificObject>();
		B.Set(hard.GetComponent<DifficultySpecificObject>(), "easy", false);
		// One gunner stops at (-1.2, 2.5) for 2 seconds and shoots there, then leaves towards (-3,
		// 7).
		EnemySequence gunners = Seq("Seq Gunner", new Vector2(-1.2f, Top.y), gunner.movePattern, 1, 0, Vector2.zero, new Vector3(-1.2f, 2.5f, 2), new Vector3(-3, 7));
		EnemySequence glows = Seq("Seq Glow", new Vector2(0.4f, Top.y), glow.movePattern, 3, 1, new Vector2(-0.4f, 0));
		EnemySequence homings = Seq("Seq Homing", new Vector2(-1.5f, Top.y), homing.movePattern, 2, 1.5f, new Vector2(3, 0));
		EnemySequence stealths = Seq("Seq Stealth", Top, stealth.movePattern, 3, 1.2f, Vector2.zero);
		EnemySequence spinners = Seq("Seq Spinner", new Vector2(-1.5f, Top.y), spinner.movePattern, 1, 0, Vector2.zero, new Vector3(-1.5f, 2.5f, 4), new Vector3(-1.5f, 7));
		EnemySequence bigs = Seq("Seq Big", new Vector2(1.5f, Top.y), big.movePattern, 1, 0, Vector2.zero, new Vector3(0.4f, 3, 3), new Vector3(5, 3));
		EnemySequence carriers = Seq("Seq Carrier", Top, carrier.movePattern, 1, 0, Vector2.zero, new Vector3(0, 3, 5), new Vector3(0, 7));

		// Wave entries may be waves too: this one starts dropL at 0 and dropR at 2.
		EnemyWave nested = Wave(B.Prefab("Wave Nested"), dropL, 0, dropR, 2);
		EnemyWave randomA = Wave(B.Prefab("Wave Random A"), arc, 0), randomB = Wave(B.Prefab("Wave Random B"), random, 0);
		// Marked as child waves with a 4 second duration, for use by the stage 1-8 spawner.
		foreach (EnemyWave w in new[] { randomA, randomB })
		{
			w.child = true;
			w.duration = 4;
		}

		// Index i holds stage 1-(i+1).
		stages = new GameObject[10];
		stages[0] = Wave(B.Prefab("Stage 1-1"), column, 1).gameObject;
		stages[1] = Wave(B.Prefab("Stage 1-2"), arc, 1, arc, 4).gameObject;
		// Stage 1-3 nests the wave built above as one of its entries.
		stages[2] = Wave(B.Prefab("Stage 1-3"), column, 1, nested, 5, arc, 1).gameObject;
		stages[3] = Wave(B.Prefab("Stage 1-4"), bundles, 1, hard, 6, column, 2).gameObject;
		stages[4] = Wave(B.Prefab("Stage 1-5"), gunners, 1, gunners, 1, glows, 4).gameObject;
		stages[5] = Wave(B.Prefab("Stage 1-6"), homings, 1, stealths, 4).gameObject;
		stages[6] = Wave(B.Prefab("Stage 1-7"), spinners, 1, bigs, 5).gameObject;
		// The stage's own waves outlast its spawner (9 s), so no spawned wave starts after the stage waits for its clear.
		stages[7] = Wave(B.Prefab("Stage 1-8"), column, 1, dropL, 9).gameObject;
		GameObject spawnerGo = B.Go("Spawner", stages[7].transform);
		// The spawner is given both random waves to choose from.
		B.Set(spawnerGo.AddComponent<EnemySpawner>(), "enemySeq", new[] { randomA, randomB });
		spawnerGo.AddComponent<DestroyBySeconds>().delay = 9;
		stages[8] = Wave(B.Prefab("Stage 1-9"), carriers, 1, arc, 6, arc, 3).gameObject;
		// Stage 1-10 is the boss prefab.
		stages[9] = Boss();
		return stages;
	}

	/// <summary>
	/// A sprite that removes itself after the given seconds.
	/// </summary>
	static GameObject Effect(string name, float delay)
	{
		GameObject go = B.SpriteObject(name);
		go.AddComponent<DestroyBySeconds>().delay = delay;
		return go;
	}

	// Enemy bullet: no collider (CheckCol tests the player), except the trail bullet whose collider follows its trail.
	static BulletController Bullet(string name, bool withTrail, Transform parent = null)
	{
		GameObject go = B.SpriteObject(name, parent, "Bullet/Enemy");
		MovePattern mp = go.AddComponent<MovePattern>();
		mp.rb = go.AddComponent<Rigidbody2D>();
		BulletController b = go.AddComponent<BulletController>();
		b.movePattern = mp;
		b.colRadius = 0.1f;
		if (withTrail)
		{
			// Trail bullets turn to face their direction and carry a 0.15 trigger box. A child
			// TrailRenderer keeps 0.4 s of trail, and StraightTrailCol gets that renderer.
			B.Set(mp, "rotateToDirection", true);
			BoxCollider2D c = go.AddComponent<BoxCollider2D>();
			c.size = new Vector2(0.15f, 0.15f);
			c.isTrigger = true;
			TrailRenderer tr = B.Go("Trail", go.transform).AddComponent<TrailRenderer>();
			tr.time = 0.4f;
			go.AddComponent<SaveTrail>();
			go.AddComponent<StraightTrailCol>().trail = tr;
		}
		return b;
	}

	/// <summary>
	/// Maps positional values onto a ShootSpec, with seqDelay 0, streamDelay 0.15 and
	/// bulletDuration 10 fixed. Example: Spec(bullet, 3, 1, 0, 1, 0, 0, 5, true) gives speed 3,
	/// loop count 1, one bullet per burst and five per stream 0.15 s apart, aimed.
	/// </summary>
	static ShootSpec Spec(BulletController b, float speed, int loops, float loopDelay, int burst = 1, float width = 0, float dir = 0, int stream = 1, bool aim = false)
	{
		return new ShootSpec { bullet = b, speed = speed, loopCount = loops, loopDelay = loopDelay, seqDelay = 0, burstCount = burst, burstWidth = width, burstDirection = dir, streamCount = stream, streamDelay = 0.15f, bulletDuration = 10, toPlayer = aim };
	}

	// A spawner off until the enemy enters the camera's trigger (EnemyController enables it).
	static BulletSpawner Gun(GameObject go, ShootSpec spec, ShootSpec delta, bool onAwake)
	{
		BulletSpawner s = go.AddComponent<BulletSpawner>();
		s.shootSpec = spec;
		s.difficulty = delta;
		s.shootOnAwake = onAwake;
		s.enabled = false;
		return s;
	}

	/// <summary>
	/// Builds an enemy on the enemy layer with its own material named after it. It gets a trigger
	/// collider, a circle of radius 0.35 or a 0.7 by 0.6 box, and moves down at speed. Health,
	/// drops and die effect go into private fields by reflection.
	/// </summary>
	static EnemyController Enemy(string name, int hp, int score, float speed, bool circle = false)
	{
		GameObject go = B.SpriteObject(name, null, "Enemy");
		go.layer = MainScene.EnemyLayer;
		go.GetComponent<SpriteRenderer>().material = new Material(name);
		Collider2D col;
		if (circle)
			((CircleCollider2D)(col = go.AddComponent<CircleCollider2D>())).radius = 0.35f;
		else
			((BoxCollider2D)(col = go.AddComponent<BoxCollider2D>())).size = new Vector2(0.7f, 0.6f);
		col.isTrigger = true;
		MovePattern mp = go.AddComponent<MovePattern>();
		mp.rb = go.AddComponent<Rigidbody2D>();
		mp.speed = speed;
		mp.direction = Vector2.down;
		EnemyController e = go.AddComponent<EnemyController>();
		e.movePattern = mp;
		e.score = score;
		B.Set(e, "defHealth", hp);
		B.Set(e, "powerPlus", 0.25f);
		B.Set(e, "skillPlus", 0.5f);
		B.Set(e, "crystalChance", 0.15f);
		B.Set(e, "dieEffect", explosion);
		return e;
	}

	// Waypoints are the sequence's children at world points (so no moveAfterSpawn with them: they would drift too); z is a wait, and a waiting waypoint shoots.
	static EnemySequence Seq(string name, Vector2 pos, MovePattern enemy, int count, float delay, Vector2 step, params Vector3[] way)
	{
		// enemyID gets count zeros, each naming index 0 of the one-element enemies array. So count
		// 3 means three spawns of the same mover.
		GameObject go = B.Prefab(name);
		go.transform.position = pos;
		EnemySequence s = go.AddComponent<EnemySequence>();
		s.enemies = new[] { enemy };
		B.Set(s, "enemyID", new int[count]);
		B.Set(s, "moveAfterSpawn", step);
		s.delay = delay;
		s.targets = new List<TargetMovement>();
		foreach (Vector3 w in way)
		{
			GameObject t = B.Go("Target " + (s.targets.Count + 1), go.transform);
			// The position is set after parenting, so waypoints are absolute. z is dropped from
			// the position and becomes the wait, and any positive wait also sets shoot.
			t.transform.position = new Vector3(w.x, w.y, 0);
			TargetMovement tm = t.AddComponent<TargetMovement>();
			tm.wait = w.z;
			tm.shoot = w.z > 0;
			s.targets.Add(tm);
		}
		return s;
	}

	// Entries: a sequence or wave, then its delay.
	static EnemyWave Wave(GameObject go, params object[] entries)
	{
		// Entries must come in pairs, or entries[i+1] runs out of range. Each first item must be a
		// MonoBehaviour, or the cast throws. Convert.ToSingle accepts integer delays such as 1.
		EnemyWave w = go.AddComponent<EnemyWave>();
		List<EnemySeqAndDelay> list = new List<EnemySeqAndDelay>();
		for (int i = 0; i < entries.Length; i += 2)
			list.Add(new EnemySeqAndDelay { sequence = (MonoBehaviour)entries[i], delay = Convert.ToSingle(entries[i + 1]) });
		B.Set(w, "seqAndDelay", list);
		return w;
	}

	// Stage 1-10: root > "Boss" (Animator) > canvas with the health bar, the body (BossController) and three phases.
	static GameObject Boss()
	{
		// The health image starts inactive. The body sits 2.5 above the boss, with a kinematic
		// rigidbody and a trigger box that starts disabled.
		GameObject root = B.Prefab("Stage 1-10");
		Transform boss = B.Go("Boss", root.transform).transform;
		boss.gameObject.AddComponent<Animator>();
		Transform bar = B.Ui("Health Bar", B.Ui("Boss Canvas", boss).AddComponent<Canvas>().transform).transform;
		Image health = B.Image("Health", bar, B.Sprite("Boss Health"));
		health.gameObject.SetActive(false);

		GameObject body = B.SpriteObject("Boss Body", boss, "Enemy");
		body.transform.localPosition = new Vector3(0, 2.5f, 0);
		body.layer = MainScene.EnemyLayer;
		body.GetComponent<SpriteRenderer>().material = new Material("Boss");
		body.AddComponent<GlowingHSV>().valueRange = new Vector2(0.8f, 1.2f);
		body.AddComponent<Rigidbody2D>().isKinematic = true;
		B.Sound(body, "Skill");
		ShootHelper helper = body.AddComponent<ShootHelper>();
		BoxCollider2D box = body.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1.2f, 1);
		box.isTrigger = true;
		box.enabled = false;
		GameObject rune = B.Go("Magic Rune", body.transform);
		rune.AddComponent<Rotating>();
		StartTransition runeT = rune.AddComponent<StartTransition>();
		B.SpriteObject("Rune Outer", rune.transform);
		B.SpriteObject("Rune Inner", rune.transform);

		// The cut-in is built under Engine.PrefabRoot, and its Animator becomes the controller's
		// skill.
		GameObject cut = B.Ui("Boss Cut In", Engine.PrefabRoot);
		cut.AddComponent<Animator>();
		B.Image("Portrait", cut.transform, B.Sprite("Boss Portrait"));

		GameObject hearts = B.Prefab("Heart Formation");
		HeartFormation hf = hearts.AddComponent<HeartFormation>();
		B.Sound(hearts, "appear");
		hf.leftHearts = new List<BulletController>();
		hf.rightHearts = new List<BulletController>();
		// Twelve hearts, six per side. The angle is (i%6+0.5)*30 degrees, giving 15 to 165.
		// Position is (±sin a, cos a)*1.6, so i=0 lands near (-0.41, 1.55) and i=6 near (0.41,
		// 1.55). Each starts disabled, with movement off, speed 2.5, initDirectTarget on and
		// duration 9.
		for (int i = 0; i < 12; i++)
		{
			float a = (i % 6 + 0.5f) * 30 * Mathf.Deg2Rad;
			BulletController h = Bullet("Heart", false, hearts.transform);
			h.transform.localPosition = new Vector3((i < 6 ? -1 : 1) * Mathf.Sin(a), Mathf.Cos(a)) * 1.6f;
			h.transform.localEulerAngles = new Vector3(0, 0, 180);
			h.duration = 9;
			h.enabled = false;
			h.movePattern.enabled = false;
			h.movePattern.speed = 2.5f;
			h.movePattern.initDirectTarget = true;
			(i < 6 ? hf.leftHearts : hf.rightHearts).Add(h);
		}

		GameObject[] phases = new GameObject[3];
		// Phase p's ring gun fires 10+2p bullets every 1.2-0.2p seconds: p=0 gives 10 every 1.2,
		// p=2 gives 14 every 0.8. The aimed gun has id 1 and streams 2+p bullets. A looping
		// DelayedFunction calls the helper every 2 seconds.
		for (int p = 0; p < 3; p++)
		{
			Transform ph = B.Go("Phase " + (p + 1), boss).transform;
			ph.localPosition = body.transform.localPosition;
			// The last phase fires all its guns at once through the shoot helper; the others loop the ring and fire the aimed gun by its id.
			bool all = p == 2;
			BulletSpawner ring = Gun(B.Go("Ring Gun", ph), Spec(bullet, 2, all ? 1 : 0, 1.2f - p * 0.2f, 10 + p * 2), new ShootSpec(true) { burstCount = 2 }, !all);
			ring.rotationSpeed = 3;
			ring.enabled = true;
			BulletSpawner aimed = Gun(B.Go("Aimed Gun", ph), Spec(bullet, 3.5f, 1, 0, 3, 30, 0, 2 + p, true), new ShootSpec(true), false);
			aimed.enabled = true;
			aimed.id = 1;
			DelayedFunction df = ph.gameObject.AddComponent<DelayedFunction>();
			df.delay = 2;
			df.loop = true;
			df.functionToCall.AddPersistentListener(helper, all ? "Shoot" : "ShootID", all ? null : (object)1);
			// Phases start inactive, and the controller receives them in order.
			ph.gameObject.SetActive(false);
			phases[p] = ph.gameObject;
		}
		// The chain belongs only to phase 2. It starts with zero length in sprite and collider,
		// fires after 1 second then every 6, and follows the body.
		GameObject chain = B.SpriteObject("Chain", phases[1].transform, "Bullet/Enemy");
		chain.GetComponent<SpriteRenderer>().size = new Vector2(0.3f, 0);
		BoxCollider2D chainCol = chain.AddComponent<BoxCollider2D>();
		chainCol.size = new Vector2(0.25f, 0);
		chainCol.isTrigger = true;
		B.Sound(chain, "chain", "reversed", "impact");
		chain.AddComponent<Chain>().speed = 8;
		ChainController cc = chain.AddComponent<ChainController>();
		cc.loop = true;
		cc.firstDelay = 1;
		cc.delay = 6;
		chain.AddComponent<FollowObject>().target = body.transform;
		// Phase 3 adds screen shake, a heart formation spawned every 7 seconds and a rotating
		// circle of four orbs.
		B.Go("Quake", phases[2].transform).AddComponent<ScreenShake>();
		LoopInstantiate li = B.Go("Heart Spawner", phases[2].transform).AddComponent<LoopInstantiate>();
		li.objPref = hearts;
		li.delay = 7;
		RandomActivateChild circle = B.Go("Rune Circle", phases[2].transform).AddComponent<RandomActivateChild>();
		for (int i = 0; i < 4; i++)
			B.SpriteObject("Orb " + (i + 1), circle.transform).transform.localPosition = Quaternion.Euler(0, 0, i * 90) * Vector3.up;
		circle.gameObject.AddComponent<Rotating>();

		BossController bc = body.AddComponent<BossController>();
		// One health value per phase: three entries for the three phases.
		bc.healths = new[] { 25, 25, 30 };
		bc.phases = phases;
		bc.healthImage = health;
		bc.shootHelper = helper;
		bc.skill = cut.GetComponent<Animator>();
		bc.dieDialogIndex = 1;
		bc.score = 1000;
		bc.isBoss = true;
		B.Set(bc, "magicRune", runeT);
		B.Set(bc, "defHealth", 1);
		B.Set(bc, "dieEffect", bigExplosion);
		B.Set(bc, "powerPlus", 1f);
		B.Set(bc, "skillPlus", 1f);
		B.Set(bc, "crystalChance", 0.3f);
		return root;
	}
}
