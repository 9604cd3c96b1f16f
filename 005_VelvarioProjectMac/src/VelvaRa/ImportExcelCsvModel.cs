/*
 * Lists the delimiter and text-encoding choices for reading CSV data, each choice pairing a
 * display label with the value the importer uses. The delimiter choices carry the separator string
 * given to the CSV parser. The encoding choices carry the Encoding used to open the reader. Each
 * static property builds a new object on every read, and the two list methods collect those
 * objects in a fixed order.
 */
using System.Collections.Generic;
using System.Text;

namespace VelvaRa
{
    /// <summary>
    /// Pairs a display label with the separator string that ImportFromExcelCsv passes to the
    /// parser's Delimiter setting.
    /// </summary>
    public class CsvDelimiter
    {
        public string StringValue { get; set; }
        public string InternalRepresentation { get; set; }
        private CsvDelimiter(string stringValue, string internalRepresentation)
        {
            StringValue = stringValue;
            InternalRepresentation = internalRepresentation;
        }

        /// <summary>
        /// Each getter returns a new instance, and the class does not override Equals, so two reads
        /// of Comma are different objects; compare choices through InternalRepresentation.
        /// </summary>
        public static CsvDelimiter Comma
        {
            get
            {
                return new CsvDelimiter("Comma", ",");
            }
        }
        public static CsvDelimiter Tab
        {
            get
            {
                return new CsvDelimiter("Tab", "\t");
            }
        }
        public static CsvDelimiter Space
        {
            get
            {
                return new CsvDelimiter("Space", " ");
            }
        }
        public static CsvDelimiter SemiColon
        {
            get
            {
                return new CsvDelimiter("Semicolon", ";");
            }
        }

        /// <summary>
        /// The order here is Comma, Semicolon, Tab, Space, which differs from the order of the
        /// properties above.
        /// </summary>
        public static List<CsvDelimiter> GetAllDelimiterValues()
        {
            return new List<CsvDelimiter>
                {
                    Comma,
                    SemiColon,
                    Tab,
                    Space
                };
        }
    }

    /// <summary>
    /// Pairs a display label with the Encoding that StreamReader and the CSV parser use to decode
    /// the file's bytes.
    /// </summary>
    public class CsvEncoding
    {
        public string StringValue { get; set; }
        public Encoding Encoding { get; set; }
        private CsvEncoding(string stringValue, Encoding encoding)
        {
            StringValue = stringValue;
            Encoding = encoding;
        }

        public static CsvEncoding WindowsAnsi
        {
            get
            {
                // The "Windows (ANSI)" choice maps to the Windows code page 1252, so bytes above
                // 127 are read as their ANSI characters.
                return new CsvEncoding("Windows (ANSI)", CodePagesEncodingProvider.Instance.GetEncoding(1252));
            }
        }
        public static CsvEncoding Unicode
        {
            get
            {
                return new CsvEncoding("Unicode", Encoding.Unicode);
            }
        }

        /// <summary>
        /// Windows (ANSI) comes first, matching the importer's default CsvCurrentEncoding.
        /// </summary>
        public static List<CsvEncoding> GetAllEncodingValues()
        {
            return new List<CsvEncoding>
            {
                WindowsAnsi,
                Unicode
            };
        }
    }

}
