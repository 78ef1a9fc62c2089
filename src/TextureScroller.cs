using UnityEngine;

public class TextureScroller : MonoBehaviour {

    public Vector2 scrollSpeed;
    Material material;

	// Use this for initialization
	void Start () {
        // Renderer.material makes a copy of the material for this object, so other objects are not
        // affected.
        material = GetComponent<Renderer>().material;	
	}
	
	// Update is called once per frame
	void Update () {
        // The offset comes from total elapsed time, so it depends on timeScale and does not build
        // up error.
        material.mainTextureOffset = scrollSpeed * Time.time;
	}
}
