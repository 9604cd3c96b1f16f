using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions.Timeline
{
    /// <summary>
    /// An undo step recorded by the timeline web page. The page keeps the change itself; undo and
    /// redo only tell it, through UndoPerformed and RedoPerformed, to step back or forward.
    /// </summary>
    public class UpdateTimelineDefinitionFromWebEditAction : UndoEditAction
    {
        private bool m_undone;

        public event EventHandler UndoPerformed;
        public event EventHandler RedoPerformed;

        public long UndoStepId => (long)Item;

        public static UpdateTimelineDefinitionFromWebEditAction Register(long undoStepId, MPPFile file)
        {
            UpdateTimelineDefinitionFromWebEditAction action = new UpdateTimelineDefinitionFromWebEditAction();
            action.Initialize(file.undoManager, undoStepId, ClassType.NONE, -1, null);
            file.undoManager.RegisterAction(action);
            return action;
        }

        protected override void Capture()
        {
            m_undone = false;
        }

        public override void PerformUndo()
        {
            m_undone = true;
            UndoPerformed?.Invoke(this, EventArgs.Empty);
        }

        public override void PerformRedo()
        {
            m_undone = false;
            RedoPerformed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Switch()
        {
            if (m_undone)
                PerformRedo();
            else
                PerformUndo();
        }
    }
}
