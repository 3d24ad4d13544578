/*
 * Defines one achievement goal: its fixed target values, an obtained flag saved under its ID, and
 * how its progress is read from the shared counters on Globals.goalManager. A manager compares
 * GetGoalProgress against GoalValue and then calls ObtainedGoal, which shows the completion popup
 * and reports the achievement.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Goal
{
	public enum GOAL_PROGRESS { NONE, SPECIAL, NUM_COMPLETED_GAMES, NUM_COMPLETED_DAILY_GAMES, NUM_COMPLETED_DRAW1_GAMES, NUM_COMPLETED_DRAW3_GAMES };

	public string ID = string.Empty;
	public string TextID = string.Empty;
	public string GameservicesID = string.Empty;
	public string Description = string.Empty;
	public bool Obtained = false;
	public int StarReward = 0;
	public bool ShowProgress = false;
	public int GoalValue;
	public int GoalValue2;
	public GOAL_PROGRESS GoalProgress;
	public GoalItem GoalItem = null;

	/// <summary>
	/// Not saved, so an already obtained goal is re-reported to KxGameSocial at most once per Goal
	/// instance, for example once after a load.
	/// </summary>
	bool TempReported = false;

	public Goal(string theID, string theTextID, string theGameservicesID, int theStarReward, bool theShowProgress, int theGoalValue, int theGoalValue2, GOAL_PROGRESS theGoalProgress)
	{
		ID = theID;
		TextID = theTextID;
		GameservicesID = theGameservicesID;
		StarReward = theStarReward;
		ShowProgress = theShowProgress;
		GoalValue = theGoalValue;
		GoalValue2 = theGoalValue2;
		GoalProgress = theGoalProgress;
	}

	/// <summary>
	/// Outside the main scene, or with no admin, an unobtained goal is left untouched, so a later
	/// CheckGoals call can still complete it.
	/// </summary>
	public void ObtainedGoal()
	{
		if (Obtained)
		{
			if (!TempReported)
			{
				KxGameSocial.Instance.ReportAchievement(this, 100);
				TempReported = true;
			}
		}
		else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Globals.SCENE_MAIN && Globals.admin != null)
		{
			Globals.admin.popupMessageBehaviour.Show(Globals.textManager.GetText("goal completed") + " " + GetDescription(), "star-list-on", false, this);
			KxGameSocial.Instance.ReportAchievement(this, 100);
			Obtained = true;
		}
	}

	public int GetGoalProgress()
	{
		// Stays -1 for NONE and SPECIAL, so those never reach a GoalValue of 1 or more. For
		// NUM_COMPLETED_GAMES, 7 Draw1 wins plus 4 Draw3 wins give 11.
		int count = -1;

		switch (GoalProgress)
		{
			case GOAL_PROGRESS.NUM_COMPLETED_DAILY_GAMES:
				count = Globals.goalManager.NumDailyExclusiveCompletedGames;
				break;

			case GOAL_PROGRESS.NUM_COMPLETED_DRAW1_GAMES:
				count = Globals.goalManager.NumDeal1GamesWon;
				break;

			case GOAL_PROGRESS.NUM_COMPLETED_DRAW3_GAMES:
				count = Globals.goalManager.NumDeal3GamesWon;
				break;

			case GOAL_PROGRESS.NUM_COMPLETED_GAMES:
				count = Globals.goalManager.NumDeal1GamesWon + Globals.goalManager.NumDeal3GamesWon;
				break;
		}

		return count;
	}

	public string GetDescription()
	{
		// '#' becomes GoalValue and '%' becomes GoalValue2, so for a goal with GoalValue 50 the
		// text shows 50.
		return Globals.textManager.GetText("goal description " + TextID).Replace("#", GoalValue.ToString()).Replace("%", GoalValue2.ToString());
	}

	public void Save()
	{
		// The key depends only on ID, so two goals sharing an ID would overwrite each other's
		// flag.
		NorvitiaSave.SetBool("s.g." + ID, Obtained);
	}

	public void Load(NorvitiaSave.SaveType saveType)
	{
		Obtained = NorvitiaSave.GetBool("s.g." + ID, false, saveType, NorvitiaSave.OverwriteWith.Highest);
	}
}
