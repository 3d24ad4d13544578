// Stand-in for Prime31's Flurry Analytics plug-in: the session and events are printed to the log.
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			UnityEngine.Debug.Log("Flurry session " + apiKey);
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters)
		{
			UnityEngine.Debug.Log("Flurry event " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
