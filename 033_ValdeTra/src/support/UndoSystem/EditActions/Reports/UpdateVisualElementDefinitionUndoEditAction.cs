using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Reports
{
    /// <summary>
    /// A visual element of a report changed. Register is called before the change.
    /// </summary>
    public class UpdateVisualElementDefinitionUndoEditAction : ReportDefinitionUndoEditAction
    {
        public static UpdateVisualElementDefinitionUndoEditAction Register(Guid reportGuid, MPPFile file)
        {
            return Register<UpdateVisualElementDefinitionUndoEditAction>(reportGuid, file);
        }
    }
}
