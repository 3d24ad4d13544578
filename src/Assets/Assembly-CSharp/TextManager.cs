/*
 * Loads localized strings from the resource text/<language> and serves them by ID. The file is
 * split on CRLF into blocks. A header line, with its first and last characters dropped, becomes
 * the upper-cased ID; the following lines, up to the next line starting with "[", are joined with
 * CRLF as its text. GetText looks IDs up ignoring case, and Refresh reloads for the current
 * language before updating localized labels.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class TextManager {
    public const string NEWLINE = "\r\n";

    private Dictionary<string, TextCoreItem> textList;

    public void Refresh() {
        ReadFile(Globals.GetLanguageString());
        Globals.UpdateAllLocalizedText();
    }

    public void ReadFile(string file) {
        string[] lines = null;
        string line = string.Empty;
        TextAsset textAsset = Resources.Load<TextAsset>("text/" + file);
        lines = textAsset.text.Split(new string[] { NEWLINE }, StringSplitOptions.None);
        int lineIndex = 0;
        // Headers are read only while lineIndex is below the last index, so a header on the very
        // last line is skipped. Example: "[A]","x","y","[B]","z" gives A = "x\r\ny" and B = "z".
        int lastLine = lines.GetUpperBound(0);
        textList = new Dictionary<string, TextCoreItem>(lines.Length / 2 + 10);
        while (lineIndex < lastLine) {
            TextCoreItem textCoreItem = new TextCoreItem();
            line = lines[lineIndex];
            textCoreItem.ID = line.Substring(1, line.Length - 2).ToUpper();
            lineIndex++;
            line = lines[lineIndex];
            while (!line.StartsWith("[")) {
                if (textCoreItem.text != string.Empty) {
                    textCoreItem.text += NEWLINE;
                }
                textCoreItem.text += line;
                lineIndex++;
                if (lineIndex > lastLine) {
                    line = string.Empty;
                    break;
                }
                line = lines[lineIndex];
            }
            // Blank lines before the next header leave trailing CR or LF characters, which are
            // stripped one at a time.
            while (textCoreItem.text.EndsWith(NEWLINE[0].ToString()) || textCoreItem.text.EndsWith(NEWLINE[1].ToString())) {
                textCoreItem.text = textCoreItem.text.Remove(textCoreItem.text.Length - 1);
            }
            // A repeated ID makes Dictionary.Add throw.
            textList.Add(textCoreItem.ID, textCoreItem);
        }
    }

    public string GetText(string ID, string requireLastCharacter = "") {
        TextCoreItem textCoreItem = null;
        try {
            // An unknown ID, or a lookup before any file is read, throws here; it is logged and
            // the caller gets an empty string.
            textCoreItem = textList[ID.ToUpper()];
        } catch {
            Globals.Log("Missing Text ID: " + ID);
        }
        if (textCoreItem != null) {
            // Every "{" becomes "^c" and every "}" is removed.
            string text = textCoreItem.text.Replace("{", "^c").Replace("}", string.Empty);
            if (requireLastCharacter != string.Empty && !text.EndsWith(requireLastCharacter)) {
                text += requireLastCharacter;
            }
            return text;
        }
        return string.Empty;
    }

    public void ReplaceOnAll(string find, string replace) {
        foreach (KeyValuePair<string, TextCoreItem> entry in textList) {
            TextCoreItem item = entry.Value;
            if (item != null) {
                item.text = item.text.Replace(find, replace);
            }
        }
    }
}
