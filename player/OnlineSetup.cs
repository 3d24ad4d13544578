using System;
using System.IO;

// Points the game's fixed server addresses at this machine: UNITY_WWW_MAP (the WWW stand-in's address mapping) defaults to the
// feed and asset server stand-in stubs/cdn (copied next to the player as cdn/); --feed points the feed address elsewhere.
// --icloud (or ICLOUD_STORE) names the iCloud key-value store file that several data folders may share.
public static class OnlineSetup {
	public const string FeedAddress = "https://cdn.example/app/feed/"; // OnlineOptions.feedurl as the code has it
	static string feedRule = string.Empty;

	public static void Apply(PlayerOptions options) {
		string cdn = "file://" + Path.Combine(AppContext.BaseDirectory, "cdn") + "/";
		string map = Environment.GetEnvironmentVariable("UNITY_WWW_MAP") ?? string.Empty;
		if (feedRule.Length > 0) map = map.Replace(feedRule, string.Empty);
		if (map.Length == 0) {
			map = "https://cdn.example/app/=" + cdn + ";http://cdn.example/app/=" + cdn
				+ ";https://www.cardgamestudio.example/onlinegames/solitaireepic/assets/=" + cdn + "assets/solitaireepic/;https://deals.example/=" + cdn + "deals/";
		}
		feedRule = options.Feed == null ? string.Empty : FeedAddress + "=" + options.Feed + ";" + FeedAddress.Replace("https:", "http:") + "=" + options.Feed + ";";
		Environment.SetEnvironmentVariable("UNITY_WWW_MAP", feedRule + map);
		Prime31.iCloudBinding.storePath = options.ICloud ?? Environment.GetEnvironmentVariable("ICLOUD_STORE");
	}
}
