/*
 * Draws a slack rope between two points with a LineRenderer, and lets the horizontal and vertical
 * input axes move the end point. Each frame the points are spaced evenly along the straight line,
 * then pushed sideways by a sine wave. The wave's height grows as the rope's set length exceeds
 * the straight distance.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class RopeSlack : MonoBehaviour {

	public Transform startPoint;
	public Transform endPoint;
	public float moveSpeed;
	public float lineLength;
	public int numWaves;
	public float amp;

	private int numPoints;
	private float waveLength;
	private Vector3[] ropePoints;
	private LineRenderer lr;



	void Start () {
		lr = GetComponent<LineRenderer>();

		// Eight points per wave plus one closing point; 3 waves give 25 points.
		numPoints = numWaves*8 + 1;
		ropePoints = new Vector3[numPoints];
	}
	

	
	void Update () {
		UpdatePoints();
		DrawRope();

		// The end point moves after drawing, so the rope shows the previous position until the
		// next frame.
		endPoint.Translate(Vector3.right * Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime);
		endPoint.Translate(Vector3.up * Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime);
	}



	void DrawRope () {
		lr.positionCount = numPoints;

		for (int i = 0; i < numPoints; i++) {
			lr.SetPosition(i, ropePoints[i]);
		}
	}


	
	void UpdatePoints () {
		// first and last point are start and end point
		ropePoints[0] = startPoint.position;
		ropePoints[numPoints - 1] = endPoint.position;

		// rope vectors
		Vector3 fullRope = endPoint.position - startPoint.position;

		// vector 90 degrees from rope vector
		Vector2 perpVector = new Vector2(fullRope.y, -fullRope.x);

		// draw wave and points
		amp = fullRope.magnitude/numWaves;
		// Straight spacing between neighbouring points along the start-to-end line.
		float horDist = fullRope.magnitude/(numPoints - 1);
		
		for (int i = 1; i < numPoints - 1; i++) {

			// offset cannot be imaginary, clamp at 0
			float offset = Mathf.Sqrt( Mathf.Clamp( Mathf.Pow(lineLength/(numPoints - 1),2) - Mathf.Pow(horDist, 2), 0, Mathf.Infinity));
			// The offset is the other leg of a right triangle: the hypotenuse is one segment's
			// share of lineLength and the base is the straight spacing. Example: 10 over 4
			// segments is 2.5, and with spacing 1.5 the offset is 2; a taut rope gives 0.
			float wave = Mathf.Sin(Mathf.PI/(fullRope.magnitude/numWaves) * i*horDist);

			// Each inner point sits i spacings along the line and is pushed along the
			// perpendicular by wave*offset. The sine crosses zero every
			// fullRope.magnitude/numWaves, giving one half-swing per segment of that length.
			ropePoints[i] = startPoint.position + (i*horDist) * fullRope.normalized + wave*offset * (Vector3)perpVector.normalized;
		}
	}
}
