/*
 * Drives the game's panels through the Game harness with text commands ("tap", "wait", "scroll",
 * "key") and checks the lines of its screen dump, the saved options and the global managers. Open
 * gives each test a game with the tips box closed. Shows, Text and Stats turn screen lines and
 * localized strings into comparable values, Cell and Date build calendar cell names and save
 * entries, and Saved decodes the last encrypted save. All tests share static state in Globals, so
 * each one starts a Game before reading it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 5, 14, 15, 18 and 19: daily challenge, goals and statistics, options, help and tips, the game menu bar; typed at the player.
public class PanelsTests {
	/// <summary>
	/// Read again at each use, so these follow whatever options and goal manager the running game
	/// has put into Globals.
	/// </summary>
	static Options O { get { return Globals.options; } }
	static GoalManager GM { get { return Globals.goalManager; } }

	/// <summary>
	/// Closing the tips box first leaves the main menu free for the taps that follow.
	/// </summary>
	static Game Open(params string[] options) {
		Game game = new Game(null, options);
		game.Run("tap PanelTipsBox/ButtonClose");
		return game;
	}

	// What the screen shows for an object (path or its end): "text" or [sprite], alpha; null if not shown.
	static string Shows(Game game, string path) {
		// Matches the whole name between double spaces, or the end of a longer path after a '/'.
		// For example, "TextTime" finds "PanelX/TextTime  \"00:00\"" and returns "\"00:00\"".
		// TrimEnd drops the '\r' of CRLF screens.
		string line = game.Screen().Split('\n').FirstOrDefault(l => l.Contains("  " + path + "  ") || l.Contains("/" + path + "  "));
		return line == null ? null : line.Substring(line.IndexOf(path + "  ") + path.Length + 2).TrimEnd('\r');
	}

	/// <summary>
	/// Quotes the text as Shows returns it. Text("THIS MONTH", " 1") gives the quoted localized
	/// words followed by " 1".
	/// </summary>
	static string Text(string id, string more = "") { return "\"" + Globals.textManager.GetText(id) + more + "\""; }

	// The calendar cell of a day (English weeks start on Sunday, the others on Monday).
	static string Cell(DateTime day, bool monday = false) {
		// With Sunday weeks, DayOfWeek is the column of the 1st. Adding 6 mod 7 makes Monday
		// column 0. Example: a month starting on a Wednesday (3), day 10: Sunday weeks give 3+9 =
		// "Day-12", Monday weeks give (3+6)%7 + 9 = "Day-11".
		int first = ((int)new DateTime(day.Year, day.Month, 1).DayOfWeek + (monday ? 6 : 0)) % 7;
		return "Day-" + (first + day.Day - 1).ToString("00");
	}

	/// <summary>
	/// One dailyCompletions entry: the date number padded to 8 digits, then ';'.
	/// </summary>
	static string Date(DateTime day) { return Globals.GetDateAsInt(day).ToString("D8") + ";"; }

	static string AllDays(DateTime m) {
		// m must be the first of a month, because the days are counted from it.
		return string.Concat(Enumerable.Range(0, DateTime.DaysInMonth(m.Year, m.Month)).Select(i => Date(m.AddDays(i))));
	}

	static DateTime ThisMonth { get { return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1); } }

	// Job 5: today chosen, future days closed, arrows over three months; the chosen day is played, its win recorded and starred.
	[Fact]
	public void DailyCalendarPlaysTheChosenDayAndStarsItsWin() {
		using (Game game = Open()) {
			// Three taps on the previous arrow, one more than the three-month range allows, must
			// still stop on first.
			DateTime today = DateTime.Today, first = ThisMonth.AddMonths(-2);
			game.Run("tap ButtonPlay", "tap ButtonDaily");
			Assert.Equal(Text("MONTH " + today.Month.ToString("D2"), " " + today.Day), Shows(game, "PanelMainDaily/TextCurrentMonth"));
			Assert.Equal("[day] color 0.73,0.11,0.16", Shows(game, Cell(today) + "/SpriteBackground"));
			Assert.Equal("[arrow-right] alpha 0.2", Shows(game, "ButtonNextMonth"));
			if (today.Day > 1) Assert.Equal("[day] color 0.5,0.5,0.5 alpha 0.5", Shows(game, Cell(today.AddDays(-1)) + "/SpriteBackground"));
			if (today.AddDays(1).Month == today.Month) {
				// A future day has no background, and tapping it leaves today selected.
				Assert.Null(Shows(game, Cell(today.AddDays(1)) + "/SpriteBackground"));
				game.Run("tap " + Cell(today.AddDays(1)));
				Assert.Equal(today, Globals.admin.dailyScreenBehaviour.SelectedItem.dailyDate.Date);
			}

			game.Run("tap ButtonPreviousMonth", "tap ButtonPreviousMonth", "tap ButtonPreviousMonth", "tap " + Cell(first), "tap PanelMainDaily/ButtonPlay");
			Assert.Equal(Globals.GetDateAsInt(first), game.Board.dailyDate);
			int stars = O.starsCount;
			// Wins without playing any moves. The wait lets the goal popup appear.
			game.Board.FinishedGame();
			game.Run("wait 1");
			Assert.Equal(Date(first), O.dailyCompletions);
			Assert.Equal(Text("goal completed", " " + GM.GoalDailyExclusive.GetDescription()), Shows(game, "PanelPopupMessage/Bar/LabelMessage"));
			Assert.Equal(stars + 3, O.starsCount); // the win, the first draw-1 win, the first daily

			// Reopening the calendar shows it starting from the earliest month again.
			game.Run("tap PanelFinishedWindow/ButtonClose", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonDaily");
			Assert.Equal("[arrow-left] alpha 0.2", Shows(game, "ButtonPreviousMonth"));
			Assert.Equal("[star]", Shows(game, Cell(first) + "/SpriteStar"));
			Assert.Equal(Text("THIS MONTH", " 1"), Shows(game, "TextLabelThisMonth"));
			Assert.Equal(Text("ALL MONTHS", " 1"), Shows(game, "TextLabelAllMonths"));
		}
	}

	// Saves keep the three months' days once each; winning a month's last missing day records it and reaches its goal once;
	// weeks start on Monday outside English.
	[Fact]
	public void DailySavesCountEachMonthAndAFullMonthReachesItsGoalOnce() {
		using (Game game = Open()) {
			DateTime m1 = ThisMonth.AddMonths(-1), m2 = ThisMonth.AddMonths(-2), last = ThisMonth.AddDays(-1);
			// Every day of last month except its last, so that winning the last day fills the
			// month.
			string m1Open = AllDays(m1).Replace(Date(last), "");
			O.dailyCompletions = Date(ThisMonth) + Date(m2.AddDays(-1)) + "x;" + Date(m2.AddDays(3)) + m1Open + Date(ThisMonth);
			Assert.False(Globals.admin.dailyScreenBehaviour.ProcessDailySaves());
			Assert.Equal(Date(ThisMonth) + Date(m2.AddDays(3)) + m1Open, O.dailyCompletions);
			// The second win of the same day must pay only its own star. The first also pays two
			// first-time goals (as in the test above) and the month goal.
			for (int i = 0; i < 2; i++) {
				int stars = O.starsCount;
				Globals.admin.playScreenBehaviour.StartDaily(last);
				game.Board.FinishedGame();
				Assert.True(GM.GoalDailyMonth.Obtained);
				Assert.Equal(1 + (i == 0 ? 2 + GM.GoalDailyMonth.StarReward : 0), O.starsCount - stars);
				Assert.Equal(m1.ToString("yyyyMM") + ";", GM.NumDailyExclusiveCompletedMonths);
			}

			// German weeks start on Monday, so the header and the cells move by one column.
			Globals.gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
			game.Run("tap PanelFinishedWindow/ButtonClose", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonDaily", "tap ButtonPreviousMonth");
			Assert.Equal(Text("SHORT MONDAY"), Shows(game, "TextHeaderDay1"));
			Assert.Equal(Text("THIS MONTH", " " + DateTime.DaysInMonth(m1.Year, m1.Month)), Shows(game, "TextLabelThisMonth"));
			game.Run("tap ButtonPreviousMonth");
			Assert.Equal(Text("THIS MONTH", " 1"), Shows(game, "TextLabelThisMonth"));
			// Month m2 holds the single day m2+3, and its first cell shows "1".
			Assert.Equal("\"1\"", Shows(game, Cell(m2, true) + "/Text"));
		}
	}

	// The statistics shown on their labels' lines (not headings or blank lines); [11] is draw-1 games won.
	static string[] Stats() {
		GoalList g = Globals.admin.goalList;
		// Headers lose '\r' before splitting and values do not, so every label line needs a value
		// line.
		string[] labels = g.TextStatsHeaders.text.Replace("\r", "").Split('\n'), values = g.TextStatsScores.text.Split('\n');
		Assert.Equal(labels.Length, values.Length);
		// Blank lines and headings starting with "^c" carry no value and are dropped, so the
		// indexes count only real statistics.
		return values.Where((v, i) => labels[i] != "" && !labels[i].StartsWith("^c")).ToArray();
	}

	// Job 14: a newly reached goal pops up and pays its stars; the panel shows goals and stats; reset asks first.
	[Fact]
	public void WonGameReachesAGoalThatPaysItsStarsAndStatsResetOnlyWhenConfirmed() {
		using (Game game = Open()) {
			int stars = O.starsCount;
			game.Board.FinishedGame();
			game.Run("wait 1");
			Assert.Equal(Text("goal completed", " " + GM.GoalDraw1.GetDescription()), Shows(game, "PanelPopupMessage/Bar/LabelMessage"));
			Assert.Equal(stars + 1 + GM.GoalDraw1.StarReward, O.starsCount);
			// After three more seconds the popup has gone.
			game.Run("wait 3");
			Assert.Null(Shows(game, "PanelPopupMessage/Bar/LabelMessage"));

			game.Run("tap PanelFinishedWindow/ButtonClose", "tap ButtonMenu", "tap ButtonPlay", "tap ButtonGoals");
			Assert.Equal("\"" + O.starsCount + "\"", Shows(game, "PanelMainGoals/LabelStars"));
			Assert.Equal("1", Stats()[11]);
			game.Run("tap PanelMainGoals/ButtonGoals");
			Assert.Equal("[goal-obtained]", Shows(game, "Item-000/SpriteObtained"));
			Assert.Null(Shows(game, "Item-001/SpriteObtained"));
			// Read from the label itself, because the item lies below the visible screen.
			Assert.Equal(Text("progress", " 1 / 10"), "\"" + GM.GoalGames1.GoalItem.LabelGoalProgress.text + "\""); // below the screen

			game.Run("tap ButtonStats", "tap ButtonResetStats");
			Assert.Equal(Text("RESET STATS MESSAGE"), Shows(game, "PanelMessageBox/LabelMessage"));
			// Escape dismisses the question without resetting anything.
			game.Run("key Escape");
			Assert.Equal("1", Stats()[11]);
			game.Run("tap ButtonResetStats", "tap ButtonConfirm");
			Assert.Null(Shows(game, "PanelMessageBox/LabelMessage"));
			Assert.Equal("0", Stats()[11]);
			Assert.Equal("0", Saved("s.stats.NumDeal1GamesWon"));
			// A reset clears statistics but keeps goals already obtained.
			Assert.True(GM.GoalDraw1.Obtained);
		}
	}

	// Wins keep bests and count streaks (a new deal breaks one) and Vegas winnings; goals are reached and paid once.
	[Fact]
	public void WinsKeepBestsAndStreaksAndReachEachGoalOnce() {
		using (Game game = Open()) {
			int stars = O.starsCount;
			game.Board.currentScoring = 1;
			GM.SetCompletedGame(100, 90, false, 500, false);
			GM.SetCompletedGame(80, 120, true, 300, false);
			// Best time and moves keep the lowest (80, 90), the standard score the highest (500),
			// and the two wins make a streak of 2.
			Assert.Equal((80, 90, 500, 2, 2), (GM.BestTime, GM.BestMoves, GM.BestStandardScore, GM.NumCurrentStreak, GM.NumLongestStreak));
			Assert.True(GM.GoalDraw1.Obtained && GM.GoalDraw3.Obtained);
			// No new goal is due, so nothing more is paid.
			Assert.False(GM.CheckGoals());
			Assert.Equal(stars + 2, O.starsCount);

			game.Run("tap ButtonPlay", "tap ButtonRandom");
			// A new random deal resets the current streak; the longest stays.
			Assert.Equal((0, 2), (GM.NumCurrentStreak, GM.NumLongestStreak));
			game.Board.currentScoring = 2;
			O.vegasCumulative = true;
			O.vegasScore = 0;
			GM.SetCompletedGame(200, 100, false, 20, false);
			GM.SetCompletedGame(200, 100, false, -10, false);
			// The cumulative Vegas score sums 20 and -10 to 10, while the best keeps 20.
			Assert.Equal((10, 20, 2, 2), (O.vegasScore, GM.BestVegasScore, GM.NumCurrentStreak, GM.NumLongestStreak));

			GM.NumDeal3GamesWon += 5;
			// Four wins plus five added make 9 of the goal's 10.
			Assert.Equal(9, GM.GoalGames1.GetGoalProgress());
			Assert.False(GM.CheckGoals() || GM.GoalGames1.Obtained);
			GM.SetCompletedGame(200, 100, false, 0, false);
			Assert.True(GM.GoalGames1.Obtained);
			// The tenth win reaches the goal and pays its reward once.
			Assert.Equal(stars + 2 + GM.GoalGames1.StarReward, O.starsCount);
		}
	}

	// Each statistic sits on its label's line, in every language.
	[Fact]
	public void StatsLinesShowEachValueBesideItsLabel() {
		using (Game game = Open()) {
			GoalManager gm = GM;
			gm.BestTime = 125; gm.BestMoves = 88; gm.BestStandardScore = 640; gm.BestVegasScore = -12; gm.NumCurrentStreak = 2; gm.NumLongestStreak = 5;
			gm.NumDailyExclusiveCompletedGames = 31; gm.NumDailyExclusiveCompletedMonths = "202610;202611;"; gm.HintsUsed = 4; gm.UndosUsed = 7;
			gm.NumDeal1GamesPlayed = 3; gm.NumDeal1GamesWon = 2; gm.NumDeal1TotalMoves = 300; gm.NumDeal1TotalTime = 3725;
			game.Run("tap ButtonPlay", "tap ButtonGoals");
			// 125 s shows as "02:05". 2 of 3 won shows as "66%". Average moves are 300/3 = 100.
			// Total time 3725 s shows as "1:02:05", and its average 3725/3 = 1241 s shows as
			// "20:41". Two month entries count as "2".
			Assert.Equal(new[] { "02:05", "88", "640", "-$12", "2", "5", "31", "2", "4", "7", "3", "2", "66%", "300", "1:02:05", "100", "20:41",
				"0", "0", "0%", "0", "0:00:00", "0", "00:00" }, Stats());
			// Every language file must put its blank lines in the same places, or Stats would pair
			// values with the wrong labels.
			Func<string, IEnumerable<bool>> blanks = labels => labels.Split('\n').Select(l => l.Trim() == "");
			foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "text"))) {
				TextManager t = new TextManager();
				t.ReadFile(Path.GetFileName(file).Split('.')[0]);
				Assert.Equal(blanks(Globals.textManager.GetText("STATS LABELS")), blanks(t.GetText("STATS LABELS")));
			}
		}
	}

	// An option as the last save wrote it.
	static string Saved(string id) {
		// The save is a JSON list of ID/Value dictionaries, encrypted under SAVE_KEY. First throws
		// when the ID was never saved.
		List<object> items = (List<object>)Prime31.Json.decode(kEncryption.Decrypt(PlayerPrefs.GetString(NorvitiaSaveManager.SAVE_KEY), NorvitiaSaveManager.ENCRYPT_KEY));
		return Convert.ToString(items.Cast<Dictionary<string, object>>().First(d => (string)d["ID"] == id)["Value"]);
	}

	// Job 15: the list scrolls to its lower rows, the scrollbar fading in; the toggles count (and are saved) when the panel closes;
	// scoring at once.
	[Fact]
	public void OptionsTogglesAndScoringAreKeptWhenThePanelCloses() {
		using (Game game = Open()) {
			// Before scrolling, the lower rows and the scrollbar thumb are hidden.
			game.Run("tap ButtonOptions", "wait 2");
			Assert.Null(Shows(game, "Item-14-CardBacks/Label"));
			Assert.Null(Shows(game, "PanelMainOptions/ScrollableAreaBar/SpriteThumb"));
			game.Run("scroll ScrollableArea 1");
			Assert.Equal(Text("CARD BACKS"), Shows(game, "Item-14-CardBacks/Label"));
			Assert.Equal("[scrollbar-thumb]", Shows(game, "PanelMainOptions/ScrollableAreaBar/SpriteThumb"));
			Assert.Null(Shows(game, "Item-00-Language/Label"));
			game.Run("scroll ScrollableArea 0");
			Assert.Equal(Text("LANGUAGE"), Shows(game, "Item-00-Language/Label"));
			game.Run("tap ButtonOptions");
			// Two taps on ButtonScoring move it on to Vegas.
			game.Run("tap ButtonOptions", "tap CheckboxTime", "tap CheckboxSound", "tap CheckboxNotifications", "tap CheckboxDraw3",
				"tap CheckboxVegasCumulative", "tap CheckboxShowFinishAnimation", "tap ButtonScoring", "tap ButtonScoring");
			Assert.Equal(Text("OPTION SCORING VEGAS"), Shows(game, "LabelButtonScoring"));
			// The toggles are not applied while the panel stays open.
			Assert.False(O.showTimeMoves || O.useDraw3);
			// Closing applies them: the time now shows "00:00".
			game.Run("tap PanelBarGameMenu/ButtonOptions");
			Assert.Equal("\"00:00\"", Shows(game, "TextTime"));
			Assert.Equal("True,False,False,True,True,False,2", string.Join(",", new[] { "showTimeMoves", "useSounds", "notifications", "useDraw3",
				"vegasCumulative", "showFinishAnimation", "scoring" }.Select(k => Saved("s.o." + k))));
			// The left-handed button closes the panel and saves at once.
			game.Run("tap ButtonOptions", "tap ButtonLeftHanded");
			Assert.Null(Shows(game, "PanelMainOptions/LabelTitle"));
			Assert.Equal("True", Saved("s.o.useLeftHanded"));
			game.Run("tap ButtonMenu", "tap ButtonOptions");
			Assert.Equal("[checkbox-on]", Shows(game, "CheckboxTime/On"));
			Assert.Null(Shows(game, "CheckboxSound/On"));
		}
	}

	// Leaving the panel any way saves it: back key, another panel, the menu's Close, Options again.
	[Fact]
	public void OptionsAreSavedHoweverThePanelCloses() {
		using (Game game = Open()) {
			bool on = false;
			// Each way of leaving flips useDraw3 once, so the saved value alternates.
			foreach (string close in new[] { "key Escape", "tap PanelBarGameMenu/ButtonPlay", "tap PanelBarGameMenu/ButtonClose", "tap PanelBarGameMenu/ButtonOptions" }) {
				game.Run("tap ButtonMenu", "tap ButtonOptions", "tap CheckboxDraw3", close);
				on = !on;
				Assert.Equal(on.ToString(), Saved("s.o.useDraw3"));
			}
		}
	}

	/// <summary>
	/// Resetting the Vegas score waits for confirmation. Fullscreen exists only on PC, where
	/// tapping it leaves full screen (width 1280 to 1152). Elsewhere the tap finds nothing and the
	/// screen stays unchanged.
	/// </summary>
	[Theory]
	[InlineData("PC")]
	[InlineData("GooglePlay")]
	public void ResetVegasAsksFirstAndFullscreenIsOnPcBuildsOnly(string platform) {
		using (Game game = Open("--platform", platform)) {
			O.vegasScore = 120;
			game.Run("tap ButtonOptions", "tap ButtonResetVegasCumulative", "tap ButtonCancel");
			Assert.Equal(120, O.vegasScore);
			game.Run("tap ButtonResetVegasCumulative", "tap ButtonConfirm");
			Assert.Equal("0", Saved("s.o.vegasScore"));
			string tap = game.Run("tap CheckedFullscreen");
			Assert.Equal(platform != "PC", Screen.fullScreen);
			Assert.Equal(platform != "PC" ? 1280 : 1152, Screen.width);
			Assert.Equal(platform != "PC", tap.StartsWith("Nothing named"));
		}
	}

	// Job 18.
	[Fact]
	public void TipsPageBothWaysAndHelpCreditsAndMoreGamesLeadBackToOptions() {
		// A plain Game keeps the tips box open, starting at page 1 with no Previous button.
		using (Game game = new Game()) {
			Assert.Null(Shows(game, "PanelTipsBox/ButtonPrevious"));
			game.Run("tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext");
			Assert.Equal("\"5 / 5\"", Shows(game, "PanelTipsBox/TextPage"));
			// On the last page Next becomes Close, and the separate close button is hidden.
			Assert.Equal(Text("Close"), Shows(game, "LabelButtonNext"));
			Assert.Null(Shows(game, "PanelTipsBox/ButtonClose"));
			game.Run("tap PanelTipsBox/ButtonPrevious");
			Assert.Equal("\"4 / 5\"", Shows(game, "PanelTipsBox/TextPage"));
			// Next from page 4 reaches 5, and Next on 5 closes the box.
			game.Run("tap PanelTipsBox/ButtonNext", "tap PanelTipsBox/ButtonNext");
			Assert.Null(Shows(game, "PanelTipsBox/TextPage"));

			game.Run("tap PanelBarGameMenu/ButtonHelp");
			string top = Shows(game, "LabelHelpMessage");
			Assert.Contains(Globals.textManager.GetText("HELP TIP 5"), top);
			game.Run("scroll ScrollableArea 1");
			string end = Shows(game, "LabelHelpMessage");
			Assert.NotEqual(top, end);
			// Scrolled to its end, the help ends with the last word of the fifth tip.
			Assert.EndsWith(Globals.textManager.GetText("HELP TIP 5").Split(' ').Last() + "\"", end);
			game.Run("tap PanelMainHelp/ButtonBack", "tap ButtonHelp");
			// Reopening the help starts at its top again.
			Assert.Equal(top, Shows(game, "LabelHelpMessage"));
			game.Run("tap PanelMainHelp/ButtonBack", "tap ButtonCredits");
			// Line breaks appear as "\n" in the screen dump.
			Assert.Equal(Text("CREDITS TEXT").Replace("\r\n", "\\n"), Shows(game, "LabelCredits"));
			game.Run("tap PanelMainCredits/ButtonBack", "tap ButtonMoreGames");
			Assert.Equal(Text("MORE GAMES"), Shows(game, "PanelMainShare/LabelTitle"));
			game.Run("tap PanelMainShare/ButtonBack");
			Assert.Same(Globals.admin.optionsBehaviour, Globals.admin.currentMainPanel);
		}
	}

	// Job 19: the button of the open panel is marked.
	[Fact]
	public void MenuBarMarksTheOpenPanelsButtonAndTheMenuKeyTogglesIt() {
		using (Game game = Open()) {
			GameMenuBehaviour m = Globals.admin.gameMenuBehaviour;
			foreach (string tap in new[] { "Options", "Help", "Play", "" }) {
				// The empty entry taps Play a second time, which closes that panel and marks no
				// button.
				game.Run("tap PanelBarGameMenu/Button" + (tap == "" ? "Play" : tap));
				Assert.Equal(tap == "" ? "" : "Button" + tap, string.Concat(new[] { m.SpriteButtonPlay, m.SpriteButtonOptions, m.SpriteButtonHelp }
					.Where(b => b.color == GameMenuBehaviour.COLOR_ACTIVE).Select(b => b.name)));
			}
			game.Run("key Menu");
			Assert.Null(Shows(game, "PanelBarGameMenu/ButtonPlay"));
			game.Run("key Menu");
			Assert.Equal("[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
		}
	}

	// Back closes the panel first; then PC builds toggle the menu (and have Exit), mobile ones quit on two backs within 5 s.
	[Theory]
	[InlineData("PC")]
	[InlineData("GooglePlay")]
	public void BackKeyClosesPanelsThenTogglesTheMenuOrQuits(string platform) {
		using (Game game = Open("--platform", platform)) {
			bool pc = platform == "PC";
			// Only PC builds have an Exit button.
			Assert.Equal(pc, Shows(game, "PanelBarGameMenu/ButtonExit") != null);
			// The first back closes the open panel.
			game.Run("tap ButtonOptions", "key Escape");
			Assert.Null(Globals.admin.currentMainPanel);
			// The second back hides the menu on PC but leaves it shown on mobile.
			game.Run("key Escape");
			Assert.Equal(pc ? null : "[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
			// After five seconds a further back counts as a first one again, so the game does not
			// quit.
			game.Run("wait 5", "key Escape");
			Assert.False(game.Player.Quitting);
			Assert.Equal("[button-play]", Shows(game, "PanelBarGameMenu/ButtonPlay"));
			// Mobile quits on a second back within the window; PC quits through Exit.
			game.Run(pc ? "tap ButtonExit" : "key Escape");
			Assert.True(game.Player.Quitting);
		}
	}
}
