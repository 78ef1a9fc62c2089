// Stand-in for the Play Games SDK and the engine's Social API: the local user signs in at once,
// achievement progress, increments and leaderboard scores are kept for the run, and a leaderboard
// or achievements screen is a console line of what is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser => PlayGamesPlatform.Instance.user;
		public static void ShowLeaderboardUI() => PlayGamesPlatform.Instance.ShowLeaderboardUI(null);

		/// <summary>
		/// This prints the kept achievements to the console, where Unity's
		/// Social.ShowAchievementsUI opens the active platform's achievements screen.
		/// </summary>
		public static void ShowAchievementsUI()
		{
			foreach (var a in PlayGamesPlatform.Instance.achievements)
				Debug.Log("Achievement " + a.Key + ": " + (a.Value.IsUnlocked ? "unlocked" : a.Value.CurrentSteps + " steps"));
		}

		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Achievement a = PlayGamesPlatform.Instance.GetAchievement(id);
			if (progress >= 100) a.IsUnlocked = true;
			callback?.Invoke(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			var scores = PlayGamesPlatform.Instance.scores;
			if (!scores.ContainsKey(board)) scores[board] = new List<long>();
			scores[board].Add(score);
			callback?.Invoke(true);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		public bool IsUnlocked;
		public int CurrentSteps;
	}

	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			/// <summary>
			/// Sign-in here always succeeds at once and calls back true, unlike the real sign-in,
			/// which goes through the service and can fail.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}

		internal readonly ILocalUser user = new LocalUser();
		internal readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		internal readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		public static bool DebugLogEnabled;

		internal static void Reset() => Instance = new PlayGamesPlatform();
		public static void InitializeInstance(PlayGamesClientConfiguration config) { }
		public static void Activate() { }

		public Achievement GetAchievement(string id)
		{
			if (!achievements.TryGetValue(id, out Achievement a)) achievements[id] = a = new Achievement();
			return a;
		}

		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			GetAchievement(id).CurrentSteps += steps;
			callback?.Invoke(true);
		}

		/// <summary>A null or empty id shows every leaderboard.</summary>
		public void ShowLeaderboardUI(string id)
		{
			foreach (var board in scores.Where(s => string.IsNullOrEmpty(id) || s.Key == id))
				UnityEngine.Debug.Log("Leaderboard " + board.Key + ": best " + board.Value.Max());
			if (!scores.Keys.Any(k => string.IsNullOrEmpty(id) || k == id))
				UnityEngine.Debug.Log("Leaderboard " + (string.IsNullOrEmpty(id) ? "(all)" : id) + ": no scores");
		}
	}
}
