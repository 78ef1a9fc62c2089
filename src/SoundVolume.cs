/*
 * Holds the sfx and music volumes in statics that other scripts read, and keeps the UI in step
 * with them. InitVolumes loads saved values into the sliders. The slider handlers copy the slider
 * value and swap each on/off icon. The music handler also tells any BackgroundMusic to apply the
 * new volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundVolume : MonoBehaviour {
    public Slider sfxSlider;
    public Slider musicSlider;
    public Image sfxIcon;
    public Image musicIcon;
    public Sprite sfxOn;
    public Sprite sfxOff;
    public Sprite musicOn;
    public Sprite musicOff;

    public static float sfxVolume = 0.8f;
    public static float musicVolume = 0.8f;

    public void InitVolumes(float sfxV, float musicV)
    {
        Debug.Log("setting sfx and music volumes");
        sfxVolume = sfxV;
        musicVolume = musicV;

        sfxSlider.value = sfxVolume;
        musicSlider.value = musicVolume;
        Debug.Log("sfx and music volumes loaded");
    }

    public void SetSfxVolume()
    {
        sfxVolume = sfxSlider.value;
        // Slider values at or below 0.01 snap to exactly 0 and show the off icon. The next check
        // then fails, so the icon stays off.
        if(sfxVolume <= 0.01f)
        {
            sfxVolume = 0;
            sfxIcon.sprite = sfxOff;
        }
        if (sfxVolume >= 0.01f)
        {
            sfxIcon.sprite = sfxOn;
        }
    }

    public void SetMusicVolume()
    {
        musicVolume = musicSlider.value;
        if(musicVolume <= 0.01f)
        {
            musicVolume = 0;
            musicIcon.sprite = musicOff;
        }

        if(musicVolume >= 0.01f)
        {
            musicIcon.sprite = musicOn;
        }

        // Only the music change is pushed to a player here; sound effects read sfxVolume when they
        // play.
        BackgroundMusic backgroundMusic = FindObjectOfType<BackgroundMusic>();
        if (backgroundMusic != null)
        {
            backgroundMusic.SetVolume();
        }

    }
}
