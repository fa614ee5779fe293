// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here; no ad is ready until a test's own
// SetTestAd call readies one, which Show then reports once.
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
		static bool ready;
		static ShowResult result;

		// Test-only switch (the host never calls it): the next Show reports this result.
		public static void SetTestAd(bool ready, ShowResult result) { Advertisement.ready = ready; Advertisement.result = result; }

		public static bool IsReady(string placementId) => ready;

		public static void Show(string placementId, ShowOptions options)
		{
			var r = ready ? result : ShowResult.Failed;
			ready = false;
			options?.resultCallback?.Invoke(r);
		}
	}
}
