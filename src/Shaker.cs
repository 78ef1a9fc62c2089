/*
 * Shakes the camera when this body hits something faster than the threshold, with a strength of
 * impact speed divided by 15.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

	public float shakeThreshold;
	private CameraShake cshake;

	void Start () {
		cshake = FindObjectOfType<CameraShake>();
	}
	
	void Update () {
		
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if (collision.relativeVelocity.magnitude > shakeThreshold) {
			cshake.Shake(collision.relativeVelocity.magnitude/15);
		}
	}


	
}
