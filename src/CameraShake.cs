/*
 * Wobbles its object's local position along sine and cosine curves, with the y frequency 1.1 times
 * the x frequency so the path doesn't close into a circle. Shake sets the amplitude, capped at
 * shakeMaxStrength, and Update lowers it by dampening per second down to zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public float shakeMaxStrength;
    public float dampening;
    float shakeStrength;
    float shakeFrequency = 40;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		float x = Mathf.Sin(Time.time * shakeFrequency) * shakeStrength;
        float y = Mathf.Cos(Time.time * shakeFrequency * 1.1f) * shakeStrength;

        transform.localPosition = new Vector3(x, y, 0);

        shakeStrength = Mathf.Clamp(shakeStrength - dampening * Time.deltaTime, 0, shakeMaxStrength);
    }

    public void Shake(float strength)
    {
        shakeStrength = Mathf.Clamp(strength, 0, shakeMaxStrength);
    }
}
