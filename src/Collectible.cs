/*
 * Makes a pickup that is collected when anything tagged Player, PlayerBody or PlayerParts touches
 * it, or when Collect is called directly. It hides at once, plays its optional sound, and destroys
 * itself once that sound ends.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Collectible : MonoBehaviour
{
	protected bool collected;
	protected AudioSource audioSource;
	public bool tapCollect = true;
	
    // Start is called before the first frame update
    void Start()
    {
        if(GetComponent<AudioSource>()) {
            audioSource = GetComponent<AudioSource>();
            audioSource.volume = SoundVolume.sfxVolume;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without an AudioSource, the object is removed in the first Update after collection.
        if(collected && (!audioSource || !audioSource.isPlaying))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        string tag = other.gameObject.tag;
        if(tag == "Player" || tag == "PlayerBody" || tag == "PlayerParts")
        {
            Collect();
        }
    }
    public virtual void Collect()
    {
        // The flag makes repeat calls do nothing.
        if(!collected)
        {
            if(audioSource) {
                audioSource.Play();
            }
            collected = true;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
