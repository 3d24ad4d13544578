// Stand-in for an ad network's full-screen interstitial: the interstitial panel (Admin.transformPanelNorvitiaAdInterstitial) holds it;
// it shows until its close button (ButtonClose) is tapped, then the next one is preloaded.
using UnityEngine;

public class NorvitiaAdInterstitial : MonoBehaviour
{
	public void Show()
	{
		Debug.Log("Ads: interstitial shown");
		Globals.admin.transformPanelNorvitiaAdInterstitial.gameObject.SetActive(true);
	}

	public void ButtonClose()
	{
		Globals.admin.transformPanelNorvitiaAdInterstitial.gameObject.SetActive(false);
		NorvitiaAdSystem.Instance.PreloadInterstitial();
	}
}
