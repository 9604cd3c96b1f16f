namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A report removed from the project: undo puts it back, redo takes it out again.
    /// </summary>
    public class DeleteReportUndoEditAction : InsertReportUndoEditAction
    {
        public override void PerformUndo()
        {
            SetPresent(true);
        }

        public override void PerformRedo()
        {
            SetPresent(false);
        }
    }
}
