/*
 * Shows the saved record distance as text. The same string goes to a legacy Text, a TextMeshPro
 * label, or both on this object. Start fills it, and MainMenu.Init can refresh it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RecordTextDisplay : MonoBehaviour
{

    Text recordText;
    TextMeshProUGUI recordTextMesh;

    // Use this for initialization
    void Start()
    {
        recordText = GetComponent<Text>();
        recordTextMesh = GetComponent<TextMeshProUGUI>();

        UpdateRecord();
    }

    public void UpdateRecord()
    {
        // For example, 2345.678 gives "2 km 345.68 m". Below 1000 the km part is left out.
        int kms = (int)Math.Floor(GameManager.recordDistance / 1000);
        string meters = (GameManager.recordDistance - (kms * 1000)).ToString("F2");
        string kmFormatted = String.Empty;
        if (kms > 0)
            kmFormatted = kms + " km ";
        string recordString = "Current record: " + kmFormatted + meters + " m";
        //Different text fields have different methods to change them
        if (recordText)
        {
            recordText.text = recordString;
        }
        if (recordTextMesh)
        {
            recordTextMesh.text = recordString;
        }
    }
}
