// Stand-in for the ad service (UnityEngine.Advertisements), a plain stand-in: no ad is fetched or
// shown. A rewarded video is ready and finishes when shown, unless a test's own call sets another
// answer with setTestAnswer.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool _isReady = true;
		private static ShowResult _result = ShowResult.Finished;

		/// <summary>For a test's own call only (not a Unity API).</summary>
		public static void setTestAnswer(bool isReady, ShowResult result) { _isReady = isReady; _result = result; }

		public static bool IsReady(string placementId) { return _isReady; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement: showing " + placementId);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(_isReady ? _result : ShowResult.Failed);
		}
	}
}
