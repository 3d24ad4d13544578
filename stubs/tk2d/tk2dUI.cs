// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIToggleControl, tk2dUIScrollableArea, tk2dUIScrollbar, tk2dUIMask, tk2dUIManager,
// tk2dUIAudioManager): a click (SimulateClick, which the player's tap calls) raises OnClick and sends the click message to the target;
// a toggle flips on its item's click and sends its message, its on/off state objects showing its state; scroll areas, scrollbars
// and masks keep their values.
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
	public float ContentLength, VisibleAreaLength;
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	public Axes scrollAxes = Axes.YAxis;
	public float Value, scrollBarLength;
	/// How far one mouse-wheel step scrolls when there is no scrollbar (Norvitia's addition to tk2d).
	public float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT;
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
