/*
 * Drives the main options panel: when shown it copies the saved options into its toggles and
 * labels, and when hidden it writes the toggles back, saves, and refreshes the game's HUD. OnShow
 * ends by calling OnOrientationChanged, which stacks the active rows of the contents list by name
 * and sizes the scroll area, while UpdateUiElements enlarges the checkbox hit areas. Button
 * handlers cycle scoring and language, open yes/no boxes whose replies act only on a confirm, and
 * start purchases or restores. Background and card front picks go through the item download
 * manager, and the SelectLoaded methods then mark the item, store it in the options and swap the
 * material texture.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public class OptionsBehaviour : NorvitiaPanel {
	/// <summary>
	/// Subtracted from the camera's screen height to get the visible length of the main scroll
	/// area.
	/// </summary>
	public const float LIST_OFFSET = 6.0f;
	/// <summary>
	/// Vertical spacing between stacked rows, and the unit used to compute the scroll content
	/// length.
	/// </summary>
	public const float ITEM_HEIGHT = 100.0f;

	public tk2dTextMesh LabelButtonLanguage; // Label on the language button
	public tk2dTextMesh LabelButtonScoring; // Label on the scoring button
	public tk2dTextMesh LabelButtonUpgrade; // Label on the upgrade button
	public tk2dUIScrollbar Scrollbar; // Reference to the scroll bar
	public tk2dUIScrollableArea ScrollableArea; // Reference to the main scrollable area
	public tk2dUIScrollableArea ScrollableAreaCardFront; // Reference to the card front scrollable area
	public tk2dUIScrollableArea ScrollableAreaCardBack; // Reference to the card back scrollable area
	public tk2dUIScrollableArea ScrollableAreaBackground; // Reference to the background scrollable area
	public Transform TransformContents; // Contants of the main scrollable area
	public GameObject GoItemFullscreen; // Fullscreen check item
	public GameObject GoItemGameCenter; // Game Center check item
	public GameObject GoItemRestore; // Restore button item
	public GameObject GoItemUpgrade; // Upgrade button item
	public ScrollHelperBehavior ScrollHelper; // script to help fade out the scroll bar

	/// <summary>
	/// Shows the current language's flag, using sprite names built as "flag-" plus the options
	/// language string.
	/// </summary>
	public tk2dBaseSprite SpriteFlag;

	public tk2dUIItem ItemCheckboxFullscreen; // Checkbox UI item on fullscreen check item
	public BoxCollider ColliderCheckboxFullscreen; // Box collider on the fullscreen checkbox item
	public tk2dUIToggleControl ToggleFullscreen; // Toggle control on the fullscreen checkbox item

	public tk2dUIItem ItemCheckboxGameCenter; // Checkbox UI item on Game Center check item
	public BoxCollider ColliderCheckboxGameCenter; // Box collider on the Game Center checkbox item
	public tk2dUIToggleControl ToggleGameCenter; // Toggle control on the Game Center checkbox item

	/// <summary>
	/// The same item, collider and toggle triple is kept for each checkbox row, so UpdateUiElements
	/// can widen its hit area and OnShow and OnHide can sync its value.
	/// </summary>
	public tk2dUIItem ItemCheckboxTime;
	public BoxCollider ColliderCheckboxTime;
	public tk2dUIToggleControl ToggleTime;

	public tk2dUIItem ItemCheckboxSound;
	public BoxCollider ColliderCheckboxSound;
	public tk2dUIToggleControl ToggleSound;

	public tk2dUIItem ItemCheckboxNotifications;
	public BoxCollider ColliderCheckboxNotifications;
	public tk2dUIToggleControl ToggleNotifications;

	public tk2dUIItem ItemCheckboxDraw3;
	public BoxCollider ColliderCheckboxDraw3;
	public tk2dUIToggleControl ToggleDraw3;

	public tk2dUIItem ItemCheckboxVegasCumulative;
	public BoxCollider ColliderCheckboxVegasCumulative;
	public tk2dUIToggleControl ToggleVegasCumulative;

	public tk2dUIItem ItemCheckboxLeftHanded;
	public BoxCollider ColliderCheckboxLeftHanded;
	public tk2dUIToggleControl ToggleLeftHanded;

	public tk2dUIItem ItemCheckboxShowFinishAnimation;
	public BoxCollider ColliderCheckboxShowFinishAnimation;
	public tk2dUIToggleControl ToggleShowFinishAnimation;

	public List<BackgroundItem> ListBackgroundItems = null; // List of background items
	public List<CardFrontSetItem> ListCardFrontSetItems = null; // List of card front set items
	public CardFrontSetItem CurrentCardFrontSetItem = null; // The card front set that is currently active
	public CardBackSetItem CurrentCardBackSetItem = null; // The card back set that is currently active
	public BackgroundItem CurrentBackgroundItem = null; // The background that is currently active
	public BackgroundItem AskBackgroundItem = null; // The background to ask after before downloading.
	/// <summary>
	/// Set only when a real download was started, so the finished popup in SelectLoadedBackground
	/// appears only after a download and not after a cached load.
	/// </summary>
	private bool IsDownloadingBackground = false;
	private bool askedChangeLanguage = false; // Switch used to determine whether or not we asked about changing the game language

	public override Transform GetPanelTransform() {
		return Globals.admin.transformPanelMainOptions;
	}

	public override NorvitiaPanel.PANEL_TYPE GetPanelType() {
		return NorvitiaPanel.PANEL_TYPE.MAIN;
	}

	/// <summary>
	/// Rows that do not apply are destroyed here and their fields set to null; later methods test
	/// these fields for null before touching the related toggles and colliders.
	/// </summary>
	private void Awake() {
		if (!Globals.IsStandalonePcBuild()) {
			DestroyImmediate(GoItemFullscreen);
			GoItemFullscreen = null;
		}

		if (KxGameSocial.Instance.HasGameCenter() == false) {
			DestroyImmediate(GoItemGameCenter);
			GoItemGameCenter = null;
		}
		
		// The restore row is hidden by default and turned back on only for the Android and Mac App
		// Store platform types.
		if (GoItemRestore != null) {
			GoItemRestore.SetActive(false);
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Android
					|| NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore) {
				GoItemRestore.SetActive(true);
			}
		}

		ShowUpgrade();
	}

	/// <summary>
	/// Removes the upgrade row when kulKar is set or the ad system's A/B test says ads are not
	/// shown; the null check makes repeated calls harmless.
	/// </summary>
	public void ShowUpgrade() {
		if (Globals.options.kulKar || (NorvitiaAdSystem.Instance != null && NorvitiaAdSystem.Instance.AbTestNotShowAds())) {
			if (GoItemUpgrade != null) {
				DestroyImmediate(GoItemUpgrade);
				GoItemUpgrade = null;
			}
		}
	}

	public override void OnShow() {
		// Clears the static swipe list of the scrollable areas before the panel appears.
		tk2dUIScrollableArea.ActiveSwipeList = null;

		// Update the language button
		LabelButtonLanguage.text = Globals.textManager.GetText("LANGUAGENAME");
		LabelButtonLanguage.Commit();
		SpriteFlag.SetSprite("flag-" + Globals.options.language);

		// Update the checkbox elements
		ToggleTime.IsOn = Globals.options.showTimeMoves;
		ToggleSound.IsOn = Globals.options.useSounds;
		ToggleNotifications.IsOn = Globals.options.notifications;
		ToggleDraw3.IsOn = Globals.options.useDraw3;
		ToggleLeftHanded.IsOn = Globals.options.useLeftHanded;
		ToggleVegasCumulative.IsOn = Globals.options.vegasCumulative;
		ToggleShowFinishAnimation.IsOn = Globals.options.showFinishAnimation;

		if (GoItemFullscreen != null) {
			ToggleFullscreen.IsOn = Screen.fullScreen;
		}
		if (GoItemGameCenter != null) {
			ToggleGameCenter.IsOn = Globals.options.useGameSocial;
		}

		// Update the scoring button
		SetScoringText();

		// Check the background items
		int totalBackgroundsVisible = 0;
		// CheckShow decides each item's own visibility, and only the items left active are
		// counted, so hidden backgrounds add no scroll length.
		for (int index = 0; index < ListBackgroundItems.Count; index++) {
			BackgroundItem backgroundItem = ListBackgroundItems[index];
			if (backgroundItem != null) {
				backgroundItem.CheckShow();
				if (backgroundItem.gameObject.activeSelf) {
					totalBackgroundsVisible++;
				}
			}
		}
		// Each visible background takes 119 units; for example 5 visible items give a content
		// length of 595.
		ScrollableAreaBackground.ContentLength = totalBackgroundsVisible * 119.0f;

		if (LabelButtonUpgrade != null) {
			// Falls back to the fixed "$1.99" text when the store returns no price, and the price
			// replaces the "#" in the localized buy text.
			string upgradePrice = NorvitiaIapSystem.Instance.GetItemPrice("solitaireepic.pack1");
			upgradePrice = string.IsNullOrEmpty(upgradePrice) ? "$1.99" : upgradePrice;
			LabelButtonUpgrade.text = Globals.textManager.GetText("BUTTON BUY").Replace("#", upgradePrice);
			// Raises the label's character limit to the new text length so the whole localized
			// price string can be shown.
			LabelButtonUpgrade.maxChars = LabelButtonUpgrade.text.Length;
			LabelButtonUpgrade.Commit();
		}

		OnOrientationChanged();
	}

	public override void OnHide() {
		// Fullscreen is not written here because CheckedFullscreen changes the screen mode at
		// once; the Game Center value is saved only while that row exists.
		Globals.options.showTimeMoves = ToggleTime.IsOn;
		Globals.options.useSounds = ToggleSound.IsOn;
		Globals.options.notifications = ToggleNotifications.IsOn;
		Globals.options.useDraw3 = ToggleDraw3.IsOn;
		Globals.options.useLeftHanded = ToggleLeftHanded.IsOn;
		Globals.options.vegasCumulative = ToggleVegasCumulative.IsOn;
		Globals.options.showFinishAnimation = ToggleShowFinishAnimation.IsOn;
		if (GoItemGameCenter != null) {
			Globals.options.useGameSocial = ToggleGameCenter.IsOn;
		}

		// Save the data
		Globals.saveManager.Save(true);

		// Check notifications
		if (Globals.options.notifications == false) {
			// With notifications turned off, any Android notifications already scheduled are
			// cancelled.
			Prime31.EtceteraAndroid.cancelAllNotifications();
		}

		// Update the element visibilities in the game
		Globals.admin.textTime.gameObject.SetActive(Globals.options.showTimeMoves);
		Globals.admin.textMoves.gameObject.SetActive(Globals.options.showTimeMoves);
		// The score text is shown for every scoring mode except none.
		Globals.admin.textScore.gameObject.SetActive(Globals.options.scoring != Globals.SCORING_NONE);

		Globals.admin.gameMenuBehaviour.CheckActiveButton(Globals.admin.gameMenuBehaviour.SpriteButtonOptions, this);

		// Update the moves and score texts
		Globals.admin.board.SetMovesText();
		Globals.admin.board.SetScoreText();
	}

	private void OnScroll() {
		// Each scroll event briefly shows the fading scrollbar again.
		ScrollHelper.FadeInScrollbar(1.5f);
	}

	// Update the layout for each orientation
	public override void OnOrientationChanged() {
		// Runs the collider update now and once more 0.25 seconds later through Invoke.
		UpdateUiElements();
		Invoke("UpdateUiElements", .25f);

		float offsetY = 0.0f;

		// Sort elements
		int totalItems = 0;
		List<Transform> listSorted = new List<Transform>();
		foreach (Transform child in TransformContents) {
			if (child != null) { listSorted.Add(child); }
		}
		// Rows are ordered by GameObject name, not by hierarchy order, so renaming a row changes
		// its position in the list.
		listSorted.Sort(delegate(Transform x, Transform y) {
			return x.name.CompareTo(y.name);
		});

		// When kulKar is false the first slot is left empty, so the first active row starts at
		// -100 instead of 0 and one extra item is counted.
		if (Globals.options.kulKar == false) {
			offsetY -= ITEM_HEIGHT;
			totalItems++;
		}

		for (int index = 0; index < listSorted.Count; index++) {
			Transform child = listSorted[index];
			// Inactive rows, such as a hidden restore row, take no slot, and later rows move up to
			// close the gap.
			if (child != null && child.gameObject.activeSelf) {
				child.localPosition = new Vector3(0.0f, offsetY, 0.0f);
				offsetY -= ITEM_HEIGHT;
				totalItems++;
			}
		}

		// Portrait adds 114 units of extra length. For example, 8 active rows with kulKar false
		// give 9 items, so 900 + 114 = 1014 in portrait.
		ScrollableArea.ContentLength = ITEM_HEIGHT * totalItems + (Globals.CheckIsLandscape(Globals.admin.currentOrientation) ? 0 : 114);
		ScrollableArea.VisibleAreaLength = Globals.admin.tk2dCameraGame.ScreenExtents.height - LIST_OFFSET;
		// The fixed wheel step is 35 units as a fraction of the content length; for 1014 units
		// that is about 0.0345.
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 35.0f / ScrollableArea.ContentLength;
		ScrollHelper.FadeInScrollbar(1.5f);
	}

	// Update ui elements
	private void UpdateUiElements() {
		// Each checkbox collider gets 70 units more width than FixColliderBounds leaves it, with a
		// fixed height of 75 and depth of 0.02.
		float increaseWidth = 70;
		float increaseHeight = 75;
		float increaseDepth = 0.02f;

		// Update fullscreen checkbox
		if (GoItemFullscreen != null) {
			// FixColliderBounds is called before each resize, so the added width is applied to
			// whatever size that call leaves.
			Globals.FixColliderBounds(ItemCheckboxFullscreen);
			ColliderCheckboxFullscreen.size = new Vector3(ColliderCheckboxFullscreen.size.x + increaseWidth, increaseHeight, increaseDepth);
		}

		// Update gamecenter checkbox
		if (GoItemGameCenter != null) {
			Globals.FixColliderBounds(ItemCheckboxGameCenter);
			ColliderCheckboxGameCenter.size = new Vector3(ColliderCheckboxGameCenter.size.x + increaseWidth, increaseHeight, increaseDepth);
		}

		// Update time checkbox
		Globals.FixColliderBounds(ItemCheckboxTime);
		ColliderCheckboxTime.size = new Vector3(ColliderCheckboxTime.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update sound checkbox
		Globals.FixColliderBounds(ItemCheckboxSound);
		ColliderCheckboxSound.size = new Vector3(ColliderCheckboxSound.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update notifications checkbox
		Globals.FixColliderBounds(ItemCheckboxNotifications);
		ColliderCheckboxNotifications.size = new Vector3(ColliderCheckboxNotifications.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update draw 3 checkbox
		Globals.FixColliderBounds(ItemCheckboxDraw3);
		ColliderCheckboxDraw3.size = new Vector3(ColliderCheckboxDraw3.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update cumulative checkbox
		Globals.FixColliderBounds(ItemCheckboxVegasCumulative);
		ColliderCheckboxVegasCumulative.size = new Vector3(ColliderCheckboxVegasCumulative.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update left handed checkbox
		Globals.FixColliderBounds(ItemCheckboxLeftHanded);
		ColliderCheckboxLeftHanded.size = new Vector3(ColliderCheckboxLeftHanded.size.x + increaseWidth, increaseHeight, increaseDepth);

		// Update show finish animation checkbox
		Globals.FixColliderBounds(ItemCheckboxShowFinishAnimation);
		ColliderCheckboxShowFinishAnimation.size = new Vector3(ColliderCheckboxShowFinishAnimation.size.x + increaseWidth, increaseHeight, increaseDepth);

	}

	// Clicked a checkbox
	public void ClickedCheckbox() {
		// Shared click feedback for every checkbox handler; the sound is played with a false flag.
		Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundStar, false);
	}

	public void CheckedFullscreen() {
		ClickedCheckbox();
		// Flips the mode directly rather than reading the toggle, then starts the admin coroutine
		// named ThreadWaitFullscreen.
		Screen.fullScreen = !Screen.fullScreen;
		Globals.admin.StartCoroutine("ThreadWaitFullscreen");

		// Collider sizes are recomputed 3 seconds later, after the screen mode switch.
		Invoke("UpdateUiElements", 3);
	}

	public void ButtonLeftHanded() {
		ClickedCheckbox();
		// Applied at once rather than waiting for OnHide: the menu is closed and the board redoes
		// its left or right handed setup and orientation layout.
		Globals.options.useLeftHanded = ToggleLeftHanded.IsOn;
		Globals.admin.gameMenuBehaviour.ButtonClose();
		Globals.admin.board.SetupLeftRightHanded();
		Globals.admin.board.OnOrientationChanged();
	}

	public void ButtonResetVegasCumulative() {
		// Asks for confirmation first; the Vegas score is cleared only in the reply handler.
		Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
			Globals.textManager.GetText("RESET VEGAS MESSAGE"),
			Globals.textManager.GetText("Yes"),
			Globals.textManager.GetText("No"),
			string.Empty,
			MessageBoxResetVegasReply
		);
	}

	public void MessageBoxResetVegasReply(MessageBoxBehaviour.MSGBOX_RESULT result) {
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			// Only a confirm resets the cumulative Vegas score to 0 and saves right away; any
			// other result leaves it unchanged.
			Globals.options.vegasScore = 0;
			Globals.saveManager.Save(true);
		}
	}

	public void ButtonScoring() {
		ChangeScoring();
	}

	public void ButtonUpgrade() {
		Globals.admin.buyBehaviour.BuyItem("solitaireepic.pack1");
	}

	public void ButtonRestore() {
		Globals.admin.buyBehaviour.RestoreItems();
	}

	public void ButtonLanguage() {
		// The first press asks for confirmation; once it has been confirmed, later presses cycle
		// the language without asking for the life of this component.
		if (askedChangeLanguage == false) {
			Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
				Globals.textManager.GetText("CHANGE LANGUAGE"),
				Globals.textManager.GetText("Yes"),
				Globals.textManager.GetText("No"),
				string.Empty,
				MessageBoxChangeLanguageReply
			);
		} else {
			ChangeLanguage();
		}
	}

	public void MessageBoxChangeLanguageReply(MessageBoxBehaviour.MSGBOX_RESULT result) {
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			askedChangeLanguage = true;
			ChangeLanguage();
		}
	}

	public void ChangeScoring() {
		// Cycles none, then standard, then Vegas, then back to none; any other value is left
		// unchanged.
		switch (Globals.options.scoring) {
			case Globals.SCORING_NONE: Globals.options.scoring = Globals.SCORING_STANDARD; break;
			case Globals.SCORING_STANDARD: Globals.options.scoring = Globals.SCORING_VEGAS; break;
			case Globals.SCORING_VEGAS: Globals.options.scoring = Globals.SCORING_NONE; break;
		}

		SetScoringText();
	}

	public void SetScoringText() {
		// An unknown scoring value leaves the label empty.
		string scoringText = string.Empty;
		switch (Globals.options.scoring) {
			case Globals.SCORING_NONE: scoringText = Globals.textManager.GetText("OPTION SCORING NONE"); break;
			case Globals.SCORING_STANDARD: scoringText = Globals.textManager.GetText("OPTION SCORING STANDARD"); break;
			case Globals.SCORING_VEGAS: scoringText = Globals.textManager.GetText("OPTION SCORING VEGAS"); break;
		}

		LabelButtonScoring.text = scoringText;
		LabelButtonScoring.Commit();
	}

	public void ChangeLanguage() {
		// Steps through twelve languages, Danish to Swedish and back to Danish; a language not
		// listed in the switch falls back to English.
		Globals.GAME_LANGUAGE_TYPE changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;

		switch (Globals.gameLanguage) {
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH: changeToLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH; break;
		}

		Globals.gameLanguage = changeToLanguage;
		// The options string is taken from GetLanguageString after gameLanguage is set, so the
		// flag sprite and saved option follow the new language.
		Globals.options.language = Globals.GetLanguageString();
		SpriteFlag.SetSprite("flag-" + Globals.options.language);

		// Update the game language
		UpdateLanguage();

		// Update scoring
		SetScoringText();
	}

	public void UpdateLanguage() {
		// The order matters: the game language is set before the text manager refreshes, and the
		// PC build replacements are applied to the refreshed texts before any label reads them.
		Globals.SetGameLanguage();

		// Update textManager and all the objects
		Globals.textManager.Refresh();

		Globals.ReplacePcBuildText(); // Replace certain texts with PC Build related text

		// Update the language button
		LabelButtonLanguage.text = Globals.textManager.GetText("LANGUAGENAME");
		LabelButtonLanguage.Commit();

		// After all localized labels change, the window resize and collider update fit the layout
		// to the new text widths.
		Globals.UpdateAllLocalizedText();

		// Update the UI
		Globals.admin.ResizedWindow();
		UpdateUiElements();
	}

	// Clicked the credits button
	private void ButtonCredits() {
		Globals.admin.creditsBehaviour.Activate();
	}
	
	// Clicked the help button
	private void ButtonHelp() {
		Globals.admin.helpBehaviour.Activate();
	}
	
	// Clicked the more games button
	private void ButtonMoreGames() {
		Globals.admin.shareListBehaviour.Activate();
	}

	// Callback from message box asking about a premium background
	public void MessageBoxBackgroundPremiumReply(MessageBoxBehaviour.MSGBOX_RESULT result) {
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
		}
	}
	
	public void MessageBoxBackgroundReply(MessageBoxBehaviour.MSGBOX_RESULT result) {
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			// Runs the same download path as the local network case, using the background stored
			// before the question was asked.
			IsDownloadingBackground = true;
			Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("background downloading"), "progress", true);
			StartLoadingBackground(AskBackgroundItem);
			Globals.admin.gameMenuBehaviour.ButtonClose();
			
		}
		
	}

	// Selected a background item
	public void SelectedBackground(BackgroundItem background) {
		// Picking the background already in use only closes the menu.
		if (CurrentBackgroundItem == background) {
			Globals.admin.gameMenuBehaviour.ButtonClose();
			return;
		}

		// The network type decides what happens: with no connection an OK box is shown, on a local
		// network the download starts at once, and on a carrier network the user is asked first
		// and the item is kept in AskBackgroundItem for the reply.
		if (background.IsDownloadable == true && background.IsFileCached() == false) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
				                                       Globals.textManager.GetText("background no internet"),
				                                       Globals.textManager.GetText("OK"),
				                                       string.Empty,
				                                       string.Empty,
				                                       null
				                                       );
			} else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				IsDownloadingBackground = true;
				Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("background downloading"), "progress", true);
				StartLoadingBackground(background);
				Globals.admin.gameMenuBehaviour.ButtonClose();
			} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				AskBackgroundItem = background;
				Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
				                                       Globals.textManager.GetText("background ask download"),
				                                       Globals.textManager.GetText("Yes"),
				                                       Globals.textManager.GetText("No"),
				                                       string.Empty,
				                                       MessageBoxBackgroundReply
				                                       );
			}
		} else {
			// Not downloadable or already cached, so just load it
			IsDownloadingBackground = false;
			// Cached or built-in backgrounds use the same loader, but with the flag off no
			// finished popup is shown.
			StartLoadingBackground(background);
		}
	}

	// Start loading the background
	public void StartLoadingBackground(BackgroundItem background) {
		Globals.admin.itemDownloadManager.DownloadBackground(background);
	}

	// Select the loaded background
	public void SelectLoadedBackground(Texture2D texture, BackgroundItem backgroundItem) {
		// The finished popup is shown only when a download was flagged, and the flag is cleared so
		// it appears once.
		if (IsDownloadingBackground == true) {
			IsDownloadingBackground = false;
			Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("background finished"), "check", false);
		}
			// Moves the selected marker from the previous item to the new one, so at most one
			// background shows it.
			if (CurrentBackgroundItem != null) {
				CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(false);
			}

			CurrentBackgroundItem = backgroundItem;
			CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(true);
			Globals.options.background = CurrentBackgroundItem.Background;
			// The loaded texture is assigned to the first material instance of the background
			// data.
			Globals.admin.scDataBackground.inst.materialInsts[0].mainTexture = texture;
			// The menu is closed only while the options panel is showing, so a selection applied
			// while the panel is not showing does not close the menu.
			if (Globals.admin.optionsBehaviour.PanelState == PANEL_STATE.SHOWING) {
				Globals.admin.gameMenuBehaviour.ButtonClose();
			}
		
	}

	// Find a background insance
	public BackgroundItem FindBackgroundItem(string background) {
		for (int index = 0; index < ListBackgroundItems.Count; index++) {
			BackgroundItem backgroundItem = ListBackgroundItems[index];
			// Compares names case-insensitively by lowering both sides, returns the first match,
			// and returns null when nothing matches or the list is empty.
			if (backgroundItem.Background.ToLower() == background.ToLower()) {
				return backgroundItem;
			}
		}
		return null;
	}

	// Selected a card back set
	public void SelectedCardBackSet(CardBackSetItem cardBackSet) {
		if (CurrentCardBackSetItem == cardBackSet) {
			Globals.admin.gameMenuBehaviour.ButtonClose();
			return;
		}

		// Card backs need no download: the marker moves, the option is stored and the board
		// changes its card backs at once.
		if (CurrentCardBackSetItem != null) {
			CurrentCardBackSetItem.SpriteSelected.gameObject.SetActive(false);
		}

		CurrentCardBackSetItem = cardBackSet;
		CurrentCardBackSetItem.SpriteSelected.gameObject.SetActive(true);
		Globals.options.cardBackSet = CurrentCardBackSetItem.CardBackSet;
		Globals.admin.board.ChangeCardBackSet();
		if (Globals.admin.optionsBehaviour.PanelState == PANEL_STATE.SHOWING) {
			Globals.admin.gameMenuBehaviour.ButtonClose();
		}
	}

	// Selected a card front set
	public void SelectedCardFrontSet(CardFrontSetItem cardFrontSet) {
		if (CurrentCardFrontSetItem == cardFrontSet) {
			Globals.admin.gameMenuBehaviour.ButtonClose();
			return;
		}
		
		// Unlike backgrounds, card fronts go to the download manager without a network check or a
		// popup.
		StartLoadingCardFrontSet(cardFrontSet);
	}

	// Start loading the card front set
	public void StartLoadingCardFrontSet(CardFrontSetItem cardFrontSet) {
		Globals.admin.itemDownloadManager.DownloadCardFrontSet(cardFrontSet);
	}

	// Select the loaded card front set
	public void SelectLoadedCardFrontSet(Texture2D texture, CardFrontSetItem cardFrontSetItem) {
		if (CurrentCardFrontSetItem != null) {
			CurrentCardFrontSetItem.SpriteSelected.gameObject.SetActive(false);
		}

		CurrentCardFrontSetItem = cardFrontSetItem;
		CurrentCardFrontSetItem.SpriteSelected.gameObject.SetActive(true);
		Globals.options.cardFrontSet = CurrentCardFrontSetItem.CardFrontSet;
		// The new texture replaces the one on the first material instance of the card front data.
		Globals.admin.scDataCardFront.inst.materialInsts[0].mainTexture = texture;
		if (Globals.admin.optionsBehaviour.PanelState == PANEL_STATE.SHOWING) {
			Globals.admin.gameMenuBehaviour.ButtonClose();
		}
	}

	// Find a card front instance
	public CardFrontSetItem FindCardFrontSetItem(int cardFrontSet) {
		for (int index = 0; index < ListCardFrontSetItems.Count; index++) {
			CardFrontSetItem cardFrontSetItem = ListCardFrontSetItems[index];
			// Matches on the numeric set id and returns the first hit, or null if there is none.
			if (cardFrontSetItem.CardFrontSet == cardFrontSet) {
				return cardFrontSetItem;
			}
		}
		return null;
	}
}
