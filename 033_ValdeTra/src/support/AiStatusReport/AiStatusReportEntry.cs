/*
 * Mutable property bag with no behaviour. Every value is a string except Sections, which is a list
 * of strings. Nothing validates or converts the values, so dates and the custom range keep
 * whatever text the caller sets.
 */
using System.Collections.Generic;

namespace ValdeTra.support.AiStatusReport
{
    public class AiStatusReportEntry
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Content { get; set; }
        public string CreatedAt { get; set; }
        public string LastModifiedAt { get; set; }
        public string Period { get; set; }
        public string CustomFrom { get; set; }
        public string CustomTo { get; set; }
        public List<string> Sections { get; set; }
        public string Length { get; set; }
        public string AdditionalInstructions { get; set; }
        public string Owner { get; set; }
    }
}
