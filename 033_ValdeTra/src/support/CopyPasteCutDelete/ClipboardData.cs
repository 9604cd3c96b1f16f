/*
 * Holds one clipboard payload in three forms: HTML, plain Unicode text and a JSON string, each set
 * independently.
 */
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.support.SharedMPPFieldTypes;
using Newtonsoft.Json;
using Task = ValdeTra.Mpp.Task;

namespace ValdeTra.support.CopyPasteCutDelete
{
    public class ClipboardData
    {
        public string HTMLFormat { get; set; }
        public string UnicodeText { get; set; }
        public string ClipboardFormatJson { get; set; }
    }
}
