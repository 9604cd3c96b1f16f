using System;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// Another table applied to the active view. The item is the action that applies a table by
    /// name.
    /// </summary>
    public class SwitchTableUndoEditAction : UndoEditAction
    {
        private string m_tableName;

        protected override void Capture()
        {
            m_tableName = File.ActiveViewData.TableName;
        }

        protected override void Switch()
        {
            string current = File.ActiveViewData.TableName;
            ((Action<string>)Item)(m_tableName);
            m_tableName = current;
        }
    }
}
