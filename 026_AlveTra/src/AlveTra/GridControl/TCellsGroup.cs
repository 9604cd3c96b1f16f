/*
 * Tracks one connected block of selected grid cells and draws the selection outline around it. Add
 * moves a cell into the group, taking it out of any group it was in before and remembering that
 * group in OldCellGroup. Reorder finds the real top-left and bottom-right corners and then calls
 * UpdateBorders. UpdateBorders outlines a plain rectangle from those two corners. A group that has
 * lost cells to another group is switched to UpdateBordersWithArray, which traces the outline cell
 * by cell.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlveTra.GridControl
{
    public class TCellsGroup : IEnumerable<TCell>
    {
        /// <summary>
        /// Set membership keeps each cell in the group at most once; Add relies on the Add result
        /// to skip cells that are already here.
        /// </summary>
        private HashSet<TCell> _selectedCells;

        /// <summary>
        /// Add sets this to the latest cell added, not the geometric corner; Reorder fixes both
        /// corners from the cell positions.
        /// </summary>
        public TCell BottomRightCell { get; set; }
        public TCell TopLeftCell { get; set; }

        public TCellsGroup()
        {
            _selectedCells = new HashSet<TCell>();
        }

        public int Count
        {
            get { return _selectedCells.Count(); }
        }

        public bool IsEmpty
        {
            get { return _selectedCells.Count() == 0; }
        }

        /// <summary>
        /// Set by Add when another group takes one of this group's cells; UpdateBorders then uses
        /// the per-cell outline, because what is left may no longer be a rectangle.
        /// </summary>
        public bool UseUpdateBordersWithArray { get; set; }

        /// <summary>
        /// Returns true only when the cell was newly added and came from a different group, so the
        /// caller knows other groups need their corners and borders rebuilt. A cell already here
        /// returns false and nothing changes.
        /// </summary>
        public bool Add(TCell cell)
        {
            bool updateOtherGroups = false;

            bool added = _selectedCells.Add(cell);

            if (added)
            {
                if (cell.CellGroup != null && cell.CellGroup != this)
                {
                    cell.CellGroup._selectedCells.Remove(cell);
                    cell.CellGroup.UseUpdateBordersWithArray = true;

                    updateOtherGroups = true;

                    // Only the first group a cell is taken from is recorded, so Clear(true) can
                    // later hand the cell back to where it started even after several moves.
                    if (cell.OldCellGroup == null)
                    {
                        cell.OldCellGroup = cell.CellGroup;
                    }
                }

                cell.CellGroup = this;

                if (_selectedCells.Count == 1)
                {
                    BottomRightCell = cell;
                    TopLeftCell = cell;
                }
                else
                {
                    BottomRightCell = cell;
                }
            }

            return updateOtherGroups;
        }

        public bool Contains(TCell cell)
        {
            return _selectedCells.Contains(cell);
        }

        /// <summary>
        /// Iterates over a copy because cells may be removed from the set inside the loop. With
        /// keepOldCellGroup, cells that came from another group go back to it and leave this set
        /// before CleanCellsBorders runs, so their selection state is not reset.
        /// </summary>
        public void Clear(bool keepOldCellGroup = false)
        {
            foreach (TCell cell in _selectedCells.ToList())
            {
                if (cell.OldCellGroup != null && cell.OldCellGroup != this)
                {
                    // CellGroup is nulled first so that the old group's Add does not treat the
                    // cell as coming from this group and record this group as its OldCellGroup.
                    cell.CellGroup = null;
                    if (keepOldCellGroup)
                    {
                        cell.OldCellGroup.Add(cell);
                        _selectedCells.Remove(cell);
                    }
                }
            }

            CleanCellsBorders(keepOldCellGroup);

            _selectedCells.Clear();
        }

        /// <summary>
        /// The rectangle branch assumes the group fills the box between TopLeftCell and
        /// BottomRightCell. Rows are compared by reference, columns by reference or index.
        /// </summary>
        public void UpdateBorders()
        {
            if (UseUpdateBordersWithArray)
            {
                UpdateBordersWithArray();
            }
            else
            {
                if (TopLeftCell == null || BottomRightCell == null) return;

                foreach (TCell cell in _selectedCells)
                {
                    cell.CleanIndividualBorders();
                    cell.Selected = true;

                    if (cell.PRow == TopLeftCell.PRow)
                    {
                        // Cells in column 0 never get top or bottom edges, and when the selection
                        // starts in column 0 the left edge is drawn on column 1 instead.
                        if (cell.PColumn.ColumnIndex > 0) cell.TopBorder = true;
                    }

                    if (TopLeftCell.PColumn.ColumnIndex == 0)
                    {
                        if (cell.PColumn.ColumnIndex == 1)
                        {
                            cell.LeftBorder = true;
                        }
                    }
                    else
                    {
                        if (cell.PColumn == TopLeftCell.PColumn) cell.LeftBorder = true;
                    }

                    if (cell.PRow == BottomRightCell.PRow)
                    {
                        if (cell.PColumn.ColumnIndex > 0) cell.BottomBorder = true;
                    }

                    if (cell.PColumn == BottomRightCell.PColumn) cell.RightBorder = true;
                }
            }
        }

        /// <summary>
        /// Builds a grid of the group's bounding box and gives each cell an edge wherever its
        /// neighbour is outside the box or not in the group. Despite their names, minRowIndex and
        /// minColumnIndex end up holding the largest indexes and the max variables the smallest.
        /// </summary>
        public void UpdateBordersWithArray()
        {
            if (TopLeftCell == null || BottomRightCell == null) return;
            if (_selectedCells.Count == 0) return;

            int minRowIndex = -1;
            int maxRowIndex = int.MaxValue;

            int minColumnIndex = -1;
            int maxColumnIndex = int.MaxValue;

            foreach (TCell cell in _selectedCells)
            {
                if (minRowIndex < cell.PRow.RowIndex) minRowIndex = cell.PRow.RowIndex;
                if (maxRowIndex > cell.PRow.RowIndex) maxRowIndex = cell.PRow.RowIndex;

                if (minColumnIndex < cell.PColumn.ColumnIndex) minColumnIndex = cell.PColumn.ColumnIndex;
                if (maxColumnIndex > cell.PColumn.ColumnIndex) maxColumnIndex = cell.PColumn.ColumnIndex;
            }

            // For rows 3 to 5 and columns 2 to 4 the map is 3 by 3, and the cell at column 4, row
            // 3 lands at [2, 0].
            TCell[,] selectionMap = new TCell[minColumnIndex + 1 - maxColumnIndex, minRowIndex + 1 - maxRowIndex];

            foreach (TCell cell in _selectedCells)
            {
                selectionMap[cell.PColumn.ColumnIndex - maxColumnIndex, cell.PRow.RowIndex - maxRowIndex] = cell;
                cell.CleanIndividualBorders();
                cell.Selected = true;
            }

            // From here the min variables are reused as the map's width and height, which are the
            // loop bounds below.
            minRowIndex = minRowIndex + 1 - maxRowIndex;
            minColumnIndex = minColumnIndex + 1 - maxColumnIndex;

            for (int y = 0; y < minRowIndex; y++)
            {
                for (int x = 0; x < minColumnIndex; x++)
                {
                    var c = selectionMap[x, y];
                    if (c == null)
                    {
                        continue;
                    }

                    if (y - 1 < 0 || selectionMap[x, y - 1] == null)
                    {
                        c.TopBorder = true;
                    }

                    if (x - 1 < 0 || selectionMap[x - 1, y] == null)
                    {
                        c.LeftBorder = true;
                    }

                    if (x + 1 >= minColumnIndex || selectionMap[x + 1, y] == null)
                    {
                        c.RightBorder = true;
                    }

                    if (y + 1 >= minRowIndex || selectionMap[x, y + 1] == null)
                    {
                        c.BottomBorder = true;
                    }
                }
            }
        }

        /// <summary>
        /// Drops cells whose Selected flag was turned off elsewhere, then scans the rest for the
        /// corners.
        /// </summary>
        public void Reorder(bool updateBorders = true)
        {
            int topLeftCellRowIndex = int.MaxValue;
            int topLeftCellColumnIndex = int.MaxValue;
            TCell topLeftCell = null;

            int bottomRightCellRowIndex = int.MinValue;
            int bottomRightCellColumnIndex = int.MinValue;
            TCell bottomRightCell = null;

            foreach (TCell cell in _selectedCells.ToList())
            {
                if (!cell.Selected)
                {
                    cell.CleanIndividualBorders();
                    _selectedCells.Remove(cell);
                }
                else
                {
                    int currentRow = cell.PRow.RowIndex;
                    int currentColumn = cell.PColumn.ColumnIndex;

                    if ((currentRow <= topLeftCellRowIndex && currentColumn <= topLeftCellColumnIndex && topLeftCellColumnIndex > 0) || topLeftCell == null)
                    {
                        topLeftCell = cell;
                        topLeftCellRowIndex = cell.PRow.RowIndex;
                        topLeftCellColumnIndex = cell.PColumn.ColumnIndex;
                        // A column-0 corner gets its stored column set to int.MaxValue, so any
                        // later cell on the same or an earlier row replaces it as top-left.
                        if (topLeftCellColumnIndex == 0) topLeftCellColumnIndex = int.MaxValue;
                    }

                    // The bottom-right corner is replaced only by a cell that is at least as far
                    // down and at least as far right.
                    if ((currentRow >= bottomRightCellRowIndex && currentColumn >= bottomRightCellColumnIndex) || bottomRightCell == null)
                    {
                        bottomRightCell = cell;
                        bottomRightCellRowIndex = cell.PRow.RowIndex;
                        bottomRightCellColumnIndex = cell.PColumn.ColumnIndex;
                    }
                }
            }

            TopLeftCell = topLeftCell;
            BottomRightCell = bottomRightCell;

            if (updateBorders) UpdateBorders();
        }

        #region IEnumerable<TCell>

        public IEnumerator<TCell> GetEnumerator()
        {
            foreach (TCell cell in _selectedCells)
            {
                yield return cell;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _selectedCells.GetEnumerator();
        }

        #endregion IEnumerable<TCell>

        #region PrivateMethods

        /// <summary>
        /// Removes the selection look and the group link from every remaining cell; OldCellGroup is
        /// wiped unless the caller asked to keep it.
        /// </summary>
        private void CleanCellsBorders(bool keepOldCellGroup = false)
        {
            foreach (TCell cell in _selectedCells)
            {
                cell.CleanIndividualBorders();
                cell.Selected = false;
                cell.Focused = false;
               
                cell.CellGroup = null;
                if (!keepOldCellGroup) cell.OldCellGroup = null;
            }
        }

        #endregion PrivateMethods
    }
}
