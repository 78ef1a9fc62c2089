/*
 * Connects the scene's SgameConsole to the game. Awake assigns the console's callbacks, and Start
 * then starts the service and finds the DistanceMeter. GameStart and GameEnd forward play and
 * final score to the console. Most callbacks only log. The state callback reports distance
 * travelled, the close callback quits, and the new-session callback reloads the first scene.
 */
using Sgame;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SgameIntegration : MonoBehaviour {
    SgameConsole sgameConsole;
    DistanceMeter distanceMeter;

    /// <summary>
    /// The callbacks are assigned in Awake so they exist before Start calls SgameStart.
    /// </summary>
    void Awake()
    {
        sgameConsole = FindObjectOfType<SgameConsole>();
        sgameConsole.FreePlay = SgameFreePlay;
        sgameConsole.StartChallenge = SgameStartChallenge;
        sgameConsole.RecordGameState = SgameRecordGameState;
        sgameConsole.ContinuePlaying = SgameContinuePlaying;
        sgameConsole.CloseGame = SgameCloseGame;
        sgameConsole.RequireNewSession = SgameRequireNewSession;
        sgameConsole.ConnectionFailed = SgameConnectionFail;
    }

    private void Start()
    {
        Debug.Log(" -- Start Sgame Services --");
        sgameConsole.SgameStart();
        InitializeDistanceMeter();
    }

    public void InitializeDistanceMeter()
    {
        distanceMeter = FindObjectOfType<DistanceMeter>();
    }

    public void GameStart()
    {
        sgameConsole.SgamePlay("GAME MODE", "LEVEL");
    }

    public void GameEnd(long final_score)
    {
        sgameConsole.SgameEnd(final_score);
    }

    void SgameConnectionFail()
    {
        Debug.Log(" -- SgameConnectionFail --");
    }

    void SgameFreePlay()
    {
        Debug.Log(" -- SgameFreePlay --");
    }

    void SgameStartChallenge(string gameMode)
    {
        Debug.Log(" -- SgameStartChallenge --");
    }

    public long SgameRecordGameState()
    {
        Debug.Log(" -- SgameRecordGameState --");
        // Truncates the distance to a whole number, and reports 0 when no DistanceMeter was found.
        if (distanceMeter)
            return (long)distanceMeter.distanceTraveled;
        return 0;
    }

    void SgameContinuePlaying()
    {
        Debug.Log(" -- SgameContinuePlaying --");
    }

    void SgameCloseGame()
    {
        Debug.Log(" -- SgameCloseGame --");
        Application.Quit();
    }

    void SgameRequireNewSession()
    {
        Debug.Log(" -- SgameRequireNewSession --");
        // Build index 0 is loaded, so the whole game restarts from the first scene.
        SceneManager.LoadScene(0);
    }
}
