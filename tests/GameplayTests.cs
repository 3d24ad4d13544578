using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 2, 4, 6-13 and 28: dealing, moving, the stock, undo, hints, autocomplete, scoring, winning and layout, typed at the player.
public class GameplayTests {
	// A started game with the tips and the menu closed, the options panel's taps done, then the deal of those seeds.
	static Game Deal(uint w, uint z, params string[] optionTaps) {
		Game game = new Game();
		game.Run("tap PanelTipsBox/ButtonClose");
		// ButtonOptions both opens and closes the panel, so the option taps sit between two taps
		// of it.
		if (optionTaps.Length > 0) game.Run(new[] { "tap ButtonOptions" }.Concat(optionTaps).Concat(new[] { "tap ButtonOptions" }).ToArray());
		game.Run("tap PanelBarGameMenu/ButtonClose");
		game.Board.StartRandomGame(w, z);
		// Gives the deal time to end; a move made while isDealing is true would not test the dealt
		// layout.
		game.Run("wait 4");
		return game;
	}

	// A tableau column from its first card down, face-down cards marked with *.
	static string Column(Game game, int i) {
		List<string> cards = new List<string>();
		// Substring(5) drops the "Card " prefix: "Card CLUBS-12" gives "CLUBS-12". The column
		// follows cardChild until null.
		for (Card c = game.Board.arrayTableauCards[i]; c != null; c = c.cardChild) cards.Add(c.name.Substring(5) + (c.opened ? "" : "*"));
		return string.Join(" ", cards);
	}

	static string Layout(Game game) {
		Board b = game.Board;
		// Seven columns, then the card count on each foundation, then the stock's ids in order;
		// two layouts are equal only when every pile matches.
		return string.Join("|", Enumerable.Range(0, 7).Select(i => Column(game, i))) + "|F " + string.Join(" ", b.foundations.Select(f => f.Count))
			+ "|S " + string.Join(" ", b.stock.listCards.Select(c => c.cardId));
	}

	// Where the screen shows that object ("x y"), or null when it is not shown.
	static string At(Game game, string path) {
		// A screen line has x and y first and the path between two spaces on each side, so a path
		// never matches a longer path that starts with it; the first match wins.
		string line = game.Screen().Split('\n').FirstOrDefault(l => l.Contains("  " + path + "  "));
		return line == null ? null : string.Join(" ", line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(2));
	}

	static string Face(string card) { return "Board/Cards/Card " + card + "/SpriteCard"; }

	static List<string> Waste(Game game) {
		// Faces on the row at y 240 whose x is neither negative nor exactly 0.
		return game.Screen().Split('\n').Where(l => l.Contains(" 240  Board/Cards/") && l.Contains("/SpriteCard") && !l.Trim().StartsWith("-")
			&& !l.Trim().StartsWith("0 ")).Select(l => l.Trim()).ToList();
	}

	// How many face-down cards the deck shows.
	static int Deck(Game game) {
		// Backs at x 270 on the row at y 240.
		return game.Screen().Split('\n').Count(l => l.Trim().StartsWith("270 ") && l.Contains(" 240  Board/Cards/") && l.Contains("/SpriteBack"));
	}

	// Job 2: Random on the play screen deals 28 + 24 new cards; the same seeds deal them again.
	[Fact]
	public void RandomDealsNewCardsAndTheSameSeedsDealThemAgain() {
		using (Game game = Deal(973, 1973)) {
			string before = game.Board.originalCardDeal;
			game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonRandom");
			Board b = game.Board;
			Assert.True(b.isDealing);
			game.Run("wait 3");
			Assert.False(b.isDealing);
			Assert.NotEqual(before, b.originalCardDeal);
			// One card plus its children per column: 1 + 2 + ... + 7 = 28; with the 24 in the
			// stock that is 52.
			Assert.Equal(28, b.arrayTableauCards.Sum(c => 1 + c.GetAllChildren().Count));
			Assert.Equal(24, b.stock.listCards.Count);
			// All seven columns show their last card's face.
			Assert.Equal(7, Enumerable.Range(0, 7).Count(i => At(game, Face(b.arrayTableauCards[i].FindLastChildCard().name.Substring(5))) != null));
			string deal = b.originalCardDeal;
			// Dealing again from the board's own seeds must give the same deal string, so the deal
			// depends on the seeds alone.
			b.StartRandomGame(b.seedW, b.seedZ);
			Assert.Equal(deal, b.originalCardDeal);
		}
	}

	// Job 4: Restart deals the same cards again with moves, score and undo cleared.
	[Fact]
	public void RestartDealsTheSameCardsAgain() {
		using (Game game = Deal(973, 1973, "tap ButtonScoring")) {
			string start = Layout(game);
			game.Run("tap Card DIAMONDS-01", "tap Pile", "tap Card CLUBS-12");
			Assert.NotEqual(start, Layout(game));
			game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonRestart", "wait 3");
			Board b = game.Board;
			Assert.Equal(start, Layout(game));
			// Moves, score and undo items all back to zero.
			Assert.Equal(new[] { 0, 0, 0 }, new[] { b.numMoves, b.numScore, b.undoSystem.listUndoItems.Count });
			Assert.Equal("-90 67", At(game, Face("DIAMONDS-02")));
			// Restart keeps the seeds, so it deals from 973 and 1973 again.
			Assert.Equal((973u, 1973u), (b.seedW, b.seedZ));
		}
	}

	// Job 6: drags follow Klondike's rules; a wrong drop flies back; a turned-over card opens.
	[Fact]
	public void DragsFollowTheRules() {
		using (Game game = Deal(973, 1973)) {
			Assert.Equal("CLUBS-12", Column(game, 0));
			game.Run("drag Card CLUBS-12 > Card HEARTS-13", "drag Card HEARTS-13 > TableauSlot1");
			Assert.Equal("HEARTS-13 CLUBS-12", Column(game, 0));
			Assert.Equal("-270 69", At(game, Face("CLUBS-12")));
			Assert.EndsWith("HEARTS-07* DIAMONDS-05", Column(game, 5));
			Assert.NotNull(At(game, Face("DIAMONDS-05")));
			game.Run("drag Card DIAMONDS-02 > FoundationSlot1", "drag Card DIAMONDS-01 > FoundationSlot2", "drag Card DIAMONDS-02 > Card DIAMONDS-01");
			Assert.Equal(new[] { 0, 2, 0, 0 }, game.Board.foundations.Select(f => f.Count));
			Assert.Equal("DIAMONDS-11* DIAMONDS-10", Column(game, 2));
			game.Run("drag Card CLUBS-06 > Card HEARTS-10", "drag Card CLUBS-10 > TableauSlot1");
			Assert.Equal("270 -9", At(game, Face("CLUBS-06")));
			Assert.Equal("90 48", At(game, Face("CLUBS-10")));
			// Seven drags, but only four count as moves.
			Assert.Equal(4, game.Board.numMoves);
		}
	}

	static string Hints(Game game) {
		// Each hint as source>target name, or source>pile index when there is no target card, then
		// its score.
		return string.Join(" ", game.Board.hintSystem.listHints.Select(h => h.cardSource.name.Substring(5) + ">"
			+ (h.cardTarget != null ? h.cardTarget.name.Substring(5) : h.index.ToString()) + ":" + h.hintScore));
	}

	// Job 7: a tap sends a card to its best move (ace or foundation, then from a face-down card, then others, then a king to an empty column);
	// a face-down card sends the first face-up card below it.
	[Fact]
	public void TapSendsTheCardToItsBestMove() {
		using (Game game = Deal(973, 1973)) {
			// The hints come best first, as their scores show.
			Assert.Equal("DIAMONDS-01>0:30 CLUBS-12>HEARTS-13:15", Hints(game));
			// SPADES-04 is face down, so the tap sends the face-up DIAMONDS-01 below it to a
			// foundation.
			game.Run("tap Card SPADES-04");
			Assert.Equal("-270 240", At(game, Face("DIAMONDS-01")));
			game.Run("tap Card CLUBS-12");
			Assert.Equal("DIAMONDS-02>0:25 HEARTS-13>0:10", Hints(game));
			game.Run("tap Card HEARTS-13");
			Assert.Equal("HEARTS-13 CLUBS-12", Column(game, 0));
			Assert.Equal("DIAMONDS-02>0:25 DIAMONDS-05>CLUBS-06:20", Hints(game));
			game.Run("tap \"Card HEARTS-10\"");
			Assert.Equal("0 48", At(game, Face("HEARTS-10")));
		}
	}

	// Job 8: draw 1 or 3 to the waste (3 shown at most), recycle after the last, and an undone recycle (the deck empty again),
	// then an undone draw and the draws after it.
	[Theory]
	[InlineData(false, 24, "180 240 Board/Cards/Card SPADES-13/SpriteCard [spades-13]")]
	[InlineData(true, 8, "120 240 Board/Cards/Card SPADES-13/SpriteCard [spades-13]|150 240 Board/Cards/Card CLUBS-01/SpriteCard [clubs-01]|180 240 Board/Cards/Card SPADES-03/SpriteCard [spades-03]")]
	public void StockDrawsAndRecycles(bool draw3, int draws, string firstWaste) {
		// No option taps for draw 1: an empty array, not a null one.
		using (Game game = Deal(973, 1973, draw3 ? new[] { "tap CheckboxDraw3" } : new string[0])) {
			game.Run("tap Pile");
			Func<string> waste = () => string.Join("|", Waste(game).Select(l => string.Join(" ", l.Split(' ', StringSplitOptions.RemoveEmptyEntries))));
			Assert.Equal(firstWaste, waste());
			// From 1, as the tap above was the first draw: 24 draws of one card or 8 of three
			// empty the deck.
			for (int i = 1; i < draws; i++) game.Run("key S");
			List<string> last = Waste(game);
			Assert.Equal(3, last.Count);
			// A tap on the empty deck recycles the waste: one pass, all 24 cards face down again.
			game.Run("tap Pile");
			Assert.Empty(Waste(game));
			Assert.Equal(1, game.Board.numStockPasses);
			Assert.Equal(24, Deck(game));
			// Undoing the recycle puts the waste back, empties the deck and takes the pass back.
			game.Run("key U");
			Assert.Equal(last, Waste(game));
			Assert.Equal(0, Deck(game));
			Assert.Equal(0, game.Board.numStockPasses);
			// The next undo puts the last draw back on the deck: 1 card, or 3 with draw 3.
			game.Run("key U");
			Assert.Equal(draw3 ? 3 : 1, Deck(game));
			game.Run("tap Pile");
			Assert.Equal(last, Waste(game));
			Assert.Equal(0, Deck(game));
			// After a recycle the deck deals in the same order as the first time.
			game.Run("key S", "tap Pile");
			Assert.Equal(firstWaste, waste());
		}
	}

	// Job 8: Vegas allows no recycle with draw 1 and two with draw 3, then says "STOCK VEGAS END".
	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 2)]
	public void VegasLimitsThePassesThroughTheStock(bool draw3, int passes) {
		// Two taps of ButtonScoring select Vegas; one selects standard scoring.
		using (Game game = Deal(973, 1973, draw3 ? new[] { "tap ButtonScoring", "tap ButtonScoring", "tap CheckboxDraw3" } : new[] { "tap ButtonScoring", "tap ButtonScoring" })) {
			// Capped at 30 taps: draw 3 with two passes needs 8 + 1 + 8 + 1 + 8 + 1 = 27, draw 1
			// needs 24 + 1 = 25.
			for (int i = 0; i < 30 && !Globals.admin.messageBoxBehaviour.IsActive; i++) game.Run("tap Pile");
			Assert.Equal(passes, game.Board.numStockPasses);
			Assert.Contains("PanelMessageBox/LabelMessage  \"" + Globals.textManager.GetText("STOCK VEGAS END") + "\"", game.Screen());
			Assert.Contains("Board/Stock/Pile  [stock-end]", game.Screen());
			game.Run("tap ButtonConfirm");
			Assert.False(Globals.admin.messageBoxBehaviour.IsActive);
			// Tapping the ended stock shows the message again without another pass.
			game.Run("tap Pile");
			Assert.True(Globals.admin.messageBoxBehaviour.IsActive);
			Assert.Equal(passes, game.Board.numStockPasses);
		}
	}

	// Job 9: menu Undo and key U take back draws, stock, tableau and foundation moves and flips, to the dealt cards and score.
	[Fact]
	public void UndoTakesBackEveryKindOfMove() {
		using (Game game = Deal(973, 1973, "tap ButtonScoring")) {
			string start = Layout(game);
			game.Run("drag Card CLUBS-12 > Card HEARTS-13", "drag Card HEARTS-13 > TableauSlot1", "tap Card DIAMONDS-01", "tap Pile", "tap Pile",
				"tap Card CLUBS-01", "drag Card CLUBS-01 > Card DIAMONDS-02");
			game.Run("tap ButtonMenu", "tap ButtonUndo", "tap PanelBarGameMenu/ButtonClose");
			Assert.Equal("-180 240", At(game, Face("CLUBS-01")));
			game.Run("key U");
			Assert.Equal("180 240", At(game, Face("CLUBS-01")));
			// Seven actions above, seven undos in all; menu undos and key U both count in
			// UndosUsed.
			for (int i = 0; i < 5; i++) game.Run("key U");
			Assert.Equal(start, Layout(game));
			Assert.Equal(0, game.Board.numScore);
			// The flip that opened DIAMONDS-05 is taken back too, so its face is hidden again.
			Assert.Null(At(game, Face("DIAMONDS-05")));
			Assert.Equal("-270 105", At(game, Face("CLUBS-12")));
			// After every undo the first draw shows the same card as in a fresh game.
			game.Run("tap Pile");
			Assert.Equal("180 240", At(game, Face("SPADES-13")));
			Assert.Equal(7, Globals.goalManager.UndosUsed);
		}
	}

	// Job 10: a hint shows up to 4 moves in turn over a dimmed board, then puts the cards back; with no card move, the stock glows.
	[Fact]
	public void HintShowsTheMovesInTurn() {
		using (Game game = Deal(973, 1973)) {
			game.Run("key H");
			Assert.Contains("Board/SpriteHintBlackBackground  [black] color 0,0,0 alpha 0.45", game.Screen());
			Assert.NotEqual("90 29", At(game, Face("DIAMONDS-01")));
			game.Run("wait 0.5");
			Assert.Equal("90 29", At(game, Face("DIAMONDS-01")));
			// Midway through the hint CLUBS-12 has left its place at x -270.
			float x = float.Parse(At(game, Face("CLUBS-12")).Split(' ')[0]);
			Assert.InRange(x, -260f, 170f);
			game.Run("wait 1");
			Assert.Null(At(game, "Board/SpriteHintBlackBackground"));
			Assert.Equal("-270 105", At(game, Face("CLUBS-12")));
			Assert.Equal(2, Globals.goalManager.HintsUsed);
			// This deal starts with no card move, so the hint lights the stock.
			game.Board.StartRandomGame(3, 1003);
			game.Run("wait 4", "tap ButtonMenu", "tap ButtonHint");
			Assert.Equal("270 240", At(game, "Board/Stock/Glow"));
		}
	}

	// Jobs 11, 13 and 2: played to the end by taps, autocomplete, the finish animation (an option), the Finished panel, stars, stats, save; New deals again.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WinningGameEndsWithTheFinishedPanel(bool animation) {
		using (Game game = Deal(58, 1058, animation ? new[] { "tap ButtonScoring" } : new[] { "tap ButtonScoring", "tap CheckboxShowFinishAnimation" })) {
			Board b = game.Board;
			int stars = Globals.options.starsCount;
			// Plays the first hint that is shown, at most 100 times, until autocomplete is
			// offered.
			for (int i = 0; i < 100 && !Globals.admin.goButtonAutoComplete.activeSelf; i++) {
				HintItem h = b.hintSystem.listHints.First(x => x.showHint);
				game.Run(h.hintType == HintSystem.HINT_TYPE.STOCK ? "tap Pile" : "tap " + h.cardSource.name);
			}
			Assert.True(b.listAllCards.All(c => c.opened));
			// Autocomplete counts one move per card still off the foundations: 80 moves with 40
			// cards up gives 92.
			int moves = b.numMoves + 52 - b.foundations.Sum(f => f.Count);
			game.Run("tap ButtonAutoComplete", "wait 5");
			Assert.True(b.IsGameFinished());
			// With the finish animation the panel waits until the animation ends.
			Assert.Equal(animation, At(game, "PanelFinishedWindow/TextTitle") == null);
			game.Run("wait " + (animation ? 9 : 1));
			Assert.Contains("PanelFinishedWindow/TextTitle  \"" + Globals.textManager.GetText("Completed") + "\"", game.Screen());
			Assert.Contains("PanelFinishedWindow/Rows/TextResultMoves  \"" + moves + "\"", game.Screen());
			Assert.Contains("PanelFinishedWindow/Rows/TextResultScore  \"" + b.numScore + "\"", game.Screen());
			Assert.Contains("PanelFinishedWindow/Rows/TextBestMoves  \"-\"", game.Screen());
			Assert.NotNull(At(game, "PanelFinishedWindow/Rows/StarBestMoves"));
			Assert.Equal(Board.BOARD_STATE.COMPLETED, b.boardState);
			// One star for the win plus the draw-1 goal's reward.
			Assert.Equal(stars + 1 + Globals.goalManager.GoalDraw1.StarReward, Globals.options.starsCount);
			int score = b.numScore;
			game.Run("tap ButtonNew", "wait 3");
			Assert.Null(At(game, "PanelFinishedWindow/TextTitle"));
			// Seven face-up cards outside the stock: a fresh deal.
			Assert.Equal(7, b.listAllCards.Count(c => c.opened && !b.stock.listCards.Contains(c)));
			string deal = b.originalCardDeal;
			// Quitting and starting again must keep the won game, the streak, the bests and the
			// deal in progress.
			game.Run("quit");
			game.Start();
			Assert.Equal((1, 1, moves, score), (Globals.goalManager.NumDeal1GamesWon, Globals.goalManager.NumCurrentStreak, Globals.goalManager.BestMoves, Globals.goalManager.BestStandardScore));
			Assert.Equal(deal, game.Board.originalCardDeal);
		}
	}

	// Job 12: standard and Vegas scores, foundation back to the tableau, undo, cumulative Vegas on the next deal; time and moves on screen.
	[Theory]
	[InlineData(1, "10", "25", "0")]
	[InlineData(2, "-$47", "-$42", "-$94")]
	public void ScoringTimeAndMovesShowOnScreen(int scoring, string afterBack, string afterUndo, string nextDeal) {
		// One ButtonScoring tap is standard, two is Vegas; the time shows and Vegas scores carry
		// over.
		string[] taps = Enumerable.Repeat("tap ButtonScoring", scoring).Concat(new[] { "tap CheckboxTime", "tap CheckboxVegasCumulative" }).ToArray();
		using (Game game = Deal(973, 1973, taps)) {
			game.Run("tap Card DIAMONDS-01", "tap Pile", "tap Pile", "tap Card CLUBS-01", "drag Card CLUBS-01 > Card DIAMONDS-02");
			string screen = game.Screen();
			Assert.Contains("TextScore  \"" + Globals.textManager.GetText("score", " ") + afterBack + "\"", screen);
			Assert.Contains("TextMoves  \"" + Globals.textManager.GetText("moves", " ") + "5\"", screen);
			Assert.Matches("TextTime  \"00:0[4-6]\"", screen);
			game.Run("key U");
			Assert.Contains("TextScore  \"" + Globals.textManager.GetText("score", " ") + afterUndo + "\"", game.Screen());
			game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonRandom", "wait 3");
			// Cumulative Vegas carries the total into the next deal: -$42 less $52 is -$94.
			// Standard starts again at 0.
			Assert.Contains("TextScore  \"" + Globals.textManager.GetText("score", " ") + nextDeal + "\"", game.Screen());
			Assert.Contains("TextTime  \"00:00\"", game.Screen());
		}
	}

	// Job 28: turning the screen (even while a hint shows) lays out the board again; the left-handed option mirrors the piles.
	[Fact]
	public void TurnsAndLeftHandedLayOutTheBoardAgain() {
		using (Game game = Deal(973, 1973)) {
			game.Run("tap Card DIAMONDS-01", "tap Pile", "key H", "orientation portrait", "wait 2");
			Assert.Equal("-270 459", At(game, Face("DIAMONDS-01")));
			Assert.Equal("-270 324", At(game, Face("CLUBS-12")));
			Assert.Equal("-90 286", At(game, Face("DIAMONDS-02")));
			Assert.Equal("-180 305", At(game, Face("DIAMONDS-12")));
			Assert.Equal("180 459", At(game, Face("SPADES-13")));
			Assert.Equal("-280 -529", At(game, "ButtonMenu"));
			game.Run("tap ButtonMenu", "tap ButtonOptions", "tap ButtonLeftHanded", "orientation landscape");
			Assert.True(Globals.options.useLeftHanded);
			// Left-handed mirrors x: the stock goes from 270 to -270, the waste from 180 to -180,
			// the first foundation from -270 to 270.
			Assert.Equal("-270 240", At(game, "Board/Stock/Pile"));
			Assert.Equal("-180 240", At(game, Face("SPADES-13")));
			Assert.Equal("270 240", At(game, Face("DIAMONDS-01")));
			Assert.Equal("-180 86", At(game, Face("DIAMONDS-12")));
		}
	}

	// Job 28: an anchor that keeps its own place on an axis adds its offset once, however often it lays out; a vertical list's
	// visible length follows the screen's height.
	[Fact]
	public void AnchorsAddTheirOffsetOnceAndFitVerticalListsToTheHeight() {
		using (Game game = new Game()) {
			tk2dUIScrollableArea area = SceneKit.Add<tk2dUIScrollableArea>(null, "List", 100f, 50f);
			area.scrollAxes = tk2dUIScrollableArea.Axes.YAxis;
			KxGuiAnchorData place = SceneKit.Place(KxGuiAnchorData.AnchorHorizontal.None, KxGuiAnchorData.AnchorVertical.None, 10f, 20f);
			place.uiScrollableArea = area;
			place.uiScrollableAreaVisibleAreaLengthSubtract = 200f;
			SceneKit.Anchor(area.gameObject, place, place);
			game.Run("orientation portrait", "wait 2", "orientation landscape", "wait 2");
			// Two layouts add the offset only once: 100 + 10 = 110 and 50 + 20 = 70.
			Assert.Equal((110f, 70f), (area.transform.localPosition.x, area.transform.localPosition.y));
			// The visible length is the screen's height less the 200 subtracted.
			Assert.Equal(Mathf.Abs(tk2dCamera.Instance.ScreenExtents.height) - 200f, area.VisibleAreaLength);
		}
	}

	// The move rules: alternating colours one lower on the tableau, same suit one higher on a foundation.
	[Theory]
	[InlineData(Card.CARD_SUIT.HEARTS, 9, Card.CARD_SUIT.SPADES, 10, true, false)]
	[InlineData(Card.CARD_SUIT.CLUBS, 9, Card.CARD_SUIT.DIAMONDS, 10, true, false)]
	[InlineData(Card.CARD_SUIT.DIAMONDS, 9, Card.CARD_SUIT.HEARTS, 10, false, false)]
	[InlineData(Card.CARD_SUIT.SPADES, 9, Card.CARD_SUIT.CLUBS, 10, false, false)]
	[InlineData(Card.CARD_SUIT.HEARTS, 8, Card.CARD_SUIT.SPADES, 10, false, false)]
	[InlineData(Card.CARD_SUIT.HEARTS, 11, Card.CARD_SUIT.SPADES, 10, false, false)]
	[InlineData(Card.CARD_SUIT.SPADES, 2, Card.CARD_SUIT.SPADES, 1, false, true)]
	[InlineData(Card.CARD_SUIT.SPADES, 3, Card.CARD_SUIT.SPADES, 1, false, false)]
	[InlineData(Card.CARD_SUIT.CLUBS, 2, Card.CARD_SUIT.SPADES, 1, false, false)]
	public void MoveRules(Card.CARD_SUIT suit, int number, Card.CARD_SUIT ontoSuit, int ontoNumber, bool tableau, bool foundation) {
		Func<Card.CARD_SUIT, int, Card> card = (s, n) => {
			Card c = new GameObject().AddComponent<Card>();
			c.cardSuit = s;
			c.cardNumber = n;
			return c;
		};
		Card drop = card(suit, number), onto = card(ontoSuit, ontoNumber);
		// Each check runs on the card below, with the dropped card as its argument.
		Assert.Equal(tableau, onto.CanCardBeMovedHere(drop));
		Assert.Equal(foundation, onto.CanFoundationCardBeMovedHere(drop));
	}
}
