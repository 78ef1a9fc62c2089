/*
 * Times the current run, counting only while LevelController reports the timer started, not
 * paused, and in the play or tutorial state. It shows the time with two decimals. The static total
 * is reset on Start and read by LevelController.Win for star grading.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTimer : MonoBehaviour {

	public static float elapsedTime;
	public float elapsedMinutes;
	public float elapsedSeconds;

	public Text timerText;

	LevelController lc;

	// Use this for initialization
	void Start () {
		lc = FindObjectOfType<LevelController>();
		elapsedTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(lc.paused == false && LevelController.timerStarted)
		{
			if(LevelController.gameState == LevelController.GameState.play || LevelController.gameState == LevelController.GameState.tutorial)
			{
				// This uses scaled time, so slow motion slows the clock as well.
				elapsedTime += Time.deltaTime;
				timerText.text = elapsedTime.ToString("F2");
			}
		}
	}
}
