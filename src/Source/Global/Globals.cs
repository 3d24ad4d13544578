using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Norvitia;

/// <summary>
/// Globals are defined here.
/// 
/// Dependencies:
/// - tk2d
/// </summary>
public static class Globals
{
	public const int VERSIONCODE = 14; // android, amazon versionCode
	public const string VERSION = "1.0.8"; // ios, mac osx, windows AssemblyVersion
	// Text limit is 255 chars
	public const string UPDATE_MESSAGE = "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!";
	public const string UPDATE_MESSAGE_FREE = "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!";
    public const string UPDATE_VERSION = "d";

	public const string GAMEID = "solitaireepic"; // Game name that is used in save-files
	public const string ANDROIDID = "com.norvitia.android.solitaireepic"; // bundle id in android store
	public const string IOSID = "com.norvitia.ios.solitaireepic"; // bundle id in ios store
	public const string MACID = "com.norvitia.mac.solitaireepic2"; // bundle id in mac app store
	public const string MACAPPSTORECATEGORY = "public.app-category.card-games"; // category in mac app store
	public const string MACAPPSTOREMINOSVERSION = "10.8"; // a mac needs to be higher or equal to this to install the game
	public const string OSXMINOSVERSION = "10.8"; // a mac needs to be higher or equal to this to display "new version available"

	// Simple bool to enable some in-depth debug logging in the console.
	public const bool DEBUG_BUILD = false;

	// These systems are named like they are because they were created to the Tk2D system.
	// The 2x system is simply assets created with 200% scale of the 1x system.
	public const string TK2DSYSTEM_1X = "1x";
	public const string TK2DSYSTEM_2X = "2x";

	public const int VERSION_ASSETBUNDLES = 1; // assetbundles maintenance versions

	public const int SCORING_NONE = 0;
	public const int SCORING_STANDARD = 1;
	public const int SCORING_VEGAS = 2;

	public const int OPTION_DEFAULT_CARDFRONTSET = 0;
	public const int OPTION_DEFAULT_CARDBACKSET = 0;
	public const string OPTION_DEFAULT_BACKGROUND = "ScBackground-01";

	public const string SCENE_MAIN = "SceneMain";
	public const string SCENE_LOAD = "SceneLoad";


	public static string GAMENAME = "Solitaire Epic"; // Human readable name of the game.

	// Simple little color that is invisible.
	public static Color COLOR_INVISIBLE = new Color(1f, 1f, 1f, 0f);
	// Simple little color that is invisible black.
	public static Color COLOR_INVISIBLE_BLACK = new Color(0f, 0f, 0f, 0f);

	// A list with all currently registered KxGuiAnchors.
	// This is used to realign all the kxguianchor components when resolution changes.
	public static List<KxGuiAnchor> listKxGuiAnchor = new List<KxGuiAnchor>();


	/// <summary>
	/// Aviable game languages.
	/// If a new language is to be added, add it below and update
	/// the method SetGameLanguage in this class 
	/// to support autoselection.
	/// </summary>
	public enum GAME_LANGUAGE_TYPE
	{
		LANGUAGE_ENGLISH = 0,
		LANGUAGE_NORWEGIAN = 1,
		LANGUAGE_SWEDISH = 2,
		LANGUAGE_DANISH = 3,
		LANGUAGE_FINNISH = 4,
		LANGUAGE_FRENCH = 5,
		LANGUAGE_GERMAN = 6,
		LANGUAGE_AMERICAN_SPANISH = 7,
		LANGUAGE_BRAZIL_PORTUGUESE = 8,
		LANGUAGE_ITALIAN = 9,
		LANGUAGE_DUTCH = 10,
		LANGUAGE_RUSSIAN = 11
	}

	// The game language, by default set to ENGLISH.
	public static GAME_LANGUAGE_TYPE gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;

	/// <summary>
	/// The text manager contains the translations.
	/// Do note that this is just a name reference, the
	/// real TextManager is a component, and is set
	/// when the level loads. DontDestroyOnLoad is used
	/// on this component.
	/// </summary>
	public static TextManager textManager;

	/// <summary>
	/// List of all the text localization components in the entire game.
	/// If the language setting is set to something else during runtime,
	/// then these components will be updated on screan immediatly.
	/// </summary>
	public static List<TextBehavior> listLocalizeText = new List<TextBehavior>();

	/// <summary>
	/// Admin component reference, the Admin will be specifically
	/// set when the first level loads into the game.
	/// </summary>
	public static Admin admin = null;

	/// <summary>
	/// Loadadmin component reference, the loadadmin will be specifically
	/// set when the first level loads into the game.
	/// </summary>
	public static LoadAdmin loadAdmin = null;	

	/// <summary>
	/// Goal manager component reference, the GoalManager will be specifically
	/// set when the first level loads into the game.
	/// </summary>
	public static GoalManager goalManager = null;

	/// <summary>
	/// The Options component reference, all variables will be put inside this component.
	/// In here all options are set when a game is started, if you save the game then these
	/// values are saved away to the database.
	/// </summary>
	public static Options options = null;
	
	/// <summary>
	/// Platform component reference, the Platform will be specifically
	/// set when the first level loads into the game.
	/// </summary>
	public static NorvitiaPlatform platform = null;
	
	/// <summary>
	/// Savemanage component reference, the savemanager will be specifically
	/// set when the first level loads into the game.
	/// </summary>
	public static NorvitiaSaveManager saveManager = null;

	// Scheduled cloud loads, 
	// (otherwise local is overwritten-bug)
	public static bool scheduledCloudLoad = false;

	// The camera that is located inside the GUI root portal
	// so mouse clicks on the camera works.
	public static Camera cameraGame = null;

	// True if the tk2d 2x system is set, thus an automated name change
	// is performed when loading in aswell as audio intro/outro files.
	// This is set to false by the LoadAdmin when we load.
	public static bool is2x = false;

	// Boolean that is used to make sure the global init is ran;
	// when we start a new level if this is already done it
	// wont bother running it again.
	public static bool hasRunInit = false;

	#region ----------------- LOGGING -------------------
	/// <summary>
	/// Logs from the game, prepends it with timestamp
	/// for some nifty logging.
	/// </summary>
	/// <param name="obj"></param>
	public static void Log(object obj)
	{
		// Time.time is seconds since the game started.
		Debug.Log(Time.time + " - " + obj);
	}
	#endregion

	#region ----------------- LOCALIZATION -------------------
	/// <summary>
	/// Sets the game language, we use the system langauge
	/// if this is the selection in the options.
	/// </summary>
	public static void SetGameLanguage()
	{
		// Requires options to be set. The stored name is lower-cased before matching, so the names
		// below must stay lower-case and equal the strings returned by GetLanguageString.
		string _language = options.language.ToLower();

		if (_language == "default")
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Danish:
					_language = "danish";
					break;
				case SystemLanguage.Dutch:
					_language = "dutch";
					break;
				case SystemLanguage.English:
					_language = "english";
					break;
				case SystemLanguage.Finnish:
					_language = "finnish";
					break;
				case SystemLanguage.French:
					_language = "french";
					break;
				case SystemLanguage.German:
					_language = "german";
					break;
				case SystemLanguage.Italian:
					_language = "italian";
					break;
				case SystemLanguage.Norwegian:
					_language = "norwegian";
					break;
				case SystemLanguage.Portuguese:
					_language = "brazil_portuguese";
					break;
				case SystemLanguage.Russian:
					_language = "russian";
					break;
				case SystemLanguage.Spanish:
					_language = "american_spanish";
					break;
				case SystemLanguage.Swedish:
					_language = "swedish";
					break;
				default:
					_language = "english";
					break;
			}

			// Just saves this so if the user switches it will be different.
			options.language = _language;
		}

		switch (_language)
		{
			case "english":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
				break;
			case "norwegian":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
				break;
			case "swedish":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH;
				break;
			case "danish":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DANISH;
				break;
			case "finnish":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH;
				break;
			case "french":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH;
				break;
			case "german":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
				break;
			case "american_spanish":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH;
				break;
			case "brazil_portuguese":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE;
				break;
			case "italian":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN;
				break;
			case "dutch":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH;
				break;
			case "russian":
				gameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN;
				break;
			// An unknown name leaves gameLanguage at its previous value.
			default:
				break;
		}
	}

	/// <summary>
	/// Returns the game language as a string.
	/// </summary>
	public static string GetLanguageString()
	{
		string _language = "english";
		switch (gameLanguage)
		{
			// default shares the English branch, so any value outside the enum reports "english".
			default:
			case GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
				_language = "english";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
				_language = "norwegian";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH:
				_language = "swedish";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_DANISH:
				_language = "danish";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH:
				_language = "finnish";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH:
				_language = "french";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN:
				_language = "german";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH:
				_language = "american_spanish";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE:
				_language = "brazil_portuguese";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN:
				_language = "italian";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH:
				_language = "dutch";
				break;
			case GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN:
				_language = "russian";
				break;
		}
		
		return _language;
	}

	/// <summary>
	/// Updates all localized texts, used from the options menu.
	/// If for instance the game language setting is changed during runtime,
	/// then this can be used to automatically update all texts with the
	/// components in the game.
	/// </summary>
	public static void UpdateAllLocalizedText()
	{
		// Loopy loop
		foreach (TextBehavior _textComponent in listLocalizeText)
		{
			_textComponent.SetLocalizedText();
		}
	}

    /// <summary>
    /// On PC, Mac and Web builds, rewrites touch wording across all loaded texts: Tap to Click,
    /// Pinch to MouseWheel, Swipe to Drag. Each word is looked up in the current language.
    /// textManager must already hold its texts.
    /// </summary>
    public static void ReplacePcBuildText()
    {
        if (IsPcBuild())
        {
            string _tappableOrDescText = textManager.GetText("Tap");
            string _clickableOrDescText = textManager.GetText("Click");
            // A pair is skipped when the touch word has no text, since replacing an empty string
            // is not possible.
            if (!string.IsNullOrEmpty(_tappableOrDescText))
            {
                textManager.ReplaceOnAll(_tappableOrDescText, _clickableOrDescText);
                // A second pass in lower case catches the word inside a sentence, for example
                // "tap" after "Tap".
                textManager.ReplaceOnAll(_tappableOrDescText.ToLower(), _clickableOrDescText.ToLower());
            }
            _tappableOrDescText = textManager.GetText("Pinch");
            _clickableOrDescText = textManager.GetText("MouseWheel");
            if (!string.IsNullOrEmpty(_tappableOrDescText))
            {
                textManager.ReplaceOnAll(_tappableOrDescText, _clickableOrDescText);
                textManager.ReplaceOnAll(_tappableOrDescText.ToLower(), _clickableOrDescText.ToLower());
            }
            _tappableOrDescText = textManager.GetText("Swipe");
            _clickableOrDescText = textManager.GetText("Drag");
            if (!string.IsNullOrEmpty(_tappableOrDescText))
            {
                textManager.ReplaceOnAll(_tappableOrDescText, _clickableOrDescText);
                textManager.ReplaceOnAll(_tappableOrDescText.ToLower(), _clickableOrDescText.ToLower());
            }
        }
    }
    #endregion

    public static string GetAssetBundleUrlConst()
    {
        // Web builds always load from this fixed folder. Other platforms take the address from
        // OnlineOptions.
        if (IsWeb())
        {
            // a constant url folder of assets for the web
            return "https://www.cardgamestudio.example/onlinegames/solitaireepic/assets/";
        }
        else
        {
            return OnlineOptions.assetbundleurl;
        }
    }

	public static string GetBundleIdentifier()
	{
		string _bundleId = "com.norvitia.";
		// A switch matches by value regardless of case order, so Web and WindowsUniversal still
		// get their own ids even though default is listed first. PC and any other unlisted type
		// get "com.norvitia.pc.solitaireepic". GooglePlay falls through to share ANDROIDID with
		// Amazon.
		switch (NorvitiaPlatform.platformType)
		{
		case NorvitiaPlatform.PlatformType.iOS:                _bundleId = IOSID;                  break;
		case NorvitiaPlatform.PlatformType.GooglePlay:         
		case NorvitiaPlatform.PlatformType.Amazon:             _bundleId = ANDROIDID;              break;
		case NorvitiaPlatform.PlatformType.MacAppStore:        _bundleId = MACID;                  break;
		default:                                                _bundleId += "pc.solitaireepic";    break;
		case NorvitiaPlatform.PlatformType.Web:                _bundleId += "web.solitaireepic";   break;
		case NorvitiaPlatform.PlatformType.WindowsUniversal:   _bundleId += "windowsuniversal.solitaireepic";   break;
		}
		return _bundleId;
	}

    /// <summary>
    /// Extracts the filename from a full path and
    /// returns it. Example: www.website.com/images/filename.png becomes filename.png
    /// </summary>
    public static string ExtractWwwFilename( string www )
    {
        // Splits on both slash kinds. Empty entries are dropped, so "a/b/" yields "b", and "" or
        // "///" yields an empty array and therefore an empty string. A null argument throws before
        // the check.
        string[] _splitWww = www.Split( new string[] {"\\","/"}, StringSplitOptions.RemoveEmptyEntries );
        return _splitWww == null || ( _splitWww != null && _splitWww.Length == 0 ) ? string.Empty : _splitWww[_splitWww.GetUpperBound(0)];
    }

    public static string GetMiniJsonField( string field, string json )
    {
        if (string.IsNullOrEmpty(json))
            return string.Empty;
        if (string.IsNullOrEmpty(field))
            return string.Empty;

        try
        {
            // # Convert one json to a dictionary.
            Dictionary<string, object> _response = (Dictionary<string, object>)Norvitia.MiniJSON.jsonDecode(json);

            return _response.getString(field, string.Empty);
        }
        catch (System.Exception)
        {
        }
        return string.Empty;
    }

    public static string GetMiniJsonFieldWithinAnotherJson( string rootField, string field, string json)
    {
        if (string.IsNullOrEmpty(json))
            return string.Empty;
        if (string.IsNullOrEmpty(field))
            return string.Empty;
        if (string.IsNullOrEmpty(rootField))
            return string.Empty;
        

        try
        {
            // # Convert one json to a dictionary.
            Dictionary<string, object> _response = (Dictionary<string, object>)Norvitia.MiniJSON.jsonDecode(json);
            // The root field holds a JSON document encoded as a string. It is decoded a second
            // time to reach the inner field.
            string _rootString = _response.getString(rootField, string.Empty);
            if (!string.IsNullOrEmpty(_rootString))
            {
                // Convert one json to a dictionary.
                Dictionary<string, object> _rootResponse = (Dictionary<string, object>)Norvitia.MiniJSON.jsonDecode(_rootString);
                return _rootResponse.getString(field, string.Empty);
            }
        }
        catch (System.Exception)
        {
        }
        return string.Empty;
    }

    public static string GetHttpsUrl(string url)
    {
        string _returnUrl = url;
        if (string.IsNullOrEmpty(url))
            return url;

        // The Mac App Store build rewrites https to http, and every other platform rewrites http
        // to https. Replace swaps every occurrence in the string, not only the scheme. A null or
        // empty url is returned as it came.
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore)
        {
            if (_returnUrl.Contains("https://"))//Apple is whacky if the SDK version is high at the time of writing, so http works better than https
                _returnUrl = _returnUrl.Replace("https://", "http://");
        }
        else
        {
            if (_returnUrl.Contains("http://"))
                _returnUrl = _returnUrl.Replace("http://", "https://");
        }

        return _returnUrl;
    }

	public static DateTime GetIntDateAsDateTime(int date)
	{
		// YYYYMMDD
		// 20141222
		if (date < 10000000 || date > 99999999)
			return DateTime.Now;

		DateTime _dt = DateTime.Now;
		try {
			// Splits YYYYMMDD with integer math. For 20141222: 20141222/10000 = 2014,
			// (20141222/100)%100 = 12, 20141222%100 = 22. An impossible month or day makes the
			// constructor throw, which is caught and gives now.
			_dt = new DateTime(date / 10000, (date / 100) % 100, date % 100);
		} catch (System.Exception) {}
		return _dt;
	}

	public static int GetTodaysDateAsInt()
	{
		return GetDateAsInt(DateTime.Now);
	}
	
	/// <summary>
		/// Returns the date as an integer, see GetIntDateAsDateTime.
		/// </summary>
	/// <returns>The date as int.</returns>
	/// <param name="date">Date.</param>
	public static int GetDateAsInt(DateTime date)
	{
		// 2014 12 22
		int _dateInt = 0;
		// Inverse of GetIntDateAsDateTime: 2014*10000 + 12*100 + 22 = 20141222. Because of this
		// layout, comparing the ints orders them the same way as the dates.
		_dateInt += (date.Year * 10000);
		_dateInt += (date.Month * 100);
		_dateInt += (date.Day);
		return _dateInt;
	}

	public static float GetDateTimeNowAsMinutes()
	{
		// Counted from 1 January 2014 in local time. Values are only comparable with others taken
		// from this same origin.
		return (float)(DateTime.Now - new DateTime(2014, 1, 1)).TotalMinutes;
	}

	public static float GetDateTimeNowAsSecs()
	{
		return (float)(DateTime.Now - new DateTime(2014, 1, 1)).TotalSeconds;
	}

	/// <summary>
	/// Returns the mouse position in 3D based on the mouse position on the screen,
	/// the custom Z is used to determine how close to the camera the mouse click point is.
	/// </summary>
	public static Vector3 GetMousePosition(float customZ)
	{
		// customZ is the distance in front of the camera used for the conversion. admin must be
		// set.
		return admin.cameraGame.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, customZ));
	}

	/// <summary>
	/// Returns true if the computer is running a lower version OSX version than 10.8 (Mountain Lion)
	/// </summary>
	public static bool HasBelowMountainLion()
	{
		string _osString = SystemInfo.operatingSystem;
		// Lists each older minor version by name, so "Mac OS X 10.4" does not match inside
		// "10.14".
		return (_osString.Contains("Mac OS X 10.4") || _osString.Contains("Mac OS X 10.5") || _osString.Contains("Mac OS X 10.6") || _osString.Contains("Mac OS X 10.7"));
	}
	
	/// <summary>
	/// Returns true if the computer is running a lower version OSX version than 10.7 (Lion)
	/// </summary>
	public static bool HasBelowLion()
	{
		string _osString = SystemInfo.operatingSystem;
		return (_osString.Contains("Mac OS X 10.4") || _osString.Contains("Mac OS X 10.5") || _osString.Contains("Mac OS X 10.6"));
	}

	/// <summary>
	/// Returns true if the computer is running a lower version iOS version than 5
	/// </summary>
	public static bool HasBelowIos5()
	{
		string _osString = SystemInfo.operatingSystem;
		// These are plain substring tests on the operatingSystem text. The dot after "1" keeps
		// versions 10 and above from matching as version 1.
		return (_osString.Contains("iPhone OS 1.") || _osString.Contains("iPhone OS 2") || _osString.Contains("iPhone OS 3") || _osString.Contains("iPhone OS 4"));
	}

	/// <summary>
	/// Returns true if the computer is running a lower version iOS version than 6
	/// </summary>
	public static bool HasBelowIos6()
	{
		string _osString = SystemInfo.operatingSystem;
		return (_osString.Contains("iPhone OS 1.") || _osString.Contains("iPhone OS 2") || _osString.Contains("iPhone OS 3") || _osString.Contains("iPhone OS 4") || _osString.Contains("iPhone OS 5"));
	}

	/// <summary>
	/// Returns true if the computer is running a lower version Android version than 8
	/// </summary>
	public static bool HasBelowAndroid8()
	{
		string _osString = SystemInfo.operatingSystem;
		// As with iOS, "Android OS 1." needs the dot so that 10 and above are not taken as version
		// 1.
		return (_osString.Contains("Android OS 1.") || _osString.Contains("Android OS 2") || _osString.Contains("Android OS 3") || _osString.Contains("Android OS 4")
			|| _osString.Contains("Android OS 5") || _osString.Contains("Android OS 6") || _osString.Contains("Android OS 7"));
	}

	/// <summary>
	/// Returns true if norvitia feed can be displayed
	/// </summary>
	public static bool HasNorvitiaFeed()
	{
		// Web is the only platform type not listed here. HasNorvitiaCode uses the same list.
		return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal);
	}

	/// <summary>
	/// Returns true if norvitia custom code is allowed to execute
	/// </summary>
	public static bool HasNorvitiaCode()
	{
		return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal);
	}

	/// <summary>
	/// Returns true if No Ads is implemented in this game
	/// </summary>
	public static bool HasNoAds()
	{
		return true;
	}

	/// <summary>
	/// Returns true if the current platform is set to web
	/// </summary>
	public static bool IsWeb()
	{
		return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web);
	}
    /// <summary>
    /// Returns true if mobile and has very little system ram
    /// </summary>
    public static bool IsLowMemoryDevice()
    {
        // systemMemorySize is in megabytes. A value of 0 or below means unknown and is not treated
        // as low memory.
        return SystemInfo.systemMemorySize > 0 && SystemInfo.systemMemorySize < 520;
    }

	/// <summary>
	/// Returns true if the device is a TABLET
	/// </summary>
	public static bool IsTablet()
	{
		// Diagonal in inches = sqrt(w² + h²) / dpi. For example, 2048 x 1536 at 264 dpi gives 2560
		// / 264 ≈ 9.7, which counts as a tablet.
		float _wmult = (float)Screen.width;
		float _hmult = (float)Screen.height;
		_wmult*=_wmult;
		_hmult*=_hmult;
		float _diag = _wmult + _hmult;
		_diag = Mathf.Sqrt(_diag);
		float _inches = _diag / GetScreenDPI();

		// A 4:3 or narrower camera, up to 1.3333334, also counts as a tablet whatever its size.
		// cameraGame must be set.
		return (cameraGame.pixelWidth/(float)cameraGame.pixelHeight <= 1.3333334f || _inches >= 6);
	}

	/// <summary>
	/// Returns true if the game has external update message
	/// </summary>
	public static bool HasUpdateMessage()
	{
		// Store builds only: PC and Web are left out. IsRateBuild checks the same set.
		return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal;
	}

    public static bool IsPcBuild()
    {
        // Includes Web, unlike IsStandalonePcBuild, so browser builds also get mouse wording.
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web);
    }

    public static bool IsStandalonePcBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
            NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore);
    }
	
	public static bool IsRateBuild()
	{
		return NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
			NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal;
	}

	/// <summary>
	/// Returns true if the specified screen orientation is set to landscape.
	/// </summary>
	/// <param name="so">The Screen Orientation</param>
	public static bool CheckIsLandscape(ScreenOrientation so) {
		return (so==ScreenOrientation.Landscape || so==ScreenOrientation.LandscapeLeft || so==ScreenOrientation.LandscapeRight);
	}

	/// <summary>
	/// Returns true if the device is an iPad if the camera piwelwidth/pixelheight
	/// combo is correct. This is used to determine if markers should be hidden
	/// and pause buttons etc.
	/// </summary>
	public static bool CheckIsIpad(Camera theCamera) {
		// Only these four exact pixel sizes count. Any other size, even at a 4:3 ratio, returns
		// false.
		return (theCamera.pixelWidth==1024 && theCamera.pixelHeight==768 ||
		        theCamera.pixelWidth==768  && theCamera.pixelHeight==1024 ||
		        theCamera.pixelWidth==2048 && theCamera.pixelHeight==1536 ||
		        theCamera.pixelWidth==1536 && theCamera.pixelHeight==2048);
	}

	/// <summary>
	/// Sets the game resolution and scale, based on the screen orientation.
	/// </summary>
	/// <param name="theScreenOrientation">The screen orientation.</param>
	/// <param name="theCamera">The Camera</param>
	/// <param name="thetk2dCamera">The tk2dCamera component.</param>
	public static void SetGameResolutionScale(Camera theCamera, tk2dCamera thetk2dCamera,
	                                     ScreenOrientation theScreenOrientation) {
		
		tk2dCameraResolutionOverride.AutoScaleMode _scaleMode = 
			CheckIsLandscape(theScreenOrientation)?tk2dCameraResolutionOverride.AutoScaleMode.FitHeight
				:tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		
		// The scale reference is the short side: height in landscape, width in portrait. It is
		// measured against the native 640.
		float _scaleRef = CheckIsLandscape(theScreenOrientation)?theCamera.pixelHeight:theCamera.pixelWidth;
		
		thetk2dCamera.nativeResolutionWidth = CheckIsLandscape(theScreenOrientation)?960:640;
		thetk2dCamera.nativeResolutionHeight = CheckIsLandscape(theScreenOrientation)?640:960;
		
		if (_scaleRef < 640) {
			//Low Resolution resizing (fixes iPhone 3GS and 4/4S)
			thetk2dCamera.resolutionOverride[0].autoScaleMode = _scaleMode;
		} else if (CheckIsIpad(theCamera)) {
			//Native support enabled
			thetk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
			// On the exact iPad sizes, auto scaling is off and the scale is the short side over
			// 768. For example, 1536/768 = 2 and 768/768 = 1. resolutionOverride must have at
			// least one entry.
			thetk2dCamera.resolutionOverride[0].scale = _scaleRef/768.0f;
		} else {
			//Everything else
			thetk2dCamera.resolutionOverride[0].autoScaleMode = _scaleMode;   
		}
		// Applies the new native size and override to the camera.
		thetk2dCamera.UpdateCameraMatrix();
	}

	/// <summary>
	/// Parses an int from a string, returns default int if fail.
	/// </summary>
	public static int TryParseInt(string str, int defaultValue)
	{
		try
		{
			// Null, bad format and overflow all land in the catch and return defaultValue.
			return int.Parse(str);
		}
		catch
		{
			return defaultValue;
		}
	}

	/// <summary>
	/// Parses an float from a string, returns default float if fail.
	/// </summary>
	public static float TryParseFloat(string str, float defaultValue)
	{
		try
		{
			// float.Parse uses the current culture, so the decimal separator follows the device
			// locale. A null, badly formatted or out-of-range string returns defaultValue.
			return float.Parse(str);
		}
		catch
		{
			return defaultValue;
		}
	}

	/// <summary>
	/// Parses an long from a string, returns default long if fail.
	/// </summary>
	public static long TryParseLong(string str, long defaultValue)
	{
		try
		{
			return long.Parse(str);
		}
		catch
		{
			return defaultValue;
		}
	}

	/// <summary>
	/// Determines whether a string is null, or the string has characters,
	/// and if supplied also makes sure it has length aswell.
	/// </summary>
	public static bool IsValidString(string theString,int minimumLength=0)
	{
		// A whitespace-only string is invalid. minimumLength is compared with the untrimmed
		// length, so surrounding spaces count toward it.
		if (string.IsNullOrEmpty(theString) || theString.Trim().Length==0)
			return false;
		if (theString.Length < minimumLength)
			return false;

		return true;
	}

	/// <summary>
	/// Fits the item's Box or Sphere collider to the rendered meshes under it, in the item's local
	/// space. Transforms in editorIgnoreBounds are left out, and each non-null editorExtraBounds
	/// subtree is added. Any other collider type is left unchanged.
	/// </summary>
	public static void FixColliderBounds(tk2dUIItem item)
	{
		HashSet<Transform> ignoreItems = new HashSet<Transform>(item.editorIgnoreBounds);
		Transform root = item.transform;
		Collider collider = item.GetComponent<Collider>();
		Bounds bounds = Globals.GetRendererBoundsInChildren(root, ignoreItems, root, false);
		foreach (Transform extraBoundTransform in item.editorExtraBounds)
		{
			if (extraBoundTransform!=null) {
				Bounds extraB = Globals.GetRendererBoundsInChildren(root, ignoreItems, extraBoundTransform, false);
				// An extra subtree with no mesh yields zero-size bounds at the origin.
				// Encapsulating that would stretch the bounds to the origin, so it is skipped.
				if (extraB.size!=Vector3.zero) bounds.Encapsulate(extraB);
			} 
		}

		BoxCollider boxCollider = collider as BoxCollider;
		if (boxCollider != null)
		{
			// Only x and y come from the meshes. The box keeps its existing depth and z center.
			bounds.size = new Vector3(bounds.size.x, bounds.size.y, boxCollider.size.z);
			bounds.center = new Vector3(bounds.center.x, bounds.center.y, boxCollider.center.z);
			
			boxCollider.size = bounds.size;
			boxCollider.center = bounds.center;
		}
		
		SphereCollider sphereCollider = collider as SphereCollider;
		if (sphereCollider != null)
		{
			sphereCollider.center = new Vector3(bounds.center.x, bounds.center.y, 0);
			// The sphere is centred at z 0, and its radius is half the larger of width and height.
			// For example, 4 x 2 gives a radius of 2.
			sphereCollider.radius = 0.5f * Mathf.Max(bounds.size.x, bounds.size.y);
		}
	}

	/// <summary>
	/// Grows minMax[0] and minMax[1] with the mesh corners of t and its children, in the space
	/// given by rootWorldToLocal. An ignored transform is skipped together with its whole subtree.
	/// Unless includeAllChildren is set, a child that has its own Collider is also skipped with its
	/// subtree, so nested UI items do not widen their parent.
	/// </summary>
	private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
	{
		if (ignoreItems.Contains(t))
		{
			return;
		}
		MeshFilter meshFilter = t.GetComponent<MeshFilter>();
		if (meshFilter != null && meshFilter.sharedMesh != null)
		{
			Bounds meshBounds = meshFilter.sharedMesh.bounds;
			// Maps mesh-local points straight into root-local space, so the result matches the
			// collider's own local coordinates.
			Matrix4x4 m = rootWorldToLocal * t.localToWorldMatrix;
			for(int i = 0; i < 8; ++i)
			{
				// Builds one of the 8 box corners: center plus extents times a ±1 sign from
				// boxExtents.
				Vector3 v = meshBounds.center + Vector3.Scale(meshBounds.extents, boxExtents[i]);
				Vector3 p = m.MultiplyPoint(v);
				minMax[0] = Vector3.Min(minMax[0], p);
				minMax[1] = Vector3.Max(minMax[1], p);
			}
		}
		for(int i = 0, childCount = t.childCount; i < childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!includeAllChildren && child.GetComponent<Collider>() != null) 
			{
				continue;
			}
			Globals.GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, child, includeAllChildren);
		}
	}
	
	/// <summary>
	/// The 8 sign combinations for the corners of an axis-aligned box, one row per corner.
	/// </summary>
	private static readonly Vector3[] boxExtents = { new Vector3(-1, -1, -1), new Vector3( 1, -1, -1), new Vector3(-1,  1, -1), new Vector3( 1,  1, -1), new Vector3(-1, -1,  1), new Vector3( 1, -1,  1), new Vector3(-1,  1,  1), new Vector3( 1,  1,  1) };
	
	/// <summary>
	/// Builds root-local bounds of every mesh under transform. The min slot starts at
	/// float.MaxValue and the max slot at float.MinValue, so the first corner found replaces both.
	/// If no mesh is reached, both stay untouched and the result is a zero-size Bounds at the
	/// origin.
	/// </summary>
	private static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
	{
		Vector3 vector3Min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 vector3Max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3[] minMax = new[] {vector3Max, vector3Min};
		Globals.GetRendererBoundsInChildren(root.worldToLocalMatrix, minMax, ignoreItems, transform,includeAllChildren);
		Bounds result = new Bounds();
	
		// Leaves result as the default empty Bounds when no mesh was found.
		if (minMax[0]!=vector3Max && minMax[1]!=vector3Min) 
			result.SetMinMax(minMax[0], minMax[1]);

		return result;
	}
	
	public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
	{
		return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform,true);
	}

	public static float GetScreenDPI()
	{
		float dpi = Screen.dpi;
		// Screen.dpi reports 0 when the device does not know its density, so 96 is used instead.
		// This also keeps IsTablet from dividing by zero.
		if (dpi <= 0) dpi = 96f; 
		return dpi;
	}

	/// <summary>
	/// Merge unitle string items delimited with ;
	/// </summary>
	public static string MergeUniqueStringItems(string localString, string cloudString)
	{
		// Local items come first, then cloud items not already present, each in its original
		// order. The match is case-sensitive. For example, "a;b" and "b;c" give "a;b;c;".
		List<string> items = new List<string>();
		StringBuilder sb = new StringBuilder();
		if (!string.IsNullOrEmpty(localString))
		{
			string[] splitLocal = localString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			if (splitLocal != null)
			{
				for (int i = 0; i <= splitLocal.GetUpperBound(0); i++)
				{
					string item = splitLocal[i];
					if (!string.IsNullOrEmpty(item) && !items.Contains(item)) items.Add(item);
				}
			}
		}
		if (!string.IsNullOrEmpty(cloudString))
		{
			string[] splitCloud = cloudString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
			if (splitCloud != null)
			{
				for (int i = 0; i <= splitCloud.GetUpperBound(0); i++)
				{
					string item = splitCloud[i];
					if (!string.IsNullOrEmpty(item) && !items.Contains(item)) items.Add(item);
				}
			}
		}
		// Every item is followed by ";", including the last. Two empty inputs give "".
		for (int i = 0; i < items.Count; i++) sb.Append(items[i] + ";");
		return sb.ToString();
	}
}
