/*
 * Starts the menu with fresh preferences and checks its default texts, the locked second level,
 * the selected character and the music. It then buys coins, quits and restarts with preferences
 * kept, so the balance must survive the restart.
 */
using UnityEngine;
using Xunit;

public class MenuTests {

	[Fact]
	public void Job01_MenuStartUp () {
		Play.Start(0);
		Assert.Equal("Current record: 0.00 m", Play.Text("RecordText"));
		Assert.Equal("Total distance flown: 0.00 m", Play.Text("TotalDistanceText"));
		Assert.Equal("99.99", Play.Obj("Level1").transform.Find("IconParent/RecordText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(Play.Obj("Level2").transform.Find("Button").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.Equal("Rookie", Play.Text("SelectedCharacterName"));
		Assert.True(Play.Get<AudioSource>("BackgroundMusic").isPlaying);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("musicVolume"));
		Play.Do("click AddCoinsButton", "click QuitButton");
		Play.Start(0, keepPrefs: true);
		Play.Do("wait 60");
		Assert.Equal("900", Play.Text("CoinCounter"));
	}
}
