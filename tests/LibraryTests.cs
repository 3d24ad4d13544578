/*
 * Checks the game's helper libraries and the language option by calling the game's own code. Tests
 * that need game state open a Game from the harness, which starts the player on a temporary data
 * folder and quits it on dispose. Tests that change engine or game statics (platform type,
 * operating system string, runtime platform) put the old value back in a finally block, so a
 * failed assertion does not carry over into the next test. LanguageTests sends typed tap commands
 * and reads the printed screen to see which flag and labels each step shows.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using L = Globals.GAME_LANGUAGE_TYPE;

// Job 30: the library calls, through the game's own code.
public class LibraryTests {
	[Fact]
	public void Base36EncodesAndDecodesTheWholeLongRange() {
		// 1295 is 35·36 + 35, so both digits are the largest one, Z. A negative value keeps a
		// leading minus, so -10 gives -A.
		Assert.Equal("ZZ", Base36.Encode(1295));
		Assert.Equal("-A", Base36.Encode(-10));
		Assert.Equal("0", Base36.Encode(0));
		Assert.Equal("1Y2P0IJ32E8E7", Base36.Encode(long.MaxValue));
		Assert.Equal(1295, Base36.Decode("zz"));
		// Decoding null gives 0 rather than throwing.
		Assert.Equal(0, Base36.Decode(null));
		// The list includes long.MinValue, which has no positive long of the same size, and it
		// must still come back unchanged.
		foreach (long v in new[] { 0L, 35L, 36L, -46655L, 2821109907456L, 123456789012345L, long.MaxValue, long.MinValue })
			Assert.Equal(v, Base36.Decode(Base36.Encode(v)));
	}

	[Fact]
	public void EncryptionShiftsByTheKeyAndRoundTrips() {
		// Each character moves up by the key's code, 33 for '!': A (65) becomes b (98), and the
		// result is Base64 of the shifted UTF-8 bytes.
		Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("bcd")), kEncryption.Encrypt("ABC", '!'));
		// Covers the empty string, JSON as the save file holds it, and text outside ASCII.
		foreach (string s in new[] { "", "{\"s.o.language\":\"russian\"}", "Русский ÆØÅ é 1;2;3" })
			Assert.Equal(s, kEncryption.Decrypt(kEncryption.Encrypt(s, NorvitiaSaveManager.ENCRYPT_KEY), NorvitiaSaveManager.ENCRYPT_KEY));
	}

	[Fact]
	public void ToolsRandomIsInclusiveAndSeededAndRgbaScales() {
		// The same seed must give the same 200 draws. Across 200 draws from 1 to 3 both ends
		// appear, so the upper bound is inclusive.
		kTools.RandomSeed(7);
		int[] first = Enumerable.Range(0, 200).Select(i => kTools.Random(1, 3)).ToArray();
		Assert.Equal(new[] { 1, 2, 3 }, first.Distinct().OrderBy(i => i));
		kTools.RandomSeed(7);
		Assert.Equal(first, Enumerable.Range(0, 200).Select(i => kTools.Random(1, 3)));
		Assert.Equal(5, kTools.Random(5, 5));
		// Each channel is divided by 255: 51 gives 0.2, and an alpha of 127.5 gives 0.5.
		Assert.Equal(new Color(1f, 0f, 0.2f, 1f), kTools.RGBA(255f, 0f, 51f));
		Assert.Equal(0.5f, kTools.RGBA(0f, 0f, 0f, 127.5f).a);
	}

	[Fact]
	public void GlobalsDatesParsingStringsAndUrls() {
		DateTime d = new DateTime(2014, 12, 22);
		// Dates are packed as yyyymmdd: 22 Dec 2014 gives 20141222.
		Assert.Equal(20141222, Globals.GetDateAsInt(d));
		Assert.Equal(d, Globals.GetIntDateAsDateTime(20141222));
		Assert.Equal(new DateTime(2016, 2, 29), Globals.GetIntDateAsDateTime(Globals.GetDateAsInt(new DateTime(2016, 2, 29))));
		// Month 13, 29 Feb in the non-leap year 2015, and a seven-digit value all fall back to
		// today. Only the date part is compared because Now keeps moving.
		foreach (int bad in new[] { 20141332, 20150229, 2014122 }) Assert.Equal(DateTime.Now.Date, Globals.GetIntDateAsDateTime(bad).Date);
		Assert.Equal(Globals.GetDateAsInt(DateTime.Now), Globals.GetTodaysDateAsInt());

		Assert.Equal(-12, Globals.TryParseInt("-12", 5));
		// "1.5" is not an int, so the default 5 comes back.
		Assert.Equal(5, Globals.TryParseInt("1.5", 5));
		Assert.Equal(5, Globals.TryParseInt(null, 5));
		Assert.Equal(2f, Globals.TryParseFloat("2", 0f));
		Assert.Equal(9f, Globals.TryParseFloat("x", 9f));
		Assert.Equal(9876543210L, Globals.TryParseLong("9876543210", 0L));
		Assert.Equal(3L, Globals.TryParseLong("", 3L));

		Assert.False(Globals.IsValidString("   "));
		// The second argument is a minimum length: "ab" is shorter than 3.
		Assert.False(Globals.IsValidString("ab", 3));
		Assert.True(Globals.IsValidString("abc", 3));
		// Merging drops empty items and repeats, keeps first-seen order and ends every item with
		// ';': "a;b;;a" plus "b;c;" gives "a;b;c;".
		Assert.Equal("a;b;c;", Globals.MergeUniqueStringItems("a;b;;a", "b;c;"));
		Assert.Equal("c;", Globals.MergeUniqueStringItems(null, "c"));

		Assert.Equal("file.png", Globals.ExtractWwwFilename("http://www.example.com/images/file.png"));
		// The name is the text after the last slash or backslash, so "//" leaves nothing.
		Assert.Equal("b.txt", Globals.ExtractWwwFilename("c:\\a\\b.txt"));
		Assert.Equal(string.Empty, Globals.ExtractWwwFilename("//"));
		Assert.Equal("1", Globals.GetMiniJsonField("deal", "{\"deal\":\"1\",\"x\":2}"));
		Assert.Equal(string.Empty, Globals.GetMiniJsonField("deal", "not json"));
		Assert.Equal("v", Globals.GetMiniJsonFieldWithinAnotherJson("root", "f", "{\"root\":{\"f\":\"v\"}}"));

		// The platform type is static, so the test restores it whatever the asserts do.
		NorvitiaPlatform.PlatformType was = NorvitiaPlatform.platformType;
		try {
			NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.GooglePlay;
			// On GooglePlay http becomes https, and on MacAppStore https becomes http. The bundle
			// identifier follows the platform too.
			Assert.Equal("https://a.example/x", Globals.GetHttpsUrl("http://a.example/x"));
			Assert.Equal(Globals.ANDROIDID, Globals.GetBundleIdentifier());
			NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.MacAppStore;
			Assert.Equal("http://a.example/", Globals.GetHttpsUrl("https://a.example/"));
			Assert.Equal(Globals.MACID, Globals.GetBundleIdentifier());
			NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.PC;
			Assert.Equal("com.norvitia.pc.solitaireepic", Globals.GetBundleIdentifier());
		} finally { NorvitiaPlatform.platformType = was; }
	}

	// The OS version checks read the whole major version: Android 10 and iOS 10 are not older than 8, 5 or 6.
	[Theory]
	[InlineData("Android OS 10 / API-29 (QKQ1.190910.002/V12.0.3.0)", false, false, false)]
	[InlineData("Android OS 7.1.2 / API-25 (N2G47H/4.0)", true, false, false)]
	[InlineData("iPhone OS 10.3.3", false, false, false)]
	[InlineData("iPhone OS 4.2.1", false, true, true)]
	public void OsChecksReadTheWholeMajorVersion(string os, bool belowAndroid8, bool belowIos5, bool belowIos6) {
		string was = SystemInfo.operatingSystem;
		SystemInfo.operatingSystem = os;
		try {
			// Comparing a tuple checks all three results at once, and a failure shows all three.
			Assert.Equal((belowAndroid8, belowIos5, belowIos6), (Globals.HasBelowAndroid8(), Globals.HasBelowIos5(), Globals.HasBelowIos6()));
		} finally { SystemInfo.operatingSystem = was; }
	}

	[Fact]
	public void LanguageNamesRoundTripAndTextsKeepColourCodes() {
		using (Game game = new Game()) {
			// For each language the test writes its name into the options, resets to English, and
			// lets SetGameLanguage read the name back. Ending on the same enum value proves that
			// name and value round-trip.
			foreach (L l in Enum.GetValues(typeof(L))) {
				Globals.gameLanguage = l;
				Globals.options.language = Globals.GetLanguageString();
				Globals.gameLanguage = L.LANGUAGE_ENGLISH;
				Globals.SetGameLanguage();
				Assert.Equal(l, Globals.gameLanguage);
			}
			Globals.textManager.Refresh();
			Assert.StartsWith("^cFF0F", Globals.textManager.GetText("help message"));
			Assert.DoesNotContain("{", Globals.textManager.GetText("help message"));
			// IDs match regardless of case ("ok" finds "OK"), and a second argument is appended to
			// the text.
			Assert.Equal(Globals.textManager.GetText("OK") + "!", Globals.textManager.GetText("ok", "!"));
			// An unknown ID gives an empty string.
			Assert.Equal(string.Empty, Globals.textManager.GetText("NO SUCH ID"));
		}
	}

	[Fact]
	public void AdvertisingIdFallsBackToItsOwnIdKeptAcrossCallsAndStarts() {
		using (Game game = new Game()) {
			// With no platform ID, the player makes a 32-digit upper-case hex ID. It survives a
			// quit and a second start on the same data folder.
			string id = KxNativeLib.GetAdvertisingID();
			Assert.Matches("^[0-9A-F]{32}$", id);
			Assert.Equal(id, KxNativeLib.GetAdvertisingID());
			game.Run("quit");
			game.Start();
			Assert.Equal(id, KxNativeLib.GetAdvertisingID());
			RuntimePlatform was = Application.platform;
			Application.platform = RuntimePlatform.IPhonePlayer;
			// On the iPhone platform there is no fallback: the ID is empty.
			try { Assert.Equal(string.Empty, KxNativeLib.GetAdvertisingID()); } finally { Application.platform = was; }
		}
	}

	[Fact]
	public void KeyTextInputCleansKeysCutsNamesAndPlacesTheCursor() {
		EngineLoop.Reset();
		Keytk2dUITextInput input = new GameObject("Input").AddComponent<Keytk2dUITextInput>();
		input.inputLabel = new GameObject("Label").AddComponent<tk2dTextMesh>();
		input.inputLabel.anchor = TextAnchor.MiddleLeft;
		input.cursor = new GameObject("Cursor").transform;
		// As a key, the input drops spaces, upper-cases the letters and cuts to four characters:
		// "ab c de" becomes "ABCD".
		input.maxCharacterLength = 4;
		input.isKey = true;
		input.isSelected = true;
		input.Text = "ab c de";
		Assert.Equal("ABCD", input.Text);
		Assert.Equal("ABCD", input.inputLabel.text);
		// Half the label's rendered width sets where the cursor goes. Left-anchored, it sits at
		// (half + 0.002)·2 to the right. Right-anchored, it sits at -(half + 0.012)·2.
		float half = input.inputLabel.GetComponent<Renderer>().bounds.extents.x;
		Assert.True(half > 0f);
		Assert.Equal((half + 0.002f) * 2f, input.cursor.localPosition.x, 3);
		input.inputLabel.anchor = TextAnchor.MiddleRight;
		input.SetCursorPosition();
		Assert.Equal(-(half + 0.012f) * 2f, input.cursor.localPosition.x, 3);
		input.isKey = false;
		input.isName = true;
		// As a name, spaces are kept and the text is still cut to four characters, giving "Ann ".
		input.Text = "Ann Lee";
		Assert.Equal("Ann ", input.inputLabel.text);
	}
}

// Job 16: the language option cycles the 12 languages; PC builds say Click/Drag/Mouse wheel.
public class LanguageTests {
	/// <summary>
	/// This is the order the language button steps through. Indexes wrap with % 12.
	/// </summary>
	static readonly L[] Cycle = { L.LANGUAGE_ENGLISH, L.LANGUAGE_FINNISH, L.LANGUAGE_FRENCH, L.LANGUAGE_GERMAN, L.LANGUAGE_ITALIAN, L.LANGUAGE_NORWEGIAN,
		L.LANGUAGE_BRAZIL_PORTUGUESE, L.LANGUAGE_RUSSIAN, L.LANGUAGE_AMERICAN_SPANISH, L.LANGUAGE_SWEDISH, L.LANGUAGE_DANISH, L.LANGUAGE_DUTCH };

	/// <summary>
	/// The regex dot stops at a line end, so this returns the rest of the screen line after "/name"
	/// and two spaces.
	/// </summary>
	static string Shown(string screen, string name) { return Regex.Match(screen, "/" + name + @"  (.*)").Groups[1].Value; }

	[Fact]
	public void LanguageButtonAsksOnceThenCyclesAllTwelveWithTextsAndFlag() {
		using (Game game = new Game()) {
			int start = Array.IndexOf(Cycle, Globals.gameLanguage);
			// The first language tap asks first. Cancel keeps the language, and confirm moves one
			// step. Later taps move without asking.
			game.Run("tap ButtonOptions", "tap ButtonLanguage");
			Assert.Contains("PanelMessageBox/LabelMessage  \"" + Globals.textManager.GetText("CHANGE LANGUAGE") + "\"", game.Screen());
			game.Run("tap ButtonCancel");
			Assert.Equal(Cycle[start], Globals.gameLanguage);
			Assert.DoesNotContain("PanelMessageBox/LabelMessage", game.Screen());
			game.Run("tap ButtonLanguage");
			Assert.Contains("PanelMessageBox/LabelMessage", game.Screen());
			game.Run("tap ButtonConfirm");
			var names = new System.Collections.Generic.HashSet<string>();
			var plays = new System.Collections.Generic.HashSet<string>();
			// After twelve steps the language is back at the start. Every language name differs,
			// but the play label only needs eight different texts.
			for (int i = 1; i <= 12; i++) {
				if (i > 1) game.Run("tap ButtonLanguage");
				L l = Cycle[(start + i) % 12];
				Assert.Equal(l, Globals.gameLanguage);
				string screen = game.Screen(), lang = Globals.GetLanguageString();
				Assert.Equal(lang, Globals.options.language);
				Assert.DoesNotContain("PanelMessageBox/LabelMessage", screen);
				Assert.Equal("[flag-" + lang + "]", Shown(screen, "SpriteFlag"));
				names.Add(Shown(screen, "LabelButtonLanguage"));
				plays.Add(Shown(screen, "ButtonPlay/Label"));
				foreach (TextBehavior t in Globals.listLocalizeText) Assert.NotEqual(string.Empty, t.GetComponent<tk2dTextMesh>().text);
			}
			Assert.Equal(12, names.Count);
			Assert.True(plays.Count >= 8, string.Join(",", plays));
			Assert.Equal(Cycle[start], Globals.gameLanguage);
			Assert.DoesNotContain("Missing Text ID", game.Output);
		}
	}

	[Fact]
	public void PcBuildsSayClickDragAndMouseWheel() {
		using (Game game = new Game()) {
			// In the default build Click differs from Tap, and help tip 3 uses Tap.
			Assert.NotEqual(Globals.textManager.GetText("Click"), Globals.textManager.GetText("Tap"));
			Assert.Contains(Globals.textManager.GetText("Tap"), Globals.textManager.GetText("HELP TIP 3"));
		}
		using (Game game = new Game(null, "--platform", "PC")) {
			// Two Next taps reach a message that begins with the PC word Click.
			game.Run("tap ButtonNext", "tap ButtonNext");
			Assert.StartsWith("\"" + Globals.textManager.GetText("Click") + " ", Shown(game.Screen(), "TextMessage"));
			game.Run("tap ButtonOptions", "tap ButtonLanguage", "tap ButtonConfirm");
			// In every one of the twelve languages, the touch words resolve to their PC words.
			for (int i = 0; i < 12; i++) {
				TextManager tm = Globals.textManager;
				Assert.Equal(tm.GetText("Click"), tm.GetText("Tap"));
				Assert.Equal(tm.GetText("Drag"), tm.GetText("Swipe"));
				Assert.Equal(tm.GetText("MouseWheel"), tm.GetText("Pinch"));
				Assert.StartsWith(tm.GetText("Click") + " ", tm.GetText("HELP TIP 3"));
				game.Run("tap ButtonLanguage");
			}
			game.Run("tap ButtonHelp");
			// The screen prints line breaks as \n, so the help text is matched on two escaped
			// breaks before Click.
			Assert.Contains("\\n\\n" + Globals.textManager.GetText("Click") + " ", Shown(game.Screen(), "LabelHelpMessage"));
		}
	}
}
