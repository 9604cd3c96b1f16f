/*
 * Pairs an integer field type with an untyped value; a value type assigned to Value is boxed.
 */
namespace ValdeTra.support.SharedMPPFieldTypes
{
    public class FieldTypeAndValue
    {
        public int FieldType { set; get; }
        public object Value { set; get; }
    }
}
