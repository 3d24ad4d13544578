/*
 * Holds the player's lifetime solitaire statistics and the fixed list of goals built on them, and
 * persists both through NorvitiaSave. SetCompletedGame is the entry point after a win: it bumps
 * win, play and streak counters, updates best records and scores, handles daily completions and
 * the reminder notification, and finally runs CheckGoals. CheckGoals turns counters into goal
 * completions through Goal.GetGoalProgress. Goals read the counters back through
 * Globals.goalManager, so that global must point at this instance. Save and Load walk every stat
 * key and then each goal in ListGoals.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GoalManager
{
	/// <summary>
	/// Sentinel meaning no best time or move count is recorded yet. Load and ResetStats set it, and
	/// SetCompletedGame replaces it on the first win.
	/// </summary>
	public const int LOWEST_DEFAULT = 10000;

	public Goal GoalDailyMonth;
	public Goal GoalDailyExclusive;

	public Goal GoalDraw1;
	public Goal GoalDraw3;

	public Goal GoalGames1;
	public Goal GoalGames2;
	public Goal GoalGames3;
	public Goal GoalGames4;
	public Goal GoalGames5;
	public Goal GoalGames6;
	public Goal GoalGames7;
	public Goal GoalGames8;

	/// <summary>
	/// The constructor's insertion order is the order in which goals are saved, loaded and checked,
	/// so completion popups appear in that order.
	/// </summary>
	public List<Goal> ListGoals = new List<Goal>();

	public int NumDeal1GamesPlayed = 0;
	public int NumDeal1GamesWon = 0;
	public int NumDeal1TotalMoves = 0;
	public int NumDeal1TotalTime = 0;

	public int NumDeal3GamesPlayed = 0;
	public int NumDeal3GamesWon = 0;
	public int NumDeal3TotalMoves = 0;
	public int NumDeal3TotalTime = 0;

	public int BestTime = -1;
	public int BestMoves = -1;
	/// <summary>
	/// Must match the default used in Load and ResetStats.
	/// </summary>
	public int BestVegasScore = -52;
	public int BestStandardScore = 0;

	public int NumCurrentStreak = 0;
	public int NumLongestStreak = 0;
	public bool PreviousStreakWin = false;

	public int NumDailyExclusiveCompletedGames = 0;
	/// <summary>
	/// A string, merged on load by Globals.MergeUniqueStringItems rather than by a highest or
	/// lowest rule.
	/// </summary>
	public string NumDailyExclusiveCompletedMonths = string.Empty;

	public int HintsUsed = 0;
	public int UndosUsed = 0;

	static Func<string, string, string> ht;

	public GoalManager()
	{
		GoalDraw1 = new Goal("draw1", "draw1", "xxx", 1, false, 1, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_DRAW1_GAMES);
		ListGoals.Add(GoalDraw1);

		GoalDraw3 = new Goal("draw3", "draw3", "xxx", 1, false, 1, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_DRAW3_GAMES);
		ListGoals.Add(GoalDraw3);

		GoalDailyExclusive = new Goal("dailyexclusive", "dailyexclusive", "xxx", 1, false, 1, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_DAILY_GAMES);
		ListGoals.Add(GoalDailyExclusive);

		// SPECIAL keeps this goal out of CheckGoals. It is completed only from SetCompletedGame,
		// when ProcessDailySaves returns true.
		GoalDailyMonth = new Goal("dailymonth", "dailymonth", "xxx", 10, false, 1, -1, Goal.GOAL_PROGRESS.SPECIAL);
		ListGoals.Add(GoalDailyMonth);

		// The games goals share TextID "games" and differ only in GoalValue, so one text with '#'
		// serves all eight. Their IDs must stay distinct because the IDs key the saved flags.
		GoalGames1 = new Goal("games1", "games", "xxx", 2, true, 10, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames1);
		GoalGames2 = new Goal("games2", "games", "xxx", 3, true, 50, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames2);
		GoalGames3 = new Goal("games3", "games", "xxx", 4, true, 100, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames3);
		GoalGames4 = new Goal("games4", "games", "xxx", 5, true, 500, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames4);
		GoalGames5 = new Goal("games5", "games", "xxx", 10, true, 1000, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames5);
		GoalGames6 = new Goal("games6", "games", "xxx", 20, true, 2000, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames6);
		GoalGames7 = new Goal("games7", "games", "xxx", 30, true, 3000, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames7);
		GoalGames8 = new Goal("games8", "games", "xxx", 50, true, 5000, -1, Goal.GOAL_PROGRESS.NUM_COMPLETED_GAMES);
		ListGoals.Add(GoalGames8);
	}

	public void Save()
	{
		// Stats
		NorvitiaSave.SetInt("s.stats.NumDeal1GamesPlayed", NumDeal1GamesPlayed);
		NorvitiaSave.SetInt("s.stats.NumDeal1GamesWon", NumDeal1GamesWon);
		NorvitiaSave.SetInt("s.stats.NumDeal1TotalMoves", NumDeal1TotalMoves);
		NorvitiaSave.SetInt("s.stats.NumDeal1TotalTime", NumDeal1TotalTime);

		NorvitiaSave.SetInt("s.stats.NumDeal3GamesPlayed", NumDeal3GamesPlayed);
		NorvitiaSave.SetInt("s.stats.NumDeal3GamesWon", NumDeal3GamesWon);
		NorvitiaSave.SetInt("s.stats.NumDeal3TotalMoves", NumDeal3TotalMoves);
		NorvitiaSave.SetInt("s.stats.NumDeal3TotalTime", NumDeal3TotalTime);

		NorvitiaSave.SetInt("s.stats.BestTime", BestTime);
		NorvitiaSave.SetInt("s.stats.BestMoves", BestMoves);
		NorvitiaSave.SetInt("s.stats.BestVegasScore", BestVegasScore);
		NorvitiaSave.SetInt("s.stats.BestStandardScore", BestStandardScore);

		NorvitiaSave.SetInt("s.stats.NumCurrentStreak", NumCurrentStreak);
		NorvitiaSave.SetInt("s.stats.NumLongestStreak", NumLongestStreak);
		NorvitiaSave.SetBool("s.stats.PreviousStreakWin", PreviousStreakWin);

		NorvitiaSave.SetInt("s.stats.NumDailyExclusiveCompletedGames", NumDailyExclusiveCompletedGames);
		NorvitiaSave.SetString("s.stats.NumDailyExclusiveCompletedMonths", NumDailyExclusiveCompletedMonths);

		NorvitiaSave.SetInt("s.stats.HintsUsed", HintsUsed);
		NorvitiaSave.SetInt("s.stats.UndosUsed", UndosUsed);

		for (int i = 0; i < ListGoals.Count; i++)
		{
			ListGoals[i].Save();
		}
	}

	public void Load(NorvitiaSave.SaveType saveType)
	{
		// Each counter is read with OverwriteWith.Highest and a default of 0.
		NumDeal1GamesPlayed = NorvitiaSave.GetInt("s.stats.NumDeal1GamesPlayed", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal1GamesWon = NorvitiaSave.GetInt("s.stats.NumDeal1GamesWon", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal1TotalMoves = NorvitiaSave.GetInt("s.stats.NumDeal1TotalMoves", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal1TotalTime = NorvitiaSave.GetInt("s.stats.NumDeal1TotalTime", 0, saveType, NorvitiaSave.OverwriteWith.Highest);

		NumDeal3GamesPlayed = NorvitiaSave.GetInt("s.stats.NumDeal3GamesPlayed", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal3GamesWon = NorvitiaSave.GetInt("s.stats.NumDeal3GamesWon", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal3TotalMoves = NorvitiaSave.GetInt("s.stats.NumDeal3TotalMoves", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDeal3TotalTime = NorvitiaSave.GetInt("s.stats.NumDeal3TotalTime", 0, saveType, NorvitiaSave.OverwriteWith.Highest);

		// Lowest is passed here because a smaller time or move count is the better record. The
		// LOWEST_DEFAULT fallback marks an empty record.
		BestTime = NorvitiaSave.GetInt("s.stats.BestTime", LOWEST_DEFAULT, saveType, NorvitiaSave.OverwriteWith.Lowest);
		BestMoves = NorvitiaSave.GetInt("s.stats.BestMoves", LOWEST_DEFAULT, saveType, NorvitiaSave.OverwriteWith.Lowest);
		BestVegasScore = NorvitiaSave.GetInt("s.stats.BestVegasScore", -52, saveType, NorvitiaSave.OverwriteWith.Highest);
		BestStandardScore = NorvitiaSave.GetInt("s.stats.BestStandardScore", 0, saveType, NorvitiaSave.OverwriteWith.Highest);

		NumCurrentStreak = NorvitiaSave.GetInt("s.stats.NumCurrentStreak", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumLongestStreak = NorvitiaSave.GetInt("s.stats.NumLongestStreak", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		PreviousStreakWin = NorvitiaSave.GetBool("s.stats.PreviousStreakWin", false, saveType, NorvitiaSave.OverwriteWith.Highest);

		NumDailyExclusiveCompletedGames = NorvitiaSave.GetInt("s.stats.NumDailyExclusiveCompletedGames", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		NumDailyExclusiveCompletedMonths = NorvitiaSave.GetString("s.stats.NumDailyExclusiveCompletedMonths", string.Empty, saveType, Globals.MergeUniqueStringItems);

		HintsUsed = NorvitiaSave.GetInt("s.stats.HintsUsed", 0, saveType, NorvitiaSave.OverwriteWith.Highest);
		UndosUsed = NorvitiaSave.GetInt("s.stats.UndosUsed", 0, saveType, NorvitiaSave.OverwriteWith.Highest);

		// Goal flags load after the stats, each under its own ID key with the same saveType.
		for (int i = 0; i < ListGoals.Count; i++)
		{
			ListGoals[i].Load(saveType);
		}
	}

	/// <summary>
	/// Clears only the statistics. Goal Obtained flags and Globals.options values such as
	/// dailyCompletions keep their values.
	/// </summary>
	public void ResetStats()
	{
		NumDeal1GamesPlayed = 0;
		NumDeal1GamesWon = 0;
		NumDeal1TotalMoves = 0;
		NumDeal1TotalTime = 0;

		NumDeal3GamesPlayed = 0;
		NumDeal3GamesWon = 0;
		NumDeal3TotalMoves = 0;
		NumDeal3TotalTime = 0;

		BestTime = LOWEST_DEFAULT;
		BestMoves = LOWEST_DEFAULT;
		BestVegasScore = -52;
		BestStandardScore = 0;

		NumCurrentStreak = 0;
		NumLongestStreak = 0;
		PreviousStreakWin = false;

		NumDailyExclusiveCompletedGames = 0;
		NumDailyExclusiveCompletedMonths = string.Empty;

		HintsUsed = 0;
		UndosUsed = 0;
	}

	public bool CheckGoals()
	{
		// True only when some goal reaches its value while not yet Obtained. It is set even if
		// ObtainedGoal then declines to mark the goal because the main scene is not active.
		bool newGoalObtained = false;
		for (int i = 0; i < ListGoals.Count; i++)
		{
			Goal g = ListGoals[i];
			if (CheckReachedGoal(g))
			{
				if (!g.Obtained)
				{
					newGoalObtained = true;
				}

				// Also called for goals obtained earlier, which lets ObtainedGoal re-report them
				// once per instance.
				g.ObtainedGoal();
			}
		}

		return newGoalObtained;
	}

	private bool CheckReachedGoal(Goal g)
	{
		if (g.GoalProgress == Goal.GOAL_PROGRESS.SPECIAL)
		{
			return false;
		}

		// For example, GoalGames2 needs 50, and 30 Draw1 wins plus 20 Draw3 wins reach it.
		return g.GetGoalProgress() >= g.GoalValue;
	}

	public void SetCompletedGame(int completedTime, int totalMoves, bool wasDeal3, int totalScore, bool wasDaily)
	{
		// Each call counts one win and one play, both of the same deal type.
		if (wasDeal3) { NumDeal3GamesWon = NumDeal3GamesWon + 1; } else { NumDeal1GamesWon = NumDeal1GamesWon + 1; }
		if (wasDeal3) { NumDeal3GamesPlayed = NumDeal3GamesPlayed + 1; } else { NumDeal1GamesPlayed = NumDeal1GamesPlayed + 1; }

		// The LOWEST_DEFAULT check fills an empty record. After that, only strictly smaller values
		// replace it.
		if (BestTime == LOWEST_DEFAULT || BestTime > completedTime)
		{
			BestTime = completedTime;
		}
		if (BestMoves == LOWEST_DEFAULT || BestMoves > totalMoves)
		{
			BestMoves = totalMoves;
		}

		// Which best score updates depends on the board's current scoring mode. A mode that is
		// neither standard nor Vegas updates neither.
		if (Globals.admin.board.currentScoring == Globals.SCORING_STANDARD && BestStandardScore < totalScore)
		{
			BestStandardScore = totalScore;
		}
		if (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS && BestVegasScore < totalScore)
		{
			BestVegasScore = totalScore;
		}

		// In cumulative Vegas, the round score is also added to the running total in options.
		if (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS && Globals.options.vegasCumulative)
		{
			Globals.options.vegasScore = Globals.options.vegasScore + totalScore;
		}

		// A previous win with a streak of 3 makes 4; otherwise the streak restarts at 1.
		// PreviousStreakWin is set true afterwards, and in this class only Load and ResetStats can
		// set it false.
		if (PreviousStreakWin)
		{
			NumCurrentStreak = NumCurrentStreak + 1;
		}
		else
		{
			NumCurrentStreak = 1;
		}

		if (NumCurrentStreak > NumLongestStreak)
		{
			NumLongestStreak = NumCurrentStreak;
		}
		PreviousStreakWin = true;

		if (wasDaily)
		{
			// Save the completion
			if (Globals.admin.board.dailyDate != -1)
			{
				// Appends the date as an 8-digit zero-padded number followed by ';', so 123
				// becomes "00000123;". A dailyDate of -1 records nothing.
				Globals.options.dailyCompletions = Globals.options.dailyCompletions + string.Format("{0:D8};", Globals.admin.board.dailyDate);
			}

			NumDailyExclusiveCompletedGames = NumDailyExclusiveCompletedGames + 1;
			// The monthly goal bypasses CheckGoals and is completed here when the daily screen's
			// ProcessDailySaves returns true.
			if ((GoalDailyMonth != null) && Globals.admin.dailyScreenBehaviour.ProcessDailySaves())
			{
				GoalDailyMonth.ObtainedGoal();
			}

			DateTime now = DateTime.Now;
			// Hours 23 through 9 map to 11:00 of the same day. Hour 22 itself passes because the
			// test is > 22.
			if (now.Hour < 10 || now.Hour > 22) // Ignore hours outside of 10 - 22
			{
				now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 0, 0, DateTime.Now.Kind);
			}
			// The delay is measured from the real current time. Finishing at 15:30 gives 48 hours;
			// at 23:00 it gives 11:00 + 48 h - 23:00 = 36 hours; at 08:00 it gives 51 hours.
			TimeSpan nextNotificationTime = now.AddHours(48).Subtract(DateTime.Now); // We add 48 hours since we don't want the notification to appear too early after completing a game.
			// Any earlier daily reminder is cancelled first, so at most the newest schedule stays
			// active, even when notifications are now switched off.
			if (Globals.options.androidDailyNotificationId != -1)
			{
				Prime31.EtceteraAndroid.cancelNotification(Globals.options.androidDailyNotificationId);
			}
			if (Globals.options.notifications)
			{
				string notificationText = Globals.textManager.GetText("notification daily");
				// The delay is passed in whole seconds, with the fraction dropped by the long
				// cast.
				Prime31.AndroidNotificationConfiguration config = new Prime31.AndroidNotificationConfiguration((long) nextNotificationTime.TotalSeconds, Globals.GAMENAME, notificationText, notificationText);
				config.extraData = "notification daily";
				config.sound = false;
				config.vibrate = false;
				config.smallIcon = "notification_small_icon";
				config.largeIcon = "notification_large_icon";
				config.requestCode = -1;
				// The returned id is stored so that the next daily completion can cancel this
				// notification.
				Globals.options.androidDailyNotificationId = Prime31.EtceteraAndroid.scheduleNotification(config);
			}
		}

		// Runs last so the goals see the counters just updated. Its result is not used here.
		CheckGoals();
	}
}
