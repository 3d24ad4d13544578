/*
 * Shows the top message bar with an icon. It hides after SHOW_TIME seconds unless stayOpen is set.
 */
using UnityEngine;

public class PopupMessageBehaviour : MonoBehaviour
{
	public const float SHOW_TIME = 3.0f;

	public tk2dTextMesh LabelMessage;
	public tk2dBaseSprite SpriteIcon;

	// Stays until the next Show when stayOpen, a goal's star reward is paid here
	public void Show(string text, string icon, bool stayOpen, Goal goal = null)
	{
		// An earlier hide timer is cancelled first, so it cannot cut a newer message short.
		CancelInvoke("Hide");

		LabelMessage.text = text;
		LabelMessage.maxChars = text.Length;
		LabelMessage.Commit();
		SpriteIcon.SetSprite(icon);

		Globals.admin.transformPanelPopupMessage.SetWithCurrentZ(Vector3.zero);
		Globals.admin.transformPanelPopupMessage.gameObject.SetActive(true);

		if (!stayOpen)
		{
			Invoke("Hide", SHOW_TIME);
		}

		if (goal != null)
		{
			Globals.admin.starsBehaviour.AddStars(goal.StarReward);
		}
	}

	public void Hide()
	{
		Globals.admin.transformPanelPopupMessage.gameObject.SetActive(false);
		Globals.admin.transformPanelPopupMessage.SetWithCurrentZ(Admin.POSITION_COMPLETELY_HIDDEN);
	}
}
