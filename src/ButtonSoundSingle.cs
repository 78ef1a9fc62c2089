using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundSingle : MonoBehaviour {

	private AudioSource audioSource;

	void Awake () {

		// get audiosource, if this object has one
		if (GetComponent<AudioSource>()) {
			audioSource = GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}
		
		// get button, add playSound to its onClick
		Button button = GetComponent<Button>();
		// Needs a Button on the same object; Awake throws without one.
		button.onClick.AddListener(delegate {PlaySound();});
	}



	void PlaySound () {
		// play sound
		if (audioSource) {
			audioSource.volume = SoundVolume.sfxVolume;
			audioSource.Play();
		}
	}
}
