/*
 * Holds one cell's value and the field type used to format it.
 */
using System;

namespace BeldeLin
{
    public class FieldValueAndType
    {
        public Type Type { get; set; }

        public object Value { get; set; }
    }
}
