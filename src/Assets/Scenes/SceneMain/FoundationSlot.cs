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
            Card d = eventData.pointerDrag.GetComponent<Card>();
            if (d != null)
            {
                if (d.IsCardInStockList() && (!d.IsCardCurrentStockCard()))
                {
                    return;
                }

                if (Globals.admin.board.foundations[index].Count == 0)
                {
                    if (d.cardNumber == 1)
                    {
                        d.DoMoveToFoundation(index);
                    }
                    else
                    {
                        d.FlyCard(d.currentPosition, null, false, false, false);
                    }
                }
                else
                {
                    d.FlyCard(d.currentPosition, null, false, false, false);
                }
            }
        }
    }
}
