using UnityEngine;

public class Minimap : MonoBehaviour
{
    Transform trackedObject;
    public float cameraDistance;
    // Start is called before the first frame update
    void Start()
    {
        trackedObject = GameObject.FindGameObjectWithTag("PlayerBody").transform;
    }

    void FixedUpdate()
    {
        // Keeps the camera at fixed depth behind the player; only x and y follow.
        transform.position = new Vector3(trackedObject.position.x, trackedObject.position.y, -cameraDistance);
    }
}
