using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// All task edits made in one session of the team members planner, undone as one step. Each
    /// task is kept as it was before its first edit.
    /// </summary>
    public class TeamMembersPlannerDialogEditAction : UndoEditAction
    {
        private readonly Dictionary<Task, ObjectState> m_states = new Dictionary<Task, ObjectState>();

        protected override void Capture()
        {
            m_states.Clear();
        }

        public void RegisterTaskEdit(Task task, int fieldId)
        {
            if (!m_states.ContainsKey(task))
                m_states[task] = new ObjectState(task);
        }

        protected override void Switch()
        {
            foreach (Task task in m_states.Keys.ToList())
            {
                ObjectState current = new ObjectState(task);
                m_states[task].Restore();
                m_states[task] = current;
            }
        }
    }
}
