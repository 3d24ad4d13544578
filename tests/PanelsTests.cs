using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 5, 14, 15, 18 and 19: the daily challenge, goals and statistics, options, help and tips, the game menu bar; typed at the player.
public class PanelsTests {
	static Game Open(params string[] options) {
		Game game = new Game(null, options);
		game.Run("tap PanelTipsBox/ButtonClose");
		return game;
	}

	// What the screen shows for that object (path or its end): "text" or [sprite] and its alpha; null when it is not shown.
	static string Shows(Game game, string path) {
		string line = game.Screen().Split('\n').FirstOrDefault(l => l.Contains("  " + path + "  ") || l.Contains("/" + path + "  "));
		return line == null ? null : line.Substring(line.IndexOf(path + "  ") + path.Length + 2).TrimEnd('\r');
	}

	static string Text(string id) { return Globals.textManager.GetText(id); }

	static string Quoted(string s) { return "\"" + s + "\""; }

	// The calendar cell of a day (English weeks start on Sunday, the others on Monday).
	static string Cell(DateTime day, bool monday = false) {
		int first = ((int)new DateTime(day.Year, day.Month, 1).DayOfWeek + (monday ? 6 : 0)) % 7;
		return "Day-" + (first + day.Day - 1).ToString("00");
	}

	static string Date(DateTime day) { return Globals.GetDateAsInt(day).ToString("D8") + ";"; }

	static string AllDays(DateTime month) {
		return string.Concat(Enumerable.Range(0, DateTime.DaysInMonth(month.Year, month.Month)).Select(i => Date(month.AddDays(i))));
	}

	static DateTime ThisMonth { get { return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); } }

	// ---- Job 5: daily challenge ----

	[Fact]
	public void DailyCalendarPlaysTheChosenDayAndStarsItsWin() {
		using (Game game = Open()) {
			DateTime today = DateTime.Today, first = ThisMonth.AddMonths(-2);
			game.Run("tap ButtonPlay", "tap ButtonDaily");
			Assert.Equal(Quoted(Text("MONTH " + today.Month.ToString("D2")) + " " + today.Day), Shows(game, "PanelMainDaily/TextCurrentMonth"));
			Assert.Equal("[day]", Shows(game, Cell(today) + "/SpriteBackground"));
			Assert.Equal("[arrow-right] alpha 0.2", Shows(game, "ButtonNextMonth"));
			if (today.Day > 1) Assert.Equal("[day] alpha 0.5", Shows(game, Cell(today.AddDays(-1)) + "/SpriteBackground"));
			if (today.AddDays(1).Month == today.Month) {
				Assert.Null(Shows(game, Cell(today.AddDays(1)) + "/SpriteBackground"));
				game.Run("tap " + Cell(today.AddDays(1)));
				Assert.Equal(today, Globals.admin.dailyScreenBehaviour.SelectedItem.dailyDate.Date);
			}

			game.Run("tap ButtonPreviousMonth", "tap ButtonPreviousMonth", "tap ButtonPreviousMonth", "tap " + Cell(first), "tap PanelMainDaily/ButtonPlay");
			Assert.Equal(Globals.GetDateAsInt(first), game.Board.dailyDate);
			Assert.StartsWith(Board.DAILY_ID, game.Board.winnableId);
			int stars = Globals.options.starsCount;
			game.Board.FinishedGame();
			game.Run("wait 1");
			Assert.Equal(Date(first), Globals.options.dailyCompletions);
			Assert.Equal(Quoted(Text("goal completed") + " " + Text("goal description dailyexclusive")), Shows(game, "PanelPopupMessage/Bar/LabelMessage"));
			Assert.Equal(stars + 3, Globals.options.starsCount); // the win, first draw-1 win, first daily

			game.Run("tap PanelFinishedWindow/ButtonClose", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonDaily");
			Assert.Equal("[arrow-left] alpha 0.2", Shows(game, "ButtonPreviousMonth"));
			Assert.Equal("[star]", Shows(game, Cell(first) + "/SpriteStar"));
			Assert.Null(Shows(game, Cell(first) + "/Text"));
			Assert.Equal(Quoted(Text("THIS MONTH") + " 1"), Shows(game, "TextLabelThisMonth"));
			Assert.Equal(Quoted(Text("ALL MONTHS") + " 1"), Shows(game, "TextLabelAllMonths"));
		}
	}

	// The saves keep the three months' days once each; a month with every day done is recorded once; weeks start on Monday outside English.
	[Fact]
	public void DailySavesCountEachMonthAndRecordCompletedMonths() {
		using (Game game = Open()) {
			DateTime m1 = ThisMonth.AddMonths(-1), m2 = ThisMonth.AddMonths(-2);
			DailyScreenBehaviour daily = Globals.admin.dailyScreenBehaviour;
			Globals.options.dailyCompletions = Date(ThisMonth) + Date(m2.AddDays(-1)) + "x;" + Date(m2.AddDays(3));
			Assert.False(daily.ProcessDailySaves());
			Assert.Equal(Date(ThisMonth) + Date(m2.AddDays(3)), Globals.options.dailyCompletions);

			Globals.options.dailyCompletions += AllDays(m1) + Date(ThisMonth);
			Assert.True(daily.ProcessDailySaves());
			Assert.True(daily.ProcessDailySaves());
			Assert.Equal(Date(ThisMonth) + Date(m2.AddDays(3)) + AllDays(m1), Globals.options.dailyCompletions);
			Assert.Equal(m1.ToString("yyyyMM") + ";", Globals.goalManager.NumDailyExclusiveCompletedMonths);

			Globals.gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
			game.Run("tap ButtonPlay", "tap ButtonDaily", "tap ButtonPreviousMonth");
			Assert.Equal(Quoted(Text("SHORT MONDAY")), Shows(game, "TextHeaderDay1"));
			Assert.Equal(Quoted(Text("THIS MONTH") + " " + DateTime.DaysInMonth(m1.Year, m1.Month)), Shows(game, "TextLabelThisMonth"));
			game.Run("tap ButtonPreviousMonth");
			Assert.Equal(Quoted(Text("THIS MONTH") + " 1"), Shows(game, "TextLabelThisMonth"));
			Assert.Equal("\"1\"", Shows(game, Cell(m2, true) + "/Text"));
		}
	}

	[Fact]
	public void WinningTheLastMissingDayOfAMonthReachesTheMonthGoalOnce() {
		using (Game game = Open()) {
			DateTime m1 = ThisMonth.AddMonths(-1), last = ThisMonth.AddDays(-1);
			Globals.options.dailyCompletions = AllDays(m1).Replace(Date(last), "");
			Goal goal = Globals.goalManager.GoalDailyMonth;
			for (int i = 0; i < 2; i++) {
				int stars = Globals.options.starsCount;
				Globals.admin.playScreenBehaviour.StartDaily(last);
				game.Board.FinishedGame();
				Assert.True(goal.Obtained);
				Assert.Equal(1 + (i == 0 ? 1 + 1 + goal.StarReward : 0), Globals.options.starsCount - stars);
				Assert.Equal(m1.ToString("yyyyMM") + ";", Globals.goalManager.NumDailyExclusiveCompletedMonths);
			}
		}
	}

	// ---- Job 14: goals and statistics ----

	// The statistics as the panel shows them: each label line with the value on the same line, by section.
	static Dictionary<string, string> Stats(Game game) {
		GoalList g = Globals.admin.goalList;
		string[] labels = g.TextStatsHeaders.text.Replace("\r", "").Split('\n'), values = g.TextStatsScores.text.Split('\n');
		Assert.Equal(labels.Length, values.Length);
		Dictionary<string, string> stats = new Dictionary<string, string>();
		string section = "";
		for (int i = 0; i < labels.Length; i++) {
			if (labels[i].StartsWith("^c")) section = labels[i] + " ";
			else if (labels[i] != "") stats[section + labels[i]] = values[i];
		}
		return stats;
	}

	[Fact]
	public void WonGameReachesAGoalThatPaysItsStarsAndStatsResetOnlyWhenConfirmed() {
		using (Game game = Open()) {
			int stars = Globals.options.starsCount;
			game.Board.FinishedGame();
			game.Run("wait 1");
			Goal goal = Globals.goalManager.GoalDraw1;
			Assert.Equal(Quoted(Text("goal completed") + " " + goal.GetDescription()), Shows(game, "PanelPopupMessage/Bar/LabelMessage"));
			Assert.Equal(stars + 1 + goal.StarReward, Globals.options.starsCount);
			game.Run("wait 3");
			Assert.Null(Shows(game, "PanelPopupMessage/Bar/LabelMessage"));

			game.Run("tap PanelFinishedWindow/ButtonClose", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonGoals");
			Assert.Equal(Quoted(Globals.options.starsCount.ToString()), Shows(game, "PanelMainGoals/LabelStars"));
			string won = Text("STATS LABELS").Split('\n')[15].TrimEnd('\r');
			Assert.Equal("1", Stats(game).First(s => s.Key.EndsWith(won)).Value);
			game.Run("tap PanelMainGoals/ButtonGoals");
			Assert.Equal("[goal-obtained]", Shows(game, "Item-000/SpriteObtained"));
			Assert.Null(Shows(game, "Item-001/SpriteObtained"));
			Assert.Equal(Globals.textManager.GetText("progress", " ") + "1 / 10", Globals.goalManager.GoalGames1.GoalItem.LabelGoalProgress.text); // below the screen

			game.Run("tap ButtonStats", "tap ButtonResetStats");
			Assert.Equal(Quoted(Text("RESET STATS MESSAGE")), Shows(game, "PanelMessageBox/LabelMessage"));
			game.Run("key Escape");
			Assert.Equal("1", Stats(game).First(s => s.Key.EndsWith(won)).Value);
			game.Run("tap ButtonResetStats", "tap ButtonConfirm");
			Assert.Null(Shows(game, "PanelMessageBox/LabelMessage"));
			Assert.Equal("0", Stats(game).First(s => s.Key.EndsWith(won)).Value);
			game.Run("quit");
			game.Start();
			Assert.Equal(0, Globals.goalManager.NumDeal1GamesWon);
			Assert.True(Globals.goalManager.GoalDraw1.Obtained);
		}
	}

	// A won game keeps the best values, counts the streak (a new deal before winning breaks it), adds Vegas winnings; goals are reached and paid once.
	[Fact]
	public void WinsKeepBestsAndStreaksAndReachEachGoalOnce() {
		using (Game game = Open()) {
			GoalManager gm = Globals.goalManager;
			int stars = Globals.options.starsCount;
			game.Board.currentScoring = 1;
			gm.SetCompletedGame(100, 90, false, 500, false);
			gm.SetCompletedGame(80, 120, true, 300, false);
			Assert.Equal((80, 90, 500, 2, 2), (gm.BestTime, gm.BestMoves, gm.BestStandardScore, gm.NumCurrentStreak, gm.NumLongestStreak));
			Assert.True(gm.GoalDraw1.Obtained && gm.GoalDraw3.Obtained && !gm.GoalGames1.Obtained);
			Assert.Equal(stars + 2, Globals.options.starsCount);
			Assert.False(gm.CheckGoals());
			Assert.Equal(stars + 2, Globals.options.starsCount);

			game.Run("tap ButtonPlay", "tap ButtonRandom");
			Assert.Equal((0, 2), (gm.NumCurrentStreak, gm.NumLongestStreak));
			game.Board.currentScoring = 2;
			Globals.options.vegasCumulative = true;
			Globals.options.vegasScore = 0;
			gm.SetCompletedGame(200, 100, false, 20, false);
			gm.SetCompletedGame(200, 100, false, -10, false);
			Assert.Equal((10, 20, 2, 2), (Globals.options.vegasScore, gm.BestVegasScore, gm.NumCurrentStreak, gm.NumLongestStreak));

			gm.NumDeal3GamesWon += 5;
			Assert.Equal(9, gm.GoalGames1.GetGoalProgress());
			Assert.True(gm.CheckGoals() == false && !gm.GoalGames1.Obtained);
			gm.SetCompletedGame(200, 100, false, 0, false);
			Assert.True(gm.GoalGames1.Obtained);
			Assert.Equal(stars + 2 + gm.GoalGames1.StarReward, Globals.options.starsCount);
		}
	}

	// Each statistic sits on its label's line, in every language.
	[Fact]
	public void StatsLinesShowEachValueBesideItsLabel() {
		using (Game game = Open()) {
			GoalManager gm = Globals.goalManager;
			gm.BestTime = 125; gm.BestMoves = 88; gm.BestStandardScore = 640; gm.BestVegasScore = -12; gm.NumCurrentStreak = 2; gm.NumLongestStreak = 5;
			gm.NumDailyExclusiveCompletedGames = 31; gm.NumDailyExclusiveCompletedMonths = "202610;202611;"; gm.HintsUsed = 4; gm.UndosUsed = 7;
			gm.NumDeal1GamesPlayed = 3; gm.NumDeal1GamesWon = 2; gm.NumDeal1TotalMoves = 300; gm.NumDeal1TotalTime = 3725;
			game.Run("tap ButtonPlay", "tap ButtonGoals");
			Assert.Equal(new[] { "02:05", "88", "640", "-$12", "2", "5", "31", "2", "4", "7", "3", "2", "66%", "300", "1:02:05", "100", "20:41",
				"0", "0", "0%", "0", "0:00:00", "0", "00:00" }, Stats(game).Values);
			string[] english = Text("STATS LABELS").Split('\n');
			foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "text"))) {
				TextManager t = new TextManager();
				t.ReadFile(System.IO.Path.GetFileName(file).Split('.')[0]);
				Assert.Equal(english.Select(l => l.Trim().Length == 0), t.GetText("STATS LABELS").Split('\n').Select(l => l.Trim().Length == 0));
			}
		}
	}
}
