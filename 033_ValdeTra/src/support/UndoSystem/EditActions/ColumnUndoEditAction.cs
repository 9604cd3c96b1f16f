/*
 * Records the active view, its table and every non-null column so that column changes can be
 * reversed. Each switch restores the recorded states and keeps the ones it found, so alternate
 * calls undo and redo.
 */
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// A column of the active view's table inserted, hidden, moved or resized.
    /// </summary>
    public class ColumnUndoEditAction : UndoEditAction
    {
        private List<ObjectState> m_states;

        protected override void Capture()
        {
            m_states = TakeStates();
        }

        protected override void Switch()
        {
            // The current states are taken before restoring, so the next Switch can put them back.
            List<ObjectState> current = TakeStates();
            m_states.ForEach(state => state.Restore());
            m_states = current;
        }

        private List<ObjectState> TakeStates()
        {
            ViewData view = File.ActiveViewData;
            List<ObjectState> states = new List<ObjectState> { new ObjectState(view) };
            // A view without a table records only its own state.
            if (view.Table != null)
            {
                states.Add(new ObjectState(view.Table));
                states.AddRange(view.Table.Columns.Cast<object>().Where(c => c != null).Select(c => new ObjectState(c)));
            }
            return states;
        }
    }
}
