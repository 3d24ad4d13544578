/*
 * Holds the sliced background sprite of a single options row.
 */
using UnityEngine;

public class OptionsItem : MonoBehaviour {
	public tk2dSlicedSprite SpriteBackground;
}
