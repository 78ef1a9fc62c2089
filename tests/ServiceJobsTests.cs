/*
 * Drives the game with scripted input to check ads, character unlocks, service logging and visual
 * helpers. ToLongJump starts the menu fresh, runs the given menu commands and enters the long jump
 * level. Jump launches and calls Land, which waits for the win state, and Restart replays the
 * level from the win screen. Console swaps standard output for a buffer, so log checks see only
 * what was written after the swap. Coins, the ad result and unlocks are static and carry across
 * restarts within a test, so each step reads the balance anew.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sgame;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServiceJobsTests {

	/// <summary>The console lines the game writes from now on.</summary>
	static StringWriter Console () {
		var log = new StringWriter();
		System.Console.SetOut(log);
		return log;
	}

	/// <summary>In the long jump level: waits for the upswing, taps to launch and flies to the first contact.</summary>
	static void Jump (params string[] inFlight) {
		Play.Do("wait 60", "tap 640 360");
		Play.Do(inFlight);
		Land();
	}

	static void Land () {
		// Steps one frame at a time, stopping early on a win but never after more than 600 frames,
		// then runs two more frames.
		for (int i = 0; i < 600 && LevelController.gameState != LevelController.GameState.win; i++) Play.Do("wait 1");
		Play.Do("wait 2");
	}

	/// <summary>From the menu (after its own commands) into the long jump level, the camera tour skipped by a tap.</summary>
	static void ToLongJump (params string[] menu) {
		Play.Start(0);
		Play.Do(menu);
		// After ten frames of the camera tour, a tap at the centre skips the rest of it.
		Play.Do("wait 2", "click Level3/Button", "wait 10", "tap 640 360");
	}

	static void Restart () {
		Play.Do("click WinRestartButton", "wait 2");
	}

	[Fact]
	public void Job15_AdsAndUnlocksInALevel () {
		ToLongJump("click AddCoinsButton", "click AddCoinsButton");
		Jump();
		var log = Console();
		int coins = InGameStore.currencyAmount;
		// This is the balance after two AddCoins clicks and one jump, and the later checks count
		// from it.
		Assert.Equal(1804, coins);
		Play.Do("click PlainAdButton");
		Assert.Contains("Ad: plain ad, nothing shown", log.ToString());
		Play.Do("click RewardedAdButton");
		// The rewarded ad pays 16 coins, so 1804 becomes 1820.
		Assert.Equal(coins + 16, InGameStore.currencyAmount);
		Assert.True(Play.Shown("RewardLabel"));
		Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("YOUR_ACHIEVEMENT_ID_REWARD").IsUnlocked);
		Assert.Equal("Glider", Play.Text("UnlockCharacterName"));
		Assert.Equal("Unlock for 1000 coins", Play.Text("UnlockPriceText"));
		// The full 1000 price is affordable, so the discounted ad offer is hidden.
		Assert.False(Play.Shown("UnlockAdButton"));
		Play.Do("click UnlockButton");
		// Buying at full price leaves 1820 - 1000 = 820, and the bought character becomes selected
		// and the player prototype.
		Assert.Equal(coins + 16 - 1000, InGameStore.currencyAmount);
		Assert.True(GameManager.characters[1].unlocked);
		Assert.Equal(1, GameManager.selectedPlayer);
		Assert.Equal("Glider", LevelController.playerPrototype.name);
		Assert.Equal("250000", Play.Text("NextCharacterPrice"));
		Restart();
		Assert.NotNull(Play.Obj("Glider(Clone)"));
	}

	[Fact]
	public void AdResults_FinishedPaysOrUnlocks_SkippedNothing_FailedShowsWindow () {
		ToLongJump("click AddCoinsButton");
		Jump();
		int coins = InGameStore.currencyAmount;
		// One AddCoins click plus the jump leaves at least the 800 ad price but less than 1000,
		// which is the range that shows the ad button.
		Assert.True(Play.Shown("UnlockAdButton"));
		// The static result decides the outcome of the next ad and stays set through the restarts
		// below.
		Advertisement.result = ShowResult.Skipped;
		Play.Do("click RewardedAdButton");
		Assert.Equal(coins, InGameStore.currencyAmount);
		Assert.False(Play.Shown("RewardLabel"));
		Assert.False(Play.Shown("AdFailedWindow"));

		Restart();
		Jump();
		coins = InGameStore.currencyAmount;
		Advertisement.result = ShowResult.Failed;
		Play.Do("click UnlockAdButton");
		Assert.True(Play.Shown("AdFailedWindow"));
		Assert.False(GameManager.characters[1].unlocked);
		Assert.Equal(coins, InGameStore.currencyAmount);

		Restart();
		Jump();
		coins = InGameStore.currencyAmount;
		Advertisement.result = ShowResult.Finished;
		Play.Do("click RewardedAdButton");
		Assert.Equal(coins + 16, InGameStore.currencyAmount);
		Assert.True(Play.Shown("RewardLabel"));
		Assert.False(GameManager.characters[1].unlocked);

		Restart();
		Jump();
		coins = InGameStore.currencyAmount;
		// The result is still Finished from above, so the ad unlock goes through and charges the
		// discounted 800.
		Play.Do("click UnlockAdButton");
		Assert.Equal(coins - 800, InGameStore.currencyAmount);
		Assert.True(GameManager.characters[1].unlocked);
		Assert.Equal(1, GameManager.selectedPlayer);
		Assert.Equal("Glider", LevelController.playerPrototype.name);
	}

	[Fact]
	public void PlayerUnlocker_OffersTheRightCharacterAtTheRightPrice () {
		ToLongJump();
		Jump();
		var unlocker = Play.Get<PlayerUnlocker>("PlayerUnlocker");
		// Sets the balance, reruns the check and returns the offered icon's sprite name, or none
		// when the icon is hidden.
		Func<int, string> offer = coins => {
			InGameStore.currencyAmount = coins;
			unlocker.CheckCharacterUnlock();
			return Play.Obj("NextCharacterIcon").activeSelf ? Play.Get<Image>("NextCharacterIcon").sprite.name : "none";
		};
		// At 799 the offer is shown but the menu stays hidden, while 800 (1000 less 20%) is the
		// lowest balance that brings the ad route.
		Assert.Equal("GliderAvatar", offer(799));
		Assert.False(Play.Shown("UnlockMenu"));
		Assert.Equal("1000 coins needed to unlock", Play.Text("UnlockPriceText"));
		Assert.Equal("GliderAvatar", offer(800));
		Assert.True(Play.Shown("UnlockAdButton"));
		Assert.False(Play.Shown("UnlockButton"));
		Assert.Equal("-20% discount! Watch a video to unlock now for 800 coins!", Play.Text("UnlockDiscountText"));
		Assert.Equal("GliderAvatar", offer(1000));
		Assert.True(Play.Shown("UnlockButton"));
		Assert.False(Play.Shown("UnlockAdButton"));
		// Even with Glider still locked, 200000 moves the offer on to Bouncer.
		Assert.Equal("BouncerAvatar", offer(200000));
		Assert.True(Play.Shown("UnlockAdButton"));
		Assert.Equal("RocketeerAvatar", offer(2000000));
		Assert.Equal("Rocketeer", Play.Text("UnlockCharacterName"));

		GameManager.characters[0].unlocked = false;
		GameManager.characters[1].unlocked = true;
		// Rookie is free, so only a debt (coins have no lower bound) leaves the choice to the second rule.
		Assert.Equal("RookieAvatar", offer(0));
		Assert.Equal("BouncerAvatar", offer(-1));
		// Once every character is unlocked, nothing is offered at any balance.
		foreach (PlayerCharacter c in GameManager.characters) c.unlocked = true;
		Assert.Equal("none", offer(5000000));
		Assert.False(Play.Shown("UnlockMenu"));
	}

	[Fact]
	public void Job16_Services () {
		var log = Console();
		Play.Start(0);
		Assert.True(Social.localUser.authenticated);
		Assert.Contains("Facebook: app activated", log.ToString());
		Play.Do("click LeaderboardsButton");
		Assert.Contains("Leaderboard (all): no scores", log.ToString());

		ToLongJump("click AddCoinsButton", "click AddCoinsButton");
		Assert.Contains(" -- SgameFreePlay --", log.ToString());
		// The leaderboard is opened mid-flight between two Cancel keys and is still empty then.
		Jump("key Cancel", "click LeaderboardButton", "key Cancel");
		Assert.Contains("Leaderboard LEADERBOARD_ROOKIE: no scores", log.ToString());
		Play.Do("click RewardedAdButton", "click UnlockButton");
		Assert.Contains("Facebook event: Watched Ad", log.ToString());
		Assert.Contains("Facebook event: Unlocked Character characterName=Glider", log.ToString());

		// A new session sends the game back to the menu, where achievements and leaderboards now
		// report the jump.
		Play.Get<SgameConsole>("SgameConsole").RequireNewSession();
		Play.Do("wait 2", "click AchievementsButton", "click LeaderboardsButton");
		Assert.Equal(0, Engine.sceneIndex);
		Assert.Contains("Achievement ACHIEVEMENT_ID_1: 1 steps", log.ToString());
		Assert.Contains("Achievement YOUR_ACHIEVEMENT_ID_WATCH_AD: unlocked", log.ToString());
		Assert.Contains("Leaderboard LEADERBOARD_ROOKIE: best 3", log.ToString());
		Assert.Contains("Leaderboard LEADERBOARD_ID: best 3", log.ToString());

		Play.Do("click Level3/Button", "wait 10");
		Play.Get<SgameConsole>("SgameConsole").CloseGame();
		Assert.True(Engine.quitRequested);
	}

	static Vector3 Pos (string name) => Play.Obj(name).transform.position;

	static Vector3 Point (string line, int i) => Play.Get<LineRenderer>(line).GetPosition(i);

	[Fact]
	public void Job17_Helpers () {
		Play.Start(0);
		Play.Do("wait 2");
		// The nine points run from (-8,2,0) to (8,2,0), and the middle one sags to 2 - sqrt(17),
		// about -2.12.
		Assert.Equal(new Vector3(-8, 2, 0), Point("PowerLine", 0));
		Assert.Equal(2 - Mathf.Sqrt(17), Point("PowerLine", 4).y, 2);
		Assert.Equal(new Vector3(8, 2, 0), Point("PowerLine", 8));
		Assert.NotEqual(-3, Point("SlackRope", 4).y, 2);
		// Sixty frames of Horizontal input move SlackEnd to x 8, and the rope's point at index 16
		// follows it exactly.
		Play.Do("axis Horizontal 1", "wait 60", "axis Horizontal 0", "wait 1");
		Assert.Equal(8, Pos("SlackEnd").x, 1);
		Assert.Equal(Pos("SlackEnd"), Point("SlackRope", 16));

		Play.Start(2);
		Play.Do("wait 30");
		Assert.Equal(Pos("FencePost2"), Point("Fence", 1));
		// The minimap moves in FixedUpdate, one physics step behind the head.
		Assert.InRange(Vector2.Distance(Pos("Head"), Pos("MinimapCamera")), 0, 0.2f);
		Assert.Equal(-20, Pos("MinimapCamera").z);

		ToLongJump();
		Play.Do("wait 60");
		Vector3 cam = Camera.main.transform.position;
		// Parallax is half the camera's offset, so a camera at y 14 puts the mountains at 8 + 2 *
		// 0.5 = 9.
		Assert.Equal(cam.x * 0.5f, Pos("Mountains").x, 2);
		Assert.Equal(8 + (cam.y - 12) * 0.5f, Pos("Mountains").y, 2);
		// The clouds scroll 0.1 texture units per second of game time.
		Assert.Equal(0.1f * Time.time, Play.Get<Renderer>("Clouds").material.mainTextureOffset.x, 3);
		// The backdrop followed the tour out to x 60 (less its 5) and never moves back.
		Assert.Equal(55, Pos("Backdrop").x, 1);
		Assert.Equal(cam.y, Pos("Backdrop").y, 2);
		var torso = Play.Obj("Torso");
		// The trail's first alpha is speed / 30, so a speed of 15 gives 0.5.
		Assert.Equal(torso.GetComponent<Rigidbody2D>().velocity.magnitude / 30, torso.GetComponent<TrailRenderer>().colorGradient.alphaKeys[0].alpha, 3);

		int fired = 0;
		Play.Do("tap 640 360", "wait 10");
		// The listener is added after the launch tap, so it counts only jetpack presses.
		Play.Get<HoldableButton>("JetpackButton").onClick.AddListener(() => fired++);
		// The press also goes to the button's PointerListener, which shows nothing.
		Play.Do("hold JetpackButton 20");
		Assert.True(fired >= 20);
		// Collects the warning image's enabled state while the warning is shown, so two values
		// mean it flashed.
		var flashes = new HashSet<bool>();
		for (int i = 0; i < 400 && LevelController.gameState != LevelController.GameState.win; i++) {
			if (Play.Shown("LowFuelWarning")) flashes.Add(Play.Get<Image>("LowFuelWarning").enabled);
			Play.Do("wait 1");
		}
		Assert.Equal(2, flashes.Count);
		Land();
		float record = GameManager.recordDistance;
		Assert.True(record > 20);
		Restart();
		// After the restart, the flag marks the best distance along x.
		Assert.Equal(new Vector3(record, 0, 0), Pos("RecordFlag"));
	}
}
