/*
 * One card-front choice in the options. It shows its thumbnail and hands itself to the options on
 * click. For example, set 2 uses "thumb-cardfront-2" and the file "cardfronts/cardfront-2.png".
 */
using UnityEngine;

public class CardFrontSetItem : MonoBehaviour {
	public const string FOLDER = "cardfronts/";

	public int CardFrontSet; // Index, as Options.cardFrontSet keeps it
	public tk2dBaseSprite SpritePreview;
	public tk2dBaseSprite SpriteSelected;

	public void Init() {
		SpritePreview.SetSprite("thumb-cardfront-" + CardFrontSet);
	}

	// Path under the asset address
	public string GetFilePath() {
		return FOLDER + "cardfront-" + CardFrontSet + ".png";
	}

	public void ButtonClick() {
		Globals.admin.optionsBehaviour.SelectedCardFrontSet(this);
	}
}
