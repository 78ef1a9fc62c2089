/*
 * Chooses an impact clip from a pair of material names and a speed. Speed at or above
 * highImpactThreshold selects the "High" lists, otherwise the "Low" lists. Soft lists are used
 * only when the first material is listed in softMaterials. The bank of whichever material has the
 * higher priority supplies the clip, and an empty list falls back to the generic hardHitsLow.
 */
using UnityEngine;

public class ImpactSoundsManager : MonoBehaviour
{
	// Global values for tweaking sound effects
	public float lowImpactThreshold;
	public float highImpactThreshold;
	[Tooltip("materials that should exert a soft impact sound: eg. flesh, soil, cloth")]
	public string[] softMaterials;
	[Tooltip("materials that should exert a hard impact sound: eg. stone, wood, metal")]
	public string[] hardMaterials;
	
	// Logic for finding sounds
	[Tooltip("the Generic impact sound lists are a fallback: should not be empty!")]
	public ImpactSoundsBank soundBankGeneric;
	[Tooltip("Global lists of different impact sounds per material")]
	public ImpactSoundsBank[] soundBanks;
	
	/// <summary>
	/// Scratch slots reset on every SelectSound call and matter only within that call.
	/// </summary>
	ImpactSoundsBank bank1;
	ImpactSoundsBank bank2;
	
	public AudioClip SelectSound(string mat1, string mat2, float velocity)
	{
		bool hard = false;
		
		if (velocity >= highImpactThreshold)
		{
			hard = true;
		}
		
		ImpactSoundsBank selectedBank = soundBankGeneric;
		
		AudioClip[] selectedClips = selectedBank.hardHitsLow;
		
		bool softHits = false;
		
		// if the first material is tagged as soft, use the soft sounds for both colliders
		for (int i = 0; i < softMaterials.Length; i++)
		{
			if (softMaterials[i] == mat1)
			{
				softHits = true;
			}
		}
		
		bank1 = soundBankGeneric;
		bank2 = soundBankGeneric;
		
		// Names with no matching bank keep the generic bank; if two banks share a name, the later
		// one wins.
		for (int i = 0; i < soundBanks.Length; i++)
		{
			if (soundBanks[i].matName == mat1)
			{
				bank1 = soundBanks[i];
			}
			if (soundBanks[i].matName == mat2)
			{
				bank2 = soundBanks[i];
			}
		}
		
		// Ties go to the first material's bank: flesh at priority 2 against stone at 1 picks
		// flesh, and equal priorities pick mat1's bank.
		if (bank1.priority >= bank2.priority)
		{
			selectedBank = bank1;
		}
		else
		{
			selectedBank = bank2;
		}
		
		if (hard)
		{
			selectedClips = selectedBank.hardHitsHigh;
			if (softHits)
			{
				selectedClips = selectedBank.softHitsHigh;
			}
		}
		else
		{
			selectedClips = selectedBank.hardHitsLow;
			if (softHits)
			{
				selectedClips = selectedBank.softHitsLow;
			}
		}
		
		if (selectedClips.Length > 0)
		{
			int r = Random.Range(0, selectedClips.Length);
			return selectedClips[r];
		}
		else
		{
			// This fallback relies on the generic hardHitsLow list being non-empty, as the tooltip
			// requires.
			int r = Random.Range(0, soundBankGeneric.hardHitsLow.Length);
			return soundBankGeneric.hardHitsLow[r];
		}
	} // returns selected audio clip
}
