/*
 * Acts as the click and drop target for the base of a tableau column. A click opens the game menu.
 * A drop is handled only during play, outside autocomplete and dealing. A stock card that is not
 * the current waste card is ignored. If the column already holds cards, the drop is forwarded to
 * its last card's drop handler; when that last card is the dropped card itself, the card flies
 * back instead. Otherwise only a King moves into the column, and any other card flies back to its
 * currentPosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TableauSlot : NorvitiaMonoBehaviour, IDropHandler, IPointerClickHandler {
    public int index;

    public BoxCollider boxCollider;

    public bool smallCardOffset;

    public void OnPointerClick(PointerEventData eventData) {
        if (Globals.admin.gameMenuBehaviour != null) {
            Globals.admin.gameMenuBehaviour.Activate();
        }
    }

    public void OnDrop(PointerEventData eventData) {
        if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING) {
            return;
        }
        if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing) {
            return;
        }
        if (eventData.pointerDrag != null) {
            Card droppedCard = eventData.pointerDrag.GetComponent<Card>();
            if (droppedCard != null) {
                if (droppedCard.IsCardInStockList() && !droppedCard.IsCardCurrentStockCard()) {
                    return;
                }
                if (Globals.admin.board.arrayTableauCards[index] != null) {
                    Card card = Globals.admin.board.arrayTableauCards[index].FindLastChildCard();
                    if (card != null && card != droppedCard) {
                        ExecuteEvents.Execute<IDropHandler>(card.gameObject, eventData, ExecuteEvents.dropHandler);
                    } else {
                        droppedCard.FlyCard(droppedCard.currentPosition, null, false, false, false, Card.TIME_FLY, 0f, false);
                    }
                    return;
                }
                
                if (droppedCard.cardNumber != Card.CARD_NUMBER_KING)
                {
                    droppedCard.FlyCard(droppedCard.currentPosition, null, false, false, false, Card.TIME_FLY, 0f, false);
                    return;
                }

                droppedCard.DoMoveToTableauTop(index);                
            }
        }
    }
}
