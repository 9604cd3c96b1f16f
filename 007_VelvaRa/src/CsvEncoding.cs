/*
 * Defines the two text encodings offered for reading CSV files, each pairing a display label with
 * the Encoding passed to the stream reader. As with the delimiter choices, every property read
 * creates a new instance.
 */
using System.Collections.Generic;
using System.Text;

namespace VelvaRa
{
    public class CsvEncoding
    {
        public string StringValue { get; set; }
        public Encoding Encoding { get; set; }

        private CsvEncoding(string stringValue, Encoding encoding)
        {
            StringValue = stringValue;
            Encoding = encoding;
        }

        /// <summary>
        /// The "Windows (ANSI)" choice maps to the Windows code page 1252, so bytes above 127
        /// decode as its characters.
        /// </summary>
        public static CsvEncoding WindowsAnsi
        {
            get
            {
                // CodePagesEncodingProvider.Instance returns the code page encoding directly, so
                // no global provider registration is needed for this call.
                return new CsvEncoding("Windows (ANSI)", CodePagesEncodingProvider.Instance.GetEncoding(1252));
            }
        }

        public static CsvEncoding Unicode
        {
            get { return new CsvEncoding("Unicode", Encoding.Unicode); }
        }

        /// <summary>
        /// Lists WindowsAnsi first, then Unicode, each a fresh instance.
        /// </summary>
        public static List<CsvEncoding> GetAllEncodingValues()
        {
            return new List<CsvEncoding> { WindowsAnsi, Unicode };
        }
    }
}
