/*
 * Copies the particle prefabs assigned in the inspector into static fields, so other code can
 * reach them without holding a reference to this component. The statics stay null until some
 * instance's Start has run. If several instances exist, each Start overwrites the statics, and the
 * values from the last one to run remain.
 */
using UnityEngine;

public class ImpactParticles : MonoBehaviour
{
	public GameObject particlesGeneric;
	public GameObject particlesWood;
	public GameObject particlesMetal;
	public GameObject particlesStone;
	public GameObject particlesFlesh;
	public GameObject particlesSoil;
	public GameObject particlesLeaves;
	public GameObject particlesGrass;
	
	public static GameObject s_particlesGeneric;
	public static GameObject s_particlesWood;
	public static GameObject s_particlesMetal;
	public static GameObject s_particlesStone;
	public static GameObject s_particlesFlesh;
	public static GameObject s_particlesSoil;
	public static GameObject s_particlesLeaves;
	public static GameObject s_particlesGrass;
	
	// transfer to static variables for easier reference
	void Start ()
	{
		s_particlesGeneric = particlesGeneric;
		s_particlesWood = particlesWood;
		s_particlesMetal = particlesMetal;
		s_particlesStone = particlesStone;
		s_particlesFlesh = particlesFlesh;
		s_particlesSoil = particlesSoil;
		s_particlesLeaves = particlesLeaves;
		s_particlesGrass = particlesGrass;
		
		Debug.Log("impact particles set");
	}
}
