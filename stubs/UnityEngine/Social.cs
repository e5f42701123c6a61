// Stand-in for the engine's social API (UnityEngine, UnityEngine.SocialPlatforms,
// UnityEngine.SocialPlatforms.GameCenter): calls go to the active platform that a sign-in plug-in
// installs.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		bool underage { get; }
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
		DateTime date { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		/// <summary>
		/// Null until something sets it in this stub, so each static call below throws a
		/// NullReferenceException until a platform is installed; Unity instead picks a default
		/// platform when none is set.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
