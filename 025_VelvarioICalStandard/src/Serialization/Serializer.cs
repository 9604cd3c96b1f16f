/*
 * Turns the calendar model into iCalendar text by reflection. Each object becomes a BEGIN/END
 * block named after its type in upper case, string properties become NAME:value lines, and list
 * entries and other non-null objects nest as their own blocks.
 */
using Velvario.ICal.Standard.DataModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Velvario.ICal.Standard.Serialization
{
    public class Serializer
    {
        internal static void Serialize(VCalendar vcalendar, Stream stream)
        {
            var encoding = new UTF8Encoding(false);
            // Because leaveOpen is true, disposing the writer flushes it but leaves the caller's
            // stream open.
            using (var writer = new StreamWriter(stream, encoding, 512, true))
            {
                Serialize(vcalendar, writer);
            }
        }

        private static void Serialize(object obj, StreamWriter writer)
        {
            var objName = obj.GetType().Name.ToUpperInvariant();
            Serialize("BEGIN", objName, writer);
            foreach (var property in obj.GetType().GetRuntimeProperties())
            {
                var value = property.GetValue(obj, null);
                // A string is not an IEnumerable<object> because char is a value type, so strings
                // fall through to the string branch, while List<VEvent> matches through
                // covariance.
                if (value is IEnumerable<object>)
                {
                    foreach (var entry in value as IEnumerable<object>)
                        Serialize(entry, writer);
                }
                else if (value is string)
                    Serialize(property.Name, value as string, writer);
                else if (value != null)
                    Serialize(value, writer);
            }
            Serialize("END", objName, writer);
        }

        private static void Serialize(string name, string value, StreamWriter writer)
        {
            if (string.IsNullOrEmpty(value))
                return;

            // A leading underscore marks an extension name, so _Name becomes X-WR-CALNAME.
            var condName = name.StartsWith("_")
                ? "X-WR-CAL" + name.Substring(1).ToUpperInvariant()
                : name.ToUpperInvariant();

            writer.WriteLine(condName + ":" + EscapeText(value));
        }

        private static string EscapeText(string value)
        {
            // Backslashes are doubled first so later escapes are not doubled again, and CRLF is
            // replaced before lone CR or LF so it yields a single \n; "a,b" becomes "a\,b".
            return value
                .Replace("\\", "\\\\")
                .Replace(";", "\\;")
                .Replace(",", "\\,")
                .Replace("\r\n", "\\n")
                .Replace("\n", "\\n")
                .Replace("\r", "\\n");
        }
    }
}
