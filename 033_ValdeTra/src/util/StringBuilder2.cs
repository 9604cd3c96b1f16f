using System.Text;

namespace ValdeTra.util
{
    /// <summary>
    /// A string builder that appends with +=, as a string is built by concatenation.
    /// </summary>
    public class StringBuilder2
    {
        private readonly StringBuilder m_builder = new StringBuilder();

        public StringBuilder2 AppendLine()
        {
            m_builder.AppendLine();
            return this;
        }

        public static StringBuilder2 operator +(StringBuilder2 builder, object value)
        {
            builder.m_builder.Append(value);
            return builder;
        }

        public override string ToString()
        {
            return m_builder.ToString();
        }
    }
}
