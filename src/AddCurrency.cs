/*
 * Adds the configured coin amount to the in-game store when called.
 */
using UnityEngine;

public class AddCurrency : MonoBehaviour {

	public int coinsAmount;

	void Start () {
		
	}
	
	void Update () {
		
	}



	public void AddCoins () {
		InGameStore.AddCurrency(0, coinsAmount);
	}
}
