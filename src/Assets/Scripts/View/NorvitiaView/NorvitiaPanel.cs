/*
 * Slides a panel on and off screen and keeps a global record of which panel is current in each
 * screen slot. Activate toggles between Show and Hide, and those go through ShowPanel and
 * HidePanel. MAIN and SPECIAL panels share one slot and change place at once. BAR panels tween
 * with DOTween, and hiding a bar also hides the current main panel. Subclasses provide the
 * transform and type, and react through the virtual On* hooks and HasAds.
 */
using UnityEngine;
using DG.Tweening;

public abstract class NorvitiaPanel : NorvitiaMonoBehaviour 
{
	public const float PANEL_SHOW_TIME = 0.5f;
	public const float PANEL_HIDE_TIME = 0.5f;
	/// <summary>
	/// A local y equal to this value is treated by ShowPanel as off screen, so the panel is first
	/// snapped to its hide position.
	/// </summary>
	public const int HIDDEN_Y = 5000;
	public enum PANEL_TYPE
	{
		BAR = 1,
		MAIN = 2,
		SPECIAL = 3
	}
	
	public enum PANEL_STATE
	{
		SHOWING = 1,
		HIDING = 2
	}
	/// <summary>
	/// Records which way the panel went last, not whether it is visible now; Activate reads it to
	/// choose the opposite action.
	/// </summary>
	public PANEL_STATE PanelState = PANEL_STATE.HIDING;
	public bool IsActive = false;
	/// <summary>
	/// The tween that is running, if any. It is cleared when the tween finishes and killed by
	/// Activate before a new move starts.
	/// </summary>
	public Tween TweenPanel = null;

	public abstract Transform GetPanelTransform();
	public abstract NorvitiaPanel.PANEL_TYPE GetPanelType();

	//Show or hides panel
	public void Activate(float forceLength = -1)
	{
		// Kill any tween still in flight, so a half-finished slide cannot fire its completion
		// callback after the new move has begun.
		if (TweenPanel != null)
		{
			TweenPanel.Kill();
			TweenPanel = null;
		}
		switch (PanelState)
		{
			case PANEL_STATE.SHOWING:
				// A forceLength of -1 means "use the default"; for example, Activate() on a
				// SHOWING panel calls Hide(0.5f, true).
				Hide(forceLength == -1 ? PANEL_HIDE_TIME : forceLength, true);
				break;
			case PANEL_STATE.HIDING:
				Show(forceLength == -1 ? PANEL_SHOW_TIME : forceLength);
				break;
		}
	}

	public void Show(float length)
	{
		ShowPanel(GetPanelType(), GetPanelTransform(), length);
		if (NorvitiaAdSystem.Instance != null)
		{
			// A MAIN panel that wants ads shows the banner. Any panel type without ads hides it. A
			// BAR or SPECIAL panel that has ads leaves the banner as it is.
			if (GetPanelType () == PANEL_TYPE.MAIN && HasAds ())
			{
				NorvitiaAdSystem.Instance.ShowBannerAd (true, false);
			} else if (!HasAds ())
			{
				NorvitiaAdSystem.Instance.HideBannerAd ();
			}
		}
		OnShow();
	}

	public void Hide(float length, bool hideAd = true)
	{
		HidePanel(GetPanelType(), GetPanelTransform(), length);
		// A bar takes the current main panel down with it, using the same duration.
		if (GetPanelType() == NorvitiaPanel.PANEL_TYPE.BAR && Globals.admin.currentMainPanel != null)
		{
			Globals.admin.currentMainPanel.Hide(length);
		}
		if (NorvitiaAdSystem.Instance != null && hideAd)
		{
			if (GetPanelType() == PANEL_TYPE.MAIN)
			{
				NorvitiaAdSystem.Instance.HideBannerAd();
			}
		}
		OnHide();
	}

	public void ShowPanel(PANEL_TYPE panelType, Transform thePanel, float length)
	{
		Vector3 panelHide = GetHidePosition(panelType);
		Vector3 panelShow = GetShowPosition(panelType);
		NorvitiaPanel currentPanel = GetCurrentPanel(panelType);
		// Snap to the hide position when the panel was parked at HIDDEN_Y or is inactive, so the
		// bar tween starts from off screen.
		if ((int)thePanel.localPosition.y == HIDDEN_Y || !IsActive)
		{
			thePanel.SetWithCurrentZ(panelHide);
		}
		thePanel.gameObject.SetActive(true);

		if (currentPanel != null)
		{
			// Passes hideAd false so replacing one main panel with another does not hide the
			// banner; Show then decides about the banner for the new panel.
			currentPanel.Hide(length, false);
		}
		SetCurrentPanel(panelType, this);

		if (panelType == PANEL_TYPE.BAR)
		{
			TweenPanel = thePanel.DOLocalMove(new Vector3(panelShow.x, panelShow.y, thePanel.localPosition.z), length, false).SetEase(Ease.OutSine).SetAutoKill(true).OnComplete(TweenFinishedShowPanel);
		} else
		{
			// Only BAR panels animate. Other types fire the finished hook and then jump straight
			// to the show position.
			TweenFinishedShowPanel();
			thePanel.localPosition = new Vector3(panelShow.x, panelShow.y, thePanel.localPosition.z);
			if (panelType == PANEL_TYPE.SPECIAL)
			{
				OnSpecialShow();
			}
		}

		PanelState = PANEL_STATE.SHOWING;
		IsActive = true;
	}

	public void HidePanel(PANEL_TYPE panelType, Transform thePanel, float length)
	{
		Vector3 panelHide = GetHidePosition(panelType);
		// The slot is cleared at the start, before any tween, so a new panel can take it while
		// this one is still sliding out.
		SetCurrentPanel(panelType, null);

		if (panelType == PANEL_TYPE.BAR)
		{	
			TweenPanel = thePanel.DOLocalMove(new Vector3(panelHide.x, panelHide.y, thePanel.localPosition.z), length, false).SetEase(Ease.OutSine).SetAutoKill(true).OnComplete(TweenFinishedHidePanel);
		} else
		{
			// Non-bar panels are deactivated at once here, because TweenFinishedHidePanel disables
			// the GameObject.
			TweenFinishedHidePanel();
			thePanel.localPosition = new Vector3(panelHide.x, panelHide.y, thePanel.localPosition.z);
			if (panelType == PANEL_TYPE.SPECIAL)
			{
				OnSpecialHide();
			}
		}

		PanelState = PANEL_STATE.HIDING;
	}

	public NorvitiaPanel GetCurrentPanel(PANEL_TYPE panelType)
	{
		NorvitiaPanel theCurrentPanel = null;
		switch (panelType)
		{
			case PANEL_TYPE.MAIN:
				theCurrentPanel = Globals.admin.currentMainPanel;
				break;
			case PANEL_TYPE.SPECIAL:
				// SPECIAL reads the same slot as MAIN, so showing one hides the other.
				theCurrentPanel = Globals.admin.currentMainPanel;
				break;
			case PANEL_TYPE.BAR:
				theCurrentPanel = Globals.admin.currentBarPanel;
				break;
		}
		return theCurrentPanel;
	}

	public void SetCurrentPanel(PANEL_TYPE panelType, NorvitiaPanel setPanel)
	{
		switch (panelType)
		{
			case PANEL_TYPE.MAIN:
				Globals.admin.currentMainPanel = setPanel;
				break;
			case PANEL_TYPE.SPECIAL:
				Globals.admin.currentMainPanel = setPanel;
				break;
			case PANEL_TYPE.BAR:
				Globals.admin.currentBarPanel = setPanel;
				break;
		}
	}
	
	public Vector3 GetShowPosition(PANEL_TYPE panelType)
	{
		Vector3 showPosition = Vector3.zero;
		switch (panelType)
		{
			case PANEL_TYPE.MAIN:
				showPosition = Admin.POSITION_MAIN_PANEL_SHOW;
				break;
			case PANEL_TYPE.SPECIAL:
				showPosition = Admin.POSITION_SPECIAL_PANEL_SHOW;
				break;
			case PANEL_TYPE.BAR:
				showPosition = Admin.POSITION_BAR_PANEL_SHOW;
				break;
		}
		return showPosition;
	}

	public Vector3 GetHidePosition(PANEL_TYPE panelType)
	{
		Vector3 hidePosition = Vector3.zero;
		switch (panelType)
		{
			case PANEL_TYPE.MAIN:
				hidePosition = Admin.POSITION_MAIN_PANEL_HIDE;
				break;
			case PANEL_TYPE.SPECIAL:
				hidePosition = Admin.POSITION_SPECIAL_PANEL_HIDE;
				break;
			case PANEL_TYPE.BAR:
				hidePosition = Admin.POSITION_BAR_PANEL_HIDE;
				break;
		}
		return hidePosition;
	}

	public void TweenFinishedShowPanel()
	{
		TweenPanel = null;
		OnShowFinished();
	}

	public void TweenFinishedHidePanel()
	{
		TweenPanel = null;
		OnHideFinished();
		// Runs after OnHideFinished, so the hook still sees the GameObject active.
		GetPanelTransform().gameObject.SetActive(false);
		IsActive = false;
	}

	public virtual bool HasAds()
	{
		return false;
	}

	public virtual void OnShow()
	{

	}

	public virtual void OnHide()
	{
		
	}

	public virtual void OnShowFinished()
	{
		
	}

	public virtual void OnHideFinished()
	{
		
	}

	public virtual void OnOrientationChanged()
	{

	}

	public virtual void OnSpecialShow()
	{

	}

	public virtual void OnSpecialHide()
	{
		
	}
}
