/*
 * Animates a text counter toward the store's currency total, or pauses it to show a pending
 * reward. AddCurrencyWithDelay freezes the counter and shows the reward amount. After the delay,
 * measured in unscaled time, it resumes counting and plays the coin sound. The pause flag and
 * reward amount are static, so every counter shares them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(AudioSource))]
public class CurrencyCounter : MonoBehaviour {

	private float shownCurrencyAmount;
	private static int rewardAmount;
	private static bool updateCounter;

	public Text rewardText;

	private float incrementSpeed = 1000;



	void Start () {
		shownCurrencyAmount = InGameStore.currencyAmount;
		updateCounter = true;
		GetComponent<AudioSource>().loop = false;
	}
	
	void Update () {
		if (updateCounter) {
			if (shownCurrencyAmount < InGameStore.currencyAmount) {
				// The shown value moves up to 1000 per second and is clamped so it never passes
				// the total. Example: shown 100, total 150 and deltaTime 0.02 give 120; at
				// deltaTime 0.1 the step of 200 is clamped to 150.
				shownCurrencyAmount = Mathf.Clamp(shownCurrencyAmount + incrementSpeed*Time.deltaTime, shownCurrencyAmount, InGameStore.currencyAmount);
				
			} else if (shownCurrencyAmount > InGameStore.currencyAmount) {
				shownCurrencyAmount = Mathf.Clamp(shownCurrencyAmount - incrementSpeed*Time.deltaTime, InGameStore.currencyAmount, shownCurrencyAmount);
			} else {
				if (GetComponent<AudioSource>().isPlaying) {
					GetComponent<AudioSource>().loop = false;
				}
			}

			GetComponent<Text>().text = shownCurrencyAmount.ToString("F0");
		} else if (!updateCounter) {
			// While paused, the reward text is rewritten every frame and the counter text is left
			// alone.
			rewardText.text = rewardAmount.ToString();
		}

	}



	public void PlayCoinSound () {
		GetComponent<AudioSource>().volume = SoundVolume.sfxVolume;
		GetComponent<AudioSource>().Play();
	}



	public void AddCurrencyWithDelay (float delay, int amount) {
		updateCounter = false;
		rewardAmount = amount;
		StartCoroutine(ShowReward(delay));
		rewardText.gameObject.SetActive(true);
	}



	IEnumerator ShowReward (float delay) {
		yield return new WaitForSecondsRealtime(delay);
		updateCounter = true;
		GetComponent<AudioSource>().volume = SoundVolume.sfxVolume;
		GetComponent<AudioSource>().Play();
	}
}
