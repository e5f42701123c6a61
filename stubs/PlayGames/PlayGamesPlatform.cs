// Stand-in for the sign-in plug-in (GooglePlayGames.PlayGamesPlatform): a local platform that signs a
// local player in, keeps reported scores and achievement progress and counts the times its
// achievements UI is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "Local Player" : string.Empty; } }
			public string id { get { return authenticated ? "local" : string.Empty; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		class Score : IScore
		{
			public string userID { get; set; }
			public long value { get; set; }
			public string formattedValue { get { return value.ToString(); } }
			public DateTime date { get; set; }
		}

		LocalUser user = new LocalUser();
		/// <summary>Scores reported per board, in order.</summary>
		public Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
		/// <summary>Achievement progress reported while signed in, as "id:progress", in order.</summary>
		public List<string> Progress = new List<string>();
		public int AchievementsShown;

		/// <summary>Installs a platform as the active one, keeping the one already installed.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (!(Social.Active is PlayGamesPlatform)) Social.Active = new PlayGamesPlatform();
			return (PlayGamesPlatform)Social.Active;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
			Scores[board].Add(score);
			callback(user.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Progress.Add(achievementID + ":" + progress);
			callback(user.authenticated);
		}

		public void LoadScores(string board, Action<IScore[]> callback)
		{
			List<long> s;
			callback(Scores.TryGetValue(board, out s) ? s.Select(v => (IScore)new Score { userID = user.id, value = v, date = DateTime.Now }).ToArray() : new IScore[0]);
		}

		public void ShowAchievementsUI() { AchievementsShown++; }
		public void ShowLeaderboardUI() { }
	}
}
