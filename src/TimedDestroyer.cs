using UnityEngine;

public class TimedDestroyer : MonoBehaviour {
    public float lifetime;
    float spawnTime;

	/// <summary>
	/// The spawn time is taken in Awake so the object's lifetime is counted from when it is
	/// instantiated.
	/// </summary>
	void Awake()
    {
        spawnTime = Time.time;
    }
	
	// Update is called once per frame
	void Update () {
        // Lifetime is measured in scaled time, so slow motion makes the object last longer.
        if(Time.time >= spawnTime + lifetime)
        {
            Destroy(gameObject);
        }
	}
}
