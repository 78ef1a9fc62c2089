/*
 * Keeps one music player alive across scene loads and, once PlayMusic has started it, plays random
 * songs from the songs array back to back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class BackgroundMusic : MonoBehaviour
{
    private static BackgroundMusic instance = null;

    private AudioSource musicSource;

    public AudioClip[] songs;
    private int currentSong;

    private Slider volumeSlider;

    bool playing;

    /// <summary>
    /// A second copy created by a later scene destroys its own object and returns before
    /// DontDestroyOnLoad, so the first instance keeps playing.
    /// </summary>
    void Awake()
    {
        //Singleton pattern
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        musicSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {        
        // Does nothing until PlayMusic sets playing. When a clip ends, a random index is drawn; if
        // it matches the clip just heard, it moves one step with wraparound. For example, with 3
        // songs a repeat of index 2 becomes 0. With a single song, it always replays.
        if(playing && !musicSource.isPlaying)
        {
            
            int nextSong = Random.Range(0, songs.Length);

            //avoid playing the same song twice
            if(musicSource.clip == songs[nextSong])
            {
                nextSong++;
                if(nextSong >= songs.Length)
                {
                    nextSong = 0;
                }
            }

            currentSong = nextSong;
            musicSource.clip = songs[currentSong];
            musicSource.volume = SoundVolume.musicVolume;
            musicSource.Play();
            playing = true;
        }
    }

    public void SetVolume()
    {
        if(!musicSource)
        {
            musicSource = GetComponent<AudioSource>();
        }
        musicSource.volume = SoundVolume.musicVolume;
    }

    public void PlayMusic()
    {
        currentSong = Random.Range(0, songs.Length);
        if (!musicSource)
        {
            musicSource = GetComponent<AudioSource>();
        }
        musicSource.clip = songs[currentSong];
        musicSource.volume = SoundVolume.musicVolume;
        musicSource.Play();
        playing = true;
    }
}
