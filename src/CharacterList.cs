using UnityEngine;

/// <summary>
/// The character prefabs, index for index with GameManager.characters; the chosen one becomes
/// LevelController.playerPrototype.
/// </summary>
public class CharacterList : MonoBehaviour {

	public GameObject[] playerPrototypes;
}
