/*
 * Shows a localized string on a tk2d text mesh: Awake adds the component to
 * Globals.listLocalizeText, and Start and any later SetLocalizedText call fill the mesh from
 * TextManager by TextID.
 */
using UnityEngine;


public class TextBehavior : MonoBehaviour {
    public string TextID;

    private tk2dTextMesh textMesh;

    private void Awake() {
        Globals.listLocalizeText.Add(this);
        textMesh = GetComponent<tk2dTextMesh>();
    }

    private void Start() {
        SetLocalizedText();
    }

    public void SetLocalizedText() {
        string text = Globals.textManager.GetText(TextID);
        if (textMesh != null) {
            textMesh.text = text;
            textMesh.maxChars = textMesh.text.Length;
            textMesh.Commit();
        }
    }
}
