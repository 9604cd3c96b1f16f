namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A task split; its successors may move with it.
    /// </summary>
    public class TaskSplitUndoEditAction : ProjectUndoEditAction
    {
    }
}
