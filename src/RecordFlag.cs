/*
 * Places the flag at x = GameManager.recordDistance at start. When leaderBoardRecord is set, it
 * does not move the flag and, if the user is signed in, only reads the LongJump leaderboard id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class RecordFlag : MonoBehaviour {

    public bool leaderBoardRecord;


    // Use this for initialization
    void Start () {
        if (!leaderBoardRecord)
        {
            transform.position = new Vector3(GameManager.recordDistance, 0, 0);
        }
        else
        {
            if (Social.localUser.authenticated)
            {
                string leaderBoardID = FindObjectOfType<LongJump>().leaderBoardId;
            }
        }
	}
}
