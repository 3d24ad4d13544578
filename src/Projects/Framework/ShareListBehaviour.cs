/*
 * Main-type panel on the admin's share transform; its back button reactivates the options panel.
 */
using UnityEngine;

public class ShareListBehaviour : NorvitiaPanel
{
	public override Transform GetPanelTransform()
	{
		return Globals.admin.transformPanelMainShare;
	}

	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.MAIN;
	}

	public void ButtonBack()
	{
		Globals.admin.optionsBehaviour.Activate();
	}
}
