using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
	// Job 1: SceneLoad then SceneMain; the first launch deals a game and shows the welcome tips.
	[Fact]
	public void FirstLaunchDealsAndShowsTheWelcomeTips() {
		using (Game game = new Game()) {
			Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
			// 28 tableau cards are 1 + 2 + ... + 7 over the seven columns.
			Assert.Equal(28, game.Board.arrayTableauCards.Sum(c => 1 + c.GetAllChildren().Count));
			Assert.Equal(24, game.Board.stock.listCards.Count);
			Assert.Equal(7, game.Board.listAllCards.Count(c => c.opened && !game.Board.stock.listCards.Contains(c)));
			Assert.Contains("PanelTipsBox/TextPage  \"1 / 5\"", game.Screen());
			// a later launch, even after the game set one of its static lists to null, brings the deal back
			int[] tops = game.Board.arrayTableauCards.Select(c => c.cardId).ToArray();
			game.Run("quit");
			// Set to null so the check below shows that the start fills the list again.
			Globals.listLocalizeText = null;
			game.Start();
			Assert.Equal(tops, game.Board.arrayTableauCards.Select(c => c.cardId));
			Assert.NotEmpty(Globals.listLocalizeText);
		}
	}
}
