/*
 * Plays a sound clip for each configured button through one audio object that survives scene
 * loads. When a newer instance wakes, the older one is only flagged, and its Update destroys it
 * once its audio stops playing, so a click sound can finish across a scene change.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {

	private static ButtonSound instance = null;
	[System.Serializable]
	public class ButtonSFX {
		public Button btn;
		public AudioClip clip;
	}
	public ButtonSFX[] buttons;

	private AudioSource audioSource;
	private bool toBeDestroyed;



	void Awake () {
		if (instance != null && instance != this) {
			instance.toBeDestroyed = true;
			instance = this;
		} else {
			instance = this;
		}

		DontDestroyOnLoad(gameObject);

		if (GetComponent<AudioSource>()) {
			audioSource = GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}

		foreach (ButtonSFX button in buttons) {
			if (button.clip != null) {
				// Each listener captures its own loop entry, so every button plays its own clip;
				// entries without a clip get no listener.
				button.btn.onClick.AddListener(delegate {PlaySound(button.clip);});
			}
		}
	}



	void PlaySound (AudioClip audioClip) {

		if (audioSource) {
			audioSource.clip = audioClip;
			audioSource.volume = SoundVolume.sfxVolume;
			audioSource.Play();
		}
	}
	
	void Update () {
		if (toBeDestroyed && !audioSource.isPlaying) {
			Destroy(gameObject);
		}
	}
}
