/*
 * Swings the player body on a rope around the level's initial attach point until Launch releases
 * it. Start sets the joint and rope line to that point. FixedUpdate pushes the body sideways along
 * the swing each physics step until detached. Update keeps the rope end and movement sound in
 * step. Launch hands over to the jetpack only during unpaused play.
 */
using UnityEngine;
using TMPro;

public class LongJump : MonoBehaviour
{
    public bool detached;
    public float startForce;
    public float maxVelocity;
    public Rigidbody2D body;
    [Tooltip("copy the ID of the associated leaderboard from JetpackConstants")]
    public Transform ropeStartPoint;
    public string leaderBoardId;

    LevelController lc;
    DistanceJoint2D joint;
    LineRenderer lr;
    AudioSource movementAudio;

    Vector2 forceDir;

    PlayerPowersManager powersManager;

    // Start is called before the first frame update
    void Start()
    {
        lc = FindObjectOfType<LevelController>();
        if(!ropeStartPoint){
            ropeStartPoint = transform;
        }
        joint = GetComponent<DistanceJoint2D>();
        // The rope length is fixed to the starting gap, so the body swings at that radius.
        joint.distance = Vector3.Distance(ropeStartPoint.position, lc.initialAttachPoint.position);
        joint.connectedAnchor = lc.initialAttachPoint.position;
        lr = GetComponent<LineRenderer>();
        lr.positionCount = 2;
        lr.SetPosition(1, lc.initialAttachPoint.position);
        movementAudio = GetComponent<AudioSource>();
        movementAudio.priority = 140;
        forceDir = Vector2.zero;
        lr.material.mainTextureScale = new Vector2(16f, 1f);

        powersManager = FindObjectOfType<PlayerPowersManager>();
        if(powersManager){
            powersManager.HideControls();
        }
    }

    void Update(){
        lr.SetPosition(0, ropeStartPoint.position);
        movementAudio.pitch = Time.timeScale;
        // Silent up to speed 20 and full at 30 or more; for example, speed 25 gives 25/10-2 = 0.5,
        // times the sfx setting.
        movementAudio.volume = Mathf.Clamp(body.velocity.magnitude / 10 - 2, 0f, 1f) * SoundVolume.sfxVolume;
    }

    void FixedUpdate()
    {
        // The offset (dx, dy) becomes (dy, -dx), at right angles to the rope; with the attach
        // point 5 units above, the push is (5, 0), to the right.
        forceDir.x = (lc.initialAttachPoint.position - body.transform.position).y;
        forceDir.y = -(lc.initialAttachPoint.position - body.transform.position).x;
        if(!detached){
            // Force is only added below maxVelocity, which caps the swing speed.
            if(body.velocity.magnitude < maxVelocity){
                body.AddForce(forceDir.normalized * startForce);
            }
        }
    }

    public void Launch(){
        if(!lc.paused && LevelController.gameState == LevelController.GameState.play){
            if(!powersManager){
                powersManager = FindObjectOfType<PlayerPowersManager>();
            }
            if(powersManager){
                powersManager.ShowControls();
                powersManager.EnableJetpack();
            }
            // The detached flag stops FixedUpdate's pushes, and disabling the joint frees the
            // body.
            detached = true;
            joint.enabled = false;
            lr.enabled = false;
            if(lc.instructionText){
                lc.instructionText.text = "press and hold to use jetpack";
            }
        }
    }
}
