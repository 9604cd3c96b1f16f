using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A visual element removed from a report. Register is called before the change.
    /// </summary>
    public class DeleteVisualElementUndoEditAction : ReportDefinitionUndoEditAction
    {
        public static DeleteVisualElementUndoEditAction Register(Guid reportGuid, MPPFile file)
        {
            return Register<DeleteVisualElementUndoEditAction>(reportGuid, file);
        }
    }
}
