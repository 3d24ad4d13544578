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
}
