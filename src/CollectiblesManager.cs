/*
 * Collects things by tapping: the screen point becomes a world point, and every tap-collectable
 * collider within 0.5 units of it is collected.
 */
using UnityEngine;

public class CollectiblesManager : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}



	public void TapScreen (Vector2 loc) {
		Vector3 clickPos = Camera.main.ScreenToWorldPoint(loc);
		Collider2D[] results = Physics2D.OverlapCircleAll(clickPos, 0.5f);

		foreach (Collider2D result in results) {
			
			if (result.GetComponent<Collectible>() && result.GetComponent<Collectible>().tapCollect) {
				result.GetComponent<Collectible>().Collect();
			}
		}
	}
}
