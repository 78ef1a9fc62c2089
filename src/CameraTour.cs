/*
 * Flies the camera through the TourPoints on cubic Bezier curves while game time is frozen, then
 * hands control to LevelController. StartTour sets up the first segment and sets Time.timeScale to
 * 0. Update advances a 0-to-1 factor for each segment, and StopTour restores time and starts play.
 * The start fields hold the camera state at the beginning of the current segment.
 */
using UnityEngine;

[System.Serializable]
public class TourPoint
{
    public Transform point;
    public float zoomFactor;
    public float cameraSpeed;
    // the control vector
    public Vector3 dir;
}

public class CameraTour : MonoBehaviour
{
    public TourPoint[] points;

    int currentPoint;

    Vector3 startPoint;
    float startZoom;
    float startSpeed;
    Vector3 startDir;

    Vector3 heading;

    float speed;
    bool started;
    public bool finished;

    float factor;

    LevelController lc;

    // Start is called before the first frame update
    void Start()
    {
        if(!lc)
        {
            lc = FindObjectOfType<LevelController>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (started)
        {
            Camera.main.transform.position = GetBezierPosition(factor);
            // Clamp gives the target zoom, raised to the interpolated size and capped at 100.
            // Zooming in from 10 to 5 gives 7.5 at factor 0.5, while zooming out from 5 to 10
            // jumps straight to 10.
            Camera.main.orthographicSize = Mathf.Clamp(points[currentPoint].zoomFactor, Mathf.Lerp(startZoom, points[currentPoint].zoomFactor, factor), 100);
            speed = Mathf.Lerp(startSpeed, points[currentPoint].cameraSpeed, factor);
            if (!lc.paused)
            {
                // Dividing by the straight distance makes speed roughly units per second: speed 5
                // over 20 units takes 4 seconds. Unscaled time is needed because timeScale is 0.
                factor += Time.unscaledDeltaTime * speed / Vector3.Distance(startPoint, points[currentPoint].point.position);
            }

            if (factor >= 1)
            {
                heading = Vector3.Normalize(points[currentPoint].point.transform.position - points[currentPoint - 1].point.transform.position);

                startPoint = Camera.main.transform.position;
                startZoom = Camera.main.orthographicSize;
                startSpeed = speed;
                // The next curve leaves this point along its dir, and GetBezierPosition arrives at
                // each point along its dir, so the path stays smooth across points.
                startDir = points[currentPoint].dir;
                currentPoint++;
                factor = 0;
            }

            if (currentPoint >= points.Length)
            {
                StopTour();
            }
        }
    }

    /// <summary>
    /// Needs at least two points. The tour runs only when the cameraTour pref is 1; otherwise
    /// control goes straight to StopTour.
    /// </summary>
    public void StartTour()
    {
        if (PlayerPrefs.HasKey("cameraTour") && PlayerPrefs.GetInt("cameraTour") == 1)
        {
            startPoint = points[0].point.transform.position;
            startZoom = points[0].zoomFactor;
            startSpeed = points[0].cameraSpeed;
            startDir = points[0].dir;

            Camera.main.transform.position = startPoint;
            Camera.main.orthographicSize = startZoom;
            currentPoint = 1;
            factor = 0;
            speed = points[0].cameraSpeed;
            heading = Vector3.Normalize(points[currentPoint].point.transform.position - points[0].point.transform.position);
            started = true;
            LevelController.gameState = LevelController.GameState.intro;
            Time.timeScale = 0;
        }
        else
        {
            Debug.Log("camera tour already run");
            StopTour();
        }
    }

    public void StopTour()
    {
        Camera.main.transform.position = points[points.Length - 1].point.position;
        finished = true;
        started = false;
        if (!lc)
        {
            lc = FindObjectOfType<LevelController>();
        }
        Time.timeScale = 1;
        lc.StartPlay();
    }

    Vector3 GetBezierPosition(float t)
    {
        Vector3 P0 = startPoint;
        Vector3 P1 = startPoint + startDir;
        Vector3 P3 = points[currentPoint].point.transform.position;
        Vector3 P2 = P3 - points[currentPoint].dir;

        return (Mathf.Pow(1 - t, 3f) * P0 + 3 * Mathf.Pow(1 - t, 2f) * t * P1 + 3 * (1 - t) * Mathf.Pow(t, 2f) * P2 + Mathf.Pow(t, 3f) * P3);
    }
}
