using System;

namespace ValdeTra.Mpp
{
    public partial class OutlineCode
    {
        /// <summary>
        /// One value of a lookup table (outline code or custom field value list): its row and
        /// item numbers, its parent item and level in the outline, and its text.
        /// </summary>
        public class OutlineDefinition
        {
            public int Row;
            public int Item;
            public int Parent;
            public int Level;
            public Guid Id = Guid.Empty;
            public string Value = "";

            /// <summary>
            /// The text as stored in the value table of the file.
            /// </summary>
            public string ValueItem = "";

            public string Description = "";

            public override string ToString()
            {
                return Value;
            }
        }
    }
}
