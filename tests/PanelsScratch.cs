using System.Linq;
using Xunit;
using Xunit.Abstractions;
public class PanelsScratch {
	readonly ITestOutputHelper log;
	public PanelsScratch(ITestOutputHelper log) { this.log = log; }
	[Fact]
	public void Stars() {
		using (Game game = new Game()) {
			game.Run("tap PanelTipsBox/ButtonClose");
			game.Board.FinishedGame();
			for (int i = 0; i < 8; i++) log.WriteLine(string.Join(" | ", game.Run("screen").Split('\n').Where(l => l.Contains("PanelStars") || l.Contains("Popup"))));
			log.WriteLine(Globals.options.starsCount.ToString());
		}
	}
}
