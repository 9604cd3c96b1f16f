/*
 * Maps vertical pixel positions to rows and classifies the pointer over a row, and refreshes
 * filled grids in some views. Each hit test starts below the column header at TColumns.Height and
 * walks rows from vScrollBar_Value. It skips invisible rows, adds the heights of visible ones, and
 * stops once the running Y reaches the control's Height. Real rows are in TRows; the filler rows
 * that follow them are in TRowsEmpty, measured from where the real rows end.
 */
using System;
using System.Drawing;

using ValdeTra.Mpp;

using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
    {// private methods
        private int GetEmptyRowStart(int index)
        {
            // Empty rows start where the last real row ends, which is its start plus its height
            // when visible. The heights of empty rows from vScrollBar_Value to index - 1 are then
            // added.
            int res = GetRowStart(TRows.Count - 1);
            if (TRows.Count > 0)
            {
                TRow r = TRows[TRows.Count - 1];
                if (r.Visible)
                    res += r.Height;
            }
            if (index > vScrollBar_Value)
            {
                for (int i = vScrollBar_Value; i < index; i++)
                {
                    if (i < 0) continue;
                    TRow r = TRowsEmpty[i];
                    if (r.Visible)
                        res += r.Height;
                }
            }
            return res;
        }
    
        public int GetRowAt(int y)
        {
            int res = -1;
            int current = TColumns.Height;
            // Returns -1 for a y in the header or below the last visible row; negative scroll
            // indexes are skipped.
            if (y >= current)
                for (int i = vScrollBar_Value; i < TRows.Count && current < Height; i++)
                {
                    if (i < 0) continue;
                    TRow r = TRows[i];
                    if (r.Visible)
                    {
                        if (current + r.Height > y)
                        {
                            res = i;
                            break;
                        }
                        current += r.Height;
                    }
                }
            return res;
        }
        private int GetEmptyRowAt(int y)
        {
            int res = -1;
            int current = TColumns.Height;
            int start = vScrollBar_Value;
            // The scroll offset is first used up across the real rows. Each visible row either
            // takes one step off start or adds its height, and each invisible row lowers start by
            // one. Example: a header of 30, an offset of 2 and five visible rows of 20 give
            // current 90 and start 0.
            foreach (TRow r in TRows)
                if (r.Visible)
                {
                    if (start > 0)
                        start--;
                    else
                        current += r.Height;
                }
                else
                    start--;
            if (y >= current)
                for (int i = start; i < TRowsEmpty.Count && current < Height; i++)
                {
                    // A start left negative by invisible rows is skipped until i reaches 0.
                    if (i < 0) continue;
                    TRow r = TRowsEmpty[i];
                    if (r.Visible)
                    {
                        if (current + r.Height > y)
                        {
                            res = i;
                            break;
                        }
                        current += r.Height;
                    }
                }
            return res;
        }
        public int GetRowAtForResize(int y)
        {
            int res = -1;
            int current = TColumns.Height;
            int prevRow = -1;
            int d = 3;
            if (y >= current)
                for (int i = vScrollBar_Value; i < TRows.Count && current < Height; i++)
                {
                    if (i < 0) break;
                    TRow r = TRows[i];
                    if (r.Visible)
                    {
                        {
                            // A y within 3 pixels of a row's top returns the previous visible row,
                            // so the border belongs to the row above; at the first row shown this
                            // is -1.
                            if (y >= current && y < current + r.Height &&
                                (y - current) < d)
                                return prevRow;
                        }
                        if (current + r.Height > y)
                        {
                            res = i;
                            break;
                        }
                        current += r.Height;
                        prevRow = i;
                    }
                }
            return res;
        }
        public ColumnAction GetRowAction(int y)
        {
            if (y < TColumns.Height) 
                return ColumnAction.Out;

            int BorderY = 3;
            int current = TColumns.Height;
            for (int i = vScrollBar_Value >= 0 ? vScrollBar_Value : 0; i < TRows.Count && current < Height; i++)
            {
                TRow r = TRows[i];
                if (r.Visible)
                {
                    {
                        if (y >= current && y < current + r.Height)
                        {
                            if (ScreenControlParent != null && ScreenControlParent.CanResizeRowsInGrid)
                            {
                                // By operator precedence this reads (top 3 pixels and not the
                                // first row shown) or bottom 3 pixels. It applies only when the
                                // parent allows row resizing.
                                if ((y - current) < BorderY
                                    && i != vScrollBar_Value
                                    || (current + r.Height - y < BorderY))
                                    return ColumnAction.Resize;
                            }

                            // Move needs a single selected row in HPPMode on a PertView or
                            // TaskUsage screen.
                            if (r.Selected && SelectedRows.Count == 1 && Global.HPPMode && ScreenControlParent != null && ScreenControlParent.View != null && 
                                (ScreenControlParent.View.ScreenType == ScreenTypes.PertView || ScreenControlParent.View.ScreenType == ScreenTypes.TaskUsage))
                            {
                                return ColumnAction.Move;
                            }

                            break;
                        }
                        current += r.Height;
                    }
                }
            }

            // Any other point below the header, including space after the last row, gives Show.
            return ColumnAction.Show;
        }

        /// <summary>
        /// AddRowsIfGridIsFilled add Rows only if Project in Prj scheduling
        /// </summary>
        public void AddRowsIfGridIsFilled()
        {
            if (!Global.HPPMode) return;
            if (mView.ScreenType != ScreenTypes.PertView && mView.ScreenType != ScreenTypes.TaskUsage && mView.ScreenType != ScreenTypes.TaskSheet)
                return;
            // Members of the parent are reached through dynamic, and any exception in this block,
            // including a failed member lookup, is swallowed.
            try
            {
                //Add Rows If is filled
                dynamic prv = ScreenControlParent;
                // Heights are turned into row counts by dividing by the larger of MinRowHeight and
                // BarHeight; the grid's capacity is then reduced by 2.
                int totalHeightOfTheRows = TotalHeightOfTheRows / Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight);
                int sizeOfThisGrid = Size.Height / Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight) - 2; //Given in TaskSheetView

                // Example with a capacity of 20: 40 rows pass the modulo test, and 35 rows with
                // scroll value 10 pass because 25 rows remain below that position. The view is
                // then switched to again and scrolled back to the saved index.
                if ((float)totalHeightOfTheRows % (float)sizeOfThisGrid == 0 || totalHeightOfTheRows - prv.vScrollBar.Value >= sizeOfThisGrid)
                {
                    dynamic vForCheck = prv;
                    int index = vForCheck.vScrollBar.Value;

                    Global.app.SwitchToView(mView.Name);
                    prv.ScrollVTo(index);
                }
            }
            catch {}
        }
    }
}
