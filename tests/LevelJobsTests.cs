using System.Linq;
using UnityEngine;
using Xunit;

public class LevelJobsTests {

	static LevelController Lc () => Object.FindObjectOfType<LevelController>();
	static Vector2 Torso () => Play.Obj("Torso").transform.position;
	static int Stars () => new[] { "Star1", "Star2", "Star3" }.Count(Play.Shown);

	/// <summary>Level 1 (scene 2) started from the menu, with the saved progress loaded.</summary>
	static void Level1 () {
		Play.Start(0);
		Play.Do("wait 2", "click Level1/Button", "wait 2");
	}

	[Fact]
	public void Job06_Intro () {
		Play.Start(3);
		// Each reload with the pref set plays the tour: it ends by itself, or a tap, Cancel or Restart skips it.
		foreach (string skip in new[] { "wait 60", "tap 640 360", "key Cancel", "key Restart" }) {
			PlayerPrefs.SetInt("cameraTour", 1);
			Play.Do("key Restart", "wait 5");
			Vector3 cam = Camera.main.transform.position;
			Play.Do("wait 5");
			Assert.Equal(LevelController.GameState.intro, LevelController.gameState);
			Assert.Equal(0, Time.timeScale);
			Assert.NotEqual(cam, Camera.main.transform.position);
			Assert.Null(Play.Obj("Torso"));
			Play.Do(skip);
			Assert.Equal(LevelController.GameState.tutorial, LevelController.gameState);
			Assert.NotNull(Play.Obj("Torso"));
		}
		// Step 1 after 0.5 s, time paused; the tap shoots the rope at the ceiling.
		Play.Do("wait 20");
		Assert.False(Play.Shown("TutorialHint1"));
		Play.Do("wait 15");
		// Paused and resumed, the step still holds time and shows; the Resume click is no tap.
		Play.Do("click PauseButton", "click ResumeButton");
		Assert.True(Play.Shown("TutorialHint1"));
		Assert.Equal(0, Time.timeScale);
		Play.Do("tap 1180 630", "wait 17");
		Assert.False(Play.Shown("TutorialHint1"));
		Assert.False(Play.Shown("TutorialHint2"));
		var joint = Play.Get<DistanceJoint2D>("Torso");
		Assert.Equal(6.5f, joint.connectedAnchor.y, 2);
		// The Trainee's rope pulls in for its second, then holds; slack and weightless, the Trainee
		// is drawn toward the hook as far. Step 2 after 1 s, finished only by a tap on TapTarget;
		// step 3 follows at once.
		var trainee = Play.Get<Rigidbody2D>("Torso");
		trainee.gravityScale = 0;
		trainee.velocity = Vector2.zero;
		joint.distance += 2;
		float length = joint.distance, gap = Vector2.Distance(Torso(), joint.connectedAnchor);
		Play.Do("wait 63");
		Assert.InRange(length - joint.distance, 2.8f, 3);
		Assert.InRange(gap - Vector2.Distance(Torso(), joint.connectedAnchor), 2.8f, 3);
		length = joint.distance;
		Play.Do("tap 100 100");
		Assert.Equal(length, joint.distance);
		Assert.True(Play.Shown("TutorialHint2"));
		Play.Do("tap " + Play.At(10, 2));
		Assert.False(Play.Shown("TutorialHint2"));
		Assert.True(Play.Shown("TutorialHint3"));
		Assert.Equal(LevelController.GameState.tutorial, LevelController.gameState);
		// Step 3's tap lets go of the rope and play begins.
		Play.Do("tap 640 360");
		Assert.False(Play.Shown("TutorialHint3"));
		Assert.False(Play.Get<DistanceJoint2D>("Torso").enabled);
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Job07_Rope () {
		Play.Start(2);
		var joint = Play.Get<DistanceJoint2D>("Torso");
		var body = Play.Get<Rigidbody2D>("Torso");
		GameObject hook = Play.Obj("RopeHook(Clone)");
		string up = Play.At(0, 6.5f);
		Play.Do("press " + up);
		Assert.Equal(Torso(), (Vector2)Play.Obj("AimLine(Clone)").transform.position);
		Play.Do("release " + up, "wait 2");
		Assert.False(Play.Shown("AimLine(Clone)"));
		Assert.True(hook.activeSelf);
		Assert.False(joint.enabled);
		Assert.InRange(hook.transform.position.y, 0.5f, 6);
		Play.Do("wait 10");
		Assert.True(joint.enabled);
		Assert.Equal(6.5f, hook.transform.position.y, 2);
		Assert.Equal((Vector2)hook.transform.position, joint.connectedAnchor);
		Assert.Equal(Vector2.Distance(Torso(), joint.connectedAnchor), joint.distance, 1);
		// Swung right, the camera follows and zooms out; then swung back left.
		Play.Do("axis Horizontal 1", "wait 50");
		Assert.True(body.velocity.x > 3);
		Assert.True(Camera.main.transform.position.x > 1);
		Assert.True(Camera.main.orthographicSize > 8.3f);
		Play.Do("axis Horizontal -1", "wait 50", "axis Horizontal 0");
		Assert.True(body.velocity.x < -3);
		float length = joint.distance;
		Play.Do("axis Vertical 1", "wait 30", "axis Vertical 0");
		Assert.InRange(length - joint.distance, 2.3f, 2.7f);
		Play.Do("tap 640 360");
		Assert.False(joint.enabled);
		Assert.False(hook.activeSelf);
		// The barrel is on no rope layer: the hook flies out to 25 and drops.
		Vector2 from = Torso();
		Play.Do("tap " + Play.At(-5, -10), "wait 10");
		Assert.True(hook.activeSelf);
		Assert.InRange(Vector2.Distance(hook.transform.position, from), 5, 24);
		Play.Do("wait 30");
		Assert.False(hook.activeSelf);
		Assert.False(joint.enabled);
		Assert.InRange(Vector2.Distance(hook.transform.position, from), 24, 27.5f);

		// A hook with a body of its own flies by physics and holds as well.
		Play.Start(2);
		Play.Obj("RopeHook(Clone)").AddComponent<Rigidbody2D>();
		Play.Do("tap " + up, "wait 12");
		joint = Play.Get<DistanceJoint2D>("Torso");
		Assert.True(joint.enabled);
		Assert.Equal(6.5f, joint.connectedAnchor.y, 2);
	}

	[Fact]
	public void Job08_WinTimedLevel () {
		Level1();
		Play.Do("tap 1180 630", "wait 120");
		Assert.Equal(LevelController.GameState.win, LevelController.gameState);
		float time = LevelTimer.elapsedTime;
		Assert.InRange(time, 1, 5);
		Assert.Equal(time.ToString("F2"), Play.Text("TimerText"));
		Assert.Equal(3, Stars());
		Assert.Equal("10", Play.Text("RewardText"));
		Assert.True(Play.Shown("RecordLabel"));
		Assert.True(Play.Shown("NextLevelButton"));
		Assert.Equal("Achievement unlocked! Three stars", Play.Text("AchievementText"));
		Assert.Equal(time, PlayerPrefs.GetFloat("recordTime0"));
		Assert.Equal(3, PlayerPrefs.GetInt("starRating0"));
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedLevel1"));
		Assert.Equal(InGameStore.currencyAmount, PlayerPrefs.GetInt("currencyAmount"));
		Play.Do("click WinRestartButton", "wait 2");
		Assert.Equal(2, Engine.sceneIndex);
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);
		Assert.False(Play.Shown("WinPanel"));
		Play.Do("tap 1180 630", "wait 120", "click WinMenuButton", "wait 10");
		Assert.Equal(0, Engine.sceneIndex);
		Assert.True(Play.Obj("Level2").transform.Find("Button").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.Equal(time.ToString("F2"), Play.Obj("Level1").transform.Find("IconParent/RecordText").GetComponent<UnityEngine.UI.Text>().text);
		Play.Do("click Level1/Button", "wait 2", "tap 1180 630", "wait 120", "click NextLevelButton", "wait 10");
		Assert.Equal(3, Engine.sceneIndex);
		Assert.Equal(LevelController.GameState.intro, LevelController.gameState);
	}

	[Fact]
	public void Job09_Losing () {
		Play.Start(2);
		string[] lines = Play.Obj("Torso").GetComponent<PlayerController>().deathText;
		Play.Do("wait 200");
		Assert.Equal(LevelController.GameState.lose, LevelController.gameState);
		Assert.True(Play.Shown("LosePanel"));
		Assert.Contains(Play.Text("LoseText"), lines);
		Assert.False(Play.Shown("PauseButton"));
		Play.Do("click LoseRestartButton", "wait 1");
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);
		Assert.False(Play.Shown("LosePanel"));
		Assert.True(Torso().y > -1);
		// A cutter's work: the head's joint breaks.
		Play.Get<HingeJoint2D>("Head").breakForce = 0;
		Play.Do("wait 2");
		Assert.Equal(LevelController.GameState.lose, LevelController.gameState);
		Assert.Contains(Play.Text("LoseText"), lines);
		Play.Do("key Restart");
		Assert.Equal(LevelController.GameState.play, LevelController.gameState);
		Assert.NotNull(Play.Get<HingeJoint2D>("Head"));
	}

	[Fact]
	public void Job10_PauseAndSlowMotion () {
		Play.Start(2);
		var lc = Lc();
		foreach (string[] toggle in new[] { new[] { "key Cancel", "key Cancel" }, new[] { "click PauseButton", "click ResumeButton" } }) {
			Play.Do(toggle[0]);
			Assert.True(lc.paused);
			Assert.Equal(0, Time.timeScale);
			Assert.True(Play.Shown("PauseMenu"));
			Vector2 at = Torso();
			Play.Do("wait 10");
			Assert.Equal(at, Torso());
			Play.Do(toggle[1]);
			Assert.False(lc.paused);
			Assert.Equal(1, Time.timeScale);
			Assert.False(Play.Shown("PauseMenu"));
		}
		// Settings takes the pause page's place and returns it; resuming from it closes both, the HUD stays.
		Play.Do("click PauseButton", "click PauseSettingsButton");
		Assert.False(Play.Shown("PauseMenu"));
		Play.Do("click PauseSettingsBackButton");
		Assert.True(Play.Shown("PauseMenu"));
		Play.Do("click PauseSettingsButton", "key Cancel");
		Assert.False(Play.Shown("PauseSettings"));
		Assert.True(Play.Shown("TimerText"));
		// Slowed to 0.2 for a second of game time, then eased back; a second Fire2 slows again.
		for (int i = 0; i < 2; i++) {
			Play.Do("key Fire2");
			Assert.Equal(0.2f, Time.timeScale);
			Assert.Equal(0.004f, Time.fixedDeltaTime, 5);
			Play.Do("wait 280");
			Assert.Equal(0.2f, Time.timeScale);
			Play.Do("wait 30");
			Assert.InRange(Time.timeScale, 0.21f, 0.99f);
			Play.Do("wait 60");
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(0.02f, Time.fixedDeltaTime);
		}
	}

	[Fact]
	public void Rule_StarsAndCoinsByTime () {
		Level1();
		// Level 1's limits: one star 20 s, two 10 s, three 5 s, each inclusive.
		float[] times = { 20.01f, 20, 10, 5 };
		int[] coins = { 1, 2, 4, 10 };
		for (int stars = 0; stars < 4; stars++) {
			int before = InGameStore.currencyAmount;
			LevelTimer.elapsedTime = times[stars];
			Lc().Win();
			Assert.Equal(stars, Stars());
			Assert.Equal(stars, GameManager.levelPrefs[0].starRating);
			Assert.Equal(coins[stars], InGameStore.currencyAmount - before);
			Play.Do("key Restart", "wait 1");
		}
	}

	[Fact]
	public void Rule_LevelUnlockByBuildIndex () {
		Level1();
		GameManager.levelPrefs[2].unlocked = false;
		// Scene 2's next level is levelPrefs[1], still locked.
		Assert.False(Play.Obj("NextLevelButton").activeSelf);
		Lc().Win();
		Assert.Equal(new[] { true, true, false }, GameManager.levelPrefs.Select(l => l.unlocked));
		Assert.True(Play.Obj("NextLevelButton").activeSelf);
		Play.Do("key Restart", "wait 1");
		Assert.True(Play.Obj("NextLevelButton").activeSelf);
		// Scene 3's next level is levelPrefs[2], locked.
		Lc().Win();
		Play.Do("click NextLevelButton", "wait 10");
		Assert.Equal(3, Engine.sceneIndex);
		Assert.False(Play.Obj("NextLevelButton").activeSelf);
		// Winning it (after the tour) opens the last level.
		Play.Do("tap 640 360");
		Lc().Win();
		Assert.True(GameManager.levelPrefs[2].unlocked);
		Assert.True(Play.Obj("NextLevelButton").activeSelf);
	}

	[Fact]
	public void Rule_RopeWrapsAndUnwraps () {
		Play.Start(2);
		var joint = Play.Get<DistanceJoint2D>("Torso");
		// Shot at the ceiling just past the ledge's right end; the fall swings the rope onto its corner.
		Play.Do("tap " + Play.At(-5.5f, 6.5f), "wait 16");
		Vector2 hook = Play.Obj("RopeHook(Clone)").transform.position;
		Assert.Equal(hook, joint.connectedAnchor);
		float length = joint.distance;
		Play.Do("wait 6");
		Assert.Equal(new Vector2(-4.5f, 5.25f), joint.connectedAnchor);
		Assert.Equal(Vector2.Distance(Torso(), joint.connectedAnchor), joint.distance, 1);
		Assert.Equal(length - Vector2.Distance(hook, joint.connectedAnchor), joint.distance, 1);
		// Swung back, the rope leaves the corner and runs to the hook again.
		Play.Do("axis Horizontal 1", "wait 60");
		Assert.Equal(hook, joint.connectedAnchor);
		Assert.Equal(length, joint.distance, 1);
		// A round obstacle gives no corner: the rope keeps to the hook.
		Play.Do("axis Horizontal 0");
		var ball = new GameObject("Ball");
		ball.layer = 8;
		ball.transform.position = (Torso() + hook) / 2;
		ball.AddComponent<CircleCollider2D>().radius = 0.5f;
		Play.Do("wait 2");
		Assert.Equal(hook, joint.connectedAnchor);
	}

	[Fact]
	public void Rule_SlowMotionScalesJointLimits () {
		Play.Start(2);
		var head = Play.Get<HingeJoint2D>("Head");
		var rope = Play.Get<DistanceJoint2D>("Torso");
		head.breakTorque = 300;
		// Turned off by a second Fire2, or eased back: the limits are multiplied back.
		foreach (string back in new[] { "key Fire2", "wait 400" }) {
			Play.Do("key Fire2");
			Assert.Equal(250000, head.breakForce, 0);
			Assert.Equal(1500, head.breakTorque, 1);
			Assert.Equal(Mathf.Infinity, rope.breakForce);
			Assert.Equal(Mathf.Infinity, Play.Get<HingeJoint2D>("LeftArm").breakTorque);
			Play.Do(back);
			Assert.Equal(50000, head.breakForce, 0);
			Assert.Equal(300, head.breakTorque, 1);
			Assert.Equal(Mathf.Infinity, rope.breakForce);
		}
	}
}
