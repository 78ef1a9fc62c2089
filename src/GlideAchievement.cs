/*
 * Awards the long-glide achievement once a glide covers more than 500 units of distance. Glide
 * records the meter reading and arms a flag, and Update compares against it each frame, clearing
 * the flag after unlocking so it fires once per Glide call. For example, a glide that starts at
 * 1200 triggers once the meter passes 1700.
 */
using UnityEngine;

public class GlideAchievement : MonoBehaviour
{
    public bool glideInProgress;
    public float glideDistance;

    private DistanceMeter distanceMeter;
    private LevelController lc;
    private LongJump lj;

    // Use this for initialization
    void Start ()
    {
        distanceMeter = FindObjectOfType<DistanceMeter>();
        lc = FindObjectOfType<LevelController>();
        lj = FindObjectOfType<LongJump>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (glideInProgress && distanceMeter)
        {
            if (distanceMeter.distanceTraveled > glideDistance + 500)
            {
                Debug.Log("500m glide! nice!");
                PlayServices.UnlockAchievement("ACHIEVEMENT_ID_LONG_GLIDE");
                glideInProgress = false;
            }
        }
    }

    public void Glide()
    {
        glideInProgress = true;

        if (distanceMeter)
        {
            glideDistance = distanceMeter.distanceTraveled;
            Debug.Log("started gliding at " + glideDistance);
        }
    }
}
