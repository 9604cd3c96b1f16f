/*
 * Holds one row of GridCells built by GridColumnCollection, together with an id, display flags and
 * a CSS class that callers set. Adding a cell through Add keeps the row's Height equal to its
 * tallest cell.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic.Useful
{
    public class GridRow
    {
        private int m_Id;
        private int m_Height;
        /// <summary>
        /// Created in the constructor, so Cells is never null; cells added straight to this list
        /// skip the height update in Add.
        /// </summary>
        private List<GridCell> m_Cells;
        private String m_CssClass = null;

        private bool m_isStandardNonWorking;
        private bool m_isStandardWorking;
        private bool m_isStandardChild;
        private bool m_Update = false;

        public bool IsHidden;

        public String CssClass
        {
            get { return m_CssClass; }
            set { m_CssClass = value; }
        }

        public GridRow()
            : base()
        {
            m_Cells = new List<GridCell>();
        }
        public Boolean IsStandardWorking
        {
            get { return m_isStandardWorking; }
            set { m_isStandardWorking = value; }
        }
        public Boolean IsStandardNonWorking
        {
            get { return m_isStandardNonWorking; }
            set { m_isStandardNonWorking = value; }
        }
        public Boolean IsStandardChild
        {
            get { return m_isStandardChild; }
            set { m_isStandardChild = value; }
        }

        /// <summary>
        /// Holds the item's unique id, or -1 for blank rows from GridColumnCollection.GetRow().
        /// </summary>
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public List<GridCell> Cells
        {
            get { return m_Cells; }
        }

        /// <summary>
        /// Set by GetHeaderRow for header rows of a table named "Task Update".
        /// </summary>
        public bool Update
        {
            get { return m_Update; }
            set { m_Update = value; }
        }

        public void Add(GridCell item)
        {
            Cells.Add(item);
            // Height starts at 0 and only grows, e.g. cells of height 16 and 22 leave it at 22.
            Height = Math.Max(Height, item.Height);
        }
    }
}
