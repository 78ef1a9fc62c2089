/*
 * Makes a static object fall after a delay once StartDelay is called. FixedUpdate counts time, and
 * Detach makes the body dynamic, releases the player's rope if it is attached here, and plays a
 * random sound and particles.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class CollapsingObject : MonoBehaviour
{
    public float delay;
    public Sprite hitSprite;
    public AudioClip[] detachSounds;
    public GameObject[] detachParticles;

    private float elapsedTime;
    bool started;
    bool detached;
    PlayerController player;
    Rigidbody2D rb;
    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        rb = GetComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Static;

        if(GetComponent<AudioSource>())
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (!detached)
        {
            if (started)
            {
                elapsedTime += Time.fixedDeltaTime;
            }
            // With a delay of 0 or less, this is true on the first step, so the object falls
            // without StartDelay. The detached flag stops it from repeating.
            if (elapsedTime >= delay)
            {
                Detach();
            }
        }
    }

    public void StartDelay()
    {
        started = true;

        GetComponent<SpriteRenderer>().sprite = hitSprite;
    }

    void Detach()
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        gameObject.layer = 0;
        started = false;

        if (player.collapsingObject == this)
        {
            player.DetachRope();
        }

        if (audioSource != null)
        {
            int i = Random.Range(0, detachSounds.Length);
            audioSource.clip = detachSounds[i];
            // Pitch varies by up to 15% either way and follows timeScale: at timeScale 0.5, it
            // lands between 0.425 and 0.575.
            audioSource.pitch = (1f + (0.3f * (Random.value - 0.5f))) * Time.timeScale;
            audioSource.Play();
        }

        // Each prefab is spawned at this object's position and restarted with Clear, then Play.
        foreach(GameObject particlePrefab in detachParticles)
        {
            GameObject particles = Instantiate(particlePrefab);
            particles.transform.position = transform.position;
            particles.GetComponent<ParticleSystem>().Clear();
            particles.GetComponent<ParticleSystem>().Play();
        }

        detached = true;
    }
}
