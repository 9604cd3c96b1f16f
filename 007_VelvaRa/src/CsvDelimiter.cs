/*
 * Defines the four CSV field separators offered for import, each pairing a display label with the
 * character handed to the parser. Every property read builds a new instance, and the class does
 * not override Equals, so two reads of the same choice are different objects; compare
 * InternalRepresentation instead.
 */
using System.Collections.Generic;

namespace VelvaRa
{
    public class CsvDelimiter
    {
        public string StringValue { get; set; }
        public string InternalRepresentation { get; set; }

        /// <summary>
        /// Private, so the only values are the four static properties below.
        /// </summary>
        private CsvDelimiter(string stringValue, string internalRepresentation)
        {
            StringValue = stringValue;
            InternalRepresentation = internalRepresentation;
        }

        public static CsvDelimiter Comma
        {
            get { return new CsvDelimiter("Comma", ","); }
        }

        public static CsvDelimiter Tab
        {
            get { return new CsvDelimiter("Tab", "\t"); }
        }

        public static CsvDelimiter Space
        {
            get { return new CsvDelimiter("Space", " "); }
        }

        public static CsvDelimiter SemiColon
        {
            get { return new CsvDelimiter("Semicolon", ";"); }
        }

        /// <summary>
        /// Lists the choices in the order Comma, SemiColon, Tab, Space, each a fresh instance.
        /// </summary>
        public static List<CsvDelimiter> GetAllDelimiterValues()
        {
            return new List<CsvDelimiter> { Comma, SemiColon, Tab, Space };
        }
    }
}
