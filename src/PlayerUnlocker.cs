using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Offers the player one locked character to unlock, either at full price or at the ad discount.
/// </summary>
public class PlayerUnlocker : MonoBehaviour
{
    public GameObject unlockMenu;
    public GameObject unlockButton;
    public GameObject adButton;

    //SHORTCUTS
    [Header("Character unlock attempt")]
    public Text characterName;
    public Text unlockText;
    public Text discountText;
    public Text priceText;
    public Image unlockableCharacterIcon;
    public Image buyableCharacterIcon;
    public GameObject lockIcon;
    public GameObject nextCharacterIcon;

    public CharacterList characterList;

    public PlayerCharacter unlockableCharacter;
    /// <summary>
    /// characterIndex is kept alongside unlockableCharacter because GameManager unlocks by index.
    /// </summary>
    int characterPrice, characterIndex;

    void Start()
    {
        unlockMenu.SetActive(false);
        nextCharacterIcon.SetActive(false);
    }

    //For checking if the player has enough coins to unlock a character
    public void CheckCharacterUnlock()
    {
        // Cleared so that a choice from an earlier check can't carry over.
        unlockableCharacter = null;
        characterPrice = 0;

        //Find the last locked character which the player has enough to unlock
        for (int i = 0; i < GameManager.characters.Length; i++)
        {
            //Sets the unlockable character if it's not set, it's locked, 
            //and the player has enough coins. Overwrites with a more prominent character.
            if (!GameManager.characters[i].unlocked && InGameStore.currencyAmount >= Mathf.RoundToInt(AdsManager.discountRate * GameManager.characters[i].unlockPrice))
            {
                // The last match wins, so the highest-index affordable locked character is
                // offered.
                unlockableCharacter = GameManager.characters[i];
                characterIndex = i;
            }

        }
        //If we didn't have money to unlock any characters, set the next character as unlockable character
        if (unlockableCharacter == null)
        {
            // Counting down means the lowest locked index ends up chosen. The loop stops at 1, so
            // index 0 is never picked here.
            for (int i = GameManager.characters.Length-1; i >0 ; i--)
            {
                //Sets the unlockable character if it's locked. 
                //Overwrites with a less prominent character.
                if (!GameManager.characters[i].unlocked)
                {
                    unlockableCharacter = GameManager.characters[i];
                    characterIndex = i;
                }
            }
        }

        if (unlockableCharacter != null)
        {
            nextCharacterIcon.SetActive(true);

            //Set character icons
            unlockableCharacterIcon.sprite = unlockableCharacter.characterAvatar;

            //Set character price
            priceText.text = unlockableCharacter.unlockPrice.ToString();

            // These checks aren't exclusive, and later blocks overwrite earlier ones. At full
            // price both the discount block and the full-price block run, leaving the unlock
            // button shown and the ad button hidden.
            if (InGameStore.currencyAmount < Mathf.RoundToInt(AdsManager.discountRate * unlockableCharacter.unlockPrice))
            {
                unlockText.text = unlockableCharacter.unlockPrice + " coins needed to unlock";
                unlockText.color = Color.red;
                unlockButton.SetActive(false);
                adButton.SetActive(false);
                unlockMenu.SetActive(false);
            }

            if (InGameStore.currencyAmount >= Mathf.RoundToInt(AdsManager.discountRate * unlockableCharacter.unlockPrice))
            {
                //The player just about has enough for this character, offer a discount
                unlockMenu.SetActive(true);
                characterName.text = unlockableCharacter.characterName;
                unlockableCharacterIcon.sprite = unlockableCharacter.characterAvatar;
                priceText.text = unlockableCharacter.unlockPrice.ToString();
                buyableCharacterIcon.sprite = unlockableCharacter.characterAvatar;
                adButton.SetActive(true);
                unlockText.text = unlockableCharacter.unlockPrice + " coins needed to unlock";
                unlockText.color = Color.red;
                discountText.text = "-20% discount! Watch a video to unlock now for " + Mathf.RoundToInt(AdsManager.discountRate * unlockableCharacter.unlockPrice) + " coins!";
                if (FindObjectOfType<AdsManager>())
                {
                    FindObjectOfType<AdsManager>().DiscountOpportunity(Mathf.RoundToInt(AdsManager.discountRate * unlockableCharacter.unlockPrice));
                }
                unlockButton.SetActive(false);
            }
            //The player has enough to unlock character, open the menu
            if (InGameStore.currencyAmount >= unlockableCharacter.unlockPrice)
            {
                unlockMenu.SetActive(true);
                characterName.text = unlockableCharacter.characterName;
                adButton.SetActive(false);
                unlockButton.SetActive(true);
                unlockText.text = "Unlock for " +unlockableCharacter.unlockPrice + " coins";
                unlockText.color = Color.white;
            }
        }
        else
        {
            Debug.Log("all characters unlocked!");
            unlockMenu.SetActive(false);
            nextCharacterIcon.SetActive(false);
        }
    }

    public void DirectUnlock()
    {
        // Charges the full price. Requires a prior CheckCharacterUnlock that found a character.
        UnlockCharacter(unlockableCharacter.unlockPrice);
    }

    //For unlocking a character, reduces player's coins
    public void UnlockCharacter(int price)
    {
        
        GameManager.UnlockCharacter(characterIndex);
        InGameStore.RemoveCurrency(price);

        if (GetComponent<AudioSource>())
        {
            AudioSource audio = GetComponent<AudioSource>();
            audio.volume = SoundVolume.sfxVolume;
            audio.Play();
        }
        //Select the new character
        GameManager.selectedPlayer = characterIndex;
        LevelController.playerPrototype = characterList.playerPrototypes[GameManager.selectedPlayer];
        // The name is read now because CheckCharacterUnlock below moves characterIndex to the next
        // candidate.
        string unlockedCharacterName = GameManager.characters[characterIndex].characterName;

        //Hide the buttons until the menu opens again
        unlockButton.SetActive(false);
        adButton.SetActive(false);

        //Hide ad reward label too, in case it got set
        if(FindObjectOfType<AdsManager>() && FindObjectOfType<AdsManager>().rewardLabel)
        FindObjectOfType<AdsManager>().rewardLabel.SetActive(false);

        //Unlock the next one
        CheckCharacterUnlock();
        FacebookServices.LogEventCharacterUnlock(unlockedCharacterName);
        Debug.Log("character unlocked");
    }
}
