using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// Steps registered with the same bulk guid, undone as one: undo runs them last to first,
    /// redo first to last. A step is held once however often it is registered.
    /// </summary>
    public class BulkUndoEditAction : IUndoEditAction
    {
        private readonly List<IUndoEditAction> m_actions = new List<IUndoEditAction>();

        public Guid? BulkOperationGuid { get; private set; }

        public void Initialize(UndoRedo undoRedo, object item, ClassType classType, int field, Guid? bulkOperationGuid)
        {
            BulkOperationGuid = bulkOperationGuid;
        }

        public void RegisterUndoEditAction(IUndoEditAction undoEditAction)
        {
            if (undoEditAction is BulkUndoEditAction bulk)
            {
                if (bulk != this)
                    bulk.m_actions.ForEach(RegisterUndoEditAction);
            }
            else if (!m_actions.Contains(undoEditAction))
                m_actions.Add(undoEditAction);
        }

        public void PerformUndo()
        {
            for (int i = m_actions.Count - 1; i >= 0; i--)
                m_actions[i].PerformUndo();
        }

        public void PerformRedo()
        {
            foreach (IUndoEditAction action in m_actions)
                action.PerformRedo();
        }

        public void SwitchValues()
        {
            for (int i = m_actions.Count - 1; i >= 0; i--)
                m_actions[i].SwitchValues();
        }
    }
}
