/*
 * Runs a solitaire stock pile and its face-up waste. listCards holds the pile, and index marks the
 * current waste card: drawing counts index down, so the cards from index to the end have been
 * drawn, and index, index+1 and index+2 are fanned on the waste. When index drops below zero the
 * pass ends: index becomes listCards.Count, the pass counter rises and the cards fly back face
 * down. Each draw is recorded for UndoSystem with its card count, and UndoCard replays it
 * backwards.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class Stock : NorvitiaMonoBehaviour, IPointerClickHandler {
    public const float TIME_NEXT = 0.2f;

    /// <summary>
    /// Horizontal spacing between fanned waste cards; it is negated for left-handed layouts.
    /// </summary>
    public const int CARD_OFFSET = 30;

    public Transform transformWaste;

    public Transform transformDeck;

    public tk2dBaseSprite spritePile;

    public tk2dBaseSprite spriteGlow;

    public List<Card> listCards = new List<Card>();

    public Card cardPrevious;

    /// <summary>
    /// -1 before the first draw and listCards.Count after a recycle both mean the waste is empty;
    /// NextCard starts from the end of the list in either case.
    /// </summary>
    public int index = -1;

    /// <summary>
    /// Set while recycled cards fly back; NextCard and UndoCard ignore calls meanwhile.
    /// </summary>
    private bool isResetting;

    public void Setup() {
        index = -1;
        cardPrevious = null;
        HideAllStockCards(false);
    }

    public void OnOrientationChanged() {
        HideAllStockCards(false);
        HideShownStockCards();
        if (index != -1) {
            ShowCurrentCards(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        ShowNextCard();
    }

    /// <summary>
    /// Re-lays the waste, then calls SetNextZ on the card just below index, or on the last card
    /// when index is -1. Out-of-range positions are skipped.
    /// </summary>
    public void MovedCardFromStock() {
        ShowCurrentCards(false);

        int previousIndex = this.index - 1;
        Card card = null;
        if (this.index == -1)
        {
            previousIndex = this.listCards.Count - 1;
        }
        if (previousIndex >= 0 && previousIndex < this.listCards.Count)
        {
            card = this.listCards[previousIndex];
        }
        if (card != null)
        {
            card.SetNextZ();
        }
    }

    public void ShowNextCard() {
        if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING) {
            return;
        }
        if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) {
            return;
        }
        if (Globals.admin.board.draggingCard != null) {
            return;
        }        
        if (!CanResetStock(false))
        {            
            Globals.admin.messageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText("STOCK VEGAS END"), Globals.textManager.GetText("OK"), string.Empty, string.Empty, null, false);            
            return;
        }

        Globals.admin.board.hintSystem.StopShowHint();

        NextCard();
    }

    /// <summary>
    /// A recycle can be refused only under Vegas scoring: with draw-3 after two passes, and with
    /// draw-1 at any pass count of zero or more. With ignoreIndex the rule is asked alone;
    /// otherwise it applies only when index is 0.
    /// </summary>
    public bool CanResetStock(bool ignoreIndex)
    {
        if (ignoreIndex || index == 0)
        {            
            if (Globals.admin.board.currentScoring == Globals.SCORING_VEGAS)
            {                
                if (Globals.options.useDraw3 && Globals.admin.board.numStockPasses>=2)
                {
                    return false;
                }
                if (!Globals.options.useDraw3 && Globals.admin.board.numStockPasses>=0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void SetPileSprite()
    {
        spritePile.SetSprite(CanResetStock(true) ? "stock" : "stock-end");        
    }

    /// <summary>
    /// Draws one card, or up to three with draw-3, and records the count for undo. Example with 10
    /// cards and draw-3: index goes -1 → 10 → 7 (amount 3), then 4, then 1, then 0 (amount 1). The
    /// next draw takes it to -1, which recycles.
    /// </summary>
    public void NextCard() {
        int amount = 0;

        if (listCards.Count == 0 || isResetting) {
            return;
        }
        if (cardPrevious != null && cardPrevious.isFlying) {
            return;
        }        

        Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundFlip, false);
        Globals.admin.board.IncreaseMoves();

        if (index <= -1) {
            index = listCards.Count;
        }
        index--;
        amount++;
        if (Globals.options.useDraw3) {
            if (index >= 1) {
                index--;
                amount++;
            }
            if (index >= 1) {
                index--;
                amount++;
            }
        } else {
            Globals.admin.board.playingOnlyDraw3 = false;
        }
        // A recycle is always recorded as 3, so UndoCard can climb from -3 back to 0 in draw-3
        // mode.
        if (index < 0) {
            amount = 3;
        }        

        Globals.admin.board.undoSystem.AddUndo(
            Globals.options.useDraw3 ? UndoSystem.UNDO_TYPE.DREW_3 : UndoSystem.UNDO_TYPE.DREW_1,
            null, null,
            amount, 0);

        if (index >= 0) {
            ShowCurrentCards(false);
            return;
        }
        index = listCards.Count;
        Globals.admin.board.numStockPasses++;
        HideAllStockCards(true);
    }

    /// <summary>
    /// Reverses one NextCard by raising index by the recorded count, stopping at listCards.Count.
    /// Example: index 4 with indexCount 3 becomes 7, so cards 7–9 fly back onto the waste and cards
    /// 4–6 fly back to the pile.
    /// </summary>
    public void UndoCard(bool useDraw3, int indexCount) {
        if (isResetting) {
            return;
        }
        if (cardPrevious != null && cardPrevious.isFlying) {
            return;
        }
        // index equal to Count means the last draw was a recycle, so index restarts below zero and
        // the pass counter goes back down.
        if (index == listCards.Count) {
            index = (useDraw3 ? -3 : -1);
            Globals.admin.board.numStockPasses--;
        }
        index++;
        if (useDraw3) {
            if (indexCount >= 2 && index < listCards.Count) {
                index++;
            }
            if (indexCount >= 3 && index < listCards.Count) {
                index++;
            }
        }
        if (index <= listCards.Count) {
            if (index == 0) HideShownStockCards(); // a recycle undone: every card is on the waste again
            ShowCurrentCards(true);
        } else {
            index = (useDraw3 ? -3 : -1);
            HideAllStockCards(true);
        }
    }

    private void ShowCurrentCardsHide(int cardIndex) {
        if (cardIndex >= 0 && cardIndex < listCards.Count) {
            listCards[cardIndex].MoveToStock();
        }
    }

    private void ShowCurrentCardsFlyHide(int cardIndex) {
        if (cardIndex >= 0 && cardIndex < listCards.Count) {
            listCards[cardIndex].MoveFlyToStock();
        }
    }

    /// <summary>
    /// Turns the card face up, enables its collider, calls SetNextZ and flies it to the waste
    /// position shifted by CARD_OFFSET × multiply. Cards that are out of range or already flying
    /// are left alone.
    /// </summary>
    private void ShowCurrentCardsFly(int cardIndex, int multiply) {
        int offset = Globals.options.useLeftHanded ? CARD_OFFSET * -1 : CARD_OFFSET;
        if (cardIndex >= 0 && cardIndex < listCards.Count && !listCards[cardIndex].isFlying) {
            listCards[cardIndex].spriteBack.gameObject.SetActive(false);
            listCards[cardIndex].spriteCard.gameObject.SetActive(true);
            listCards[cardIndex].SetNextZ();
            listCards[cardIndex].SetCollider(true, null);
            listCards[cardIndex].FlyCard(transformWaste.localPosition - new Vector3(offset * multiply, 0f, 0f), null, false, false, false, TIME_NEXT, 0f, true);
        }
    }

    /// <summary>
    /// Lays out the waste around index. Cards index+3 to index+6 go back through MoveToStock, and
    /// index+2 and index+1 fan out behind the current card. The current card is handled last and
    /// becomes cardPrevious. On undo the three cards below index also fly back to the pile.
    /// </summary>
    public void ShowCurrentCards(bool isUndo) {
        ShowCurrentCardsHide(index + 3);
        ShowCurrentCardsHide(index + 4);
        ShowCurrentCardsHide(index + 5);
        ShowCurrentCardsHide(index + 6);
        ShowCurrentCardsFly(index + 2, 2);
        ShowCurrentCardsFly(index + 1, 1);
        if (index >= 0 && index < listCards.Count) {
            cardPrevious = listCards[index];
        }
        ShowCurrentCardsFly(index, 0);
        if (isUndo) {
            ShowCurrentCardsFlyHide(index - 1);
            ShowCurrentCardsFlyHide(index - 2);
            ShowCurrentCardsFlyHide(index - 3);
        }
        SetPileSprite();
    }

    /// <summary>
    /// Resets the cards from index to the end: both sprites hidden, scale restored, collider off
    /// and moved straight to the deck position. Does nothing while index is -1.
    /// </summary>
    public void HideShownStockCards() {
        if (index == -1) {
            return;
        }
        for (int i = index; i < listCards.Count; i++) {
            if (listCards[i] != null) {
                listCards[i].spriteCard.gameObject.SetActive(false);
                listCards[i].spriteBack.gameObject.SetActive(false);
                listCards[i].spriteCard.transK.localScale = Vector3.one;
                listCards[i].spriteBack.transK.localScale = Vector3.one;
                listCards[i].SetCollider(false, null);
                listCards[i].trans.localPosition = transformDeck.localPosition;
                listCards[i].SetNextZ();
            }
        }
    }
    
    public void HideAllStockCards(bool doFly) {
        for (int i = 0; i < listCards.Count; i++)
        {
            if (listCards[i] != null)
            {
                listCards[i].spriteCard.gameObject.SetActive(false);
                listCards[i].spriteBack.gameObject.SetActive(true);
                listCards[i].spriteCard.transK.localScale = Vector3.one;
                listCards[i].spriteBack.transK.localScale = Vector3.one;
                listCards[i].SetCollider(false, null);
                if (doFly)
                {
                    listCards[i].SetNextZ();
                    listCards[i].FlyCard(transformDeck.localPosition, null, false, false, false, TIME_NEXT, 0f, true);
                }
                else
                {
                    listCards[i].trans.localPosition = transformDeck.localPosition;
                    listCards[i].SetNextZ();
                }
            }
        }
        if (doFly) {
            StartCoroutine(ThreadHideAllStockCards());
        }
    }

    /// <summary>
    /// Blocks drawing and undo for 0.25 s, then disables every collider again after the flights.
    /// </summary>
    private IEnumerator ThreadHideAllStockCards() {
        isResetting = true;
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < listCards.Count; i++) {
            if (listCards[i] != null) {
                listCards[i].SetCollider(false, null);
            }
        }
        isResetting = false;
    }
}
