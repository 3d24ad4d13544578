using System;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class GameplayTests {
	readonly ITestOutputHelper log;
	public GameplayTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Explore() {
		var sw = System.Diagnostics.Stopwatch.StartNew();
		using (Game game = new Game()) {
			log.WriteLine("start " + sw.ElapsedMilliseconds);
			game.Run("tap PanelTipsBox/ButtonClose", "tap PanelBarGameMenu/ButtonClose");
			game.Board.StartRandomGame(12345, 67890);
			game.Run("wait 4");
			log.WriteLine(game.Board.originalCardDeal);
			log.WriteLine(game.Screen());
			log.WriteLine("end " + sw.ElapsedMilliseconds);
		}
	}
}
