namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A value typed into a cell of a task, resource or assignment row. The row gets its earlier
    /// values back and the project is scheduled again, so dates that followed from the edit
    /// follow back.
    /// </summary>
    public class CellUndoEditAction : ItemUndoEditAction
    {
        protected override void Switch()
        {
            base.Switch();
            File.CalculateProject();
        }
    }
}
