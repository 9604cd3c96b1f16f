/*
 * Adding or removing the report in the project's report list by its Guid is the undo step. Item is
 * the report itself, so no state has to be copied.
 */
using CylaNex.SharedModels.Models.ReportDefinition;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A report added to the project: undo takes it out again, redo puts it back.
    /// </summary>
    public class InsertReportUndoEditAction : UndoEditAction
    {
        protected ReportDefinition Report => (ReportDefinition)Item;

        protected override void Capture()
        {
        }

        public override void PerformUndo()
        {
            SetPresent(false);
        }

        public override void PerformRedo()
        {
            SetPresent(true);
        }

        protected override void Switch()
        {
            // Switch flips presence: a report now in the list is removed, an absent one is added
            // back.
            SetPresent(File.VisualReports.GetReport(Report.Guid) == null);
        }

        protected void SetPresent(bool present)
        {
            // SetPresent does nothing when the report is already in the wanted state, so calling
            // it twice is harmless.
            bool isPresent = File.VisualReports.GetReport(Report.Guid) != null;
            if (present && !isPresent)
                File.VisualReports.AddReport(Report);
            else if (!present && isPresent)
                File.VisualReports.RemoveReport(Report.Guid);
        }
    }
}
