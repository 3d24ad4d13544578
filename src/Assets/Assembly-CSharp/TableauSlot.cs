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
            Card component = eventData.pointerDrag.GetComponent<Card>();
            if (component != null) {
                if (component.IsCardInStockList() && !component.IsCardCurrentStockCard()) {
                    return;
                }
                if (Globals.admin.board.arrayTableauCards[index] != null) {
                    Card card = Globals.admin.board.arrayTableauCards[index].FindLastChildCard();
                    if (card != null && card != component) {
                        ExecuteEvents.Execute<IDropHandler>(card.gameObject, eventData, ExecuteEvents.dropHandler);
                    } else {
                        component.FlyCard(component.currentPosition, null, false, false, false, 0.35f, 0f, false);
                    }
                    return;
                }
                
                if (component.cardNumber != 13)
                {
                    component.FlyCard(component.currentPosition, null, false, false, false, 0.35f, 0f, false);
                    return;
                }

                component.DoMoveToTableauTop(index);                
            }
        }
    }
}
