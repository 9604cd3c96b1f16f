using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A report renamed. Register is called before the change.
    /// </summary>
    public class RenameReportUndoEditAction : ReportDefinitionUndoEditAction
    {
        public static RenameReportUndoEditAction Register(Guid reportGuid, MPPFile file)
        {
            return Register<RenameReportUndoEditAction>(reportGuid, file);
        }
    }
}
