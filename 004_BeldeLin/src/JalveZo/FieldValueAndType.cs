/*
 * Pairs a cell's value with the field type FormatCell formats by.
 */
using System;

namespace JalveZo
{
    public class FieldValueAndType
    {
        public Type Type { get; set; }
        public object Value { get; set; }

    }
}
