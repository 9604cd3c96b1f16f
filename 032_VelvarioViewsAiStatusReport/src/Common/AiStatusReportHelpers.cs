using System;
using System.Globalization;
using System.IO;

namespace Velvario.Views.AiStatusReport.Common
{
    public static class AiStatusReportHelpers
    {
        /// <summary>
        /// The page's dates ("2025-03-31"); empty or unreadable text gives null.
        /// </summary>
        public static DateTime? ParseNullableDate(string value)
        {
            DateTime date;
            if (string.IsNullOrWhiteSpace(value)
                || !DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return null;
            }
            return date;
        }

        /// <summary>
        /// A PDF file name from the report title, characters a file name cannot hold replaced by
        /// "-", and the user's documents folder to start in.
        /// </summary>
        public static (string fileName, string directoryPath) PrepareNameForFile(string title)
        {
            var name = string.IsNullOrWhiteSpace(title) ? "AI Status Report" : title.Trim();
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '-');
            }
            name = name.Replace(':', '-');

            var directory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return (name + ".pdf", Directory.Exists(directory) ? directory : null);
        }
    }
}
