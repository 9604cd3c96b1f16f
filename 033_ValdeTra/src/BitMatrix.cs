/*
 * Keeps a sparse boolean grid as a map from column index to a sorted set of row indexes; a cell is
 * true exactly when its row key is present, and this class writes true wherever it stores a value.
 * Every mutator updates a running count of true cells instead of recomputing it, and Set drops a
 * column map once it empties. The row and column bounds shape the whole-row, whole-column and
 * all-cell operations, while single-cell Set accepts any non-negative index. Instances convert to
 * and from SharedBitMatrix, which carries the same dictionary reference and copies of the counts.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra
{
    public class BitMatrix
    {
        public class Coord
        {
            public int row, col;

            public Coord(int row, int col)
            {
                this.row = row;
                this.col = col;
            }

            /// <summary>
            /// Null-aware: two nulls are equal and one null is not; otherwise both row and column
            /// must match.
            /// </summary>
            public static bool operator ==(Coord a, Coord b) 
            {
                if ((object)a == null && (object)b == null)
                    return true;
                else if ((object)a == null || (object)b == null)
                    return false;
                return a.row == b.row && a.col == b.col;
            }
            public static bool operator !=(Coord a, Coord b)
            {
                return !(a == b);
            }
            public override bool Equals(object obj)
            {
                return (obj as Coord).row == row && (obj as Coord).col == col;
            }
        }

        /// <summary>
        /// Maps a column index to the rows set in that column; a missing column means every cell in
        /// it is false.
        /// </summary>
        private Dictionary<int, SortedDictionary<int, bool>> columnsMaps;

        /// <summary>
        /// Number of true cells, kept in step by each mutator rather than counted from the maps.
        /// </summary>
        private int _fullCount;
        private int rows, columns;

        public int Count { get { return _fullCount; } }
        public int RowsCount { get { return rows; } }
        public int ColumnsCount { get { return columns; } }

        public BitMatrix(int rows, int columns)
        {
            this.columnsMaps = new Dictionary<int, SortedDictionary<int, bool>>();
            this.rows = rows;
            this.columns = columns;
        }

        /// <summary>
        /// Shrinking subtracts cells in the dropped columns from the count but keeps their maps,
        /// and clears the dropped rows in the remaining columns.
        /// </summary>
        public void SetSize(int rows, int columns)
        {
            if (columns < this.columns)
            {
                for(int i=columns; i<this.columns; i++)
                    if (columnsMaps.ContainsKey(i))
                    {
                        _fullCount -= columnsMaps[i].Count;
                    }   
            }
            this.columns = columns;

            if(rows<this.rows)
            {
                for(int i=rows;i<this.rows; i++)
                    foreach(int col in columnsMaps.Keys.Where(c => c < columns).ToList())
                    {
                        // Goes through Set, so the count drops and emptied maps are removed;
                        // columns at or beyond the new column count are left untouched.
                        Set(i, col, false);
                    }
            }
            this.rows = rows;
        }

        public void Set(int row, int col, bool value)
        {
            if (row < 0 || col < 0)
                return;
            // Setting a cell to its current value returns here, so clearing a cell in an absent
            // column never creates an empty map.
            if (this[row, col] == value) return;

            SortedDictionary<int, bool> thisColumn = null;

            if(!columnsMaps.ContainsKey(col))
            {
                thisColumn = new SortedDictionary<int, bool>();
                columnsMaps[col] = thisColumn;
            }
            else
                thisColumn = columnsMaps[col];

            var prevCount = thisColumn.Count;

            if (value)
                thisColumn[row] = true;
            else if (thisColumn.ContainsKey(row)) 
                thisColumn.Remove(row);

            // The count moves by the change in column size, so adding an existing row or removing
            // a missing one changes nothing.
            _fullCount += thisColumn.Count - prevCount; 
            if (thisColumn.Count == 0) columnsMaps.Remove(col); 
        }

        public void SetAll(bool value)
        {
            if (!value)
            {
                columnsMaps.Clear();
                _fullCount = 0;
            }
            else
            {
                for (int c = 0; c < columns; c++)
                    SetColumn(c, value);
                // The count is set to rows × columns; true cells beyond the bounds stay in their
                // maps but are not counted.
                _fullCount = columns * rows;
            }
        }

        public void SetColumn(int col, bool value)
        {
            if (col < 0)
                return;
            if (columnsMaps.ContainsKey(col))
            {
                if (!value)
                {
                    _fullCount -= columnsMaps[col].Count;
                    columnsMaps.Remove(col);
                }
                else
                {
                    // The gain is rows minus the entries already present: with 5 rows and 2 set,
                    // the count rises by 3.
                    _fullCount += rows - columnsMaps[col].Count;
                    for (int r = 0; r < rows; r++)
                        columnsMaps[col][r] = true;
                }
            }
            else
                if (value)
            {
                this.columnsMaps[col] = new SortedDictionary<int, bool>();
                for (int r = 0; r < rows; r++)
                    columnsMaps[col][r] = true;

                _fullCount += rows;
            }
        }

        public void SetRow(int row, bool value)
        {
            if (row < 0)
                return;
            for (int c = 0; c < columns; c++)
            {
                // Each cell goes through Set, so only cells that actually change move the count.
                this[row, c] = value;
            }
        }

        public bool Get(int row, int col)
        {
            if (!columnsMaps.ContainsKey(col))
                return false;
            else 
                return columnsMaps[col].ContainsKey(row);
        }

        public bool AllSelected()
        {
            // With zero rows or columns, this holds whenever the count is zero.
            return Count == RowsCount * ColumnsCount;
        }

        public bool GetColumnSelectedState(int col)
        {
            // A column is full only when its entry count equals the current row count.
            if (columnsMaps.ContainsKey(col))
                return columnsMaps[col].Count == rows;
            return false;
        }
         
        public bool GetRowSelectedState(int row)
        {
            // Checks every column in the current bounds.
            for (int c = 0; c < columns; c++)
                  if(!Get(row, c))
                        return false;
            // With zero columns the loop does nothing, and the row counts as selected.
            return true;
        }

        public bool this[int row, int col]
        {
            get
            {
                return Get(row, col);
            }
            set
            {
                Set(row, col, value);
            }
        }

        public List<Coord> GetSelectedCells()
        {
            // Returns null rather than an empty list when nothing is set; cells come column by
            // column in dictionary order, with rows ascending.
            if (_fullCount == 0)
                return null;
            var list = new List<Coord>();

            foreach (var col in columnsMaps)
            {
                foreach (var row in col.Value.Keys)
                    list.Add(new Coord(row, col.Key));
            }
            return list;
        }

        public List<int> GetSelectedCellsInColumn(int col)
        {
            // Null when the column has no entries; otherwise a copy of its rows in ascending
            // order.
            if (!columnsMaps.ContainsKey(col))
                return null;
            else
                return new List<int>(columnsMaps[col].Keys);
        }

        public List<int> GetSelectedColumns()
        {
            var selectedCols = new List<int>();
            for (int c = 0; c < columns; c++)
                if (columnsMaps.ContainsKey(c) && columnsMaps[c].Count == rows)
                    selectedCols.Add(c);
            // Null rather than an empty list when no column is completely set.
            if (selectedCols.Count == 0)
                return null;
            else
                return selectedCols;
        }

        public List<int> GetSelectedRows()
        {
            var selectedRows = new List<int>();
            // Returns null unless every column keyed 0 to columns − 1 has a map.
            if (Enumerable.Range(0, columns).Any(c => !columnsMaps.ContainsKey(c)))
                return null;

            // Intersects the row sets of all columns: with two columns holding rows {1,3} and
            // {3,4}, the result is [3]. An empty intersection gives an empty list, not null.
            var rowsIntercectionSet = new SortedSet<int>(columnsMaps[0].Keys);
            for(int i=1; i<columns; i++)
                rowsIntercectionSet.IntersectWith(columnsMaps[i].Keys);
            return new List<int>(rowsIntercectionSet);
        }
        public BitMatrix Clone()
        {
            // Copies every column map, so later changes to either matrix do not affect the other.
            BitMatrix clonedMatrix = new BitMatrix(rows, columns);
            foreach(var col in columnsMaps)
            {
                clonedMatrix.columnsMaps[col.Key] = new SortedDictionary<int, bool>();
                foreach (var row in col.Value.Keys)
                    clonedMatrix.columnsMaps[col.Key][row] = true;
            }
            clonedMatrix._fullCount = this._fullCount;
            return clonedMatrix;
        }

        /// <summary>
        /// Adds the other matrix's true cells to this one; the count rises only for cells not
        /// already set, and the row and column bounds are unchanged.
        /// </summary>
        public void AddMatrix(BitMatrix matrix)
        {
            foreach(var col in matrix.columnsMaps)
            {
                if (!this.columnsMaps.ContainsKey(col.Key))
                    this.columnsMaps[col.Key] = new SortedDictionary<int, bool>();
                foreach (var row in col.Value.Keys)
                {
                    if (!this.columnsMaps[col.Key].ContainsKey(row))
                        _fullCount++;
                    this.columnsMaps[col.Key][row] = true;
                }
            }
        }

        /// <summary>
        /// Adopts the shared dictionary itself, so this matrix and any other holder see the same
        /// cells; the count is copied as a plain number.
        /// </summary>
        public BitMatrix(SharedBitMatrix sharedBitMatrix)
        {
            this.rows = sharedBitMatrix.RowsCount;
            this.columns = sharedBitMatrix.ColumnsCount;
            this.columnsMaps = sharedBitMatrix.ColumnsMaps;
            this._fullCount = sharedBitMatrix.FullCount;
        }

        /// <summary>
        /// Hands out the live column dictionary, not a copy, along with the current bounds and
        /// count.
        /// </summary>
        public SharedBitMatrix GetSharedBitMatrix()
        {
            return new SharedBitMatrix()
            {
                RowsCount = this.rows,
                ColumnsCount = this.columns,
                ColumnsMaps = this.columnsMaps,
                FullCount = this._fullCount
            };
        }
    }

    /// <summary>
    /// Plain holder for a BitMatrix's bounds, count and column dictionary, used to pass that state
    /// between instances.
    /// </summary>
    public class SharedBitMatrix
    {
        public Dictionary<int, SortedDictionary<int, bool>> ColumnsMaps { get; set; }
        public int RowsCount { get; set; }
        public int ColumnsCount { get; set; }
        public int FullCount { get; set; }
    }
}
