/*
 * Drives a star-count panel that slides in, plays a sound and a scale pulse for each queued star
 * award in turn, then slides out and saves. AddStars raises Globals.options.starsCount at once but
 * queues the amount. Update takes one queued amount per pulse and adds it to originalStarsCount,
 * the figure on the label, so the label catches up step by step. The three tween fields double as
 * busy flags cleared by their completion callbacks, and Show, Hide and Update only start a tween
 * while the relevant ones are null.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

using UnityEngine;

public class StarsBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelStars;
    public AudioSource StarAudioSource;

    public Tween tweenFadeIn;
    public Tween tweenFadeOut;
    public Sequence tweenSequence;

    public bool isShowing;

    public List<int> ListQueuedPopups = new List<int>();

    /// <summary>
    /// -1 means not yet captured, and Show or AddStars copies the saved total before adding.
    /// Example: with a total of 10, AddStars(3) sets the total to 13 while the label still reads 10
    /// until Update adds the 3.
    /// </summary>
    public int originalStarsCount = -1;
    public int lastSubmittedStars = -1;

    public void Show()
    {
        Globals.admin.transformPanelStars.gameObject.SetActive(true);

        if (originalStarsCount == -1)
        {
            originalStarsCount = Globals.options.starsCount;
        }

        if (!isShowing)
        {
            isShowing = true;

            // A Show during the slide-out kills it, and the null check below then starts a fresh
            // slide-in.
            if (tweenFadeOut != null)
            {
                tweenFadeOut.Kill();
                tweenFadeOut = null;
            }

            if (tweenFadeIn == null && tweenSequence == null && tweenFadeOut == null)
            {
                SetTextStars();
                Globals.admin.transformPanelStars.SetWithCurrentZ(Admin.POSITION_BOTTOM_SMALL_PANEL_HIDE);

                tweenFadeIn = Globals.admin.transformPanelStars.DOLocalMove(new Vector3(0f, 0f, Globals.admin.transformPanelStars.localPosition.z), 1f, false).SetEase(Ease.OutSine).SetAutoKill(true).OnComplete(TweenCompleteFadeIn);
            }
        }
    }

    public void Hide()
    {
        if (isShowing && tweenSequence == null && tweenFadeIn == null)
        {
            // Cleared so the next Show re-reads the saved total.
            originalStarsCount = -1;
            isShowing = false;
            tweenFadeOut = Globals.admin.transformPanelStars.DOLocalMove(new Vector3(Admin.POSITION_BOTTOM_SMALL_PANEL_HIDE.x, Admin.POSITION_BOTTOM_SMALL_PANEL_HIDE.y, Globals.admin.transformPanelStars.localPosition.z), 1f, false).SetEase(Ease.OutSine).SetAutoKill(true).OnComplete(TweenCompleteFadeOut);
        }
    }

    public void AddStars(int addStars)
    {
        if (originalStarsCount == -1)
        {
            originalStarsCount = Globals.options.starsCount;
        }

        Globals.options.starsCount += addStars;
        ListQueuedPopups.Add(addStars);

        if (!isShowing)
        {
            Show();
        }
    }

    private void Update()
    {
        if (ListQueuedPopups.Count != 0 && tweenFadeIn == null && tweenFadeOut == null && tweenSequence == null)
        {
            originalStarsCount += ListQueuedPopups[0];
            SetTextStars();

            StarAudioSource.clip = Globals.admin.soundCore.SoundStar;
            Globals.admin.soundCore.PlaySound(StarAudioSource);

            tweenSequence = DOTween.Sequence();
            tweenSequence.OnComplete(OnCompleteTweenSequence);
            tweenSequence.Append(LabelStars.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.InOutSine));
            tweenSequence.Append(LabelStars.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutSine));
            tweenSequence.Play();
        }
    }

    private void SetTextStars()
    {
        LabelStars.text = originalStarsCount.ToString();
        LabelStars.maxChars = LabelStars.text.Length;
        LabelStars.Commit();
    }

    private void OnCompleteTweenSequence()
    {
        // The amount stays queued until its pulse ends, so Update cannot start the next one early;
        // the last one triggers Hide.
        ListQueuedPopups.RemoveAt(0);
        tweenSequence = null;

        if (ListQueuedPopups.Count == 0)
        {
            Hide();
        }
    }

    public void TweenCompleteFadeIn()
    {
        tweenFadeIn = null;
    }

    public void TweenCompleteFadeOut()
    {
        tweenFadeOut = null;
        Globals.admin.transformPanelStars.gameObject.SetActive(false);
        Globals.saveManager.Save(true);
    }
}
