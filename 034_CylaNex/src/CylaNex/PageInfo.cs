/*
 * Plain data holder for one printed page: its page and column index, plus the lists of grid column
 * and row indexes it covers.
 */
using System.Collections.Generic;

namespace CylaNex
{
    public class PageInfo
    {
        public int PageIndex { get; set; }
        public int ColumnIndex { get; set; }
        public List<int> GridColumnsIndexes { get; set; }
        public List<int> GridRowsIndexes { get; set; }
    }
}
