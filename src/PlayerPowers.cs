/*
 * Runs the player's jetpack, parachute and airbag on a set of linked bodies during a level. Start
 * finds the manager that supplies the sound clips and the achievement trackers, and switches every
 * power off; the Enable methods are then called from outside. FixedUpdate pushes the jetpack while
 * fuel lasts, grows and pulls the parachute, and counts down parachute and airbag time, switching
 * each off when its time runs out. While the airbag is on, joint break limits are raised and
 * impact sounds are muted; DisableAirbag puts both back. Using the jetpack or the parachute
 * cancels a bounce being tracked, and the jetpack also cancels a glide.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerPowers : MonoBehaviour {
	public bool jetpackEnabled;
	public bool parachuteEnabled;
	public bool airbagEnabled;

	public float jetpackForce;
	public float jetpackFuel;
	public float parachuteTime;
	public Vector2 parachuteForce;
	public float airbagTime;

	public Rigidbody2D[] bodies;
	public Rigidbody2D jetpack;
	public Transform jetpackPosition;
	public GameObject parachute;
	public Transform parachutePosition;
	public GameObject airbag;
	public GameObject jetpackFlame;
	public GameObject jetpackTrailPrototype;
	public AudioSource jetpackAudio;
	public AudioSource powersAudio;

	private Rigidbody2D rb;
	private GameObject trail;
	private PlayerPowersManager pmanager;

	/// <summary>
	/// Joints found on the bodies when the airbag turns on. breakForces and breakTorques hold their
	/// earlier limits at the same indices.
	/// </summary>
	private List<Joint2D> jointList = new List<Joint2D>();

	private BounceAchievement bounceAchievement;
	private GlideAchievement glideAchievement;
	private float[] breakForces;
	private float[] breakTorques;

	/// <summary>
	/// Scale of the parachute, grown from 0 to 1 after each activation.
	/// </summary>
	private float parachuteSize;


	void Start () {
		pmanager = FindObjectOfType<PlayerPowersManager>();

		jetpackEnabled = false;
		if (jetpackFlame) {
			jetpackFlame.GetComponent<ParticleSystem>().Stop();
		}
		// A PlayerPowersManager must exist in the scene and jetpackAudio must be assigned before
		// Start runs.
		jetpackAudio.clip = pmanager.jetpackSound;

		airbagEnabled = false;
		if (airbag) {
			airbag.SetActive(false);
		}
		
		parachuteEnabled = false;
		if (parachute) {
			// Scale starts at zero so the parachute can grow in when it is enabled.
			parachute.transform.localScale = Vector3.zero;
			parachute.SetActive(false);
		}

		bounceAchievement = FindObjectOfType<BounceAchievement>();
		glideAchievement = FindObjectOfType<GlideAchievement>();
	}



	void Update () {
		if (LevelController.gameState == LevelController.GameState.win && jetpackFlame) {
			jetpackFlame.SetActive(false);
		}
	}



	void FixedUpdate () {
		// On a win the jetpack is silenced, and an active airbag is switched off so its joint
		// limits are restored.
		if (LevelController.gameState == LevelController.GameState.win) {
			if (jetpackAudio) {
				jetpackAudio.volume = 0;
			}
			if (airbagEnabled) {
				DisableAirbag();
			}
		}
		if (LevelController.gameState == LevelController.GameState.play) {
			if (jetpackFuel <= 0) {
				jetpackEnabled = false;
			}
			if (!jetpackEnabled) {
				if (jetpackFlame) {
					jetpackFlame.SetActive(false);
					jetpackFlame.GetComponent<ParticleSystem>().Stop();
				}
				if (jetpackAudio) {
					jetpackAudio.volume = 0;
				}
			}
			if (jetpackEnabled && jetpackFuel > 0) {
				// Thrust acts at the nozzle along its up direction, so a nozzle off the centre of
				// mass also turns the body. Example: force 5 with a 0.02 step gives 5*100*0.02 =
				// 10 per step.
				jetpack.AddForceAtPosition(jetpackPosition.up * jetpackForce*100 * Time.fixedDeltaTime, jetpackPosition.position);
				// Fuel counts seconds of thrust; 2 units last 100 steps of 0.02 s.
				jetpackFuel -= Time.fixedDeltaTime;

				if (jetpackFlame) {
					jetpackFlame.SetActive(true);
					jetpackFlame.GetComponent<ParticleSystem>().Play();
				}
				if (jetpackAudio) {
					if (!jetpackAudio.isPlaying) { jetpackAudio.Play(); }
					jetpackAudio.volume = SoundVolume.sfxVolume;
				}

				// Using the jetpack voids any bounce or glide being tracked for achievements.
				if (bounceAchievement && bounceAchievement.bounceInProgress) {
					bounceAchievement.bounceInProgress = false;
					Debug.Log("used jetpack; disabled bounce tracking");
				}
				if (glideAchievement && glideAchievement.glideInProgress) {
					glideAchievement.glideInProgress = false;
					Debug.Log("used jetpack; disabled glide tracking");
				}
			}
		}
		// Parachute and airbag timers also run after a win, though the win block above has already
		// switched the airbag off.
		if (LevelController.gameState == LevelController.GameState.play ||
			LevelController.gameState == LevelController.GameState.win) {


			if (parachuteEnabled) {
				// Size grows by 4 per second, so the canopy reaches full size in 0.25 s, which is
				// 12.5 steps of 0.02 s.
				parachuteSize = Mathf.Clamp(parachuteSize + Time.fixedDeltaTime*4, 0, 1);
				parachute.transform.localScale = new Vector3(parachuteSize, parachuteSize, parachuteSize);
				parachuteTime -= Time.fixedDeltaTime;
				if (parachuteTime <= 0) {
					DisableParachute();
				}
				// The pull is scaled by 100*fixedDeltaTime, as the jetpack's is; for example (0,
				// 8) gives (0, 16) per 0.02 s step.
				parachute.GetComponent<Rigidbody2D>().AddForce(100 * parachuteForce * Time.fixedDeltaTime);
			}


			if (airbagEnabled) {
				airbagTime -= Time.fixedDeltaTime;
				if (airbagTime <= 0) {
					DisableAirbag();
				}
			}
		}
		

	}



	public void EnableParachute() {
		// The parachute is placed upright at its anchor point before it is shown.
		parachute.transform.position = parachutePosition.position;
		parachute.transform.rotation = Quaternion.identity;
		parachute.SetActive(true);

		if (powersAudio) {
			powersAudio.clip = pmanager.parachuteEnableSound;
			powersAudio.volume = SoundVolume.sfxVolume;
			// Pitch varies at random by up to 15% either way and is multiplied by the time scale,
			// so slow motion lowers it; a random value of 0.9 at scale 1 gives 1.12.
			powersAudio.pitch = (1 + 0.3f*(Random.value - 0.5f)) * Time.timeScale;
			if (powersAudio.clip != null) {
				powersAudio.Play();
			}
		}

		parachuteEnabled = true;
		// Size restarts at 0 so each activation grows the canopy in again.
		parachuteSize = 0;

		// The tracker is looked up again here in case Start found none.
		if (!bounceAchievement) {
			bounceAchievement = FindObjectOfType<BounceAchievement>();
		}
		if (bounceAchievement && bounceAchievement.bounceInProgress) {
			bounceAchievement.bounceInProgress = false;
			Debug.Log("used parachute; disabled bounce tracking");
		}

		GlideAchievement glide = FindObjectOfType<GlideAchievement>();
		if (glide) {
			glide.Glide();
		}
	}



	public void DisableParachute() {
		parachute.SetActive(false);

		if (powersAudio) {
			powersAudio.clip = pmanager.parachuteDisableSound;
			powersAudio.volume = SoundVolume.sfxVolume;
			powersAudio.pitch = (1 + 0.3f*(Random.value - 0.5f)) * Time.timeScale;
			if (powersAudio.clip != null) {
				powersAudio.Play();
			}
		}

		parachuteEnabled = false;
	}



	public void EnableAirbag() {
		// This only takes effect during play; calls in any other state do nothing.
		if (LevelController.gameState == LevelController.GameState.play) {
			airbagEnabled = true;
			airbag.SetActive(true);
			if (powersAudio) {
				powersAudio.clip = pmanager.airbagEnableSound;
				powersAudio.volume = SoundVolume.sfxVolume;
				powersAudio.pitch = (1 + 0.3f*(Random.value - 0.5f)) * Time.timeScale;
				if (powersAudio.clip != null) {
					powersAudio.Play();
				}
			}

			// The list is built anew on each call, so a second activation stores each joint once.
			jointList.Clear();
			foreach (Rigidbody2D body in bodies) {
				
				// GetComponent returns the first joint, so at most one joint is collected from
				// each body.
				if (body.gameObject.GetComponent<Joint2D>() != null) {
					jointList.Add(body.gameObject.GetComponent<Joint2D>());
				}

				if (body.gameObject.GetComponent<ImpactSounds>() != null) {
					body.gameObject.GetComponent<ImpactSounds>().isEnabled = false;
				}
			}

			Debug.Log(jointList.Count + " joints in list");
			// The arrays are sized to the joint list so DisableAirbag can restore each joint by
			// index.
			breakForces = new float[jointList.Count];
			breakTorques = new float[jointList.Count];

			for (int i = 0; i < jointList.Count; i ++) {

				// store and cap break values
				float bfCap = 5100000;
				// Each joint's limit is stored capped at 5100000 and then set to the cap; a joint
				// at 2000 is stored as 2000 and raised to 5100000 while the airbag is on.
				float brCap = 5100000;

				float bf = jointList[i].breakForce;
				float br = jointList[i].breakTorque;
				if (bf > bfCap) { bf = bfCap; }
				if (br > brCap) { br = brCap; }
				breakForces[i] = bf;
				breakTorques[i] = br;
				
				jointList[i].breakForce = bfCap;
				jointList[i].breakTorque = brCap;
			}
		}
	}



	public void DisableAirbag() {
		airbagEnabled = false;
		if (airbag) {
			airbag.SetActive(false);
		}
		if (powersAudio) {
			powersAudio.clip = pmanager.airbagDisableSound;
			powersAudio.volume = SoundVolume.sfxVolume;
			powersAudio.pitch = (1 + 0.3f*(Random.value - 0.5f)) * Time.timeScale;
			if (powersAudio.clip != null) {
				powersAudio.Play();
			}
		}

		// The limits saved by the last EnableAirbag are restored; if EnableAirbag never ran, the
		// list is empty and nothing changes.
		for (int i = 0; i < jointList.Count; i ++) {
			jointList[i].breakForce = breakForces[i];
			jointList[i].breakTorque = breakTorques[i];
		}

		// Impact sounds are switched back on for every listed body.
		foreach (Rigidbody2D body in bodies) {
			if (body.gameObject.GetComponent<ImpactSounds>() != null) {
				body.gameObject.GetComponent<ImpactSounds>().isEnabled = true;
			}
		}
	}

}
