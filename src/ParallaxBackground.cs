/*
 * Shifts its object by the main camera's displacement from the level spawn point times
 * scrollSpeed. At 1 it moves with the camera and at 0 it stays put. InitParallax must run first to
 * record both start positions.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour {

    public float scrollSpeed;
    Vector3 startPos;
    Vector3 cameraStartPos;
    LevelController lc;

    public void InitParallax()
    {
        startPos = transform.position;

        lc = FindObjectOfType<LevelController>();
        cameraStartPos = lc.spawnPoint.position;

    }
    // Update is called once per frame
    void Update()
    {
        transform.position = startPos + ((Camera.main.transform.position - cameraStartPos) * scrollSpeed);
    }
}
