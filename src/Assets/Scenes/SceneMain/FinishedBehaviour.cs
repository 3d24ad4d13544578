/*
 * Fills the end-of-game results panel from the board and goal manager, then animates its stars.
 * Show sets the title (date-prefixed for a daily deal), writes this game's time, moves and score
 * beside the stored bests, and hides the score rows when scoring is off. It starts looping pulse
 * tweens on each record star that this game earns: for time and moves, when it beats the stored
 * best or none is stored yet. The completion star is queued in ListStars and popped in one second
 * later by ProcessStar, whose tween completion calls TweenComplete to process the next queued star
 * and play a sound. ResetTweens kills the three shared pulse sequences before new ones are built
 * and before the panel closes.
 */
using System.Collections.Generic;
using DG.Tweening;
using System;

public class FinishedBehaviour : UnityEngine.MonoBehaviour
{
    public tk2dTextMesh TextTitle;
    public tk2dBaseSprite StarCompleted1;
    public tk2dBaseSprite StarBestTime;
    public tk2dBaseSprite StarBestMoves;
    public tk2dBaseSprite StarBestScore;

    public tk2dTextMesh TextResultTime;
    public tk2dTextMesh TextResultMoves;
    public tk2dTextMesh TextResultScore;

    public tk2dTextMesh TextBestTime;
    public tk2dTextMesh TextBestMoves;
    public tk2dTextMesh TextBestScore;

    public UnityEngine.GameObject GoLabelScore;
    public UnityEngine.GameObject GoRows;

    public KxGuiAnchor anchorStarTime;
    public KxGuiAnchor anchorStarMoves;
    public KxGuiAnchor anchorStarScore;

    public tk2dBaseSprite SpriteButtonNext;

    /// <summary>
    /// Looping pulse sequences, null when not running; ResetTweens kills and clears them.
    /// </summary>
    Sequence TweenBestTime;
    Sequence TweenBestMoves;
    Sequence TweenBestScore;

    /// <summary>
    /// Set by Show; while true, ButtonNew refuses to start a new game.
    /// </summary>
    bool isDailyDeal;
    /// <summary>
    /// Stars still waiting to pop in, consumed from the front by ProcessStar; Show clears it and
    /// adds only StarCompleted1.
    /// </summary>
    List<tk2dBaseSprite> ListStars = new List<tk2dBaseSprite>();

    public void Show()
    {
        isDailyDeal = Globals.admin.board.winnableId.Trim().StartsWith(Board.DAILY_ID);
        // Alpha 0.15 dims the next button on a daily deal, where ButtonNew does nothing.
        SpriteButtonNext.color = isDailyDeal ? new UnityEngine.Color(1f, 1f, 1f, 0.15f) : UnityEngine.Color.white;
        // A dailyDate of -1 skips the date prefix and falls through to the plain title.
        if (isDailyDeal && (Globals.admin.board.dailyDate != -1))
        {
            DateTime dt = Globals.GetIntDateAsDateTime(Globals.admin.board.dailyDate);
            // The month name is looked up by a two-digit key, e.g. month 3, day 7 gives the text
            // for "MONTH 03" followed by " 7".
            string sDate = string.Format("{0} {1}", Globals.textManager.GetText("MONTH " + dt.Month.ToString("D2"), string.Empty), dt.Day);
            TextTitle.text = sDate + " - " + Globals.textManager.GetText("Completed");
            // maxChars is sized to the exact text length so the whole string fits before Commit
            // rebuilds the mesh.
            TextTitle.maxChars = TextTitle.text.Length;
            TextTitle.Commit();
        }
        else
        {
            TextTitle.text = Globals.textManager.GetText("Completed");
            TextTitle.maxChars = TextTitle.text.Length;
            TextTitle.Commit();
        }

        ListStars.Clear();
        ListStars.Add(StarCompleted1);
        // The star starts invisible; ProcessStar fades it in after the one-second delay.
        StarCompleted1.color = Globals.COLOR_INVISIBLE;
        // Invoke resolves the method by name, so this string must match ProcessStar exactly.
        Invoke("ProcessStar", 1.0f);

        int scorePostGame = Globals.admin.board.numScore;
        // Cumulative Vegas adds the running vegasScore total to this game's score; the sum is used
        // both for display and for the record comparison below.
        if ((Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) && Globals.options.vegasCumulative)
        {
            scorePostGame = scorePostGame + Globals.options.vegasScore;
        }

        // boardTime is truncated to whole seconds, e.g. 125.7 becomes 125, shown as "02:05".
        TextResultTime.text = string.Format("{0:00}:{1:00}", (int)Globals.admin.board.boardTime / 60, (int)Globals.admin.board.boardTime % 60);
        TextResultTime.maxChars = TextResultTime.text.Length;
        TextResultTime.Commit();
        TextResultMoves.text = Globals.admin.board.numMoves.ToString();
        TextResultMoves.maxChars = TextResultMoves.text.Length;
        TextResultMoves.Commit();
        TextResultScore.text = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? Globals.admin.board.GetDollarString(scorePostGame) : scorePostGame.ToString();
        TextResultScore.maxChars = TextResultScore.text.Length;
        TextResultScore.Commit();

        TextBestTime.text = (Globals.goalManager.BestTime == GoalManager.LOWEST_DEFAULT) ? "--:--" : string.Format("{0:00}:{1:00}", Globals.goalManager.BestTime / 60, Globals.goalManager.BestTime % 60);
        TextBestTime.maxChars = TextBestTime.text.Length;
        TextBestTime.Commit();
        TextBestMoves.text = (Globals.goalManager.BestMoves == GoalManager.LOWEST_DEFAULT) ? "-" : Globals.goalManager.BestMoves.ToString();
        TextBestMoves.maxChars = TextBestMoves.text.Length;
        TextBestMoves.Commit();
        int highestScore = (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? Globals.goalManager.BestVegasScore : Globals.goalManager.BestStandardScore;
        // "No record yet" has a different marker per mode: -52 for Vegas, 0 otherwise; either
        // shows "-".
        bool isNoScore = (((Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) && (highestScore == -52)) || ((Globals.admin.board.currentScoring != Globals.SCORING_VEGAS) && (highestScore == 0)));
        TextBestScore.text = isNoScore ? "-" : ((Globals.admin.board.currentScoring == Globals.SCORING_VEGAS) ? Globals.admin.board.GetDollarString(highestScore) : highestScore.ToString());
        TextBestScore.maxChars = TextBestScore.text.Length;
        TextBestScore.Commit();

        if (Globals.admin.board.currentScoring == Globals.SCORING_NONE)
        {
            TextResultScore.gameObject.SetActive(false);
            TextBestScore.gameObject.SetActive(false);
            GoLabelScore.SetActive(false);
            // With the score row hidden, the remaining rows are shifted down by 15 units.
            GoRows.transform.SetY(-15f);
        }
        else
        {
            TextResultScore.gameObject.SetActive(true);
            TextBestScore.gameObject.SetActive(true);
            GoLabelScore.SetActive(true);
            GoRows.transform.SetY(0f);
        }

        // Previous sequences are killed first so a repeated Show does not stack a second pulse on
        // the same transforms.
        ResetTweens();

        // Strictly lower is required, so a tie earns no star, e.g. 90 seconds against a best of
        // 90.
        if ((Globals.goalManager.BestTime == GoalManager.LOWEST_DEFAULT) || ((int)Globals.admin.board.boardTime < Globals.goalManager.BestTime))
        {
            StarBestTime.gameObject.SetActive(true);
            // Scale is reset to 1 so each pulse starts from base size.
            StarBestTime.transK.localScale = UnityEngine.Vector3.one;
            anchorStarTime.Setup();
            TweenBestTime = DOTween.Sequence();
            TweenBestTime.Append(StarBestTime.transK.DOScale(new UnityEngine.Vector3(1.3f, 1.3f, 1.3f), 1.0f).SetEase(Ease.InOutSine));
            TweenBestTime.Append(StarBestTime.transK.DOScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 1.0f).SetEase(Ease.InOutSine));
            // Grows to 1.3 over one second, shrinks back over one second; -1 repeats it
            // indefinitely until ResetTweens kills it.
            TweenBestTime.SetLoops(-1, LoopType.Yoyo);
            TweenBestTime.Play();
        }
        else
        {
            StarBestTime.gameObject.SetActive(false);
        }

        if ((Globals.goalManager.BestMoves == GoalManager.LOWEST_DEFAULT) || (Globals.admin.board.numMoves < Globals.goalManager.BestMoves))
        {
            StarBestMoves.gameObject.SetActive(true);
            StarBestMoves.transK.localScale = UnityEngine.Vector3.one;
            anchorStarMoves.Setup();
            TweenBestMoves = DOTween.Sequence();
            TweenBestMoves.Append(StarBestMoves.transK.DOScale(new UnityEngine.Vector3(1.3f, 1.3f, 1.3f), 1.0f).SetEase(Ease.InOutSine));
            TweenBestMoves.Append(StarBestMoves.transK.DOScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 1.0f).SetEase(Ease.InOutSine));
            TweenBestMoves.SetLoops(-1, LoopType.Yoyo);
            TweenBestMoves.Play();
        }
        else
        {
            StarBestMoves.gameObject.SetActive(false);
        }

        // The score star appears only when scoring is on and scorePostGame is strictly above the
        // stored best; with cumulative Vegas this compares the summed total.
        if (Globals.admin.board.currentScoring == Globals.SCORING_NONE)
        {
            StarBestScore.gameObject.SetActive(false);
        }
        else if (scorePostGame > highestScore)
        {
            StarBestScore.gameObject.SetActive(true);
            StarBestScore.transK.localScale = UnityEngine.Vector3.one;
            anchorStarScore.Setup();
            TweenBestScore = DOTween.Sequence();
            TweenBestScore.Append(StarBestScore.transK.DOScale(new UnityEngine.Vector3(1.3f, 1.3f, 1.3f), 1.0f).SetEase(Ease.InOutSine));
            TweenBestScore.Append(StarBestScore.transK.DOScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 1.0f).SetEase(Ease.InOutSine));
            TweenBestScore.SetLoops(-1, LoopType.Yoyo);
            TweenBestScore.Play();
        }
        else
        {
            StarBestScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Kill(true) completes each sequence before killing it, and nulling the field lets a later
    /// call skip it.
    /// </summary>
    public void ResetTweens()
    {
        if (TweenBestTime != null)
        {
            TweenBestTime.Kill(true);
            TweenBestTime = null;
        }
        if (TweenBestMoves != null)
        {
            TweenBestMoves.Kill(true);
            TweenBestMoves = null;
        }
        if (TweenBestScore != null)
        {
            TweenBestScore.Kill(true);
            TweenBestScore = null;
        }
    }

    /// <summary>
    /// Pops the front star, starts it invisible at double scale, then shrinks it to 1 and fades it
    /// to white over 0.5 seconds; on an empty list it does nothing, which ends the chain.
    /// </summary>
    public void ProcessStar()
    {
        if (ListStars.Count > 0)
        {
            ListStars[0].color = Globals.COLOR_INVISIBLE;
            ListStars[0].scale = new UnityEngine.Vector3(2f, 2f, 2f);
            ListStars[0].gameObject.SetActive(true);
            // Only the scale tween carries OnComplete, so the chain advances exactly once per
            // star.
            ListStars[0].DOScale(UnityEngine.Vector3.one, 0.5f).SetEase(Ease.InExpo).OnComplete(TweenComplete);
            ListStars[0].DOColor(UnityEngine.Color.white, 0.5f).SetEase(Ease.Linear);
            // The star is removed now, before its tween finishes, so TweenComplete sees the next
            // entry.
            ListStars.RemoveAt(0);
        }
    }

    /// <summary>
    /// Runs as each star lands: queues the next star, then plays the star sound.
    /// </summary>
    public void TweenComplete()
    {
        ProcessStar();
        Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundGotStar, false);
    }

    #region buttons

    public void ButtonClose()
    {
        ResetTweens();
        Globals.admin.HidePanelFinished();
    }

    /// <summary>
    /// Daily deals cannot start a new game here; otherwise the tweens are stopped, the panel
    /// hidden, and a game of the previous type started at the current time.
    /// </summary>
    public void ButtonNew()
    {
        if (isDailyDeal)
        {
            return;
        }
        ResetTweens();
        Globals.admin.HidePanelFinished();
        Globals.admin.playScreenBehaviour.StartGame(Globals.admin.playScreenBehaviour.previousGameType, false, System.DateTime.Now, 0, 0);
    }

    #endregion
}
