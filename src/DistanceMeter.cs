using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DistanceMeter : MonoBehaviour
{
	public bool trackDead;
    public Vector3 multiplier;
	public Text[] distanceTexts;
    public TextMeshProUGUI[] distanceTextMeshes;
	public string suffix;
	public float distanceTraveled;
    private Transform trackedObject;
	private Vector3 startPos;
	private LevelController lc;
	
    // Start is called before the first frame update
    void Start()
    {
        trackedObject = GameObject.FindGameObjectWithTag("PlayerBody").transform;
        startPos = trackedObject.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(trackedObject == null)
		{
			trackedObject = GameObject.FindGameObjectWithTag("PlayerBody").transform;
		}
		// Only the x part of the multiplier feeds the display.
		float x_dist = (trackedObject.position - startPos).x*multiplier.x;
		
        // With trackDead set, the meter keeps updating after play ends.
        if(LevelController.gameState == LevelController.GameState.play || trackDead)
		{
			// Only forward x progress counts. Moving back below the start shows zero.
			distanceTraveled = Mathf.Clamp(x_dist, 0f, Mathf.Infinity);
			
			// For example, 2345.678 gives kms 2 and the text "2 km 345.68" plus the
			// suffix. Below 1000 the km part is left out.
			int kms = (int)Mathf.Floor((Mathf.Abs(distanceTraveled)/1000f));
			string meters = (Mathf.Abs(distanceTraveled) - kms*1000f).ToString("F2");
			string kmFormatted = string.Empty;
			if(kms > 0)
			{
				kmFormatted = kms + " km ";
			}
			if(distanceTraveled < 0f)
			{
				kmFormatted = "-" + kmFormatted;
			}
			
			string distanceString = kmFormatted + meters + suffix;
			
			foreach(Text distanceText in distanceTexts)
			{
				distanceText.text = distanceString;
			}
            foreach(TextMeshProUGUI distanceTextMesh in distanceTextMeshes)
			{
				distanceTextMesh.text = distanceString;
			}
		}
    }
}
