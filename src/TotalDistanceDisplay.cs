/*
 * Shows the saved total distance once, at Start, split into whole kilometres and the remaining
 * meters to two decimals. It writes to whichever text fields are assigned and is not refreshed
 * later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TotalDistanceDisplay : MonoBehaviour
{

    public Text distanceText;
    public TextMeshProUGUI distanceTextMesh;
    // Use this for initialization
    void Start()
    {
        // For example, 999.5 gives "999.50 m" with no km part.
        int kms = (int)Math.Floor(PlayerPrefs.GetFloat("totalDistance") / 1000);
        string meters = (PlayerPrefs.GetFloat("totalDistance") - (kms * 1000)).ToString("F2");
        string kmFormatted = String.Empty;
        if (kms > 0)
            kmFormatted = kms + " km ";
        string distanceString = "Total distance flown: " + kmFormatted + meters + " m";
        if (distanceText)
        {
            distanceText.text = distanceString;
        }
        if (distanceTextMesh)
        {
            distanceTextMesh.text = distanceString;
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
