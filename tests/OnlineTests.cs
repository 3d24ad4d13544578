using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Prime31;
using UnityEngine;
using Xunit;

// Jobs 17, 22-27 and 29 (feed, downloads, store, reminders, rate prompt, analytics, ads, deal upload) and the rules under them.
public class OnlineTests {
	const string Downloading = "Downloading...", Downloaded = "Download complete!", Interstitial = "Ads: interstitial shown";

	static string[] InOptions(params string[] taps) { return new[] { "tap ButtonMenu", "tap ButtonOptions" }.Concat(taps).ToArray(); }

	// Every popup, message box and waiting panel text that shows while the commands run (then a second at a time until done), frame by frame.
	static List<string> Shown(Game game, Func<bool> done, params string[] commands) {
		var seen = new List<string>();
		tk2dTextMesh waiting = Globals.admin.buyBehaviour.PanelWaiting.transform.Find("LabelWaiting").GetComponent<tk2dTextMesh>();
		Action look = () => {
			// Only labels active in the hierarchy count, and each text is added once, so the list
			// keeps first appearances in order.
			foreach (tk2dTextMesh t in new[] { Globals.admin.popupMessageBehaviour.LabelMessage, Globals.admin.messageBoxBehaviour.LabelMessage, waiting })
				if (t.gameObject.activeInHierarchy && !seen.Contains(t.text)) seen.Add(t.text);
		};
		// Removed in finally, so a failing run leaves no handler on the next game.
		EngineLoop.Frame += look;
		try {
			game.Run(commands);
			// done is checked before each extra second, so at most 30 are added and none when it
			// already holds.
			for (int i = 0; i < 30 && !done(); i++) game.Run("wait 1");
		} finally { EngineLoop.Frame -= look; }
		return seen;
	}

	static List<string> Shown(Game game, params string[] commands) { return Shown(game, () => true, commands); }

	// Wins the game on the board the way Autocomplete ends one (its button shows once every card is open), up to the Finished panel.
	static void Win(Game game) {
		// Forced on so the tap finds the button whatever cards are open.
		Globals.admin.goButtonAutoComplete.SetActive(true);
		GameObject finished = Globals.admin.TransformPanelFinishedWindow.gameObject;
		Shown(game, () => finished.activeSelf, "wait 3", "tap ButtonAutoComplete");
		Assert.True(finished.activeSelf);
	}

	static bool MessageBox() { return Globals.admin.messageBoxBehaviour.gameObject.activeSelf; }

	/// <summary>
	/// Counts non-overlapping occurrences: "a x b x" split on "x" gives 3 parts, so 2.
	/// </summary>
	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	// A web server on a free port of 127.0.0.1 that keeps "path body" of each request and answers with the status given.
	sealed class Server : IDisposable {
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> Requests = new List<string>();
		public readonly string Address;

		public Server(int status) {
			// Port 0 lets the system pick a free port; the probe is stopped so HttpListener can
			// bind that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener.Prefixes.Add(Address);
			listener.Start();
			Serve(status);
		}

		/// <summary>
		/// Closing the listener makes GetContextAsync throw, which ends the loop through the empty
		/// catch.
		/// </summary>
		async void Serve(int status) {
			try {
				while (true) {
					HttpListenerContext c = await listener.GetContextAsync();
					// Locked because this continuation runs off the test's thread while the tests
					// read the list; an empty body still leaves the trailing space.
					lock (Requests) Requests.Add(c.Request.Url.AbsolutePath + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
					c.Response.StatusCode = status;
					c.Response.Close();
				}
			} catch (Exception) {}
		}

		public void Dispose() { listener.Close(); }
	}

	// Runs the body with UNITY_WWW_MAP sending these address prefixes elsewhere ahead of the player's own mapping; puts the variable back after.
	static void Mapped(string rules, Action body) {
		string old = Environment.GetEnvironmentVariable("UNITY_WWW_MAP");
		// Cleared so that what Apply leaves in the variable is only the player's mapping, with no
		// rules from an earlier run.
		Environment.SetEnvironmentVariable("UNITY_WWW_MAP", null);
		OnlineSetup.Apply(new PlayerOptions());
		// The rules come first so their prefixes match before the player's own; several rules are
		// joined with ';'.
		Environment.SetEnvironmentVariable("UNITY_WWW_MAP", rules + ";" + Environment.GetEnvironmentVariable("UNITY_WWW_MAP"));
		// A null old value removes the variable again.
		try { body(); } finally { Environment.SetEnvironmentVariable("UNITY_WWW_MAP", old); }
	}

	// Job 17: a downloadable background and card front download with the popups, are used, cached, and come from the cache on the next start;
	// no internet: the message; mobile data: asked first.
	[Fact]
	public void DownloadableDesignsAreCachedAndReused() {
		using (Game game = new Game()) {
			Assert.Equal(new[] { Downloading, Downloaded }, Shown(game, InOptions("tap ScBackground-02")));
			game.Run(InOptions("tap CardFront-1"));
			Assert.Equal("ScBackground-02", Globals.options.background);
			Assert.Equal(1, Globals.options.cardFrontSet);
			Assert.True(File.Exists(Path.Combine(game.Data, "backgrounds", "ScBackground-02.bin")));
			Assert.True(File.Exists(Path.Combine(game.Data, "cardfronts", "cardfront-1.bin")));
			game.Run("quit");
			// Same data folder with no internet: the chosen background must come from the .bin
			// cache.
			using (Game again = new Game(game.Data, "--internet", "none")) {
				Assert.Equal("ScBackground-02", Globals.admin.optionsBehaviour.CurrentBackgroundItem.Background);
				Assert.Equal(100, Globals.admin.scDataBackground.inst.materialInsts[0].mainTexture.width);
				Assert.Equal(new[] { "No internet connection. Connect to download this design." }, Shown(again, InOptions("tap ScBackground-03")));
			}
		}
		using (Game mobile = new Game(null, "--internet", "mobile")) {
			// The question comes first; the download starts only after the confirm.
			Assert.Equal(new[] { "Download this design over mobile data?", Downloading, Downloaded }, Shown(mobile, InOptions("tap ScBackground-03", "tap ButtonConfirm")));
			Assert.Equal("ScBackground-03", Globals.options.background);
		}
	}

	// DownloadManager: a failing address is tried MAX_RETRIES more times, then the failure popup; nothing is cached or used;
	// a design picked after that loads with no download popup.
	[Fact]
	public void FailingDownloadRetriesThenFails() {
		// The mapped prefix ends at the file name, so the rest of the address follows it: the
		// ".jpg" request reaches the server as "/ScBackground-03.jpg".
		using (Server server = new Server(404))
			Mapped("https://cdn.example/app/assets/solitaireepic/backgrounds/ScBackground-03=" + server.Address + "ScBackground-03", () => {
				using (Game game = new Game()) {
					// A downloaded design is in use first, so the failed one can be seen not to
					// replace it.
					game.Run(InOptions("tap ScBackground-02", "wait 3"));
					const string failed = "Download failed. Please try again later.";
					// Waits until the failure popup has gone, so every retry has been made.
					var shown = Shown(game, () => !Globals.admin.popupMessageBehaviour.isActiveAndEnabled, InOptions("tap ScBackground-03"));
					Assert.Equal(new[] { Downloading, failed }, shown);
					// The first try plus MAX_RETRIES more, each with an empty body.
					Assert.Equal(Enumerable.Repeat("/ScBackground-03.jpg ", 1 + DownloadManager.MAX_RETRIES), server.Requests);
					Assert.Equal("ScBackground-02", Globals.options.background);
					Assert.False(File.Exists(Path.Combine(game.Data, "backgrounds", "ScBackground-03.bin")));
					// 01 needs no download and nothing waits here, so nothing shows.
					Assert.Empty(Shown(game, InOptions("tap ScBackground-01")));
					Assert.Equal("ScBackground-01", Globals.options.background);
				}
			});
	}

	// Job 22: the feed's values reach OnlineOptions and are saved; the house banner gets ready, shows on the Finished panel,
	// a tap opens its address once, and it stays away after that.
	[Fact]
	public void FeedAndHouseBanner() {
		using (Game game = new Game()) {
			Assert.Equal(2, OnlineOptions.showrating);
			Assert.Equal(300, OnlineOptions.numsecsadnewgame);
			Assert.Equal("b", OnlineOptions.abtest);
			Assert.True(Globals.admin.norvitiaAdBanner.IsReady);
			Globals.options.groupShowAds = 1;
			Win(game);
			game.Run("tap ButtonNorvitiaBannerAd", "tap ButtonNorvitiaBannerAd");
			Assert.Equal(new[] { "https://www.norvitia.example/solitaireepic" }, Application.OpenedUrls);
			game.Run("quit");
			// Offline, the feed values come from the save.
			using (Game offline = new Game(game.Data, "--internet", "none")) {
				Assert.Equal(2, OnlineOptions.showrating);
				Assert.Equal(300, OnlineOptions.numsecsadnewgame);
				offline.Run("quit");
				// Once tapped, the banner is not ready again, even online.
				using (Game online = new Game(game.Data)) Assert.False(Globals.admin.norvitiaAdBanner.IsReady);
			}
		}
	}

	// Job 23: Upgrade and Restore end unpaid with the waiting panel gone; a paid answer sets the Platinum flag and hides the upgrade.
	[Fact]
	public void UpgradeAndRestore() {
		using (Game game = new Game(null, "--platform", "MacAppStore")) { // Restore shows on Mac and Android builds
			Globals.options.groupShowAds = 1;
			// "Please wait..." is listed once, though the panel opens for both Upgrade and
			// Restore.
			Assert.Equal(new[] { "Please wait..." }, Shown(game, InOptions("tap ButtonUpgrade", "wait 3", "tap ButtonRestore", "wait 3")));
			Assert.Contains("Store: not paid solitaireepic.pack1", game.Output);
			Assert.Contains("Store: nothing to restore", game.Output);
			Assert.False(Globals.admin.buyBehaviour.PanelWaiting.activeSelf);
			Assert.False(Globals.options.kulKar);
			Assert.Contains("ButtonUpgrade", game.Screen());
			NorvitiaIapSystem.AnswerPaidForTests = true; // the player's start sets it back
			// A new Shown call starts a new list, so "Please wait..." appears again.
			Assert.Equal(new[] { "Please wait...", "Thank you for your purchase!" }, Shown(game, "tap ButtonUpgrade", "wait 3", "tap ButtonConfirm"));
			Assert.True(Globals.options.kulKar);
			Assert.False(Globals.admin.buyBehaviour.PanelWaiting.activeSelf);
			Assert.DoesNotContain("ButtonUpgrade", game.Screen());
		}
	}

	// Job 24: weekly reminders at start, a daily-challenge one after a daily win, none once the option is off.
	[Fact]
	public void Reminders() {
		// the day a reminder falls on: outside 10 to 22 o'clock the game counts from 11 o'clock today
		Func<AndroidNotificationConfiguration, int> day = n => (DateTime.Now.AddSeconds(n.secondsFromNow).Date - DateTime.Today).Days;
		using (Game game = new Game()) {
			Assert.Equal(new[] { 7, 10, 14 }, EtceteraAndroid.scheduled.Select(day));
			Assert.All(EtceteraAndroid.scheduled, n => Assert.Equal("notification weekly", n.extraData));
			game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonDaily", "tap PanelMainDaily/ButtonPlay");
			Win(game);
			Assert.Equal(2, day(Assert.Single(EtceteraAndroid.scheduled, n => n.extraData == "notification daily")));
			// The checkbox counts only when Options closes, hence the second ButtonOptions.
			game.Run(InOptions("tap CheckboxNotifications", "tap ButtonOptions"));
			Assert.Empty(EtceteraAndroid.scheduled);
			game.Run("quit");
			game.Start();
			Assert.Empty(EtceteraAndroid.scheduled);
		}
	}

	// Job 25: on a rate build the prompt comes after every showrating-th won game, yes opens the store page; "No" RATE_MAX_ASKS times ends it.
	[Fact]
	public void RatePrompt() {
		using (Game game = new Game()) {
			Win(game);
			Assert.False(MessageBox());
			game.Run("tap ButtonNew");
			Win(game);
			Assert.Equal("Enjoying Solitaire Epic? Would you like to rate it?", Globals.admin.messageBoxBehaviour.LabelMessage.text);
			game.Run("tap ButtonConfirm");
			Assert.Equal(new[] { "market://details?id=" + Globals.ANDROIDID }, Application.OpenedUrls);
			Assert.True(Globals.options.didRate);
			// Reset so the loop starts from a player who has neither rated nor been asked.
			Globals.options.didRate = false;
			Globals.options.rateShow = true;
			Globals.options.rateAskCount = 0;
			var asked = new List<int>();
			// With showrating 2 every even count from 4 would qualify; the asks stop after the
			// third "No", so the expected list fits RATE_MAX_ASKS of 3.
			for (int won = 3; won <= 12; won++) {
				Globals.goalManager.NumDeal1GamesWon = won;
				NorvitiaNetwork.Instance.AskRate(true);
				if (MessageBox()) {
					asked.Add(won);
					game.Run("tap ButtonCancel");
				}
			}
			Assert.Equal(new[] { 4, 6, 8 }, asked);
		}
		using (Game pc = new Game(null, "--platform", "PC")) {
			// The win brings the count to 2, where a rate build asks; the PC build must not.
			Globals.goalManager.NumDeal1GamesWon = 1;
			Win(pc);
			Assert.False(MessageBox());
		}
	}

	// Job 26: analytics events are printed for the first launch (platform, ads group), a won game and a purchase.
	[Fact]
	public void AnalyticsEvents() {
		using (Game game = new Game()) {
			Assert.Contains("Analytics: NorvitiaPlatform {Parameter=GooglePlay}", game.Output);
			Assert.Contains("Flurry event Group Show Ads Parameter=", game.Output);
			Win(game);
			Assert.Contains("Analytics: Completed Game {GameType=RANDOM, DealType=Deal-1", game.Output);
			Globals.options.groupShowAds = 1;
			NorvitiaIapSystem.AnswerPaidForTests = true;
			game.Run(InOptions("tap ButtonUpgrade", "wait 2"));
			Assert.Contains("Analytics: Purchased Pack {Parameter=solitaireepic.pack1}", game.Output);
			game.Run("quit");
			// Only output written after this point is searched.
			int from = game.Output.Length;
			game.Start();
			Assert.DoesNotContain("NorvitiaPlatform", game.Output.Substring(from));
		}
	}

	// Job 27: an interstitial on every numgamesadnewgame-th new game once numsecsadnewgame have passed; never for Platinum or the group without ads.
	[Fact]
	public void InterstitialOnNewGames() {
		using (Game game = new Game()) {
			Globals.options.groupShowAds = 1; // the A/B group drawn at the first launch: with ads
			game.Run("quit");
			game.Start();
			Func<string> twoNewGames = () => game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonRandom", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonRandom");
			// none in the first minutes after the install; seconds are kept as a float (32 s steps), so a minute more
			Globals.options.lastShownInterstitialAd -= OnlineOptions.numsecsadnewgame + 60;
			Assert.Equal(1, Count(twoNewGames(), Interstitial));
			Assert.True(Globals.admin.transformPanelNorvitiaAdInterstitial.gameObject.activeSelf);
			game.Run("tap PanelNorvitiaAdInterstitial/ButtonClose");
			// The timer restarted when the interstitial showed, so two more games bring none.
			Assert.Equal(0, Count(twoNewGames(), Interstitial));
			Globals.options.lastShownInterstitialAd -= OnlineOptions.numsecsadnewgame + 60;
			Assert.Equal(1, Count(twoNewGames(), Interstitial));
			game.Run("tap PanelNorvitiaAdInterstitial/ButtonClose");
			foreach (bool platinum in new[] { false, true }) {
				// Zero passes the time rule, leaving only Platinum or the group to stop the ad.
				Globals.options.lastShownInterstitialAd = 0;
				Globals.options.kulKar = platinum;
				// Platinum is tried inside the ads group, so only Platinum can be what stops it.
				Globals.options.groupShowAds = platinum ? 1 : 0;
				Assert.Equal(0, Count(twoNewGames(), Interstitial));
			}
		}
	}

	// Job 29: a won draw-3 random deal is posted to the deal address when the feed says uploaddeal=1.
	[Fact]
	public void WonDraw3DealIsUploaded() {
		string feed = Directory.CreateTempSubdirectory("feed-").FullName;
		File.WriteAllText(Path.Combine(feed, NorvitiaNetwork.FEED_OPTIONS), "uploaddeal=1;");
		try {
			// Deal posts go to the server; the feed is read from the temporary folder.
			using (Server server = new Server(200))
				Mapped("https://deals.example/=" + server.Address + ";" + OnlineSetup.FeedAddress + "=file://" + feed + "/", () => {
					using (Game game = new Game()) {
						Assert.Equal(1, OnlineOptions.uploaddeal);
						game.Run(InOptions("tap CheckboxDraw3", "tap ButtonOptions", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonRandom"));
						Win(game);
						// The post is made in the background; this polls for up to 30 seconds.
						for (int i = 0; i < 30 && server.Requests.Count == 0; i++) game.Run("wait 1");
						// The body begins with the escaped "deal,moves," pair; StartsWith allows
						// more after it.
						string deal = "/uploaddeal.php Deal=" + Uri.EscapeDataString(game.Board.originalCardDeal + "," + game.Board.numMoves + ",");
						lock (server.Requests) Assert.StartsWith(deal, Assert.Single(server.Requests));
					}
				});
		} finally { Directory.Delete(feed, true); }
	}

	// OnlineOptions.ProcessText: "key=value;" pairs, spaces and line ends ignored, unknown keys and pairs without '=' skipped, bad numbers 0.
	[Fact]
	public void OnlineOptionsParsing() {
		using (Game game = new Game(null, "--internet", "none")) {
			// " showrating = 5 ;" gives 5, "x" gives 0, "bogus" is unknown and "uploaddeal" has no
			// '=', so both are skipped.
			OnlineOptions.ProcessText(" showrating = 5 ;\r\nnumgamesadnewgame=x;\nabtest=c;bogus=1;uploaddeal\n;interstitialsetup=admob");
			Assert.Equal(5, OnlineOptions.showrating);
			Assert.Equal(0, OnlineOptions.numgamesadnewgame);
			Assert.Equal("c", OnlineOptions.abtest);
			Assert.Equal(0, OnlineOptions.uploaddeal);
			Assert.Equal("admob", OnlineOptions.interstitialsetup);
			// The parsed value is saved at once under "s.oo." plus the key.
			Assert.Equal(5, NorvitiaSave.GetInt("s.oo.showrating", 0));
		}
	}
}
