/*
 * Builds a multi-part cell selection from an ordered list of TCellsGroup blocks; new cells always
 * go into the last group. TopLeftCell comes from the first group and BottomRightCell from the
 * last. When Add moves a cell out of one group into another, every group is reordered, because
 * each may have changed shape. StopUpdatingBorders and StartUpdatingBorders wrap bulk changes, and
 * any reorder that was put off in between is done on restart.
 */
using System.Collections.Generic;
using System.Linq;
using AlveTra;

namespace AlveTra.GridControl
{
    public class TCellsSelection : IEnumerable<TCell>
    {
        public List<TCellsGroup> CellGroups
        {
            get { return _cellGroups; }
            // A null assignment is ignored, so the list is never null.
            set { if (value != null) { _cellGroups = value; } }
        }

        public TCell FirstSelectedCell { get; set; }

        public List<TCell> FillSelection { get; set; } = new List<TCell>();

        public TCell BottomRightCell
        {
            get { return _cellGroups.LastOrDefault()?.BottomRightCell; }
        }

        public TCell TopLeftCell
        {
            get { return _cellGroups.FirstOrDefault()?.TopLeftCell; }
        }

        public int Count
        {
            get { return _cellGroups.Select(g => g.Count).Sum(); }
        }

        public bool IsEmpty
        {
            // Emptiness means no groups at all; a selection whose only group has no cells still
            // counts as not empty.
            get { return !_cellGroups.Any(); }
        }

        private List<TCellsGroup> _cellGroups = new List<TCellsGroup>();

        private bool _updateBorders = true;

        /// <summary>
        /// Set when a moved cell changes other groups. It stays set through Adds that skip border
        /// updates, until a reorder is allowed.
        /// </summary>
        private bool _toUpdateOtherGroups = false;

        public TCellsSelection()
        {
            _cellGroups = new List<TCellsGroup>();
        }

        /// <summary>
        /// Does nothing when there are no groups (Add creates the first) or when the last group is
        /// still empty, so empty groups do not pile up.
        /// </summary>
        public void CreateNewGroup()
        {
            if (_cellGroups.Any())
            {
                if (!_cellGroups.Last().IsEmpty) _cellGroups.Add(new TCellsGroup());
            }
        }

        /// <summary>
        /// Sends the last group's borrowed cells back to their earlier groups; Last throws if there
        /// are no groups.
        /// </summary>
        public void ClearCurrentGroup()
        {
            _cellGroups.Last().Clear(true);
        }

        /// <summary>
        /// Works only for a single group. It returns the group's BottomRightCell when that cell is
        /// editable, or when any other cell in the group is editable, and returns null otherwise.
        /// </summary>
        public TCell GetCellWithFillRectangle()
        {
            if (_cellGroups.Count > 1 || IsEmpty) return null;

            TCell tCell = _cellGroups.First().BottomRightCell;

            if (tCell == null || tCell.PColumn.ParentGrid.mView == null) return null;

            bool tIsEditable = ValdeTra.Mpp.MPPFile.IsFieldEditable(tCell.PColumn.ColumnType, tCell.PColumn.FieldType, tCell.Tag, tCell.PColumn.ParentGrid.mView.ScreenType,
                Global.HPPMode);

            if (tIsEditable)
            {
                return tCell;
            }
            else
            {
                foreach (TCell cell in _cellGroups.First())
                {
                    if (ValdeTra.Mpp.MPPFile.IsFieldEditable(cell.PColumn.ColumnType, cell.PColumn.FieldType, cell.Tag, cell.PColumn.ParentGrid.mView.ScreenType, Global.HPPMode)) return tCell;
                }

                return null;
            }
        }

        /// <summary>
        /// Each group is cleared without keeping old groups, so every cell loses its selection
        /// state before the list is replaced.
        /// </summary>
        public void Clear()
        {
            foreach (TCellsGroup cellsGroup in _cellGroups)
            {
                cellsGroup.Clear();
            }

            _cellGroups = new List<TCellsGroup>();
        }

        public List<TCell> ToList()
        {
            List<TCell> cellList = new List<TCell>();

            foreach (TCellsGroup group in _cellGroups) cellList.AddRange(group.ToList());

            return cellList;
        }

        public void Add(TCell cell, bool updateBorders = true)
        {
            if (IsEmpty) _cellGroups.Add(new TCellsGroup());

            bool shouldUpdate = _cellGroups.Last().Add(cell);

            if (shouldUpdate)
            {
                _toUpdateOtherGroups = true;
            }

            // A reorder put off by earlier Adds with updateBorders false runs here as soon as both
            // flags allow; otherwise only the last group, which got the cell, is redrawn.
            if (_toUpdateOtherGroups && updateBorders && _updateBorders)
            {
                foreach (TCellsGroup group in _cellGroups)
                {
                    group.Reorder();
                }

                _toUpdateOtherGroups = false;
            }
            else
            {
                if (updateBorders && _updateBorders) _cellGroups.Last().UpdateBorders();
            }
        }

        public void StopUpdatingBorders()
        {
            _updateBorders = false;
        }

        public void StartUpdatingBorders()
        {
            _updateBorders = true;

            // Catches up on any reorder put off while updates were stopped; otherwise it just
            // redraws all borders.
            if (_toUpdateOtherGroups)
            {
                foreach (TCellsGroup group in _cellGroups)
                {
                    group.Reorder();
                }

                _toUpdateOtherGroups = false;
            }
            else
            {
                ForceUpdateBorders();
            }
        }

        public void ForceUpdateBorders()
        {
            if (!_updateBorders) return;

            if (!IsEmpty)
            {
                foreach (TCellsGroup group in _cellGroups)
                {
                    group.UpdateBorders();
                }
            }
        }

        public bool Contains(TCell cell)
        {
            foreach (TCellsGroup group in _cellGroups)
            {
                if (group.Contains(cell)) return true;
            }

            return false;
        }

        #region IEnumerable<TCell>

        public IEnumerator<TCell> GetEnumerator()
        {
            foreach (TCellsGroup group in _cellGroups)
            {
                foreach (TCell cell in group)
                {
                    yield return cell;
                }
            }
        }

        /// <summary>
        /// The non-generic enumerator walks a snapshot list, unlike the generic one, which
        /// enumerates the groups lazily.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ToList().GetEnumerator();
        }

        #endregion IEnumerable<TCell>
    }
}
