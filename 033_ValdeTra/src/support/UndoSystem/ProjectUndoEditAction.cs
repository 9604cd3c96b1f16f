using ValdeTra.src.support.UndoSystem.EditActions;

namespace ValdeTra.src.support.UndoSystem
{
    /// <summary>
    /// A step that keeps the whole project as it was, for changes that reach many rows at once:
    /// inserted, deleted or moved rows, outline changes, leveling, baselines, moving the project.
    /// </summary>
    public abstract class ProjectUndoEditAction : UndoEditAction
    {
        private ProjectState m_state;

        protected override void Capture()
        {
            m_state = new ProjectState(File);
        }

        protected override void Switch()
        {
            ProjectState current = new ProjectState(File);
            m_state.Restore();
            m_state = current;
        }
    }

    /// <summary>
    /// A step that keeps one task, resource or assignment as it was.
    /// </summary>
    public abstract class ItemUndoEditAction : UndoEditAction
    {
        private ObjectState m_state;

        protected virtual object Target => Item;

        protected override void Capture()
        {
            m_state = Target == null ? null : new ObjectState(Target);
        }

        protected override void Switch()
        {
            if (m_state == null)
                return;
            ObjectState current = new ObjectState(m_state.Target);
            m_state.Restore();
            m_state = current;
        }
    }
}
