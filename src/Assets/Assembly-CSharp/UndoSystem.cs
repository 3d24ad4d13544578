/*
 * Keeps a stack of recorded moves and replays the newest one backwards. AddCardUndo classifies a
 * moved card by where it came from before AddUndo stores it; draws are added straight through
 * AddUndo. Undo pops the last item and hands draws to Stock.UndoCard. It reinserts waste cards
 * into the stock list, moves other cards back onto their former parent card, tableau slot or
 * foundation, and then subtracts the recorded score. The undo button is dimmed after Setup and
 * when the last item is popped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UndoSystem {
    public enum UNDO_TYPE {
        NONE,
        CARD,
        TABLEAU,
        FOUNDATION,
        STOCK,
        DREW_1,
        DREW_3
    }

    public List<UndoItem> listUndoItems = new List<UndoItem>();

    private Card cardWaitingFly;

    private bool isUndoing;

    public void Setup() {
        Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1f, 1f, 1f, 0.25f);
        listUndoItems.Clear();
    }

    /// <summary>
    /// Checks run in order: the current waste card, the top card of a foundation, the top card of a
    /// tableau slot, and otherwise a card that sat on another card.
    /// </summary>
    public void AddCardUndo(Card dropCard, int score) {
        if (dropCard.IsCardCurrentStockCard()) {
            AddUndo(UNDO_TYPE.STOCK, dropCard, null, -1, score);
        } else if (dropCard.IsCardInTopFoundationList() != -1) {
            AddUndo(UNDO_TYPE.FOUNDATION, dropCard, dropCard.cardParent, dropCard.IsCardInTopFoundationList(), score);
        } else if (dropCard.IsCardTopTableauSlot()) {
            AddUndo(UNDO_TYPE.TABLEAU, dropCard, dropCard.cardParent, dropCard.GetCardTableauSlotIndex(), score);
        } else {
            AddUndo(UNDO_TYPE.CARD, dropCard, dropCard.cardParent, -1, score);
        }
    }

    public void AddUndo(UNDO_TYPE undoFrom, Card cardSource, Card cardMoveFrom, int indexFrom, int score) {
        Globals.admin.board.startedTime = true;
        Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1f, 1f, 1f, 1f);
        UndoItem undoItem = new UndoItem();
        undoItem.undoFrom = undoFrom;
        undoItem.cardSource = cardSource;
        undoItem.cardMoveFrom = cardMoveFrom;
        undoItem.indexFrom = indexFrom;
        undoItem.score = score;
        // Remembers whether the former parent was face up, so UndoToCard closes it again when it
        // was face down.
        undoItem.cardMoveFromOpened = undoItem.cardMoveFrom != null && undoItem.cardMoveFrom.opened;
        listUndoItems.Add(undoItem);
    }

    public void Undo() {
        if (Globals.admin.board.isCardFlying) {
            return;
        }
        // Undo waits while the card moved by the previous undo is still flying, and while
        // isUndoing is set.
        if (cardWaitingFly != null && cardWaitingFly.isFlying) {
            return;
        }
        if (isUndoing) {
            return;
        }
        cardWaitingFly = null;
        if (listUndoItems.Count < 1) {
            return;
        }
        UndoItem undoItem = listUndoItems[listUndoItems.Count - 1];
        cardWaitingFly = undoItem.cardSource;
        isUndoing = true;
        listUndoItems.Remove(undoItem);
        if (listUndoItems.Count == 0) {
            Globals.admin.gameMenuBehaviour.SpriteButtonUndo.color = new Color(1f, 1f, 1f, 0.25f);
        }
        switch(undoItem.undoFrom)
        {
            case UNDO_TYPE.DREW_1:
            case UNDO_TYPE.DREW_3:
            {
                Globals.admin.board.stock.UndoCard(undoItem.undoFrom == UNDO_TYPE.DREW_3, undoItem.indexFrom);
                // The next undo will wait for the card now on top of the waste.
                cardWaitingFly = Globals.admin.board.stock.cardPrevious;
                Globals.admin.board.IncreaseMoves();
                Globals.admin.PlaySoundClip(Globals.admin.soundCore.SoundFlip, false);
                break;
            }
            case UNDO_TYPE.STOCK:
            {
                undoItem.cardSource.PositionChildCards(true);
                undoItem.cardSource.trans.SetZ(undoItem.cardSource.trans.localPosition.z - 0.00002f);
                undoItem.cardSource.MovedCard(Globals.admin.board.stock.transformWaste.localPosition, null);
                try
                {
                    // Inserting at stock.index makes the card the current waste card again. An
                    // index outside 0..Count makes Insert throw; that is swallowed and the list
                    // stays unchanged.
                    Globals.admin.board.stock.listCards.Insert(Globals.admin.board.stock.index, undoItem.cardSource);
                }
                catch (Exception)
                {
                }
                Globals.admin.board.stock.ShowCurrentCards(false);
                break;
            }
            case UNDO_TYPE.CARD:
            case UNDO_TYPE.TABLEAU:
            case UNDO_TYPE.FOUNDATION:
            {
                if (undoItem.cardMoveFrom != null) {
                    UndoToCard(undoItem);
                } else {
                    // With no parent card, only FOUNDATION and TABLEAU items move; a CARD item
                    // moves nothing.
                    if (undoItem.undoFrom == UNDO_TYPE.FOUNDATION) {
                        UndoToFoundation(undoItem);
                    } else if (undoItem.undoFrom == UNDO_TYPE.TABLEAU) {
                        UndoToTableau(undoItem);
                    }
                }
                break;
            }
        }
        // Example: a move recorded with score 5 calls IncreaseScore(-5).
        if (undoItem.score != 0) {
            Globals.admin.board.IncreaseScore(-undoItem.score);
        }
        Globals.admin.StartCoroutine(ThreadWaitForUndo());
        if (Globals.goalManager != null) {
            Globals.goalManager.UndosUsed++;
        }
    }

    /// <summary>
    /// Doubles Time.timeScale for the wait, so 0.45 s of scaled time passes in about 0.225 s of
    /// real time. Then it restores the old scale and allows the next undo.
    /// </summary>
    private IEnumerator ThreadWaitForUndo() {
        float oldTimeScale = Time.timeScale;
        Time.timeScale = 2f;
        yield return new WaitForSeconds(0.45f);
        isUndoing = false;
        Time.timeScale = oldTimeScale;
    }

    private void UndoToCard(UndoItem ui) {
        ui.cardSource.PositionChildCards(true);
        // The card is placed at the parent's position minus the open-card Y offset, or the closed
        // offset when the parent was face down.
        ui.cardSource.MovedCard(ui.cardMoveFrom.trans.localPosition - new Vector3(0f, ui.cardMoveFromOpened ? Globals.admin.board.GetCardOffsetY(ui.cardMoveFrom) : Board.CARD_OFFSET_CLOSED_Y, 0f), ui.cardMoveFrom);
        ui.cardMoveFrom.SetChildCard(ui.cardSource);
        if (!ui.cardMoveFromOpened) {
            ui.cardMoveFrom.SetClosed();
        }
    }

    /// <summary>
    /// Puts the card back on the tableau slot recorded in indexFrom and stores it as that column's
    /// first card; -1 or a missing slot does nothing.
    /// </summary>
    private void UndoToTableau(UndoItem ui) {
        if (ui.indexFrom != -1) {
            TableauSlot tableauSlot = Globals.admin.board.arrayTableauSlots[ui.indexFrom];
            if (tableauSlot != null) {
                ui.cardSource.PositionChildCards(true);
                ui.cardSource.MovedCard(tableauSlot.trans.localPosition, null);
                Globals.admin.board.arrayTableauCards[ui.indexFrom] = ui.cardSource;
            }
        }
    }

    /// <summary>
    /// Works the same way for a foundation, appending the card to that foundation's list.
    /// </summary>
    private void UndoToFoundation(UndoItem ui) {
        if (ui.indexFrom != -1) {
            FoundationSlot foundationSlot = Globals.admin.board.arrayFoundationSlots[ui.indexFrom];
            if (foundationSlot != null) {
                ui.cardSource.PositionChildCards(true);
                ui.cardSource.MovedCard(foundationSlot.trans.localPosition, null);
                Globals.admin.board.foundations[ui.indexFrom].Add(ui.cardSource);
            }
        }
    }
}
