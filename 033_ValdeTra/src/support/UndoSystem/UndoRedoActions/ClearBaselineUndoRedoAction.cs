namespace ValdeTra.src.support.UndoSystem.UndoRedoActions
{
    /// <summary>
    /// A baseline cleared for the project or the selected tasks.
    /// </summary>
    public class ClearBaselineUndoRedoAction : ProjectUndoEditAction
    {
    }
}
