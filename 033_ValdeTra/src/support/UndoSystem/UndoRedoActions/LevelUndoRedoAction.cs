namespace ValdeTra.src.support.UndoSystem.UndoRedoActions
{
    /// <summary>
    /// Resource leveling or clearing of the leveling.
    /// </summary>
    public class LevelUndoRedoAction : ProjectUndoEditAction
    {
    }
}
