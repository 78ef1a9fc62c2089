/*
 * Fades a trail with the body's speed. Each frame the opacity at the head is the speed's position
 * between minVelocity and maxVelocity, clamped to the opacity range. The tail fades to clear, and
 * the trail keeps the colours it started with.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
public class SpeedTrails : MonoBehaviour {

	public float minVelocity;
	public float maxVelocity;

	public float trailMinOpacity;
	public float trailMaxOpacity;

	private TrailRenderer trail;
	private Rigidbody2D rb;
	private GradientColorKey[] gradientColors;

	void Start () {
		trail = GetComponent<TrailRenderer>();
		rb = GetComponent<Rigidbody2D>();

		// get gradient
		Gradient g = trail.colorGradient;
		gradientColors = g.colorKeys;
	}
	
	void Update () {
		Gradient newGradient = new Gradient();
		// Example: with speeds from 2 to 12, a speed of 7 gives 0.5 before clamping.
		float newAlpha = Mathf.Clamp((rb.velocity.magnitude - minVelocity)/(maxVelocity - minVelocity), trailMinOpacity, trailMaxOpacity);

		GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2] {
			new GradientAlphaKey(newAlpha, 0),
			new GradientAlphaKey(0, 1)};

		newGradient.SetKeys(gradientColors, alphaKeys);
		trail.colorGradient = newGradient;
	}
}
