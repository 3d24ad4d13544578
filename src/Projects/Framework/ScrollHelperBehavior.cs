/*
 * Shows the scrollbar sprites in white and, once the given seconds pass without another call,
 * fades them to invisible over half a second.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ScrollHelperBehavior : MonoBehaviour
{
	public const float FADE_OUT_TIME = 0.5f;

	public tk2dBaseSprite[] SpritesScrollbar = new tk2dBaseSprite[0];

	List<Tween> listFadeOutTweens = new List<Tween>();

	// Shows the scrollbar, it fades out when seconds pass with no new call
	public void FadeInScrollbar(float seconds)
	{
		// Stopping the pending fade and its running tweens keeps them from dimming bars just
		// shown.
		CancelInvoke("FadeOutScrollbar");
		for (int i = 0; i < listFadeOutTweens.Count; i++)
		{
			listFadeOutTweens[i].Kill();
		}
		listFadeOutTweens.Clear();

		for (int i = 0; i < SpritesScrollbar.Length; i++)
		{
			SpritesScrollbar[i].color = Color.white;
		}
		Invoke("FadeOutScrollbar", seconds);
	}

	void FadeOutScrollbar()
	{
		for (int i = 0; i < SpritesScrollbar.Length; i++)
		{
			listFadeOutTweens.Add(SpritesScrollbar[i].DOColor(Globals.COLOR_INVISIBLE, FADE_OUT_TIME));
		}
	}
}
