/*
 * Enumerations used by the timeline models: label formats for timescale tiers, time units, kinds
 * of formatted item and kinds of text style.
 */
namespace Velvario.Views.Timeline.SharedModels.Models
{
    /// <summary>
    /// The values are explicit and have gaps, so stored integers must match these exact numbers,
    /// and a cast from another number gives an unnamed value.
    /// </summary>
    public enum TimescaleTierLabelFormats
    {
        Year_yyyy = 0,
        Quarter_Qtr_q_yyyy = 3,
        Quarter_Qq = 6,
        Month_mmmm_yyyy = 7,
        Month_mmm_yyy = 8,
        Month_mmm = 10,
        Month_m = 11,
        Week_mmmm_dd_yyyy = 12,
        Week_mmm_dd_yyy = 13,
        DayOfMonth_dd = 21,
        Day_ddd_mmm_dd = 23,
        Hour_ddd_mmm_dd_hhAM = 28,
        Hour_hh_mmAM = 30,
        Minute_mm = 34,
        HalfYear_Hlf_h_yyyy = 124,
        HalfYear_Hh = 127
    }

    /// <summary>
    /// The values are implicit, running from Minutes = 0 to Years = 8, so reordering members
    /// changes the stored numbers.
    /// </summary>
    public enum UnitsTypes
    {
        Minutes,
        Hours,
        Days,
        Weeks,
        ThirdsMonths,
        Months,
        Quarters,
        HalfYears,
        Years
    }

    public enum FormatItemType
    {
        TaskBar,
        Callout,
        Milestone,
        StartFinishLabels,
        Timescale,
        Today
    }

    public enum TextStyleTypes
    {
        /// <summary>
        /// All = -1 sits outside the 0 to 11 range used by the per-element style types.
        /// </summary>
        All = -1,
        TaskLabel = 0,
        TaskDate = 1,
        CalloutLabel = 2,
        CalloutDate = 3,
        MilestoneLabel = 4,
        MilestoneDate = 5,
        SummaryLabel = 6,
        SummaryDate = 7,
        Timescale = 8,
        PanZoom = 9,
        TodayLabel = 10,
        BarLabel = 11
    }
}
