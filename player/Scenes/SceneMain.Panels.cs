/*
 * Builds SceneMain's panels in code. BuildPanels calls one builder per panel; each creates a root
 * through MainPanel, adds the panel's behaviour component, and stores its objects into Admin's
 * fields and into the behaviour's fields. Some behaviour fields are found by name through
 * reflection ("Toggle" + key, "TextResult" + row), so the names built here must match field names
 * exactly, or GetField returns null and SetValue throws. Shared helpers build the repeated shapes:
 * buttons, click items, vertical scroll lists with scrollbars, option rows and sideways picker
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using H = KxGuiAnchorData.AnchorHorizontal;
using V = KxGuiAnchorData.AnchorVertical;

// SceneMain's first-commit panels as the editor's scene holds them: options, goals and stats, help, daily, finished window, tips box,
// stars, the FPS panel (Admin removes it), the house banner and the interstitial panel. Panels wait inactive at NorvitiaPanel.HIDDEN_Y
// until their code shows them; each button is a child named after the method its tk2dUIItem sends.
public static partial class SceneMain {
	static void BuildPanels(Admin admin) {
		BuildOptions(admin);
		BuildGoals(admin);
		BuildHelp(admin);
		BuildDaily(admin);
		BuildFinished(admin);
		BuildTipsBox(admin);
		BuildStars(admin);
		BuildAds(admin);

		// The FPS panel sits at z -90, in front of the other panels, and starts active rather than
		// hidden.
		GameObject fps = SceneKit.Child(null, "PanelFps", 0f, 0f, -90f);
		admin.transformPanelFps = fps.transform;
		FpsLabel label = fps.AddComponent<FpsLabel>();
		label.TextFps = SceneKit.Text(fps, "TextFps", 0f, 0f);
		SceneKit.Anchor(label.TextFps.gameObject, SceneKit.Place(H.Right, V.Upper, -80f, -20f));
	}

	// A panel waiting hidden; a main panel (with a title) has a backing stretched over the screen and its title at the top.
	static T MainPanel<T>(string name, float z, string titleId) where T : Component {
		// The backing is placed at local z 1, behind the panel's other children, which sit at z 0
		// or less.
		GameObject go = SceneKit.Child(null, name, 0f, NorvitiaPanel.HIDDEN_Y, z);
		go.SetActive(false);
		if (titleId != null) {
			Stretch(SceneKit.Sliced(go, "SpriteBackground", "panel-background", 0f, 0f, 1f));
			TopRow(SceneKit.Label(go, "LabelTitle", titleId).gameObject, 0f, -40f, -40f);
		}
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The collider is resized to 200 by 70. A null textId adds no label child, and a null sprite
	/// adds no sprite, because SceneKit.Button skips it.
	/// </summary>
	static GameObject PanelButton(GameObject parent, Component target, string method, float x, float y, string textId, string sprite = "button") {
		GameObject b = SceneKit.Button(parent, target.gameObject, method, x, y, sprite).gameObject;
		b.GetComponent<BoxCollider>().size = new Vector3(200f, 70f, 1f);
		if (textId != null) SceneKit.Label(b, "Label", textId);
		return b;
	}

	/// <summary>
	/// The item sends ButtonClick to its own object, so the component the caller adds to that
	/// object (a list item or DailyScreenItem) receives the tap.
	/// </summary>
	static GameObject ClickItem(GameObject parent, string name, float x, float y, Vector3 size) {
		GameObject go = SceneKit.Child(parent, name, x, y);
		go.AddComponent<BoxCollider>().size = size;
		tk2dUIItem ui = go.AddComponent<tk2dUIItem>();
		ui.sendMessageTarget = go;
		ui.SendMessageOnClickMethodName = "ButtonClick";
		return go;
	}

	// A vertical scrollable area under the title (content in its first child), its scrollbar along the right edge
	// and the ScrollHelperBehavior that fades the scrollbar's sprites; a scroll sends OnScroll to the panel.
	static tk2dUIScrollableArea ScrollList(Component panel, GameObject parent, string name, float top, out tk2dUIScrollbar bar, out ScrollHelperBehavior helper) {
		// The area's collider is 600 by 500. "Content" must be the area's first child, because
		// Content() takes child 0.
		tk2dUIScrollableArea area = SceneKit.Add<tk2dUIScrollableArea>(parent, name);
		area.gameObject.AddComponent<BoxCollider>().size = new Vector3(600f, 500f, 1f);
		area.contentContainer = SceneKit.Child(area.gameObject, "Content");
		area.SendMessageTarget = panel.gameObject;
		area.SendMessageOnScrollMethodName = "OnScroll";
		TopRow(area.gameObject, 0f, top, top);
		// The scrollbar is a sibling of the area, named after it plus "Bar". Both orientations get
		// equal but separate anchor data; with top -90, the length subtract is 90 + 20 = 110.
		bar = area.scrollBar = SceneKit.Add<tk2dUIScrollbar>(parent, name + "Bar");
		KxGuiAnchorData l = SceneKit.Place(H.Right, V.Upper, -20f, top), p = SceneKit.Place(H.Right, V.Upper, -20f, top);
		l.uiScrollbar = p.uiScrollbar = bar;
		l.uiScrollbarLengthSubtract = p.uiScrollbarLengthSubtract = -top + 20f;
		SceneKit.Anchor(bar.gameObject, l, p);
		helper = bar.gameObject.AddComponent<ScrollHelperBehavior>();
		// The track is added before the thumb, and the thumb sits 0.1 in front of it.
		helper.SpritesScrollbar = new tk2dBaseSprite[] { SceneKit.Sliced(bar.gameObject, "SpriteTrack", "scrollbar", 0f, 0f),
			SceneKit.Sprite(bar.gameObject, "SpriteThumb", "scrollbar-thumb", 0f, 0f, -0.1f) };
		return area;
	}

	static GameObject Content(Component area) {
		// This relies on the content container being created as the area's first child, as
		// ScrollList and OptionsList both do.
		return area.transform.GetChild(0).gameObject;
	}

	// A star sprite that its anchor keeps just after a text (the text's width moves it).
	static KxGuiAnchor StarAfter(GameObject parent, string name, tk2dTextMesh text, KxGuiAnchorData l, KxGuiAnchorData p) {
		// The star sits 0.1 in front of its parent's other sprites, and both orientations point
		// their anchor data at the same text.
		GameObject star = SceneKit.Sprite(parent, name, "star", 0f, 0f, -0.1f).gameObject;
		l.textmesh = p.textmesh = text;
		l.textmeshSizePercentage = p.textmeshSizePercentage = new Vector2(1f, 0f);
		return SceneKit.Anchor(star, l, p);
	}

	static void BuildOptions(Admin admin) {
		OptionsBehaviour o = MainPanel<OptionsBehaviour>("PanelMainOptions", -25f, "OPTIONS");
		admin.optionsBehaviour = o;
		admin.transformPanelMainOptions = o.transform;
		// The out parameters fill the behaviour's scrollbar and helper fields directly.
		o.ScrollableArea = ScrollList(o, o.gameObject, "ScrollableArea", -90f, out o.Scrollbar, out o.ScrollHelper);
		GameObject content = Content(o.ScrollableArea);

		// The upgrade item sits above the sorted items (OnOrientationChanged leaves its row free while not Platinum).
		o.GoItemUpgrade = OptionsRow(content, "ItemUpgrade", null);
		// The upgrade button gets a plain text mesh with no textId, so its caption is left for
		// code to set.
		o.LabelButtonUpgrade = SceneKit.Text(PanelButton(o.GoItemUpgrade, o, "ButtonUpgrade", 0f, 0f, null, "button-upgrade"), "LabelButtonUpgrade", 0f, 0f);

		// Row names start with a two-digit number after "Item-", so sorting by name keeps this
		// order: "Item-10" comes after "Item-09", as it would not with "Item-9".
		GameObject c = SceneKit.Child(content, "Contents");
		o.TransformContents = c.transform;
		// The flag sprite sits left of the button label, at x -70 and z -0.1.
		GameObject language = PanelButton(OptionsRow(c, "Item-00-Language", "LANGUAGE"), o, "ButtonLanguage", 160f, 0f, null);
		o.LabelButtonLanguage = SceneKit.Text(language, "LabelButtonLanguage", 10f, 0f);
		o.SpriteFlag = SceneKit.Sprite(language, "SpriteFlag", "flag-english", -70f, 0f, -0.1f);
		o.LabelButtonScoring = SceneKit.Text(PanelButton(OptionsRow(c, "Item-01-Scoring", "SCORING"), o, "ButtonScoring", 160f, 0f, null), "LabelButtonScoring", 0f, 0f);
		// Builds row "Item-02-Time" with a toggle named "CheckboxTime", and fills ToggleTime,
		// ItemCheckboxTime and ColliderCheckboxTime.
		OptionsCheck(o, c, "Item-02", "Time", "ClickedCheckbox", "SHOW TIME AND MOVES");
		OptionsCheck(o, c, "Item-03", "Sound", "ClickedCheckbox", "SOUND");
		OptionsCheck(o, c, "Item-04", "Notifications", "ClickedCheckbox", "REMINDERS");
		OptionsCheck(o, c, "Item-05", "Draw3", "ClickedCheckbox", "DRAW 3 CARDS");
		OptionsCheck(o, c, "Item-06", "LeftHanded", "ButtonLeftHanded", "LEFT HANDED");
		OptionsCheck(o, c, "Item-07", "VegasCumulative", "ClickedCheckbox", "VEGAS CUMULATIVE");
		PanelButton(OptionsRow(c, "Item-08-ResetVegas", null), o, "ButtonResetVegasCumulative", 0f, 0f, "RESET VEGAS");
		OptionsCheck(o, c, "Item-09", "ShowFinishAnimation", "ClickedCheckbox", "FINISH ANIMATION");
		// The row object is kept here, not the toggle inside it.
		o.GoItemFullscreen = OptionsCheck(o, c, "Item-10", "Fullscreen", "CheckedFullscreen", "FULLSCREEN");
		o.GoItemGameCenter = OptionsCheck(o, c, "Item-11", "GameCenter", "ClickedCheckbox", "GAME CENTER");

		// Backgrounds, card fronts and card backs: ScBackground-01 and card front set 0 are built in, the others come from the asset address.
		o.ScrollableAreaBackground = OptionsList(c, "Item-12-Backgrounds", "BACKGROUNDS");
		o.ListBackgroundItems = new List<BackgroundItem>();
		// Thumbnail names are the lowercased background names, such as "thumb-scbackground-02".
		string[] backgrounds = { "ScBackground-01", "ScBackground-02", "ScBackground-03" };
		for (int i = 0; i < backgrounds.Length; i++) {
			BackgroundItem b = ListPick<BackgroundItem>(o.ScrollableAreaBackground, backgrounds[i], i, "thumb-" + backgrounds[i].ToLower());
			b.Background = backgrounds[i];
			b.IsDownloadable = i > 0;
			// Index 0 is the preview and index 1 the selected sprite, in the order ListPick adds
			// them; the download sprite is added afterwards, so it does not shift them.
			b.SpritePreview = Sprites(b)[0];
			b.SpriteSelected = Sprites(b)[1];
			b.SpriteDownload = SceneKit.Sprite(b.gameObject, "SpriteDownload", "download", 30f, -30f, -0.2f);
			// Only the downloadable backgrounds (indices 1 and 2) show the download sprite.
			b.SpriteDownload.gameObject.SetActive(b.IsDownloadable);
			o.ListBackgroundItems.Add(b);
		}
		o.ScrollableAreaCardFront = OptionsList(c, "Item-13-CardFronts", "CARD FRONTS");
		o.ListCardFrontSetItems = new List<CardFrontSetItem>();
		for (int i = 0; i < 2; i++) {
			// Previews are "thumb-cardfront-00" and "thumb-cardfront-01".
			CardFrontSetItem f = ListPick<CardFrontSetItem>(o.ScrollableAreaCardFront, "CardFront-" + i, i, "thumb-cardfront-" + i.ToString("00"));
			f.CardFrontSet = i;
			f.SpritePreview = Sprites(f)[0];
			f.SpriteSelected = Sprites(f)[1];
			o.ListCardFrontSetItems.Add(f);
		}
		o.ScrollableAreaCardBack = OptionsList(c, "Item-14-CardBacks", "CARD BACKS");
		// Card backs are not collected into a list; each item gets only its set number and its
		// selected sprite, and uses a preview named "cardback-00" to "cardback-03".
		for (int i = 0; i < 4; i++) {
			CardBackSetItem k = ListPick<CardBackSetItem>(o.ScrollableAreaCardBack, "CardBack-" + i, i, "cardback-" + i.ToString("00"));
			k.CardBackSet = i;
			k.SpriteSelected = Sprites(k)[1];
		}

		PanelButton(OptionsRow(c, "Item-15-Help", null), o, "ButtonHelp", 0f, 0f, "HELP");
		PanelButton(OptionsRow(c, "Item-16-Credits", null), o, "ButtonCredits", 0f, 0f, "CREDITS");
		PanelButton(OptionsRow(c, "Item-17-MoreGames", null), o, "ButtonMoreGames", 0f, 0f, "MORE GAMES");
		o.GoItemRestore = OptionsRow(c, "Item-18-Restore", null);
		PanelButton(o.GoItemRestore, o, "ButtonRestore", 0f, 0f, "RESTORE PURCHASES");
	}

	// One row of the options list (OptionsBehaviour sorts the rows by name and stacks them).
	static GameObject OptionsRow(GameObject parent, string name, string textId) {
		// The background is 600 wide and 4 less than ITEM_HEIGHT tall, and its local z of 1 puts
		// it behind the label at x -280.
		GameObject go = SceneKit.Child(parent, name);
		OptionsItem item = go.AddComponent<OptionsItem>();
		item.SpriteBackground = SceneKit.Sliced(go, "SpriteBackground", "options-item", 0f, 0f, 1f);
		item.SpriteBackground.dimensions = new Vector2(600f, OptionsBehaviour.ITEM_HEIGHT - 4f);
		if (textId != null) SceneKit.Label(go, "Label", textId, -280f, 0f);
		return go;
	}

	// A checkbox row: its toggle (named after its method, or Checkbox<key> when it sends the shared ClickedCheckbox)
	// fills OptionsBehaviour's Toggle<key>, ItemCheckbox<key> and ColliderCheckbox<key>.
	static GameObject OptionsCheck(OptionsBehaviour o, GameObject parent, string order, string key, string method, string textId) {
		// The row is named "Item-05-Draw3" for order "Item-05" and key "Draw3". Its toggle sits at
		// x 230.
		GameObject row = OptionsRow(parent, order + "-" + key, textId);
		tk2dUIToggleControl t = SceneKit.Toggle(row, o.gameObject, method, 230f, 0f, method == "ClickedCheckbox" ? "Checkbox" + key : method);
		// The plain checkbox sprite goes on the toggle object itself; the inactive "On" child is
		// the tk2d toggle's on-state object.
		SceneKit.Sprite(t.gameObject, "checkbox");
		t.onStateGO = SceneKit.Sprite(t.gameObject, "On", "checkbox-on", 0f, 0f, -0.1f).gameObject;
		t.onStateGO.SetActive(false);
		Type type = typeof(OptionsBehaviour);
		type.GetField("Toggle" + key).SetValue(o, t);
		type.GetField("ItemCheckbox" + key).SetValue(o, t.GetComponent<tk2dUIItem>());
		type.GetField("ColliderCheckbox" + key).SetValue(o, t.GetComponent<BoxCollider>());
		return row;
	}

	// A row with a sideways list; its anchor fits the visible length to the screen's width.
	static tk2dUIScrollableArea OptionsList(GameObject parent, string name, string textId) {
		// The sideways area sits at x -90 inside its row, scrolls on the X axis only, and takes
		// taps over 380 by 96.
		tk2dUIScrollableArea area = SceneKit.Add<tk2dUIScrollableArea>(OptionsRow(parent, name, textId), "ScrollableArea", -90f, 0f);
		area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
		area.gameObject.AddComponent<BoxCollider>().size = new Vector3(380f, 96f, 1f);
		area.contentContainer = SceneKit.Child(area.gameObject, "Content");
		KxGuiAnchorData l = SceneKit.Place(H.None, V.None), p = SceneKit.Place(H.None, V.None);
		l.uiScrollableArea = p.uiScrollableArea = area;
		// Landscape subtracts 720 and portrait 240 from the visible length.
		l.uiScrollableAreaVisibleAreaLengthSubtract = 720f;
		p.uiScrollableAreaVisibleAreaLengthSubtract = 240f;
		SceneKit.Anchor(area.gameObject, l, p);
		return area;
	}

	// An item of a sideways list (its sprites: preview, selected): tapping it sends ButtonClick to the item.
	static T ListPick<T>(tk2dUIScrollableArea area, string name, int i, string preview) where T : Component {
		// Items sit 119 units apart, starting at x 60: indices 0, 1 and 2 land at 60, 179 and 298.
		GameObject go = ClickItem(Content(area), name, 60f + 119f * i, 0f, new Vector3(110f, 90f, 1f));
		SceneKit.Sprite(go, "SpritePreview", preview);
		SceneKit.Sprite(go, "SpriteSelected", "selected", 0f, 0f, -0.1f).gameObject.SetActive(false);
		return go.AddComponent<T>();
	}

	static tk2dBaseSprite[] Sprites(Component c) {
		// Inactive children are included, so the hidden selected sprite is found.
		return c.gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
	}

	static void BuildGoals(Admin admin) {
		GoalList g = MainPanel<GoalList>("PanelMainGoals", -25f, "GOALS AND STATS");
		GameObject p = g.gameObject;
		admin.goalList = g;
		admin.transformPanelMainGoals = g.transform;

		g.LabelStars = SceneKit.Text(p, "LabelStars", 0f, 0f);
		TopRow(g.LabelStars.gameObject, -260f, -40f, -80f);
		// The star anchor follows the stars label's width, at upper-centre offsets that differ by
		// orientation.
		g.anchorSpriteStar = StarAfter(p, "SpriteStar", g.LabelStars, SceneKit.Place(H.Center, V.Upper, -240f, -40f), SceneKit.Place(H.Center, V.Upper, -240f, -80f));
		g.GoButtonLeaderBoards = PanelButton(p, g, "ButtonLeaderboards", 0f, 0f, "LEADERBOARDS");
		TopRow(g.GoButtonLeaderBoards, 230f, -40f, -80f);

		GameObject tabGoals = PanelButton(p, g, "ButtonGoals", 0f, 0f, "GOALS", "tab");
		TopRow(tabGoals, -150f, -110f, -150f);
		// Each tab's "on" sprite sits at z 0.1, behind the tab's own sprite.
		g.GoButtonOnGoals = SceneKit.Sprite(tabGoals, "SpriteOn", "tab-on", 0f, 0f, 0.1f).gameObject;
		GameObject tabStats = PanelButton(p, g, "ButtonStats", 0f, 0f, "STATISTICS", "tab");
		TopRow(tabStats, 150f, -110f, -150f);
		g.GoButtonOnStats = SceneKit.Sprite(tabStats, "SpriteOn", "tab-on", 0f, 0f, 0.1f).gameObject;

		g.GoGoals = SceneKit.Child(p, "Goals");
		// Goals and Stats each have their own scroll list under their own child, so each view is
		// shown or hidden through its parent.
		g.ScrollableArea = ScrollList(g, g.GoGoals, "ScrollableArea", -180f, out g.Scrollbar, out g.ScrollHelper);
		g.ColliderScrollableArea = g.ScrollableArea.GetComponent<BoxCollider>();
		g.TransformListParent = Content(g.ScrollableArea).transform;

		g.GoStats = SceneKit.Child(p, "Stats");
		g.ScrollableAreaStats = ScrollList(g, g.GoStats, "ScrollableAreaStats", -180f, out g.ScrollbarStats, out g.ScrollHelperStats);
		g.ScrollableAreaStats.ContentLength = 1280f; // the stats text's 38 lines and a margin; visible: the part above the reset button
		g.ScrollableAreaStats.VisibleAreaLength = 480f;
		GameObject stats = Content(g.ScrollableAreaStats);
		g.TextStatsHeaders = SceneKit.Text(stats, "TextStatsHeaders", -280f, 0f);
		g.TextStatsHeaders.anchor = TextAnchor.UpperLeft;
		g.TextStatsScores = SceneKit.Text(stats, "TextStatsScores", 280f, 0f);
		g.TextStatsScores.anchor = TextAnchor.UpperRight;
		// The reset button is anchored to the lower right; in portrait it is raised by
		// BAR_MENU_HEIGHT above the landscape offset.
		SceneKit.Anchor(PanelButton(g.GoStats, g, "ButtonResetStats", 0f, 0f, "RESET STATS"), SceneKit.Place(H.Right, V.Lower, -140f, 50f), SceneKit.Place(H.Right, V.Lower, -140f, Admin.BAR_MENU_HEIGHT + 50f));

		// The goal item prefab: GoalList spawns one for each goal from PoolMain.
		GameObject item = new GameObject("GoalItem");
		// The description sits at y 15, with reward and progress below at y -35; the obtained
		// sprite sits at x -250.
		GoalItem gi = item.AddComponent<GoalItem>();
		SceneKit.Sliced(item, "SpriteBackground", "goal-item", 0f, 0f, 1f).dimensions = new Vector2(600f, GoalList.ITEM_HEIGHT - 4f);
		gi.SpriteObtained = SceneKit.Sprite(item, "SpriteObtained", "goal-obtained", -250f, 0f, -0.1f);
		gi.LabelGoalDescription = SceneKit.Text(item, "LabelGoalDescription", -190f, 15f);
		gi.LabelGoalReward = SceneKit.Text(item, "LabelGoalReward", -190f, -35f);
		gi.LabelGoalProgress = SceneKit.Text(item, "LabelGoalProgress", 60f, -35f);
		EngineLoop.MakePrefab(item);
		g.PrefabGoalItem = item.transform;
	}

	static void BuildHelp(Admin admin) {
		HelpBehaviour h = MainPanel<HelpBehaviour>("PanelMainHelp", -25f, "HELP");
		admin.helpBehaviour = h;
		admin.transformPanelMainHelp = h.transform;
		BackButton(h);
		h.ScrollableArea = ScrollList(h, h.gameObject, "ScrollableArea", -90f, out h.Scrollbar, out h.ScrollHelper);
		h.LabelHelpMessage = SceneKit.Text(Content(h.ScrollableArea), "LabelHelpMessage", 0f, 0f);
		h.LabelHelpMessage.anchor = TextAnchor.UpperCenter;
		// the help text wraps to the screen's width
		KxGuiAnchorData l = SceneKit.Place(H.Center, V.None), p = SceneKit.Place(H.Center, V.None);
		l.textmesh = p.textmesh = h.LabelHelpMessage;
		l.textmeshUseWordwrap = p.textmeshUseWordwrap = true;
		// Landscape subtracts 420 and portrait 80, and both cap the wrap width at 800.
		l.textmeshWordwrapSubtract = 420f;
		p.textmeshWordwrapSubtract = 80f;
		l.textmeshMaxWordwrap = p.textmeshMaxWordwrap = 800f;
		SceneKit.Anchor(h.LabelHelpMessage.gameObject, l, p);
	}

	static void BuildDaily(Admin admin) {
		DailyScreenBehaviour d = MainPanel<DailyScreenBehaviour>("PanelMainDaily", -25f, "DAILY CHALLENGE");
		admin.dailyScreenBehaviour = d;
		admin.transformPanelMainDaily = d.transform;
		GameObject p = d.gameObject;
		d.SpritePreviousMonth = PanelButton(p, d, "ButtonPreviousMonth", -240f, 215f, null, "arrow-left").GetComponent<tk2dBaseSprite>();
		d.TextCurrentMonth = SceneKit.Text(p, "TextCurrentMonth", -60f, 215f);
		d.SpriteNextMonth = PanelButton(p, d, "ButtonNextMonth", 240f, 215f, null, "arrow-right").GetComponent<tk2dBaseSprite>();
		for (int i = 0; i < 7; i++) {
			// Fills TextHeaderDay1 to TextHeaderDay7 by reflection, at x -240, -160 and so on up
			// to 240.
			typeof(DailyScreenBehaviour).GetField("TextHeaderDay" + (i + 1)).SetValue(d, SceneKit.Text(p, "TextHeaderDay" + (i + 1), -240f + 80f * i, 170f));
		}
		// Holds 42 cells, six weeks of seven days.
		d.AllDays = new DailyScreenItem[42];
		for (int i = 0; i < 42; i++) {
			// Cell i goes in column i % 7 and row i / 7: Day-09 has column 2 and row 1, so x -80
			// and y 75.
			GameObject day = ClickItem(p, "Day-" + i.ToString("00"), -240f + 80f * (i % 7), 125f - 50f * (i / 7), new Vector3(76f, 46f, 1f));
			DailyScreenItem item = day.AddComponent<DailyScreenItem>();
			// The cell background sits at z 0.1, behind the day's text, and the star starts
			// hidden.
			item.background = SceneKit.Sprite(day, "SpriteBackground", "day", 0f, 0f, 0.1f);
			item.text = SceneKit.Text(day, "Text", 0f, 0f);
			item.star = SceneKit.Sprite(day, "SpriteStar", "star");
			item.star.gameObject.SetActive(false);
			d.AllDays[i] = item;
		}
		d.TextLabelThisMonth = SceneKit.Text(p, "TextLabelThisMonth", -280f, -180f);
		d.anchorSpriteThisMonth = StarAfter(p, "SpriteStarThisMonth", d.TextLabelThisMonth, SceneKit.Place(H.Center, V.Middle, -260f, -180f), SceneKit.Place(H.Center, V.Middle, -260f, -180f));
		d.TextLabelAllMonths = SceneKit.Text(p, "TextLabelAllMonths", 60f, -180f);
		PanelButton(p, d, "ButtonPlay", 0f, -250f, "PLAY");
	}

	static void BuildFinished(Admin admin) {
		// Without a title, MainPanel adds no backing; the 640 by 480 window sprite takes its
		// place.
		FinishedBehaviour f = MainPanel<FinishedBehaviour>("PanelFinishedWindow", -40f, null);
		GameObject p = f.gameObject;
		admin.finishedBehaviour = f;
		admin.TransformPanelFinishedWindow = f.transform;
		SceneKit.Sliced(p, "SpriteWindow", "window", 0f, 0f, 1f).dimensions = new Vector2(640f, 480f);
		f.TextTitle = SceneKit.Text(p, "TextTitle", 0f, 190f);
		f.StarCompleted1 = SceneKit.Sprite(p, "StarCompleted1", "star-big", 0f, 120f, -0.1f);
		f.StarCompleted1.gameObject.SetActive(false);
		SceneKit.Label(p, "LabelThisGame", "THIS GAME", -40f, 60f);
		SceneKit.Label(p, "LabelBest", "BEST", 160f, 60f);

		f.GoRows = SceneKit.Child(p, "Rows");
		string[] rows = { "Time", "Moves", "Score" };
		Type type = typeof(FinishedBehaviour);
		// Rows Time, Moves and Score go at y 10, -40 and -90. Each fills TextResult*, TextBest*,
		// StarBest* and anchorStar*, with the star kept after the result text and hidden at first.
		for (int i = 0; i < 3; i++) {
			float y = 10f - 50f * i;
			GameObject label = SceneKit.Label(f.GoRows, "Label" + rows[i], rows[i].ToUpper(), -260f, y).gameObject;
			tk2dTextMesh result = SceneKit.Text(f.GoRows, "TextResult" + rows[i], -40f, y);
			type.GetField("TextResult" + rows[i]).SetValue(f, result);
			type.GetField("TextBest" + rows[i]).SetValue(f, SceneKit.Text(f.GoRows, "TextBest" + rows[i], 160f, y));
			KxGuiAnchor anchor = StarAfter(f.GoRows, "StarBest" + rows[i], result, SceneKit.Place(H.Center, V.Middle, -20f, y), SceneKit.Place(H.Center, V.Middle, -20f, y));
			anchor.gameObject.SetActive(false);
			// StarAfter put the star sprite on the anchor's own object, so the component lookup
			// finds it.
			type.GetField("StarBest" + rows[i]).SetValue(f, anchor.GetComponent<tk2dBaseSprite>());
			type.GetField("anchorStar" + rows[i]).SetValue(f, anchor);
			// Only the Score label is kept.
			if (i == 2) f.GoLabelScore = label;
		}

		PanelButton(p, f, "ButtonClose", -150f, -180f, "Close");
		f.SpriteButtonNext = PanelButton(p, f, "ButtonNew", 150f, -180f, "NEW GAME").GetComponent<tk2dBaseSprite>();
	}

	static void BuildTipsBox(Admin admin) {
		TipsBoxBehaviour t = MainPanel<TipsBoxBehaviour>("PanelTipsBox", -50f, null);
		GameObject p = t.gameObject;
		admin.tipsBoxBehaviour = t;
		admin.transformPanelTipsBox = t.transform;
		SceneKit.Sliced(p, "SpriteWindow", "window", 0f, 0f, 1f).dimensions = new Vector2(640f, 440f);
		t.textMessage = SceneKit.Text(p, "TextMessage", 0f, 180f);
		t.textMessage.anchor = TextAnchor.UpperCenter;
		// The message wraps at 580, inside the 640-wide window.
		t.textMessage.wordWrapWidth = 580;
		t.textPage = SceneKit.Text(p, "TextPage", 0f, -120f);
		t.goButtonPrevious = PanelButton(p, t, "ButtonPrevious", -210f, -180f, "PREVIOUS");
		t.goButtonClose = PanelButton(p, t, "ButtonClose", 0f, -180f, "Close");
		// The Next button gets a plain text mesh with no textId, so code sets its caption.
		t.textButtonNext = SceneKit.Text(PanelButton(p, t, "ButtonNext", 210f, -180f, null), "LabelButtonNext", 0f, 0f);
	}

	static void BuildStars(Admin admin) {
		StarsBehaviour s = MainPanel<StarsBehaviour>("PanelStars", -45f, null);
		admin.starsBehaviour = s;
		admin.transformPanelStars = s.transform;
		// The star sound's AudioSource lives on the panel root.
		s.StarAudioSource = s.gameObject.AddComponent<AudioSource>();
		GameObject bar = SceneKit.Child(s.gameObject, "Bar");
		// The bar is anchored to the bottom centre, 50 units up, in both orientations.
		SceneKit.Anchor(bar, SceneKit.Place(H.Center, V.Lower, 0f, 50f));
		SceneKit.Sliced(bar, "SpriteBackground", "stars-bar", 0f, 0f, 1f).dimensions = new Vector2(240f, 80f);
		SceneKit.Sprite(bar, "SpriteStar", "star", -50f, 0f);
		s.LabelStars = SceneKit.Text(bar, "LabelStars", 0f, 0f);
	}

	// The house banner (NorvitiaAdBanner keeps working while its panel is hidden) and the interstitial panel.
	static void BuildAds(Admin admin) {
		// The banner root sits at z -35 and stays active; only its child panel starts hidden.
		NorvitiaAdBanner banner = SceneKit.Add<NorvitiaAdBanner>(null, "NorvitiaAdBanner", 0f, 0f, -35f);
		banner.MaterialBannerAd = new Material(Shader.Find("Unlit/Texture"));
		admin.norvitiaAdBanner = banner;
		GameObject panel = SceneKit.Child(banner.gameObject, "PanelNorvitiaAdBanner");
		admin.transformPanelNorvitiaAdBanner = panel.transform;
		SceneKit.Anchor(panel, SceneKit.Place(H.Center, V.Lower, 0f, 55f));
		SceneKit.Sprite(panel, "SpriteBannerAd", "banner-ad");
		// The button has no sprite and sends its click to Admin; its collider is widened from
		// PanelButton's 200 by 70 to 640 by 100.
		PanelButton(panel, admin, "ButtonNorvitiaBannerAd", 0f, 0f, null, null).GetComponent<BoxCollider>().size = new Vector3(640f, 100f, 1f);
		panel.SetActive(false);

		NorvitiaAdInterstitial interstitial = MainPanel<NorvitiaAdInterstitial>("PanelNorvitiaAdInterstitial", -90f, null);
		// MainPanel put the panel at HIDDEN_Y, but it is moved back to y 0 at z -90 and still
		// starts inactive.
		interstitial.transform.localPosition = new Vector3(0f, 0f, -90f);
		admin.norvitiaAdInterstitial = interstitial;
		admin.transformPanelNorvitiaAdInterstitial = interstitial.transform;
		Stretch(SceneKit.Sliced(interstitial.gameObject, "SpriteInterstitial", "interstitial", 0f, 0f, 1f));
		// The close button is anchored to the upper right, 120 in and 40 down, in both
		// orientations.
		SceneKit.Anchor(PanelButton(interstitial.gameObject, interstitial, "ButtonClose", 0f, 0f, "Close"), SceneKit.Place(H.Right, V.Upper, -120f, -40f));
	}
}
