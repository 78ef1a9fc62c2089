/*
 * Runs one level scene from start to finish. Awake resets the shared static state and hides marker
 * sprites, then either starts a camera tour or calls StartPlay straight away. StartPlay spawns the
 * player and wires up the camera, touch input, powers, rope and tutorial. Update maps buttons to
 * pause, restart, slow motion and skipping the tour. Win and Lose end the run: Win grades the time
 * from LevelTimer into stars, pays currency, saves progress and reports leaderboard scores and
 * achievements, while Lose shows a death message. The static gameState and timerStarted are read
 * by LevelGoal and LevelTimer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

[RequireComponent(typeof(AudioSource))]
public class LevelController : MonoBehaviour {

	public bool godMode = false;
	public bool longJumpMode = false;
	public bool paused = false;
	public bool playerAlive = false;
	public bool forceCharacter = false;
	public bool startAttached = false;
	public bool lastLevel = false;

	/// <summary>
	/// Point the rope hooks onto at start when startAttached is set; its sprite is only a marker
	/// and is hidden in Awake.
	/// </summary>
	public Transform initialAttachPoint;


	[HideInInspector]
	public static GameState gameState = GameState.intro;
	[HideInInspector]
	public static int partsSevered;
	[HideInInspector]
	public static GameObject playerPrototype;
	public GameObject playerPrototypeFallback;
	[HideInInspector]
	public static bool timerStarted = false;


	public enum GameState{
		intro, tutorial, play, win, lose
	}


	public Transform spawnPoint;
	/// <summary>
	/// Character id granted by Win once this level's star rating reaches characterUnlockLimit; 0
	/// disables the grant.
	/// </summary>
	public int unlockCharacter;
	public int characterUnlockLimit;

	public Text loseText;
	public GameObject pauseButton;
	public GameObject pauseMenu;
	public GameObject tutorialMenu;
	public Text instructionText;
	public GameObject[] winLabels;
	public GameObject recordLabel;
	public GameObject loseLabel;
	public GameObject[] nextLevelButtons;
	public Text achievementText;
	public GameObject[] starIcons;
	public GameObject starGlow;
	public GameObject[] starPrompts;
	public AudioClip winAudioZeroStar;
	public AudioClip winAudioOneStar;
	public AudioClip winAudioTwoStar;
	public AudioClip winAudioThreeStar;
	public AudioClip loseAudio;

	private PlayerController player;
	private CameraTour cameraTour;
	private Tutorial tut;

	public CameraScroller cam;

	private DistanceMeter distanceMeter;
	/// <summary>
	/// Win pays one of these four amounts, picked by the best star tier the run reached.
	/// </summary>
	private int currencyRewardCompletion = 1;
	private int currencyRewardOneStar = 2;
	private int currencyRewardTwoStar = 4;
	private int currencyRewardThreeStar = 10;
	/// <summary>
	/// Currency per unit of distance in long-jump mode, so 123 units pays round(12.3) = 12.
	/// </summary>
	private float currencyRewardDistance = 0.1f;
	private SgameIntegration sgame;

	void Awake()
	{
		// Time settings carry over between scenes, and Win leaves slow motion on while Pause sets
		// the scale to 0, so both are reset before the level runs.
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = 0.02f;
		partsSevered = 0;
		gameState = GameState.intro;
		if(spawnPoint.GetComponent<SpriteRenderer>() != null) spawnPoint.GetComponent<SpriteRenderer>().enabled = false;
		if(initialAttachPoint && initialAttachPoint.GetComponent<SpriteRenderer>() != null) initialAttachPoint.GetComponent<SpriteRenderer>().enabled = false;

		// PlayerPrefs.GetFloat returns 0 for a key that was never saved.
		SoundVolume.sfxVolume = PlayerPrefs.GetFloat("sfxVolume");
		SoundVolume.musicVolume = PlayerPrefs.GetFloat("musicVolume");
		pauseMenu.SetActive(false);
		foreach(GameObject w in winLabels){w.SetActive(false);}
		if(loseLabel) loseLabel.SetActive(false);
		recordLabel.SetActive(false);
		// Shows or hides the next-level buttons at the start, before any win this run.
		CheckNextLevelUnlock();
		starGlow.SetActive(false);
		foreach(GameObject s in starIcons){s.SetActive(false);}
		if(achievementText) {achievementText.text = string.Empty;achievementText.gameObject.SetActive(false);}

		distanceMeter = FindObjectOfType<DistanceMeter>();
		ParallaxBackground[] pbs = FindObjectsOfType<ParallaxBackground>();
		foreach(ParallaxBackground p in pbs){p.InitParallax();}
		sgame = FindObjectOfType<SgameIntegration>();
		if(sgame){sgame.InitializeDistanceMeter(); sgame.GameStart();}
		cameraTour = FindObjectOfType<CameraTour>();
		// With a camera tour in the scene, the level stays in the intro state while the tour
		// plays; without one, play begins at once.
		if(cameraTour != null)
		{
			cameraTour.StartTour();
			Debug.Log("game paused "+paused);
		}
		else if(cameraTour == null)
		{
			StartPlay();
		}

	}

	public void StartPlay()
	{
		// NextLevel sets this flag to 1 before loading the next scene; starting play clears it
		// again.
		PlayerPrefs.SetInt("cameraTour", 0);
		paused = false;
		playerAlive = true;
		gameState = GameState.play;
		// The selected character is used only when forceCharacter is off and a prototype has been
		// chosen; otherwise the fallback prefab spawns at the spawn point.
		if(!forceCharacter)
		{
			if(playerPrototype != null){
				var playerObj = Instantiate(playerPrototype);
				playerObj.transform.position = spawnPoint.position;
			}else{
				var playerObj = Instantiate(playerPrototypeFallback);
				playerObj.transform.position = spawnPoint.position;
			}
		}else{
			var playerObj = Instantiate(playerPrototypeFallback);
			playerObj.transform.position = spawnPoint.position;
		}

		// Looked up after Instantiate so it finds the player that was just spawned.
		player = FindObjectOfType<PlayerController>();
		TouchGestures tg = FindObjectOfType<TouchGestures>();
		// This must run after the player exists. There is no null check, so the scene needs a
		// TouchGestures.
		tg.InitPlayerController();
		PlayerPowersManager pm = FindObjectOfType<PlayerPowersManager>();

		if(pm != null)
		{
			pm.Init();
		}

		// A break force and torque of 100000 keep the player's joints from snapping under normal
		// impacts.
		if(godMode)
		{
			GameObject playerMaster = GameObject.FindGameObjectWithTag("PlayerMaster");
			Joint2D[] joints = playerMaster.GetComponentsInChildren<Joint2D>();
			foreach(Joint2D j in joints)
			{
				j.breakForce = 100000;
				j.breakTorque = 100000;
			}
		}

		if(!cam)
		{
			cam = FindObjectOfType<CameraScroller>();
		}
		if(cam)
		{
			// The camera follows an object tagged PlayerBody when one exists and falls back to the
			// player root.
			GameObject target = GameObject.FindGameObjectWithTag("PlayerBody");
			if(target != null)
			{
				cam.target = target.transform;
			}
			else
			{
				cam.target = player.transform;
			}
			cam.InitCamera();
		}
		if(startAttached && initialAttachPoint != null)
		{
			// Places the hook at the attach point and attaches the rope. The level timer stays
			// stopped in this mode.
			if(player){
				player.ropeHook.transform.position = initialAttachPoint.position; 
				player.InitRope(player.transform.position, initialAttachPoint.position);
				player.AttachRope(false);
				player.pullTime = 0.0f;
			}
			timerStarted = false;

		}
		// In free starts the timer runs from the first frame of play.
		if(!startAttached){timerStarted = true;}
		tut = FindObjectOfType<Tutorial>();
		// A Tutorial in the scene moves the state from play to tutorial. LevelGoal only reacts in
		// the play state.
		if(tut)
		{
			gameState = GameState.tutorial;
			tut.Init(player);
		}

	}

	// Update is called once per frame
	void Update () {

		// Cancel pauses only in the play state. During the intro it ends the camera tour instead.
		if(Input.GetButtonUp("Cancel"))
		{
			if(gameState == GameState.play)
				Pause();
			else if(gameState == GameState.intro && cameraTour != null)
				cameraTour.StopTour();
		}
		// Restart is ignored while paused. During the intro it skips the tour instead of
		// reloading.
		if(Input.GetButtonUp("Restart"))
		{
			if(gameState == GameState.intro)
			{
				if(cameraTour != null)
					cameraTour.StopTour();
			}
			else if(paused == false)
			{
				Restart();
			}
		}

		if(Input.GetButtonUp("Fire2"))
		{
			// Toggles on exact time scale: at 1.0 slow motion starts, and any other value,
			// including 0 while paused, turns it off.
			if(Time.timeScale == 1.0f) SlowMo(true);
			else SlowMo(false);
		}

		if(Input.GetButtonUp("Fire1") && !paused)
		{
			if(gameState == GameState.lose)
				return;

			if(gameState == GameState.intro && cameraTour != null)
				cameraTour.StopTour();
		}

	}

	/// <summary>
	/// Does nothing unless a SlowMotion component sits on the same object.
	/// </summary>
	public void SlowMo(bool slowMoEnabled)
	{
		if(GetComponent<SlowMotion>())
			GetComponent<SlowMotion>().SlowMo(slowMoEnabled);
	}


	/// <summary>
	/// Toggles pause. In the win and lose states a call to pause changes nothing.
	/// </summary>
	public void Pause()
	{
		if(paused == false)
		{
			// In play or tutorial the power controls are hidden and player input is blocked. The
			// intro only freezes time.
			if(gameState == GameState.play || gameState == GameState.tutorial)
			{
				if(FindObjectOfType<PlayerPowersManager>())
					FindObjectOfType<PlayerPowersManager>().HideControls();

				if(player) player.controlEnabled = false;
				Time.timeScale = 0.0f;
				pauseMenu.SetActive(true);
				if(tutorialMenu) tutorialMenu.SetActive(true);
				paused = true;
			}else if(gameState == GameState.intro)
			{
				Time.timeScale = 0.0f;
				pauseMenu.SetActive(true);
				if(tutorialMenu) tutorialMenu.SetActive(true);
				paused = true;
			}
		}
		else if(paused == true)
		{

			// Resuming expects a LongJump and a MainMenu in the scene. Power controls come back
			// only after the LongJump has detached, and every MainMenu submenu is closed.
			if(FindObjectOfType<LongJump>().detached && FindObjectOfType<PlayerPowersManager>())
			{
				FindObjectOfType<PlayerPowersManager>().ShowControls();
			}

			if(player) player.controlEnabled = true;
			Time.timeScale = 1.0f;
			pauseMenu.SetActive(false);
			foreach(GameObject go in FindObjectOfType<MainMenu>().subMenus){go.SetActive(false);}
			if(tutorialMenu) tutorialMenu.SetActive(false);
			paused = false;
		}
	}

	/// <summary>
	/// Reached from LevelGoal, once per run. The state is set first so the goal and timer stop at
	/// once.
	/// </summary>
	public void Win()
	{
		gameState = GameState.win;
		if(player)player.controlEnabled = false;
		SlowMo(true);
		foreach(GameObject w in winLabels){w.SetActive(true);}
		pauseButton.SetActive(false);
		if(FindObjectOfType<PlayerPowersManager>())
			FindObjectOfType<PlayerPowersManager>().HideControls();

		float thisTime = LevelTimer.elapsedTime;
		// Scenes 0 and 1 come before the first level, so build index 5 maps to level entry 3;
		// lower results clamp to 0.
		int levelIndex = SceneManager.GetActiveScene().buildIndex - 2;
		if(levelIndex < 0) levelIndex = 0;
		int currencyReward = currencyRewardCompletion;
		GetComponent<AudioSource>().clip = winAudioZeroStar;
		// The star tiers are nested, and each tier overwrites the reward and clip of the one
		// before. Example: limits 60/45/30 and a time of 40 give two stars, 4 currency and the
		// two-star clip. The stored rating is only ever raised.
		if(GameManager.levelPrefs[levelIndex] != null && thisTime <= GameManager.levelPrefs[levelIndex].timeLimitOneStar)
		{
			if(starIcons[0] != null) starIcons[0].SetActive(true);
			if(GameManager.levelPrefs[levelIndex].starRating < 1)
			{
				GameManager.levelPrefs[levelIndex].starRating = 1;
				// Only the first one-star and first three-star clears on this level call
				// CheckAchievement.
				CheckAchievement(0);
			}
			currencyReward = currencyRewardOneStar;
			GetComponent<AudioSource>().clip = winAudioOneStar;
			if(thisTime <= GameManager.levelPrefs[levelIndex].timeLimitTwoStars)
			{
				if(starIcons[1] != null) starIcons[1].SetActive(true);
				if(GameManager.levelPrefs[levelIndex].starRating < 2)
				{
					GameManager.levelPrefs[levelIndex].starRating = 2;
				}
				currencyReward = currencyRewardTwoStar;
				GetComponent<AudioSource>().clip = winAudioTwoStar;

				if(thisTime <= GameManager.levelPrefs[levelIndex].timeLimitThreeStars)
				{
					if(starIcons[2] != null) starIcons[2].SetActive(true);
					if(starGlow != null) starGlow.SetActive(true);
					if(GameManager.levelPrefs[levelIndex].starRating < 3)
					{
						GameManager.levelPrefs[levelIndex].starRating = 3;
						CheckAchievement(1);
					}
					currencyReward = currencyRewardThreeStar;
					GetComponent<AudioSource>().clip = winAudioThreeStar;
				}
			}


		}
		// Long-jump mode replaces the star reward with a distance reward, and the ads manager is
		// offered four times that amount.
		if(longJumpMode && distanceMeter != null)
		{
			currencyReward = Mathf.RoundToInt(distanceMeter.distanceTraveled * currencyRewardDistance);
			GetComponent<AudioSource>().clip = winAudioTwoStar;

			if(FindObjectOfType<AdsManager>()) FindObjectOfType<AdsManager>().RewardOpportunity(currencyReward*4);
		}

		if(sgame){
			if(distanceMeter){
				sgame.GameEnd((long)distanceMeter.distanceTraveled);
			}else{
				sgame.GameEnd(0);
			}
		}
		// Receives the current build index, which matches the levelPrefs entry that
		// CheckNextLevelUnlock reads.
		if(!lastLevel)
		GameManager.UnlockLevel(SceneManager.GetActiveScene().buildIndex);

		// This dereferences distanceMeter without a null check, so long-jump levels need a
		// DistanceMeter.
		if(longJumpMode && distanceMeter.distanceTraveled > GameManager.recordDistance)
		{
			GameManager.recordDistance = distanceMeter.distanceTraveled;
			recordLabel.SetActive(true);
			GetComponent<AudioSource>().clip = winAudioThreeStar;
		}
		if(FindObjectOfType<RecordTextDisplay>()){FindObjectOfType<RecordTextDisplay>().UpdateRecord();}

		// Runs again now that the win may have unlocked the next level.
		CheckNextLevelUnlock();
		InGameStore.AddCurrency(1.5f,currencyReward);
		GetComponent<AudioSource>().volume = SoundVolume.sfxVolume;
		GetComponent<AudioSource>().Play();
		if(FindObjectOfType<PlayerUnlocker>()){FindObjectOfType<PlayerUnlocker>().CheckCharacterUnlock();}

		if(!longJumpMode)
		{
			// Best time counts only in timed levels; lower is better.
			if(thisTime < GameManager.levelPrefs[levelIndex].recordTime)
			{
				GameManager.levelPrefs[levelIndex].recordTime = thisTime;
				recordLabel.SetActive(true);
			}
		}
		// The rating is read after the star cascade, so a grant can come from this win or an
		// earlier one.
		if(GameManager.levelPrefs[levelIndex].starRating >= characterUnlockLimit && unlockCharacter != 0)
			GameManager.UnlockCharacter(unlockCharacter);

		PlayerPowers powers = FindObjectOfType<PlayerPowers>();
		if(powers)
		foreach(Rigidbody2D b in powers.bodies)
		{
			if(b.gameObject.GetComponent<ImpactSounds>() != null){
				b.gameObject.GetComponent<ImpactSounds>().isEnabled = true;
			}
		}
		if(distanceMeter) GameManager.totalDistance += distanceMeter.distanceTraveled;
		GameManager.totalFlights ++;
		GameManager.SavePlayerPrefs();
		// Scores are sent as hundredths so two decimals survive the cast to long: 12.345 becomes
		// 1234. The first score reads recordDistance from PlayerPrefs, not from GameManager.
		PlayServices.AddScoreToLeaderboard("LEADERBOARD_ID",(long)(PlayerPrefs.GetFloat("recordDistance")*100));
		if(distanceMeter) PlayServices.AddScoreToLeaderboard(FindObjectOfType<LongJump>().leaderBoardId ,(long)(distanceMeter.distanceTraveled*100));

		PlayServices.IncrementAchievement("ACHIEVEMENT_ID_1",1);
		PlayServices.IncrementAchievement("ACHIEVEMENT_ID_2",1);
		PlayServices.IncrementAchievement("ACHIEVEMENT_ID_3",1);
		PlayServices.IncrementAchievement("ACHIEVEMENT_ID_4",1);
		PlayServices.IncrementAchievement("ACHIEVEMENT_ID_5",1);
		// Incremental achievements are synced to the total distance by sending only the gap
		// between the total and the steps already recorded. Example: total 250.6 with 248 steps
		// sends round(2.6) = 3. A gap of 1 or less is skipped.
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_6").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_6").CurrentSteps > 1.0f)
		{
			int amount = Mathf.RoundToInt(GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_6").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_6",amount);
		}
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_7").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_7").CurrentSteps > 1.0f)
		{
			int amount = Mathf.RoundToInt(GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_7").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_7",amount);
		}
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_8").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_8").CurrentSteps > 1.0f)
		{
			int amount = Mathf.RoundToInt(GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_8").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_8",amount);
		}
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_9").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_9").CurrentSteps > 1.0f)
		{
			int amount = Mathf.RoundToInt(GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_9").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_9",amount);
		}

		// These count thousands of distance. Total 5400 with 3 steps gives 5400 - 3000 = 2400 >
		// 1000, so round(5.4 - 3) = 2 steps are sent.
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_10").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_10").CurrentSteps*1000 > 1000.0f)
		{
			int amount = Mathf.RoundToInt((GameManager.totalDistance/1000.0f) - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_10").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_10",amount);
		}
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_11").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_11").CurrentSteps*1000 > 1000.0f)
		{
			int amount = Mathf.RoundToInt((GameManager.totalDistance/1000.0f) - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_11").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_11",amount);
		}
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_12").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_12").CurrentSteps*1000 > 1000.0f)
		{
			int amount = Mathf.RoundToInt((GameManager.totalDistance/1000.0f) - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_12").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_12",amount);
		}
		// Same scheme in ten-thousands of distance.
		if(!PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_13").IsUnlocked &&
			GameManager.totalDistance - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_13").CurrentSteps*10000 > 10000.0f)
		{
			int amount = Mathf.RoundToInt((GameManager.totalDistance/10000.0f) - PlayGamesPlatform.Instance.GetAchievement("ACHIEVEMENT_ID_13").CurrentSteps);
			PlayServices.IncrementAchievement("ACHIEVEMENT_ID_13",amount);
		}

		// The distance-based one-off achievements below need a DistanceMeter.
		if(!distanceMeter) return;
		if(distanceMeter.distanceTraveled < 0.0f)
		{
			PlayServices.UnlockAchievement("ACHIEVEMENT_ID_14");
		}
		if(distanceMeter.distanceTraveled < -199.0f)
		{
			PlayServices.UnlockAchievement("ACHIEVEMENT_ID_15");
		}
		// Both bounds are exclusive, so exactly 0 or exactly 2 unlock nothing.
		if(distanceMeter.distanceTraveled > 0.0f && distanceMeter.distanceTraveled < 2.0f)
		{
			PlayServices.UnlockAchievement("ACHIEVEMENT_ID_16");
		}

	}

	/// <summary>
	/// Assumes a spawned player. Random.Range with ints excludes the upper bound, so any death
	/// message can be picked.
	/// </summary>
	public void Lose()
	{
		gameState = GameState.lose;
		player.controlEnabled = false;
		int r = Random.Range(0, player.deathText.Length);
		loseText.text = player.deathText[r];
		if(loseLabel) loseLabel.SetActive(true);
		pauseButton.SetActive(false);
		if(FindObjectOfType<PlayerPowersManager>())
			FindObjectOfType<PlayerPowersManager>().HideControls();

		GetComponent<AudioSource>().clip = loseAudio;
		GetComponent<AudioSource>().volume = SoundVolume.sfxVolume;
		GetComponent<AudioSource>().Play();
	}

	void CheckNextLevelUnlock()
	{
		// Win reads entry buildIndex - 2 for the current level; this reads the entry after it, the
		// next level. Past the end of levelPrefs, the buttons keep their state.
		int level = SceneManager.GetActiveScene().buildIndex - 1;
		if(GameManager.levelPrefs != null && level < GameManager.levelPrefs.Length)
		if(GameManager.levelPrefs[level].unlocked)
		{
			foreach(GameObject go in nextLevelButtons){go.SetActive(true);}
		}else{foreach(GameObject go in nextLevelButtons){go.SetActive(false);}}
	}

	void CheckAchievement(int index)
	{
		string s = GameManager.UnlockAchievement(index);
		// The literal string "null" from GameManager.UnlockAchievement means there is nothing to
		// display.
		if(s != "null" && achievementText != null)
		{
			achievementText.text = "Achievement unlocked! " + s;
			achievementText.gameObject.SetActive(true);
		}
	}

	public void Restart()
	{
		// A full reload; Awake resets the static state.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void NextLevel()
	{
		PlayerPrefs.SetInt("cameraTour", 1);
		int nextLevel = SceneManager.GetActiveScene().buildIndex + 1;
		// After the last level play returns to scene 0.
		if(lastLevel)nextLevel = 0;
		
		SceneManager.LoadSceneAsync(nextLevel);
	}

	public void BackToMenu()
	{
		GameManager.SavePlayerPrefs();
		SceneManager.LoadSceneAsync(0);
	}

	public void Quit()
	{
		GameManager.SavePlayerPrefs();
		Application.Quit();
	}

	public void ShowCharacterLeaderboard()
	{
		FindObjectOfType<PlayServices>().ShowLeaderboard(FindObjectOfType<LongJump>().leaderBoardId);
	}

	public void LaunchPlayer()
	{
		LongJump lj = FindObjectOfType<LongJump>();
		if(lj) lj.Launch();
	}

}
