using System;

namespace ValdeTra.src.support.UndoSystem.EditActions
{
    /// <summary>
    /// Another filter applied to the active view. The item is the action that applies a filter by
    /// name, as a filter or as a highlight.
    /// </summary>
    public class SwitchFilterUndoEditAction : UndoEditAction
    {
        private string m_filterName;
        private bool m_highlight;

        protected override void Capture()
        {
            m_filterName = File.ActiveViewData.FilterName;
            m_highlight = File.ActiveViewData.Highlight;
        }

        protected override void Switch()
        {
            string currentName = File.ActiveViewData.FilterName;
            bool currentHighlight = File.ActiveViewData.Highlight;
            ((Action<string, bool>)Item)(m_filterName, m_highlight);
            m_filterName = currentName;
            m_highlight = currentHighlight;
        }
    }
}
