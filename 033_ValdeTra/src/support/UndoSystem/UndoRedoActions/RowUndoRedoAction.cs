namespace ValdeTra.src.support.UndoSystem.UndoRedoActions
{
    /// <summary>
    /// Rows inserted, deleted, moved or pasted.
    /// </summary>
    public class RowUndoRedoAction : ProjectUndoEditAction
    {
    }
}
