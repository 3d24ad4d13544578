/*
 * Acts as the scene's central controller: it wires up globals, screen-dependent layout, saved
 * options, notifications and analytics, then drives startup and reacts to orientation or window
 * changes. Awake registers the instance and loads saved state once, Start defers layout work to
 * the LateStart coroutine, and Update polls keys and orientation every frame. Orientation changes
 * flow through ThreadWaitResize into ResizedWindow, which reruns LateStart without the startup
 * branch. The panel hide positions are static and shared, and SetupPositions recomputes them from
 * the camera's screen extents, so the resolution scale must be applied first. The remaining
 * coroutines play random deals automatically to look for winnable deals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Prime31;

public class Admin : MonoBehaviour
{
	/// <summary>
	/// Bar menu size in camera units; SetupPositions moves the bar this far plus 10 off screen, to
	/// the left in landscape and below in portrait.
	/// </summary>
	public const float BAR_MENU_WIDTH = 180;
	public const float BAR_MENU_HEIGHT = 180;
	/// <summary>
	/// Shared slide targets read by panels; all start at the origin and only the HIDE entries are
	/// rewritten by SetupPositions, so every SHOW position stays at zero.
	/// </summary>
	public static Vector3 POSITION_BAR_PANEL_SHOW = new Vector3(0,0,0);
	public static Vector3 POSITION_BAR_PANEL_HIDE = new Vector3(0,0,0);

	public static Vector3 POSITION_MAIN_PANEL_SHOW = new Vector3(0,0,0);
	public static Vector3 POSITION_MAIN_PANEL_HIDE = new Vector3(0,0,0);

	public static Vector3 POSITION_SPECIAL_PANEL_SHOW = new Vector3(0,0,0);
	public static Vector3 POSITION_SPECIAL_PANEL_HIDE = new Vector3(0,0,0);
	
	public static Vector3 POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0,0,0);
	public static Vector3 POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0,0,0);

	/// <summary>
	/// Parks a panel at a fixed off-screen height; HidePanelFinished moves the finished window here
	/// after deactivating it.
	/// </summary>
	public static Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3(0,NorvitiaPanel.HIDDEN_Y,0);
	
	/// <summary>
	/// Bounds in pixels for the event system's drag threshold; Awake scales between them by the
	/// screen's shorter side so taps are not mistaken for drags on dense screens.
	/// </summary>
	public const int DRAG_THRESHOLD_MIN = 15;
	public const int DRAG_THRESHOLD_MAX = 50;
	
	/// <summary>
	/// How DelayedCoroutine waits before running its action.
	/// </summary>
	public enum DelayedActionType 
	{
		Seconds, 
		EndOfFrame,
		OneFrame
	}
	
	[Header("MUST Setup")]
    public GameObject prefabLoadAdmin;
    public Camera cameraGame;
    public tk2dCamera tk2dCameraGame;
	public EventSystem eventSystem;
	public Board board;
	public GoalList goalList;
	public OptionsBehaviour optionsBehaviour;
	public CreditsBehaviour creditsBehaviour;
	public GameMenuBehaviour gameMenuBehaviour;
	public MessageBoxBehaviour messageBoxBehaviour;
	public TipsBoxBehaviour tipsBoxBehaviour;
	public HelpBehaviour helpBehaviour;
	public PopupMessageBehaviour popupMessageBehaviour;
	public StarsBehaviour starsBehaviour;
	public NorvitiaAdInterstitial norvitiaAdInterstitial;
	public NorvitiaAdBanner norvitiaAdBanner;
	public ShareListBehaviour shareListBehaviour;
	public ItemDownloadManager itemDownloadManager;
	public BuyBehaviour buyBehaviour;
	public FinishedBehaviour finishedBehaviour;
	public PlayScreenBehaviour playScreenBehaviour;
	public DailyScreenBehaviour dailyScreenBehaviour;
	
	public tk2dSpriteCollectionData scDataBackground;
	public tk2dSpriteCollectionData scDataCardFront;
	
	[Space(5)]
	[Header("Setup Sounds")]
	public SoundCore soundCore;
	
	[Space(5)]
	[Header("Setup Panels")]
	public Transform transformPanelMainOptions;
	public Transform transformPanelMainGoals;
	public Transform transformPanelMainCredits;
	public Transform transformPanelMainHelp;
	public Transform transformPanelMainShare;
	public Transform transformPanelMainPlay;
	public Transform transformPanelMainDaily;
	public Transform transformPanelBarGameMenu;
	public Transform transformPanelFps;
	public Transform transformPanelMessageBox;
	public Transform transformPanelTipsBox;
	public Transform transformPanelPopupMessage;
	public Transform transformPanelStars;
	public Transform TransformPanelFinishedWindow;
	public Transform transformPanelNorvitiaAdBanner;
	public Transform transformPanelNorvitiaAdInterstitial;
	
	[Space(5)]
	[Header("Setup Background")]
	public tk2dSlicedSprite spriteBlackBackground;
	public tk2dSlicedSprite spriteOverlayBlackBackground;
	public tk2dSprite spriteBackground;
	
	[Space(5)]
	[Header("Setup Text")]
	public tk2dTextMesh textTime;
	public tk2dTextMesh textTimeShadow;
	public tk2dTextMesh textMoves;
	public tk2dTextMesh textMovesShadow;
	public tk2dTextMesh textScore;
	public tk2dTextMesh textScoreShadow;

	[Space(5)]
	[Header("Setup Button")]
	public BoxCollider colliderButtonMenu;
	public GameObject goButtonAutoComplete;
	
	[Space(5)]
	[Header("Dynamically Setup")]
	public ScreenOrientation currentOrientation;
	/// <summary>
	/// Panels currently open; while currentMainPanel is set, the S, H and U shortcuts are ignored
	/// and Escape goes to that panel.
	/// </summary>
	public NorvitiaPanel currentBarPanel;
	public NorvitiaPanel currentExtraBarPanel;
	public NorvitiaPanel currentMainPanel;
		
	/// <summary>
	/// Set in Awake when the update notice is due, then consumed and cleared by LateStart so it
	/// shows once.
	/// </summary>
	bool showUpdateMessage = false;
	/// <summary>
	/// Counts Escape presses for the double-tap exit; InvokeResetExitTaps clears it 5 seconds after
	/// each press.
	/// </summary>
	int numBackExitTapped = 0;
	bool wasFirstLaunch = false;
	/// <summary>
	/// Stays false until the first LateStart finishes its startup branch; ResizedWindow only reruns
	/// LateStart after that.
	/// </summary>
	bool hasRunStartup = false;
	
	void Awake()
	{
	    // Setup Globally
	    Globals.admin=this;
	    
	    // Reset our random seed
        SimpleRNG.SetSeedFromSystemTime();
        DOTween.Init(true,true,LogBehaviour.ErrorsOnly);

		tk2dUIManager.KxCheckForModification ();
		Globals.cameraGame = cameraGame;
		
		if (eventSystem != null)
		{
			// Set our pixel threshold appropriate for resolution to support taps vs drags
			int minSize = Math.Min(Screen.width, Screen.height);
			int thresholdValue = DRAG_THRESHOLD_MIN;
			if (minSize > 640) // Large Screen
			{
				// Linear between 640 and 1440 pixels, truncated by the int cast: for a shorter
				// side of 1040, (400 / 800) * 35 = 17.5, so 17, giving 15 + 17 = 32.
				thresholdValue = DRAG_THRESHOLD_MIN + (int)(((minSize - 640) / (float)(1440 - 640)) * (DRAG_THRESHOLD_MAX - DRAG_THRESHOLD_MIN));
			}
			if (minSize <= 640) // Small Screen
			{
				thresholdValue = DRAG_THRESHOLD_MIN; 
			}
			
			// Shorter sides of 1440 or more take the maximum of 50 instead of extrapolating past
			// it.
			if (minSize >= 1440) // Very Large Screen
			{
				thresholdValue = DRAG_THRESHOLD_MAX; 
			}
			
			// Final clamp keeps the value within 15 to 50 whatever the branches above produced.
			if (thresholdValue < DRAG_THRESHOLD_MIN)
			{
				thresholdValue = DRAG_THRESHOLD_MIN;
			}
			if (thresholdValue > DRAG_THRESHOLD_MAX)
			{
				thresholdValue = DRAG_THRESHOLD_MAX;
			}
			
			eventSystem.pixelDragThreshold = thresholdValue; 
		}

		// The resolution scale must be applied before SetupPositions, since the hide positions are
		// computed from the camera's screen extents.
		currentOrientation = Screen.orientation;
		Globals.SetGameResolutionScale(cameraGame, tk2dCameraGame, currentOrientation);
		SetupPositions();
		
		// Only the first Awake creates and loads the save manager; when Awake runs again with it
		// already set, saved state is not reloaded and language and text are not refreshed.
		if (Globals.saveManager == null)
		{
			Globals.saveManager = new NorvitiaSaveManager();
			Globals.saveManager.Load(NorvitiaSave.SaveType.Local);
			
			// A pending cloud load runs after the local load and the flag is cleared so it runs
			// once.
			if (Globals.scheduledCloudLoad)
			{
				Globals.saveManager.Load(NorvitiaSave.SaveType.Cloud);
				Globals.scheduledCloudLoad = false;
			}
			
			Globals.SetGameLanguage();
			Globals.textManager.Refresh();
			Globals.ReplacePcBuildText();
		}
		
		FadeOutOverlayBlack();
		
		NorvitiaIapSystem.Instance.UpdatePurchasedItems();
		
		SetBackgroundScale();
		SetupOptions();
		
		NorvitiaNetwork.Instance.CheckFeed();
		
		if (Globals.options.firstLaunch)
		{
			wasFirstLaunch = true;
		}

		ProcessNotifications();
		Destroy(transformPanelFps.gameObject);

		// The update notice is queued only when an update message exists, the version string is
		// non-empty, this is not a first launch, and this version has not been shown yet.
		if (Globals.HasUpdateMessage() && !String.IsNullOrEmpty(Globals.UPDATE_VERSION) && Globals.options.firstLaunch == false && (Globals.options.shownUpdateMessage != Globals.UPDATE_VERSION))
		{
			Globals.options.shownUpdateMessage = Globals.UPDATE_VERSION;
			showUpdateMessage = true;
		}
		else
		{
			// Also recorded when nothing is shown, so a fresh install does not see this version's
			// notice on its next launch.
			Globals.options.shownUpdateMessage = Globals.UPDATE_VERSION;
		}

		if (Globals.options.firstLaunch)
		{
			Globals.options.firstLaunch = false;
		}
		
		// Persists the first-launch flag and the recorded update version straight away.
		Globals.saveManager.Save(false);

        if (NorvitiaAdSystem.Instance != null)
        {
            NorvitiaAdSystem.Instance.PreloadInterstitial ();
        }
		
		
		// System Info
		Globals.Log(SystemInfo.operatingSystem + ", HD: " + Globals.is2x + ", Low Memory Device: " + Globals.IsLowMemoryDevice() +" (" + SystemInfo.systemMemorySize + ")");
	}
	
	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			//Pausing - need to save data
			
            if (Time.time > 5.0f && Globals.saveManager != null)
            {
				Globals.saveManager.Save(true);
            }
		}
		else
		{
			//Resuming - check for ad
			NorvitiaNetwork.Instance.CheckFeed();
		}
	}
	
	void OnApplicationQuit()
	{
		if (Globals.saveManager != null)
		{
			Globals.saveManager.Save(true);
		}
	}
    
	void Start()
	{
        LogDayManager();
		// Started by name so ResizedWindow can stop and restart it with
		// StopCoroutine("LateStart").
		StartCoroutine("LateStart", true);
	}
	
	/// <summary>
	/// Runs layout work a short moment after Start, and again after resizes; isStartup is true only
	/// for the first run, which also loads or creates the game and opens the menu.
	/// </summary>
	IEnumerator LateStart(bool isStartup)
	{
		yield return new WaitForSeconds(0.1f);
		// Applied again after the 0.1 second wait, then positions and background scale are
		// recomputed from the updated extents.
		Globals.SetGameResolutionScale(cameraGame, tk2dCameraGame, currentOrientation);
		LateStartCode();

		for (int i = 0; i < Globals.listKxGuiAnchor.Count; i++)
		{
			KxGuiAnchor anchor = Globals.listKxGuiAnchor[i];
			if (anchor != null)
			{
				// Each anchor is set up on its own, and any exception is discarded so one failing
				// anchor does not stop the rest.
				try 
				{
					anchor.Setup();
				}
				catch {
				}
			}
		}
		
		if (currentMainPanel != null)
		{
			currentMainPanel.OnOrientationChanged();
		}
		board.OnOrientationChanged();
		
		if (isStartup)
		{
			// On a first launch the player gets an ads group, a random deal and the welcome tips;
			// otherwise the saved game is loaded.
			if (wasFirstLaunch)
			{
				wasFirstLaunch = false;
				
                // First Launch Event
                AnalyticsLogEvent("NorvitiaPlatform", NorvitiaPlatform.platformType.ToString());
                SetGroupShowAds();
                SetGroupCardFrontSet();

                // Initial Setup
                playScreenBehaviour.ButtonRandom();
				tipsBoxBehaviour.Show(new string[] { Globals.textManager.GetText("WELCOME MESSAGE") + "\n\n" + Globals.textManager.GetText("HELP TIP 1"),
					Globals.textManager.GetText("HELP TIP 2"), Globals.textManager.GetText("HELP TIP 3"),
					Globals.textManager.GetText("HELP TIP 4"), Globals.textManager.GetText("HELP TIP 5")});
			}
			else
			{
				board.LoadGame();
			}
			
			// The menu is activated only if it is not already showing.
			if (gameMenuBehaviour != null && gameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
			{
				gameMenuBehaviour.Activate();
			}		
			
			hasRunStartup = true;
		}
		
		if (showUpdateMessage)
		{
			showUpdateMessage = false;
			messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
									 Globals.options.kulKar ? "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!" : "^cFF0FNew in this version:^cFFFF\n\n1 new free card front design!\n\nEnjoy!", Globals.textManager.GetText("OK"), string.Empty, string.Empty, null, true);
		}
		
		// Frees assets and memory left over from setup once everything is placed.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		yield return null;
	}
	
	void LateStartCode()
	{
		SetupPositions();
		SetBackgroundScale();
	}
	
	void SetGroupCardFrontSet()
	{
	}
	
	public void SetGroupShowAds()
    {
	    // Random.Range with int bounds excludes the maximum, so the group is 0 or 1; 1 is logged
	    // as "Yes".
	    Globals.options.groupShowAds = UnityEngine.Random.Range(0, 2);
		Globals.admin.AnalyticsLogEvent("Group Show Ads", Globals.options.groupShowAds == 1 ? "Yes" : "No");
    }

	void LogDayManager()
	{
        // Counts each calendar day at most once: the stored date is moved to today and daysPlayed
        // goes up only when the stored date is earlier.
        if (Globals.options.lastPlayedDate < Globals.GetTodaysDateAsInt())
        {
            Globals.options.lastPlayedDate = Globals.GetTodaysDateAsInt();
            Globals.options.daysPlayed++;
        }
    }

	/// <summary>
	/// Scales the background sprite to cover the screen according to the camera's first resolution
	/// override mode.
	/// </summary>
	public void SetBackgroundScale()
	{
		// Background scaling
		if (tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.None)
		{
			// With no auto scale, the background's height is matched to the screen height in
			// landscape or to the screen width otherwise.
			float desiredScreenSize = Globals.CheckIsLandscape(currentOrientation) ? tk2dCameraGame.ScreenExtents.height : tk2dCameraGame.ScreenExtents.width;
			float backgroundScale = desiredScreenSize / spriteBackground.CurrentSprite.GetBounds().size.y;
			spriteBackground.scale = new Vector3(backgroundScale, backgroundScale, backgroundScale);
		}
		if (tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitHeight
			|| tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitWidth)
		{
			float desiredScreenSize = tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitWidth ? tk2dCameraGame.ScreenExtents.height : tk2dCameraGame.ScreenExtents.width;
			// In the fit modes the sprite width is matched to one screen extent, and the scale is
			// never allowed below 1 so the background never shrinks under its natural size.
			float backgroundScale = desiredScreenSize / spriteBackground.CurrentSprite.GetBounds().size.x;
			if (backgroundScale < 1) backgroundScale = 1.0f;
			spriteBackground.scale = new Vector3(backgroundScale, backgroundScale, backgroundScale);
		}
	}
	
    /// <summary>
    /// Replaces the three scheduled Android reminders with new ones 7, 10 and 14 days out, when
    /// notifications are enabled.
    /// </summary>
    void ProcessNotifications()
    {
		DateTime now = DateTime.Now;
		// Launches before 10:00 or after 22:00 anchor the reminders at 11:00 today: at 23:30 the
		// weekly delay becomes 7 days minus 12.5 hours; at 08:00 it is 7 days plus 3 hours.
		if (now.Hour < 10 ||
			now.Hour > 22)
		{
			now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 0, 0, DateTime.Now.Kind);
		}
		
		TimeSpan remainingWeekly = now.AddDays(7).Subtract(DateTime.Now);
		TimeSpan remainingWeeklyExtra1 = now.AddDays(10).Subtract(DateTime.Now);
		TimeSpan remainingWeeklyExtra2 = now.AddDays(14).Subtract(DateTime.Now);
		
		// Stored ids of -1 mean no reminder was scheduled; every existing notification is then
		// cancelled as well before rescheduling.
		if (Globals.options.androidWeeklyNotificationId != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId);
		}
		if (Globals.options.androidWeeklyNotificationId10 != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId10);
		}
		if (Globals.options.androidWeeklyNotificationId14 != -1)
		{
			EtceteraAndroid.cancelNotification(Globals.options.androidWeeklyNotificationId14);
		}
		
		EtceteraAndroid.cancelAllNotifications();

		if (Globals.options.notifications == true)
		{
			string tickerMessage = Globals.textManager.GetText("notification weekly").Replace("#", Globals.GAMENAME);
			AndroidNotificationConfiguration notificationConfiguration = 
				new AndroidNotificationConfiguration((long)remainingWeekly.TotalSeconds, Globals.GAMENAME, tickerMessage, tickerMessage);
			notificationConfiguration.extraData = "notification weekly";
			notificationConfiguration.sound = false;
			notificationConfiguration.vibrate = false;
			notificationConfiguration.smallIcon = "notification_small_icon";
			notificationConfiguration.largeIcon = "notification_large_icon";
			notificationConfiguration.secondsFromNow = (long)remainingWeekly.TotalSeconds;
			notificationConfiguration.requestCode = -1;
			// The same configuration is reused for all three, changing only the delay; each
			// returned id is saved in options so the next launch can cancel it.
			Globals.options.androidWeeklyNotificationId = EtceteraAndroid.scheduleNotification(notificationConfiguration);

			notificationConfiguration.secondsFromNow = (long)remainingWeeklyExtra1.TotalSeconds;
			notificationConfiguration.requestCode = -1;
			Globals.options.androidWeeklyNotificationId10 = EtceteraAndroid.scheduleNotification(notificationConfiguration);

			notificationConfiguration.secondsFromNow = (long)remainingWeeklyExtra2.TotalSeconds;
			notificationConfiguration.requestCode = -1;
			Globals.options.androidWeeklyNotificationId14 = EtceteraAndroid.scheduleNotification(notificationConfiguration);
		}
    }
	
    void SetupPositions()
    {
		// Only the hide positions depend on orientation and screen size; main panels always hide
		// 10 units above the screen's height.
		if (Globals.CheckIsLandscape(currentOrientation))
		{
			POSITION_BAR_PANEL_HIDE = new Vector3(-(BAR_MENU_WIDTH + 10), 0, 0);
			POSITION_MAIN_PANEL_HIDE = new Vector3(0, tk2dCameraGame.ScreenExtents.height + 10, 0);
			POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0, -(tk2dCameraGame.ScreenExtents.height / 2 + 10), 0);
			POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0, tk2dCameraGame.ScreenExtents.height / 2 + 10, 0);
		}
		else
		{
			POSITION_BAR_PANEL_HIDE = new Vector3(0, -(BAR_MENU_HEIGHT + 10), 0);
			POSITION_MAIN_PANEL_HIDE = new Vector3(0, tk2dCameraGame.ScreenExtents.height + 10, 0);
			POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0, -(tk2dCameraGame.ScreenExtents.height / 2 + 10), 0);
			POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0, tk2dCameraGame.ScreenExtents.height / 2 + 10, 0);
		}
    }
	
    public void SetupOptions()
    {
		// The UI click volume is set to the default, not to a saved option value.
		tk2dUIAudioManager.Instance.audioSrc.volume = Options.DEFAULT_SOUND_VOLUME;

        textTime.gameObject.SetActive(Globals.options.showTimeMoves);
        textMoves.gameObject.SetActive(Globals.options.showTimeMoves);
		textScore.gameObject.SetActive(Globals.options.scoring != Globals.SCORING_NONE);
		board.SetTimeText();
		board.SetMovesText();
		board.SetScoreText();
		
		LoadCardFrontSet(Globals.options.cardFrontSet);
		BackgroundItem item = optionsBehaviour.FindBackgroundItem(Globals.options.background);
		if (item != null)
		{
			item.Init();
			
			// A downloadable background whose file is not cached triggers a load of the default
			// background first.
			if (item.IsDownloadable && item.IsFileCached() == false)
			{
				LoadBackground(Globals.OPTION_DEFAULT_BACKGROUND);
			}
		}
		LoadBackground(Globals.options.background);
    }
	
    public void ButtonMenu()
    {
		// Opens the menu only when it is in the HIDING state.
		if (gameMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
		{
			gameMenuBehaviour.Activate();
		}
    }
	
	public void ButtonAutoComplete()
	{
		// Any visible hint is stopped first; autocomplete then starts only when no card is flying
		// and no deal or autocomplete is running.
		board.hintSystem.StopShowHint();
		if (board.isCardFlying == false && board.isDealing == false && board.isAutocompleting == false)
		{
			board.DoAutocomplete();
		}
	}
	
	public void ButtonNorvitiaBannerAd()
	{
		if (norvitiaAdBanner != null)
		{
			norvitiaAdBanner.ButtonClickedAd();
		}
	}
	
    public void LoadBackground(string background)
    {
    	// An unknown background name is ignored; a found item is initialised before being
    	// selected.
    	BackgroundItem backgroundItem = optionsBehaviour.FindBackgroundItem(background);
    	if (backgroundItem != null)
    	{
	    	backgroundItem.Init();
    		optionsBehaviour.SelectedBackground(backgroundItem);
    	}
    }
	
    public void LoadCardFrontSet(int cardFrontSet)
    {
    	// Same pattern as LoadBackground: unknown sets are ignored.
    	CardFrontSetItem cardFrontSetItem = optionsBehaviour.FindCardFrontSetItem(cardFrontSet);
    	if (cardFrontSetItem != null)
    	{
	    	cardFrontSetItem.Init();
    		optionsBehaviour.SelectedCardFrontSet(cardFrontSetItem);
    	}
    }
	
    public void ShowPanelFinished()
    {
		// Guarded by the window's active state so a second call while it is showing does nothing.
		if (!TransformPanelFinishedWindow.gameObject.activeSelf)
		{
			// Starts from the main-panel hide position above the screen and slides to the origin
			// over one second, keeping its z.
			TransformPanelFinishedWindow.SetWithCurrentZ(POSITION_MAIN_PANEL_HIDE);
			TransformPanelFinishedWindow.gameObject.SetActive(true);
			TransformPanelFinishedWindow.DOLocalMove(new Vector3(0, 0, TransformPanelFinishedWindow.localPosition.z), 1.0f, false).SetEase(Ease.OutSine);
			
			FadeInBlack();
			finishedBehaviour.Show();
			starsBehaviour.Show();
			
            if (NorvitiaAdSystem.Instance != null)
            {
                NorvitiaAdSystem.Instance.ShowBannerAd(true, false);
            }
		}
    }
	
    public void HidePanelFinished()
    {
		// Deactivates immediately and parks the window completely hidden, then fades the dimming
		// away and hides the stars and banner.
		TransformPanelFinishedWindow.gameObject.SetActive(false);
		TransformPanelFinishedWindow.SetWithCurrentZ(POSITION_COMPLETELY_HIDDEN);
		FadeOutBlack();
		starsBehaviour.Hide();
		if (NorvitiaAdSystem.Instance != null)
        {
            NorvitiaAdSystem.Instance.HideBannerAd();
        }
    }
	
    public void FadeInBlack()
    {
		// Dims the screen from transparent to half-opaque black over one second.
		spriteBlackBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        spriteBlackBackground.gameObject.SetActive(true);
		spriteBlackBackground.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.5f), 1.0f).SetAutoKill(true);
    }
	
    public void FadeOutBlack()
    {
	    // Fades to transparent over half a second; the completion callback deactivates the sprite.
	    spriteBlackBackground.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), 0.5f).SetAutoKill(true).OnComplete(TweenFadeOutBlackCompleted);
    }
	
    public void TweenFadeOutBlackCompleted()
    {
        spriteBlackBackground.gameObject.SetActive(false);
    }
	
    public void MakeScreenBlack()
    {
		spriteOverlayBlackBackground.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        spriteOverlayBlackBackground.gameObject.SetActive(true);
    }
	
    /// <summary>
    /// Starts from fully opaque black and, after 0.75 seconds, fades it out over one second before
    /// deactivating it; does nothing if the overlay is not assigned.
    /// </summary>
    public void FadeOutOverlayBlack()
    {
		if (spriteOverlayBlackBackground == null) return;
		spriteOverlayBlackBackground.color = Color.black;
        spriteOverlayBlackBackground.gameObject.SetActive(true);
	    spriteOverlayBlackBackground.DOColor(new Color(0.0f, 0.0f, 0.0f, 0.0f), 1.0f).SetAutoKill(true).SetDelay(0.75f).OnComplete(TweenFadeOutOverlayBlackCompleted);
    }
	
    public void TweenFadeOutOverlayBlackCompleted()
    {
        spriteOverlayBlackBackground.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Returns null when sounds are disabled, so callers must handle a null source.
	/// </summary>
	public AudioSource PlaySoundClip(AudioClip theSound, bool loop = false)
	{
		if (!Globals.options.useSounds)
		{
			return null;
		}

		// Play it anyways since we have sound on
		AudioSource audioSource = soundCore.GetNextAudioSource();
		audioSource.clip = theSound;
		audioSource.loop = loop;
		// A spatial blend of 0 plays the clip as plain 2D sound.
		audioSource.spatialBlend = 0;

		soundCore.PlaySound(audioSource);

		return audioSource;
	}
	
	/// <summary>
	/// Sends one event to both analytics services, wrapping the single value under the key
	/// "Parameter".
	/// </summary>
	public void AnalyticsLogEvent(string name, string parameter)
	{	
		var eventParameters = new Dictionary<string, object>();
		eventParameters.Add("Parameter", parameter);
		FlurryAnalyticsLogEventWithParameters(name, eventParameters);
		
		eventParameters = new Dictionary<string, object>();
		eventParameters.Add("Parameter", parameter);
		UnityAnalyticsLogEventWithParameters(name, eventParameters);
	}
	
	public void AnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		FlurryAnalyticsLogEventWithParameters(eventName, eventParameters);
		UnityAnalyticsLogEventWithParameters(eventName, eventParameters);
	}
	
	/// <summary>
	/// Flurry takes string values, so each value is converted with Convert.ToString; any exception
	/// is discarded so analytics never interrupts the caller.
	/// </summary>
	void FlurryAnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		try 
		{
			var eventFlurryParameters = new Dictionary<string, string>();
			foreach (var eventParameter in eventParameters)
			{
				eventFlurryParameters.Add(eventParameter.Key, Convert.ToString(eventParameter.Value));
			}
			
			FlurryAnalytics.logEvent(eventName, eventFlurryParameters);
		}
		catch (Exception)
		{
		}
	}
	
	void UnityAnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
	{
		try 
		{
			// A non-Ok result is only logged; exceptions are discarded as with Flurry.
			UnityEngine.Analytics.AnalyticsResult result = UnityEngine.Analytics.Analytics.CustomEvent (eventName, eventParameters);
			if (result != UnityEngine.Analytics.AnalyticsResult.Ok) 
			{
				Globals.Log("Unity Analytics Failed: " +  result);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Reapplies the resolution scale and, once startup has finished, restarts LateStart without
	/// the startup branch so layout and anchors follow the new size.
	/// </summary>
	public void ResizedWindow()
	{
		Globals.SetGameResolutionScale(cameraGame, tk2dCameraGame, currentOrientation);
		
		if (hasRunStartup)
		{
			StopCoroutine("LateStart");
			StartCoroutine("LateStart", false);
		}
		Globals.Log("Resized window: " + cameraGame.pixelWidth + ", " + cameraGame.pixelHeight + ", " + currentOrientation);
	}

	void Update()
	{
		UpdateKeys();	
		UpdateResize();
	}
	
	/// <summary>
	/// Waits frame by frame until the camera's pixel size matches the current orientation, then
	/// calls ResizedWindow.
	/// </summary>
	IEnumerator ThreadWaitResize()
	{
		float correctWidth = 0;
		float correctHeight = 0;
		do 
		{
			// The expected size comes from the current dimensions: in landscape the larger one is
			// the width, so a camera reporting 720x1280 is expected to become 1280x720 and the
			// loop waits until it does.
			correctWidth = Globals.CheckIsLandscape(currentOrientation) ? Mathf.Max(cameraGame.pixelWidth, cameraGame.pixelHeight) : Mathf.Min(cameraGame.pixelWidth, cameraGame.pixelHeight);
			correctHeight = Globals.CheckIsLandscape(currentOrientation) ? Mathf.Min(cameraGame.pixelWidth, cameraGame.pixelHeight) : Mathf.Max(cameraGame.pixelWidth, cameraGame.pixelHeight);

			yield return new WaitForEndOfFrame();
		} while (cameraGame.pixelWidth != correctWidth || cameraGame.pixelHeight != correctHeight);

		Globals.Log("Orientation: " + currentOrientation + ", Correct Resolution: " + correctWidth + "x" + correctHeight + ", Current Resolution: " + cameraGame.pixelWidth + "x" + cameraGame.pixelHeight);
		ResizedWindow();
		
		yield return null;
	}

	void UpdateResize()
	{
		// A new orientation restarts the wait, so only the latest change leads to a resize.
		if (currentOrientation != Screen.orientation)
		{
			currentOrientation = Screen.orientation;
			StopCoroutine("ThreadWaitResize");
			StartCoroutine("ThreadWaitResize");
		}
	}

	/// <summary>
	/// After 0.75 seconds, windowed mode gets a 1152x720 window and fullscreen uses the last entry
	/// in Screen.resolutions, then the layout is refreshed.
	/// </summary>
	IEnumerator ThreadWaitFullscreen()
	{
		yield return new WaitForSeconds(0.75f);
		if (!Screen.fullScreen)
		{
			Screen.SetResolution(1152, 720, false);
		}
		else
		{
			Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
		}
		ResizedWindow();
	}
	
	void InvokeResetExitTaps()
	{
		numBackExitTapped = 0;
	}

	/// <summary>
	/// Runs theAction after a delay chosen by theType; seconds is used only for Seconds, and the
	/// caller must start the returned enumerator with StartCoroutine.
	/// </summary>
	public IEnumerator DelayedCoroutine(Action theAction, DelayedActionType theType, float seconds = 0.0f ) 
	{ 
		switch (theType)
		{
			case DelayedActionType.Seconds:
			{
				yield return new WaitForSeconds(seconds);
				break;
			}
			case DelayedActionType.OneFrame:
			{
				// Yielding 0 resumes on the next frame.
				yield return 0; 
				break;
			}
			case DelayedActionType.EndOfFrame:
			{
				yield return new WaitForEndOfFrame();
				break;
			}
			default:
			{
				break;
			}
		}

		if (theAction != null ) 
		{
			theAction();
		}
	}

	void UpdateKeys()
	{
		// The S, H and U shortcuts apply only with no main panel open and the board in the PLAYING
		// state.
		if (currentMainPanel == null)
		{
			if (Input.GetKeyUp(KeyCode.S) && board.boardState == Board.BOARD_STATE.PLAYING)
			{
				board.stock.ShowNextCard();
			}
			if (Input.GetKeyUp(KeyCode.H) && board.boardState == Board.BOARD_STATE.PLAYING)
			{
				gameMenuBehaviour.ButtonHint();
			}
			if (Input.GetKeyUp(KeyCode.U) && board.boardState == Board.BOARD_STATE.PLAYING)
			{
				gameMenuBehaviour.ButtonUndo();
			}
		}

		// Escape is handled in order: message box, open main panel, menu on PC builds, otherwise
		// the exit double tap.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (messageBoxBehaviour.IsActive)
			{
				messageBoxBehaviour.ButtonBack();
			}
			else if (currentMainPanel != null)
			{
				currentMainPanel.Activate();
			}
            else if (Globals.IsPcBuild())
            {
				gameMenuBehaviour.Activate();
            }
			else
			{
				// Each press schedules a reset 5 seconds later, so quitting needs a second press
				// before the first press's reset runs.
				Invoke("InvokeResetExitTaps", 5f);
				numBackExitTapped++;
				if (numBackExitTapped >= 2)
				{
					Application.Quit();
				}
			}
		}

		if (Input.GetKeyUp(KeyCode.Menu))
		{
			gameMenuBehaviour.Activate();
		}
	}

    /// <summary>
    /// Plays random deals one after another at five times speed, logging whether each deal was won.
    /// </summary>
    IEnumerator ThreadAutoPlayer()
    {
	    bool finished = false;
	    bool firstRun = false;
	    
	    Time.timeScale = 5;
	    Application.runInBackground = true;
		// If a game is already in progress when started, the first pass plays it instead of
		// dealing a new one.
		if(board.boardState == Board.BOARD_STATE.PLAYING)
		{
		    firstRun = true;
		}
		
		while (!finished)
		{
			yield return new WaitForEndOfFrame();
			if (!firstRun)
			{
				playScreenBehaviour.StartGame(PlayScreenBehaviour.GAME_TYPE.RANDOM, true, DateTime.Now, 0, 0);
			}
		    firstRun = false;

			// The 4 second wait gives the new deal time before hints are generated from it.
			yield return new WaitForSeconds(4);
			Globals.admin.board.hintSystem.GenerateHintList();
			
			yield return new WaitForEndOfFrame();
		    
			yield return StartCoroutine(ThreadAutoPlayerLoop());

		  	if(board.boardState != Board.BOARD_STATE.COMPLETED)
			{
			  	Globals.Log("NOT Winning Deal... " + board.winnableId);
			}
		}
	}
	
	/// <summary>
	/// Plays up to 200 moves, one every 0.45 seconds, each taken from the board's current hints.
	/// </summary>
	IEnumerator ThreadAutoPlayerLoop()
	{
	    int i = 0;
		while (i < 200)
		{
		    if (board.hintSystem.listHints.Count > 0)
			{
				bool notHighPriority = true;
				List<HintItem> tempHintList = new List<HintItem>();
				for (int h = 0; h < board.hintSystem.listHints.Count; h++)
				{
					if (board.hintSystem.listHints[h] != null)
					{
						// Every hint gets a fresh random number; if none scores above SCORE_LOW,
						// sorting by it in descending order shuffles the list so equally weak
						// moves are picked at random.
						board.hintSystem.listHints[h].randomNumber = (int)(SimpleRNG.GetUniform() * 100000);
						if (board.hintSystem.listHints[h].hintScore > HintSystem.SCORE_LOW)
						{
							notHighPriority = false;
						}
					}
				}
				
				if (notHighPriority && board.hintSystem.listHints.Count > 0)
				{
					board.hintSystem.listHints.Sort(delegate(HintItem x, HintItem y) {return y.randomNumber.CompareTo(x.randomNumber);});
				}
				
				if (board.hintSystem.listHints.Count > 0)
				{
	           		// Collects at most NUM_SHOW_HINTS hints flagged showHint, in list order, and
	           		// only the first collected one is played.
	           		int toProcess = Mathf.Min(HintSystem.NUM_SHOW_HINTS, board.hintSystem.listHints.Count);
	           		int processed = 0;
					for (int h = 0; h < board.hintSystem.listHints.Count; h++)
					{
						if (board.hintSystem.listHints[h] != null && board.hintSystem.listHints[h].showHint)
						{
							tempHintList.Add(board.hintSystem.listHints[h]);
					        processed++;
					        if (processed >= toProcess)
					        {
					        	break;
					        }
						}
					}
				}
				
				if (tempHintList.Count > 0)
				{
					HintItem theHint = tempHintList[0];
					if (theHint != null)
					{
						// Stock hints draw the next card; other hints move the source card, with
						// its child cards repositioned first, to a foundation, a tableau column or
						// onto a target card.
						if (theHint.hintType == HintSystem.HINT_TYPE.STOCK)
						{
							board.stock.ShowNextCard();
						}
						else
						{
							switch (theHint.hintTargetType)
							{
								case HintSystem.HINT_TARGET_TYPE.FOUNDATION:
								{
									if (theHint.cardSource != null && theHint.index != -1)
									{
										theHint.cardSource.PositionChildCards(true);
										theHint.cardSource.DoMoveToFoundation(theHint.index);
									}
									break;
								}
								case HintSystem.HINT_TARGET_TYPE.TABLEAU:
			    				{
									if (theHint.cardSource != null && theHint.index != -1)
									{
										theHint.cardSource.PositionChildCards(true);
										theHint.cardSource.DoMoveToTableauTop(theHint.index);
									}
									break;
								}
								case HintSystem.HINT_TARGET_TYPE.CARD:
			    				{
									if (theHint.cardTarget != null && theHint.cardSource != null)
									{
										theHint.cardSource.PositionChildCards(true);
										theHint.cardTarget.DoMoveToCard(theHint.cardSource);
									}
									break;
								}
							}
						}
					}
				}
		    }
		    else
		    {
			    // With no hints left the loop stops early unless the game is already completed.
			    if (board.boardState != Board.BOARD_STATE.COMPLETED)
			    {
				    break;
			    }
		    }
		    
			// A completed game is logged with its seeds and deal, then held for 10 seconds before
			// the loop ends.
			if (board.boardState == Board.BOARD_STATE.COMPLETED)
		    {
		       Globals.Log("Found Winning Deal! " + board.winnableId + ", " + board.seedW + ", " + board.seedZ + ", " + board.originalCardDeal);
		       yield return new WaitForSeconds(10);
		       break;
		    }

			yield return new WaitForSeconds(0.45f);
		    i++;
		}
	}
	
    /// <summary>
    /// Looks for deals that are winnable in both modes: each pair of seeds is first played as
    /// draw-3 at ten times speed, and only a won draw-3 deal is replayed as draw-1.
    /// </summary>
    IEnumerator ThreadWinnableGenerator()
    {
	    bool finished = false;
	    bool wonDraw3 = false;
	    bool wonDraw1 = false;

	    Time.timeScale = 10;
	    Application.runInBackground = true;
		
		while (!finished)
		{
			wonDraw3 = false;
			wonDraw1 = false;
			
			// Seeds are read before the deal so both attempts replay the same deal and the log can
			// reproduce it.
			uint seedW = SimpleRNG.GetSeedW();
			uint seedZ = SimpleRNG.GetSeedZ();
			
			// First, try draw 3
		    Globals.options.useDraw3 = true;
			yield return new WaitForEndOfFrame();
			playScreenBehaviour.StartGame(PlayScreenBehaviour.GAME_TYPE.RANDOM, true, DateTime.Now, seedW, seedZ);
			yield return new WaitForSeconds(4);
			Globals.admin.board.hintSystem.GenerateHintList();
			
			yield return new WaitForEndOfFrame();
		    
			yield return StartCoroutine(ThreadAutoPlayerLoop());

		  	if(board.boardState != Board.BOARD_STATE.COMPLETED)
			{
			  	Globals.Log("Draw-3: NOT Winning Deal... " + seedW + ", " + seedZ);
			}
			else
			{
				wonDraw3 = true;
				
				// Second, try draw 1
			    Globals.options.useDraw3 = false;
				yield return new WaitForEndOfFrame();
				playScreenBehaviour.StartGame(PlayScreenBehaviour.GAME_TYPE.RANDOM, true, DateTime.Now, seedW, seedZ);
				yield return new WaitForSeconds(4);
				Globals.admin.board.hintSystem.GenerateHintList();
				
				yield return new WaitForEndOfFrame();
			    
				yield return StartCoroutine(ThreadAutoPlayerLoop());
				
			  	if(board.boardState != Board.BOARD_STATE.COMPLETED)
				{
				  	Globals.Log("Draw-1: NOT Winning Deal... " + seedW + ", " + seedZ);
				}
				else
				{
					wonDraw1 = true;
				}
				
				// Both flags are only true when the draw-1 replay of a won draw-3 deal is also
				// won; only then is the deal logged as won in both modes.
				if (wonDraw1 && wonDraw3)
				{
					Globals.Log("Won BOTH Draw-1 and Draw-3: " + board.winnableId + ", " + seedW + ", " + seedZ + ", " + board.originalCardDeal);
				}
			}
		}
	}
	
}
