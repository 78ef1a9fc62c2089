using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests {

	[Fact]
	public void Job02_Characters () {
		Play.Start(0);
		Play.Do("click AddCoinsButton", "click CharactersButton");
		Assert.Equal(Color.red, Play.Get<Text>("Price4").color);
		Assert.False(Play.Shown("Lock1"));
		Play.Do("click RightButton");
		Assert.Equal("Glider", Play.Text("PlayerName"));
		Assert.Equal("Brings a parachute.", Play.Text("PlayerDescription"));
		Assert.Equal(0.3f, Play.Get<Image>("JetpackRating").fillAmount, 3);
		Assert.Equal(5 / 30f, Play.Get<Image>("FuelRating").fillAmount, 3);
		Assert.Equal(0.4f, Play.Get<Image>("ParachuteRating").fillAmount, 3);
		// One AddCoinsButton click gives 900 coins, since unlocking with the discount costs 800
		// and leaves 100. Glider's full price of 1000 stays out of reach, so only the discount
		// offer shows and neither the buy nor the play button does.
		Assert.False(Play.Shown("AirbagRating"));
		Assert.Equal("1000 coins needed to unlock", Play.Text("UnlockText"));
		Assert.Equal("Watch a video to unlock now for 800 coins!", Play.Text("DiscountText"));
		Assert.False(Play.Shown("BuyButton"));
		Assert.False(Play.Shown("PlayButton"));
		// Viewing a locked character never changes the selection; only unlocking it through the
		// discount selects it.
		Assert.Equal(0, GameManager.selectedPlayer);
		Play.Do("click DiscountButton");
		Assert.Equal(100, InGameStore.currencyAmount);
		Assert.True(GameManager.characters[1].unlocked);
		Assert.Equal(1, GameManager.selectedPlayer);
		Assert.False(Play.Shown("Lock2"));
		Assert.True(Play.Shown("PlayButton"));
		Play.Do("click Character3");
		Assert.Equal(0.3f, Play.Get<Image>("AirbagRating").fillAmount, 3);
		Assert.Equal("250000 coins needed to unlock", Play.Text("UnlockText"));
		Assert.False(Play.Shown("DiscountButton"));
		// Character3 is dearer than anything the 100 remaining coins allow, so the discount button
		// hides and the selection stays on the last unlocked character.
		Assert.Equal(1, GameManager.selectedPlayer);

		Play.Start(0);
		Play.Do("click AddCoinsButton", "click AddCoinsButton", "click CharactersButton", "click Character2");
		Assert.Equal("Unlock for 1000 coins", Play.Text("UnlockText"));
		// Two clicks give 1800 coins, and buying for 1000 leaves 800. Clicking Character1 and then
		// Character2 shows that clicking an unlocked character selects it, and the selection
		// survives leaving the page.
		Play.Do("click BuyButton", "click Character1", "click Character2", "click CharactersBackButton");
		Assert.Equal(800, InGameStore.currencyAmount);
		Assert.True(GameManager.characters[1].unlocked);
		Assert.Equal(1, GameManager.selectedPlayer);
		Assert.Equal("Glider", Play.Text("SelectedCharacterName"));
	}

	[Fact]
	public void Job03_MenuPages () {
		Play.Start(0);
		Play.Do("click CharactersButton");
		Assert.True(Play.Shown("CharacterMenu"));
		Assert.False(Play.Shown("MainPage"));
		// Escape on the main page is expected to open the settings menu, and a second Escape
		// closes it again.
		Play.Do("click CharactersBackButton", "key Escape");
		Assert.True(Play.Shown("SettingsMenu"));
		Assert.False(Play.Shown("CharacterMenu"));
		Play.Do("key Escape");
		Assert.False(Play.Shown("SettingsMenu"));
		Assert.True(Play.Shown("MainPage"));
		Play.Do("click CreditsButton");
		Assert.True(Play.Shown("CreditsPanel"));
		Play.Do("click CloseCreditsButton");
		Assert.False(Play.Shown("CreditsPanel"));

		// The unlocked achievement, the purchase and the selection all exist before the reset, so
		// each later assertion proves the reset cleared it rather than finding a default.
		GameManager.UnlockAchievement(0);
		Play.Do("click AddCoinsButton", "click AddCoinsButton", "click CharactersButton", "click Character2", "click BuyButton",
			"click CharactersBackButton", "click SettingsButton", "click ResetProgressButton");
		Assert.True(Play.Shown("MainPage"));
		Assert.False(GameManager.achievements[0].unlocked);
		Assert.Equal(0, InGameStore.currencyAmount);
		Assert.False(GameManager.characters[1].unlocked);
		Assert.Equal(0, GameManager.selectedPlayer);
		Assert.Equal("Rookie", Play.Text("SelectedCharacterName"));
		Play.Do("click QuitButton");
		Assert.True(Engine.quitRequested);
		// Restarting with the saved prefs kept shows that the reset was written to storage, not
		// only to the static fields.
		Play.Start(0, keepPrefs: true);
		Assert.Equal(0, InGameStore.currencyAmount);
		Assert.False(GameManager.characters[1].unlocked);
	}

	[Fact]
	public void Job04_Sound () {
		Play.Start(0);
		AudioSource music = Play.Get<AudioSource>("BackgroundMusic");
		AudioClip first = music.clip;
		Assert.True(music.isPlaying);
		Assert.Equal(0.8f, music.volume);
		Play.Do("click SettingsButton", "slide SfxSlider 0.01");
		// Slider values as low as 0.01 are expected to read as full silence and switch the icon to
		// its off sprite; the music slider is tested the same way at 0.005.
		Assert.Equal(0f, SoundVolume.sfxVolume);
		Assert.Equal("SfxOff", Play.Get<Image>("SfxIcon").sprite.name);
		Play.Do("slide SfxSlider 0.5", "slide MusicSlider 0.005");
		Assert.Equal(0.5f, SoundVolume.sfxVolume);
		Assert.Equal("SfxOn", Play.Get<Image>("SfxIcon").sprite.name);
		Assert.Equal(0f, music.volume);
		Assert.Equal("MusicOff", Play.Get<Image>("MusicIcon").sprite.name);
		Play.Do("slide MusicSlider 0.3", "click SettingsBackButton");
		Assert.Equal(0.3f, music.volume);
		Assert.Equal("MusicOn", Play.Get<Image>("MusicIcon").sprite.name);
		AudioSource click = Play.Get<AudioSource>("ButtonSound");
		Assert.True(click.isPlaying);
		// The button click sound plays at the sfx volume set on the slider, not at the music
		// volume.
		Assert.Equal(0.5f, click.volume);
		// After 300 seconds the background music is expected to have moved on to another clip,
		// still playing and at the volume chosen in settings.
		Play.Do("wait 300");
		Assert.NotEqual(first, music.clip);
		Assert.True(music.isPlaying);
		Assert.Equal(0.3f, music.volume);
		Play.Do("click QuitButton");
		Play.Start(0, keepPrefs: true);
		Assert.Equal(0.5f, Play.Get<Slider>("SfxSlider").value);
		Assert.Equal(0.3f, Play.Get<Slider>("MusicSlider").value);
		Assert.Equal(0.3f, Play.Get<AudioSource>("BackgroundMusic").volume);
	}

	[Fact]
	public void Job05_StartingALevel () {
		Play.Start(0);
		Play.Do("click AddCoinsButton", "click AddCoinsButton", "click CharactersButton", "click Character2", "click BuyButton",
			"click CharactersBackButton", "click Level3/Button");
		// Level3 passes through scene 1, whose progress bar rises over the first seconds, and
		// reaches scene 4 within the twelve seconds waited.
		Assert.Equal(1, Engine.sceneIndex);
		Assert.Equal("Glider", LevelController.playerPrototype.name);
		Assert.Equal(1, PlayerPrefs.GetInt("selectedPlayer"));
		Assert.Equal(1, PlayerPrefs.GetInt("character1"));
		Assert.Equal(800, PlayerPrefs.GetInt("currencyAmount"));
		Slider bar = Play.Get<Slider>("ProgressBar");
		Play.Do("wait 1");
		float early = bar.value;
		Play.Do("wait 1");
		Assert.True(bar.value > early && bar.value > 0);
		Play.Do("wait 10");
		Assert.Equal(4, Engine.sceneIndex);
		// The chosen character carries into the level: Glider starts with a fuel text of 5 and a
		// parachute object.
		Play.Do("key Cancel", "wait 2");
		Assert.Equal("5", Play.Text("FuelText"));
		Assert.NotNull(Play.Obj("Parachute"));

		Play.Start(0);
		Play.Do("click Level1/Button");
		Assert.Equal(2, Engine.sceneIndex);
		Assert.Equal("Rookie", LevelController.playerPrototype.name);
	}

	/// <summary>A menu start with the given coins saved.</summary>
	static void StartWithCoins (int coins) {
		Play.Start(0);
		PlayerPrefs.SetInt("currencyAmount", coins);
		PlayerPrefs.Save();
		Play.Start(0, keepPrefs: true);
		Play.Do("click CharactersButton");
	}

	[Fact]
	public void PriceTiersAndTexts () {
		StartWithCoins(799);
		Assert.Equal("1000", Play.Text("Price2"));
		Assert.Equal(Color.red, Play.Get<Text>("Price2").color);
		Play.Do("click Character2");
		Assert.False(Play.Shown("DiscountButton"));
		Assert.False(Play.Shown("BuyButton"));

		StartWithCoins(900);
		Assert.Equal(Color.yellow, Play.Get<Text>("Price2").color);
		Play.Do("click Character2");
		Assert.True(Play.Shown("DiscountButton"));
		Assert.Equal(Color.red, Play.Get<Text>("UnlockText").color);

		StartWithCoins(1000);
		Assert.Equal(Color.green, Play.Get<Text>("Price2").color);
		Play.Do("click Character2");
		Assert.True(Play.Shown("BuyButton"));
		Assert.False(Play.Shown("DiscountButton"));

		// 2100000 coins cover 250000, shown as "250k" in green. They fall short of 2500000, shown
		// as "2.5M", but reach its 80 percent discount of 2000000, so that price shows yellow.
		StartWithCoins(2100000);
		Assert.Equal("250k", Play.Text("Price3"));
		Assert.Equal(Color.green, Play.Get<Text>("Price3").color);
		Assert.Equal("2.5M", Play.Text("Price4"));
		Assert.Equal(Color.yellow, Play.Get<Text>("Price4").color);
	}

	[Fact]
	public void SaveAndLoadPlayerPrefs () {
		Play.Start(0);
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedLevel0"));
		Assert.Equal(0, PlayerPrefs.GetInt("unlockedLevel1"));
		Assert.Equal(99.99f, PlayerPrefs.GetFloat("recordTime1"));
		Assert.Equal(0, PlayerPrefs.GetInt("character1"));
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("sfxVolume"));
		Assert.Equal(0, PlayerPrefs.GetInt("currencyAmount"));
		GameManager.levelPrefs[1].unlocked = true;
		GameManager.levelPrefs[1].completed = true;
		GameManager.levelPrefs[1].starRating = 2;
		GameManager.levelPrefs[1].recordTime = 12.5f;
		GameManager.levelPrefs[1].timeLimitOneStar = 99;
		GameManager.characters[3].unlocked = true;
		GameManager.achievements[1].unlocked = true;
		GameManager.selectedPlayer = 3;
		GameManager.recordDistance = 321.5f;
		GameManager.totalDistance = 4321;
		GameManager.totalFlights = 7;
		InGameStore.currencyAmount = 1234;
		SoundVolume.sfxVolume = 0.25f;
		SoundVolume.musicVolume = 0.5f;
		GameManager.SavePlayerPrefs();
		// Written after the save, a stored value of 2 for the level key is expected not to count
		// as unlocked, as the assertion below on levelPrefs[2] checks.
		PlayerPrefs.SetInt("unlockedLevel2", 2);
		PlayerPrefs.Save();

		Play.Start(0, keepPrefs: true);
		LevelPrefs level = GameManager.levelPrefs[1];
		Assert.True(level.unlocked && level.completed);
		Assert.Equal(2, level.starRating);
		Assert.Equal(12.5f, level.recordTime);
		// The one-star time limit is not persisted: 99 was set before saving, but 30 comes back
		// after the restart.
		Assert.Equal(30, level.timeLimitOneStar);
		Assert.False(GameManager.levelPrefs[2].unlocked);
		Assert.True(GameManager.characters[3].unlocked);
		Assert.True(GameManager.achievements[1].unlocked);
		Assert.Equal(3, GameManager.selectedPlayer);
		Assert.Equal(321.5f, GameManager.recordDistance);
		Assert.Equal(4321f, GameManager.totalDistance);
		Assert.Equal(7, GameManager.totalFlights);
		Assert.Equal(1234, InGameStore.currencyAmount);
		Assert.Equal(0.25f, SoundVolume.sfxVolume);
		Assert.Equal(0.5f, SoundVolume.musicVolume);
		Transform icons = Play.Obj("Level2").transform.Find("IconParent");
		// Two stars light the first two star icons only. The record time of 12.5 shows with two
		// decimals as "12.50", and selected player 3 shows as "Rocketeer".
		Assert.True(icons.Find("EnabledStar2").gameObject.activeInHierarchy);
		Assert.False(icons.Find("EnabledStar3").gameObject.activeSelf);
		Assert.Equal("12.50", icons.Find("RecordText").GetComponent<Text>().text);
		Assert.Equal("Rocketeer", Play.Text("SelectedCharacterName"));
	}

	[Fact]
	public void DistanceTexts () {
		var cases = new (float meters, string text)[] {
			(0, "0.00 m"), (999.5f, "999.50 m"), (1000, "1 km 0.00 m"), (2345.678f, "2 km 345.68 m"), (12500, "12 km 500.00 m")
		};
		foreach (var c in cases) {
			Play.Start(0);
			PlayerPrefs.SetFloat("recordDistance", c.meters);
			PlayerPrefs.SetFloat("totalDistance", c.meters);
			PlayerPrefs.Save();
			Play.Start(0, keepPrefs: true);
			Assert.Equal("Current record: " + c.text, Play.Text("RecordText"));
			Assert.Equal("Total distance flown: " + c.text, Play.Text("TotalDistanceText"));
		}
	}
}
