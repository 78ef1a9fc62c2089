using UnityEngine;

/// <summary>
/// Keeps the line renderer's vertices on the listed transforms every frame, in edit mode as well as
/// play mode.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class LineThroughPoints : MonoBehaviour {

    public Transform[] linePoints;
    LineRenderer lr;

    // Use this for initialization
    void Start () {
        lr = GetComponent<LineRenderer>();
        // The vertex count is fixed here, so points added to the array later are not drawn until
        // Start runs again.
        lr.positionCount = linePoints.Length;
    }
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < lr.positionCount; i++)
        {
            lr.SetPosition(i, linePoints[i].position);
        }
    }
}
