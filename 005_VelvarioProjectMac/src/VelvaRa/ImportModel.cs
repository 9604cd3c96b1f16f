/*
 * Holds the options and table data collected for an import, which ImportFromExcelCsv fills and
 * ImportFromExcelCsvProcess reads. A Table pairs a Header of field ids with Rows of Cells, aligned
 * by column position.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    /// <summary>
    /// By default, tasks are read from sheet 0 and resources from sheet 1, a header row is
    /// expected, and weekends are working days in a new project.
    /// </summary>
    public class ImportModel
    {
        public Table TaskTable { get; set; } = new Table();
        public bool AsNewProject { get; set; } = true;
        public bool WeekendsAreWorking { get; set; } = true;
        public bool ImportResources { get; set; } = false;
        public bool HasHeaderRow { get; set; } = true;
        public bool ImportTasks { get; set; } = true;
        public int IndexOfSheetForTasks { get; set; } = 0;
        public int IndexOfSheetForResources { get; set; } = 1;
        public Table ResourceTable { get; set; } = new Table();
    }


    public class Table
    {
        public List<Row> Rows { get; set; } = new List<Row>();
        public Header Header { get; set; } = new Header();

        /// <summary>
        /// Starts at int.MaxValue, so the first parsed level replaces it. Outline levels are
        /// shifted up by one only when this value is 0.
        /// </summary>
        public int MinimumOutlineValue { get; set; } = int.MaxValue;
    }

    public class Header
    {
        /// <summary>
        /// Maps a column position to the field id at that position in FieldTypes.
        /// </summary>
        public int this[int key]
        {
            get { return FieldTypes[key]; }
            set { FieldTypes[key] = value; }
        }
        public List<int> FieldTypes = new List<int>();
    }

    /// <summary>
    /// Cells are indexed by the same positions as Header.FieldTypes.
    /// </summary>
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

    public class Cell
    {
        public object Value { get; set; }

        public Cell(object value)
        {
            this.Value = value;
        }

        public Cell() { }

    }
}
