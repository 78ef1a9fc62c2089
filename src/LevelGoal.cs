/*
 * Ends the level in a win when an object tagged Player enters this trigger during the play state.
 * It calls LevelController.Win at most once.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class LevelGoal : MonoBehaviour {

	public bool isEnabled;
	bool triggered;
	LevelController lc;

	// Use this for initialization
	void Start () {
		lc = FindObjectOfType<LevelController>();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// The tutorial, intro, win and lose states are all ignored, so touching the goal
		// mid-tutorial does nothing.
		if(LevelController.gameState != LevelController.GameState.play)
		{
			return;
		}
		
		if(isEnabled && !triggered)
			if(col.gameObject.tag == "Player")
		{
			lc.Win();
			triggered = true;
		}
	}
}
