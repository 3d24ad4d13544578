/*
 * Holds one candidate hint move: its kind, source and target, score, visibility flag, random sort
 * key and the source card's saved position.
 */
using UnityEngine;

public class HintItem
{
	public HintSystem.HINT_TYPE hintType;
	public HintSystem.HINT_TARGET_TYPE hintTargetType;
	public Card cardSource;
	public Card cardTarget;
	public int hintScore;
	public bool showHint;
	public int index;
	public int randomNumber;
	public Vector3 oldCurrentPosition;

	public HintItem()
	{
		this.index = -1;
		this.randomNumber = -1;
		this.oldCurrentPosition = Vector3.zero;
	}
}
