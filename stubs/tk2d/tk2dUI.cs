// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIToggleControl, tk2dUIScrollableArea, tk2dUIScrollbar, tk2dUIMask, tk2dUIManager,
// tk2dUIAudioManager): a click (SimulateClick, which the player's tap calls) raises OnClick and sends the click message to the target;
// a toggle flips on its item's click and sends its message, its on/off state objects showing its state; a scroll area moves its
// content along its axis by its Value, follows its scrollbar's Value and sends its scroll message; masks keep their size.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";
	public Transform[] editorExtraBounds = new Transform[0];
	public Transform[] editorIgnoreBounds = new Transform[0];

	[field: NonSerialized]
	public event Action OnClick;

	public void SimulateClick()
	{
		if (OnClick != null) OnClick();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
	}
}

public class tk2dUIToggleControl : MonoBehaviour
{
	public GameObject onStateGO, offStateGO;
	public bool isOn;
	public bool IsOn { get { return isOn; } set { if (isOn != value) { isOn = value; SetState(); } } }
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";
	tk2dUIItem uiItem;

	void OnEnable()
	{
		uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClick += ButtonToggle;
	}

	void OnDisable()
	{
		if (uiItem != null) uiItem.OnClick -= ButtonToggle;
	}

	void Start() { SetState(); }

	void SetState()
	{
		if (onStateGO != null) onStateGO.SetActive(isOn);
		if (offStateGO != null) offStateGO.SetActive(!isOn);
	}

	public void ButtonToggle()
	{
		IsOn = !IsOn;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
			sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this, SendMessageOptions.RequireReceiver);
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	/// The list being swiped now (Norvitia's addition to tk2d).
	public static tk2dUIScrollableArea ActiveSwipeList;

	public Axes scrollAxes = Axes.YAxis;
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	public GameObject SendMessageTarget;
	public string SendMessageOnScrollMethodName = "";
	float contentLength, visibleAreaLength, value;

	public float ContentLength { get { return contentLength; } set { contentLength = value; MoveContent(); } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; MoveContent(); } }

	/// Where the visible part is: 0 at the start of the content, 1 at its end. With a scrollbar the value goes through it.
	public float Value
	{
		get { return value; }
		set { if (scrollBar != null) scrollBar.Value = value; else ScrollTo(value); }
	}

	void Awake()
	{
		if (scrollBar != null) scrollBar.OnScroll += bar => ScrollTo(bar.Value);
	}

	// A new place moves the content and sends the scroll message to SendMessageTarget.
	void ScrollTo(float to)
	{
		to = Mathf.Clamp(to, 0f, 1f);
		if (to == value) return;
		value = to;
		MoveContent();
		if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName))
			SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.RequireReceiver);
	}

	// The content moves up (Y axis) or left (X axis) by Value times the length that does not fit.
	void MoveContent()
	{
		if (contentContainer == null) return;
		float offset = value * Mathf.Max(0f, contentLength - visibleAreaLength);
		Vector3 p = contentContainer.transform.localPosition;
		if (scrollAxes == Axes.YAxis) p.y = offset; else p.x = -offset;
		contentContainer.transform.localPosition = p;
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	public Axes scrollAxes = Axes.YAxis;
	public float scrollBarLength;
	/// How far one mouse-wheel step scrolls when there is no scrollbar (Norvitia's addition to tk2d).
	public float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT;
	float value;

	[field: NonSerialized]
	public event Action<tk2dUIScrollbar> OnScroll;

	/// The thumb's place, 0 to 1; a change raises OnScroll.
	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (v == this.value) return;
			this.value = v;
			if (OnScroll != null) OnScroll(this);
		}
	}
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1f, 1f);

	/// Builds the mask's mesh to its size.
	public void Build() { tk2dBaseSprite.SetMesh(this, new Bounds(Vector3.zero, size)); }
}

public class tk2dUIManager
{
	/// Norvitia's check that tk2d was not modified: nothing to check in this stand-in.
	public static void KxCheckForModification() { }
}

public class tk2dUIAudioManager : MonoBehaviour
{
	static tk2dUIAudioManager inst;

	public AudioSource audioSrc;

	/// The scene's UI audio manager, made (with its AudioSource) when there is none.
	public static tk2dUIAudioManager Instance
	{
		get
		{
			if (inst == null) inst = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
			if (inst.audioSrc == null) inst.audioSrc = inst.GetComponent<AudioSource>();
			if (inst.audioSrc == null) inst.audioSrc = inst.gameObject.AddComponent<AudioSource>();
			return inst;
		}
	}

	void Awake() { inst = this; }
}
