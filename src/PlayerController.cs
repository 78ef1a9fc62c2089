/*
 * Runs a 2D grappling rope for the player. Mouse input aims the rope. ShootRope takes a screen
 * position and does one of two things: if the rope is attached it detaches it, otherwise it casts
 * the aim ray and hands a target to LaunchRope, which calls InitRope and marks the rope launched.
 * Each physics step FixedUpdate moves the hook, calls AttachRope once the hook has travelled far
 * enough, and then wraps the rope around box and polygon corners or unwraps it. When attached,
 * FixedUpdate also applies swing and climb input or an automatic pull. Update draws the launched
 * rope with DrawRope, and DetachRope resets all rope state. All of these share ropePoints and
 * attachPoint, which FixedUpdate, AttachRope and DrawRope keep in the same layout.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(DistanceJoint2D))]
public class PlayerController : MonoBehaviour {

	public GameObject debugDot;

	public bool controlEnabled;
	public bool slowMoAim;
	/// <summary>
	/// Zero selects manual swing and climb input while attached; any other value instead pulls the
	/// body toward the anchor at this many units per second, for pullTime seconds.
	/// </summary>
	public float automaticPullForce;
	public float automaticPullTime; //amount of time that force is applied
	/// <summary>
	/// Reset to automaticPullTime by AttachRope and reduced by fixedDeltaTime each physics step;
	/// the automatic pull only acts while it is above zero.
	/// </summary>
	public float pullTime; //timer for amount of time that force is applied
    public GameObject ropeHook;
	public GameObject aimLine; //"aim pointer"
	/// <summary>
	/// ropeMaxDistance is the range of the aim ray, the length of a missed shot, and the hook
	/// distance past which an unattached, missed rope detaches.
	/// </summary>
	public float ropeMaxDistance, ropeLaunchSpeed;
    public float ropeSegmentLength;
	public GameObject ropeSegmentPrototype;

	//Audio
	public Rigidbody2D movementSoundBody;
	public AudioClip[] ropeSounds;
	public AudioClip[] ropeHitsGeneric;
	public AudioClip[] ropeHitsWood;
	public AudioClip[] ropeHitsMetal;
	public AudioClip[] ropeHitsStone;
	public AudioClip[] ropeHitsFlesh;
	public AudioClip[] ropeHitsSoil;
	public AudioClip[] ropeHitsLeaves;
	public AudioClip[] ropeHitsGrass;
	/// <summary>
	/// Physics material name of the surface the aim ray hit, or "matStone" when that collider has
	/// none; AttachRope uses it to pick the hit clips and particles.
	/// </summary>
	string ropeHitMat;

    public float swingForce;
    public float climbForce;
    public Transform ropeOrigin;
    public float crosshairDistance;
    public float crosshairDepthOffset;

    public string[] deathText;
    public CollapsingObject collapsingObject;

    List<GameObject> ropeSegments;
	/// <summary>
	/// Index 0 follows ropeOrigin, the last entry is the hook or end point, and index 1 is the
	/// current anchor nearest the player; wrap corners sit between, newest first.
	/// </summary>
	List<Vector2> ropePoints;
	/// <summary>
	/// Sign of AngleDir at the newest corner, recording which way the rope bends there; when the
	/// sign flips, FixedUpdate removes the corner.
	/// </summary>
	float lastPointAngle;
    /// <summary>
    /// ropeAimed holds while Fire1 is down, ropeLaunched runs from InitRope to DetachRope, ropeHit
    /// records whether the aim ray hit, and ropeAttached is set by AttachRope.
    /// </summary>
    bool ropeAimed, ropeLaunched, ropeHit, ropeAttached;
    /// <summary>
    /// ropeLength is how far the hook flies before it attaches: the distance to the hit point, or
    /// ropeMaxDistance on a miss.
    /// </summary>
    float ropeLength, firstSegmentLength;
	int slackPoints;
    Vector2 ropeVector, ropeFirstSegment = new Vector2(), ropeLastSegment = new Vector2();
    Vector2 aimDir, prevRopeOrigin;
	Vector3 ropeLine;
    LineRenderer rope;
    GameObject hookSprite;
    /// <summary>
    /// attachPoint is the anchor the joint pulls toward; ropeLaunchPoint and ropeTarget are where
    /// the hook's flight starts and ends.
    /// </summary>
    Vector2 ropeLaunchPoint, ropeTarget, attachPoint;
    DistanceJoint2D ropeJoint;
    Rigidbody2D rb, connectedBody;
    LayerMask ropeHitMask;

	//audio.
	AudioSource movementAudio;
	AudioSource ropeAudio, ropeHitAudio;

	private void Awake()
	{
		// Replaces the prefab reference with a scene copy, so every later use of ropeHook works on
		// that instance.
		ropeHook = Instantiate(ropeHook);

		//aim point instantiation
		if (aimLine) 
		{
			aimLine = Instantiate(aimLine);
			aimLine.transform.parent = ropeOrigin;
			aimLine.transform.localPosition = Vector3.zero;
			// Casting to Vector2 drops z, so the aim line sits at z = 0 in the same plane as the
			// ray casts.
			aimLine.transform.position = (Vector2)aimLine.transform.position;
			aimLine.SetActive(false);
		}
			
		if (ropeOrigin == null) {
			ropeOrigin = transform;
		}

		// Global setting: ray casts that start inside a collider do not report that collider, so
		// rays cast from the player or from a rope corner only report colliders ahead of them.
		Physics2D.queriesStartInColliders = false;

		rb = GetComponent<Rigidbody2D>();
		rope = GetComponent<LineRenderer>();
		rope.positionCount = 2;
		rope.material.mainTextureScale = new Vector2(16.0f, 1.0f);

		ropeJoint = GetComponent<DistanceJoint2D>();
		
		ropeSegments = new List<GameObject>();
		ropePoints = new List<Vector2>();

		controlEnabled = true;
		ropeHitMask = (1 << LayerMask.NameToLayer("World")) | (1 << LayerMask.NameToLayer("CuttingObjects")) | (1 << LayerMask.NameToLayer("World2"));
        ropeHook.SetActive(false);
        hookSprite = ropeHook.transform.GetChild(0).gameObject;
        ropeHook.transform.parent = null;
        ropeLaunched = false;
        ropeAttached = false;
        ropeJoint.enabled = false;
        // attachPoint starts as the joint's connected anchor until a rope is shot.
        attachPoint = ropeJoint.connectedAnchor;

		movementAudio = GetComponent<AudioSource>();
		movementAudio.priority = 140;

		// With two AudioSources on the hook, the first plays launch sounds and the second plays
		// hit sounds; with one, both uses share it.
		AudioSource[] ropeSources = ropeHook.GetComponents<AudioSource>();
		if (ropeSources.Length > 1)
		{
			ropeAudio = ropeSources[0];
			ropeHitAudio = ropeSources[1];
			ropeAudio.priority = 120;
		}
		else
		{
			ropeAudio = ropeSources[0];
			ropeHitAudio = ropeSources[0];
			ropeHitAudio.priority = 128;
		}
	}
	
	private void Update()
	{
		// Recomputed every frame from the mouse; ShootRope computes its own direction from the
		// position it is given.
		aimDir = ((Vector2) Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)transform.position).normalized;
		if (controlEnabled)
		{
			// Aiming can only start while no rope is attached. Releasing Fire1 always ends aiming
			// and slow motion, whether or not aiming had started.
			if (Input.GetButtonDown("Fire1") && !ropeAttached)
			{
				ropeAimed = true;

				if (slowMoAim && GetComponent<SlowMotion>()) 
				{
					GetComponent<SlowMotion> ().SlowMo (true);
				}
				if(aimLine)
				{
					aimLine.SetActive (true);
				}
			}
			if (Input.GetButtonUp("Fire1"))
			{
				ropeAimed = false;

				if (GetComponent<SlowMotion> ())
				{
					GetComponent<SlowMotion> ().SlowMo (false);
				}
			}
		}

		if (ropeAimed) {
			AimRope (Input.mousePosition.x, Input.mousePosition.y);
		}

        if (ropeLaunched)
        {
            DrawRope();
        }

		movementAudio.pitch = Time.timeScale;
		// Loudness rises with the body's speed: 0 at speed 12 or below and full at 18 or above.
		// For example, speed 15 gives 15/6 − 2 = 0.5, times sfxVolume.
		movementAudio.volume = Mathf.Clamp(movementSoundBody.velocity.magnitude / 6f - 2f, 0f, 1f) * SoundVolume.sfxVolume;
	}
	
	private void FixedUpdate()
	{
        if (ropeLaunched)
        {
            if (!ropeAttached)
            {
                // While the hook is closer to the launch point than ropeLength, it keeps flying. A
                // hook with a Rigidbody2D moves by the velocity set in LaunchRope, otherwise by
                // Translate here.
                if (Vector2.Distance(ropeHook.transform.position, ropeLaunchPoint) < ropeLength)
                {
                    if (!ropeHook.GetComponent<Rigidbody2D>())
                    {
                        ropeHook.transform.Translate((ropeTarget - ropeLaunchPoint).normalized * ropeLaunchSpeed * Time.fixedDeltaTime);
                    }
                }
                else if (ropeHit)
                {
                    ropeHook.transform.position = ropeTarget;
                    ropePoints[ropePoints.Count - 1] = ropeTarget;
                    AttachRope(true);
                }

            }

            if (ropePoints.Count > 0)
            {
                // Index 1 is the anchor nearest the player, and index 0 follows the origin as the
                // player moves. InitRope guarantees at least two points.
                attachPoint = ropePoints[1];
                ropePoints[0] = ropeOrigin.position;

            }

            //this line connects last rope point to the hook
            if (!ropeAttached && ropePoints.Count > 0)
            {
                ropePoints[ropePoints.Count - 1] = ropeHook.transform.position;
                firstSegmentLength = Vector2.Distance(ropePoints[1], ropeOrigin.position);
            }

            // The previous step's player-to-anchor vector is the reference direction that
            // GetNearestPointToLine uses to pick a corner.
            Vector2 oldRopeVector = ropeVector;


            if (ropeAttached)
            {
                ropeVector = attachPoint - (Vector2)transform.position;
            }
            else
            {
                ropeVector = attachPoint - (Vector2)transform.position;
            }

            if (ropePoints.Count > 0)
            {
                ropeFirstSegment = ropePoints[1] - (Vector2)transform.position;

            }

            List<Collider2D> collidersHit = new List<Collider2D>();
            // Cast toward the anchor, 0.06 units short, so the surface the anchor sits on is not
            // reported as an obstacle.
            RaycastHit2D[] ropeHits = Physics2D.RaycastAll(transform.position, ropeVector, ropeVector.magnitude - 0.06f, ropeHitMask);

            foreach (RaycastHit2D hit in ropeHits)
            {
                // Dynamic bodies never make a wrap corner; a dynamic body with HazardCutter cuts
                // the rope instead. Only boxes and polygons give corners.
                if (hit.collider.GetComponent<Rigidbody2D>() && hit.collider.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
                {
                    // A dynamic body with HazardCutter cuts the rope and plays its own sound.
                    // DetachRope clears ropeLaunched, so the check below returns early.
                    if (hit.collider.gameObject.GetComponent<HazardCutter>())
                    {
                        DetachRope();
                        AudioSource cutSound = hit.collider.gameObject.GetComponent<AudioSource>();
                        if (cutSound != null)
                        {
                            cutSound.Play();
                        }
                    }
                    continue;
                }
                else if (hit.collider.GetType() == typeof(BoxCollider2D) || hit.collider.GetType() == typeof(PolygonCollider2D))
                {
                    collidersHit.Add(hit.collider);
                }
            }

            // Leaves early when a cutter detached the rope during this step, because ropePoints is
            // now empty.
            if (!ropeLaunched)
            {
                prevRopeOrigin = transform.position;
                return;
            }

            //if there's anything in the way of a direct line to attach point, it will make a corner there
            if (collidersHit.Count > 0)
            {
                //Search for corners
                Vector2 pointToResume = GetNearestPointToLine(collidersHit, attachPoint, oldRopeVector);
                // Inserting at index 1 makes the corner the new anchor, and the old anchor moves
                // to index 2.
                ropePoints.Insert(1, pointToResume);
                // Records which side the rope bends to at the corner, as the sign of the rope
                // direction into the corner crossed with the direction out of it.
                lastPointAngle = AngleDir((pointToResume - (Vector2)transform.position), attachPoint - pointToResume);
                attachPoint = pointToResume;
                ropeJoint.connectedAnchor = attachPoint;

                // The joint now measures from the corner, so only the length between the player
                // and the corner can swing.
                ropeJoint.distance = Vector2.Distance(attachPoint, transform.position);
            }

            ropeVector = attachPoint - (Vector2)transform.position;

            // Unwrap test. The rope bends at the newest corner in the sign stored in
            // lastPointAngle. Once the player swings so the sign of the bend flips, the corner is
            // dropped and the next point becomes the anchor. Mathf.Sign returns 1 for zero, so a
            // zero value counts as positive.
            if (ropePoints.Count > 2)
            {
                Vector2 b = ropePoints[2] - ropePoints[1];
                float d = AngleDir(ropeVector, b);
                if (Mathf.Sign(lastPointAngle) != Mathf.Sign(d))
                {
                    attachPoint = ropePoints[2];
                    ropeJoint.connectedAnchor = attachPoint;
                    ropeJoint.distance = Vector2.Distance(attachPoint, transform.position);
                    ropePoints.RemoveAt(1);
                    if (ropePoints.Count > 2)
                    {
                        // With another corner left, its bend side is stored again for the next
                        // step's test.
                        lastPointAngle = AngleDir(attachPoint - (Vector2)transform.position, ropePoints[2] - attachPoint);
                    }
                }
            }

            ropePoints[0] = ropeOrigin.position;
            // Only an unattached rope whose aim missed is dropped once the hook passes
            // ropeMaxDistance from where it started.
            if (!ropeAttached && !ropeHit && Vector2.Distance(ropeHook.transform.position, ropeLaunchPoint) > ropeMaxDistance)
            {
                DetachRope();
            }
        }

        if (ropeAttached)
        {
            ropeVector = attachPoint - (Vector2)transform.position;

            firstSegmentLength = ropeJoint.distance;

            if (controlEnabled)
            {
                // The rope vector rotated −90° gives the swing tangent. For example, a rope
                // pointing up (0,1) gives (1,0), so positive Horizontal input pushes right.
                Vector2 direction = new Vector2(ropeVector.y, -ropeVector.x).normalized;
                if (automaticPullForce == 0f)
                {
                    rb.AddForceAtPosition(direction * Input.GetAxis("Horizontal") * swingForce * Time.fixedDeltaTime, attachPoint);
                    // Positive Vertical input shortens the joint and climbs toward the anchor;
                    // negative input lengthens it.
                    ropeJoint.distance -= Input.GetAxis("Vertical") * climbForce * Time.fixedDeltaTime;
                }
                else if (pullTime > 0f)
                {
                    // The body is made kinematic for MovePosition and made dynamic again at once.
                    // The joint is shortened by the same step (for example 10 × 0.02 = 0.2 units),
                    // so the joint length follows the move.
                    rb.bodyType = RigidbodyType2D.Kinematic;
                    rb.MovePosition(rb.transform.position + (Vector3)ropeVector.normalized * automaticPullForce * Time.fixedDeltaTime);
                    rb.bodyType = RigidbodyType2D.Dynamic;
                    ropeJoint.distance -= automaticPullForce * Time.fixedDeltaTime;
                    pullTime -= Time.fixedDeltaTime;
                }

            }
        }
        prevRopeOrigin = transform.position;
	}

	private void DrawRopeMultiSegment()
	{
        // Layout: index 0 is the anchor, the last index is the player, and the segment objects
        // fill the indices between, in list order.
        rope.positionCount = ropeSegments.Count + 2;
        rope.SetPosition(rope.positionCount - 1, transform.position);
        rope.SetPosition(0, attachPoint);

        for (int i = 1; i < rope.positionCount-1; i++)
        {
            rope.SetPosition(i, ropeSegments[i - 1].transform.position);
        }
	}

	private void DrawRope()
	{
		slackPoints = 65;

		// There are 63 extra positions for the first span. With two rope points the line has 65
		// positions: 0–63 trace from the origin toward ropePoints[1], and 64 is the hook.
		rope.positionCount = ropePoints.Count + slackPoints - 2;

		for (int i = 0; i < ropePoints.Count; i++)
    	{
        	// Writes the rope points at the tail of the line. The slack loop below then overwrites
        	// index 63, which holds the origin, so later spans are drawn as straight segments.
        	rope.SetPosition(i + slackPoints - 2, ropePoints[i]);
    	}

		ropeLine = (Vector3)ropePoints[1] - ropeOrigin.position;
		float ropeMag = ropeLine.magnitude;
		float realRopeLength;
		for (int i = 0; i < slackPoints - 1; i++)
		{
			Vector3 ropeOffset = Vector3.zero;
			if (ropeAttached)
			{
				realRopeLength = ropeJoint.distance;
				Vector2 ropeSag = Vector2.up;
				// Depth of a triangle whose slanted sides are half the joint length and whose base
				// is half the straight span. For example, a joint length of 10 over a span of 8
				// gives sqrt(25 − 16) = 3. A taut rope gives 0.
				float sagDepth = Mathf.Sqrt(Mathf.Clamp(Mathf.Pow(0.5f  * realRopeLength, 2) - Mathf.Pow(0.5f * ropeMag, 2), 0, Mathf.Infinity)); 
				// A parabola over t from -1 to 1: offset 0 at both ends and -sagDepth at the
				// middle point, so the rope hangs downward.
				float sag = sagDepth * Mathf.Pow((i - (slackPoints - 1f) / 2f) / ((slackPoints - 1f) / 2f), 2) - sagDepth;

				ropeOffset = sag * ropeSag.normalized;
			}
			else
			{
				realRopeLength = ropeLength;
				int swirls = 4;
				Vector2 ropeSwing = new Vector2(ropeLine.y, -ropeLine.x);
				float currentRopeLength = Vector2.Distance(ropeOrigin.position, ropeHook.transform.position);
				// Over a span equal to the current hook distance this gives two full sine waves.
				// The −Time.time × 20 phase makes them travel along the rope.
				float angularFreq = currentRopeLength > 0 ? swirls * Mathf.PI / (currentRopeLength) : 0;
				// Amplitude shrinks as the hook flies out. For example, with ropeLength 10 and the
				// hook at 8.4, amplitude is 1.6/8 = 0.2. At 4 the value 0.75 is clamped to 0.4,
				// and at full length it reaches 0, so the rope straightens.
				float amp = Mathf.Clamp(((realRopeLength - currentRopeLength) / (2 * swirls)), 0, 0.4f);
				float y = amp * Mathf.Sin((angularFreq * (i * (ropeMag/slackPoints)) - Time.time * 20f));
				ropeOffset = ropeSwing.normalized * y;

			}

			// Casts from the point on the straight line along the offset; if a masked surface is
			// in the way, the offset is cut to the hit distance so the drawn rope does not pass
			// into geometry.
			RaycastHit2D hit = Physics2D.Raycast(ropeOrigin.position + ropeLine.normalized * i * (ropeMag / slackPoints), ropeOffset, ropeOffset.magnitude, ropeHitMask);
			if(hit)
			{
				ropeOffset = ropeOffset.normalized * hit.distance;
			}

			rope.SetPosition(i, ropeOrigin.position + ropeLine.normalized * i * (ropeMag / slackPoints) + ropeOffset);
		}
		// Pins the line's ends exactly to the origin and the hook, whatever the loops wrote there.
		rope.SetPosition(0, ropeOrigin.position);
		rope.SetPosition(rope.positionCount - 1, ropeHook.transform.position);
	}

	//Raycasting method between two position vectors
	private bool CheckLineOfSight(Vector2 startP, Vector2 endP)
	{
		// Returns true only when no masked collider lies on the segment, excluding its last 0.06
		// units, so a surface at endP itself does not count.
		RaycastHit2D hit = Physics2D.Raycast(startP, endP - startP, Vector2.Distance(startP, endP) - 0.06f,  ropeHitMask);
		if (hit)
		{
			return false;
		}
		return true;
	}

	//AimRope determines the direction the rope should go by rotating the aim line
	public void AimRope (float x, float y)
	{
			if (aimLine) {
				// Turns the aim line's forward axis toward the mouse point at z = 0, with world
				// right as the up hint.
				aimLine.transform.LookAt((Vector2)Camera.main.ScreenToWorldPoint(new Vector2(x, y)), Vector3.right);
			}
	}

	//The method ShootRope fires the rope to set above mentioned direction and then attaches it
	public void ShootRope(float x, float y)
	{
		aimDir = ((Vector2) Camera.main.ScreenToWorldPoint(new Vector2(x, y)) - (Vector2)transform.position).normalized;
		if (aimLine) {
			aimLine.SetActive (false);
		}

		// A shot while attached releases the rope instead of firing a new one.
		if (ropeAttached)
		{
            DetachRope();
        }
        else if (!ropeAttached)
        {
            RaycastHit2D aimHit = Physics2D.Raycast(transform.position, aimDir, ropeMaxDistance, ropeHitMask);
            if (aimHit)
            {
                ropeHit = true;
                // Hitting a dynamic body sets ropeHit and then returns without launching.
                if (aimHit.collider.GetComponent<Rigidbody2D>() && aimHit.collider.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic)
                {
                    return;
                }

                if (aimHit.collider.GetComponent<CollapsingObject>())
                {
                    // Remembered so AttachRope can call StartDelay on it.
                    collapsingObject = aimHit.collider.GetComponent<CollapsingObject>();
                }

                attachPoint = aimHit.point;
                if (aimHit.collider.sharedMaterial != null)
                {
                    ropeHitMat = aimHit.collider.sharedMaterial.name;
                }
                else
                {
                    ropeHitMat = "matStone";
                }
                LaunchRope(attachPoint);

            }
            else
            {
                // A miss still launches, to a point ropeMaxDistance out from ropeOrigin, so the
                // rope flies out and is then dropped by FixedUpdate.
                Vector2 missPoint = (Vector2)ropeOrigin.position + aimDir.normalized * ropeMaxDistance;
                ropeHit = false;
                LaunchRope(missPoint);
            }
        }
    }

	public void InitRope(Vector2 p1, Vector2 p2)
    {
		//initial rope before anything else is set
        ropePoints.Clear();
        firstSegmentLength = 0f;
        ropePoints.Add(p1);
        ropePoints.Add(p2);
        ropeHook.gameObject.SetActive(true);
        ropeLaunched = true;

        DrawRope();
		rope.enabled = true;
    }

    public void LaunchRope(Vector2 targetPoint)
    {
        ropeLaunchPoint = ropeOrigin.position;
        ropeTarget = targetPoint;

        Vector2 displacement = ropeTarget - ropeLaunchPoint;
        if (displacement != Vector2.zero)
        {
            // Rotates the sprite so its up axis faces the target. For example, a target to the
            // right, (1,0), gives 0° − 90° = −90°, which turns the sprite's up axis to (1,0).
            float rot_z = Mathf.Atan2(displacement.y, displacement.x) * Mathf.Rad2Deg;
            hookSprite.transform.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);
        }
        ropeHook.transform.position = ropeLaunchPoint;
        if (ropeHook.GetComponent<Rigidbody2D>())
        {
            ropeHook.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            ropeHook.GetComponent<Rigidbody2D>().velocity = displacement.normalized * ropeLaunchSpeed;
        }
		if (ropeHit)
		{
			ropeLength = Vector2.Distance(transform.position, attachPoint);
		} else
		{
			ropeLength = ropeMaxDistance;
		}
        InitRope(transform.position, ropeHook.transform.position);

		if (ropeSounds.Length > 0)
		{
			int i = Random.Range(0, ropeSounds.Length);
			ropeAudio.volume = SoundVolume.sfxVolume;
			ropeAudio.clip = ropeSounds[i];
			// Random pitch within ±15% of normal, scaled by the time scale. For example,
			// Random.value 0.9 gives 1.12.
			ropeAudio.pitch = (1f + .3f * (Random.value - .5f)) * Time.timeScale;
			ropeAudio.Play();
		}
	}

    private void LaunchRopeMultiSegment()
    {
        Vector3 attachDisplacement = (Vector3)attachPoint - transform.position;
        // Example: a distance of 5 with a segment length of 1 gives 5, so 4 objects are created at
        // 1, 2, 3 and 4 units from the anchor toward the player. At least 2 are needed for the
        // indexing below.
        int segments = Mathf.RoundToInt(attachDisplacement.magnitude / ropeSegmentLength);
        ropeSegments.Clear();
        for (int i = 0; i < segments-1; i++)
        {
            GameObject ropeSegment = Instantiate(ropeSegmentPrototype);
            ropeSegments.Add(ropeSegment);
        }

        for (int i = 0; i < ropeSegments.Count; i++)
        {
            ropeSegments[i].transform.position = (Vector3)attachPoint - attachDisplacement.normalized * ropeSegmentLength * (i + 1);
        }

        for (int i = 1; i < segments-1; i++)
        {
            ropeSegments[i].GetComponent<HingeJoint2D>().autoConfigureConnectedAnchor = false;
            // Each segment's hinge is linked to the segment before it, which lies nearer the
            // anchor.
            ropeSegments[i].GetComponent<HingeJoint2D>().connectedBody = ropeSegments[i - 1].GetComponent<Rigidbody2D>();
            ropeSegments[i].GetComponent<HingeJoint2D>().autoConfigureConnectedAnchor = true;
        }

        ropeSegments[0].GetComponent<HingeJoint2D>().autoConfigureConnectedAnchor = false;

        ropeSegments[0].GetComponent<HingeJoint2D>().anchor = transform.InverseTransformPoint(attachPoint);
        // The player's joint connects to the last segment, the one nearest the player.
        ropeJoint.connectedBody = ropeSegments[segments - 2].GetComponent<Rigidbody2D>();
        ropeJoint.enabled = true;
        ropeAttached = true;
        rope.enabled = true;
    }

    public void AttachRope(bool playSound)
    {
        ropePoints[ropePoints.Count - 1] = ropeHook.transform.position;
        ropeLastSegment = ropePoints[ropePoints.Count - 1] - ropePoints[ropePoints.Count - 2];

        // Casts from the previous point toward the hook, 10% past it, so the rope end sits exactly
        // on the surface it reached.
        RaycastHit2D surfaceHit = Physics2D.Raycast(ropePoints[ropePoints.Count - 2], ropeLastSegment, ropeLastSegment.magnitude * 1.1f, ropeHitMask);
        if (surfaceHit)
        {
            ropePoints[ropePoints.Count - 1] = surfaceHit.point;
        }

        // The anchor is index 1, which is either the nearest wrap corner or the end point itself.
        attachPoint = ropePoints[1];

        if (collapsingObject != null)
        {
            collapsingObject.StartDelay();
        }
        if (ropeHook.GetComponent<Rigidbody2D>())
        {
            // Freezes a physics hook in place now that it is attached.
            ropeHook.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            ropeHook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            ropeHook.GetComponent<Rigidbody2D>().angularVelocity = 0;
        }

        ropeJoint.enabled = true;
        ropeJoint.connectedAnchor = attachPoint;
		ropeVector = ropePoints[1] - (Vector2)transform.position;
        // The joint starts at the current straight distance, so attaching does not yank the
        // player.
        ropeJoint.distance = ropeVector.magnitude;
        ropeAttached = true;

        pullTime = automaticPullTime;

        // Generic clips and particles are the default. A material only overrides them when its
        // clip array is non-empty, and names that match no check keep the generic set.
        AudioClip[] ropeClips = ropeHitsGeneric;
        GameObject particles = ImpactParticles.s_particlesGeneric;

        if (ropeHitMat == "matWood" && ropeHitsWood.Length > 0)
        {
            ropeClips = ropeHitsWood;
            particles = ImpactParticles.s_particlesWood;
        }
        if (ropeHitMat == "matMetal" && ropeHitsMetal.Length > 0)
        {
            ropeClips = ropeHitsMetal;
            particles = ImpactParticles.s_particlesMetal;
        }
        if (ropeHitMat == "matStone" && ropeHitsStone.Length > 0)
        {
            ropeClips = ropeHitsStone;
            particles = ImpactParticles.s_particlesStone;
        }
        if (ropeHitMat == "matFlesh" && ropeHitsFlesh.Length > 0)
        {
            ropeClips = ropeHitsFlesh;
            particles = ImpactParticles.s_particlesFlesh;
        }
        if (ropeHitMat == "matSoil" && ropeHitsSoil.Length > 0)
        {
            ropeClips = ropeHitsSoil;
            particles = ImpactParticles.s_particlesSoil;
        }
        if (ropeHitMat == "matLeaves" && ropeHitsLeaves.Length > 0)
        {
            ropeClips = ropeHitsLeaves;
            particles = ImpactParticles.s_particlesLeaves;
        }
        if (ropeHitMat == "matGrass" && ropeHitsGrass.Length > 0)
        {
            ropeClips = ropeHitsGrass;
            particles = ImpactParticles.s_particlesGrass;
        }

        if (playSound && ropeClips.Length > 0)
        {
            int i = Random.Range(0, ropeClips.Length);
            ropeHitAudio.volume = SoundVolume.sfxVolume;
            ropeHitAudio.clip = ropeClips[i];
            ropeHitAudio.pitch = (1f + .3f * (Random.value - .5f)) * Time.timeScale;
            ropeHitAudio.Play();
        }

        if (particles != null)
        {
            GameObject particle = Instantiate(particles);
            // The particles are placed at attachPoint.
            particle.transform.position = attachPoint;
        }
    }

    public void DetachRope()
	{
		// In long jump mode, the first release also ends player control.
		if(FindObjectOfType<LevelController>().longJumpMode)
		{
			controlEnabled = false;
		}

		if(!LevelController.timerStarted)
		{
			// The first detach starts the level timer.
			LevelController.timerStarted = true;
		}

        rope.enabled = false;
        ropeJoint.enabled = false;
        ropeLaunched = false;
        ropeAttached = false;
        ropeHook.gameObject.SetActive(false);
        collapsingObject = null;

		// Only LaunchRopeMultiSegment fills this list.
		foreach(GameObject segment in ropeSegments)
        {
			Destroy(segment);
		}
		ropeSegments.Clear();
		ropePoints.Clear();
	}

	float AngleDir(Vector2 a, Vector2 b)
	{
		// Negative 2D cross product of a and b; its sign tells which side b turns to from a. For
		// example, a = (1,0), b = (0,1) gives −1, while a = (0,1), b = (1,0) gives 1.
		return -a.x * b.y + a.y * b.x;
	}


	/// <summary>
	/// Over every corner of the given colliders, returns the one whose direction from startPoint is
	/// closest in angle to −line, that is, back toward the player along the previous rope. Ties go
	/// to the later corner. Vector2.zero is returned when there are no corners.
	/// </summary>
	Vector2 GetNearestPointToLine(List<Collider2D> colliders, Vector2 startPoint, Vector2 line)
	{
		float bestAngle = Mathf.Infinity;
		Vector2 bestPoint = Vector2.zero;

		foreach (Collider2D col in colliders)
		{
			if (col.GetType() == typeof(BoxCollider2D))
			{
				BoxCollider2D box = (BoxCollider2D)col;
				Vector2[] corners = new Vector2[4];
				float upperY;
				float lowerY;
				float rightX;
				float leftX;

				if (box.autoTiling)
				{
					// For auto-tiling boxes, the corners come from the sprite's drawn size
					// centered on the object, not from the collider's offset.
					upperY = box.GetComponent<SpriteRenderer>().size.y / 2f;
					lowerY = -box.GetComponent<SpriteRenderer>().size.y / 2f;

					rightX = box.GetComponent<SpriteRenderer>().size.x / 2f;
					leftX = -box.GetComponent<SpriteRenderer>().size.x / 2f;
				}
				else
				{
					upperY = box.offset.y + box.size.y / 2f;
					lowerY = box.offset.y - box.size.y / 2f;

					leftX = box.offset.x - box.size.x / 2f;
					rightX = box.offset.x + box.size.x / 2f;
				}

				corners[0] = box.transform.TransformPoint(new Vector2(leftX, upperY));
				corners[1] = box.transform.TransformPoint(new Vector2(rightX, upperY));

				corners[2] = box.transform.TransformPoint(new Vector2(leftX, lowerY));
				corners[3] = box.transform.TransformPoint(new Vector2(rightX, lowerY));

				foreach (Vector2 corner in corners)
				{
					float angleTo = Vector2.Angle(corner - startPoint, -line);
					if (angleTo <= bestAngle)
					{
						bestAngle = angleTo;
						bestPoint = corner;
					}
				}
			}
			else if (col.GetType() == typeof(PolygonCollider2D))
			{
				PolygonCollider2D poly = (PolygonCollider2D)col;
				// Only the vertices of the collider's first path are used, converted to world
				// space below.
				Vector2[] corners = poly.points;
				foreach (Vector2 point in corners)
				{
					Vector2 worldPoint = col.transform.TransformPoint(point);
					float angleTo = Vector2.Angle(worldPoint - startPoint, -line);
					if (angleTo <= bestAngle)
					{
						bestAngle = angleTo;
						bestPoint = worldPoint;
					}
				}
			}
		}
		return bestPoint;
	}
}
