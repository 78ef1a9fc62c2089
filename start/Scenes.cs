/*
 * Builds every scene in code and registers the builders with Engine.scenes, so that a scene's list
 * index is its number. Small helpers turn a name and a position into UI elements, world sprites,
 * box colliders, silent audio clips and particle objects. Menu, Loading and the three level
 * builders call these helpers and then wire the components to one another by setting fields and
 * adding button listeners. The level builders share Level, which returns a LevelController for
 * each builder to finish. Two static fields carry state between calls: canvas, which every scene
 * builder resets before making its UI, and a material cache that lives across scenes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sgame;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code from the game's own classes in place of the scene files: 0 the main
/// menu, 1 the loading scene, 2 the timed rope level, 3 the tutorial level, 4 the long jump level.
/// Art is blank placeholders and each clip a silent one of a set length.
/// </summary>
public static class Scenes {

	public static void Register () {
		// The list is cleared first, so calling Register again replaces the builders instead of
		// adding copies. The add order fixes each scene's number, and the code relies on it: the
		// menu's level buttons load 2, 3 and 1, and the loading scene is given level 4.
		Engine.scenes.Clear();
		Engine.scenes.Add(Menu);
		Engine.scenes.Add(Loading);
		Engine.scenes.Add(RopeLevel);
		Engine.scenes.Add(TutorialLevel);
		Engine.scenes.Add(LongJumpLevel);
	}

	/// <summary>
	/// This is the parent that Ui uses when it is given none. It keeps pointing at the canvas of
	/// the last scene built until the next scene builder sets it again.
	/// </summary>
	static Transform canvas;
	/// <summary>
	/// Holds one material per name, shared by every collider that asks for that name. The names
	/// used here, such as matFlesh, matSoil and matStone, are the same strings that Level gives to
	/// ImpactSoundsManager.
	/// </summary>
	static Dictionary<string, PhysicsMaterial2D> materials = new Dictionary<string, PhysicsMaterial2D>();

	// ---- building blocks ----

	static AudioClip Clip (string name, float seconds = 0.5f) {
		// The clip is mono at 1000 samples per second, so its sample count is seconds × 1000
		// truncated to an int. For example, 0.5 s gives 500 samples and 0.2 s gives 200.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	static AudioClip[] Clips (string name, int count) {
		// Numbers the clips from 1, so Clips("break", 2) gives break1 and break2, each half a
		// second long. A count of 0 gives an empty array.
		return Enumerable.Range(1, count).Select(i => Clip(name + i)).ToArray();
	}

	static Sprite Art (string name) {
		// The sprite carries only its name. Block later sizes the renderer that shows it.
		return new Sprite { name = name };
	}

	static PhysicsMaterial2D Mat (string name) {
		// The first call for a name creates the material, and every later call returns that same
		// instance, including calls from other scenes.
		if (!materials.ContainsKey(name)) materials[name] = new PhysicsMaterial2D { name = name };
		return materials[name];
	}

	static GameObject Ui (string name, Transform parent = null, bool active = true) {
		var go = new GameObject(name, typeof(RectTransform));
		// With no parent given the object goes under canvas. If canvas is still null, as it is
		// right after a scene resets it, the object becomes a root object. Passing false for
		// worldPositionStays keeps the local layout.
		go.transform.SetParent(parent ?? canvas, false);
		// Passing false creates the element hidden, as with CreditsPanel and PauseSettings, until
		// something shows it.
		go.SetActive(active);
		return go;
	}

	static Text Label (string name, Transform parent = null, string text = "") {
		var t = Ui(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Picture (string name, Transform parent = null) {
		var i = Ui(name, parent).AddComponent<Image>();
		i.sprite = Art(name);
		return i;
	}

	static Button Btn (string name, UnityAction onClick, Transform parent = null) {
		var b = Ui(name, parent).AddComponent<Button>();
		// A null action is allowed so that callers can add the listener of a component attached
		// after the button, as the credits and add-coins buttons do.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static GameObject World (string name, float x, float y, Transform parent = null) {
		var go = new GameObject(name);
		// Because worldPositionStays is false, x and y are local to the parent. With a null parent
		// they are world coordinates.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject Prop (string name, float x, float y, Transform parent = null) {
		var go = World(name, x, y, parent);
		go.AddComponent<SpriteRenderer>().sprite = Art(name);
		return go;
	}

	/// <summary>
	/// A block is always a root object. The sprite and the collider share the same w × h. Layer 8
	/// is the default; callers pass 0 for triggers and the barrel, and 9 for the saw. A null mat
	/// leaves the collider with no shared material.
	/// </summary>
	static BoxCollider2D Block (string name, float x, float y, float w, float h, int layer = 8, string mat = null) {
		var go = Prop(name, x, y);
		go.layer = layer;
		go.GetComponent<SpriteRenderer>().size = new Vector2(w, h);
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		if (mat != null) box.sharedMaterial = Mat(mat);
		return box;
	}

	/// <summary>
	/// Each call builds a new object, even for a name used before, so every body part gets its own
	/// HitParticles. The object is made at the origin and started, and the value returned is
	/// Engine.Prefab's result.
	/// </summary>
	static GameObject Particles (string name) {
		var go = World(name, 0, 0);
		go.AddComponent<ParticleSystem>().Play();
		go.AddComponent<FixedTimeParticleSystem>();
		go.AddComponent<TimedDestroyer>().lifetime = 1;
		return Engine.Prefab(go);
	}

	static Camera MainCamera (float x, float y) {
		var go = World("Main Camera", x, y);
		// World set z to 0, so the position is set again to put the camera at z = −10, in front of
		// the sprites at z = 0. The MainCamera tag is what Unity's Camera.main looks for.
		go.transform.position = new Vector3(x, y, -10);
		go.tag = "MainCamera";
		var cam = go.AddComponent<Camera>();
		cam.orthographicSize = 8;
		return cam;
	}

	static T Manager<T> (string name) where T : Component {
		// Each manager gets its own root object at the origin holding one component of type T.
		return World(name, 0, 0).AddComponent<T>();
	}

	// ---- characters ----

	static Rigidbody2D Part (string name, Transform parent, float x, float y, float w, float h, string tag, Rigidbody2D torso, bool fatal) {
		// Offsets are local to the ragdoll's root. Every part gets a flesh-material collider, its
		// own DamageController and particles, and two AudioSources, one added before ImpactSounds
		// and one after DamageController.
		var go = Prop(name, x, y, parent);
		go.tag = tag;
		var rb = go.AddComponent<Rigidbody2D>();
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.sharedMaterial = Mat("matFlesh");
		go.AddComponent<AudioSource>();
		go.AddComponent<ImpactSounds>();
		var damage = go.AddComponent<DamageController>();
		damage.hitParticles = Particles("HitParticles");
		damage.impactForce = 8;
		damage.breakSounds = Clips("break", 2);
		go.AddComponent<AudioSource>();
		// A null torso marks the part as the torso itself, which gets no joint and has limb set to
		// false. Every other part is hinged to the torso with a break force of 50000, and fatal is
		// copied to fatalJoint; only the head passes true.
		if (torso != null) {
			var joint = go.AddComponent<HingeJoint2D>();
			joint.connectedBody = torso;
			joint.breakForce = 50000;
			damage.fatalJoint = fatal;
		} else {
			damage.limb = false;
		}
		return rb;
	}

	/// <summary>A ragdoll: torso (tagged Player, with the rope), head (PlayerBody), two arms and two legs (PlayerParts).</summary>
	static GameObject Character (string name, float mass) {
		// The root has no body of its own; it only groups the parts and carries the PlayerMaster
		// tag. The head sits 0.85 above the torso's centre, the arms ±0.55 to the sides and the
		// legs 1 below.
		var root = World(name, 0, 0);
		root.tag = "PlayerMaster";
		var torso = Part("Torso", root.transform, 0, 0, 0.6f, 1, "Player", null, false);
		// Only the torso's mass is set; the other parts keep the Rigidbody2D default.
		torso.mass = mass;
		Part("Head", root.transform, 0, 0.85f, 0.6f, 0.6f, "PlayerBody", torso, true);
		Part("LeftArm", root.transform, -0.55f, 0, 0.3f, 0.8f, "PlayerParts", torso, false);
		Part("RightArm", root.transform, 0.55f, 0, 0.3f, 0.8f, "PlayerParts", torso, false);
		Part("LeftLeg", root.transform, -0.2f, -1, 0.25f, 0.8f, "PlayerParts", torso, false);
		Part("RightLeg", root.transform, 0.2f, -1, 0.25f, 0.8f, "PlayerParts", torso, false);
		torso.gameObject.AddComponent<Shaker>().shakeThreshold = 10;

		// The hook and the aim line are built as root objects, not under the character, and go
		// through Engine.Prefab before being assigned.
		var hook = World("RopeHook", 0, 0);
		Prop("HookSprite", 0, 0, hook.transform);
		hook.AddComponent<AudioSource>();
		hook.AddComponent<AudioSource>();
		var aim = Prop("AimLine", 0, 0);

		var pc = torso.gameObject.AddComponent<PlayerController>();
		pc.ropeOrigin = torso.transform;
		pc.ropeHook = Engine.Prefab(hook);
		pc.aimLine = Engine.Prefab(aim);
		pc.ropeMaxDistance = 25;
		pc.ropeLaunchSpeed = 60;
		// The swing force scales with the torso's mass: a mass of 1 gives 600, and a Jumper's 150
		// gives 90000.
		pc.swingForce = 600 * mass;
		pc.climbForce = 5;
		pc.movementSoundBody = torso;
		pc.ropeSounds = Clips("ropeLaunch", 2);
		pc.ropeHitsGeneric = Clips("ropeHit", 2);
		pc.ropeHitsStone = Clips("ropeHitStone", 1);
		pc.deathText = new[] { "Ouch! That one hurt.", "Game over, rope rookie.", "Lost your head there." };
		return root;
	}

	static GameObject Jumper (string name, float jetpackForce, float fuel, float parachuteTime, float airbagTime) {
		// Builds a Character with a torso mass of 150, then adds the long-jump parts to the torso.
		// Jumper returns the root through Engine.Prefab.
		var root = Character(name, 150);
		// Finds the torso by the name Character gave it, so renaming that part breaks this lookup.
		var torso = root.transform.Find("Torso");
		var lj = torso.gameObject.AddComponent<LongJump>();
		lj.body = torso.GetComponent<Rigidbody2D>();
		lj.startForce = 1500;
		lj.maxVelocity = 20;
		// The id is built from the name, so Rookie gives LEADERBOARD_ROOKIE.
		lj.leaderBoardId = "LEADERBOARD_" + name.ToUpper();
		var trails = torso.gameObject.AddComponent<SpeedTrails>();
		trails.maxVelocity = 30;
		trails.trailMaxOpacity = 1;

		var powers = torso.gameObject.AddComponent<PlayerPowers>();
		// This is collected before the parachute is added, so it holds only the torso and the five
		// limbs, six bodies, and never the chute's Rigidbody2D.
		powers.bodies = root.GetComponentsInChildren<Rigidbody2D>();
		powers.jetpack = lj.body;
		powers.jetpackPosition = torso;
		powers.jetpackForce = jetpackForce;
		powers.jetpackFuel = fuel;
		powers.jetpackAudio = torso.gameObject.AddComponent<AudioSource>();
		powers.powersAudio = torso.gameObject.AddComponent<AudioSource>();
		// The flame is a child of the torso, 0.6 below its centre, so it moves with the torso.
		var flame = World("JetpackFlame", 0, -0.6f, torso);
		flame.AddComponent<ParticleSystem>();
		powers.jetpackFlame = flame;
		// Only characters with a positive parachute time get a chute. In Characters that means
		// Glider (8), Bouncer (10) and Rocketeer (20); Rookie passes 0. The chute ignores gravity
		// and is hinged to the torso 2 units above it.
		if (parachuteTime > 0) {
			powers.parachuteTime = parachuteTime;
			powers.parachuteForce = new Vector2(0, 600);
			powers.parachutePosition = World("ParachuteMount", 0, 2, torso).transform;
			var chute = Prop("Parachute", 0, 2, torso);
			chute.AddComponent<Rigidbody2D>().gravityScale = 0;
			chute.AddComponent<HingeJoint2D>().connectedBody = lj.body;
			powers.parachute = chute;
		}
		// Only Bouncer (6) and Rocketeer (20) pass a positive airbag time.
		if (airbagTime > 0) {
			powers.airbagTime = airbagTime;
			powers.airbag = Prop("Airbag", 0, 0, torso);
		}
		return Engine.Prefab(root);
	}

	/// <summary>The four characters, index for index with GameManager's default characters.</summary>
	static CharacterList Characters () {
		// Each call builds a new list and four new prototypes. Menu and LongJumpLevel each call
		// it, so each scene gets its own set.
		var list = Manager<CharacterList>("CharacterList");
		list.playerPrototypes = new[] {
			Jumper("Rookie", 600, 3, 0, 0),
			Jumper("Glider", 900, 5, 8, 0),
			Jumper("Bouncer", 1500, 8, 10, 6),
			Jumper("Rocketeer", 3000, 15, 20, 20)
		};
		return list;
	}

	/// <summary>
	/// Only Rookie starts unlocked and is given no unlockPrice. The prices rise from 1000 to
	/// 2500000.
	/// </summary>
	static PlayerCharacter[] DefaultCharacters () {
		return new[] {
			new PlayerCharacter { unlocked = true, characterName = "Rookie", characterDescription = "Short hops, no frills.", characterAvatar = Art("RookieAvatar") },
			new PlayerCharacter { characterName = "Glider", characterDescription = "Brings a parachute.", characterAvatar = Art("GliderAvatar"), unlockPrice = 1000 },
			new PlayerCharacter { characterName = "Bouncer", characterDescription = "Parachute and airbag.", characterAvatar = Art("BouncerAvatar"), unlockPrice = 250000 },
			new PlayerCharacter { characterName = "Rocketeer", characterDescription = "All the gear.", characterAvatar = Art("RocketeerAvatar"), unlockPrice = 2500000 }
		};
	}

	// ---- scene 0: main menu ----

	static void Menu () {
		MainCamera(0, 0);
		var ads = Manager<AdsManager>("AdsManager");
		ads.gameObject.AddComponent<AudioSource>().clip = Clip("coins");
		var gm = Manager<GameManager>("GameManager");
		var menu = gm.gameObject.AddComponent<MainMenu>();
		gm.gameObject.AddComponent<AudioSource>().clip = Clip("purchase");
		Manager<InGameStore>("Store");
		// Clearing canvas first makes the new Canvas a root object instead of a child of the
		// previous scene's canvas. Every Ui call after this one with no parent lands under it.
		canvas = null;
		canvas = Ui("Canvas").transform;
		canvas.gameObject.AddComponent<Canvas>();

		// Main page
		var main = Ui("MainPage").transform;
		menu.mainMenu = main.gameObject;
		// This label and the RewardText below it are parented to the canvas, outside MainPage.
		var coins = Label("CoinCounter");
		coins.gameObject.AddComponent<AudioSource>().clip = Clip("coinCount", 1);
		coins.gameObject.AddComponent<CurrencyCounter>().rewardText = Label("RewardText");
		Label("RecordText", main).gameObject.AddComponent<RecordTextDisplay>();
		var total = Label("TotalDistanceText", main).gameObject.AddComponent<TotalDistanceDisplay>();
		total.distanceText = total.GetComponent<Text>();
		menu.selectedCharacterName = Label("SelectedCharacterName", main);
		menu.selectedCharacterIcon = Picture("SelectedCharacterIcon", main);
		// Three buttons are made, matching the three entries of defaultLevelPrefs below.
		gm.levelButtons = new LevelButton[3];
		// These are the scene numbers Register fixes. Level1 opens the rope level (2) and Level2
		// the tutorial (3). Level3 opens the loading scene (1), which is set to load the long jump
		// level (4).
		int[] levelScenes = { 2, 3, 1 };
		for (int i = 0; i < 3; i++) {
			// The value is copied into a local so that each lambda captures its own scene.
			// Capturing i instead would give every button i's final value, 3, which is past the
			// end of levelScenes.
			int scene = levelScenes[i];
			var lb = Ui("Level" + (i + 1), main).AddComponent<LevelButton>();
			lb.starIcons = new GameObject[3];
			Btn("Button", () => menu.LoadLevel(scene), lb.transform);
			var icons = Ui("IconParent", lb.transform).transform;
			for (int s = 1; s <= 3; s++) Picture("EnabledStar" + s, icons);
			Label("RecordText", icons);
			Picture("LockIcon", lb.transform);
			gm.levelButtons[i] = lb;
		}
		Btn("CharactersButton", () => menu.OpenMenu(0), main);
		Btn("SettingsButton", () => menu.OpenMenu(1), main);
		Btn("QuitButton", menu.QuitGame, main);
		var credits = Ui("CreditsPanel", main, false);
		Label("CreditsText", credits.transform, "Made with rope and love.");
		// The button is made without a listener because ShowGameObject does not exist yet. Its
		// ShowObject is added as the listener once the component is attached.
		var showCredits = Btn("CreditsButton", null, main).gameObject.AddComponent<ShowGameObject>();
		showCredits.selectedObject = credits;
		showCredits.GetComponent<Button>().onClick.AddListener(showCredits.ShowObject);
		Btn("CloseCreditsButton", showCredits.HideObject, credits.transform);
		var addCoins = Btn("AddCoinsButton", null, main).gameObject.AddComponent<AddCurrency>();
		// Each click of this button adds 900 coins.
		addCoins.coinsAmount = 900;
		addCoins.GetComponent<Button>().onClick.AddListener(addCoins.AddCoins);
		var play = Manager<PlayServices>("PlayServices");
		play.signInAtStart = true;
		Btn("LeaderboardsButton", () => play.ShowLeaderboard(string.Empty), main);
		Btn("AchievementsButton", play.ShowAchievements, main);

		// Character page
		var chars = Ui("CharacterMenu").transform;
		var scroll = Ui("CharacterScroll", chars).AddComponent<ScrollRect>();
		// The ScrollRect's content is placed under its own viewport, which is in turn under the
		// scroll object.
		scroll.viewport = (RectTransform)Ui("Viewport", scroll.transform).transform;
		scroll.content = (RectTransform)Ui("Content", scroll.viewport).transform;
		menu.characterMenu = scroll;
		menu.characterIcons = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// The loop variable is copied so each character button passes its own index, 0 to 3,
			// to SetPlayer.
			int index = i;
			var icon = Btn("Character" + (i + 1), () => menu.SetPlayer(index), scroll.content).gameObject;
			// The icons are stacked downward 150 units apart, at y = 0, −150, −300 and −450.
			icon.transform.localPosition = new Vector3(0, -150 * i, 0);
			Picture("Avatar" + (i + 1), icon.transform);
			// Each price label is a child of its lock picture, which is a child of the icon.
			Label("Price" + (i + 1), Picture("Lock" + (i + 1), icon.transform).transform);
			menu.characterIcons[i] = icon;
		}
		menu.characterHighlight = Picture("Highlight", scroll.content).gameObject;
		menu.playerName = Label("PlayerName", chars);
		menu.playerDescription = Label("PlayerDescription", chars);
		menu.jetpackRating = Picture("JetpackRating", chars);
		menu.fuelRating = Picture("FuelRating", chars);
		menu.parachuteRating = Picture("ParachuteRating", chars);
		menu.airbagRating = Picture("AirbagRating", chars);
		menu.characterUnlockText = Label("UnlockText", chars);
		// The buy button carries its own click clip and ButtonSoundSingle. It is left out of the
		// shared ButtonSound list further down.
		var buy = Btn("BuyButton", () => menu.BuyCharacter(false), chars);
		buy.gameObject.AddComponent<AudioSource>().clip = Clip("click", 0.2f);
		buy.gameObject.AddComponent<ButtonSoundSingle>();
		menu.characterUnlockButton = buy.gameObject;
		var discount = Btn("DiscountButton", ads.ShowDiscountAd, chars);
		menu.discountText = Label("DiscountText", discount.transform);
		// Both AdsManager fields point at the same DiscountButton object.
		ads.rewardedAdButton = ads.discountAdButton = discount.gameObject;
		Btn("LeftButton", () => menu.IncrementCharacter(-1), chars);
		Btn("RightButton", () => menu.IncrementCharacter(1), chars);
		// Play loads scene 1, the loading scene, which goes on to the long jump level.
		menu.playButton = Btn("PlayButton", () => menu.LoadLevel(1), chars).gameObject;
		Btn("CharactersBackButton", menu.ShowMainMenu, chars);

		// Settings page
		var settings = Ui("SettingsMenu").transform;
		var sound = Manager<SoundVolume>("SoundVolume");
		sound.sfxSlider = Ui("SfxSlider", settings).AddComponent<Slider>();
		sound.musicSlider = Ui("MusicSlider", settings).AddComponent<Slider>();
		sound.sfxIcon = Picture("SfxIcon", settings);
		sound.musicIcon = Picture("MusicIcon", settings);
		sound.sfxOn = Art("SfxOn");
		sound.sfxOff = Art("SfxOff");
		sound.musicOn = Art("MusicOn");
		sound.musicOff = Art("MusicOff");
		// The lambdas discard the slider's value, because these setters take no argument.
		sound.sfxSlider.onValueChanged.AddListener(v => sound.SetSfxVolume());
		sound.musicSlider.onValueChanged.AddListener(v => sound.SetMusicVolume());
		Btn("ResetProgressButton", gm.ResetProgress, settings);
		Btn("SettingsBackButton", menu.ShowMainMenu, settings);
		// This order is what the OpenMenu calls rely on: index 0 is the character page and index 1
		// is the settings page.
		menu.subMenus = new[] { chars.gameObject, settings.gameObject };

		var music = Manager<BackgroundMusic>("BackgroundMusic");
		music.songs = new[] { Clip("Song1", 5), Clip("Song2", 5), Clip("Song3", 5) };
		var clicks = Manager<ButtonSound>("ButtonSound");
		clicks.gameObject.AddComponent<AudioSource>();
		// This must run after every menu button exists. Unity's GetComponentsInChildren skips
		// inactive objects by default, so the close button inside the hidden CreditsPanel gets no
		// entry. Every entry gets its own new click clip.
		clicks.buttons = canvas.GetComponentsInChildren<Button>().Where(b => b != buy)
			.Select(b => new ButtonSound.ButtonSFX { btn = b, clip = Clip("click", 0.2f) }).ToArray();
		Manager<FacebookServices>("FacebookServices");
		menu.characterList = Characters();

		// The entries are index 0 (unlocked, limits 20/10/5), index 1 (locked, 30/20/10) and index
		// 2 (unlocked, 600 for every star).
		gm.defaultLevelPrefs = new[] {
			new LevelPrefs { unlocked = true, timeLimitOneStar = 20, timeLimitTwoStars = 10, timeLimitThreeStars = 5 },
			new LevelPrefs { timeLimitOneStar = 30, timeLimitTwoStars = 20, timeLimitThreeStars = 10 },
			new LevelPrefs { unlocked = true, timeLimitOneStar = 600, timeLimitTwoStars = 600, timeLimitThreeStars = 600 }
		};
		gm.defaultCharacters = DefaultCharacters();
		gm.defaultAchievements = new[] {
			new Achievement { title = "First star", description = "Win a level with a star." },
			new Achievement { title = "Three stars", description = "Win a level with three stars." }
		};

		// Decoration: the slack and wave lines of the title screen.
		var left = Prop("PolePost1", -8, 2).transform;
		var right = Prop("PolePost2", 8, 2).transform;
		var wire = World("PowerLine", 0, 0).AddComponent<LineSlacking>();
		wire.startPoint = left;
		wire.endPoint = right;
		wire.lineLength = 18;
		wire.pointsCount = 9;
		var slack = World("SlackRope", 0, -3).AddComponent<RopeSlack>();
		// The ends are 12 apart and the line is 14 long, with two waves.
		slack.startPoint = Prop("SlackStart", -6, -3).transform;
		slack.endPoint = Prop("SlackEnd", 6, -3).transform;
		slack.moveSpeed = 2;
		slack.lineLength = 14;
		slack.numWaves = 2;
	}

	// ---- scene 1: loading ----

	static void Loading () {
		MainCamera(0, 0);
		canvas = null;
		// Canvas is reset as in Menu so this scene's UI has a new root. Only the progress bar is
		// placed under it.
		canvas = Ui("Canvas").transform;
		var loader = Manager<LevelLoader>("LevelLoader");
		loader.progressSlider = Ui("ProgressBar").AddComponent<Slider>();
		// The loading scene moves on to scene 4, the long jump level.
		loader.level = 4;
	}

	// ---- the levels ----

	/// <summary>What every level holds: camera, HUD, pause, win and lose panels, controller.</summary>
	static LevelController Level (float spawnX, float spawnY, GameObject fallback) {
		// The rig starts at the spawn point and carries the CameraScroller. The camera hangs under
		// it.
		var rig = World("CameraRig", spawnX, spawnY);
		var scroller = rig.AddComponent<CameraScroller>();
		scroller.scrollLimitX = 0.3f;
		scroller.scrollLimitY = 0.3f;
		scroller.targetTrackingMult = 0.2f;
		scroller.cameraMinZoom = 8;
		scroller.cameraMaxZoom = 14;
		scroller.targetZoomMult = 30;
		scroller.cameraDistance = 10;
		var cam = MainCamera(spawnX, spawnY);
		// Because world position is kept, the camera's local offset in the rig is (0, 0, −10)
		// whatever the spawn point is.
		cam.transform.SetParent(rig.transform, true);
		var shake = cam.gameObject.AddComponent<CameraShake>();
		shake.shakeMaxStrength = 2;
		shake.dampening = 4;

		var ip = Manager<ImpactParticles>("ImpactParticles");
		ip.particlesGeneric = Particles("GenericParticles");
		ip.particlesStone = Particles("StoneParticles");
		ip.particlesWood = Particles("WoodParticles");
		ip.particlesFlesh = Particles("FleshParticles");
		var sounds = Manager<ImpactSoundsManager>("ImpactSoundsManager");
		sounds.lowImpactThreshold = 2;
		sounds.highImpactThreshold = 12;
		// These strings match the names passed to Mat: matFlesh on body parts, matSoil on the
		// ground, and matStone, matWood and matMetal on blocks.
		sounds.softMaterials = new[] { "matFlesh", "matSoil" };
		sounds.hardMaterials = new[] { "matStone", "matWood", "matMetal" };
		sounds.soundBankGeneric = new ImpactSoundsBank { matName = "matGeneric", softHitsLow = Clips("genericSoftLow", 1), softHitsHigh = Clips("genericSoftHigh", 1), hardHitsLow = Clips("genericHardLow", 1), hardHitsHigh = Clips("genericHardHigh", 1) };
		// The stone bank has priority 2 and the flesh bank priority 1. The flesh bank's
		// hardHitsHigh is an empty array, not null.
		sounds.soundBanks = new[] {
			new ImpactSoundsBank { matName = "matStone", priority = 2, softHitsLow = Clips("stoneSoftLow", 1), softHitsHigh = Clips("stoneSoftHigh", 1), hardHitsLow = Clips("stoneHardLow", 1), hardHitsHigh = Clips("stoneHardHigh", 1) },
			new ImpactSoundsBank { matName = "matFlesh", priority = 1, softHitsLow = Clips("fleshSoftLow", 1), softHitsHigh = Clips("fleshSoftHigh", 1), hardHitsLow = Clips("fleshHardLow", 1), hardHitsHigh = new AudioClip[0] }
		};

		canvas = null;
		// Canvas is reset first, as in Menu, so the HUD and every panel below go under this
		// level's own canvas.
		canvas = Ui("Canvas").transform;
		var hud = Ui("HUD").transform;
		var timer = Manager<LevelTimer>("LevelTimer");
		timer.timerText = Label("TimerText", hud);
		var coins = Label("CoinCounter", hud);
		coins.gameObject.AddComponent<AudioSource>().clip = Clip("coinCount", 1);
		coins.gameObject.AddComponent<CurrencyCounter>().rewardText = Label("RewardText", hud);
		var meter = Manager<DistanceMeter>("DistanceMeter");
		meter.multiplier = Vector3.one;
		meter.distanceTexts = new[] { Label("DistanceText", hud) };
		meter.suffix = " m";

		Manager<PlayServices>("PlayServices");
		// The controller's object also carries the pause-page MainMenu, TouchGestures and
		// SlowMotion.
		var lc = World("LevelController", 0, 0).AddComponent<LevelController>();
		// The level's MainMenu only holds the pause pages, the pause page and its settings page beside
		// it (LevelController hides both on resume); it does not listen for Escape, which pauses here.
		var menu = lc.gameObject.AddComponent<MainMenu>();
		menu.enabled = false;
		lc.gameObject.AddComponent<TouchGestures>();
		var slow = lc.gameObject.AddComponent<SlowMotion>();
		slow.slowMoLength = 1;
		slow.returnSpeed = 2;
		lc.spawnPoint = Prop("SpawnPoint", spawnX, spawnY).transform;
		lc.playerPrototypeFallback = fallback;
		lc.cam = scroller;
		lc.winAudioZeroStar = Clip("win0", 1);
		lc.winAudioOneStar = Clip("win1", 1);
		lc.winAudioTwoStar = Clip("win2", 1);
		lc.winAudioThreeStar = Clip("win3", 1);
		lc.loseAudio = Clip("lose", 1);
		lc.instructionText = Label("InstructionText", hud);
		// Both the HUD's pause button and the pause menu's ResumeButton call the same lc.Pause.
		lc.pauseButton = Btn("PauseButton", lc.Pause, hud).gameObject;

		var pause = Ui("PauseMenu").transform;
		lc.pauseMenu = pause.gameObject;
		Btn("ResumeButton", lc.Pause, pause);
		Btn("PauseRestartButton", lc.Restart, pause);
		Btn("PauseMenuButton", lc.BackToMenu, pause);
		Btn("PauseQuitButton", lc.Quit, pause);
		Btn("LeaderboardButton", lc.ShowCharacterLeaderboard, pause);
		// The settings page is created hidden under the canvas, beside PauseMenu rather than
		// inside it.
		var settings = Ui("PauseSettings", null, false).transform;
		// Index 0 selects the only entry of subMenus, set two lines below.
		Btn("PauseSettingsButton", () => menu.OpenMenu(0), pause);
		Btn("PauseSettingsBackButton", menu.ShowMainMenu, settings);
		menu.mainMenu = pause.gameObject;
		menu.subMenus = new[] { settings.gameObject };

		var win = Ui("WinPanel").transform;
		// The whole WinPanel is the single win label.
		lc.winLabels = new[] { win.gameObject };
		lc.starIcons = new[] { Picture("Star1", win).gameObject, Picture("Star2", win).gameObject, Picture("Star3", win).gameObject };
		lc.starGlow = Picture("StarGlow", win).gameObject;
		lc.recordLabel = Label("RecordLabel", win, "New record!").gameObject;
		lc.achievementText = Label("AchievementText", win);
		lc.nextLevelButtons = new[] { Btn("NextLevelButton", lc.NextLevel, win).gameObject };
		Btn("WinMenuButton", lc.BackToMenu, win);
		Btn("WinRestartButton", lc.Restart, win);
		var lose = Ui("LosePanel").transform;
		lc.loseLabel = lose.gameObject;
		lc.loseText = Label("LoseText", lose);
		Btn("LoseRestartButton", lc.Restart, lose);
		// The controller is returned so each level builder can set its own fields. Builders also
		// find HUD, WinPanel and PauseMenu under canvas by these names.
		return lc;
	}

	// ---- scene 2: the timed rope level with its hazards, coins and helpers ----

	static void RopeLevel () {
		// The fallback is a plain Character with a torso mass of 1, not a Jumper, so it has no
		// PlayerPowers. A detached LongJump is added to its torso.
		var fallback = Character("RopeRunner", 1);
		var runner = fallback.transform.Find("Torso").gameObject.AddComponent<LongJump>();
		runner.detached = true;
		runner.body = runner.GetComponent<Rigidbody2D>();
		runner.leaderBoardId = "LEADERBOARD_ROPE";
		// The fallback goes to Level through Engine.Prefab, and the spawn point is the origin.
		var lc = Level(0, 0, Engine.Prefab(fallback));
		lc.forceCharacter = true;
		lc.unlockCharacter = 1;
		lc.characterUnlockLimit = 3;
		// The anchor is at y = 6, just below the ceiling, which is 1 thick at y = 7 and so spans
		// 6.5 to 7.5.
		lc.initialAttachPoint = World("LevelAnchor", 0, 6).transform;
		Manager<CollectiblesManager>("CollectiblesManager");

		// The ceiling is 30 wide, centred at x = 6, so it spans x = −9 to 21.
		Block("Ceiling", 6, 7, 30, 1, 8, "matStone");
		Goal(12, -6);
		// The death zone is a layer-0 block 400 wide at y = −40, spanning x = −200 to 200.
		Block("DeathZone", 0, -40, 400, 2, 0).gameObject.AddComponent<DeathController>();
		// The three coins are worth 1, 2 and 4.
		Coin("Coin1", 6, -4.5f, 1);
		Coin("Coin2", 9, -6, 2);
		Coin("Coin3", -3, 3, 4);
		var gem = Block("Gem", 3, -8, 1, 1, 0);
		gem.isTrigger = true;
		gem.gameObject.AddComponent<AudioSource>().clip = Clip("gem");
		gem.gameObject.AddComponent<Collectible>();

		// The saw ignores gravity. Its MovingObject only spins, about the z axis at a speed of
		// 180, because movement is turned off.
		var saw = Block("Saw", -9, -3, 1.5f, 1.5f, 9, "matMetal").gameObject;
		saw.AddComponent<Rigidbody2D>().gravityScale = 0;
		saw.AddComponent<HazardCutter>();
		saw.AddComponent<AudioSource>().clip = Clip("sawCut");
		var spin = saw.AddComponent<MovingObject>();
		spin.moveEnabled = false;
		spin.spinVector = Vector3.forward;
		spin.spinSpeed = 180;

		var barrel = Block("Barrel", -5, -10, 1.5f, 2, 0, "matWood").gameObject;
		var boom = barrel.AddComponent<ExplosiveObject>();
		boom.explosionForce = 800;
		boom.explosionRadius = 6;
		boom.minCollisionForce = 5;
		boom.explosionSounds = Clips("boom", 2);
		boom.explosionParts = Particles("ExplosionParts");
		barrel.AddComponent<AudioSource>();

		var ledge = Block("CollapsingLedge", -6, 5, 3, 0.5f, 8, "matWood").gameObject;
		var collapse = ledge.AddComponent<CollapsingObject>();
		collapse.delay = 1;
		collapse.hitSprite = Art("CrackedLedge");
		collapse.detachSounds = Clips("crack", 2);
		collapse.detachParticles = new[] { Particles("DustParticles") };
		ledge.AddComponent<AudioSource>();

		var spike = Block("Spike", 20, -12, 1, 3, 8, "matMetal").gameObject;
		var hs = spike.AddComponent<HazardSpike>();
		hs.dampForce = 1;
		hs.minVelocity = 2;
		hs.maxSlideDistance = 1;
		// The shaft collider is the spike's own BoxCollider2D, made by Block.
		hs.shaftCollider = spike.GetComponent<Collider2D>();
		hs.fleshHits = Clips("spikeFlesh", 2);
		hs.fleshParticle = Particles("SpikeFleshParticles");

		var zone = Block("GravityZone", 30, 0, 8, 8, 0).gameObject;
		// The zone is a trigger, so bodies pass through it, and GravityController is given an
		// upward force of 15.
		zone.GetComponent<Collider2D>().isTrigger = true;
		var pull = zone.AddComponent<GravityController>();
		pull.gravityForce = new Vector3(0, 15, 0);
		var platform = Block("MovingPlatform", -20, 0, 4, 0.5f, 8, "matStone").gameObject;
		var mover = platform.AddComponent<MovingObject>();
		// The platform moves up at 2. Both wrapDistance and wrapStart are 6.
		mover.moveVector = new Vector3(0, 2, 0);
		mover.spinEnabled = false;
		mover.wrapAround = true;
		mover.wrapDistance = 6;
		mover.wrapStart = 6;

		var minimap = World("MinimapCamera", 0, 0);
		minimap.AddComponent<Camera>().orthographicSize = 30;
		minimap.AddComponent<Minimap>().cameraDistance = 20;
		var posts = new[] { Prop("FencePost1", -4, -8).transform, Prop("FencePost2", 0, -7).transform, Prop("FencePost3", 4, -8).transform };
		// The fence line runs through the three posts, at x = −4, 0 and 4.
		World("Fence", 0, -8).AddComponent<LineThroughPoints>().linePoints = posts;
	}

	static void Goal (float x, float y) {
		// The goal is a 3 × 3 trigger on layer 0, and its LevelGoal starts enabled.
		var goal = Block("Goal", x, y, 3, 3, 0);
		goal.isTrigger = true;
		goal.gameObject.AddComponent<LevelGoal>().isEnabled = true;
	}

	static void Coin (string name, float x, float y, int amount) {
		// A coin is a 1 × 1 trigger on layer 0 with its own half-second clip and an amount.
		var coin = Block(name, x, y, 1, 1, 0);
		coin.isTrigger = true;
		coin.gameObject.AddComponent<AudioSource>().clip = Clip("coin", 0.5f);
		coin.gameObject.AddComponent<CoinCollectible>().coinAmount = amount;
	}

	// ---- scene 3: the tutorial level ----

	static void TutorialLevel () {
		// As in RopeLevel, this is a plain Character with a torso mass of 1 and a detached
		// LongJump on its torso.
		var fallback = Character("Trainee", 1);
		var trainee = fallback.transform.Find("Torso").gameObject.AddComponent<LongJump>();
		trainee.detached = true;
		trainee.body = trainee.GetComponent<Rigidbody2D>();
		// The Trainee's rope draws it toward the hook for a second once it holds.
		var pc = trainee.GetComponent<PlayerController>();
		pc.automaticPullForce = 3;
		pc.automaticPullTime = 1;
		var lc = Level(0, 0, Engine.Prefab(fallback));
		lc.forceCharacter = true;
		lc.initialAttachPoint = World("LevelAnchor", 0, 6).transform;
		Block("Ceiling", 6, 7, 30, 1, 8, "matStone");
		// This trigger is the singleCollider of the second tutorial step.
		var target = Block("TapTarget", 10, 2, 2, 2, 0);
		target.isTrigger = true;
		Goal(12, -6);
		Block("DeathZone", 0, -40, 400, 2, 0).gameObject.AddComponent<DeathController>();
		var tour = Manager<CameraTour>("CameraTour");
		tour.points = new[] {
			new TourPoint { point = World("TourStart", 12, -6).transform, zoomFactor = 10, cameraSpeed = 20, dir = new Vector3(0, 2, 0) },
			new TourPoint { point = World("TourEnd", 0, 0).transform, zoomFactor = 8, cameraSpeed = 20, dir = new Vector3(-2, 0, 0) }
		};
		var tut = Manager<Tutorial>("Tutorial");
		// The steps are: pause the game with the player disabled and shoot the rope; then wait for
		// the target collider; then detach the rope.
		tut.points = new[] {
			new TutorialPoint { delay = 0.5f, playerDisabled = true, pauseGame = true, shootRope = true, tutorialObjects = new[] { Label("TutorialHint1", null, "Tap the ceiling to shoot your rope").gameObject } },
			new TutorialPoint { delay = 1, tutorialObjects = new[] { Label("TutorialHint2", null, "Tap the glowing block").gameObject }, singleCollider = target },
			new TutorialPoint { delay = 0.02f, detachRope = true, tutorialObjects = new[] { Label("TutorialHint3", null, "Tap to let go and reach the goal").gameObject } }
		};
		// This relies on the names Level gave the objects. If PauseMenu or ResumeButton is
		// renamed, Transform.Find returns null and GetComponent throws a NullReferenceException.
		// Resume is added beside the lc.Pause listener already on the button.
		canvas.Find("PauseMenu/ResumeButton").GetComponent<Button>().onClick.AddListener(tut.Resume);
		lc.lastLevel = false;
	}

	// ---- scene 4: the long jump level ----

	static void LongJumpLevel () {
		// Sgame's callbacks are wired in its Awake, before LevelController's Awake starts the game.
		Manager<SgameConsole>("SgameConsole");
		Manager<SgameIntegration>("SgameIntegration");
		// This builds a new set of prototypes, separate from the menu's. The unlocker below uses
		// it too.
		var list = Characters();
		// The spawn is at (0, 12), and the fallback prototype is the first one, Rookie.
		var lc = Level(0, 12, list.playerPrototypes[0]);
		lc.longJumpMode = true;
		lc.startAttached = true;
		lc.lastLevel = true;
		// The anchor is at (0, 20), 8 units above the spawn.
		lc.initialAttachPoint = Prop("RopeAnchor", 0, 20).transform;
		// The ground is 5000 wide and centred at x = 2400, so it spans x = −100 to 4900. Its top
		// face is at y = 0.
		Block("Ground", 2400, -1, 5000, 2, 8, "matSoil");
		var hud = canvas.Find("HUD");

		var pm = Manager<PlayerPowersManager>("PowersManager");
		pm.jetpackAudio = pm.gameObject.AddComponent<AudioSource>();
		// This button is a HoldableButton made with Ui rather than Btn, so its listener is added
		// directly.
		pm.jetpackButton = Ui("JetpackButton", hud).AddComponent<HoldableButton>();
		pm.jetpackButton.onClick.AddListener(pm.EnableJetpack);
		pm.jetpackButton.gameObject.AddComponent<PointerListener>();
		pm.parachuteButton = Btn("ParachuteButton", pm.EnableParachute, hud);
		pm.airbagButton = Btn("AirbagButton", pm.EnableAirbag, hud);
		pm.jetpackFuelText = Label("FuelText", hud);
		pm.jetpackMeter = Picture("JetpackMeter", hud);
		pm.parachuteMeter = Picture("ParachuteMeter", hud);
		pm.airbagMeter = Picture("AirbagMeter", hud);
		pm.lowFuelIndicator = Picture("LowFuelWarning", hud).gameObject;
		var flash = pm.lowFuelIndicator.AddComponent<FlashingImage>();
		flash.showTime = 0.3f;
		flash.pauseTime = 0.2f;
		// Shown at the launch (PlayerPowersManager.ShowControls), not before.
		foreach (GameObject power in new[] { pm.jetpackButton.gameObject, pm.parachuteButton.gameObject, pm.airbagButton.gameObject, pm.lowFuelIndicator })
			power.SetActive(false);
		pm.outOfFuelSound = Clip("outOfFuel");
		pm.jetpackSound = Clip("jetpack", 1);
		pm.parachuteEnableSound = Clip("parachuteOpen");
		pm.parachuteDisableSound = Clip("parachuteClose");
		pm.airbagEnableSound = Clip("airbagOn");
		pm.airbagDisableSound = Clip("airbagOff");

		var win = canvas.Find("WinPanel");
		var ads = Manager<AdsManager>("AdsManager");
		ads.gameObject.AddComponent<AudioSource>().clip = Clip("coins");
		// Set to 100, the full percentage.
		ads.RewardedAdsPercentage = 100;
		ads.rewardedAdButton = Btn("RewardedAdButton", ads.ShowRewardedAd, win).gameObject;
		ads.rewardLabel = Label("RewardLabel", win, "Reward collected!").gameObject;
		ads.failWindow = Label("AdFailedWindow", win, "The video could not be shown.").gameObject;
		Btn("PlainAdButton", ads.ShowAd, win);

		var unlocker = Manager<PlayerUnlocker>("PlayerUnlocker");
		unlocker.characterList = list;
		unlocker.gameObject.AddComponent<AudioSource>().clip = Clip("unlock");
		var unlockMenu = Ui("UnlockMenu", win).transform;
		unlocker.unlockMenu = unlockMenu.gameObject;
		unlocker.unlockButton = Btn("UnlockButton", unlocker.DirectUnlock, unlockMenu).gameObject;
		// The same UnlockAdButton object is set on both the unlocker and this scene's AdsManager.
		unlocker.adButton = ads.discountAdButton = Btn("UnlockAdButton", ads.ShowDiscountAd, unlockMenu).gameObject;
		unlocker.characterName = Label("UnlockCharacterName", unlockMenu);
		unlocker.unlockText = Label("UnlockPriceText", unlockMenu);
		unlocker.discountText = Label("UnlockDiscountText", unlockMenu);
		unlocker.priceText = Label("NextCharacterPrice", win);
		unlocker.unlockableCharacterIcon = Picture("NextCharacterIcon", win);
		unlocker.buyableCharacterIcon = Picture("UnlockCharacterIcon", unlockMenu);
		unlocker.lockIcon = Picture("NextCharacterLock", win).gameObject;
		// This is the same GameObject as unlockableCharacterIcon.
		unlocker.nextCharacterIcon = unlocker.unlockableCharacterIcon.gameObject;

		Manager<SpinAchievement>("SpinAchievement");
		Manager<GlideAchievement>("GlideAchievement");
		Manager<BounceAchievement>("BounceAchievement");
		var flag = Prop("RecordFlag", 0, 0);
		flag.AddComponent<RecordFlag>();

		var tour = Manager<CameraTour>("CameraTour");
		tour.points = new[] {
			new TourPoint { point = World("TourStart", 60, 5).transform, zoomFactor = 14, cameraSpeed = 40, dir = new Vector3(0, 5, 0) },
			new TourPoint { point = World("TourMiddle", 30, 10).transform, zoomFactor = 10, cameraSpeed = 40, dir = new Vector3(-5, 0, 0) },
			new TourPoint { point = World("TourEnd", 0, 12).transform, zoomFactor = 8, cameraSpeed = 30, dir = new Vector3(-5, 0, 0) }
		};

		// The pad sits on the ground: centred at y = 0.25 and 0.5 high, it spans 0 to 0.5. The
		// instance built here stays in the scene, and Engine.Prefab's result of it becomes the
		// generator's prototype.
		var bouncer = Block("BouncePad", 0, 0.25f, 3, 0.5f, 0, "matSoil").gameObject;
		bouncer.AddComponent<BounceTrigger>();
		bouncer.AddComponent<ScrollingDestroyer>().destroyDistance = 40;
		var generator = Manager<LevelGenerator>("LevelGenerator");
		// The interval and firstPos are both 40, and buffer is 60.
		generator.interval = 40;
		generator.buffer = 60;
		generator.firstPos = 40;
		generator.prototypes = new[] { Engine.Prefab(bouncer) };

		var backdrop = Prop("Backdrop", 0, 10);
		// The backdrop follows with a maximum distance of 5.
		backdrop.AddComponent<Follower>().maxDistance = 5;
		Prop("Mountains", 0, 8).AddComponent<ParallaxBackground>().scrollSpeed = 0.5f;
		// The clouds scroll only along x, at 0.1.
		Prop("Clouds", 0, 25).AddComponent<TextureScroller>().scrollSpeed = new Vector2(0.1f, 0);
	}
}
