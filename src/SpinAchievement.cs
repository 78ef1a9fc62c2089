/*
 * Watches the player swinging around the initial attach point while still attached. Each frame it
 * adds the angle between the previous and current player offset, and after ten full turns it
 * unlocks an achievement once.
 */
using UnityEngine;

public class SpinAchievement : MonoBehaviour {

    [HideInInspector]
    public Transform centerPoint;
    [HideInInspector]
    public Transform player;

    LevelController lc;
    LongJump lj;

    float angle = 0;
    float prevAngle;
    Vector2 prevVector;
	bool spinning = true;

    // Use this for initialization
    void Start () {
        lc = FindObjectOfType<LevelController>();
        centerPoint = FindObjectOfType<LevelController>().initialAttachPoint;
        lj = FindObjectOfType<LongJump>();
        player = lj.transform;
        // The first measured angle is taken against straight down.
        prevVector = Vector2.down;
		
	}
	
	// Update is called once per frame
	void Update () {

        if(!lj)
        {
            lj = FindObjectOfType<LongJump>();
        }

        if(!player)
        {
            player = FindObjectOfType<LongJump>().transform;
        }

        if(player && centerPoint && !lc.paused && !lj.detached && spinning)
        {
            Vector2 currentVect = ((Vector2)player.position - (Vector2)centerPoint.position);
            // Vector2.Angle is unsigned, in the range 0..180, so swinging back and forth adds up
            // just as one-way spinning does.
            angle += Vector2.Angle(prevVector, currentVect);
            prevVector = currentVect;

            // 3600 degrees is ten full turns of 360.
            if (angle >= 3600)
            {
                Debug.Log("10 spins completed");
                PlayServices.UnlockAchievement("ACHIEVEMENT_ID_TEN_SPINS");
                spinning = false;
            }
        }

    }
}
