/*
 * Advances the attached particle system by hand, one fixed step per FixedUpdate while it is
 * playing and alive. Restart rewinds it to time zero and Stop freezes it.
 */
using UnityEngine;

public class FixedTimeParticleSystem : MonoBehaviour
{
    private ParticleSystem ps;
    private bool playing = true;
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Restart()
    {
        ps.Simulate(0, true, true);
        playing = true;
    }
    public void Stop()
    {
        playing = false;
    }

    void FixedUpdate()
    {
        if(playing && ps.IsAlive())
        {
            ps.Simulate(Time.fixedDeltaTime, true, false, true);
        }
    }
}
