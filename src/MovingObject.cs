using UnityEngine;

/// <summary>
/// Moves and spins at constant rates and can loop back along its move direction to repeat
/// endlessly.
/// </summary>
public class MovingObject : MonoBehaviour {

    public Vector3 moveVector;
    public Vector3 spinVector;
    public float spinSpeed;
    public bool moveEnabled = true;
    public bool spinEnabled = true;
    public bool wrapAround;
    public float wrapDistance;
    public float wrapStart;
    float distanceTraveled;

	// Use this for initialization
	void Start () {
        distanceTraveled = 0;	
	}
	
	// Update is called once per frame
	void Update () {
		if (wrapAround)
        {
            // On reaching wrapDistance, it steps back wrapStart units and counts the distance as
            // wrapDistance - wrapStart. With wrapDistance 100 and wrapStart 50, it wraps every 50
            // units.
            if (distanceTraveled >= wrapDistance)
            {
                // Steps back along moveVector in local space, as Translate moves, so a spinning
                // object stays on its loop.
                transform.Translate(-moveVector.normalized * wrapStart);
                distanceTraveled = wrapDistance - wrapStart;
            }
        }

        if (moveEnabled)
        {
            transform.Translate(moveVector * Time.deltaTime);
            distanceTraveled += moveVector.magnitude * Time.deltaTime;
        }

        if (spinEnabled)
        {
            transform.Rotate(spinVector.normalized * spinSpeed * Time.deltaTime);
        }
    }
}
