/*
 * Runs slow motion. SlowMo(true) drops timeScale to timeRate and scales joint break limits. Once
 * slowMoLength has passed, FixedUpdate raises the rate by returnSpeed per step, and after it
 * passes 1 it calls SlowMo(false) to restore normal time and the limits.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour {
    public bool isEnabled;
    public float timeRate = 0.2f;
    public float slowMoLength;
    public float returnSpeed;
    float currentTimeRate;
    float slowMoStartTime;


    // Use this for initialization
    void Start () {
        currentTimeRate = timeRate;        
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        // The rate rises by returnSpeed times fixedDeltaTime, which is itself scaled down while
        // time is slowed.
        if (isEnabled && Time.time >= slowMoStartTime + slowMoLength)
        {
            currentTimeRate += returnSpeed * Time.fixedDeltaTime;
            UpdateSlowMo(true);
        }

        if (currentTimeRate > 1)
        {
            currentTimeRate = 1;
            SlowMo(false);
        }
	
	}

    public void SlowMo(bool slowMoEnabled)
    {
        Joint2D[] joints = FindObjectsOfType<Joint2D>();

        if (slowMoEnabled)
        {
            slowMoStartTime = Time.time;
            currentTimeRate = timeRate;
            foreach (Joint2D joint in joints)
            {
                if(joint.breakForce != Mathf.Infinity)
                {
                    // Dividing by timeRate raises the limits, so 100 becomes 500 at a rate of 0.2.
                    // The restore branch multiplies them back. Infinite limits are left alone.
                    joint.breakForce = joint.breakForce / timeRate;
                }

                if (joint.breakTorque != Mathf.Infinity)
                {
                    joint.breakTorque = joint.breakTorque / timeRate;
                }
            }
        }
        else
        {
            isEnabled = false;
            foreach (Joint2D joint in joints)
            {
                if (joint.breakForce != Mathf.Infinity)
                {
                    joint.breakForce = joint.breakForce * timeRate;
                }

                if (joint.breakTorque != Mathf.Infinity)
                {
                    joint.breakTorque = joint.breakTorque * timeRate;
                }
            }

        }
        UpdateSlowMo(slowMoEnabled);
    }

    void UpdateSlowMo(bool slowMoEnabled)
    {
        if (slowMoEnabled)
        {
            isEnabled = true;
            Time.timeScale = currentTimeRate;
            // The physics step shrinks with the time scale, so at 0.2 it becomes 0.004 and physics
            // keeps the same number of steps per real second.
            Time.fixedDeltaTime = 0.02f * currentTimeRate;
            
        }

        else
        {
            isEnabled = false;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }
    }
}
