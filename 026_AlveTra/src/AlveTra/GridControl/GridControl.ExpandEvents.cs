/*
 * Declares the four expand and collapse events, with internal Raise methods that forward to the
 * matching On methods. Other code in the assembly, such as CollapseAndExpandBecauseOfTags, fires
 * the events through these methods, and the before events carry an optional sender object.
 */
using ValdeTra.Mpp;

using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
    {//events
        public event RowAfterExpandDelegate AfterExpand;
        public event RowAfterCollapseDelegate AfterCollapse;
        public event RowBeforeExpandDelegate BeforeExpand;
        public event RowBeforeCollapseDelegate BeforeCollapse;

        internal void RaiseBeforeExpand(int e, object s = null)
        {
            OnBeforeExpand(e, s);
        }
        internal void RaiseBeforeCollapse(int e, object s = null)
        {
            OnBeforeCollapse(e, s);
        }
        internal void RaiseAfterExpand(int e, int c)
        {
            OnAfterExpand(e, c);
        }
        internal void RaiseAfterCollapse(int e, int c)
        {
            OnAfterCollapse(e, c);
        }
    }
}
