/*
 * Drives the main menu. Init restores the saved character choice, builds the character grid and
 * shows the main page, while OpenMenu, ShowMainMenu and Escape in Update switch between the main
 * page and the submenus. Browsing through IncrementCharacter or SetPlayer goes into SelectPlayer,
 * which refreshes stats, lock state and purchase options from the shared GameManager.characters
 * and InGameStore.currencyAmount. Only selecting an unlocked character writes
 * GameManager.selectedPlayer, and LoadLevel later reads that to pick the player prototype.
 * BuyCharacter unlocks and pays for the selected character, then rebuilds the grid and the
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;

/*
Functions for the main menu UI input in the beginning of the game,
loads levels and switches between UI pages
*/
public class MainMenu : MonoBehaviour {

    [Header("Character UI Elements")]
    public Text playerName;
    public Text playerDescription;
    public Image jetpackRating;
    public Image fuelRating;
    public Image parachuteRating;
    public Image airbagRating;

    public Text characterUnlockText;
    public GameObject characterUnlockButton;
    public Text discountText;

    public Text selectedCharacterName;
    public Image selectedCharacterIcon;

    /// <summary>
    /// Indexed like GameManager.characters and characterList.playerPrototypes. Each icon needs
    /// child 0 holding the avatar Image and child 1 as the lock overlay holding a price Text.
    /// </summary>
    public GameObject[] characterIcons;
    public GameObject characterHighlight;
    /// <summary>
    /// Index into the character arrays. It can point at a locked character, unlike
    /// GameManager.selectedPlayer.
    /// </summary>
    public int selectedCharacter;
    public CharacterList characterList;


    public GameObject mainMenu;
    public GameObject[] subMenus;

    public ScrollRect characterMenu;
    public GameObject playButton;

    /// <summary>
    /// True while a submenu is shown, so Update can decide what Escape does.
    /// </summary>
    bool subMenuActive;

    //Set all submenus to inactive and show the main menu
    public void Init()
    {
        foreach(GameObject obj in subMenus)
        {
            obj.SetActive(false);
        }
        if (mainMenu)
        {
            mainMenu.SetActive(true);
        }

        // Without a saved selection the first character is used.
        if (PlayerPrefs.HasKey("selectedPlayer"))
        {
            selectedCharacter = PlayerPrefs.GetInt("selectedPlayer");
        }
        else
        {
            selectedCharacter = 0;
        }
        

        // SetMenuPage scrolls the grid to the selected icon, so the restored index must be valid
        // for characterIcons.
        if (characterMenu)
        {
            SetMenuPage();
        }
        // Icons are built before SelectPlayer so the lock overlays, prices and colours are in
        // place when the selection is refreshed.
        InitCharacterIcons();
        SelectPlayer();

        if (FindObjectOfType<RecordTextDisplay>())
            FindObjectOfType<RecordTextDisplay>().UpdateRecord();

        Debug.Log("main menu initialized");
    }
    
    // Update is called once per frame
    void Update () {
		
        //Toggle between main menu and submenu when player presses Escape
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape in a submenu returns to the main page. On the main page it opens submenu 1,
            // so subMenus needs at least two entries.
            if (subMenuActive)
            {
                ShowMainMenu();
            }
            else
            {
                OpenMenu(1);
            }
                
        }


    }

    //Loads a level from the main menu view
    public void LoadLevel(int lvl)
    {
        //Set this at the start of runs so that buying and unlocking doesn't autoscroll the camera anymore
        PlayerPrefs.SetInt("cameraTour", 1);
        // Saving before the scene switch persists prefs such as the camera tour flag set above.
        GameManager.SavePlayerPrefs();
        // Reads GameManager.selectedPlayer, not selectedCharacter, so browsing to a locked
        // character still starts the run with the last unlocked one.
        LevelController.playerPrototype = characterList.playerPrototypes[GameManager.selectedPlayer];
        // lvl is a build index.
        SceneManager.LoadScene(lvl);
    }

    public void QuitGame()
    {
        GameManager.SavePlayerPrefs();
        Application.Quit();
    }

    public void IncrementCharacter(int i)
    {
        // Wrapping is not modular: any overshoot past the end goes to 0 and any value below 0 goes
        // to the last entry. For example, with 5 characters 4 + 1 becomes 0 and 0 - 1 becomes 4.
        selectedCharacter += i;

        if (selectedCharacter >= characterList.playerPrototypes.Length)
        {
            selectedCharacter = 0;
        }
        if(selectedCharacter < 0)
        {
            selectedCharacter = characterList.playerPrototypes.Length - 1;
        }

        SelectPlayer();
    }

    public void SetPlayer(int player)
    {
        selectedCharacter = player;
        SelectPlayer();
    }

    /// <summary>
    /// Refreshes the whole character page for selectedCharacter. Stat bars are drawn only when the
    /// prototype has PlayerPowers. The unlock area takes one of three states by comparing coins
    /// with the full and the discounted price.
    /// </summary>
    public void SelectPlayer()
    {
        HighlightCharacter(selectedCharacter);

        for(int i = 0; i < characterIcons.Length; i++)
        {
            characterIcons[i].transform.GetChild(1).gameObject.SetActive(!GameManager.characters[i].unlocked);
        }
        
        if (playerName)
            playerName.text = GameManager.characters[selectedCharacter].characterName;

        if (playerDescription)
            playerDescription.text = GameManager.characters[selectedCharacter].characterDescription;

        if (characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>())
        {
            // These maxima map each stat onto a 0 to 1 bar fill. For example, a jetpackForce of
            // 1500 fills half the bar, and anything above 3000 is clamped to full.
            float jetpackMaxForce = 3000;
            float jetpackMaxFuel = 30;
            float parachuteMaxTime = 20;
            float airbagMaxTime = 20;

            if (jetpackRating)
            {
                jetpackRating.fillAmount = Mathf.Clamp01(characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().jetpackForce / jetpackMaxForce);
            }
            if (fuelRating)
            {
                fuelRating.fillAmount = Mathf.Clamp01(characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().jetpackFuel / jetpackMaxFuel);
            }
            if (parachuteRating)
            {
                parachuteRating.fillAmount = Mathf.Clamp01(characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().parachuteTime / parachuteMaxTime);

                // The parachute and airbag bars are hidden for characters without that ability,
                // though their fill is still set.
                if (characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().parachute)
                {
                    parachuteRating.gameObject.SetActive(true);
                }
                else
                {
                    parachuteRating.gameObject.SetActive(false);
                }
            }
            if (airbagRating)
            {
                airbagRating.fillAmount = Mathf.Clamp01(characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().airbagTime / airbagMaxTime);
                if (characterList.playerPrototypes[selectedCharacter].GetComponentInChildren<PlayerPowers>().airbag != null)
                {
                    airbagRating.gameObject.SetActive(true);
                }
                else
                {
                    airbagRating.gameObject.SetActive(false);
                }
            }       
        }

        if (GameManager.characters[selectedCharacter].unlocked)
        {
            // Only unlocked characters become the active player.
            GameManager.selectedPlayer = selectedCharacter;

            characterUnlockButton.SetActive(false);
            characterUnlockText.gameObject.SetActive(false);

            playButton.SetActive(true);
            UpdateCharacterIcon();
            FindObjectOfType<AdsManager>().rewardedAdButton.SetActive(false);
        }
        else
        {
            characterUnlockText.gameObject.SetActive(true);
            // When the full price is affordable, the unlock button is shown with white text.
            if (InGameStore.currencyAmount >= GameManager.characters[selectedCharacter].unlockPrice)
            {
                characterUnlockText.text = "Unlock for " + GameManager.characters[selectedCharacter].unlockPrice + " coins";
                characterUnlockText.color = Color.white;
                characterUnlockButton.SetActive(true);
                FindObjectOfType<AdsManager>().rewardedAdButton.SetActive(false);
            }
            else if (InGameStore.currencyAmount >= Mathf.RoundToInt(AdsManager.discountRate * GameManager.characters[selectedCharacter].unlockPrice))
            {
                // When only the rounded discounted price is affordable, the text turns red and the
                // ad manager is offered that price. If discountRate were 0.8, a 1000-coin
                // character would be offered for 800.
                characterUnlockButton.SetActive(false);
                characterUnlockText.text = GameManager.characters[selectedCharacter].unlockPrice + " coins needed to unlock";
                characterUnlockText.color = Color.red;

                FindObjectOfType<AdsManager>().DiscountOpportunity(Mathf.RoundToInt(AdsManager.discountRate * GameManager.characters[selectedCharacter].unlockPrice));
                if (discountText)
                {
                    discountText.text = "Watch a video to unlock now for "+ Mathf.RoundToInt(AdsManager.discountRate * GameManager.characters[selectedCharacter].unlockPrice)+" coins!";
                }
            }
            else if (InGameStore.currencyAmount < Mathf.RoundToInt(AdsManager.discountRate * GameManager.characters[selectedCharacter].unlockPrice))
            {
                // When not even the discounted price is affordable, only the red requirement text
                // remains.
                characterUnlockText.text = GameManager.characters[selectedCharacter].unlockPrice + " coins needed to unlock";
                characterUnlockText.color = Color.red;
                characterUnlockButton.SetActive(false);
                FindObjectOfType<AdsManager>().rewardedAdButton.SetActive(false);
            }
            // A locked character cannot be played.
            playButton.SetActive(false);
        }
    }

    public void SetMenuPage()
    {
        // Forces a layout pass so the viewport and icon positions read below are current.
        Canvas.ForceUpdateCanvases();
        //Get positions
        Vector2 menuPosition = characterMenu.viewport.localPosition;
        // Content y becomes -(viewport y + icon y - 75). With the viewport at 0 and the icon at
        // -300, the content moves to y 375.
        Vector2 playerPosition = characterIcons[selectedCharacter].transform.localPosition;

        //Add offset to make sure the scrollrect doesn't go out of bounds
        Vector2 fixedPosition = new Vector2(0, -(menuPosition.y + playerPosition.y - 75));

        //Set the position on the scroll window
        characterMenu.content.localPosition = fixedPosition;
    }

    //Buys a character and unlocks it
    public void BuyCharacter(bool freePurchase)
    {
        //Index of selected player is used to determine purchased character
        GameManager.UnlockCharacter(selectedCharacter);

        //Remove the currency
        if(!freePurchase)
            InGameStore.RemoveCurrency(GameManager.characters[selectedCharacter].unlockPrice);


        // The purchase sound plays only if an AudioSource is attached, and it uses the current sfx
        // volume.
        if (GetComponent<AudioSource>())
        {
            AudioSource audio = GetComponent<AudioSource>();
            audio.volume = SoundVolume.sfxVolume;
            audio.Play();
        }

        
        // Rebuilding the icons redraws lock overlays and price colours for the reduced coin total.
        // SelectPlayer then shows the character as unlocked and makes it the active player.
        InitCharacterIcons();
        SelectPlayer();
        Debug.Log("Character bought, character menu updated");
    }

    void HighlightCharacter(int i)
    {
        // The highlight is reparented under the icon at selectedCharacter. Zeroing its
        // anchoredPosition places it at that icon's anchors.
        if (characterHighlight && characterHighlight.GetComponent<RectTransform>() != null)
        {
            characterHighlight.transform.parent = characterIcons[selectedCharacter].transform;
            characterHighlight.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        }
    }

    //Initializes icons in character menu, showing lock icons on all locked characters
    void InitCharacterIcons()
    {
        for (int i = 0; i < characterIcons.Length; i++)
        {
            characterIcons[i].transform.GetChild(1).gameObject.SetActive(!GameManager.characters[i].unlocked);

            int price = GameManager.characters[i].unlockPrice;
            string priceToText = price.ToString();
            // Prices over 100000 show in thousands and prices over 1000000 show in millions.
            // 250000 gives "250k" and 2500000 gives "2.5M", because the second check overrides the
            // first.
            if (price > 100000)
            {
                priceToText = (price / 1000).ToString() + "k";
            }
            if (price > 1000000)
            {
                priceToText = (price / 1000000f).ToString() + "M";
            }
            characterIcons[i].transform.GetChild(1).GetComponentInChildren<Text>().text = priceToText;

            // Green means affordable now. Yellow means coins exceed the unrounded discounted
            // price. Red means neither.
            if (InGameStore.currencyAmount >= GameManager.characters[i].unlockPrice)
            {
                characterIcons[i].transform.GetChild(1).GetComponentInChildren<Text>().color = Color.green;
            }
            else if (InGameStore.currencyAmount > GameManager.characters[i].unlockPrice * AdsManager.discountRate)
            {
                characterIcons[i].transform.GetChild(1).GetComponentInChildren<Text>().color = Color.yellow;
            }
            else
            {
                characterIcons[i].transform.GetChild(1).GetComponentInChildren<Text>().color = Color.red;
            }

            // The avatar sprite goes into child 0.
            characterIcons[i].transform.GetChild(0).GetComponent<Image>().sprite = GameManager.characters[i].characterAvatar;
        }
    }

    void UpdateCharacterIcon()
    {
        // Both labels are optional. They show the active player, so they change only when an
        // unlocked character is selected.
        if (selectedCharacterName)
        selectedCharacterName.text = GameManager.characters[selectedCharacter].characterName;

        if (selectedCharacterIcon)
        selectedCharacterIcon.sprite = GameManager.characters[selectedCharacter].characterAvatar;
    }

    //Opens submenus by param num from 0 to length-1
    public void OpenMenu(int num)
    {
        // Every other submenu is hidden before num is shown. num must lie between 0 and
        // subMenus.Length - 1.
        subMenuActive = true;
        for (int i = 0; i < subMenus.Length; i++)
        {
            if (i != num)
            {
                subMenus[i].SetActive(false);
            }
            
        }
        subMenus[num].SetActive(true);

        //Disable main menu, if set
        if (mainMenu)
        {
            mainMenu.SetActive(false);
        }

        // The highlight is placed again after the page switch so it stays on the selected icon.
        HighlightCharacter(selectedCharacter);
    }

    public void ShowMainMenu()
    {
        // Clearing the flag makes the next Escape open a submenu again.
        subMenuActive = false;
        //Set all submenus inactive
        foreach (GameObject obj in subMenus)
        {
            obj.SetActive(false);
        }

        //Enable main menu
        mainMenu.SetActive(true);

        HighlightCharacter(selectedCharacter);
    }
}
