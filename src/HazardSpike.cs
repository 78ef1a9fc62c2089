/*
 * Impales physics bodies with a flesh, dummy, bone or fruit collider material when they hit the
 * spike fast enough and are moving along its downward axis. On such a hit the body becomes
 * kinematic and is recorded with its entry point. It also gets a particle prefab and a random clip
 * chosen by its material. FixedUpdate then slows each recorded body while it slides within
 * maxSlideDistance and stops it beyond that. If the struck body carries a Joint2D while the level
 * is in play, the LevelController is told the level is lost.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (Collider2D))]
[RequireComponent(typeof (AudioSource))]
public class HazardSpike : MonoBehaviour
{
	public float dampForce;
	public float minVelocity;
	public float maxSlideDistance;
	
	private Collider2D triggerTip;
	public Collider2D shaftCollider;
	
	private bool collided;
	
	/// <summary>
	/// Parallel to hitPoints: entry i of each list belongs to the same impaled body, so the two are
	/// only ever appended together.
	/// </summary>
	List<Rigidbody2D> bodies = new List<Rigidbody2D>();
	List<Vector2> hitPoints = new List<Vector2>();
	
	float angleLimit = 0.6f; // limit outside of which enemies will just bounce off the spike
	
	public GameObject fleshParticle;
	public GameObject dummyParticle;
	public GameObject boneParticle;
	public GameObject fruitParticle;
	
	public AudioClip[] fleshHits;
	public AudioClip[] dummyHits;
	public AudioClip[] boneHits;
	public AudioClip[] fruitHits;
	
	private FixedJoint2D fj;
	private LevelController lc;
	AudioSource audioSource;
	
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	void Start ()
	{
		collided = false;
		
		triggerTip = GetComponent<Collider2D>();
		fj = GetComponent<FixedJoint2D>(); 
		// Cached once here; OnCollisionEnter2D calls Lose on it when a jointed body is spiked
		// during play.
		lc = FindObjectOfType<LevelController>();
	}
	
	void FixedUpdate ()
	{
		if (bodies.Count > 0)
		{
			for (int i = 0; i < bodies.Count; i++)
			{
				// Distance from the point where the body first struck the spike decides between
				// damping and a full stop.
				if (Vector2.Distance(hitPoints[i], bodies[i].transform.position) < maxSlideDistance)
				{
					// Speed drops by dampForce * fixedDeltaTime * 50 each step and is clamped to
					// 0..10, with direction kept; at a 0.02 s step the factor is 1, so dampForce 2
					// takes a speed of 8 to 6.
					bodies[i].velocity = (bodies[i].velocity.normalized * Mathf.Clamp((bodies[i].velocity.magnitude - (dampForce * Time.fixedDeltaTime * 50)), 0, 10));
				}
				else
				{
					bodies[i].velocity = Vector2.zero;
				}
				
				// A positive distance means the body's collider has separated from the shaft; the
				// body is then placed at the spike's origin, offset 0.001 along the returned
				// normal.
				if (shaftCollider.Distance(bodies[i].GetComponent<Collider2D>()).distance > 0)
				{
					bodies[i].position = transform.position + (Vector3)shaftCollider.Distance(bodies[i].GetComponent<Collider2D>()).normal * 0.001f;
				}
			}
		}
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.collider.sharedMaterial != null)
		{
			if (col.collider.sharedMaterial.name == "matFlesh" || col.collider.sharedMaterial.name == "matDummy" || col.collider.sharedMaterial.name == "matBone" || col.collider.sharedMaterial.name == "matFruit")
			{
				if (col.relativeVelocity.magnitude > minVelocity)
				{
					Rigidbody2D b = col.collider.gameObject.GetComponent<Rigidbody2D>();
					// The dot product uses the unnormalised velocity, so it compares the speed
					// component along the spike's down axis with angleLimit: velocity (0, -3) on a
					// spike whose up is (0, 1) gives 3 and sticks.
					if (b != null && Vector2.Dot(b.velocity, -transform.up) > angleLimit)
					{
						// Kinematic bodies ignore forces and gravity, so from here FixedUpdate
						// alone drives the motion; velocity is redirected straight down the spike
						// at the same speed.
						b.bodyType = RigidbodyType2D.Kinematic;
						b.angularVelocity = 0;
						b.velocity = -transform.up * b.velocity.magnitude;
						
						bodies.Add(b); 
						hitPoints.Add(b.transform.position);
						
						// Volume is 0.2 per unit of relative speed, capped at 1: a hit at 3 plays
						// at 0.6, and anything from 5 up plays at full volume.
						float vol = Mathf.Clamp(0.2f * col.relativeVelocity.magnitude, 0.0f, 1.0f);
						if (col.collider.sharedMaterial.name == "matFlesh")
						{
							if (fleshParticle != null)
							{
								GameObject particles = Instantiate(fleshParticle);
								particles.transform.position = b.transform.position;
								particles.transform.rotation = transform.rotation;
							}
							
							PlaySound(SelectSound(fleshHits), vol);
						}
						
						if (col.collider.sharedMaterial.name == "matDummy")
						{
							if (dummyParticle != null)
							{
								GameObject particles = Instantiate(dummyParticle);
								particles.transform.position = b.transform.position;
								particles.transform.rotation = transform.rotation;
							}
							
							PlaySound(SelectSound(dummyHits), vol);
						}
						
						if (col.collider.sharedMaterial.name == "matBone")
						{
							if (boneParticle != null)
							{
								GameObject particles = Instantiate(boneParticle);
								particles.transform.position = b.transform.position;
								particles.transform.rotation = transform.rotation;
							}
							
							PlaySound(SelectSound(boneHits), vol);
						}
						
						if (col.collider.sharedMaterial.name == "matFruit")
						{
							if (fruitParticle != null)
							{
								GameObject particles = Instantiate(fruitParticle);
								particles.transform.position = b.transform.position;
								particles.transform.rotation = transform.rotation;
							}
							
							PlaySound(SelectSound(fruitHits), vol);
						}
						
						// lose the level if the player gets spiked
						if(b.GetComponent<Joint2D>() && LevelController.gameState == LevelController.GameState.play)
						{
							lc.Lose();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so every clip is a possible pick;
	/// an empty array gives null, which PlaySound then does not play.
	/// </summary>
	AudioClip SelectSound(AudioClip[] clips)
	{
		if (clips.Length == 0)
		{
			return null;
		}
		
		int i = Random.Range(0,clips.Length);
		return clips[i];
	}
	
	/// <summary>
	/// With a null clip the volume and pitch are still set but nothing plays. Pitch varies by up to
	/// ±0.125 around 1 and is scaled by Time.timeScale, so at timeScale 0.5 it lies between 0.4375
	/// and 0.5625.
	/// </summary>
	void PlaySound(AudioClip clip, float vol)
	{
		if (clip)
		{
			audioSource.clip = clip;
		}
		audioSource.volume = vol * SoundVolume.sfxVolume;
		audioSource.pitch = (1.0f + 0.25f*(Random.value-0.5f))*Time.timeScale;
		if (clip != null)
		{
			audioSource.Play();
		}
	}
}
