using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static NorvitiaSave;

// Jobs 20 and 21: the encrypted save across starts, and the iCloud save across two devices (data folders) sharing one store.
public class SaveTests {
	// Every card (face, links, place), the stock with its index, foundations, tableau tops, counters and the undo list's length.
	static string Layout(Game game) {
		Board b = game.Board;
		return string.Join(" ", b.listAllCards.OrderBy(c => c.cardId).Select(c => string.Format("{0}{1}{2}/{3}@{4:0},{5:0}", c.cardId, c.opened ? "o" : "x",
				c.cardParent?.cardId, c.cardChild?.cardId, c.trans.localPosition.x, c.trans.localPosition.y)))
			+ " S " + string.Join(",", b.stock.listCards.Select(c => c.cardId)) + " i" + b.stock.index
			+ " F " + string.Join("|", b.foundations.Select(f => string.Join(",", f.Select(c => c.cardId))))
			+ " T " + string.Join(",", b.arrayTableauCards.Select(c => c?.cardId)) + " " + (b.numMoves, b.numScore, b.currentScoring, b.playingOnlyDraw3, b.undoSystem.listUndoItems.Count);
	}

	/// <summary>
	/// Lines are sorted ordinally so two screens compare equal whatever order their lines come in.
	/// </summary>
	static string Sorted(Game game) {
		return string.Join("\n", game.Screen().Split('\n').OrderBy(l => l, StringComparer.Ordinal));
	}

	// Job 20: a draw-3 Vegas game with time shown, played 30 moves, comes back after quit and a new start; its last move undoes as before.
	[Fact]
	public void GameInProgressUndoListAndOptionsComeBackAfterARestart() {
		using (Game game = new Game()) {
			// The two ButtonScoring taps lead to scoring 2, which the check after the restart
			// expects.
			game.Run("tap PanelTipsBox/ButtonClose", "tap ButtonOptions", "tap CheckboxDraw3", "tap ButtonScoring", "tap ButtonScoring", "tap CheckboxTime", "tap ButtonOptions", "tap PanelBarGameMenu/ButtonClose");
			// Fixed seeds give the same deal on every run.
			game.Board.StartRandomGame(58, 1058);
			game.Run("wait 4");
			string beforeLast = null;
			for (int i = 0; i < 30; i++) {
				// Taken before each move, so after the loop it holds the board just before the
				// 30th move.
				beforeLast = Layout(game);
				HintItem h = game.Board.hintSystem.listHints.FirstOrDefault(x => x.showHint);
				// With no hint shown, or a stock hint, the move is a tap on the pile.
				game.Run(h == null || h.hintType == HintSystem.HINT_TYPE.STOCK ? "tap Pile" : "tap " + h.cardSource.name);
			}
			game.Run("wait 2");
			string board = Layout(game), screen = Sorted(game);
			// Whole seconds, since time can go on by a fraction between saving and loading.
			int time = (int)game.Board.boardTime;
			game.Run("quit");
			game.Start();
			game.Run("tap PanelBarGameMenu/ButtonClose");
			Assert.Equal(board, Layout(game));
			Assert.Equal(screen, Sorted(game));
			Assert.Equal(time, (int)game.Board.boardTime);
			Assert.Equal((true, 2, true), (Globals.options.useDraw3, Globals.options.scoring, Globals.options.showTimeMoves));
			game.Run("key U", "wait 1");
			string after = Layout(game);
			// Undo changes the counters and the undo count, so only the part before the closing
			// tuple must match.
			Assert.Equal(beforeLast.Remove(beforeLast.LastIndexOf(" (")), after.Remove(after.LastIndexOf(" (")));
		}
	}

	// Job 20: a daily deal comes back with its date, which the calendar then selects.
	[Fact]
	public void DailyDealComesBackWithItsDate() {
		using (Game game = new Game()) {
			// Yesterday, so the deal is a past daily rather than today's.
			DateTime day = DateTime.Today.AddDays(-1);
			Globals.admin.playScreenBehaviour.StartDaily(day);
			game.Run("wait 3", "quit");
			game.Start();
			Assert.Equal((Globals.GetDateAsInt(day), day), (game.Board.dailyDate, Globals.admin.dailyScreenBehaviour.PreviouslySelectedDate.Date));
			Assert.StartsWith(global::Board.DAILY_ID, game.Board.winnableId);
		}
	}

	// Admin saves the game in progress on pause only after the first 5 seconds (a start runs about 4).
	[Fact]
	public void PauseSavesOnlyAfterFiveSeconds() {
		using (Game game = new Game()) {
			// This pause comes right after the start, inside the first 5 seconds, so nothing is
			// saved yet.
			game.Run("pause");
			Assert.Null(Globals.saveManager.GetSavegameItem("s.s.state", SaveType.Local));
			game.Run("resume", "pause");
			Assert.Equal(true, Globals.saveManager.GetSavegameItem("s.s.state", SaveType.Local).Value);
		}
	}

	// NorvitiaSave's rules for a cloud value against the local one: Highest, Lowest, the cloud's own (CurrentSavetype), none in the cloud.
	[Theory]
	[InlineData(3, 5, OverwriteWith.Highest, 5)]
	[InlineData(5, 3, OverwriteWith.Highest, 5)]
	[InlineData(3, 5, OverwriteWith.Lowest, 3)]
	[InlineData(5, 3, OverwriteWith.CurrentSavetype, 3)]
	[InlineData(5, null, OverwriteWith.Lowest, 5)]
	public void IntRules(int local, int? cloud, OverwriteWith rule, int expected) {
		Globals.saveManager = new NorvitiaSaveManager();
		SetInt("k", local);
		// A null cloud adds no cloud item, so the rule has only the local value.
		if (cloud != null) Globals.saveManager.AddSavegameItem(new SavegameItem("k", (long)cloud), SaveType.Cloud);
		Assert.Equal(expected, GetInt("k", 0, SaveType.Cloud, rule));
	}

	[Theory]
	[InlineData(true, false, OverwriteWith.Highest, true)]
	[InlineData(false, false, OverwriteWith.Highest, false)]
	[InlineData(true, true, OverwriteWith.Lowest, true)]
	[InlineData(true, false, OverwriteWith.Lowest, false)]
	[InlineData(false, false, OverwriteWith.Lowest, false)]
	public void BoolRules(bool local, bool cloud, OverwriteWith rule, bool expected) {
		Globals.saveManager = new NorvitiaSaveManager();
		SetBool("k", local);
		Globals.saveManager.AddSavegameItem(new SavegameItem("k", cloud), SaveType.Cloud);
		// The default is the opposite of the expected value, so a result taken from the default
		// fails.
		Assert.Equal(expected, GetBool("k", !expected, SaveType.Cloud, rule));
	}

	// Strings keep the local value (the cloud's when it is empty or not saved) unless a merge function joins them.
	[Theory]
	[InlineData("a;b;", "b;c;", true, "a;b;c;")]
	[InlineData("a;", "c;", false, "a;")]
	[InlineData("", "c;", false, "c;")]
	[InlineData(null, "c;", false, "c;")]
	public void StringRules(string local, string cloud, bool merge, string expected) {
		Globals.saveManager = new NorvitiaSaveManager();
		// A null local leaves the key unsaved.
		if (local != null) SetString("k", local);
		Globals.saveManager.AddSavegameItem(new SavegameItem("k", cloud), SaveType.Cloud);
		// With the merge, "a;b;" and "b;c;" give "a;b;c;", each item once and in first-seen order.
		Assert.Equal(expected, GetString("k", "default", SaveType.Cloud, merge ? Globals.MergeUniqueStringItems : null));
	}

	// GetSaveAsString put under PlayerPrefs "c.save" is what LoadItems(Cloud) reads, into the cloud list only.
	[Fact]
	public void LoadItemsCloudReadsTheCloudSave() {
		using (Game game = new Game()) {
			SetInt("s.o.starsCount", 7);
			PlayerPrefs.SetString(CLOUD_PREFIX + NorvitiaSaveManager.SAVE_KEY, Globals.saveManager.GetSaveAsString());
			int local = Globals.saveManager.ListSaveItems.Count;
			// A fresh manager starts with empty lists, so whatever is loaded next comes only from
			// the cloud save.
			Globals.saveManager = new NorvitiaSaveManager();
			Globals.saveManager.LoadItems(SaveType.Cloud);
			Assert.Equal((0, local), (Globals.saveManager.ListSaveItems.Count, Globals.saveManager.ListCloudSaveItems.Count));
			Assert.Equal(7, GetInt("s.o.starsCount", 0, SaveType.Cloud, OverwriteWith.Highest));
		}
	}

	// The daily deal of that day, laid out one move from the end (every card but the king of clubs on the foundations), then won.
	static void WinDaily(Game game, DateTime day) {
		Globals.admin.playScreenBehaviour.StartDaily(day);
		game.Run("wait 5");
		// Save writes the whole state; the lines below then overwrite only cards, tableau tops,
		// foundations and undos.
		game.Board.Save();
		SetString("s.s.cards", string.Join("|", Enumerable.Range(0, 52).Select(i => i + ";1;-1;-1;0")));
		// Card 51 alone is on the tableau, in the first column.
		SetString("s.s.tableauTop", "51" + string.Concat(Enumerable.Repeat("-1", 6)));
		// Two-digit ids; the foundation from 39 holds 39 to 50, 12 cards, leaving 51 off.
		SetString("s.s.foundations", string.Join("|", new[] { 0, 13, 26, 39 }.Select(a => string.Concat(Enumerable.Range(a, a == 39 ? 12 : 13).Select(i => i.ToString("D2"))))));
		SetString("s.s.undos", "");
		game.Board.LoadGame();
		game.Run("tap Card CLUBS-13", "wait 10");
		Assert.Equal(global::Board.BOARD_STATE.COMPLETED, game.Board.boardState);
	}

	// Job 21: device A wins two dailies; its save reaches device B (which won another) while B is in the background:
	// stars and won games by the Highest rule, daily completions merged, "CLOUD SYNCED" from the second sync on; A's next start gets B's.
	[Fact]
	public void CloudSaveReachesTheOtherDevice() {
		// A new temporary store on each run, shared only by the two devices here.
		string store = Path.Combine(Directory.CreateTempSubdirectory("icloud-").FullName, "store.json");
		string[] ios = { "--platform", "iOS", "--icloud", store };
		DateTime today = DateTime.Today;
		using (Game a = new Game(ios)) {
			WinDaily(a, today);
			WinDaily(a, today.AddDays(-2));
			var (stars, won) = (Globals.options.starsCount, Globals.goalManager.NumDeal1GamesWon);
			a.Run("quit");
			string fromA = File.ReadAllText(store);
			File.Delete(store); // not yet at B's device
			using (Game b = new Game(ios)) {
				WinDaily(b, today.AddDays(-1));
				// B won one daily against A's two, so the Highest rule must bring A's stars.
				Assert.True(Globals.options.starsCount < stars);
				b.Run("tap PanelFinishedWindow/ButtonClose", "pause");
				// Written while B is paused, as a save that arrives in the background.
				File.WriteAllText(store, fromA);
				b.Run("resume");
				Assert.Equal((stars, won), (Globals.options.starsCount, Globals.goalManager.NumDeal1GamesWon));
				// Three days: today and two days ago from A, yesterday from B.
				Assert.Equal(3, Globals.options.dailyCompletions.Split(';', StringSplitOptions.RemoveEmptyEntries).Length);
				string synced = "LabelMessage  \"" + Globals.textManager.GetText("CLOUD SYNCED") + "\"";
				// The first sync shows no message; only the second does.
				Assert.DoesNotContain(synced, b.Screen());
				b.Run("pause");
				File.WriteAllText(store, fromA);
				b.Run("resume");
				Assert.Contains(synced, b.Screen());
				b.Run("quit");
				a.Start();
				Assert.Contains(Globals.GetDateAsInt(today.AddDays(-1)).ToString("D8"), Globals.options.dailyCompletions);
			}
		}
	}
}
