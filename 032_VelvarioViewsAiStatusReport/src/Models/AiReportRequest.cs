/*
 * Carries the generation options that GenerateReportAsync takes, all as strings except the section
 * list.
 */
using System.Collections.Generic;

namespace Velvario.Views.AiStatusReport.Models
{
    /// <summary>
    /// The options the page sends with GENERATE_REPORT.
    /// </summary>
    public class AiReportRequest
    {
        public string Period { get; set; }
        public string AdditionalInstructions { get; set; }
        public string Length { get; set; }
        /// <summary>
        /// The custom range stays text; this class neither parses nor checks it.
        /// </summary>
        public string CustomFrom { get; set; }
        public string CustomTo { get; set; }
        public List<string> Sections { get; set; }
    }
}
