using System;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// Another view shown. The item is the action that shows a view by name.
    /// </summary>
    public class SwitchViewUndoEditAction : UndoEditAction
    {
        private string m_viewName;

        protected override void Capture()
        {
            m_viewName = File.ActiveViewData.Name;
        }

        protected override void Switch()
        {
            string current = File.ActiveViewData.Name;
            ((Action<string>)Item)(m_viewName);
            m_viewName = current;
        }
    }
}
