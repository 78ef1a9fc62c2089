using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlightJobsTests : IDisposable {

	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();

	public FlightJobsTests () { Console.SetOut(log); }

	public void Dispose () { Console.SetOut(console); }

	static bool Unlocked (string id) => PlayGamesPlatform.Instance.GetAchievement(id).IsUnlocked;

	static int Steps (string id) => PlayGamesPlatform.Instance.GetAchievement(id).CurrentSteps;

	/// <summary>Lets frames pass until done (at most max frames).</summary>
	static void Until (Func<bool> done, int max = 6000) {
		for (int i = 0; i < max && !done(); i++) Play.Do("wait 1");
	}

	/// <summary>Taps (launching the long jump) delay frames after the swing passes its lowest point going forward.</summary>
	static void Launch (Rigidbody2D torso, int delay) {
		Until(() => torso.velocity.x > 10 && torso.velocity.y > 0);
		Play.Do("wait " + delay, "tap 640 360");
	}

	[Fact]
	public void Job11_LongJump () {
		Play.Start(0);
		GameManager.selectedPlayer = 2;	// the Bouncer: 8 s of fuel, a parachute and an airbag
		Play.Do("click Level3/Button", "wait 10", "tap 10 10", "wait 1600");
		Assert.False(Play.Shown("JetpackButton"));
		Rigidbody2D torso = Play.Get<Rigidbody2D>("Torso");
		PlayerPowers powers = torso.GetComponent<PlayerPowers>();
		Assert.True(Unlocked("ACHIEVEMENT_ID_TEN_SPINS"));
		Assert.InRange(Vector2.Distance(torso.position, new Vector2(0, 20)), 7.9f, 8.1f);
		Launch(torso, 0);
		Assert.True(torso.GetComponent<LongJump>().detached);
		Assert.False(torso.GetComponent<DistanceJoint2D>().enabled);
		Assert.True(torso.velocity.magnitude > torso.GetComponent<LongJump>().maxVelocity);

		Play.Do("hold JetpackButton 60");
		Assert.InRange(powers.jetpackFuel, 6.8f, 7);
		Assert.Equal(powers.jetpackFuel.ToString(), Play.Text("FuelText"));
		Assert.Equal(powers.jetpackFuel / 8, Play.Get<Image>("JetpackMeter").fillAmount, 3);
		Until(() => Play.Shown("LowFuelWarning"));
		Assert.InRange(powers.jetpackFuel, 0.01f, 0.8f);
		Until(() => !Play.Shown("JetpackButton"));
		Assert.False(powers.jetpackEnabled);
		Assert.Equal("outOfFuel", Play.Get<AudioSource>("PowersManager").clip.name);

		Play.Do("click ParachuteButton");
		Transform chute = Play.Obj("Parachute").transform;
		Assert.InRange(chute.localScale.x, 0.01f, 0.99f);
		float vy = torso.velocity.y;
		Play.Do("wait 30");
		Assert.Equal(1, chute.localScale.x);
		Assert.InRange(torso.velocity.y - vy, -1.5f, -0.5f);	// 8 up against 9.81 down for half a second
		Play.Do("wait 600", "click PauseButton", "click ResumeButton");
		Assert.False(Play.Shown("Parachute"));
		Assert.False(Play.Shown("ParachuteButton"));
		Assert.True(Play.Shown("AirbagButton"));
		Until(() => Unlocked("ACHIEVEMENT_ID_LONG_GLIDE"));
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);

		Until(() => LevelController.gameState == LevelController.GameState.win);
		Assert.InRange(torso.position.y, -6, 2);	// at the ground, falling fast
		float d = Play.Get<DistanceMeter>("DistanceMeter").distanceTraveled;
		Assert.Equal("1 km " + (d - 1000).ToString("F2") + " m", Play.Text("DistanceText"));
		Assert.Equal(Mathf.RoundToInt(d * 0.1f), InGameStore.currencyAmount);
		Assert.True(Play.Shown("RecordLabel"));
		Assert.Equal(d, PlayerPrefs.GetFloat("recordDistance"));
		Assert.Equal(d, PlayerPrefs.GetFloat("totalDistance"));
		Assert.Equal(1, PlayerPrefs.GetInt("totalFlights"));
		Assert.Equal(1, Steps("ACHIEVEMENT_ID_1"));
		Assert.Equal(Mathf.RoundToInt(d), Steps("ACHIEVEMENT_ID_6"));
		Assert.Equal(1, Steps("ACHIEVEMENT_ID_10"));
		Play.Do("wait 60");
		Assert.False(powers.powersAudio.isPlaying);	// no power sound replays after the win
		Assert.Contains("Sgame play: GAME MODE, LEVEL, state 0", log.ToString());
		Assert.Contains("Sgame end: score " + (long)d + ", state " + (long)d, log.ToString());
		Play.Do("click WinMenuButton", "wait 10", "click LeaderboardsButton");
		Assert.Contains("Leaderboard LEADERBOARD_ID: best " + (long)(d * 100), log.ToString());
		Assert.Contains("Leaderboard LEADERBOARD_BOUNCER: best " + (long)(d * 100), log.ToString());

		// Again, with the airbag on at the landing: the flight lands on a bounce pad and goes on.
		Play.Do("click Level3/Button", "wait 10", "tap 10 10", "wait 300");
		Assert.Equal(d, Play.Obj("RecordFlag").transform.position.x);
		torso = Play.Get<Rigidbody2D>("Torso");
		powers = torso.GetComponent<PlayerPowers>();
		Launch(torso, 5);
		Until(() => torso.position.y < 50 && torso.velocity.y < 0);
		Play.Do("click AirbagButton");
		HingeJoint2D neck = Play.Get<HingeJoint2D>("Head");
		Assert.Equal(5100000, neck.breakForce);
		Until(() => torso.position.y < -2);
		Assert.True(Play.Get<BounceAchievement>("BounceAchievement").bounceInProgress);
		Until(() => !powers.airbagEnabled);
		Assert.Equal(50000, neck.breakForce);
		powers.EnableAirbag();
		powers.DisableAirbag();
		Assert.Equal(50000, neck.breakForce);	// a second time, the limits come back as well
		Assert.False(Play.Shown("Airbag"));
		Until(() => Unlocked("YOUR_ACHIEVEMENT_ID_BOUNCE"));
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);
	}

	[Fact]
	public void Job12_Coins () {
		Play.Start(2);
		Play.Do("tap " + Play.At(8, 6.6f), "wait 100");	// the swing runs through Coin1 (1 coin)
		Assert.Equal(1, InGameStore.currencyAmount);	// once, though several parts touched it
		Assert.False(Play.Get<SpriteRenderer>("Coin1").enabled);
		Assert.False(Play.Get<Collider2D>("Coin1").enabled);
		Assert.Equal("1", Play.Text("CoinCounter"));
		Assert.Equal("1", Play.Text("RewardText"));
		Play.Do("tap " + Play.At(-3, 3.9f));	// 0.4 above Coin3 (4 coins); lets go of the rope too
		Assert.Equal(5, InGameStore.currencyAmount);
		Assert.False(Play.Get<SpriteRenderer>("Coin3").enabled);
		Assert.True(Play.Get<AudioSource>("Coin3").isPlaying);
		Play.Do("wait 40");
		Assert.Equal("5", Play.Text("CoinCounter"));
		Assert.Null(Play.Obj("Coin1"));
		Assert.Null(Play.Obj("Coin3"));
		Assert.NotNull(Play.Obj("Coin2"));

		Play.Start(0);
		Play.Do("click AddCoinsButton");
		Assert.Equal("900", Play.Text("RewardText"));
		Play.Do("wait 10");
		Assert.InRange(int.Parse(Play.Text("CoinCounter")), 100, 800);	// 1000 a second
		Play.Do("wait 60");
		Assert.Equal("900", Play.Text("CoinCounter"));
		Assert.Equal(900, InGameStore.currencyAmount);
	}

	[Fact]
	public void Job13_Hazards () {
		// The rope to the moving platform swings through the saw and is cut; the body is not touched.
		Play.Start(2);
		Play.Do("tap " + Play.At(-18, 0.1f), "wait 27");
		Assert.Equal(1, Play.Obj("MovingPlatform").transform.position.y, 1);
		Assert.Equal(90, Vector2.Angle(Vector2.up, Play.Obj("Saw").transform.up), 0);
		Play.Do("wait 30");
		Assert.False(Play.Shown("HookSprite"));
		Assert.True(Play.Get<AudioSource>("Saw").isPlaying);
		Assert.Equal(0, LevelController.partsSevered);
		Play.Do("wait 150");
		Assert.Equal(1, Play.Obj("MovingPlatform").transform.position.y, 1);	// up 2 a second, back by 6 after 6

		// The rope on the collapsing ledge: it cracks, falls after its second, drops the rope and bursts the barrel.
		Play.Start(2);
		Play.Do("tap " + Play.At(-6, 4.8f), "wait 30");
		Rigidbody2D ledge = Play.Get<Rigidbody2D>("CollapsingLedge");
		Assert.Equal("CrackedLedge", ledge.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(RigidbodyType2D.Static, ledge.bodyType);
		Play.Do("wait 45");
		Assert.Equal(RigidbodyType2D.Dynamic, ledge.bodyType);
		Assert.False(Play.Shown("HookSprite"));
		Until(() => !Play.Get<Collider2D>("Barrel").enabled);
		float vy = ledge.velocity.y;
		Play.Do("wait 1");
		Assert.False(Play.Get<SpriteRenderer>("Barrel").enabled);
		Assert.NotNull(Play.Obj("ExplosionParts(Clone)"));
		Assert.True(ledge.velocity.x < -5 && ledge.velocity.y > vy + 5);
		Assert.Null(Play.Get<HingeJoint2D>("Head"));	// the falling player lost its head to the saw

		// The gravity zone pulls what is inside it: the swing rises above where it started.
		Play.Start(2);
		Play.Do("tap " + Play.At(14, 6.6f), "wait 240");
		Assert.True(Play.Get<Rigidbody2D>("Torso").position.y > 2);

		// Everywhere, then towards its point.
		Play.Start(2);
		GravityController zone = Play.Get<GravityController>("GravityZone");
		Rigidbody2D torso = Play.Get<Rigidbody2D>("Torso");
		zone.globalGravity = true;
		Play.Do("wait 30");
		Assert.True(torso.velocity.y > 10 && torso.velocity.x == 0);
		zone.pointGravity = true;
		Play.Do("wait 30");
		Assert.True(torso.velocity.x > 0.2f);

		// Let go where the player falls onto the spike: it holds the body.
		Play.Start(2);
		Play.Do("tap " + Play.At(7, 6.6f), "wait 122", "tap 640 700", "wait 120");
		torso = Play.Get<Rigidbody2D>("Torso");
		Vector2 held = torso.position;
		Play.Do("wait 60");
		Assert.Equal(RigidbodyType2D.Kinematic, torso.bodyType);
		Assert.Equal(held, torso.position);
		Assert.InRange(held.y, -12, -10.5f);

		// Scene 4: bounce pads every 40 ahead of the camera, gone 40 behind it.
		Play.Start(4);
		torso = Play.Get<Rigidbody2D>("Torso");
		Launch(torso, 0);
		Until(() => Camera.main.transform.position.x > 90);
		var pads = Engine.Objects.Where(g => g.name == "BouncePad(Clone)").Select(g => g.transform.position.x);
		Assert.Equal(new float[] { 80, 120 }, pads.OrderBy(p => p));
	}

	[Fact]
	public void Job14_Impacts () {
		// Let go over the barrel: it bursts and throws the player through the wooden ledge into the stone ceiling.
		Play.Start(2);
		Play.Do("tap " + Play.At(-2, 6.6f), "wait 126", "tap 640 700", "wait 100");
		Assert.Equal("stoneSoftHigh1", Play.Get<AudioSource>("Head").clip.name);
		Assert.NotNull(Play.Obj("WoodParticles(Clone)"));
		ParticleSystem stone = Play.Get<ParticleSystem>("StoneParticles(Clone)");
		float t = stone.time;
		Transform cam = Camera.main.transform;
		Assert.True(cam.localPosition.magnitude > 0.5f);
		Play.Do("wait 6");
		Assert.Equal(t + 0.1f, stone.time, 3);	// five physics steps in six frames
		Play.Get<FixedTimeParticleSystem>("StoneParticles(Clone)").Stop();
		t = stone.time;
		Play.Do("wait 6");
		Assert.Equal(t, stone.time);
		Play.Do("wait 60");
		Assert.Equal(Vector3.zero, cam.localPosition);

		// Let go where the swing carries the player through the saw: all five parts come off.
		Play.Start(2);
		Play.Do("tap " + Play.At(-4.5f, 6.6f), "wait 115", "tap 640 700", "wait 120");
		Assert.Equal(5, LevelController.partsSevered);
		Assert.True(Unlocked("ACHIEVEMENT_ID_FIVE_PARTS_SEVERED"));
	}

	[Fact]
	public void LevelsWithoutADistanceMeter () {
		// Level 1 built without its meter: the win is saved.
		Play.Start(0);
		Action build = Engine.scenes[2];
		Engine.scenes[2] = () => { build(); Play.Obj("DistanceMeter").SetActive(false); };
		Play.Do("wait 2", "click Level1/Button", "wait 2", "tap 1180 630", "wait 120");
		Assert.Equal(LevelController.GameState.win, LevelController.gameState);
		Assert.Equal(3, PlayerPrefs.GetInt("starRating0"));
		Assert.Equal(1, PlayerPrefs.GetInt("totalFlights"));

		// The long jump level without it: a glide waits, with no error.
		build = Engine.scenes[4];
		Engine.scenes[4] = () => { build(); Play.Obj("DistanceMeter").SetActive(false); };
		Play.Do("click WinMenuButton", "wait 10", "click Level3/Button", "wait 10", "tap 10 10", "wait 2");
		var glide = Play.Get<GlideAchievement>("GlideAchievement");
		glide.Glide();
		Play.Do("wait 10");
		Assert.True(glide.glideInProgress);
		Assert.DoesNotContain("in GlideAchievement.Update", log.ToString());
	}

	[Fact]
	public void ImpactSoundsManagerChoosesClip () {
		Play.Start(2);
		ImpactSoundsManager sounds = Play.Get<ImpactSoundsManager>("ImpactSoundsManager");
		// Stone's bank (priority 2) over flesh's (1) either way round; the own material decides soft or hard;
		// the high threshold (12) counts as high.
		Assert.Equal("stoneSoftHigh1", sounds.SelectSound("matFlesh", "matStone", 12).name);
		Assert.Equal("stoneSoftLow1", sounds.SelectSound("matFlesh", "matStone", 11.9f).name);
		Assert.Equal("stoneHardHigh1", sounds.SelectSound("matStone", "matFlesh", 20).name);
		// Wood has no bank: flesh's wins over the generic one; its empty hard-high list falls back.
		Assert.Equal("fleshHardLow1", sounds.SelectSound("matWood", "matFlesh", 2).name);
		Assert.Equal("genericHardLow1", sounds.SelectSound("matWood", "matFlesh", 15).name);
		// Neither has a bank: the generic one.
		Assert.Equal("genericSoftHigh1", sounds.SelectSound("matSoil", "matMetal", 12).name);
	}
}
