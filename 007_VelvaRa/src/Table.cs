/*
 * Groups rows with a header that holds one field type per column.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    public class Table
    {
        public List<Row> Rows { get; set; } = new List<Row>();

        public Header Header { get; set; } = new Header();

        /// <summary>
        /// Starts at int.MaxValue, the usual seed for a running minimum, so any real outline value
        /// is smaller or equal.
        /// </summary>
        public int MinimumOutlineValue { get; set; } = int.MaxValue;
    }
}
