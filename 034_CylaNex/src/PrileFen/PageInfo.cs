/*
 * Describes one report page: its numbering, the date range and the item rows it covers.
 */
using System;
using System.Collections.Generic;

namespace PrileFen
{
    public class PageInfo
    {
        public int PageIndex { get; set; }
        public int ColumnIndex { get; set; }

        public List<DateTime> GridColumnsIndexes { get; set; }
        public List<int> GridRowsIndexes { get; set; }
    }
}
