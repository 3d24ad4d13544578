/*
 * Shows the help panel: it builds the help text from localized pieces, puts it in a scrollable
 * label and sizes the scroll area to the text's estimated height. OnShow fills the label and then
 * lays it out. The same layout runs again on orientation changes and once shortly after Start.
 */
using System;
using UnityEngine;

public class HelpBehaviour : NorvitiaPanel
{
	public tk2dUIScrollableArea ScrollableArea;
	public tk2dUIScrollbar Scrollbar;
	public ScrollHelperBehavior ScrollHelper;
	public tk2dTextMesh LabelHelpMessage;

	public override Transform GetPanelTransform()
	{
		return Globals.admin.transformPanelMainHelp;
	}

	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.MAIN;
	}

	public void Start()
	{
		// Invoked by method name after 0.25 s, so renaming OnOrientationChanged breaks this call
		// without a compile error.
		Invoke("OnOrientationChanged", 0.25f);
	}

	public string GetHelpText()
	{
		string helpText = Globals.textManager.GetText("HELP MESSAGE");
		helpText = helpText.Replace("#1", Globals.textManager.GetText("HELP TIP 1"));
		helpText = helpText.Replace("#2", Globals.textManager.GetText("HELP TIP 2"));
		helpText = helpText.Replace("#3",Globals.textManager.GetText("HELP TIP 3"));
		helpText = helpText.Replace("#4", Globals.textManager.GetText("HELP TIP 4"));
		helpText = helpText.Replace("#5", Globals.textManager.GetText("HELP TIP 5"));

		return helpText;
	}

	public override void OnShow()
	{
		tk2dUIScrollableArea.ActiveSwipeList = null;

		LabelHelpMessage.text = GetHelpText();
		// maxChars is raised to the text length so the label does not cut the text short.
		LabelHelpMessage.maxChars = LabelHelpMessage.text.Length;
		LabelHelpMessage.Commit();

		OnOrientationChanged();
	}

	public override void OnOrientationChanged()
	{
		Vector3 estimatedBounds = LabelHelpMessage.GetEstimatedMeshBoundsForString(GetHelpText()).size;

		// Content height is the text height plus 540 units. With text 1000 high, the area is 1540,
		// and each wheel step scrolls 35/1540, about 2.3%.
		ScrollableArea.ContentLength = estimatedBounds.y + 540f;
		ScrollableArea.VisibleAreaLength = Globals.admin.tk2dCameraGame.ScreenExtents.height;

		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 35f / ScrollableArea.ContentLength;
		ScrollHelper.FadeInScrollbar(1.5f);

		// Returns the view to the top after each layout.
		Scrollbar.Value = 0f;
	}

	void OnScroll()
	{
		ScrollHelper.FadeInScrollbar(1.5f);
	}

	public void ButtonBack()
	{
		Globals.admin.optionsBehaviour.Activate();
	}
}
