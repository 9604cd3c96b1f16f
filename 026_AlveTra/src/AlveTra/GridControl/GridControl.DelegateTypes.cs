/*
 * Declares, inside the partial GridControl class, the ColumnAction enumeration and the delegate
 * signatures used for column tooltip, row expand and collapse, and work schedule panel callbacks.
 */
using System;

namespace AlveTra.GridControl {
    public partial class GridControl : global::AlveTra.Screens.UserControl, global::System.IDisposable {
        public enum ColumnAction {
            Down,
            Cross,
            Resize,
            Move,
            Show,
            Out
        }

        public delegate void HideColumnTooltipForColumnIfNeededDelegate();

        public delegate void HideColumnTooltipForColumnNowDelegate();

        /// <summary>
        /// Row collapse and expand callbacks come in pairs: the Before delegates receive only the
        /// row index, while the After delegates also receive a count.
        /// </summary>
        public delegate void RowAfterCollapseDelegate(int Index, int Count);

        public delegate void RowAfterExpandDelegate(int Index, int Count);

        public delegate void RowBeforeCollapseDelegate(int Index);

        public delegate void RowBeforeExpandDelegate(int Index);

        public delegate void ShowColumnTooltipForColumnDelegate(float x, float y, int field, bool areElementsOfTypeTask);

        public delegate void ShowWorkScheduleFloatingPanelForResourceDelegate(
            float x,
            float topCellY,
            float bottomCellY,
            DateTime date,
            string teamMemberEmail);
    }
}
