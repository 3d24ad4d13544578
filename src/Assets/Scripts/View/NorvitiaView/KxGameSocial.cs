using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

#if UNITY_IPHONE
using UnityEngine.SocialPlatforms.GameCenter;
#endif

#if UNITY_ANALYTICS
using UnityEngine.Analytics;
#endif

public class KxGameSocial
{
	public const string GROUP_ID = "grp.sole.";
	public const string LEADERBOARDS_ID = "grp.sole.stars";
	
	bool signedIn = false;
	int lastSubmittedScore = 0;
	
	static KxGameSocial s_Instance = null;

	public static KxGameSocial Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new KxGameSocial();
			}
			return s_Instance;
		}
	}
	
	public bool HasGameCenter()
	{
		return false;
	}
	
	public void Setup()
	{
		if (HasGameCenter() && Globals.options.useGameSocial && !signedIn)
		{
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}
	
	void ProcessAuthentication (bool success) {
		if (success) {
			signedIn = true;
			Debug.Log ("KxGameSocial: Authenticated");
		}
		else
			Debug.Log ("KxGameSocial: Failed to authenticate");
	}

	public void ReportAchievement(Goal theGoal, int percentComplete)
	{
		if (!theGoal.Obtained)
		{
			Globals.admin.AnalyticsLogEvent("Got Achievement", theGoal.ID);
		}
	}
	
	public void ReportScore()
	{
		// If score hasn't changed, no reason to submit.
		int checkScore = Globals.options.starsCount;
		if (checkScore == lastSubmittedScore)
		{
			return;
		}
		
		lastSubmittedScore = checkScore;
	}
	
	public void ShowLeaderboardUI()
	{
		if (!signedIn) {
			Globals.options.useGameSocial = true;
            Setup ();
            
			return;    
		}
	}
	
	public bool HasBelowMountainLion ()
	{
		string version = SystemInfo.operatingSystem;
		return (version.Contains ("Mac OS X 10.4") || 
		        version.Contains ("Mac OS X 10.5") ||
		        version.Contains ("Mac OS X 10.6") ||
		        version.Contains ("Mac OS X 10.7"));
	}
}
