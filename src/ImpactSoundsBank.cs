using UnityEngine;

[System.Serializable]
public class ImpactSoundsBank
{
	public string matName;
	/// <summary>
	/// Ties go to the material of the collider playing the sound.
	/// </summary>
	public int priority; // higher priority overrides lower priority when two materials are in contact
	public AudioClip[] softHitsLow;
	public AudioClip[] softHitsHigh; // used default if this is empty
	public AudioClip[] hardHitsLow;
	public AudioClip[] hardHitsHigh; // used default if this is empty
}
