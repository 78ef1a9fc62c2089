using UnityEngine;

public class ShowGameObject : MonoBehaviour {

    public GameObject selectedObject;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Both methods require selectedObject to be assigned.
    /// </summary>
    public void ShowObject()
    {
        selectedObject.SetActive(true);
    }

    public void HideObject()
    {
        selectedObject.SetActive(false);
    }
}
