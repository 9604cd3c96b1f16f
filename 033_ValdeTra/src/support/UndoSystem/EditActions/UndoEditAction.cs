/*
 * Base for undo steps that keep a copy of some state and swap it with the live one. Initialize
 * stores the step's target, class type, field and bulk guid, then calls Capture so the subclass
 * records the state before the edit. PerformUndo and PerformRedo both go through SwitchValues,
 * which pauses registration on the UndoRedo, runs the subclass's Switch, then puts the pause flag
 * back.
 */
using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// Keeps what Initialize is given; undo and redo both switch the kept values with the current
    /// ones. Nothing is registered while the values are switched.
    /// </summary>
    public abstract class UndoEditAction : IUndoEditAction
    {
        protected UndoRedo UndoRedo { get; private set; }
        protected MPPFile File => UndoRedo?.mFile;
        protected object Item { get; private set; }
        protected ClassType ClassType { get; private set; }
        protected int Field { get; private set; }

        public Guid? BulkOperationGuid { get; private set; }

        public virtual void Initialize(UndoRedo undoRedo, object item, ClassType classType, int field, Guid? bulkOperationGuid)
        {
            UndoRedo = undoRedo;
            Item = item;
            ClassType = classType;
            Field = field;
            BulkOperationGuid = bulkOperationGuid;
            // Capture runs last because subclasses read Item, Field or File while recording.
            Capture();
        }

        protected abstract void Capture();

        protected abstract void Switch();

        public virtual void PerformUndo()
        {
            SwitchValues();
        }

        public virtual void PerformRedo()
        {
            SwitchValues();
        }

        public void SwitchValues()
        {
            // The earlier flag is kept so a switch made while registering was already paused
            // leaves it paused; the finally block restores it even if Switch throws.
            bool paused = UndoRedo != null && UndoRedo.IsRegisteringPaused;
            if (UndoRedo != null)
                UndoRedo.IsRegisteringPaused = true;
            try
            {
                Switch();
            }
            finally
            {
                if (UndoRedo != null)
                    UndoRedo.IsRegisteringPaused = paused;
            }
        }
    }
}
