/*
 * Keeps the currency balance in a static field shared by all code. AddCurrency updates the balance
 * at once and, if a CurrencyCounter exists, asks it to show the change after the delay.
 * RemoveCurrency only lowers the number.
 */
using UnityEngine;
using TMPro;

public class InGameStore : MonoBehaviour
{
	public static int currencyAmount;
	
	public static void AddCurrency(float delay, int amount)
	{
		currencyAmount += amount;
		
		if(FindObjectOfType<CurrencyCounter>() != null)
		{
			FindObjectOfType<CurrencyCounter>().AddCurrencyWithDelay(delay, amount);
		}
	}
	
	public static void RemoveCurrency(int amount)
	{
		currencyAmount -= amount;
	}
}
