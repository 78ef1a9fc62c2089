/*
 * Plays a collision sound on this object whenever it hits something at or above the manager's
 * low-impact threshold. The clip is chosen by ImpactSoundsManager from the two collider material
 * names and the relative speed. Volume is 0.05 per unit of speed, so a hit at 10 gives 0.5 before
 * the global sfx scale is applied.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ImpactSounds : MonoBehaviour
{
	AudioSource audioSource;
	ImpactSoundsManager soundsManager;
	
	public bool isEnabled = true;
	
	void Awake()
	{
		AudioSource[] audioSources = GetComponents<AudioSource>();
		
		// Only the first AudioSource is used when the object has several.
		audioSource = audioSources[0];
		audioSource.priority = 160;
		
		soundsManager = FindObjectOfType<ImpactSoundsManager>();
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		float vol = col.relativeVelocity.magnitude * 0.05f;
		
		// Looks the manager up again if it was not yet present in Awake, so sounds start working
		// once one appears.
		if (!soundsManager)
		{
			soundsManager = FindObjectOfType<ImpactSoundsManager>();
		}
		
		if (soundsManager)
		{
			if (col.relativeVelocity.magnitude >= soundsManager.lowImpactThreshold && isEnabled)
			{
				PlaySound((GetImpactSound(col.collider.sharedMaterial, col.relativeVelocity.magnitude)), vol);
			}
		}
	}
	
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
	
	AudioClip GetImpactSound(PhysicsMaterial2D hitMat, float velocity)
	{
		string ownMat;
		string otherMat;
		
		// Colliders without a material are reported as "matGeneric", which SelectSound matches by
		// name against the banks.
		if (GetComponent<Collider2D>().sharedMaterial != null)
		{
			ownMat = GetComponent<Collider2D>().sharedMaterial.name;
		}
		else
		{
			ownMat = "matGeneric";
		}
		
		if (hitMat != null)
		{
			otherMat = hitMat.name;
		}
		else
		{
			otherMat = "matGeneric";
		}
		
		if (soundsManager != null)
		{
			return soundsManager.SelectSound(ownMat, otherMat, velocity);
		}
		else
		{
			return null;
		}
	}
}
