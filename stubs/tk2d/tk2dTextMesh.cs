// Stand-in for tk2dTextMesh (2D Toolkit): keeps its text and settings; Commit builds its mesh (MeshFilter + Renderer) from the
// characters in a fixed-width font (16x32 units a character), wrapped at wordWrapWidth and placed around the anchor.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	const float CharWidth = 16f, LineHeight = 32f;

	public string text = "";
	public int maxChars = 16;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public int wordWrapWidth;
	public Color color = Color.white;

	void Awake() { Commit(); }

	/// Builds the mesh of the shown text (its first maxChars characters).
	public void Commit()
	{
		string shown = text ?? "";
		tk2dBaseSprite.SetMesh(this, GetEstimatedMeshBoundsForString(shown.Length > maxChars ? shown.Substring(0, maxChars) : shown));
	}

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		int columns = 0, rows = 0;
		foreach (string line in Lines(str ?? "")) { rows++; columns = Math.Max(columns, line.Length); }
		Vector3 size = new Vector3(columns * CharWidth, rows * LineHeight, 0f);
		int a = (int)anchor;
		return new Bounds(new Vector3((1 - a % 3) * size.x / 2f, (a / 3 - 1) * size.y / 2f, 0f), size);
	}

	/// The lines a string shows in, wrapped at wordWrapWidth.
	public IEnumerable<string> Lines(string str)
	{
		int max = wordWrapWidth > 0 ? Math.Max(1, (int)(wordWrapWidth / CharWidth)) : int.MaxValue;
		foreach (string paragraph in str.Split('\n'))
		{
			string line = null;
			foreach (string word in paragraph.Split(' '))
			{
				if (line != null && line.Length + 1 + word.Length > max) { yield return line; line = word; }
				else line = line == null ? word : line + " " + word;
			}
			yield return line;
		}
	}
}
