/*
 * Text input that cleans its value as it is assigned. In key mode it strips spaces, uppercases and
 * truncates; in name mode it only truncates. Either mode refreshes the display and, while the
 * input is selected, moves the cursor beside the label.
 */
using System;

using UnityEngine;

public class Keytk2dUITextInput : tk2dUITextInput
{
	public bool isKey;
	public bool isName;

	public override string Text
	{
		get
		{
			return base.text;
		}
		set
		{
			// Skipping unchanged values avoids reformatting and moving the cursor on redundant
			// assignments. Example in key mode with maxCharacterLength 3: "ab cd" becomes "abcd",
			// then "ABCD", then "ABC".
			if (base.text != value)
			{
				base.text = value;
				if (this.isKey)
				{
					base.text = base.text.Replace(" ", string.Empty);
					base.text = base.text.ToUpper();
					if (base.text.Length > base.maxCharacterLength)
					{
						base.text = base.text.Substring(0, base.maxCharacterLength);
					}
					this.FormatTextForDisplay(base.text);
				}
				else if (this.isName)
				{
					if (base.text.Length > base.maxCharacterLength)
					{
						base.text = base.text.Substring(0, base.maxCharacterLength);
					}
					this.FormatTextForDisplay(base.text);
				}
				if (base.isSelected)
				{
					this.SetCursorPosition();
				}
			}
		}
	}

	public override void SetCursorPosition()
	{
		float widthFactor = 1f;
		float margin = 0.002f;
		if (base.inputLabel.anchor == TextAnchor.MiddleLeft || base.inputLabel.anchor == TextAnchor.UpperLeft || base.inputLabel.anchor == TextAnchor.LowerLeft)
		{
			widthFactor = 2f;
		}
		else if (base.inputLabel.anchor == TextAnchor.MiddleRight || base.inputLabel.anchor == TextAnchor.UpperRight || base.inputLabel.anchor == TextAnchor.LowerRight)
		{
			widthFactor = -2f;
			margin = 0.012f;
		}
		// Bounds extents are half the rendered width, so factor 2 reaches the far edge from a
		// left-anchored pivot: extents 0.1 gives (0.1 + 0.002) * 2 = 0.204 to the right. A centred
		// label uses factor 1, a half width; right anchors use -2 with a wider margin.
		base.cursor.transform.localPosition = new Vector3(this.inputLabel.transform.localPosition.x + (this.inputLabel.GetComponent<Renderer>().bounds.extents.x + margin) * widthFactor, base.cursor.transform.localPosition.y, base.cursor.transform.localPosition.z);
	}
}
