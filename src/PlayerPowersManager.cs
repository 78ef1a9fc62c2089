/*
 * Links the power buttons, meters and sounds to PlayerPowers. Init must run first: it finds the
 * powers and the level controller, and takes the starting fuel as the meter's maximum. Each frame
 * Update copies the remaining fuel onto the meter and text, warns when fuel is low, disables the
 * jetpack when fuel reaches zero, and hides buttons for powers the player lacks. The parachute and
 * airbag buttons hide themselves once used. ShowControls and HideControls show or hide the whole
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPowersManager : MonoBehaviour {

	public Button jetpackButton;
	public Button parachuteButton;
	public Button airbagButton;
	public Text jetpackFuelText;
	public Image jetpackMeter;
	public Image parachuteMeter;
	public Image airbagMeter;
	public AudioSource jetpackAudio;
	public GameObject lowFuelIndicator;

	public AudioClip outOfFuelSound;
	public AudioClip jetpackSound;
	public AudioClip parachuteEnableSound;
	public AudioClip parachuteDisableSound;
	public AudioClip airbagEnableSound;
	public AudioClip airbagDisableSound;

	private PlayerPowers powers;
	private LevelController lc;
	private float jetpackFuelMax;
	private float jetpackFuelLeft;
	private float lowFuelThreshold = 0.1f;
	/// <summary>
	/// Cleared by DisableJetpack so the out-of-fuel handling runs only once.
	/// </summary>
	private bool jetpackActive = true;


	public void Init () {
		powers = FindObjectOfType<PlayerPowers>();
		lc = FindObjectOfType<LevelController>();
		jetpackFuelMax = powers.jetpackFuel;

		if (lowFuelIndicator) {
			lowFuelIndicator.SetActive(false);
		}
	}



	void Update () {
		if (powers) {
			jetpackFuelLeft = powers.jetpackFuel;

			if (jetpackMeter) {
				// Example: fuel 3 of a maximum of 10 fills 0.3 of the meter.
				jetpackMeter.fillAmount = jetpackFuelLeft/jetpackFuelMax;
			}
			if (jetpackFuelText) {
				jetpackFuelText.text = jetpackFuelLeft.ToString();
			}
			

			// jetpack low fuel warning
			if (jetpackFuelLeft < lowFuelThreshold*jetpackFuelMax && jetpackFuelLeft > 0) {
				
				// The threshold is 10% of the starting fuel. With a maximum of 10, fuel above 0
				// and below 1 plays the warning at a fifth of the sound-effects volume.
				jetpackAudio.volume = SoundVolume.sfxVolume*0.2f;
				jetpackAudio.pitch = Time.timeScale;
				if (!jetpackAudio.isPlaying) {
					jetpackAudio.Play();
				}

				if (lowFuelIndicator) {
					lowFuelIndicator.SetActive(true);
				}
				
			}


			// jetpack out of fuel
			if (jetpackFuelLeft <= 0 && jetpackActive) {
				if (jetpackFuelText) {
					jetpackFuelText.text = "0";
				}
				// DisableJetpack clears jetpackActive, so this runs only on the first frame the
				// fuel is at zero.
				DisableJetpack();
			}



			// don't show button if not available
			if (!powers.jetpack) {
				// A missing jetpack, airbag or parachute object means that power is unavailable,
				// so its button is hidden every frame.
				if (jetpackButton) {
					jetpackButton.gameObject.SetActive(false);
				}
			}
			if (!powers.airbag) {
				if (airbagButton) {
					airbagButton.gameObject.SetActive(false);
				}
			}
			if (!powers.parachute) {
				if (parachuteButton) {
					parachuteButton.gameObject.SetActive(false);
				}
			}


			if (LevelController.gameState != LevelController.GameState.play) {
				// Outside play, this jetpack audio source is muted every frame.
				jetpackAudio.volume = 0;
			}


		}
	}



	public void EnableJetpack() {

		// PlayerPowers.FixedUpdate applies the thrust while this flag is set and fuel remains.
		powers.jetpackEnabled = true;

		if (lc.instructionText) {
			lc.instructionText.gameObject.SetActive(false);
		}
		if (jetpackFuelText) {
			jetpackFuelText.enabled = true;
		}

		if (jetpackButton) {
			jetpackButton.interactable = true;
			jetpackButton.gameObject.SetActive(true);
		}
	}



	public void DisableJetpack() {
		powers.jetpackEnabled = false;

		if (jetpackButton) {
			jetpackButton.interactable = false;
			jetpackButton.gameObject.SetActive(false);
		}

		// out of fuel sound
		if (jetpackAudio) {
			// The source switches to a one-shot out-of-fuel clip at 30% of the sound-effects
			// volume.
			jetpackAudio.clip = outOfFuelSound;
			jetpackAudio.volume = SoundVolume.sfxVolume*0.3f;
			jetpackAudio.pitch = Time.timeScale;
			jetpackAudio.loop = false;
			jetpackAudio.Play();
		}

		jetpackActive = false;
	}


	
	public void EnableParachute() {
		

		powers.EnableParachute();

		if (parachuteButton) {
			// The button hides after use; ShowControls brings it back only once the parachute is
			// off again and still has time left.
			parachuteButton.gameObject.SetActive(false);
		}
	}


	
	public void EnableAirbag() {
		powers.EnableAirbag();

		if (airbagButton) {
			airbagButton.gameObject.SetActive(false);
		}
	}



	public void ShowControls() {
		// A button comes back only when its power exists and still has fuel or time. The airbag
		// and parachute must also not already be running.
		if (powers.jetpack && powers.jetpackFuel > 0) {
			if (jetpackButton) {
				jetpackButton.gameObject.SetActive(true);
			}
		}
		if (powers.airbag && !powers.airbagEnabled && powers.airbagTime > 0) {
			if (airbagButton) {
				airbagButton.gameObject.SetActive(true);
			}
		}
		if (powers.parachute && !powers.parachuteEnabled && powers.parachuteTime > 0) {
			if (parachuteButton) {
				parachuteButton.gameObject.SetActive(true);
			}
		}
	}



	public void HideControls() {
		if (jetpackButton) {
			jetpackButton.gameObject.SetActive(false);
		}
		if (airbagButton) {
			airbagButton.gameObject.SetActive(false);
		}
		if (parachuteButton) {
			parachuteButton.gameObject.SetActive(false);
		}
	}
}
