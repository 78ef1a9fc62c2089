/*
 * Draws a slack rope between two transforms as a downward parabola on a LineRenderer, also in edit
 * mode. The sag depth comes from how much the fixed rope length exceeds the current distance
 * between the ends. The ends are pinned to the two transforms every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (LineRenderer))]
public class LineSlacking : MonoBehaviour {

	public Transform startPoint;
	public Transform endPoint;
	public float lineLength;
	public int pointsCount;

	LineRenderer lr;
	Vector3 slackLine;

	public float textureScale = 0.1f;
	// Use this for initialization
	void Start () {
		lr = GetComponent<LineRenderer>();
		lr.positionCount = pointsCount;
		slackLine = endPoint.position - startPoint.position;
		// The rope can't be shorter than the starting gap, so a straight line is the least slack.
		lineLength = Mathf.Clamp(lineLength,slackLine.magnitude,Mathf.Infinity);
		// This changes the shared material, so every renderer using it gets the same tiling.
		lr.sharedMaterial.mainTextureScale = new Vector2(textureScale,1.0f);
	}
	
	// Update is called once per frame
	void Update () {

		slackLine = endPoint.position - startPoint.position;

		Vector2 perpendicularLine = Vector2.up;
		// Points are spaced evenly along the straight line between the ends; the sag is added
		// along world up, not perpendicular to the line.
		float xInterval = slackLine.magnitude / (pointsCount-1);

		for(int i=0; i<pointsCount-1; i++)
		{
			// Sag depth is the half-length leg of a right triangle, floored at 0 when the ends are
			// farther apart than lineLength. Length 10 over a gap of 8 gives sqrt(25 - 16) = 3.
			float k = Mathf.Sqrt(Mathf.Clamp(
				Mathf.Pow(0.5f*lineLength,2) - 
				Mathf.Pow(0.5f*slackLine.magnitude,2)
				,0,Mathf.Infinity));

			// The index maps to t from -1 to 1, and the offset k·(t² - 1) is 0 at the ends and -k
			// in the middle. With 5 points and k = 3, point 1 has t = -0.5 and sits 2.25 below the
			// line.
			float yPos =  k*(Mathf.Pow((i-(pointsCount-1)/2.0f) / ((float)(pointsCount-1)/2), 2) - 1);

			Vector3 perpendicularSlack = yPos*perpendicularLine.normalized;
			lr.SetPosition(i, startPoint.position + i*xInterval*slackLine.normalized + perpendicularSlack);
		}
		// The last point is outside the loop, so both ends are set here to meet the transforms
		// exactly.
		lr.SetPosition(0,startPoint.position);
		lr.SetPosition(lr.positionCount-1, endPoint.position);
	}
}
