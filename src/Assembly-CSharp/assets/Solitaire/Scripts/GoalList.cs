using UnityEngine;
using System;
using System.Collections.Generic;

// Goal List Panel
public class GoalList : NorvitiaPanel
{
	// Label and spacings of list items
	public const float LIST_OFFSET = 6;
	public const float ITEM_HEIGHT = 120f;
	
	// Unity inspector object
	public tk2dUIScrollbar Scrollbar;
	public tk2dUIScrollbar ScrollbarStats;
	public Transform PrefabGoalItem;
	public Transform TransformListParent;
	public tk2dUIScrollableArea ScrollableAreaStats;
	public tk2dUIScrollableArea ScrollableArea;
	public BoxCollider ColliderScrollableArea;
	
	// stuff
	public bool hasSetup = false;
	public GameObject GoButtonLeaderBoards;
	
	public ScrollHelperBehavior ScrollHelper;
	public ScrollHelperBehavior ScrollHelperStats;
	
	public tk2dTextMesh LabelStars;
	public tk2dTextMesh TextStatsHeaders;
	public tk2dTextMesh TextStatsScores;
	
	public GameObject GoStats;
	public GameObject GoGoals;
	
	public GameObject GoButtonOnStats;
	public GameObject GoButtonOnGoals;
	
	public KxGuiAnchor anchorSpriteStar;

	public override Transform GetPanelTransform()
	{
		// Get transform parent for this panel
		return Globals.admin.transformPanelMainGoals;
	}
	
	public override NorvitiaPanel.PANEL_TYPE GetPanelType()
	{
		// Return panel type
		return NorvitiaPanel.PANEL_TYPE.MAIN;
	}
	
	public override bool HasAds()
	{
		// Return whether this panel has an ADS logo or not
		return false;
	}

	void Start()
	{
		// Setup the goal list
		Setup ();
	}
	
	/// <summary>
	/// Runs once. Start and OnShow both call it, and hasSetup keeps rows from being spawned twice.
	/// </summary>
	void Setup()
	{
		if (hasSetup)
		{
			return;
		}

		PathologicalGames.SpawnPool poolMain = PathologicalGames.PoolManager.Pools ["PoolMain"];
		float pos = 0;
		for (int i = 0; i < Globals.goalManager.ListGoals.Count; i++)
		{
			Goal goal = Globals.goalManager.ListGoals [i];
			Transform trans = poolMain.Spawn (PrefabGoalItem);
			trans.parent = TransformListParent;
			// Three-digit padding keeps names in list order up to 999 rows: index 7 gives
			// "Item-007".
			trans.name = "Item-" + i.ToString ().PadLeft (3, '0');
			// Rows stack downward by ITEM_HEIGHT: row 0 at 0, row 2 at -240.
			trans.localPosition = new Vector3 (0, pos, 0);
			GoalItem goalItem = trans.GetComponent<GoalItem> ();
			// OnShow refreshes only goals linked here and skips any goal without a GoalItem.
			goal.GoalItem = goalItem;
			goalItem.LabelGoalDescription.text = goal.Description;
			// maxChars is set to the text length before each Commit so the mesh can hold the whole
			// string; the same pattern repeats below.
			goalItem.LabelGoalDescription.maxChars = goalItem.LabelGoalDescription.text.Length;
			goalItem.LabelGoalDescription.Commit ();
			goalItem.LabelGoalReward.text = Globals.textManager.GetText ("reward", " ") + goal.StarReward.ToString ();
			goalItem.LabelGoalReward.maxChars = goalItem.LabelGoalReward.text.Length;
			goalItem.LabelGoalReward.Commit ();
			pos -= ITEM_HEIGHT;
		}
		
		OnOrientationChanged ();
		hasSetup = true;
	}

	public override void OnShow()
	{
		// Show this panel
		
		// Make sure there are no actuve swipe lists
		tk2dUIScrollableArea.ActiveSwipeList = null;
		
		// Setup if this is the first time
		Setup ();
		
		LabelStars.text = Globals.options.starsCount.ToString ();
		LabelStars.Commit ();
		
		if (anchorSpriteStar != null)
		{
			anchorSpriteStar.Setup ();
		}

		for (int i = 0; i < Globals.goalManager.ListGoals.Count; i++)
		{
			Goal goal = Globals.goalManager.ListGoals[i];
			if (goal.GoalItem != null)
			{
				goal.GoalItem.SpriteObtained.gameObject.SetActive(goal.Obtained);
				// Setup used goal.Description; each show refreshes it with GetDescription.
				goal.GoalItem.LabelGoalDescription.text = goal.GetDescription();
				goal.GoalItem.LabelGoalDescription.maxChars = goal.GoalItem.LabelGoalDescription.text.Length;
				goal.GoalItem.LabelGoalDescription.Commit();

				if (!goal.ShowProgress)
				{
					goal.GoalItem.LabelGoalProgress.text = string.Empty;
				}
				else
				{
					goal.GoalItem.LabelGoalProgress.text = Globals.textManager.GetText("progress", " ") + goal.GetGoalProgress().ToString() + " / " + goal.GoalValue.ToString();
				}
				goal.GoalItem.LabelGoalProgress.maxChars = goal.GoalItem.LabelGoalProgress.text.Length;
				goal.GoalItem.LabelGoalProgress.Commit();
			}
		}

		GoButtonLeaderBoards.SetActive (KxGameSocial.Instance.HasGameCenter ());

		GoalManager gm = Globals.goalManager;
		
		// There are 27 placeholders, {0} to {26}. Fewer arguments below makes string.Format throw
		// a FormatException, and reordering them moves values to the wrong lines. {0}, {11} and
		// {19} take empty strings and only add spacing.
		string strScore =
			"{0}" +
				"\n\n{1}" + // Fastest Game
				"\n{2}" + // Fewest Moves
				"\n{3}" + //Best Score 
				"\n{4}" + // Highest Winnings 
				"\n{5}" + // Current Streak
				"\n{6}" + // Longest Streak
				"\n{7}" + // Daily Exclusive Completed Games
				"\n{8}" + // Daily Exclusive Completed Months
				"\n{9}" + // Total Hints Taken
				"\n{10}" + // Total Undos Taken
				"\n\n{11}" +
				"\n\n{12}" + // Number Games Played
				"\n{13}" + // Number Games Won
				"\n{14}" + // Winning Percentage
				"\n{15}" + // Total Moves Across Games
				"\n{16}" + // Total Time Across Games
				"\n{17}" + // Average Number of Whole Game Moves
				"\n{18}" + // Average Time of a Whole Game
				"\n\n{19}" +
				"\n\n{20}" + // Number Games Played
				"\n{21}" + // Number Games Won
				"\n{22}" + // Winning Percentage
				"\n{23}" + // Total Moves Across Games
				"\n{24}" + // Total Time Across Games
				"\n{25}" + // Average Number of Whole Game Moves
				"\n{26}"; // Average Time of a Whole Game
		
		string str = Globals.textManager.GetText("STATS LABELS");
		TextStatsHeaders.text = str;
		TextStatsHeaders.maxChars = TextStatsHeaders.text.Length;
		TextStatsHeaders.Commit ();
		
		// Num of daily games completed
		int histCnt = 0;
		// RemoveEmptyEntries keeps a trailing or doubled ';' from being counted: "a;b;" counts 2.
		string[] history = gm.NumDailyExclusiveCompletedMonths.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
		if (history != null)
		{
			histCnt = history.Length;
		}

		// The average is truncated to whole seconds and is 0 when no games were played: 1000 s
		// over 3 games gives 333, shown as 05:33.
		int avgTimeD1 = gm.NumDeal1GamesPlayed == 0 ? 0 : (int)((float)gm.NumDeal1TotalTime / (float)gm.NumDeal1GamesPlayed);
		int avgTimeD3 = gm.NumDeal3GamesPlayed == 0 ? 0 : (int)((float)gm.NumDeal3TotalTime / (float)gm.NumDeal3GamesPlayed);
		
		// Hours come from TotalHours, so they are not capped at 24: 90061 s shows as 25:01:01.
		TimeSpan time1 = TimeSpan.FromSeconds(gm.NumDeal1TotalTime);
		TimeSpan time3 = TimeSpan.FromSeconds(gm.NumDeal3TotalTime);
		
		// Win percentages truncate, so 2 wins of 3 shows 66%. BestTime and BestMoves show "-"
		// while still at LOWEST_DEFAULT. Average moves use "#.#": 250 moves over 3 games gives
		// 83.3.
		str = string.Format(strScore,
				string.Empty,
				gm.BestTime == GoalManager.LOWEST_DEFAULT ? "-" : string.Format("{0:00}:{1:00}", gm.BestTime / 60, gm.BestTime % 60),								// Fastest Game
				gm.BestMoves == GoalManager.LOWEST_DEFAULT ? "-" : gm.BestMoves.ToString(),			 																// Fewest Moves
				gm.BestStandardScore, 																																			// Best Score
				Globals.admin.board.GetDollarString(gm.BestVegasScore),																											// Highest Winnings
				gm.NumCurrentStreak,																																			// Current Streak
				gm.NumLongestStreak,																																			// Longest Streak
				gm.NumDailyExclusiveCompletedGames,																																// Daily Exclusive Completed Games
				histCnt,																																						// Daily Exclusive Completed Months
				gm.HintsUsed,																																					// Total Hints Taken
				gm.UndosUsed,																																					// Total Undos Taken
				string.Empty,// ----- NEW LINE -----																															
				gm.NumDeal1GamesPlayed,																																			// Number Games Played
				gm.NumDeal1GamesWon,																																			// Number Games Won
				(((int)((gm.NumDeal1GamesPlayed == 0 ? 0f : (float)gm.NumDeal1GamesWon / (float)gm.NumDeal1GamesPlayed) * 100))).ToString() + "%",												// Winning Percentage
				gm.NumDeal1TotalMoves,																																			// Total Moves Across Games
				string.Format("{0}:{1:D2}:{2:D2}", (int)time1.TotalHours, time1.Minutes, time1.Seconds),																					// Total Time Across Games
				gm.NumDeal1GamesPlayed == 0 ? "0" : ((float)gm.NumDeal1TotalMoves / (float)gm.NumDeal1GamesPlayed).ToString("#.#"),												// Average Number of Whole Game Moves
				string.Format("{0:00}:{1:00}", avgTimeD1 / 60, avgTimeD1 % 60),																												// Average Time of a Whole Game
				string.Empty,// ----- NEW LINE -----
				gm.NumDeal3GamesPlayed,																																			// Number Games Played
				gm.NumDeal3GamesWon,																																			// Number Games Won
				(((int)((gm.NumDeal3GamesPlayed == 0 ? 0f : (float)gm.NumDeal3GamesWon / (float)gm.NumDeal3GamesPlayed) * 100))).ToString() + "%",												// Winning Percentage
				gm.NumDeal3TotalMoves,																																			// Total Moves Across Games
				string.Format("{0}:{1:D2}:{2:D2}", (int)time3.TotalHours, time3.Minutes, time3.Seconds),																					// Total Time Across Games
				gm.NumDeal3GamesPlayed == 0 ? "0" : ((float)gm.NumDeal3TotalMoves / (float)gm.NumDeal3GamesPlayed).ToString("#.#"),												// Average Number of Whole Game Moves
				string.Format("{0:00}:{1:00}", avgTimeD3 / 60, avgTimeD3 % 60));																											// Average Time of a Whole Game
		
		
		TextStatsScores.text = str;
		TextStatsScores.maxChars = TextStatsScores.text.Length;
		TextStatsScores.Commit ();

		// Every show ends on the stats tab.
		ButtonStats ();
	}
	
	public override void OnOrientationChanged()
	{
		// Work out the range to show the result items
		ScrollableArea.ContentLength = ITEM_HEIGHT * (Globals.goalManager.ListGoals.Count + 1) + 47;
		ScrollableArea.VisibleAreaLength = Globals.admin.tk2dCameraGame.ScreenExtents.height - LIST_OFFSET;
		// One wheel step moves about 35 units of content: 35 / 1367 is about 2.6%. The stats area
		// keeps the ContentLength it already has; it is not computed here.
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 35f / ScrollableArea.ContentLength;
		
		ScrollbarStats.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 35f / ScrollableAreaStats.ContentLength;
		
		if (anchorSpriteStar != null)
		{
			anchorSpriteStar.Setup ();
		}
	}

	void OnScroll()
	{
		// When the scroll changes, show the scrollbar
		ScrollHelper.FadeInScrollbar(1.5f);
	}
	
	public void ButtonLeaderboards()
	{
	}
	
	public void ButtonGoals()
	{
		// The two tabs and their buttons are shown one set at a time.
		tk2dUIScrollableArea.ActiveSwipeList = null;
		GoStats.SetActive (false);
		GoGoals.SetActive (true);
		GoButtonOnStats.SetActive (false);
		GoButtonOnGoals.SetActive (true);
	}
	
	public void ButtonStats()
	{
		tk2dUIScrollableArea.ActiveSwipeList = null;
		GoStats.SetActive (true);
		GoGoals.SetActive (false);
		GoButtonOnStats.SetActive (true);
		GoButtonOnGoals.SetActive (false);
	}
	
	public void ButtonResetStats()
	{
		// The reset itself happens in MessageBoxResetStatsReply once the player answers.
		Globals.admin.messageBoxBehaviour.Show (MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, Globals.textManager.GetText ("RESET STATS MESSAGE"), Globals.textManager.GetText ("Yes"), Globals.textManager.GetText ("No"), string.Empty, MessageBoxResetStatsReply, false);
	}
	
	public void MessageBoxResetStatsReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		// Only a confirm resets. Stats are reset, saved, then redrawn, so the panel shows the
		// cleared values.
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			Globals.goalManager.ResetStats();
			Globals.saveManager.Save (true);
			OnShow ();
		}
	}
}
