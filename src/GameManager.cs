/*
 * Loads saved progress from PlayerPrefs into static arrays and fields when a scene starts.
 * Whenever a key is missing, it falls back to the inspector defaults and writes them back. Start
 * builds the state, LoadPlayerPrefs fills it, and InitLevelSelection then draws the level buttons
 * from it, so that order must hold. Other code changes the static state through the Unlock methods
 * and public fields, and SavePlayerPrefs writes it back and flushes it to disk. Each key is a
 * fixed name plus an array index, so each runtime array must line up index for index with its
 * defaults array.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilt on every Start, unlike achievements and characters; entry i pairs with
    /// defaultLevelPrefs[i], with the keys ending in i and, in InitLevelSelection, with
    /// levelButtons[i].
    /// </summary>
    public static LevelPrefs[] levelPrefs;
    /// <summary>
    /// Only the load path fills these; SavePlayerPrefs reads the volumes from SoundVolume instead.
    /// </summary>
    private float sfxVolume, musicVolume;
    public LevelPrefs[] defaultLevelPrefs;
    public LevelButton[] levelButtons;

    public static float recordDistance, totalDistance;
    public static int totalFlights;

    /// <summary>
    /// Zero-based index into characters; it starts at 0 when no save exists.
    /// </summary>
    public static int selectedPlayer;
    public PlayerCharacter[] defaultCharacters;
    public static PlayerCharacter[] characters;

    public Achievement[] defaultAchievements;
    public static Achievement[] achievements;


    void Start()
    {
        // Time settings carry over between scene loads, so Start restores normal speed and a 0.02
        // s physics step in case another scene changed them.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;


        // Only assigned once; later Starts keep the same static array, so unlocks made in play
        // survive a scene reload without another save. It holds copies, so an unlock never changes
        // the defaults that a reset falls back to.
        if (achievements == null)
            achievements = System.Array.ConvertAll(defaultAchievements, a => new Achievement { unlocked = a.unlocked, title = a.title, description = a.description });

        // Like achievements, this is set once and kept across reloads, but the array is taken as
        // it is, not copied, so it shares its objects with the defaultCharacters it was taken
        // from.
        if (characters == null)
            characters = defaultCharacters;

        // Fresh objects every Start; LoadPlayerPrefs then fills each field from a saved key or a
        // default.
        levelPrefs = new LevelPrefs[defaultLevelPrefs.Length];
        for(int i = 0; i < levelPrefs.Length; i++)
        {
            levelPrefs[i] = new LevelPrefs();
        }

        // Must run after achievements and characters are assigned, because its loops index both.
        LoadPlayerPrefs();

        foreach (LevelButton levelButton in levelButtons)
            levelButton.Init();
        // Runs after the prefs load because it reads each levelPrefs entry; levelButtons must be
        // no longer than levelPrefs.
        InitLevelSelection();

        FindObjectOfType<MainMenu>().Init();

        BackgroundMusic backgroundMusic = FindObjectOfType<BackgroundMusic>();
        // A track that is already playing is left running rather than restarted.
        if (backgroundMusic != null && !backgroundMusic.GetComponent<AudioSource>().isPlaying)
        {
            backgroundMusic.PlayMusic();
        }
    }

    /// <summary>
    /// Every value follows one rule: a saved key wins, otherwise the default is written to
    /// PlayerPrefs and used, so after one call every key exists. The star time limits are the
    /// exception and always come from defaultLevelPrefs.
    /// </summary>
    public void LoadPlayerPrefs()
    {
        for (int i = 0; i < levelPrefs.Length; i++)
        {
            SetBoolPref("unlockedLevel" + i, ref levelPrefs[i].unlocked, defaultLevelPrefs[i].unlocked);

            SetBoolPref("completedLevel" + i, ref levelPrefs[i].completed, defaultLevelPrefs[i].completed);

            // Star thresholds are never read back: the default overwrites both the saved key and
            // the live value on each load, so a change to defaultLevelPrefs takes effect at once.
            PlayerPrefs.SetFloat("oneStarTime" + i, defaultLevelPrefs[i].timeLimitOneStar);
            levelPrefs[i].timeLimitOneStar = defaultLevelPrefs[i].timeLimitOneStar;

            PlayerPrefs.SetFloat("twoStarTime" + i, defaultLevelPrefs[i].timeLimitTwoStars);
            levelPrefs[i].timeLimitTwoStars = defaultLevelPrefs[i].timeLimitTwoStars;

            PlayerPrefs.SetFloat("threeStarTime" + i, defaultLevelPrefs[i].timeLimitThreeStars);
            levelPrefs[i].timeLimitThreeStars = defaultLevelPrefs[i].timeLimitThreeStars;

            // With no key and a default of 99.99, for example, the key is written as 99.99 and the
            // button later shows "99.99".
            if (PlayerPrefs.HasKey("recordTime" + i))
            {
                levelPrefs[i].recordTime = PlayerPrefs.GetFloat("recordTime" + i);
            }
            else
            {
                PlayerPrefs.SetFloat("recordTime" + i, defaultLevelPrefs[i].recordTime);
                levelPrefs[i].recordTime = defaultLevelPrefs[i].recordTime;
            }

            if (PlayerPrefs.HasKey("starRating" + i))
            {
                levelPrefs[i].starRating = PlayerPrefs.GetInt("starRating" + i);
            }
            else
            {
                PlayerPrefs.SetInt("starRating" + i, defaultLevelPrefs[i].starRating);
                levelPrefs[i].starRating = defaultLevelPrefs[i].starRating;
            }
        }
        // These loops run over the runtime arrays' lengths and index defaultAchievements and
        // defaultCharacters at the same position, so each defaults array must be at least as long.
        for (int i = 0; i < achievements.Length; i++)
        {
            SetBoolPref("achievement" + i, ref achievements[i].unlocked, defaultAchievements[i].unlocked);
        }
        for (int i = 0; i < characters.Length; i++)
        {
            SetBoolPref("character" + i, ref characters[i].unlocked, defaultCharacters[i].unlocked);
        }

        if (!PlayerPrefs.HasKey("selectedPlayer"))
        {
            PlayerPrefs.SetInt("selectedPlayer", 0);
            selectedPlayer = 0;
        }
        else
        {
            selectedPlayer = PlayerPrefs.GetInt("selectedPlayer");
        }

        if (PlayerPrefs.HasKey("currencyAmount")) // if there's saved progress
        {
            InGameStore.currencyAmount = PlayerPrefs.GetInt("currencyAmount");
        }
        else
        {
            PlayerPrefs.SetInt("currencyAmount", 0);
            InGameStore.currencyAmount = 0;
        }

        if (PlayerPrefs.HasKey("recordDistance")) // if there's saved progress
        {
            recordDistance = PlayerPrefs.GetFloat("recordDistance");
        }
        else
        {
            PlayerPrefs.SetFloat("recordDistance", 0);
            recordDistance = 0;
        }

        if (PlayerPrefs.HasKey("totalDistance")) // if there's saved progress
        {
            totalDistance = PlayerPrefs.GetFloat("totalDistance");
        }
        else
        {
            PlayerPrefs.SetFloat("totalDistance", 0);
            totalDistance = 0;
        }

        if (PlayerPrefs.HasKey("totalFlights")) // if there's saved progress
        {
            totalFlights = PlayerPrefs.GetInt("totalFlights");
        }
        else
        {
            PlayerPrefs.SetInt("totalFlights", 0);
            totalFlights = 0;
        }


        // Missing volume keys start at 0.8 for both sound effects and music.
        if (PlayerPrefs.HasKey("sfxVolume"))
        {
            sfxVolume = PlayerPrefs.GetFloat("sfxVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("sfxVolume", 0.8f);
            sfxVolume = 0.8f;
        }

        if (PlayerPrefs.HasKey("musicVolume"))
        {
            musicVolume = PlayerPrefs.GetFloat("musicVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("musicVolume", 0.8f);
            musicVolume = 0.8f;
        }

        SoundVolume sv = FindObjectOfType<SoundVolume>();
        if (sv)
        {
            sv.InitVolumes(sfxVolume, musicVolume);
        }
    }

    /// <summary>
    /// A stored key is read into variable; a missing one gets defaultValue written both to
    /// PlayerPrefs and to variable, so the next call reads it back.
    /// </summary>
    public void SetIntPref(string varName, ref int variable, int defaultValue)
    {
        if (PlayerPrefs.HasKey(varName)) // if there's saved progress
        {
            variable = PlayerPrefs.GetInt(varName);
        }
        else
        {
            PlayerPrefs.SetInt(varName, defaultValue);
            variable = defaultValue;
        }
    }

    public void SetFloatPref(string varName, ref float variable, float defaultValue)
    {
        if (PlayerPrefs.HasKey(varName)) // if there's saved progress
        {
            variable = PlayerPrefs.GetFloat(varName);
        }
        else
        {
            PlayerPrefs.SetFloat(varName, defaultValue);
            variable = defaultValue;
        }
    }

    /// <summary>
    /// Unlike SetFloatPref, this ignores any saved value and always writes defaultValue, the rule
    /// LoadPlayerPrefs applies inline to star times.
    /// </summary>
    public void OverrideFloatPref(string varName, ref float variable, float defaultValue)
    {
        PlayerPrefs.SetFloat(varName, defaultValue);
        variable = defaultValue;
    }

    /// <summary>
    /// Bools are stored as ints; only a stored 1 reads as true, so 0, 2 or -1 all give false.
    /// </summary>
    public void SetBoolPref(string varName, ref bool variable, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(varName)) // if there's saved progress
        {
            if (PlayerPrefs.GetInt(varName) == 1)
                variable = true;
            else
                variable = false;
        }
        else
        {
            int value;
            if (defaultValue == true)
                value = 1;
            else
                value = 0;

            PlayerPrefs.SetInt(varName, value);
            variable = defaultValue;
        }
    }

    /// <summary>
    /// Writes every runtime value under the same keys LoadPlayerPrefs reads, then calls
    /// PlayerPrefs.Save to flush them to disk. It is static and assumes Start has already filled
    /// the static arrays.
    /// </summary>
    public static void SavePlayerPrefs() // store bools as ints (0-false, 1-true)
    {
        for (int i = 0; i < levelPrefs.Length; i++)
        {
            if (levelPrefs[i].unlocked == true)
                PlayerPrefs.SetInt("unlockedLevel" + i, 1);
            else
                PlayerPrefs.SetInt("unlockedLevel" + i, 0);

            if (levelPrefs[i].completed)
                PlayerPrefs.SetInt("completedLevel" + i, 1);
            else
                PlayerPrefs.SetInt("completedLevel" + i, 0);

            PlayerPrefs.SetFloat("oneStarTime" + i, levelPrefs[i].timeLimitOneStar);
            PlayerPrefs.SetFloat("twoStarTime" + i, levelPrefs[i].timeLimitTwoStars);
            PlayerPrefs.SetFloat("threeStarTime" + i, levelPrefs[i].timeLimitThreeStars);

            PlayerPrefs.SetFloat("recordTime" + i, levelPrefs[i].recordTime);
            PlayerPrefs.SetInt("starRating" + i, levelPrefs[i].starRating);

            PlayerPrefs.SetInt("selectedPlayer", selectedPlayer);

            PlayerPrefs.SetInt("currencyAmount", InGameStore.currencyAmount);
        }
        for (int i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].unlocked)
                PlayerPrefs.SetInt("achievement" + i, 1);
            else
                PlayerPrefs.SetInt("achievement" + i, 0);
        }
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].unlocked)
                PlayerPrefs.SetInt("character" + i, 1);
            else
                PlayerPrefs.SetInt("character" + i, 0);
        }

        PlayerPrefs.SetFloat("recordDistance", recordDistance);
        PlayerPrefs.SetFloat("totalDistance", totalDistance);
        PlayerPrefs.SetInt("totalFlights", totalFlights);

        // Volumes are taken from SoundVolume's static fields, not from this component's private
        // sfxVolume and musicVolume.
        PlayerPrefs.SetFloat("sfxVolume", SoundVolume.sfxVolume);
        PlayerPrefs.SetFloat("musicVolume", SoundVolume.musicVolume);

        PlayerPrefs.Save();
        Debug.Log("Game progress saved");
    }

    /// <summary>
    /// DeleteAll removes every key, volumes and currency included, so the LoadPlayerPrefs call
    /// below reseeds all of them: 0 currency, 0.8 volumes, player 0 and the default unlocks.
    /// </summary>
    public void ResetProgress()
    {
        PlayerPrefs.DeleteAll();
        // LoadPlayerPrefs falls back to defaultCharacters, which can share objects with
        // characters; locking all but the first character here makes that fallback a fresh start.
        foreach (PlayerCharacter character in characters)
            character.unlocked = false;
        characters[0].unlocked = true;
        LoadPlayerPrefs();
        InitLevelSelection();
        selectedPlayer = 0;
        // Unlike Start, this looks for MainMenu on this same GameObject.
        GetComponent<MainMenu>().Init();
        if (FindObjectOfType<RecordTextDisplay>())
        {
            FindObjectOfType<RecordTextDisplay>().UpdateRecord();
        }
    }

    /// <summary>
    /// Unlocked buttons become clickable and show stars and the record time; locked ones show the
    /// lock icon and hide the icon parent.
    /// </summary>
    public void InitLevelSelection()
    {
        for (int i = 0; i < levelButtons.Length; i++)
        {
            if (levelPrefs[i].unlocked)
            {
                // Every star is hidden first so that a lower rating, for example after
                // ResetProgress, leaves no star lit from an earlier call.
                foreach (GameObject icon in levelButtons[i].starIcons)
                {
                    icon.SetActive(false);
                }

                // The nested checks light stars in order: rating 2 shows starIcons[0] and [1], and
                // any rating above 3 still shows only three.
                if (levelPrefs[i].starRating > 0)
                {
                    levelButtons[i].starIcons[0].SetActive(true);
                    if (levelPrefs[i].starRating > 1)
                    {
                        levelButtons[i].starIcons[1].SetActive(true);
                        if (levelPrefs[i].starRating > 2)
                        {
                            levelButtons[i].starIcons[2].SetActive(true);
                        }
                    }
                }

                levelButtons[i].button.interactable = true;
                levelButtons[i].lockIcon.SetActive(false);
                levelButtons[i].iconsParent.SetActive(true);
                // Two decimals, so 12.5 shows as "12.50".
                levelButtons[i].levelRecord.text = levelPrefs[i].recordTime.ToString("F2");
            }
            else
            {
                levelButtons[i].button.interactable = false;
                levelButtons[i].lockIcon.SetActive(true);
                levelButtons[i].iconsParent.SetActive(false);
            }

        }

    }

    /// <summary>
    /// levelIndex is one-based here: UnlockLevel(3) unlocks levelPrefs[2]. The check caps it at
    /// Length.
    /// </summary>
    public static void UnlockLevel(int levelIndex)
    {
        if (levelIndex <= levelPrefs.Length)
        {
            levelPrefs[levelIndex - 1].unlocked = true;
        }
    }

    /// <summary>
    /// Zero-based, unlike UnlockLevel; an index at or past Length is ignored.
    /// </summary>
    public static void UnlockCharacter(int characterIndex)
    {
        if (characterIndex < characters.Length)
        {
            characters[characterIndex].unlocked = true;
        }
    }

    /// <summary>
    /// Returns the title only on the first unlock of index. A repeat call returns the text "null",
    /// which is a string and not a null reference, so callers compare against that word.
    /// </summary>
    public static string UnlockAchievement(int index)
    {
        Debug.Log(achievements[index].unlocked);
        if (achievements.Length > index && !achievements[index].unlocked)
        {
            Debug.Log("achievement unlocked " + achievements[index].title);
            achievements[index].unlocked = true;
            return achievements[index].title;
        }
        else
        {
            if (achievements[index].unlocked == true)
                Debug.Log("achievement already unlocked");
            return "null";
        }
    }
}

[System.Serializable]
public class LevelPrefs {
    public bool unlocked, completed;
    public float timeLimitOneStar, timeLimitTwoStars, timeLimitThreeStars;
    public float recordTime = 99.99f;
    public int starRating;
}

[System.Serializable]
public class Achievement
{
    public bool unlocked;
    public string title = "Achievement";
    public string description = string.Empty;
}

[System.Serializable]
public class PlayerCharacter
{
    public bool unlocked;
    public string characterName = "Character";
    public string characterDescription = "Description";
    public Sprite characterAvatar;
    public int unlockPrice;
}
