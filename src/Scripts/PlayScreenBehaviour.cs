/*
 * The main panel that starts deals. StartGame records the type, has the board start a random,
 * winnable or daily deal, and may then show an interstitial ad. ButtonRestart replays the current
 * deal without touching the type or the ad count.
 */
using System;
using UnityEngine;

public class PlayScreenBehaviour : NorvitiaPanel
{
	public enum GAME_TYPE
	{
		RANDOM = 0,
		WINNABLE,
		DAILY
	}

	public GAME_TYPE previousGameType = GAME_TYPE.RANDOM;
	private int gamesSinceInterstitialAd = 0;

	public override Transform GetPanelTransform()
	{
		return Globals.admin.transformPanelMainPlay;
	}

	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.MAIN;
	}

	public override void OnHide()
	{
		Globals.admin.gameMenuBehaviour.CheckActiveButton(Globals.admin.gameMenuBehaviour.SpriteButtonPlay, this);
	}

	// isAutoPlayer is true only from Admin's auto-player
	public void StartGame(GAME_TYPE gameType, bool isAutoPlayer, DateTime date, uint seedW, uint seedZ)
	{
		// Close the panels
		if (Globals.admin.currentMainPanel != null)
		{
			Globals.admin.currentMainPanel.Activate();
		}

		previousGameType = gameType;
		switch (gameType)
		{
			case GAME_TYPE.RANDOM:
				Globals.admin.board.StartRandomGame(seedW, seedZ);
				break;
			case GAME_TYPE.WINNABLE:
				Globals.admin.board.StartWinnableGame();
				break;
			case GAME_TYPE.DAILY:
				Globals.admin.board.StartDailyGame(date);
				break;
		}

		// New game interstitial ad (not for the auto-player): once numsecsadnewgame have passed since the last one, after numgamesadnewgame games
		if (!isAutoPlayer && OnlineOptions.showadnewgame == 1 && !Globals.options.kulKar
			&& NorvitiaAdSystem.Instance != null && !NorvitiaAdSystem.Instance.AbTestNotShowAds()
			&& Globals.GetDateTimeNowAsSecs() - Globals.options.lastShownInterstitialAd >= OnlineOptions.numsecsadnewgame
			&& ++gamesSinceInterstitialAd >= OnlineOptions.numgamesadnewgame && NorvitiaAdSystem.Instance.ShowInterstitial())
		{
			// The counter only advances once every earlier condition holds, that is, after the
			// cooldown since the last ad. For example, with 300 s and 3 games, the third game
			// started after the 300 s passed shows the ad. If ShowInterstitial fails, the counter
			// keeps growing and the next game tries again.
			Globals.options.lastShownInterstitialAd = Globals.GetDateTimeNowAsSecs();
			gamesSinceInterstitialAd = 0;
		}
	}

	public void StartDaily(DateTime date)
	{
		StartGame(GAME_TYPE.DAILY, false, date, 0, 0);
	}

	public void ButtonRandom()
	{
		StartGame(GAME_TYPE.RANDOM, false, DateTime.Now, 0, 0);
	}

	public void ButtonWinnable()
	{
		StartGame(GAME_TYPE.WINNABLE, false, DateTime.Now, 0, 0);
	}

	public void ButtonDaily()
	{
		Globals.admin.dailyScreenBehaviour.Activate();
	}

	public void ButtonRestart()
	{
		if (Globals.admin.currentMainPanel != null)
		{
			Globals.admin.currentMainPanel.Activate();
		}
		Globals.admin.board.RestartGame();
	}

	public void ButtonGoals()
	{
		Globals.admin.goalList.Activate();
	}
}
