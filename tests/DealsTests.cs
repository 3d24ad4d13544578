using System;
using System.IO;
using System.Linq;
using Xunit;

public class DealsTests {
	static string[] Deals(string name) {
		// The data files must use CRLF line ends; a file with LF ends alone splits into one line
		// and no deal would match.
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "deals", name + ".txt")).Split("\r\n");
	}

	// 52 different cards on the board, as the data's line gives them.
	static void AssertDealt(Game game, string[] deals) {
		// A repeated or missing card leaves fewer than 52 distinct ids.
		Assert.Equal(52, game.Board.listAllCards.Select(c => c.cardId).Distinct().Count());
		// The deal must equal one whole line of the file.
		Assert.Contains(game.Board.originalCardDeal, deals);
	}

	// Job 3: the Play screen's Winnable deals a deal from the winnable data.
	[Fact]
	public void WinnableDealsADealFromTheData() {
		using (Game game = new Game()) {
			game.Run("tap ButtonMenu", "tap ButtonPlay", "tap ButtonWinnable");
			Assert.StartsWith("1-", game.Board.winnableId);
			AssertDealt(game, Deals("winnable-001"));
		}
	}

	// Every day of the three months that the calendar shows has its daily deal.
	[Fact]
	public void EveryCalendarDayHasADailyDeal() {
		using (Game game = new Game()) {
			string[] deals = Deals("daily");
			// The file needs a line for each of the DAILY_NUM daily deals.
			Assert.True(deals.Length >= Board.DAILY_NUM);
			DateTime month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
			// From the first day two months back to the last day of this month: in April, 1
			// February to 30 April.
			for (DateTime day = month.AddMonths(-2); day < month.AddMonths(1); day = day.AddDays(1)) {
				Globals.admin.playScreenBehaviour.StartDaily(day);
				Assert.StartsWith(Board.DAILY_ID, game.Board.winnableId);
				AssertDealt(game, deals);
			}
		}
	}
}
