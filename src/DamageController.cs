/*
 * Reacts to a body part's collisions and joint breaks. A hard enough impact spawns a particle
 * prefab at each contact point, picked by the name of the other collider's physics material. A
 * joint break plays a random break sound on the second AudioSource and restarts the break
 * particles. It also counts severed limbs and may end the level: a fatal joint loses normal play,
 * while in long-jump mode any break, or any collision without the airbag, wins.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DamageController : MonoBehaviour {

    public bool limb = true;
    public GameObject hitParticles;
    public ParticleSystem[] breakParticles;
    public AudioClip[] breakSounds;
    AudioSource breakAudio;
    public float impactForce;
    public float deadlyForce;
    LevelController lc;

    public bool fatalJoint;

	// Use this for initialization
	void Start () {
        // Break particles are hidden at start and only switched on when the joint breaks.
        if(breakParticles.Length > 0)
        {
            foreach (ParticleSystem breakParticle in breakParticles)
            {
                if (breakParticle) breakParticle.gameObject.SetActive(false);
            }
        }

        // Only the second AudioSource plays break sounds. With a single source, breakAudio stays
        // null and break sounds are skipped.
        AudioSource[] audios = GetComponents<AudioSource>();
        if (audios.Length > 1)
        {
            breakAudio = audios[1];
        }

        lc = FindObjectOfType<LevelController>();
    }
	
	void OnCollisionEnter2D(Collision2D collision) {

        // The particle step runs once per contact, so a collision with three contacts can spawn
        // three particle objects.
        foreach (ContactPoint2D contact in collision.contacts)
        {
            if (Mathf.Abs(collision.relativeVelocity.magnitude) >= impactForce && hitParticles != null)
            {

                // Starts from the generic prefab and replaces it only when the material name
                // matches and that specific prefab exists. A missing specific prefab therefore
                // falls back to the generic one.
                GameObject particle = ImpactParticles.s_particlesGeneric;

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matWood" && ImpactParticles.s_particlesWood != null)
                {
                    particle = ImpactParticles.s_particlesWood;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matMetal" && ImpactParticles.s_particlesMetal != null)
                {
                    particle = ImpactParticles.s_particlesMetal;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matStone" && ImpactParticles.s_particlesStone != null)
                {
                    particle = ImpactParticles.s_particlesStone;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matFlesh" && ImpactParticles.s_particlesFlesh != null)
                {
                    particle = ImpactParticles.s_particlesFlesh;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matSoil" && ImpactParticles.s_particlesSoil != null)
                {
                    particle = ImpactParticles.s_particlesSoil;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matLeaves" && ImpactParticles.s_particlesLeaves != null)
                {
                    particle = ImpactParticles.s_particlesLeaves;
                }

                if (collision.collider.sharedMaterial != null && collision.collider.sharedMaterial.name == "matGrass" && ImpactParticles.s_particlesGrass != null)
                {
                    particle = ImpactParticles.s_particlesGrass;
                }

                if (particle != null)
                {
                    GameObject particleSystem = Instantiate(particle);
                    particleSystem.transform.position = contact.point;
                }
            }

        }
        // This check runs on every collision, independent of the impact threshold.
        if(lc.longJumpMode && LevelController.gameState == LevelController.GameState.play)
        {
            if (!FindObjectOfType<PlayerPowers>().airbagEnabled)
            {
                lc.Win();
            }
        }
        
    }


    void OnJointBreak2D(Joint2D brokenJoint)
    {
        if (breakAudio != null && breakSounds.Length > 0)
        {
            int randAudio = Random.Range(0, breakSounds.Length);
            // Randomises pitch by up to ±12.5% and scales it by timeScale, so slow motion deepens
            // the sound. For example, a random value of 0.9 at timeScale 0.2 gives 1.1 × 0.2 =
            // 0.22.
            breakAudio.pitch = (1f + 0.25f * (Random.value - 0.5f)) * Time.timeScale;
            breakAudio.clip = breakSounds[randAudio];
            breakAudio.volume = SoundVolume.sfxVolume;
            breakAudio.Play();
        }

        if(breakParticles.Length > 0)
        {
            foreach (ParticleSystem breakParticle in breakParticles)
            {
                if (breakParticle)
                {
                    breakParticle.gameObject.SetActive(true);
                    // Clear before Play restarts the effect from empty rather than adding to
                    // particles still alive.
                    breakParticle.Clear();
                    breakParticle.Play();
                }
            }
        }

        if (limb)
        {
            // partsSevered is static and shared by every limb, so the achievement fires when the
            // fifth limb in total breaks.
            LevelController.partsSevered++;
            Debug.Log(LevelController.partsSevered + " body parts severed");
            if (LevelController.partsSevered == 5)
            {
                PlayServices.UnlockAchievement("ACHIEVEMENT_ID_FIVE_PARTS_SEVERED");
            }
        }


        // Losing applies only outside long-jump mode. In long-jump mode the check below wins
        // instead, so a break there never loses.
        if (fatalJoint && LevelController.gameState == LevelController.GameState.play && !lc.longJumpMode)
        {
            lc.Lose();

        }

        if (LevelController.gameState == LevelController.GameState.play && lc.longJumpMode)
        {
            lc.Win();
        }
    }
}
