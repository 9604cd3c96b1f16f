/*
 * Settings for a scheduled report: project, report name, chosen sections, reporting period with
 * optional custom start and finish dates, length and extra instructions.
 */
using Newtonsoft.Json;
using System;

namespace SolroTro.src.Models
{
    public class CreateCopilotScheduleSettingsRequest 
    {
        public string ProjectId { get; set; }
        public string ReportName { get; set; }
        public string[] SelectedSections { get; set; }
        public string ReportingPeriod { get; set; }
        public DateTime? CustomStartDate { get; set; }
        public DateTime? CustomFinishDate { get; set; }
        public string ReportLength { get; set; }
        public string AdditionalInstructions { get; set; }
    }
}
