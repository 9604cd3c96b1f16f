/*
 * Wraps a text field value; both the constructor and the explicit cast from string turn null into
 * an empty string.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// A text field value.
    /// </summary>
    public class MPPText
    {
        public string Value;

        public MPPText(string value)
        {
            Value = value ?? "";
        }

        public static explicit operator MPPText(string value)
        {
            return new MPPText(value);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
