/*
 * Main-type panel on the admin's credits transform, whose back button reactivates the options
 * panel.
 */
using UnityEngine;

public class CreditsBehaviour : NorvitiaPanel
{
	public override Transform GetPanelTransform()
	{
		return Globals.admin.transformPanelMainCredits;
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
