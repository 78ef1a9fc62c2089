using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookServices : MonoBehaviour
{
    void Awake()
    {
        // Enable autologging for other events to log an "activatedApp" event. You can also log this event manually with FB.Mobile.LogAppLinkResolution
        FB.Mobile.SetAutoLogAppEventsEnabled(true);
        if (!FB.IsInitialized) {
            FB.Init(InitCallback, OnHideUnity);
        } else {
            FB.ActivateApp();
        }
    }

    private void InitCallback ()
    {
        if (FB.IsInitialized) {
            FB.ActivateApp ();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    void OnHideUnity (bool isGameShown)
    {   if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

	private void OnApplicationPause(bool pauseStatus)
    {
#if !UNITY_4
        // Designed for Unity 5.2 or higher
        if (!pauseStatus) {
            // Resume Logic goes here
            if (FB.IsInitialized) {
                FB.ActivateApp();
            } else {
                FB.Init( () => {
                    FB.ActivateApp();
                });
            }
        }
#endif
    }
	
	public static void LogEventSessionStart()
	{
	}
	public static void LogEventWatchAd()
	{
		FB.LogAppEvent(
				"Watched Ad");
	}
	public static void LogEventCharacterUnlock(string character_name)
	{
		var logParams = new Dictionary<string, object>();
		logParams["characterName"] = character_name;
		FB.LogAppEvent(
				"Unlocked Character",
				null,
				logParams);
	}
}
