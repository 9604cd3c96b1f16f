using System;
using CylaNex.SharedModels.Models.ReportDefinition;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A change to one visual report: the report's definition is kept as it was and exchanged
    /// with the current one on undo and redo.
    /// </summary>
    public abstract class ReportDefinitionUndoEditAction : UndoEditAction
    {
        private ReportDefinition m_definition;

        protected ReportDefinition Report => (ReportDefinition)Item;

        protected static T Register<T>(Guid reportGuid, MPPFile file) where T : ReportDefinitionUndoEditAction, new()
        {
            ReportDefinition report = file.VisualReports.GetReport(reportGuid);
            if (report == null)
                return null;
            T action = new T();
            action.Initialize(file.undoManager, report, ClassType.NONE, -1, null);
            file.undoManager.RegisterAction(action);
            return action;
        }

        protected override void Capture()
        {
            m_definition = new ReportDefinition(Report, true);
        }

        protected override void Switch()
        {
            ReportDefinition current = new ReportDefinition(Report, true);
            Report.SetFrom(m_definition, true);
            m_definition = current;
        }
    }
}
