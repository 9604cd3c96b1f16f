using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem
{
    /// <summary>
    /// The state of a whole project: the file's own fields and lists, and every task, resource,
    /// assignment and view in it. Restore brings back the rows, their order, outline, links,
    /// assignments and field values exactly as they were when the state was taken.
    /// </summary>
    internal sealed class ProjectState
    {
        private readonly List<ObjectState> m_states = new List<ObjectState>();

        public ProjectState(MPPFile file)
        {
            m_states.Add(new ObjectState(file, false));
            foreach (object item in file.AllTasks.Cast<object>()
                .Concat(file.AllResources.Cast<object>())
                .Concat(file.AllResourceAssignments.Cast<object>())
                .Concat(file.Views.Values))
            {
                if (item != null)
                    m_states.Add(new ObjectState(item));
            }
        }

        public void Restore()
        {
            foreach (ObjectState state in m_states)
                state.Restore();
        }
    }
}
