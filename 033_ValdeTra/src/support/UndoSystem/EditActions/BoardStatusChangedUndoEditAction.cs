namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A task moved to another column of an agile board.
    /// </summary>
    public class BoardStatusChangedUndoEditAction : ItemUndoEditAction
    {
    }
}
