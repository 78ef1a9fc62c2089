/*
 * Unlocks an achievement once the player has travelled more than 500 past the distance recorded at
 * the last bounce.
 */
using UnityEngine;

public class BounceAchievement : MonoBehaviour
{
    public bool bounceInProgress;
    public float bounceDistance;
    DistanceMeter distanceMeter;

    // Start is called before the first frame update
    void Start()
    {
        distanceMeter = FindObjectOfType<DistanceMeter>();
    }

    // Update is called once per frame
    void Update()
    {
        if(bounceInProgress && distanceMeter.distanceTraveled > bounceDistance + 500)
        {
            Debug.Log("500m bounce! nice!");
            PlayServices.UnlockAchievement("YOUR_ACHIEVEMENT_ID_BOUNCE");
            bounceInProgress = false;
        }
    }

    /// <summary>
    /// Each bounce restarts the measurement: a bounce at 1200 unlocks past 1700. Without a
    /// DistanceMeter, the old baseline stays.
    /// </summary>
    public void Bounce()
    {
        bounceInProgress = true;
        if(distanceMeter)
        {
            bounceDistance = distanceMeter.distanceTraveled;
            Debug.Log("bounced at: " + bounceDistance);
        }
    }
}
