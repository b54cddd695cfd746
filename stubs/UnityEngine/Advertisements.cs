// Plain stand-in for the Unity Ads add-on (UnityEngine.Advertisements): no video is ever ready and
// nothing is shown, unless a test's own call to Advertisement.TestMakeReady makes one ready.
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
		static ShowResult? ready;

		static Advertisement() { EngineHost.Resetting += () => ready = null; }

		public static void Initialize(string gameId) { }

		public static bool IsReady(string placementId) { return ready.HasValue; }

		/// <summary>Shows the ready video, which ends at once with the outcome the test chose; does nothing when none is ready.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			if (!ready.HasValue) return;
			ShowResult outcome = ready.Value;
			ready = null;
			if (options != null && options.resultCallback != null) options.resultCallback(outcome);
		}

		/// <summary>For tests only: makes one video ready; showing it ends with this outcome. Cleared by EngineHost.Reset.</summary>
		public static void TestMakeReady(ShowResult outcome) { ready = outcome; }
	}
}
