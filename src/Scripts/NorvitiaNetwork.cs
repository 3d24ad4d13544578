using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Talks to Norvitia's servers: the online options feed, the house banner feed and the rate prompt.
/// </summary>
public class NorvitiaNetwork : MonoBehaviour
{
	public const string FEED_OPTIONS = Globals.GAMEID + "_options.txt";	// Online options text under OnlineOptions.feedurl
	public const string FEED_BANNER = Globals.GAMEID + "_banner.txt";	// House banner text under OnlineOptions.feedurl
	public const int RATE_MAX_ASKS = 3;										// "No" this many times and it is not asked again

	private static NorvitiaNetwork instance;
	/// <summary>
	/// Zero turns off the banner feed fetch; the options feed is fetched regardless.
	/// </summary>
	private int adCheckUsage = 1;

	public static NorvitiaNetwork Instance
	{
		get
		{
			// The first access creates the object, and it survives scene loads.
			if (instance == null)
			{
				GameObject go = new GameObject("NorvitiaNetwork");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<NorvitiaNetwork>();
			}
			return instance;
		}
	}

	public void SetAdCheckUsage(int usage)
	{
		adCheckUsage = usage;
	}

	// At start and on resume: fetch the online options and the house banner
	public void CheckFeed()
	{
		// With no feed or no network, neither feed is asked for.
		if (!Globals.HasNorvitiaFeed() || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		StartCoroutine(Fetch(FEED_OPTIONS, OnlineOptions.ProcessText));
		// The banner feed is skipped for Platinum players (kulKar) and when no banner exists to
		// take it.
		if (adCheckUsage != 0 && !Globals.options.kulKar && Globals.admin != null && Globals.admin.norvitiaAdBanner != null)
		{
			StartCoroutine(Fetch(FEED_BANNER, Globals.admin.norvitiaAdBanner.ProcessTextFile));
		}
	}

	IEnumerator Fetch(string file, Action<string> process)
	{
		WWW www = new WWW(Globals.GetHttpsUrl(OnlineOptions.feedurl + file));
		yield return www;
		// On an error, process is never called, and the failed fetch is dropped without a retry.
		if (string.IsNullOrEmpty(www.error))
		{
			process(www.text);
		}
	}

	// After a won game: ask for a rating every showrating won games until rated or refused RATE_MAX_ASKS times
	public void AskRate(bool finished)
	{
		Options o = Globals.options;
		// showrating of 0 or less turns asking off and also avoids a modulo by zero; with
		// showrating 5, Deal1 plus Deal3 wins of 5, 10, 15 ask.
		if (!finished || !Globals.IsRateBuild() || OnlineOptions.showrating <= 0 || !o.rateShow || o.didRate
			|| (Globals.goalManager.NumDeal1GamesWon + Globals.goalManager.NumDeal3GamesWon) % OnlineOptions.showrating != 0)
		{
			return;
		}
		o.hasAskedRate = true;
		// Counted when shown, so the reply compares a count that includes this ask.
		o.rateAskCount++;
		Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, Globals.textManager.GetText("RATE MESSAGE"),
			Globals.textManager.GetText("Yes"), Globals.textManager.GetText("No"), string.Empty, MessageBoxRateReply, false);
	}

	void MessageBoxRateReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		Options o = Globals.options;
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			o.didRate = true;
			o.rateShow = false;
			Application.OpenURL(GetStoreUrl());
		}
		else if (o.rateAskCount >= RATE_MAX_ASKS)
		{
			// Any answer other than Yes counts as a refusal; after the third (RATE_MAX_ASKS), it
			// never asks again.
			o.rateShow = false;
		}
		// Saves after every reply, so the count and flags outlast the session.
		Globals.saveManager.Save(false);
	}

	static string GetStoreUrl()
	{
		switch (NorvitiaPlatform.platformType)
		{
		case NorvitiaPlatform.PlatformType.GooglePlay:		return "market://details?id=" + Globals.ANDROIDID;
		case NorvitiaPlatform.PlatformType.Amazon:			return "amzn://apps/android?p=" + Globals.ANDROIDID;
		case NorvitiaPlatform.PlatformType.MacAppStore:		return "macappstore://itunes.apple.com/app/" + Globals.MACID;
		case NorvitiaPlatform.PlatformType.WindowsUniversal:	return "ms-windows-store://pdp/?PFN=" + Globals.GetBundleIdentifier();
		// Every platform not listed gets the Apple App Store link built from IOSID.
		default:											return "itms-apps://itunes.apple.com/app/" + Globals.IOSID;
		}
	}
}
