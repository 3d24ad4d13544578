/// <summary>
/// One recorded move with its origin, cards, slot or draw count, and score.
/// </summary>
public class UndoItem {
    public UndoSystem.UNDO_TYPE undoFrom;

    public Card cardSource;

    public Card cardMoveFrom;

    public int indexFrom = -1;

    public int score;

    public bool cardMoveFromOpened;
}
