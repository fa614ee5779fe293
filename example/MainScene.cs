/*
 * Builds the stage-play scene from code. Build first makes sure the cross-scene objects exist and
 * creates the shared prefabs once. It then lays out the camera and music, pooling, play bounds,
 * background, HUD canvas, game-over and tutorial windows, the GameController and finally the
 * player. The prefabs live in static fields, so a later Build reuses them, and the choices array
 * doubles as the built-once flag. Wiring goes through public fields or, for non-public ones,
 * through B.Set by field name, so a renamed field fails with MissingFieldException when the scene
 * is built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Main" scene (stage play): camera and music, background, UI, GameController, the player and the prefabs they use.
/// </summary>
static class MainScene
{
	// Layer of the enemies' colliders (E3), which the player's lasers ray-cast against.
	public const int EnemyLayer = 8;
	/// <summary>
	/// Number of skins per character; each choice gets this many body prefabs and portraits,
	/// indexed 0 and 1.
	/// </summary>
	const int Skins = 2;
	static readonly string[] names = { "Necta", "Mikan", "Mao", "Ghina" };
	/// <summary>
	/// Prefab references shared by Build and the helper builders; filled by Prefabs and kept for
	/// later builds.
	/// </summary>
	static GameObject hitEffect, explosion, mikanExplosion, powerUpEffect, cleaner;
	static PowerUp powerUp, skillUp, crystal;
	static CharacterChoiceGameplay[] choices;

	public static void Build()
	{
		Persistent.Ensure();
		// Prefabs runs only once per process, because choices stays null until its final loop
		// assigns it.
		if (choices == null)
			Prefabs();

		GameObject cam = B.Go("View Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Camera camera = cam.AddComponent<Camera>();
		AudioSource music = cam.AddComponent<AudioSource>();
		SoundManager bgm = B.Sound(cam, "Level 1", "Level 1 Boss");
		foreach (SoundClip c in bgm.soundClips)
		{
			c.soundType = SoundType.music;
			c.audioSource = music;
			// Each music entry gets its own 120-second clip in place of the 1-second one B.Sound
			// cached, replacing element 0. The cache itself keeps the short clip under the same
			// name.
			c.clip[0] = new AudioClip(c.name, 120);
		}
		B.Set(bgm, "music", true);
		// A trigger box 5.6 wide and 10 tall, centred on the camera; the border marker below sits
		// at its top-right corner.
		BoxCollider2D view = cam.AddComponent<BoxCollider2D>();
		view.size = new Vector2(5.6f, 10);
		view.isTrigger = true;

		UIFunctions ui = B.Go("UI Functions").AddComponent<UIFunctions>();
		ObjectPool pool = B.Go("Object Pool").AddComponent<ObjectPool>();
		// Each of the three pooled effects is registered with five instances made up front.
		pool.inputPool = new List<PoolAble>();
		foreach (GameObject fx in new[] { hitEffect, explosion, mikanExplosion })
			pool.inputPool.Add(new PoolAble { theObject = fx, startCount = 5 });

		GameObject area = B.Go("Play Area");
		// The 8 by 13 trigger extends past the 5.6 by 10 camera box by 1.2 units on each side and
		// 1.5 above and below, so objects can leave the view and still be inside it.
		area.AddComponent<BoxCollider2D>().size = new Vector2(8, 13);
		area.GetComponent<BoxCollider2D>().isTrigger = true;
		area.AddComponent<DestroyByBounds>();

		GameObject bg = B.Go("Background");
		Parallax parallax = bg.AddComponent<Parallax>();
		parallax.bgs = new Background[2];
		// Layer i draws at sortingOrder i - 10 (-10, then -9) with weight 0.3 + 0.4i (0.3, then
		// 0.7), so the second, heavier-weighted layer draws over the first.
		for (int i = 0; i < 2; i++)
		{
			SpriteRenderer r = B.Go("Layer " + (i + 1), bg.transform).AddComponent<SpriteRenderer>();
			r.sprite = new Sprite("Background " + (i + 1), 6, 12);
			r.sortingOrder = i - 10;
			parallax.bgs[i] = new Background { spriteRenderer = r, weight = 0.3f + 0.4f * i };
		}
		SpriteRenderer map = B.Go("Map").AddComponent<SpriteRenderer>();
		// -12 puts the map under both background layers.
		map.sortingOrder = -12;
		SpriteRenderer[] clouds = new SpriteRenderer[2];
		for (int i = 0; i < 2; i++)
		{
			clouds[i] = B.Go("Cloud " + (i + 1)).AddComponent<SpriteRenderer>();
			clouds[i].sprite = B.Sprite("Cloud");
			// Cloud 0 starts at (-1.5, 2) and cloud 1 at (1.5, -2), mirrored through the origin.
			clouds[i].transform.position = new Vector3(i * 3 - 1.5f, 2 - i * 4, 0);
		}
		Transform border = B.Go("Border Screen").transform;
		// (2.8, 5) is half of the camera trigger's 5.6 by 10 size, which places the marker on that
		// box's top-right corner.
		border.position = new Vector3(2.8f, 5, 0);

		// Canvas and HUD
		GameObject canvasGo = B.Ui("Canvas", null);
		Canvas canvas = canvasGo.AddComponent<Canvas>();
		canvas.worldCamera = camera;
		Transform cv = canvasGo.transform;
		Image lineEffect = B.Image("Line Effect", cv);
		Image fade = B.Image("Fade", cv);
		fade.color = new Color(0, 0, 0, 0);
		Image damaged = B.Image("Damaged Fade", cv);
		damaged.color = new Color(1, 0, 0, 0);
		Text score = B.Text("Score", cv, "0");
		Text combo = B.Text("Combo", cv, "x0");
		Text stage = B.Text("Stage", cv);
		B.Transition(stage.gameObject);
		stage.gameObject.SetActive(false);
		Transform hearts = B.Ui("Hearts", cv).transform;
		for (int i = 0; i < 6; i++)
			B.Image("Heart", hearts, B.Sprite("Heart"));
		Image[] bars = new Image[4];
		Transform barParent = B.Ui("Power Bars", cv).transform;
		for (int i = 0; i < bars.Length; i++)
			bars[i] = B.Image("Power Bar " + (i + 1), barParent);
		Button skillButton = B.Button("Skill", cv);
		Image cooldown = B.Image("Cooldown", skillButton.transform);
		// Moved in front of the label child B.Button added and of the icon, so the cooldown image
		// is drawn first, beneath them.
		cooldown.transform.SetAsFirstSibling();
		Image skillIcon = B.Image("Skill Icon", skillButton.transform);

		// Window gives each of these a Transition, which GameController's fields later receive
		// through GetComponent.
		GameObject warning = Window("Warning", cv, "WARNING!");
		GameObject cleared = Window("Stage Cleared", cv, "Stage Cleared!");
		Text statistics = B.Text("Statistics", cleared.transform);
		GameObject notice = B.Ui("New Character", cv);
		B.Text("Notice", notice.transform, "New character unlocked: Mao!");
		notice.SetActive(false);

		GameObject pauseWindow = B.Ui("Pause Window", cv);
		B.Text("Title", pauseWindow.transform, "Paused");
		pauseWindow.SetActive(false);

		// DataStorage wakes after this build when Main is the first scene: then the save is not read yet.
		Text moveType = B.Text("Move Type", cv, (DataStorage.instance ? DataStorage.instance.currentData.optionData.controlType : ControlType.normal).ToString());
		GameObject debug = B.Ui("Debug Menu", cv);

		// Game over window
		GameObject over = B.Ui("Game Over", cv);
		over.SetActive(false);
		GameOverController goc = over.AddComponent<GameOverController>();
		GameObject cont = B.Ui("Continue Window", over.transform);
		goc.continueWindow = cont;
		// A tap on the window hurries the countdown.
		cont.AddComponent<Button>().onClick.AddListener(goc.DecCountDown);
		goc.creditsText = B.Text("Credits", cont.transform);
		goc.crystalLeft = B.Text("Crystal Left", cont.transform);
		goc.countDownSlider = B.Ui("Count Down", cont.transform).AddComponent<Slider>();
		goc.chibiContinue = new[] { B.Image("Chibi Continue", cont.transform) };
		goc.yesButton = B.Button("Continue", cont.transform, goc.Continue);
		goc.watchVideoButton = B.Button("Watch Ad", cont.transform, goc.ShowRewardedAd);
		goc.crystalUseButton = B.Button("Use Crystal", cont.transform, goc.UseCrystal);
		goc.countDownDur = 10;
		GameObject end = goc.endWindow = B.Ui("End Window", over.transform);
		B.Text("Title", end.transform, "Game Over");
		goc.chibiGameOver = B.Image("Chibi Game Over", end.transform);
		B.Button("Menu", end.transform, () => ui.GoToScene("Menu"));
		B.Button("Retry", end.transform, ui.ReplayScene);
		// The end window is nested in the inactive game-over object and is itself inactive, so it
		// shows only once both it and its parent are active.
		end.SetActive(false);

		// Tutorial
		Tutorial tutorial = B.Ui("Tutorial", cv).AddComponent<Tutorial>();
		Transition[] sections = new Transition[3];
		Button[] nexts = new Button[3];
		string[] tips = { "Drag anywhere to move your ship.", "Collect pickups to power up your weapons.", "When the skill is charged, tap Skill or tap twice quickly." };
		for (int i = 0; i < 3; i++)
		{
			GameObject s = B.Ui("Tutorial " + (i + 1), tutorial.transform);
			sections[i] = B.Transition(s);
			B.Text("Tip", s.transform, tips[i]);
			nexts[i] = B.Button("Tutorial Next", s.transform);
			s.SetActive(false);
		}
		// These fields are non-public, so they are set by name; each array holds the three
		// sections in order, with their matching Next buttons at the same indices.
		B.Set(tutorial, "tutorialSections", sections);
		B.Set(tutorial, "buttons", nexts);

		// Game controller
		GameController gc = B.Go("Game Controller").AddComponent<GameController>();
		gc.GameOverWindow = over;
		gc.fadeImage = fade;
		gc.skillButton = skillButton;
		gc.canvas = canvas;
		gc.credits = 3;
		gc.heartLayout = hearts;
		gc.powerUpPref = powerUp;
		gc.skillUpPref = skillUp;
		gc.CrystalDropPref = crystal;
		gc.cleaner = cleaner;
		gc.clouds = clouds;
		gc.minionMaterials = new[] { new Material("Map 1 Minion") };
		gc.map = map;
		gc.warningWindow = warning.GetComponent<Transition>();
		gc.stageClearedWindow = cleared.GetComponent<Transition>();
		// Falls back to an empty array, so the controller gets no null when Stages.Minions is
		// unset.
		gc.allMinions = Stages.Minions ?? new GameObject[0];
		gc.scoreText = score;
		gc.comboText = combo;
		gc.debugMenu = debug;
		B.Set(gc, "borderScreenObj", border);
		gc.statisticsText = statistics;
		gc.stageText = stage;
		gc.newCharacterNotif = notice;
		// These buttons are created here rather than with their windows because their handlers are
		// GameController methods.
		B.Button("Next", cleared.transform, gc.NextLevel);
		B.Button("Menu", cleared.transform, () => ui.GoToScene("Menu"));
		B.Button("Pause", cv, () => { gc.Pause(false); pauseWindow.SetActive(true); });
		B.Button("Resume", pauseWindow.transform, () => { gc.Pause(true); pauseWindow.SetActive(false); });
		B.Button("Power Up", debug.transform, () => gc.PowerUp(1));
		B.Button("Invulnerable", debug.transform, gc.SwitchInvul);

		// Skill particle (runs in real time while the cut-in pauses the game)
		GameObject particle = B.Go("Skill Particle");
		particle.AddComponent<ParticleSystem>();
		particle.AddComponent<ParticleAnimator>();
		particle.SetActive(false);

		// Player
		GameObject player = B.Go("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0, -3, 0);
		PlayerController pc = player.AddComponent<PlayerController>();
		pc.characterChoices = choices;
		// The player fields are non-public, so each is set by name; the value's type must match
		// the field's type, or SetValue throws.
		B.Set(pc, "speed", 20f);
		B.Set(pc, "boundary", new Vector2(2.5f, 4.5f));
		B.Set(pc, "moveTypeText", moveType);
		B.Set(pc, "powerLevelsUI", bars);
		B.Set(pc, "testCharacter", "necta");
		B.Set(pc, "skillIcon", skillIcon);
		B.Set(pc, "invulnerableDur", 2f);
		B.Set(pc, "damagedFade", damaged);
		B.Set(pc, "defHealth", 3);
		B.Set(pc, "dieEffect", explosion);
		pc.powerUpEffect = powerUpEffect;
		PlayerSkill skill = player.AddComponent<PlayerSkill>();
		skill.lineEffect = lineEffect;
		B.Set(skill, "particle", particle.GetComponent<ParticleSystem>());
		player.AddComponent<Blinking>();
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<SpriteRenderer>();
		// PlayerController.Awake removes every child but "Col", so the sounds sit on the player itself.
		B.Sound(player, "Dead", "Damaged", "Skill", "Skill SFX", "Enemy Kill");
		// The player's hit trigger: a 0.2-radius circle on a child tagged Player like its parent.
		GameObject col = B.Go("Col", player.transform);
		col.tag = "Player";
		CircleCollider2D circle = col.AddComponent<CircleCollider2D>();
		circle.radius = 0.2f;
		circle.isTrigger = true;
		// Added last because its handler belongs to the player controller created above.
		B.Button("Switch Control", cv, pc.SwitchControl);
	}

	static GameObject Window(string name, Transform parent, string title)
	{
		GameObject w = B.Ui(name, parent);
		w.AddComponent<CanvasGroup>();
		B.Transition(w);
		B.Text("Title", w.transform, title);
		w.SetActive(false);
		return w;
	}

	/// <summary>
	/// A prefab effect whose DestroyBySeconds gets the pooled flag and delay given.
	/// </summary>
	static GameObject Effect(string name, bool pooled, float delay)
	{
		GameObject go = B.SpriteObject(name);
		DestroyBySeconds d = go.AddComponent<DestroyBySeconds>();
		d.pooled = pooled;
		d.delay = delay;
		return go;
	}

	/// <summary>
	/// Adds a trigger circle of radius r. Used for pickups, bullets, the Mikan explosion and the
	/// Necta skill blast.
	/// </summary>
	static void Circle(GameObject go, float r)
	{
		CircleCollider2D c = go.AddComponent<CircleCollider2D>();
		c.radius = r;
		c.isTrigger = true;
	}

	/// <summary>
	/// A pickup prefab with a 0.2 trigger circle, its own Rigidbody2D and a Buff sound. The three
	/// amounts are stored on the PowerUp: Power Pickup passes 0.25 power, Skill Pickup 0.5 skill
	/// and Crystal Pickup 5 crystals.
	/// </summary>
	static PowerUp Pickup(string name, float power, float skill, int crystals)
	{
		GameObject go = B.SpriteObject(name);
		Circle(go, 0.2f);
		PowerUp p = go.AddComponent<PowerUp>();
		p.rb = go.AddComponent<Rigidbody2D>();
		p.sound = B.Sound(go, "Buff");
		p.powerPlus = power;
		p.skillPlus = skill;
		p.crystalPlus = crystals;
		p.range = 3;
		return p;
	}

	/// <summary>
	/// Reads hitEffect, so Prefabs must create the effects before any bullet; a bullet built
	/// earlier would store null as its collision effect.
	/// </summary>
	static BulletController Bullet(string name, bool trail)
	{
		GameObject go = B.SpriteObject(name, null, "Bullet/Player");
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		Circle(go, 0.15f);
		go.AddComponent<Damage>().damageValue = 1;
		MovePattern mp = go.AddComponent<MovePattern>();
		mp.rb = rb;
		B.Set(mp, "thisAlliance", Alliance.player);
		BulletController b = go.AddComponent<BulletController>();
		b.movePattern = mp;
		B.Set(b, "collisionEffect", hitEffect);
		// Trail bullets turn to face their direction and carry a child with a 0.3-second
		// TrailRenderer.
		if (trail)
		{
			B.Set(mp, "rotateToDirection", true);
			B.Go("Trail", go.transform).AddComponent<TrailRenderer>().time = 0.3f;
			go.AddComponent<SaveTrail>();
		}
		return b;
	}

	/// <summary>
	/// Places one spawner 0.3 above its level's origin at offset x. rotation also sets the sweep
	/// range: any non-zero speed gives 30 and zero gives 0. For example, the level-3 spawners pass
	/// 6 and -6, and both get 30.
	/// </summary>
	static void Spawner(Transform level, BulletController bullet, float x, int burst, float width, float rotation = 0)
	{
		GameObject go = B.Go("Spawner", level);
		go.transform.localPosition = new Vector3(x, 0.3f, 0);
		BulletSpawner s = go.AddComponent<BulletSpawner>();
		s.shootOnAwake = true;
		s.rotationSpeed = rotation;
		s.rotationRange = rotation != 0 ? 30 : 0;
		// Every spawner shares speed 12, loopCount 0 and loopDelay 0.25, and differs only in burst
		// count, burst width and bullet.
		s.shootSpec = new ShootSpec { speed = 12, loopCount = 0, loopDelay = 0.25f, seqDelay = 0, streamDelay = 0, burstCount = burst, burstWidth = width, bullet = bullet };
	}

	// Four children = power levels 0..3; with lasers, one Laser in levels 1..3 under the root's LaserPositioning.
	static GameObject Powers(string name, BulletController bullet, BulletController trail, bool lasers)
	{
		GameObject root = B.Go(name + " Powers", Engine.PrefabRoot);
		LaserPositioning lp = lasers ? root.AddComponent<LaserPositioning>() : null;
		if (lp != null)
		{
			lp.lasers = new List<Transform>();
			lp.distance = 0.4f;
		}
		for (int i = 0; i < 4; i++)
		{
			Transform level = B.Go("Level " + i, root.transform).transform;
			// Level 0 always fires one straight bullet. Without lasers, level 1 fires two bullets
			// at x ±0.2, level 2 a three-bullet burst 20 wide, and level 3 two trail bullets at
			// ±0.4 sweeping opposite ways.
			if (i == 0)
				Spawner(level, bullet, 0, 1, 0);
			else if (lasers)
			{
				GameObject l = B.SpriteObject("Laser", level);
				l.GetComponent<SpriteRenderer>().size = new Vector2(0.2f, 0);
				Laser laser = l.AddComponent<Laser>();
				// Only bit 8 is set, value 256, matching EnemyLayer.
				laser.targetLayerMask = 1 << EnemyLayer;
				laser.damage = 1;
				laser.cd = 0.1f;
				lp.lasers.Add(l.transform);
			}
			else if (i == 1)
			{
				Spawner(level, bullet, -0.2f, 1, 0);
				Spawner(level, bullet, 0.2f, 1, 0);
			}
			else if (i == 2)
				Spawner(level, bullet, 0, 3, 20);
			else
			{
				Spawner(level, trail, -0.4f, 1, 0, 6);
				Spawner(level, trail, 0.4f, 1, 0, -6);
			}
		}
		return root;
	}

	/// <summary>
	/// Skill prefab root under Engine.PrefabRoot with a DestroyBySeconds flagged deactivateOnly.
	/// The delays used are 2 for Necta, 4 for Mao and 2.5 for Mikan.
	/// </summary>
	static DestroyBySeconds Skill(string name, float delay)
	{
		GameObject go = B.Go(name, Engine.PrefabRoot);
		DestroyBySeconds d = go.AddComponent<DestroyBySeconds>();
		d.deactivateOnly = true;
		d.delay = delay;
		return d;
	}

	/// <summary>
	/// Lets a skill object damage as a player bullet: tag Bullet/Player plus a skill Damage of 5.
	/// The Mikan skill skips this step; its damaging part is the tagged Mikan Explosion.
	/// </summary>
	static DestroyBySeconds SkillDamage(DestroyBySeconds d)
	{
		d.gameObject.tag = "Bullet/Player";
		Damage dmg = d.gameObject.AddComponent<Damage>();
		dmg.skill = true;
		dmg.damageValue = 5;
		return d;
	}

	static void Prefabs()
	{
		hitEffect = Effect("Hit Effect", true, 0.3f);
		explosion = Effect("Explosion", true, 0.5f);
		mikanExplosion = Effect("Mikan Explosion", true, 0.5f);
		// Tagged, given a skill Damage and a radius-1 trigger, so the explosion effect itself
		// counts as a player hit.
		mikanExplosion.tag = "Bullet/Player";
		Circle(mikanExplosion, 1);
		mikanExplosion.AddComponent<Damage>().skill = true;
		// A UI prefab, not a sprite object; its DestroyBySeconds delay is 0.5.
		powerUpEffect = B.Ui("Power Up Effect", Engine.PrefabRoot);
		B.Text("Text", powerUpEffect.transform, "Power Up!");
		powerUpEffect.AddComponent<DestroyBySeconds>().delay = 0.5f;
		cleaner = B.Prefab("Cleaner");
		cleaner.AddComponent<Cleaner>();
		powerUp = Pickup("Power Pickup", 0.25f, 0, 0);
		skillUp = Pickup("Skill Pickup", 0, 0.5f, 0);
		crystal = Pickup("Crystal Pickup", 0, 0, 5);

		BulletController bullet = Bullet("Player Bullet", false), trail = Bullet("Trail Bullet", true);
		GameObject nectaPowers = Powers("Necta", bullet, trail, false);

		DestroyBySeconds blast = SkillDamage(Skill("Necta Skill", 2));
		// A radius of 6 spans 12 units, wider than the 8-unit play area.
		Circle(blast.gameObject, 6);

		DestroyBySeconds maoSkill = SkillDamage(Skill("Mao Skill", 4));
		maoSkill.gameObject.AddComponent<LineRenderer>().widthMultiplier = 1;
		maoSkill.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		SkillMao mao = maoSkill.gameObject.AddComponent<SkillMao>();
		mao.laserImpact = B.SpriteObject("Laser Impact", maoSkill.transform);

		DestroyBySeconds mikanSkill = Skill("Mikan Skill", 2.5f);
		// Four targets with x = i - 1.5 and y = 3 - |x|: (-1.5, 1.5), (-0.5, 2.5), (0.5, 2.5) and
		// (1.5, 1.5), an arch above the skill's origin.
		for (int i = 0; i < 4; i++)
		{
			GameObject t = B.Go("Target " + (i + 1), mikanSkill.transform);
			t.transform.localPosition = new Vector3(i - 1.5f, 3 - Mathf.Abs(i - 1.5f), 0);
			TargetMovement tm = t.AddComponent<TargetMovement>();
			tm.speed = 20;
			tm.wait = 1;
		}
		// Still speeding up when it reaches its target, so it waits there until the skill explodes it.
		GameObject missile = B.SpriteObject("Mikan Missile");
		MovePattern mp = missile.AddComponent<MovePattern>();
		mp.rb = missile.AddComponent<Rigidbody2D>();
		mp.speed = 4;
		mp.accelerationSpeed = 12;
		B.Set(mp, "thisAlliance", Alliance.player);
		MissileMikan mm = missile.AddComponent<MissileMikan>();
		mm.movePattern = mp;
		B.Set(mm, "explosion", mikanExplosion);
		mikanSkill.gameObject.AddComponent<SkillMikan>().missileMikan = mm;

		// skills, powers and colors are indexed by character in names order, and each needs
		// names.Length (4) entries. The fourth character reuses Necta's blast and powers, and Mao
		// fires trail bullets at every level.
		DestroyBySeconds[] skills = { blast, mikanSkill, maoSkill, blast };
		GameObject[] powers = { nectaPowers, Powers("Mikan", bullet, trail, true), Powers("Mao", trail, trail, false), nectaPowers };
		Color[] colors = { Color.cyan, new Color(1, 0.6f, 0), Color.magenta, Color.green };
		choices = new CharacterChoiceGameplay[names.Length];
		for (int c = 0; c < names.Length; c++)
		{
			string n = names[c];
			// Skin s of character n uses the prefab n + " Skin " + s and the portrait n + "
			// Portrait " + s, for example Mikan Skin 1.
			GameObject[] bodies = new GameObject[Skins];
			Sprite[] portraits = new Sprite[Skins];
			for (int s = 0; s < Skins; s++)
			{
				bodies[s] = B.SpriteObject(n + " Skin " + s);
				portraits[s] = B.Sprite(n + " Portrait " + s);
			}
			GameObject cut = B.Ui(n + " Cut In", Engine.PrefabRoot);
			cut.AddComponent<Animator>();
			SkillPause sp = cut.AddComponent<SkillPause>();
			sp.portraitImage = B.Image("Portrait", cut.transform, portraits[0]);
			sp.skins = portraits;
			// Registered by the method name Resume on sp rather than as a lambda.
			B.Button("Resume", cut.transform).onClick.AddPersistentListener(sp, "Resume");
			choices[c] = new CharacterChoiceGameplay
			{
				name = n, characterObjs = bodies, powers = powers[c], skillIcon = B.Sprite(n + " Skill Icon"),
				chibiContinue = B.Sprite(n + " Chibi Continue"), chibiGameOver = B.Sprite(n + " Chibi Game Over"),
				skillCutIn = sp, color = colors[c], skillPref = skills[c],
			};
		}
	}
}
