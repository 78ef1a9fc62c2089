/*
 * Holds references to one level-select entry: its button, lock icon, three star icons and record
 * text. Init fills them by looking up fixed child paths.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public Button button;
	public GameObject iconsParent;
	public GameObject lockIcon;
	public GameObject[] starIcons;
	public Text levelRecord;

	public void Init () {
		button = transform.Find("Button").GetComponent<Button>();
		iconsParent = transform.Find("IconParent").gameObject;
		lockIcon = transform.Find("LockIcon").gameObject;
		// Init writes into the existing starIcons array, so that array must already have at least
		// three slots.
		starIcons[0] = transform.Find("IconParent/EnabledStar1").gameObject;
		starIcons[1] = transform.Find("IconParent/EnabledStar2").gameObject;
		starIcons[2] = transform.Find("IconParent/EnabledStar3").gameObject;
		levelRecord = transform.Find("IconParent/RecordText").GetComponent<Text>();
	}
}
