/*
 * Converts horizontal pixel positions to columns and column indexes to left coordinates. Column 0
 * is always counted first; after it come only the columns from hScrollBar.Value + 1 onward, so
 * scrolled-off columns take no space. The hit tests differ in their edge tolerances. GetColumnAt
 * treats the last 2 pixels of a column as its border. GetColumnAtForResize reaches 3 pixels past
 * each right edge. GetColumnAction sorts the point into Cross, Move, Resize, Show or Out.
 */
using System;

using ValdeTra.Mpp;

using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;
using System.Linq;

namespace AlveTra.GridControl
{
    public partial class GridControl : AlveTra.Screens.UserControl
    {// Public methods

        /// <summary>
        /// Get Column left coordinate
        /// </summary>
        /// <param name="index">Column index</param>
        /// <returns></returns>
        public int GetColumnStart(int index)
        {
            int res = 0;

            if (index > 0)
            {
                res = TColumns[0].Width;
                if (index > 1)
                {
                    // Example: column 0 is 40 wide, hScrollBar.Value is 0, and columns 1 and 2 are
                    // 100 and 80 wide; index 3 gives 40 + 100 + 80 = 220. Index 0 gives 0, and
                    // index 1 gives the width of column 0.
                    for (int i = hScrollBar.Value + 1; i < Math.Min(TColumns.Count, index); i++)
                    {
                        int w = TColumns[i].Width;
                        res += w;
                    }
                }
            }

            return res;
        }
        public int GetColumnStartAt(int x)
        {
            // Returns the left X of the column under x: 0 inside column 0, and -1 past the last
            // column or when fewer than two columns exist.
            int res = -1;
            if (TColumns.Count >= 2)
            {
                int cur = TColumns[0].Width;
                if (x < cur)
                    res = 0;
                if (res == -1)
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        int w = TColumns[i].Width;
                        if (x < cur + w)
                        {
                            res = cur;
                        }
                        cur += w;
                        if (res != -1)
                            break;
                    }
            }
            return res;
        }
        public int GetColumnAt(int x)
        {
            int res = -1;
            if (TColumns.Count >= 2)
            {
                int cur = TColumns[0].Width;
                if (x < cur)
                    res = 0;
                if (res == -1)
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        int w = TColumns[i].Width;
                        if (x < cur + w - 2)
                            res = i;
                        else if (x < cur + w)
                        {
                            // When x is near a right border that is followed by zero-width
                            // columns, the result moves on to the last of those hidden columns.
                            while (i < TColumns.Count - 1 && TColumns[i + 1].Width == 0)
                            {
                                i++;
                            }
                            res = i;
                        }
                        cur += w;
                        if (res != -1)
                            break;
                        // Past the last column, an x up to 2 pixels beyond its right edge still
                        // returns that column.
                        if (i == TColumns.Count - 1 && x < cur + 2)
                        {
                            res = i;
                        }
                    }
            }
            return res;
        }
        private int GetColumnAtForResize(int x)
        {
            int res = -1;
            if (TColumns.Count >= 2)
            {
                int cur = TColumns[0].Width;
                // With the 3-pixel tolerance, a point just right of a border belongs to the column
                // on its left.
                if (x < cur + 3)
                    res = 0;
                if (res == -1)
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        int w = TColumns[i].Width;
                        if (x < cur + w + 3)
                            res = i;
                        cur += w;
                        if (res != -1)
                            break;
                    }
            }
            return res;
        }
        private ColumnAction GetColumnAction(int x)
        {
            ColumnAction res = ColumnAction.Out;
            if (TColumns.Count >= 2)
            {
                int cur = TColumns[0].Width;
                if (x < cur - 2)
                    res = ColumnAction.Cross;
                else if (x < cur)
                    res = ColumnAction.Resize;
                if (res == ColumnAction.Out)
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        int w = TColumns[i].Width;
                        // Within 2 pixels right of a column's left border the action is Resize;
                        // this test runs first, so it wins over the body test.
                        if (x <= cur + 2)
                            res = ColumnAction.Resize;
                        else if (x < cur + w - 2)
                        {
                            // The column body gives Move only when this is the single selected
                            // column; otherwise it gives Cross.
                            res = (TColumns[i].Selected && SelectedColumns.Count == 1) ? ColumnAction.Move : ColumnAction.Cross;
                        }
                        else if (x < cur + w)
                        {
                            // In the last 2 pixels of a column the action is Show when the next
                            // column has zero width, else Resize.
                            if (i < TColumns.Count - 1 && TColumns[i + 1].Width == 0)
                            {
                                res = ColumnAction.Show;
                            }
                            else
                            {
                                res = ColumnAction.Resize;
                            }
                        }
                        cur += w;
                        if (res != ColumnAction.Out)
                            break;
                        if (i == TColumns.Count - 1 && x < cur + 2)
                        {
                            res = TColumns[i].Width == 0 ? ColumnAction.Show : ColumnAction.Resize;
                        }
                    }
            }
            return res;
        }
        public void ScrollVTo(int index)
        {
            // Sets both the parent's and this grid's vertical scroll value to the same row index
            // before repainting.
            ParentVScrollValue = index;
            vScrollBar_Value_Real = index;
            Invalidate(true);
        }

        /// <summary>
        /// DefaultExpand = CollapseAndExpandBecauseOfTags;
        /// </summary>
        public void DefaultExpand()
        {
            CollapseAndExpandBecauseOfTags();
        }
        
        public void RightButtons_Activate(Boolean Active)
        {
            int l = 0;
            int w = 0;
            // Unlike the hit tests, this walks every column from 0 with no scroll offset, passing
            // each one its running left X.
            for (int i = 0; i < TColumns.Count; i++)
            {
                w = TColumns[i].Width;
                TColumns[i].RightButton_Activate(Active, l, 0, true);
                l += w;
            }
        }

    }
}
