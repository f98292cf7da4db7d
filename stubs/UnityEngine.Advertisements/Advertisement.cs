// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized; a shown video ends Finished at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public enum DebugLevel { NONE = 0, ERROR = 1, WARNING = 2, INFO = 4, DEBUG = 8 }
		public static DebugLevel debugLevel;
		static bool initialized;

		public static void Initialize(string appId, bool testMode) { initialized = true; }
		/// <summary>
		/// The zone id is ignored here; Unity Ads reports readiness per zone.
		/// </summary>
		public static bool isReady(string zoneId) { return initialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			if (!initialized) return;
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
