/*
 * A row of cells addressed by position; the indexer reads and replaces entries in Cells.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    public class Row
    {
        public Cell this[int key]
        {
            get { return Cells[key]; }
            set { Cells[key] = value; }
        }

        public void AddCell(Cell cell)
        {
            Cells.Add(cell);
        }

        public List<Cell> Cells { get; set; } = new List<Cell>();
    }
}
