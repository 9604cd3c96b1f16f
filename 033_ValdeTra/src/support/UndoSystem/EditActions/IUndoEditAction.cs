using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// One step of the undo history. Initialize is called before the change and keeps what the
    /// change will alter; SwitchValues exchanges the kept values with the current ones, so the
    /// same step undoes and then redoes. Steps sharing a BulkOperationGuid are undone together.
    /// </summary>
    public interface IUndoEditAction
    {
        Guid? BulkOperationGuid { get; }

        void Initialize(UndoRedo undoRedo, object item, ClassType classType, int field, Guid? bulkOperationGuid);

        void PerformUndo();

        void PerformRedo();

        void SwitchValues();
    }
}
