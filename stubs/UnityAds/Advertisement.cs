// Stand-in for the video ad plug-in (UnityEngine.Advertisements): once initialised its zones are
// ready, and a shown video reports Finished unless a test chose another result.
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
		static string gameId;

		/// <summary>What the next video reports; only a test sets it to anything but Finished.</summary>
		public static ShowResult NextResult = ShowResult.Finished;

		public static void Initialize(string appId) { gameId = appId; }
		public static bool IsReady(string zoneId) { return gameId != null; }

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = NextResult;
			NextResult = ShowResult.Finished;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
