/*
 * Applies a custom gravity to dynamic 2D rigidbodies and to particles on every physics step. With
 * globalGravity, FixedUpdate searches the scene each step and pushes every dynamic body, either
 * uniformly by gravityForce or, with pointGravity, toward this object's position; particles can be
 * bent the same way. Without it, OnTriggerStay2D pushes only bodies inside this object's trigger,
 * and FixedUpdate moves only particles inside its Collider2D. The factor Time.fixedDeltaTime * 50
 * is 1 at the default 0.02 s step, so there the force equals gravityForce times mass.
 */
using UnityEngine;

public class GravityController : MonoBehaviour
{
    public bool globalGravity; // gravity works either within the level's bounds or applies globally regardless of the level's bounds
    public bool pointGravity; // when used with globalGravity active, forces will be applied depending on the distance between the object and the gravity point
    public bool affectParticles = true; // gravity will apply also to particles (based on the size of this object's collider!)

    public Vector3 gravityForce;

    private Rigidbody2D[] bodies;
    private ParticleSystem[] particleSystems;
    private ParticleSystem.Particle[] particles;


    // Use this for initialization
    void Start ()
    {
        bodies = FindObjectsOfType<Rigidbody2D>();
    }

    void FixedUpdate()
    {

        if (globalGravity)
        {
            // Searched again every step so that bodies spawned after Start are included.
            bodies = FindObjectsOfType<Rigidbody2D>();

            if (pointGravity)
            {
                foreach (Rigidbody2D body in bodies)
                {
                    if (body.bodyType == RigidbodyType2D.Dynamic)
                    {
                        Vector3 distDir = transform.position - body.transform.position;
                        // The pull falls off with distance to the power 1.2 and uses only the
                        // magnitude of gravityForce, not its direction: at distance 2 it is
                        // 1/2^1.2, about 0.44 of the pull at distance 1.
                        body.AddForce(distDir.normalized / Mathf.Pow(distDir.magnitude, 1.2f) *
                            gravityForce.magnitude * body.mass * Time.fixedDeltaTime * 50f);

                    }
                }

                if (affectParticles)
                {
                    particleSystems = FindObjectsOfType<ParticleSystem>();

                    foreach (ParticleSystem particleSystem in particleSystems)
                    {
                        // The array is sized to the current particle count, and only the count
                        // that GetParticles filled is changed and written back.
                        particles = new ParticleSystem.Particle[particleSystem.particleCount];
                        int count = particleSystem.GetParticles(particles);

                        for (int i = 0; i < count; i++)
                        {
                            Vector3 distDir = transform.position - particles[i].position;
                            // Particles get a velocity change rather than a force, scaled by
                            // fixedDeltaTime squared times 50: at 0.02 s that is 0.0004 * 50 =
                            // 0.02, one step's worth of acceleration. The system's gravity
                            // modifier multiplier scales it, so a system set to 0 is left
                            // untouched.
                            Vector3 distForce = particles[i].velocity + distDir.normalized / Mathf.Pow(distDir.magnitude, 1.2f)
                                * gravityForce.magnitude * Mathf.Pow(Time.fixedDeltaTime, 2f) * 50f * particleSystem.main.gravityModifierMultiplier;
                            particles[i].velocity = distForce;
                        }
                        particleSystem.SetParticles(particles, count);
                    }
                }
            }
            else
            {
                bodies = FindObjectsOfType<Rigidbody2D>();
                foreach (Rigidbody2D body in bodies)
                {
                    if (body.bodyType == RigidbodyType2D.Dynamic)
                    {
                        body.AddForce(gravityForce * body.mass * Time.fixedDeltaTime * 50f);  // mass * a = gravity * mass

                    }
                }

                if (affectParticles)
                {
                    particleSystems = FindObjectsOfType<ParticleSystem>();

                    foreach (ParticleSystem particleSystem in particleSystems)
                    {
                        particles = new ParticleSystem.Particle[particleSystem.particleCount];
                        int count = particleSystem.GetParticles(particles);

                        for (int i = 0; i < count; i++)
                        {
                            // Each step adds the same uniform velocity change the bodies get,
                            // scaled by each system's gravity modifier.
                            Vector3 distForce = particles[i].velocity + gravityForce * Mathf.Pow(Time.fixedDeltaTime, 2f) * 50f * particleSystem.main.gravityModifierMultiplier;
                            particles[i].velocity = distForce;
                        }
                        particleSystem.SetParticles(particles, count);
                    }
                }
            }
        }
        else if (affectParticles)
        {
            particleSystems = FindObjectsOfType<ParticleSystem>();

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particles = new ParticleSystem.Particle[particleSystem.particleCount];
                int count = particleSystem.GetParticles(particles);

                for (int i = 0; i < count; i++)
                {
                    // Only particles inside this object's Collider2D are moved here, and this
                    // branch does not apply the gravity modifier.
                    if (GetComponent<Collider2D>().OverlapPoint(particles[i].position))
                    {

                        Vector3 distForce = particles[i].velocity + gravityForce * Mathf.Pow(Time.fixedDeltaTime, 2f) * 50f;
                        particles[i].velocity = distForce;
                    }
                }
                particleSystem.SetParticles(particles, count);
            }
        }

    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        // Runs only when globalGravity is off, so that bodies already pushed by FixedUpdate are
        // not pushed a second time.
        if (!globalGravity && collider.GetComponent<Rigidbody2D>() &&
            collider.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
        {
            collider.GetComponent<Rigidbody2D>().AddForce(gravityForce * collider.GetComponent<Rigidbody2D>().mass * Time.fixedDeltaTime * 50f);
        }
    }
}
