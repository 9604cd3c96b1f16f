using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A visual element added to a report. Register is called before the change.
    /// </summary>
    public class InsertVisualElementUndoEditAction : ReportDefinitionUndoEditAction
    {
        public static InsertVisualElementUndoEditAction Register(Guid reportGuid, MPPFile file)
        {
            return Register<InsertVisualElementUndoEditAction>(reportGuid, file);
        }
    }
}
