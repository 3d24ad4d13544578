/*
 * Builds the main scene in code. It creates the camera at z -10, the EventSystem and Admin, then
 * fills Admin's fields with everything the game code reaches through Globals.admin: the board with
 * its stock, foundation, tableau slots and card prefab, the menu bar, the time, moves and score
 * texts, the autocomplete and menu buttons, the download manager and the buy panel. The helpers
 * only create objects and assign references. Many parts start inactive or transparent, and the
 * running code shows them later.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.EventSystems;
using H = KxGuiAnchorData.AnchorHorizontal;
using V = KxGuiAnchorData.AnchorVertical;

// SceneMain as the editor's scene file holds it: camera, event system, Admin and the board, menu bar, texts and buttons;
// the panels come from SceneMain.Panels.cs (BuildPanels) and SceneMain.Own.cs (BuildOwnPanels).
public static partial class SceneMain {
	public static void Build() {
		GameObject cam = SceneKit.Child(null, "Main Camera", 0f, 0f, -10f);
		Camera camera = cam.AddComponent<Camera>();
		tk2dCamera tk2d = cam.AddComponent<tk2dCamera>();
		EventSystem eventSystem = SceneKit.Add<EventSystem>(null, "EventSystem");

		Admin admin = SceneKit.Add<Admin>(null, "Admin");
		admin.cameraGame = camera;
		admin.tk2dCameraGame = tk2d;
		admin.eventSystem = eventSystem;
		admin.scDataBackground = Collection("ScBackground");
		admin.scDataCardFront = Collection("ScCardFront");

		admin.spriteBackground = SceneKit.Sprite(null, "Background", "background", 0f, 0f, 100f);
		// Both full-screen blacks come from FullScreen, so they start fully transparent and
		// inactive. The overlay sits at z -95, the black background at z -20.
		admin.spriteBlackBackground = FullScreen(null, "SpriteBlackBackground", -20f);
		admin.spriteOverlayBlackBackground = FullScreen(null, "SpriteOverlayBlackBackground", -95f);

		BuildBoard(admin);
		BuildMenu(admin);
		BuildTexts(admin);

		admin.goButtonAutoComplete = SceneKit.Button(null, admin.gameObject, "ButtonAutoComplete", 0f, 0f, "button-autocomplete").gameObject;
		// The button sends ButtonAutoComplete to Admin. In landscape it sits 110 in from the lower
		// right; in portrait it is centred, 230 up from the bottom. It starts hidden.
		SceneKit.Anchor(admin.goButtonAutoComplete, SceneKit.Place(H.Right, V.Lower, -110f, 60f), SceneKit.Place(H.Center, V.Lower, 0f, 230f));
		SceneKit.Label(admin.goButtonAutoComplete, "Label", "AUTOCOMPLETE", 0f, -30f);
		admin.goButtonAutoComplete.SetActive(false);

		GameObject menu = SceneKit.Button(null, admin.gameObject, "ButtonMenu", 0f, 0f, "button-menu").gameObject;
		SceneKit.Anchor(menu, SceneKit.Place(H.Left, V.Upper, 40f, -40f), SceneKit.Place(H.Left, V.Lower, 40f, 40f));
		// The menu button sits at the upper left in landscape and the lower left in portrait. Its
		// collider is kept in Admin.
		admin.colliderButtonMenu = menu.GetComponent<BoxCollider>();

		admin.itemDownloadManager = SceneKit.Add<ItemDownloadManager>(null, "ItemDownloadManager");
		BuildBuy(admin);

		BuildPanels(admin);
		BuildOwnPanels(admin);
	}

	// A sprite collection asset (the texture that the options swap for backgrounds and card fronts).
	static tk2dSpriteCollectionData Collection(string name) {
		GameObject go = new GameObject(name);
		tk2dSpriteCollectionData data = go.AddComponent<tk2dSpriteCollectionData>();
		EngineLoop.MakePrefab(go);
		return data;
	}

	// A black sliced sprite that the anchor stretches over the whole screen; hidden until the code fades it in.
	static tk2dSlicedSprite FullScreen(GameObject parent, string name, float z) {
		tk2dSlicedSprite s = SceneKit.Sliced(parent, name, "black", 0f, 0f, z);
		s.color = new Color(0f, 0f, 0f, 0f);
		Stretch(s);
		s.gameObject.SetActive(false);
		return s;
	}

	// Its anchor stretches the sliced sprite over the whole screen in both orientations.
	static tk2dSlicedSprite Stretch(tk2dSlicedSprite s) {
		KxGuiAnchorData l = SceneKit.Place(H.Center, V.Middle), p = SceneKit.Place(H.Center, V.Middle);
		l.slicedSprite = p.slicedSprite = s;
		SceneKit.Anchor(s.gameObject, l, p);
		return s;
	}

	static KxGuiAnchor TopRow(GameObject go, float x, float landscapeY, float portraitY) {
		return SceneKit.Anchor(go, SceneKit.Place(H.Center, V.Upper, x, landscapeY), SceneKit.Place(H.Center, V.Upper, x, portraitY));
	}

	static void BuildBoard(Admin admin) {
		// Portrait puts each row 30 units lower than landscape: the top row is at -80 or -110, the
		// tableau at -215 or -245, measured down from the screen's top.
		const float rowY = -80f, rowYPortrait = -110f, tableauY = -215f, tableauYPortrait = -245f;
		Board board = SceneKit.Add<Board>(null, "Board");
		admin.board = board;
		GameObject b = board.gameObject;
		board.transformCards = SceneKit.Child(b, "Cards").transform;

		Stock stock = SceneKit.Add<Stock>(b, "Stock", 0f, 0f, -1f);
		board.stock = stock;
		stock.transformDeck = SceneKit.Child(stock.gameObject, "Deck").transform;
		// The deck, pile and glow share x 270 and the waste is at x 180. All four anchors are kept
		// on the board.
		board.anchorStockDeck = TopRow(stock.transformDeck.gameObject, 270f, rowY, rowYPortrait);
		stock.transformWaste = SceneKit.Child(stock.gameObject, "Waste").transform;
		board.anchorStockWaste = TopRow(stock.transformWaste.gameObject, 180f, rowY, rowYPortrait);
		stock.spritePile = SceneKit.Sprite(stock.gameObject, "Pile", "stock", 0f, 0f, 0.5f);
		// The pile's 80 by 110 collider is the same size as each card's and each slot's.
		stock.spritePile.gameObject.AddComponent<BoxCollider>().size = new Vector3(80f, 110f, 1f);
		board.anchorStockPile = TopRow(stock.spritePile.gameObject, 270f, rowY, rowYPortrait);
		stock.spriteGlow = SceneKit.Sprite(stock.gameObject, "Glow", "stock-glow", 0f, 0f, 0.4f);
		// The glow starts invisible and inactive.
		stock.spriteGlow.color = Globals.COLOR_INVISIBLE;
		board.anchorStockGlow = TopRow(stock.spriteGlow.gameObject, 270f, rowY, rowYPortrait);
		stock.spriteGlow.gameObject.SetActive(false);

		board.arrayFoundationSlots = new FoundationSlot[4];
		KxGuiAnchor[] foundationAnchors = new KxGuiAnchor[4];
		for (int i = 0; i < 4; i++) {
			FoundationSlot slot = SceneKit.Add<FoundationSlot>(b, "FoundationSlot" + (i + 1));
			slot.index = i;
			slot.boxCollider = Slot(slot.gameObject, "foundation");
			// x = -270 + 90·i puts the four foundations at -270, -180, -90 and 0, which are the
			// same columns as the first four tableau slots.
			foundationAnchors[i] = TopRow(slot.gameObject, -270f + 90f * i, rowY, rowYPortrait);
			board.arrayFoundationSlots[i] = slot;
		}
		board.anchorFoundation1 = foundationAnchors[0];
		board.anchorFoundation2 = foundationAnchors[1];
		board.anchorFoundation3 = foundationAnchors[2];
		board.anchorFoundation4 = foundationAnchors[3];

		board.arrayTableauSlots = new TableauSlot[Board.NUM_TABLEAU_SLOTS];
		for (int i = 0; i < Board.NUM_TABLEAU_SLOTS; i++) {
			TableauSlot slot = SceneKit.Add<TableauSlot>(b, "TableauSlot" + (i + 1));
			slot.index = i;
			slot.boxCollider = Slot(slot.gameObject, "tableau");
			// The tableau slots use the same x formula (-270, -180, …) on the lower row. Their
			// anchors are not kept on the board.
			TopRow(slot.gameObject, -270f + 90f * i, tableauY, tableauYPortrait);
			board.arrayTableauSlots[i] = slot;
		}

		// The two points sit at opposite corners, (-400, -250) and (400, 250).
		board.transformFinishedPoint1 = SceneKit.Child(b, "FinishedPoint1", -400f, -250f).transform;
		board.transformFinishedPoint2 = SceneKit.Child(b, "FinishedPoint2", 400f, 250f).transform;
		board.SpriteHintBlackBackground = FullScreen(b, "SpriteHintBlackBackground", -0.5f);

		// The card prefab: the pool spawns the 52 cards from it, Board names them.
		GameObject card = new GameObject("Card");
		Card c = card.AddComponent<Card>();
		c.boxCollider = card.AddComponent<BoxCollider>();
		// The card's collider matches the slot size, 80 by 110.
		c.boxCollider.size = new Vector3(80f, 110f, 1f);
		c.spriteCard = SceneKit.Sprite(card, "SpriteCard", "hearts-01");
		c.spriteBack = SceneKit.Sprite(card, "SpriteBack", "cardback-00");
		EngineLoop.MakePrefab(card);
		board.prefabCard = card.transform;

		SpawnPool pool = SceneKit.Add<SpawnPool>(null, "PoolMain");
		// The pool's name is set as well as the object's name.
		pool.poolName = "PoolMain";
	}

	static BoxCollider Slot(GameObject go, string sprite) {
		SceneKit.Sprite(go, sprite);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(80f, 110f, 1f);
		return box;
	}

	// The game menu bar: a column on the left in landscape, a row at the bottom in portrait.
	static void BuildMenu(Admin admin) {
		// The bar starts at NorvitiaPanel.HIDDEN_Y and inactive.
		GameObject panel = SceneKit.Child(null, "PanelBarGameMenu", 0f, NorvitiaPanel.HIDDEN_Y, -30f);
		admin.transformPanelBarGameMenu = panel.transform;
		GameMenuBehaviour menu = panel.AddComponent<GameMenuBehaviour>();
		admin.gameMenuBehaviour = menu;

		tk2dSlicedSprite back = SceneKit.Sliced(panel, "SpriteBar", "menu-bar", 0f, 0f, 1f);
		// In landscape the bar hangs from the left edge, centred at half its width so that its
		// edge meets the screen. In portrait it rests on the bottom, centred at half its height.
		KxGuiAnchorData l = SceneKit.Place(H.Left, V.Middle, Admin.BAR_MENU_WIDTH / 2f, 0f), p = SceneKit.Place(H.Center, V.Lower, 0f, Admin.BAR_MENU_HEIGHT / 2f);
		l.slicedSprite = back;
		l.slicedSpriteSize = new Vector2(Admin.BAR_MENU_WIDTH, -1f);
		p.slicedSprite = back;
		p.slicedSpriteSize = new Vector2(-1f, Admin.BAR_MENU_HEIGHT);
		SceneKit.Anchor(back.gameObject, l, p);

		string[] methods = { "ButtonPlay", "ButtonUndo", "ButtonHint", "ButtonOptions", "ButtonHelp", "ButtonExit", "ButtonClose" };
		string[] labels = { "PLAY", "UNDO", "HINT", "OPTIONS", "HELP", "EXIT", "Close" };
		tk2dBaseSprite[] sprites = new tk2dBaseSprite[methods.Length];
		for (int i = 0; i < methods.Length; i++) {
			// The sprite name is "button-" plus the lowercased label, for example "button-play" or
			// "button-close". Each button sends its method to the menu panel.
			GameObject button = SceneKit.Button(panel, panel, methods[i], 0f, 0f, "button-" + labels[i].ToLower()).gameObject;
			sprites[i] = button.GetComponent<tk2dBaseSprite>();
			SceneKit.Label(button, "Label", labels[i], 0f, -30f);
			// In landscape the buttons form a column 85 units apart, at y -60 down to -570 for the
			// seventh. In portrait they form a row along the bottom 91 units apart, at x 46 up to
			// 592.
			SceneKit.Anchor(button, SceneKit.Place(H.Left, V.Upper, Admin.BAR_MENU_WIDTH / 2f, -60f - 85f * i), SceneKit.Place(H.Left, V.Lower, 46f + 91f * i, Admin.BAR_MENU_HEIGHT / 2f));
		}
		// Only the first six buttons are kept on the menu: five as sprites, and Exit as its
		// GameObject.
		menu.SpriteButtonPlay = sprites[0];
		menu.SpriteButtonUndo = sprites[1];
		menu.SpriteButtonHint = sprites[2];
		menu.SpriteButtonOptions = sprites[3];
		menu.SpriteButtonHelp = sprites[4];
		menu.GoButtonExit = sprites[5].gameObject;
		panel.SetActive(false);
	}

	// Time, moves and score with their shadows (a shadow is a darker copy just behind its text).
	static void BuildTexts(Admin admin) {
		tk2dTextMesh shadow;
		admin.textTime = Text("TextTime", 0, out shadow);
		admin.textTimeShadow = shadow;
		admin.textMoves = Text("TextMoves", 1, out shadow);
		admin.textMovesShadow = shadow;
		admin.textScore = Text("TextScore", 2, out shadow);
		admin.textScoreShadow = shadow;
	}

	static tk2dTextMesh Text(string name, int i, out tk2dTextMesh shadow) {
		tk2dTextMesh text = SceneKit.Text(null, name, 0f, 0f);
		// In landscape the texts stack at the upper right, 40 units apart: time at -40, moves at
		// -80, score at -120. In portrait they form a row at the top: time at x -200, moves at 0,
		// score at 200.
		SceneKit.Anchor(text.gameObject, SceneKit.Place(H.Right, V.Upper, -110f, -40f - 40f * i), SceneKit.Place(H.Center, V.Upper, -200f + 200f * i, -20f));
		// The shadow is a child offset by (2, -2) in half-transparent black, so it moves with its
		// text.
		shadow = SceneKit.Text(text.gameObject, name + "Shadow", 2f, -2f);
		shadow.color = new Color(0f, 0f, 0f, 0.5f);
		return text;
	}

	// BuyBehaviour and its waiting panel (shown while the store answers).
	static void BuildBuy(Admin admin) {
		BuyBehaviour buy = SceneKit.Add<BuyBehaviour>(null, "Buy");
		admin.buyBehaviour = buy;
		GameObject waiting = SceneKit.Child(buy.gameObject, "PanelWaiting", 0f, 0f, -80f);
		tk2dSlicedSprite back = FullScreen(waiting, "SpriteWaitingBackground", 0f);
		back.color = new Color(0f, 0f, 0f, 0.5f);
		// FullScreen makes the backdrop inactive and transparent. Here it is made half-black and
		// switched back on, so only PanelWaiting's own state decides whether it shows.
		back.gameObject.SetActive(true);
		buy.SpriteWaiting = SceneKit.Sprite(waiting, "SpriteWaiting", "waiting", 0f, 0f, -1f);
		buy.TransformSpriteWaiting = buy.SpriteWaiting.transform;
		SceneKit.Label(waiting, "LabelWaiting", "WAITING", 0f, -80f);
		buy.PanelWaiting = waiting;
		// The waiting panel starts hidden.
		waiting.SetActive(false);
	}
}
