/*
 * Breaks joints on contact: any colliding object that has a Joint2D gets its break force set to 0,
 * so any reaction force breaks the joint, and an optional sound plays.
 */
using UnityEngine;

public class HazardCutter : MonoBehaviour
{
    private AudioSource audio;

    // Use this for initialization
    void Start()
    {
        if (GetComponent<AudioSource>())
        {
            audio = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Joint2D>())
        {
            collision.gameObject.GetComponent<Joint2D>().breakForce = 0;
            if (audio)
            {
                audio.volume = SoundVolume.sfxVolume;
                // Pitch varies randomly between 0.875 and 1.125 and is scaled by the time scale,
                // so at 0.5 it plays between 0.4375 and 0.5625.
                audio.pitch = (1f + 0.25f * (Random.value - 0.5f)) * Time.timeScale;
                audio.Play();
            }
        }
    }
}
