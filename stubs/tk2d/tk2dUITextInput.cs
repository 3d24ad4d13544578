// Stand-in for tk2dUITextInput (2D Toolkit UI): a text field keeping its text (cut to maxCharacterLength), showing it in its
// label and, while selected, keeping the cursor just after the label's mesh.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	public Transform cursor;
	public int maxCharacterLength = 30;
	public bool isSelected;
	protected string text = "";

	public virtual string Text
	{
		get { return text; }
		set
		{
			if (text == value) return;
			text = value.Length > maxCharacterLength ? value.Substring(0, maxCharacterLength) : value;
			FormatTextForDisplay(text);
			if (isSelected) SetCursorPosition();
		}
	}

	protected void FormatTextForDisplay(string modifiedText)
	{
		inputLabel.text = modifiedText;
		inputLabel.maxChars = Mathf.Max(inputLabel.maxChars, modifiedText.Length);
		inputLabel.Commit();
	}

	public virtual void SetCursorPosition()
	{
		Vector3 p = cursor.localPosition;
		cursor.localPosition = new Vector3(inputLabel.transform.localPosition.x + inputLabel.GetComponent<Renderer>().bounds.size.x, p.y, p.z);
	}
}
