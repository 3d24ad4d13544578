using UnityEngine;

public class CardBackSetItem : MonoBehaviour {
	public int CardBackSet; // Index, as Options.cardBackSet keeps it
	public tk2dBaseSprite SpriteSelected;

	public void ButtonClick() {
		Globals.admin.optionsBehaviour.SelectedCardBackSet(this);
	}
}
