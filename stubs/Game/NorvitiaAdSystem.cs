// Stand-in for the ad networks (IronSource, AdMob, Heyzap as OnlineOptions.interstitialsetup names them) behind NorvitiaAdSystem:
// no network is asked; the banner panel shows the house banner (NorvitiaAdBanner) when it is ready, the interstitial panel stands for a network's
// interstitial. No ads for Platinum players (Options.kulKar) or the A/B group without ads (Options.groupShowAds 0).
using UnityEngine;

public class NorvitiaAdSystem
{
	public static NorvitiaAdSystem Instance = new NorvitiaAdSystem();
	bool interstitialLoaded = false;

	// the banner panel goes away once the house banner is no longer ready (it was clicked)
	static NorvitiaAdSystem() { EngineLoop.Frame += () => { if (Globals.admin != null && Globals.admin.norvitiaAdBanner != null && !Globals.admin.norvitiaAdBanner.IsReady) Instance.HideBannerAd(); }; }

	public void Setup()
	{
		Debug.Log("Ads: setup " + OnlineOptions.interstitialsetup);
	}

	public bool AbTestNotShowAds()
	{
		return Globals.options != null && Globals.options.groupShowAds == 0;
	}

	bool NoAds()
	{
		return Globals.admin == null || Globals.options == null || Globals.options.kulKar || AbTestNotShowAds();
	}

	public void PreloadInterstitial()
	{
		interstitialLoaded = !NoAds();
	}

	// Shows a preloaded interstitial; true when one was shown
	public bool ShowInterstitial()
	{
		if (NoAds() || !interstitialLoaded || Globals.admin.norvitiaAdInterstitial == null)
		{
			return false;
		}
		interstitialLoaded = false;
		Globals.admin.norvitiaAdInterstitial.Show();
		return true;
	}

	public void ShowBannerAd(bool atBottom, bool refresh)
	{
		if (!NoAds() && Globals.admin.norvitiaAdBanner != null && Globals.admin.norvitiaAdBanner.IsReady && Globals.admin.transformPanelNorvitiaAdBanner != null)
		{
			Globals.admin.transformPanelNorvitiaAdBanner.gameObject.SetActive(true);
		}
	}

	public void HideBannerAd()
	{
		if (Globals.admin != null && Globals.admin.transformPanelNorvitiaAdBanner != null)
		{
			Globals.admin.transformPanelNorvitiaAdBanner.gameObject.SetActive(false);
		}
	}
}
