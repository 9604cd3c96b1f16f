namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A task moved to another sprint.
    /// </summary>
    public class SprintChangedUndoEditAction : ItemUndoEditAction
    {
    }
}
