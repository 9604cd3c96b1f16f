namespace ValdeTra.src.support.UndoSystem.UndoRedoActions
{
    /// <summary>
    /// A baseline set for the project or the selected tasks.
    /// </summary>
    public class SetBaselineUndoRedoAction : ProjectUndoEditAction
    {
    }
}
