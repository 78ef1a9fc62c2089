/*
 * Makes a sprite a one-shot explosive. A hard enough hit, or a direct Explode call, hides it,
 * spawns the debris prefab at its position, plays a random clip, and pushes dynamic bodies within
 * the radius away, more weakly the farther they are.
 */
using UnityEngine;

public class ExplosiveObject : MonoBehaviour
{
	public float explosionForce;
	public float explosionRadius;
	public float minCollisionForce;
	public AudioClip[] explosionSounds;
	public GameObject explosionParts;
	private AudioSource audioSource;
	private bool exploded;
	
    // Start is called before the first frame update
    void Start()
    {
        AudioSource[] sources = GetComponents<AudioSource>();
		if(sources.Length > 0)
		{
			// When the object has several sources, the last one plays the blast.
			audioSource = sources[sources.Length-1];
		}
		if(audioSource != null)
		{
			audioSource.priority = 64;
		}
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.relativeVelocity.magnitude >= minCollisionForce && !exploded)
		{
			exploded = true;
			Explode();
		}
	}
	
	public void Explode()
	{
		GetComponent<Collider2D>().enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;
		GameObject particles = Instantiate(explosionParts);
        particles.transform.position = transform.position;
		if(explosionSounds.Length > 0)
		{
			PlaySound(explosionSounds[Random.Range(0, explosionSounds.Length)]);
		}
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explosionRadius);
        foreach(Collider2D collider in colliders)
        {
			if(collider.GetComponent<Rigidbody2D>() && collider.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
			{
				AddExplosionForce2D(collider.GetComponent<Rigidbody2D>());
			}
        }
	}
	
	private void AddExplosionForce2D(Rigidbody2D body)
	{
        Vector3 distance = body.transform.position - transform.position;
 
        // The scale falls linearly from 1 at the centre to 0 at the edge, so radius 4 and distance
        // 1 give 0.75. A body whose collider overlaps the circle but whose centre lies outside it
        // gets 0.
        float forceScale = Mathf.Clamp( 1 - distance.magnitude / explosionRadius, 0 , 1000);
        Vector2 finalForce = ((distance.normalized * explosionForce) * forceScale);
		// Dividing by timeScale means a timeScale of 0.5 doubles the applied force.
		body.AddForceAtPosition(finalForce/Time.timeScale, transform.position);
	}

	void PlaySound(AudioClip clip)
    {
        if(audioSource != null)
        {
            audioSource.clip = clip;
            // Volume and pitch vary by up to 12.5% either side of their base, and pitch also
            // follows timeScale.
            audioSource.volume = (1f + 0.25f*(Random.value-0.5f))*SoundVolume.sfxVolume;
            audioSource.pitch = (1f + 0.25f*(Random.value-0.5f))*Time.timeScale;
            audioSource.Play();     
        }
        
    }
}
