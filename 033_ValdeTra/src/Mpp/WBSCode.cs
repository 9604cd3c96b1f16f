using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The project's WBS code definition: one row a level of the code.
    /// </summary>
    public class WBSCode
    {
        public class Row
        {
        }

        public List<Row> Rows = new List<Row>();
    }
}
