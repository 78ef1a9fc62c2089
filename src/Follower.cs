using UnityEngine;

public class Follower : MonoBehaviour
{
    public float maxDistance;
    private Transform target;

    // Start is called before the first frame update
    void Start()
    {
        target = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        float newX = target.position.x - maxDistance;
        // The object never moves left and stays at most maxDistance behind the camera. The
        // two-argument Vector3 sets z to zero.
        if(newX < transform.position.x)
        {
            newX = transform.position.x;
        }
        transform.position = new Vector3(newX, target.position.y);
    }
}
