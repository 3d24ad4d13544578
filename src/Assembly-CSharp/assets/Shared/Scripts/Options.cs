using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Options that are stored in NorvitiaSave.
/// </summary>

public class Options
{
	public const float DEFAULT_SOUND_VOLUME = 0.15f;					// Default is 0.15f
		
	public bool firstLaunch = true;										// Has this the first time this app is launched ? (used for SocialGameSupport, to initialize its variables)
	public bool firstCloudSync = true;									// Has the app synced from the cloud for the first time ? (disregard local ones, use cloud values) if not, use local to initialise user (for existing users)
	public int rateAskCount = 0;										// Number of times aked for rate, so can decide when to ask next time
	public bool rateShow = true;										// Whether no thanks was checked in rate message dialog box
	public bool hasAskedRate = false;									// Has the user asked to rate yet ?
	
	public int androidDailyNotificationId = -1;							// notification id for android daily notification (for cancelling later)
	public int androidWeeklyNotificationId = -1;						// notification id for android weekly notification (for cancelling later)
	public int androidWeeklyNotificationId10 = -1;						// notification id for android weekly notification (for cancelling later)
	public int androidWeeklyNotificationId14 = -1;						// notification id for android weekly notification (for cancelling later)
	
	public string language = string.Empty;								// Language to use
	public bool didRate = false;										// Has the player rated ?

	public bool kulKar = false;											// As Platinum user ?
	
	public int scoring = Globals.SCORING_NONE;												// Scoring used for the game.  0 = none, 1 = standard, 2 = vegas.
	public bool showTimeMoves = false;									// Show the time and moves of the game
	
	public string shownUpdateMessage = string.Empty;					// The version that was shown with an update message
	/// <summary>
	/// Only the total is saved, as starsCount; the split is rebuilt from it by the first set after
	/// launch.
	/// </summary>
	private List<int> listStarsCount = new List<int>();					// list of each earned stars
	
	public int starsCount													// Number of stars earned
	{
		get
		{
			int totalStars = 0;
			for (int i = 0; i < listStarsCount.Count; i++)
			{
				totalStars += listStarsCount[i];
			}
			return totalStars;
		}
		
		set
		{
			if (listStarsCount.Count == 0)
			{
				// First initialisation
				int valueHalf = value / 2;
				// First set splits the total into two halves, plus an entry of 1 when odd: 7 gives
				// [3, 3, 1], and 0 gives [0, 0].
				listStarsCount.Add(valueHalf);
				listStarsCount.Add(valueHalf);
				if (value % 2 != 0)
				{
					listStarsCount.Add(1);
				}
			}
			else
			{
				// Later sets append the difference from the current total, so the sum then equals
				// the value assigned: total 10, then setting 12, appends 2.
				listStarsCount.Add(value - starsCount);
				// Past 20 entries the oldest is folded into the next one before it is removed, so
				// the list stays at 20 without changing the total.
				if (listStarsCount.Count > 20)
				{
					listStarsCount[1] += listStarsCount[0];
					listStarsCount.RemoveAt(0);
				}
			}
		}
	}

	public int cardFrontSet = 0;										// Index of card front set to use
	public int cardBackSet = 0;											// Index of card back set to use
	public bool useSounds = true;										// Use sounds in background
	public string background = string.Empty;							// Sprite/Surface background filename
	public bool notifications = true;									// Notifications on or off
	
	public int installDate = -1;										// Date of install
	public int lastPlayedDate = -1;										// Last played date
	public int daysPlayed = -1;											// Number of times played
	
	public bool useGameSocial = false;									// Use GameSocial or not
	public int lastUpdateCheck = -1;									// Last time checked for updates in days (since epoch)
	
	
	public bool useDraw3 = false;										// Use Drpw 3 or not
	public bool useLeftHanded = false;									// Use Left-Handed for control placement

	public int vegasScore = 0;											// Global Vegas Score
	public bool vegasCumulative = false;								// Global Vegas CUmulative Score
	
	public string dailyCompletions = string.Empty;						// List of daily games completed

	public bool showFinishAnimation = true;								// Use Finish animation

	public int groupShowAds = 0;										// Which group shows ads every 3 hours to 3 days ?
	public float lastShownInterstitialAd = -1;							// Last time an interstitial ad was shown

	
	/// <summary>
	/// Every key written here must match the key read in Load. The "s.o." prefix keeps these apart
	/// from the "s.oo." keys of OnlineOptions.
	/// </summary>
	public void Save()
	{
		NorvitiaSave.SetBool("s.o.firstLaunch", firstLaunch);
		NorvitiaSave.SetBool("s.o.firstCloudSync", firstCloudSync);
		NorvitiaSave.SetInt("s.o.rateAskCount", rateAskCount);
		NorvitiaSave.SetBool("s.o.rateShow", rateShow);
		NorvitiaSave.SetBool("s.o.hasAskedRate", hasAskedRate);
		
		NorvitiaSave.SetInt("s.o.androidDailyNotificationId", androidDailyNotificationId);
		NorvitiaSave.SetInt("s.o.androidWeeklyNotificationId", androidWeeklyNotificationId);
		NorvitiaSave.SetInt("s.o.androidWeeklyNotificationId10", androidWeeklyNotificationId10);
		NorvitiaSave.SetInt("s.o.androidWeeklyNotificationId14", androidWeeklyNotificationId14);
		
		NorvitiaSave.SetString("s.o.language", language);
		NorvitiaSave.SetBool("s.o.didRate", didRate);
		NorvitiaSave.SetBool("s.o.kulKar", kulKar);
		
		NorvitiaSave.SetString("s.o.shownUpdateMessage", shownUpdateMessage);
		NorvitiaSave.SetInt("s.o.starsCount", starsCount);
		
		NorvitiaSave.SetBool("s.o.showTimeMoves", showTimeMoves);

		NorvitiaSave.SetBool("s.o.useSounds", useSounds);
		NorvitiaSave.SetInt("s.o.cardFrontSet", cardFrontSet);
		NorvitiaSave.SetInt("s.o.cardBackSet", cardBackSet);
		NorvitiaSave.SetString("s.o.background", background);
		
		NorvitiaSave.SetBool("s.o.notifications", notifications);
		
		NorvitiaSave.SetInt("s.o.installDate", installDate);
		NorvitiaSave.SetInt("s.o.lastPlayedDate", lastPlayedDate);
		NorvitiaSave.SetInt("s.o.daysPlayed", daysPlayed);
		
		NorvitiaSave.SetBool("s.o.useGameSocial", useGameSocial);
		
		NorvitiaSave.SetInt("s.o.lastUpdateCheck", lastUpdateCheck);
		
		NorvitiaSave.SetBool("s.o.useDraw3", useDraw3);
		NorvitiaSave.SetBool("s.o.useLeftHanded", useLeftHanded);
		
		NorvitiaSave.SetInt("s.o.scoring", scoring);
		
		NorvitiaSave.SetBool("s.o.vegasCumulative", vegasCumulative);
		NorvitiaSave.SetInt("s.o.vegasScore", vegasScore);
		
		NorvitiaSave.SetString("s.o.dailyCompletions", dailyCompletions);
		
		NorvitiaSave.SetBool("s.o.showFinishAnimation", showFinishAnimation);

		NorvitiaSave.SetInt("s.o.groupShowAds", groupShowAds);
		NorvitiaSave.SetFloat("s.o.lastShownInterstitialAd", lastShownInterstitialAd);
	}
	
	
	/// <summary>
	/// Once Load runs, the defaults passed here replace the field initialisers, and several differ:
	/// language "default", daysPlayed 0, lastUpdateCheck 14, groupShowAds 1, installDate today.
	/// </summary>
	public void Load(NorvitiaSave.SaveType saveType)
	{
		firstLaunch = NorvitiaSave.GetBool("s.o.firstLaunch", true, saveType, NorvitiaSave.OverwriteWith.CurrentSavetype);
		// Always read from Local, whatever saveType is passed in.
		firstCloudSync = NorvitiaSave.GetBool("s.o.firstCloudSync", true, NorvitiaSave.SaveType.Local, NorvitiaSave.OverwriteWith.Lowest);
		rateAskCount = NorvitiaSave.GetInt("s.o.rateAskCount", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		rateShow = NorvitiaSave.GetBool("s.o.rateShow", true, saveType, NorvitiaSave.OverwriteWith.Lowest);
		hasAskedRate = NorvitiaSave.GetBool("s.o.hasAskedRate", false, saveType, NorvitiaSave.OverwriteWith.Highest);
		
		androidDailyNotificationId = NorvitiaSave.GetInt("s.o.androidDailyNotificationId", -1);
		androidWeeklyNotificationId = NorvitiaSave.GetInt("s.o.androidWeeklyNotificationId", -1);
		androidWeeklyNotificationId10 = NorvitiaSave.GetInt("s.o.androidWeeklyNotificationId10", -1);
		androidWeeklyNotificationId14 = NorvitiaSave.GetInt("s.o.androidWeeklyNotificationId14", -1);
		
		language = NorvitiaSave.GetString("s.o.language", "default");
		didRate = NorvitiaSave.GetBool("s.o.didRate", false, saveType, NorvitiaSave.OverwriteWith.Highest);
		// Also read from Local. A missing value defaults to the current UPDATE_VERSION rather than
		// empty, so a fresh install starts with that version recorded as shown.
		shownUpdateMessage = NorvitiaSave.GetString("s.o.shownUpdateMessage", Globals.UPDATE_VERSION, NorvitiaSave.SaveType.Local);
		// If the list is already filled, as on a second Load, this appends a difference instead of
		// resetting, and the total still ends up equal to the loaded value.
		starsCount = NorvitiaSave.GetInt("s.o.starsCount", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		
		showTimeMoves = NorvitiaSave.GetBool("s.o.showTimeMoves", false, saveType);

		useSounds = NorvitiaSave.GetBool("s.o.useSounds", true, saveType);
		cardFrontSet = NorvitiaSave.GetInt("s.o.cardFrontSet", Globals.OPTION_DEFAULT_CARDFRONTSET);
		cardBackSet = NorvitiaSave.GetInt("s.o.cardBackSet", Globals.OPTION_DEFAULT_CARDBACKSET);
		background = NorvitiaSave.GetString("s.o.background", Globals.OPTION_DEFAULT_BACKGROUND);
		
		notifications = NorvitiaSave.GetBool("s.o.notifications", true, saveType);
		
		installDate = NorvitiaSave.GetInt("s.o.installDate", Globals.GetTodaysDateAsInt(), saveType, NorvitiaSave.OverwriteWith.Lowest);
		lastPlayedDate = NorvitiaSave.GetInt("s.o.lastPlayedDate", -1, saveType);
		daysPlayed = NorvitiaSave.GetInt("s.o.daysPlayed", 0);

		kulKar = NorvitiaSave.GetBool("s.o.kulKar", false, saveType, NorvitiaSave.OverwriteWith.Highest);

		useGameSocial = NorvitiaSave.GetBool("s.o.useGameSocial", false);								// From 4.3.6 onwards
		lastUpdateCheck = NorvitiaSave.GetInt("s.o.lastUpdateCheck", 14);								// From 4.3.6 onwards
		
		useDraw3 = NorvitiaSave.GetBool("s.o.useDraw3", false, saveType);								// From 4.4.7 onwards
		useLeftHanded = NorvitiaSave.GetBool("s.o.useLeftHanded", false, saveType);					// From 4.5.3 onwards
		scoring = NorvitiaSave.GetInt("s.o.scoring", Globals.SCORING_NONE, saveType);										// From 4.7.3 onwards - scoring
		
		vegasCumulative = NorvitiaSave.GetBool("s.o.vegasCumulative", false, saveType);				// From 4.7.3 onwards - vegas scoring
		vegasScore = NorvitiaSave.GetInt("s.o.vegasScore", 0, saveType, NorvitiaSave.OverwriteWith.Highest);			// From 4.7.3 onwards - global vegas score
		
		// Merged with Globals.MergeUniqueStringItems instead of a highest or lowest rule.
		dailyCompletions= NorvitiaSave.GetString("s.o.dailyCompletions", string.Empty, saveType, Globals.MergeUniqueStringItems);		// From 4.7.4 onwards

		showFinishAnimation = NorvitiaSave.GetBool("s.o.showFinishAnimation", true, saveType);		// Used from 4.14.6 onwards
		
		groupShowAds = NorvitiaSave.GetInt("s.o.groupShowAds", 1, saveType);							// From 4.14.7 onwards
		// A missing value defaults to the current time in seconds, so the time since the last
		// interstitial starts at zero rather than being measured from -1.
		lastShownInterstitialAd = NorvitiaSave.GetFloat("s.o.lastShownInterstitialAd",  Globals.GetDateTimeNowAsSecs());	// Fromm 4.14.7 onwards
	}

}
