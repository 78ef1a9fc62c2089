/*
 * Spawns random prefabs ahead of the main camera along x, building the level as the camera
 * advances. Each frame it fills slots spaced interval apart, from lastPos, relative to the
 * generator, until it passes the camera's x plus buffer. Each slot gets a prefab only with
 * probability ratio, placed with a random offset inside offsetLimits.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour {

	public float interval;
	public float buffer;
	public Vector2 offsetLimits;
	public GameObject[] prototypes;
	public float firstPos;
	public float ratio = 1.0f;

	private float lastPos;

	// Use this for initialization
	void Start () {
		lastPos = firstPos;
	}
	
	// Update is called once per frame
	void Update () {

		// Example: camera x 20, buffer 10, generator at 0, lastPos 5, interval 4 fills 5, 9, …, 29
		// and stops at 33. The loop ends only when interval is positive.
		while(Camera.main.transform.position.x + buffer > lastPos + this.transform.position.x)
		{
			int choice = Random.Range(0, prototypes.Length);

			// The float Random.Range includes 1, so ratio 1 fills every slot and ratio 0 leaves
			// nearly all of them empty.
			if(Random.Range(0.0f,1.0f) <= ratio){
				var obj = Instantiate(prototypes[choice]);

				obj.transform.parent = this.transform;
				Vector2 offset = new Vector2(Random.Range(-offsetLimits.x,offsetLimits.x),Random.Range(-offsetLimits.y,offsetLimits.y));
				obj.transform.position = this.transform.position + new Vector3(lastPos,0.0f,0.0f) + (Vector3)offset;
			}
			lastPos += interval;
		}
	}
}
