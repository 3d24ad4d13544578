/*
 * Builds the game's own panels, the message box, the popup bar and the sound player, and stores
 * each component and its transform in Admin's fields so the running code can reach them. Each
 * panel is made with MainPanel<T> under a name, a z and a title. Each button is made with
 * PanelButton, which sends its method name to the panel component, so a name here must match a
 * public method on that component (ButtonRandom, ButtonBack and so on). Build calls BuildOwnPanels
 * last, after BuildPanels.
 */
using UnityEngine;
using H = KxGuiAnchorData.AnchorHorizontal;
using V = KxGuiAnchorData.AnchorVertical;

// SceneMain's parts that hold the game's own classes: the play screen, credits, more games, the message box, the popup and the sounds.
public static partial class SceneMain {
	static void BuildOwnPanels(Admin admin) {
		PlayScreenBehaviour play = MainPanel<PlayScreenBehaviour>("PanelMainPlay", -25f, "NEW GAME");
		admin.playScreenBehaviour = play;
		admin.transformPanelMainPlay = play.transform;
		string[] methods = { "ButtonRandom", "ButtonWinnable", "ButtonDaily", "ButtonRestart", "ButtonGoals" };
		string[] labels = { "RANDOM DEAL", "WINNABLE DEAL", "DAILY CHALLENGE", "RESTART DEAL", "GOALS AND STATS" };
		for (int i = 0; i < methods.Length; i++) {
			// The buttons form one column 80 units apart: RANDOM DEAL at y 160, WINNABLE at 80,
			// DAILY at 0, RESTART at -80 and GOALS at -160. Each sends its method to
			// PlayScreenBehaviour.
			PanelButton(play.gameObject, play, methods[i], 0f, 160f - 80f * i, labels[i]);
		}

		CreditsBehaviour credits = MainPanel<CreditsBehaviour>("PanelMainCredits", -25f, "CREDITS");
		admin.creditsBehaviour = credits;
		admin.transformPanelMainCredits = credits.transform;
		SceneKit.Label(credits.gameObject, "LabelCredits", "CREDITS TEXT").anchor = TextAnchor.MiddleCenter;
		BackButton(credits);

		ShareListBehaviour share = MainPanel<ShareListBehaviour>("PanelMainShare", -25f, "MORE GAMES");
		admin.shareListBehaviour = share;
		admin.transformPanelMainShare = share.transform;
		BackButton(share);

		BuildMessageBox(admin);
		BuildPopupMessage(admin);
		BuildSoundCore(admin);
	}

	static void BackButton(NorvitiaPanel panel) {
		// The button sends ButtonBack to the panel. It sits at the upper right, 120 units in and
		// 40 down, and portrait uses the same place because Anchor copies the landscape data.
		SceneKit.Anchor(PanelButton(panel.gameObject, panel, "ButtonBack", 0f, 0f, "BACK"), SceneKit.Place(H.Right, V.Upper, -120f, -40f));
	}

	// The message box over everything but the black overlay: a dimmed screen, its window, the message and one or two buttons.
	static void BuildMessageBox(Admin admin) {
		MessageBoxBehaviour m = MainPanel<MessageBoxBehaviour>("PanelMessageBox", -60f, null);
		GameObject p = m.gameObject;
		admin.messageBoxBehaviour = m;
		admin.transformPanelMessageBox = m.transform;
		// The dim sprite is stretched over the screen at half-transparent black, with its local z
		// of 2 set behind the window's 1.
		Stretch(SceneKit.Sliced(p, "SpriteDim", "black", 0f, 0f, 2f)).color = new Color(0f, 0f, 0f, 0.5f);
		SceneKit.Sliced(p, "SpriteWindow", "window", 0f, 0f, 1f).dimensions = new Vector2(600f, 400f);
		m.LabelMessage = SceneKit.Text(p, "LabelMessage", 0f, 160f);
		m.LabelMessage.anchor = TextAnchor.UpperCenter;
		m.LabelMessage.wordWrapWidth = 540;
		m.LabelButtonConfirm = SceneKit.Text(PanelButton(p, m, "ButtonConfirm", 0f, -70f, null), "LabelButtonConfirm", 0f, 0f);
		// The cancel button is kept as a GameObject so that Show can switch it off for OK boxes,
		// leaving only the confirm button.
		m.GoButtonCancel = PanelButton(p, m, "ButtonCancel", 0f, -150f, null);
		m.LabelButtonCancel = SceneKit.Text(m.GoButtonCancel, "LabelButtonCancel", 0f, 0f);
	}

	// The short message at the top of the screen with its icon.
	static void BuildPopupMessage(Admin admin) {
		PopupMessageBehaviour popup = MainPanel<PopupMessageBehaviour>("PanelPopupMessage", -55f, null);
		admin.popupMessageBehaviour = popup;
		admin.transformPanelPopupMessage = popup.transform;
		GameObject bar = SceneKit.Child(popup.gameObject, "Bar");
		SceneKit.Anchor(bar, SceneKit.Place(H.Center, V.Upper, 0f, -60f));
		SceneKit.Sliced(bar, "SpriteBackground", "popup", 0f, 0f, 1f).dimensions = new Vector2(600f, 90f);
		// No sprite is set here; Show sets the icon each time it runs.
		popup.SpriteIcon = SceneKit.Sprite(bar, "SpriteIcon", null, -250f, 0f);
		popup.LabelMessage = SceneKit.Text(bar, "LabelMessage", -200f, 0f);
		popup.LabelMessage.anchor = TextAnchor.MiddleLeft;
	}

	// SoundCore with the audio sources it hands out in turn and the clips that the code plays.
	static void BuildSoundCore(Admin admin) {
		SoundCore s = SceneKit.Add<SoundCore>(null, "SoundCore");
		admin.soundCore = s;
		// Four sources let up to four sounds play at once, because GetNextAudioSource hands them
		// out in turn.
		s.AudioSources = new AudioSource[4];
		for (int i = 0; i < s.AudioSources.Length; i++) {
			s.AudioSources[i] = s.gameObject.AddComponent<AudioSource>();
		}
		s.SoundFinishedPuzzle = new AudioClip("finished-puzzle", 2f);
		s.SoundDeal = new AudioClip("deal", 1f);
		s.SoundMove = new AudioClip("move", 0.2f);
		s.SoundFlip = new AudioClip("flip", 0.2f);
		s.SoundGotStar = new AudioClip("got-star", 0.5f);
		s.SoundStar = new AudioClip("star", 0.5f);
	}
}
