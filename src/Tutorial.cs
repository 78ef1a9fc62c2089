/*
 * Steps through a list of tutorial points. Each point waits its delay, then shows its objects,
 * optionally freezes time and sets whether the player can act, and waits for a tap. The tap may
 * have to land on one collider, and it can detach or shoot the rope before moving to the next
 * point. Init must run before Update does anything. Once the last point is finished, play state
 * and time are restored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// One tutorial step: objects to show, a delay before showing them, and flags for player control,
/// rope actions, pausing, and an optional collider the tap must hit.
/// </summary>
[System.Serializable]
public class  TutorialPoint
{
    public GameObject[] tutorialObjects;
    public float delay;
    public bool playerDisabled;
    public bool shootRope;
    public bool detachRope;
    public bool pauseGame;
    public Collider2D singleCollider;
}

public class Tutorial : MonoBehaviour {
    public bool playerDisabledBetweenPoints;
    public bool playerDisabledAtEnd;
    public TutorialPoint[] points;
    public int currentPoint;
    bool tutorialStarted;
    bool pointShowing;
    bool tutorialFinished;
    PlayerController player;
    float timeElapsed;
    LevelController lc;

	// Use this for initialization
	void Start () {
        tutorialFinished = false;
        foreach(TutorialPoint tp in points)
        {
            foreach(GameObject t in tp.tutorialObjects)
            {
                t.SetActive(false);
            }
        }
    }

    public void Init(PlayerController pc)
    {
        lc = FindObjectOfType<LevelController>();
        player = pc;
        currentPoint = 0;
        timeElapsed = 0;
        // Requires at least one point, since it reads points[0].
        if(points[0].playerDisabled)
        {
            player.controlEnabled = false;
        }
        tutorialStarted = true;
    }
	
	// Update is called once per frame
	void Update () {
        if(tutorialStarted && !tutorialFinished && !lc.paused)
        {
            timeElapsed += Time.deltaTime;
            // The countdown runs on scaled time, so a frozen timeScale stops it.
            if (timeElapsed > points[currentPoint].delay)
            {
                ShowPoint();
            }
        }

        if (pointShowing)
        {
            // Taps over UI elements are ignored, so pressing buttons doesn't advance the tutorial.
            if (Input.GetButtonUp("Fire1") && !EventSystem.current.IsPointerOverGameObject())
            {
                TriggerTap(Input.mousePosition.x, Input.mousePosition.y);
            }
        }
    }

    public void TapScreen(float x, float y)
    {
        if (pointShowing)
        {
            TriggerTap(x, y);
        }
    }

    void TriggerTap(float x, float y)
    {
        if (!lc.paused && pointShowing)
        {
            // If we have a single collider we only care about it not UI (hint arrows)
            if (points[currentPoint].singleCollider != null)
            {
                // Converts the tap to world space and finishes the point only if the required
                // collider is among those under it.
                Collider2D[] tapColliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0)));

                foreach(Collider2D col in tapColliders)
                {
                    if(col == points[currentPoint].singleCollider)
                    {
                        FinishPoint(x, y);
                        break;
                    }
                }
            }
            else
            {
                FinishPoint(x, y);
            }
        }
    }

    /// <summary>
    /// Reapplies the time scale and player control of the point being shown, used after the game
    /// has been paused.
    /// </summary>
    public void Resume()
    {
        if(pointShowing)
        {
            if (points[currentPoint].pauseGame)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
            player.controlEnabled = !points[currentPoint].playerDisabled;
        }
        else
        {
            Time.timeScale = 1;
        }

        if(tutorialFinished)
        {
            player.controlEnabled = !playerDisabledAtEnd;
        }
    }

    void ShowPoint()
    {
        foreach (GameObject t in points[currentPoint].tutorialObjects)
        {
            t.SetActive(true);
            if (t.GetComponent<ParticleSystem>())
            {
                t.GetComponent<ParticleSystem>().Play();
            }
        }
        if(points[currentPoint].pauseGame)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
        // Clearing tutorialStarted stops the countdown while the point waits for its tap.
        tutorialStarted = false;
        pointShowing = true;
        timeElapsed = 0;
        player.controlEnabled = !points[currentPoint].playerDisabled;
    }

    void FinishPoint(float x, float y)
    {
        foreach (GameObject t in points[currentPoint].tutorialObjects)
        {
            t.SetActive(false);
        }

        if(points[currentPoint].detachRope)
        {
            player.DetachRope();
        }

        if (points[currentPoint].shootRope)
        {
            player.ShootRope(x, y);
        }

        currentPoint++;

        // Past the last point, the tutorial hands the game back to normal play.
        if (currentPoint >= points.Length)
        {
            tutorialFinished = true;
            LevelController.gameState = LevelController.GameState.play;
            Time.timeScale = 1;
            player.controlEnabled = !playerDisabledAtEnd;
            Debug.Log("Tutorial finished!");
        }
        else
        {
            tutorialStarted = true;
            player.controlEnabled = !playerDisabledBetweenPoints;
        }
        pointShowing = false;

        if (!tutorialFinished)
        {
            // Points with a delay of 0.02 or less are shown in the same call, so a run of such
            // points follows tap by tap with no gap. Otherwise time resumes while the countdown
            // runs.
            if (points[currentPoint].delay <= 0.02f)
            {
                ShowPoint();
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }  
}
