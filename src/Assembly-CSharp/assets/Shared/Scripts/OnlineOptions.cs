/// <summary>
/// Options that are downloaded from the online config feed
/// and stored in NorvitiaSave.
/// </summary>
public class OnlineOptions
{
	public static int showrating = 0;										// Whether to show rating or not

	// Public members that can be saved/loaded
	public static int showad1 = 1;											// Show ads from IS/AdMob ?
	public static int showad2 = 1;											// Show ads from Heyzap ?
	public static int numminutesad1 = 6;									// Num of minutes to show interstitial ads for IS/AdMob (Heyzap will use this /2 due to single impression strategy)
	public static string interstitialsetup = "ironsource,admob";			// Interstitial setup - IronSource ads or AdMob ads or Heyzap (or any combination)
	
	public static int updatecheck = 0;										// Whether to check for updates
	public static string assetbundleurl = "https://cdn.example/app/assets/solitaireepic/";			// External asset bundle URL
	public const string assetbundleurlFacebook = "https://games.example/onlinegames/solitaireepic/assets/";		// External asset bundle URL
	public static string feedurl = "https://cdn.example/app/feed/";									// Stem for feed
	
	public static int uploaddeal = 0;										// Whether to upload saves to the tables or not
	
	public static string abtest = string.Empty;								// A+B+C testing
	public static int showadnewgame = 1;									// Show ads on new game
	public static int numsecsadnewgame = 360;								// Secs between 2 ads
	public static int numgamesadnewgame = 3;								// If numsecs past, then start game and display ad after these number of games
	
	public static void ProcessText(string text)
	{
		// Parse and save the text to NorvitiaSave file
		ParseText(text);
		// Every field is saved, not only those in the feed, so absent keys keep their current
		// values. This also runs when ParseText returns early on empty text.
		Save();
	}
	
	/// <summary>
	/// After a JSON parsed file has been downloaded, it is parsed and the relevant variables updated.
	/// </summary>
	/// <param name="text">JSON parsed file text</param>
	private static void ParseText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			// Text is empty, don't bother
			return;
		}
		// Line breaks are stripped before splitting, so "showad1=0;\nshowad2=1" yields "showad1=0"
		// and "showad2=1".
		string[] list = text.Replace("\n", string.Empty).Replace("\r", string.Empty).Split(';');	// No spaces & no line returns
		foreach (var s in list)
		{
			string[] vars = s.Split('=');
			// Entries without '=' are skipped, including the empty one after a trailing ';'. Only
			// the text between the first and second '=' becomes the value, and for a repeated key
			// the last entry wins.
			if (vars.GetUpperBound(0) >= 1)
			{
				RetrieveValue(vars[0].Trim(), vars[1].Trim());	// No spaces
			}
		}
	}

	/// <summary>
	/// Try to convert a string to an integer.  Return 0 if failed.
	/// </summary>
	/// <param name="s">String to convert.</param>
	private static int TryParseInt (string s)
	{
		int i = 0;
		// Unparsable text gives 0, which turns a flag off: "showad1=yes" sets showad1 to 0.
		if (int.TryParse(s, out i))
		{
			return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Retrieves the value from the parsed file and update the static variables of this class.
	/// </summary>
	/// <param name="key">Attribute name</param>
	/// <param name="value">Attribute value</param>
	private static void RetrieveValue(string key, string value)
	{
		// Keys match case-sensitively and unknown keys are ignored. assetbundleurlFacebook is
		// const, so the feed never sets it.
		switch (key)
		{
		case "showad1":
			showad1 = TryParseInt(value);
			break;

		case "showad2":
			showad2 = TryParseInt(value);
			break;

		case "numminutesad1":
			numminutesad1 = TryParseInt(value);
			break;
			
		case "showrating":
			showrating = TryParseInt(value);
			break;
			
		case "interstitialsetup":
			interstitialsetup = value;
			break;
			
		case "assetbundleurl":
			assetbundleurl = value;
			break;
			
		case "feedurl":
			feedurl = value;
			break;
			
		case "updatecheck":
			updatecheck = TryParseInt(value);
			break;
			
		case "uploaddeal":
			uploaddeal = TryParseInt(value);
			break;
			
		case "abtest":
			abtest = value;
			break;
			
		case "showadnewgame":
			showadnewgame = TryParseInt(value);
			break;
			
		case "numsecsadnewgame":
			numsecsadnewgame = TryParseInt(value);
			break;
			
		case "numgamesadnewgame":
			numgamesadnewgame = TryParseInt(value);
			break;
		}
	}
	
	/// <summary>
	/// Saves the settings to NorvitiaSave system.
	/// </summary>
	private static void Save()
	{
		// These keys must match those read in Load.
		NorvitiaSave.SetInt("s.oo.showad1", showad1);
		NorvitiaSave.SetInt("s.oo.showad2", showad2);
		NorvitiaSave.SetInt("s.oo.numminutesad1", numminutesad1);
		NorvitiaSave.SetInt("s.oo.showrating", showrating);

		NorvitiaSave.SetString("s.oo.interstitialsetup", interstitialsetup);
		NorvitiaSave.SetString("s.oo.assetbundleurl", assetbundleurl);
		NorvitiaSave.SetString("s.oo.feedurl", feedurl);
		
		NorvitiaSave.SetInt("s.oo.updatecheck", updatecheck);
		NorvitiaSave.SetInt("s.oo.uploaddeal", uploaddeal);
		
		NorvitiaSave.SetString("s.oo.abtest", abtest);
		
		NorvitiaSave.SetInt("s.oo.showadnewgame", showadnewgame);
		NorvitiaSave.SetInt("s.oo.numsecsadnewgame", numsecsadnewgame);
		NorvitiaSave.SetInt("s.oo.numgamesadnewgame", numgamesadnewgame);
	}
	
	/// <summary>
	/// Loads the settings from NorvitiaSave system.
	/// </summary>
	public static void Load()
	{
		// Each fallback is the field's current value, so a key never saved keeps the initialiser
		// default.
		showad1 = NorvitiaSave.GetInt("s.oo.showad1", showad1);
		showad2 = NorvitiaSave.GetInt("s.oo.showad2", showad2);
		numminutesad1 = NorvitiaSave.GetInt("s.oo.numminutesad1", numminutesad1);
		showrating = NorvitiaSave.GetInt("s.oo.showrating", showrating);
		
		interstitialsetup = NorvitiaSave.GetString("s.oo.interstitialsetup", interstitialsetup);
		assetbundleurl = NorvitiaSave.GetString("s.oo.assetbundleurl", assetbundleurl);
		feedurl = NorvitiaSave.GetString("s.oo.feedurl", feedurl);
		
		updatecheck = NorvitiaSave.GetInt("s.oo.updatecheck", updatecheck);
		uploaddeal = NorvitiaSave.GetInt("s.oo.uploaddeal", uploaddeal);
		
		abtest = NorvitiaSave.GetString("s.oo.abtest", abtest);
		
		showadnewgame = NorvitiaSave.GetInt("s.oo.showadnewgame", showadnewgame);
		numsecsadnewgame = NorvitiaSave.GetInt("s.oo.numsecsadnewgame", numsecsadnewgame);
		numgamesadnewgame = NorvitiaSave.GetInt("s.oo.numgamesadnewgame", numgamesadnewgame);
	}
}
