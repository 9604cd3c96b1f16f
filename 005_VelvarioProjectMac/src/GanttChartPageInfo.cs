/*
 * Plain holders for one page of a grid: its page and column numbers plus the grid column and row
 * indexes on it; the second class adds LastRowIndex, read from the row list.
 */
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
    public class PageInfo
    {
        public int PageIndex
        {
            get;
            set;
        }
        public int ColumnIndex
        {
            get;
            set;
        }

        public ArrayList GridColumnsIndexes
        {
            get;
            set;
        }

        public ArrayList GridRowsIndexes
        {
            get;
            set;
        }
    }


    public class PageInfoWokingDays
    {
        public int PageIndex
        {
            get;
            set;
        }
        public int ColumnIndex
        {
            get;
            set;
        }

        public ArrayList GridColumnsIndexes
        {
            get;
            set;
        }

        public ArrayList GridRowsIndexes
        {
            get;
            set;
        }

        public int LastRowIndex
        {
            get
            {
                // Requires GridRowsIndexes to be set and non-empty, since it reads the entry at
                // Count - 1; for rows 4, 5, 6 it returns 6.
                return (int)GridRowsIndexes[GridRowsIndexes.Count - 1];
            }
        }

    }
}
