/*
 * Moves the camera after a target's Rigidbody2D, aiming ahead of it by its velocity, and eases the
 * main camera's orthographic size up with the target's speed. Other code assigns target, and
 * InitCamera must run first: it finds the LevelController, places the camera at the spawn point
 * and turns on scrolling. Until then, the scrollingEnabled check stops FixedUpdate before it reads
 * lc. Each physics step does three things in order. It eases toward the lead point, then
 * hard-clamps the camera so the target stays within a fraction of the view, then adjusts the zoom.
 */
using UnityEngine;

public class CameraScroller : MonoBehaviour {

    [Tooltip("horizontal scrolling threshold as a fraction of the screen width")]
    public float scrollLimitX;
    [Tooltip("vertical scrolling threshold as a fraction of the screen height")]
    public float scrollLimitY;
    [Tooltip("the maximum distance at which the camera gets ahead of the player")]
    public float cameraMaxLeading;
    [Tooltip("how far ahead to track when the target has speed?")]
    public float targetTrackingMult;
    [Tooltip("minimum orthographic camera size")]
    public float cameraMinZoom;
    [Tooltip("maximum orthographic camera size")]
    public float cameraMaxZoom;
    [Tooltip("target speed at which to apply maximum zoom")]
    public float targetZoomMult;
    [Tooltip("camera Z distance from target")]
    public float cameraDistance;
    [HideInInspector]
    public Transform target;
    LevelController lc;

    Vector3 scrollTarget;
    bool scrollingEnabled;

	// Use this for initialization
	void Start () {
		
	}


    public void InitCamera()
    {
        lc = FindObjectOfType<LevelController>();

        transform.position = new Vector3(lc.spawnPoint.position.x, lc.spawnPoint.position.y, -cameraDistance);
        scrollingEnabled = true;
    }


    void FixedUpdate()
    {
        if (scrollingEnabled && (!lc.paused) && target != null)
        {
            // Eases with t = fixedDeltaTime, so at 0.02 the camera covers 2% of the gap each step.
            // The aim point is the centre of mass plus velocity times targetTrackingMult. For
            // example, a centre of (10,0), a velocity of (5,0) and a multiplier of 0.5 give (12.5,
            // 0, -cameraDistance).
            transform.position = Vector3.Lerp(transform.position, 
                (Vector3)target.GetComponent<Rigidbody2D>().worldCenterOfMass + (Vector3)target.GetComponent<Rigidbody2D>().velocity * targetTrackingMult - Vector3.forward * cameraDistance,
                Time.fixedDeltaTime);


            // Measures the visible width and height in world units from the viewport corners of
            // Camera.main, so the limits follow the current zoom.
            Vector2 viewportWidth = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
            Vector2 viewportHeight = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));

            // Scales the view size by the limit fractions. For example, 0.3 of a view 20 units
            // wide lets the camera sit at most 6 units from the target.
            float viewWidthInWorldCoords = Vector3.Magnitude(scrollLimitX * viewportWidth);
            float viewHeightInWorldCoords = Vector3.Magnitude(scrollLimitY * viewportHeight);

            //keep the player on screen horizontally
            if (transform.position.x > target.transform.position.x + viewWidthInWorldCoords)
            {
                // This clamp comes after the lerp, so it overrides the smoothing whenever the
                // target outruns the lead.
                transform.position = new Vector3(target.transform.position.x + viewWidthInWorldCoords, transform.position.y, transform.position.z);
            }

            if (transform.position.x < target.transform.position.x - viewWidthInWorldCoords)
            {
                transform.position = new Vector3(target.transform.position.x - viewWidthInWorldCoords, transform.position.y, transform.position.z);
            }

            //...and vertically
            if (transform.position.y > target.transform.position.y + viewHeightInWorldCoords)
            {
                transform.position = new Vector3(transform.position.x, target.transform.position.y + viewHeightInWorldCoords, transform.position.z);
            }
            if (transform.position.y < target.transform.position.y - viewHeightInWorldCoords)
            {
                transform.position = new Vector3(transform.position.x, target.transform.position.y - viewHeightInWorldCoords, transform.position.z);
            }

            //Zoom
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize,
                Mathf.Lerp(cameraMinZoom, cameraMaxZoom, Mathf.Clamp(target.GetComponent<Rigidbody2D>().velocity.magnitude, 0, targetZoomMult) / targetZoomMult),
            Time.fixedDeltaTime);
        }
    }
}
