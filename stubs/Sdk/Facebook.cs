// Stand-in for the Facebook SDK: Init makes it initialized and calls back; each app event is a
// console line with its name and parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		internal static void Reset() => IsInitialized = false;

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() => Debug.Log("Facebook: app activated");

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string args = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
			Debug.Log("Facebook event: " + logEvent + args);
		}

		public static class Mobile
		{
			public static void SetAutoLogAppEventsEnabled(bool enabled) { }
		}
	}
}
