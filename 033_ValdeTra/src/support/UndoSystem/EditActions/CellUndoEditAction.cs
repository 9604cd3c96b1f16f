namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A value typed into a cell of a task, resource or assignment row. The whole project is
    /// kept, since the edit can move other tasks, assign resources or change rollups.
    /// </summary>
    public class CellUndoEditAction : ProjectUndoEditAction
    {
    }
}
