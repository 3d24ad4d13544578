/*
 * Shows a box with a message and one or two buttons, and reports the chosen answer to the caller's
 * callback once. Show sets the texts, moves the panel to the origin and activates it. Every button
 * path goes through Hide, which deactivates the panel and parks it at the hidden position.
 */
using System;
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
	public enum MSGBOX_TYPE
	{
		OK = 0,
		YES_NO
	}

	public enum MSGBOX_RESULT
	{
		CONFIRM = 0,
		CANCEL
	}

	public tk2dTextMesh LabelMessage;
	public tk2dTextMesh LabelButtonConfirm;
	public tk2dTextMesh LabelButtonCancel;
	public GameObject GoButtonCancel;

	public bool IsActive = false;

	Action<MSGBOX_RESULT> callback;

	// OK shows button1 only, YES_NO shows button1 (confirm) and button2 (cancel)
	public void Show(MSGBOX_TYPE type, string message, string button1, string button2, string button3, Action<MSGBOX_RESULT> theCallback, bool isUpdateMessage = false)
	{
		callback = theCallback;

		SetText(LabelMessage, message);
		SetText(LabelButtonConfirm, button1);
		SetText(LabelButtonCancel, button2);
		GoButtonCancel.SetActive(type == MSGBOX_TYPE.YES_NO);

		IsActive = true;
		Globals.admin.transformPanelMessageBox.SetWithCurrentZ(Vector3.zero);
		Globals.admin.transformPanelMessageBox.gameObject.SetActive(true);
	}

	void SetText(tk2dTextMesh label, string text)
	{
		label.text = text;
		// maxChars follows the text's length so the whole text is shown. An empty text gives 0.
		label.maxChars = text.Length;
		label.Commit();
	}

	void Hide(MSGBOX_RESULT result)
	{
		IsActive = false;
		Globals.admin.transformPanelMessageBox.gameObject.SetActive(false);
		Globals.admin.transformPanelMessageBox.SetWithCurrentZ(Admin.POSITION_COMPLETELY_HIDDEN);

		// The callback is cleared before it runs, so a callback that calls Show again keeps its
		// new callback.
		Action<MSGBOX_RESULT> theCallback = callback;
		callback = null;
		if (theCallback != null)
		{
			theCallback(result);
		}
	}

	public void ButtonConfirm()
	{
		Hide(MSGBOX_RESULT.CONFIRM);
	}

	public void ButtonCancel()
	{
		Hide(MSGBOX_RESULT.CANCEL);
	}

	// Back key answers as cancelling
	public void ButtonBack()
	{
		Hide(MSGBOX_RESULT.CANCEL);
	}
}
