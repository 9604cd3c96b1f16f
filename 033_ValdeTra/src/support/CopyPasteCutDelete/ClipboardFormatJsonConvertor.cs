/*
 * Converts a ClipboardFormat to and from JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ClipboardFormatJsonConvertor
    {
        public static ClipboardFormat ConvertFromJson(string text)
        {
            // With decimal float handling, numbers read where no target type is fixed come back as
            // decimal rather than double, so a value like 0.1 stays exact.
            var value = JsonConvert.DeserializeObject<ClipboardFormat>(text, new JsonSerializerSettings()
            {
                FloatParseHandling = FloatParseHandling.Decimal
            });
            return value;
        }

        public static string ConvertToJson(ClipboardFormat clipboardFormat)
        {
            return JsonConvert.SerializeObject(clipboardFormat);
        }
    }
}
