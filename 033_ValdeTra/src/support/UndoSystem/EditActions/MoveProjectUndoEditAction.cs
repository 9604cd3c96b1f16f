namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// The project moved to a new start date.
    /// </summary>
    public class MoveProjectUndoEditAction : ProjectUndoEditAction
    {
    }
}
