using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class GameplayTests {
	readonly ITestOutputHelper log;
	public GameplayTests(ITestOutputHelper log) { this.log = log; }

	string State(Game g) {
		Board b = g.Board;
		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < 7; i++) {
			Card c = b.arrayTableauCards[i];
			sb.Append("T" + i + ":");
			for (; c != null; c = c.cardChild) sb.Append(" " + c.name.Substring(5) + (c.opened ? "" : "*") + "@" + c.transform.localPosition.y.ToString("0"));
			sb.AppendLine();
		}
		for (int i = 0; i < 4; i++) sb.AppendLine("F" + i + ": " + string.Join(" ", b.foundations[i].Select(c => c.name.Substring(5))));
		sb.AppendLine("stock idx " + b.stock.index + " n " + b.stock.listCards.Count + " passes " + b.numStockPasses + " moves " + b.numMoves + " score " + b.numScore + " undo " + b.undoSystem.listUndoItems.Count);
		sb.AppendLine("hints: " + string.Join(", ", b.hintSystem.listHints.Select(h => h.hintType + "/" + h.hintTargetType + " " + (h.cardSource ? h.cardSource.name.Substring(5) : "") + ">" + (h.cardTarget ? h.cardTarget.name.Substring(5) : h.index.ToString()) + " " + h.hintScore + (h.showHint ? "" : "(no)"))));
		return sb.ToString();
	}

	void Step(Game game, params string[] cmds) {
		foreach (string cmd in cmds) log.WriteLine("> " + cmd + "\n" + game.Run(cmd));
		log.WriteLine(State(game));
	}
	string Waste(Game g) {
		return string.Join(" ", g.Screen().Split('\n').Where(l => l.Contains("240  Board/Cards") && l.Contains("SpriteCard")).Select(l => l.Trim()));
	}

	[Fact]
	public void Explore() {
		using (Game game = new Game()) {
			game.Run("tap PanelTipsBox/ButtonClose", "tap PanelBarGameMenu/ButtonClose");
			Board b = game.Board;
			for (uint s = 1; s < 200; s++) {
				b.StartRandomGame(s, s + 1000);
				if (b.hintSystem.listHints.Count == 1 && b.hintSystem.listHints[0].hintType == HintSystem.HINT_TYPE.STOCK) { log.WriteLine("stock hint seed " + s); break; }
			}
			game.Run("wait 4", "key H");
			log.WriteLine(game.Screen());
			game.Run("wait 2");
			log.WriteLine(game.Screen());
			b.StartRandomGame(973, 1973);
			game.Run("wait 4");
			Step(game, "drag Card SPADES-04 > FoundationSlot1", "drag Card DIAMONDS-02 > Card DIAMONDS-01", "drag Card DIAMONDS-02 > Card CLUBS-03", "drag Card SPADES-07 > Card CLUBS-03");
			Step(game, "tap Pile", "tap Pile", "drag Card CLUBS-01 > Card HEARTS-12", "drag Card CLUBS-01 > Card HEARTS-13");
		}
	}
}
static class X { public static Admin Admin(this Game g) { return Globals.admin; } }
