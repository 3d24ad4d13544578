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

	// ---- Job 15: options ----

	// An option as the last save wrote it.
	static string Saved(string id) {
		List<object> items = (List<object>)Prime31.Json.decode(kEncryption.Decrypt(PlayerPrefs.GetString(NorvitiaSaveManager.SAVE_KEY), NorvitiaSaveManager.ENCRYPT_KEY));
		return Convert.ToString(items.Cast<Dictionary<string, object>>().First(d => (string)d["ID"] == id)["Value"], System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void OptionsTogglesAndScoringAreKeptWhenThePanelCloses() {
		using (Game game = Open()) {
			game.Run("tap ButtonOptions", "tap CheckboxTime", "tap CheckboxSound", "tap CheckboxNotifications", "tap CheckboxDraw3",
				"tap CheckboxVegasCumulative", "tap CheckboxShowFinishAnimation", "tap ButtonScoring", "tap ButtonScoring");
			Options o = Globals.options;
			Assert.Equal(Quoted(Text("OPTION SCORING VEGAS")), Shows(game, "LabelButtonScoring"));
			Assert.False(o.showTimeMoves || o.useDraw3);
			game.Run("tap PanelBarGameMenu/ButtonOptions");
			Assert.Equal((true, false, false, true, true, false, 2), (o.showTimeMoves, o.useSounds, o.notifications, o.useDraw3, o.vegasCumulative, o.showFinishAnimation, o.scoring));
			Assert.Equal("\"00:00\"", Shows(game, "TextTime"));
			game.Run("tap ButtonOptions", "tap ButtonLeftHanded");
			Assert.Null(Shows(game, "PanelMainOptions/LabelTitle"));
			Assert.Equal("True", Saved("s.o.useLeftHanded"));

			game.Run("quit");
			game.Start();
			o = Globals.options;
			Assert.Equal((true, false, false, true, true, false, 2, true), (o.showTimeMoves, o.useSounds, o.notifications, o.useDraw3, o.vegasCumulative, o.showFinishAnimation, o.scoring, o.useLeftHanded));
			game.Run("tap ButtonOptions");
			OptionsBehaviour p = Globals.admin.optionsBehaviour;
			Assert.Equal((true, false, false, true, true, false, true), (p.ToggleTime.IsOn, p.ToggleSound.IsOn, p.ToggleNotifications.IsOn, p.ToggleDraw3.IsOn, p.ToggleVegasCumulative.IsOn, p.ToggleShowFinishAnimation.IsOn, p.ToggleLeftHanded.IsOn));
		}
	}

	// Leaving the panel any way saves what it shows: the back key, another panel, the menu's Close, the Options button again.
	[Fact]
	public void OptionsAreSavedHoweverThePanelCloses() {
		using (Game game = Open()) {
			bool on = false;
			foreach (string close in new[] { "key Escape", "tap PanelBarGameMenu/ButtonPlay", "tap PanelBarGameMenu/ButtonClose", "tap PanelBarGameMenu/ButtonOptions" }) {
				game.Run("tap ButtonMenu", "tap ButtonOptions", "tap CheckboxDraw3", close);
				on = !on;
				Assert.Equal(on.ToString(), Saved("s.o.useDraw3"));
			}
		}
	}

	[Theory]
	[InlineData("PC")]
	[InlineData("GooglePlay")]
	public void ResetVegasAsksFirstAndFullscreenIsOnPcBuildsOnly(string platform) {
		using (Game game = Open("--platform", platform)) {
			Globals.options.vegasScore = 120;
			game.Run("tap ButtonOptions", "tap ButtonResetVegasCumulative", "tap ButtonCancel");
			Assert.Equal(120, Globals.options.vegasScore);
			game.Run("tap ButtonResetVegasCumulative", "tap ButtonConfirm");
			Assert.Equal("0", Saved("s.o.vegasScore"));
			string tap = game.Run("tap CheckedFullscreen");
			Assert.Equal(platform != "PC", Screen.fullScreen);
			Assert.Equal(platform != "PC", tap.StartsWith("Nothing named"));
		}
	}

	// ---- Job 18: help, credits, more games, tips ----

	[Fact]
	public void TipsPageBothWaysAndHelpCreditsAndMoreGamesLeadBackToOptions() {
		using (Game game = new Game()) {
			Assert.Null(Shows(game, "PanelTipsBox/ButtonPrevious"));
			game.Run("tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext");
			Assert.Equal("\"5 / 5\"", Shows(game, "PanelTipsBox/TextPage"));
			Assert.Equal(Quoted(Text("HELP TIP 5")), Shows(game, "PanelTipsBox/TextMessage"));
			Assert.Equal(Quoted(Text("Close")), Shows(game, "LabelButtonNext"));
			Assert.Null(Shows(game, "PanelTipsBox/ButtonClose"));
			game.Run("tap PanelTipsBox/ButtonPrevious");
			Assert.Equal("\"4 / 5\"", Shows(game, "PanelTipsBox/TextPage"));
			Assert.Equal(Quoted(Text("Next")), Shows(game, "LabelButtonNext"));
			game.Run("tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext");
			Assert.Null(Shows(game, "PanelTipsBox/TextPage"));

			game.Run("tap PanelBarGameMenu/ButtonHelp");
			string help = Shows(game, "LabelHelpMessage");
			Assert.Contains(Text("HELP TIP 5").Replace("\r\n", "\\n"), help);
			Assert.DoesNotContain("#", help);
			game.Run("tap PanelMainHelp/ButtonBack", "tap ButtonCredits");
			Assert.Equal(Quoted(Text("CREDITS TEXT").Replace("\r\n", "\\n")), Shows(game, "LabelCredits"));
			game.Run("tap PanelMainCredits/ButtonBack", "tap ButtonMoreGames");
			Assert.Equal(Quoted(Text("MORE GAMES")), Shows(game, "PanelMainShare/LabelTitle"));
			game.Run("tap PanelMainShare/ButtonBack");
			Assert.Same(Globals.admin.optionsBehaviour, Globals.admin.currentMainPanel);
		}
	}

	// ---- Job 19: the game menu bar and the keys ----

	[Fact]
	public void MenuBarMarksTheOpenPanelsButtonAndTheMenuKeyTogglesIt() {
		using (Game game = Open()) {
			GameMenuBehaviour m = Globals.admin.gameMenuBehaviour;
			Func<string> marked = () => string.Join(",", new[] { m.SpriteButtonPlay, m.SpriteButtonOptions, m.SpriteButtonHelp }
				.Where(b => b.color == GameMenuBehaviour.COLOR_ACTIVE).Select(b => b.name));
			Assert.Equal("", marked());
			game.Run("tap ButtonOptions");
			Assert.Equal("ButtonOptions", marked());
			game.Run("tap PanelBarGameMenu/ButtonHelp");
			Assert.Equal("ButtonHelp", marked());
			game.Run("tap PanelBarGameMenu/ButtonPlay");
			Assert.Equal("ButtonPlay", marked());
			game.Run("tap PanelBarGameMenu/ButtonPlay");
			Assert.Equal("", marked());
			Assert.Null(Globals.admin.currentMainPanel);
			game.Run("key Menu");
			Assert.Null(Shows(game, "PanelBarGameMenu/ButtonPlay"));
			game.Run("key Menu");
			Assert.Equal("[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
		}
	}

	// Back closes the open panel first; then PC builds toggle the menu and have Exit, mobile ones quit on two backs within 5 seconds.
	[Theory]
	[InlineData("PC")]
	[InlineData("GooglePlay")]
	public void BackKeyClosesPanelsThenTogglesTheMenuOrQuits(string platform) {
		using (Game game = Open("--platform", platform)) {
			bool pc = platform == "PC";
			Assert.Equal(pc, Shows(game, "PanelBarGameMenu/ButtonExit") != null);
			game.Run("tap ButtonOptions", "key Escape");
			Assert.Null(Globals.admin.currentMainPanel);
			game.Run("key Escape");
			Assert.Equal(pc ? null : "[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
			game.Run("wait 5", "key Escape");
			Assert.False(game.Player.Quitting);
			Assert.Equal("[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
			game.Run(pc ? "tap ButtonExit" : "key Escape");
			Assert.True(game.Player.Quitting);
		}
	}
}
