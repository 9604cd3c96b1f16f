/*
 * Collects the options for requesting a report. It defaults to the LastMonth period, Standard
 * length and no selected sections.
 */
using System;
using System.Collections.Generic;
using Sites.AIStatusReport.Enums;

namespace Sites.AIStatusReport.Models;

public class ReportStatusModel
{
    public ReportingPeriod ReportingPeriod { get; set; } = ReportingPeriod.LastMonth;
    public DateTime? CustomStartDate { get; set; }
    public DateTime? CustomFinishDate { get; set; }
    public List<ReportSection> SelectedSections { get; set; } = [];
    public string? AdditionalInstructions { get; set; }
    public string? ReportName { get; set; }
    public ReportLength ReportLength { get; set; } = ReportLength.Standard;
    public string? AppRef { get; set; }
    
    /// <summary>
    /// Source starts as an empty string rather than null, unlike the other string options here.
    /// </summary>
    public string Source { get; set; } = string.Empty;
}
