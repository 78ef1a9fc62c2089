using UnityEngine;

/// <summary>
/// Destroys this object once the camera has passed more than destroyDistance beyond it on x.
/// </summary>
public class ScrollingDestroyer : MonoBehaviour {

    public float destroyDistance;
	
	// Update is called once per frame
	void Update () {
		if (Camera.main.transform.position.x > transform.position.x + destroyDistance)
        {
            Destroy(gameObject);
        }
	}
}
