/*
 * Pairs an assignment column id with the ClassType that decides which field set the id is read
 * from during export.
 */
using System;
using ValdeTra.Mpp;

namespace BeldeLin
{
    public class ColumnIdAndType 
    {
        public int ColumnId { get; set; }

        public ClassType Type { get; set; }

        public ColumnIdAndType(int columnId, ClassType type) : base()
        {
            ColumnId = columnId;
            Type = type;
        }
    }
}
