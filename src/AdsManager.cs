/*
 * Runs Unity Ads for the game. Other scripts call RewardOpportunity or DiscountOpportunity to show
 * an ad button and store a pending reward or price. A button press calls ShowRewardedAd or
 * ShowDiscountAd, and both send the ad outcome to HandleShowResult. The fields reward,
 * discountedPrice and unlockWithDiscount carry state between those calls and are read only when an
 * ad finishes.
 */
using UnityEngine.Advertisements;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public float RewardedAdsPercentage;
    public GameObject rewardedAdButton;
    public GameObject discountAdButton;
    public static float discountRate = 0.8f;
    public GameObject rewardLabel;
    public GameObject failWindow;
    private AudioSource audioSource;

    int reward;
    int discountedPrice;

    /// <summary>
    /// True only between ShowDiscountAd and a finished ad; it decides whether HandleShowResult
    /// charges discountedPrice and unlocks a character.
    /// </summary>
    bool unlockWithDiscount;

    // Start is called before the first frame update
    void Start()
    {
        rewardedAdButton.SetActive(false);

        if(failWindow)
        {
            failWindow.SetActive(false);
        }

        reward = 0;
        
        discountedPrice = 80;

        if(rewardLabel)
        {
            rewardLabel.SetActive(false);
        }

        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// Rolls an integer from 0 to 99, since the int overload of Random.Range excludes 100. If the
    /// roll is at most RewardedAdsPercentage, it shows the rewarded button and stores the amount;
    /// with 30, that is 31 of the 100 rolls. A failed roll leaves any earlier reward in place.
    /// </summary>
    public void RewardOpportunity(int rewardAmount)
    {
        //chance to show ad for reward for watching
        if(Random.Range(0,100) <= RewardedAdsPercentage)
        {
            if(rewardedAdButton)
            {
                rewardedAdButton.SetActive(true);
            }

            reward = rewardAmount;
        }
    }

    /// <summary>
    /// Always shows the discount button and records the price that a finished discount ad will
    /// deduct.
    /// </summary>
    public void DiscountOpportunity(int price)
    {
        if(discountAdButton)
        {
            discountAdButton.SetActive(true);
        }
        discountedPrice = price;
    }

    public void ShowRewardedAd()
    {
        if(rewardedAdButton)
        {
            rewardedAdButton.SetActive(false);
        }
        if(discountAdButton)
        {
            discountAdButton.SetActive(false);
        }
        // Clearing the flag stops a leftover discount offer from deducting currency when this
        // reward ad finishes.
        unlockWithDiscount = false;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    public void ShowDiscountAd()
    {
        if (rewardedAdButton)
        {
            rewardedAdButton.SetActive(false);
        }
        if (discountAdButton)
        {
            discountAdButton.SetActive(false);
        }
        unlockWithDiscount = true;
        // Zeroing the reward means a discounted unlock pays no currency bonus, even if a reward
        // offer was pending.
        reward = 0;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Unity Ads calls this callback with the outcome of the ad started by either Show method
    /// above.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            if(FindObjectOfType<LevelController>() && FindObjectOfType<LevelController>().winLabels.Length > 0)
            {
                foreach(GameObject winLabel in FindObjectOfType<LevelController>().winLabels)
                {
                }
            }
            if(rewardLabel)
            {
                rewardLabel.SetActive(true);
                if(rewardLabel.GetComponentInChildren<ParticleSystem>())
                {
                    rewardLabel.GetComponentInChildren<ParticleSystem>().Play();
                }
            }
            // Any nonzero reward is credited, but only positive ones unlock the reward
            // achievement.
            if(reward != 0)
            {
                InGameStore.AddCurrency(1.5f, reward);
                if(audioSource)
                {
                    audioSource.volume = SoundVolume.sfxVolume;
                    audioSource.Play();
                }

                if(reward>0)
                {
                    PlayServices.UnlockAchievement("YOUR_ACHIEVEMENT_ID_REWARD");
                }
            }
            if(FindObjectOfType<PlayerUnlocker>())
            {
                FindObjectOfType<PlayerUnlocker>().CheckCharacterUnlock();
            }
            // The price is removed before the unlock, and MainMenu.BuyCharacter is reached only
            // when the scene has no PlayerUnlocker.
            if(unlockWithDiscount)
            {
                InGameStore.RemoveCurrency(discountedPrice);

                // Use either the menu version or the gameplay version
                if (FindObjectOfType<PlayerUnlocker>())
                {
                    FindObjectOfType<PlayerUnlocker>().UnlockCharacter(0);
                }
                else if(FindObjectOfType<MainMenu>())
                {
                    Debug.Log("unlocking character");
                    FindObjectOfType<MainMenu>().BuyCharacter(true);
                }
            }

            // Resetting here means each stored offer pays out at most once per finished ad.
            discountedPrice = 0;
            reward = 0;
            unlockWithDiscount = false;

            FacebookServices.LogEventWatchAd();
            Debug.Log("facebook event logged");
            PlayServices.UnlockAchievement("YOUR_ACHIEVEMENT_ID_WATCH_AD");
        }
        else if (result == ShowResult.Skipped)
        {
            // Nothing is reset on skip, so a pending reward or discount still applies to the next
            // finished ad.
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            if(failWindow)
            {
                failWindow.SetActive(true);
            }
        }
    }
}
