// Stand-in for the ads SDK: there is no ad network here, so nothing is shown; every ad ends at
// once with the result Finished, unless a test's own call sets another result.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>The result the next ads end with; only a test sets it.</summary>
		public static ShowResult result = ShowResult.Finished;

		internal static void Reset() => result = ShowResult.Finished;

		public static bool IsReady() => true;

		public static void Show() => Debug.Log("Ad: plain ad, nothing shown");

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Ad: " + placementId + " ended " + result);
			options?.resultCallback?.Invoke(result);
		}
	}
}
