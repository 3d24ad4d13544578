/*
 * Describes one place a card may move to during hint generation.
 */
using UnityEngine;

public class HintTarget
{
	public HintSystem.HINT_TARGET_TYPE hintTargetType;
	public Card cardTarget;
	public int indexTarget;

	public HintTarget()
	{
		this.indexTarget = -1;
	}
}
