namespace ValdeTra.src.support.UndoSystem.UndoRedoActions
{
    /// <summary>
    /// Tasks indented or outdented; a run of these with one bulk guid is undone together.
    /// </summary>
    public class TaskOutlineLevelUndoRedoAction : ProjectUndoEditAction
    {
    }
}
