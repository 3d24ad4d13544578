/*
 * Acts as the drop target of one foundation pile, selected by index into the board's foundations.
 * Drops are ignored unless the board is playing and neither dealing nor autocompleting. An ace
 * dropped on an empty pile moves there, and any other card flies back to its currentPosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FoundationSlot : NorvitiaMonoBehaviour, IDropHandler
{
    public int index;
    public BoxCollider boxCollider;

    public void OnDrop(PointerEventData eventData)
    {
        if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING)
        {
            return;
        }
        if (Globals.admin.board.isAutocompleting || Globals.admin.board.isDealing)
        {
            return;
        }
        
        if (eventData.pointerDrag != null)
        {
            Card droppedCard = eventData.pointerDrag.GetComponent<Card>();
            if (droppedCard != null)
            {
                // Stock cards other than the current one are ignored without flying back.
                if (droppedCard.IsCardInStockList() && (!droppedCard.IsCardCurrentStockCard()))
                {
                    return;
                }

                // Only an ace on an empty pile moves; a card dropped on a non-empty pile is always
                // sent back here.
                if (Globals.admin.board.foundations[index].Count == 0)
                {
                    if (droppedCard.cardNumber == Card.CARD_NUMBER_ACE)
                    {
                        droppedCard.DoMoveToFoundation(index);
                    }
                    else
                    {
                        droppedCard.FlyCard(droppedCard.currentPosition, null, false, false, false);
                    }
                }
                else
                {
                    droppedCard.FlyCard(droppedCard.currentPosition, null, false, false, false);
                }
            }
        }
    }
}
