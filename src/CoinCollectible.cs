/*
 * Collects a coin once: the sound plays, the sprite and collider are hidden and currency is added,
 * and Update destroys the object when the sound has ended.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class CoinCollectible : Collectible
{
    public int coinAmount;

    // Update is called once per frame
    void Update()
    {
        if(collected && !audioSource.isPlaying)
        {
            Destroy(this.gameObject);
        }
    }

    public override void Collect()
    {
        if(!collected)
        {
            if(audioSource)
            {
                audioSource.Play();
            }
            collected = true;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
            InGameStore.AddCurrency(0, coinAmount);
        }
    }
}
