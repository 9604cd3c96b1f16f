/*
 * Describes how a timeline is set up: its Options, its timeline bars, and the task bars,
 * milestones and callouts placed on them. Each of those three kinds of entry carries a long
 * TimelineBarId, the same type as TimelineBarDefinition.Id, and a long TaskUniqueID, the same type
 * as TaskData.TaskUniqueID. Options groups display flags, integer style and format settings, the
 * timescale setup, and the lists of formats and text styles. TaskBarDefinition.FromCallout builds
 * a task bar entry from a callout entry.
 */
using System;
using System.Collections.Generic;

namespace Velvario.Views.Timeline.SharedModels.Models
{
    public class TimelineDefinition
    {
        public bool DefaultTimelineView { get; set; }

        /// <summary>
        /// Options and the four lists start as new, empty objects, so a freshly constructed
        /// definition can be filled in without null checks.
        /// </summary>
        public Options Options { get; set; } = new Options();

        public List<TimelineBarDefinition> TimelineBars { get; set; } = new List<TimelineBarDefinition>();

        public List<TaskBarDefinition> Tasks { get; set; } = new List<TaskBarDefinition>();
        public List<MilestoneDefinition> Milestones { get; set; } = new List<MilestoneDefinition>();
        public List<CalloutDefinition> Callouts { get; set; } = new List<CalloutDefinition>();
    }

    public class TimelineBarDefinition
    {
        public long Id { get; set; }
        public bool UseCustomDates { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public string Label { get; set; }

        /// <summary>
        /// Each call returns a new bar with Id 0, custom dates off, and no dates or label.
        /// </summary>
        public static TimelineBarDefinition CreateDefault()
        {
            return new TimelineBarDefinition
            {
                Id = 0,
                UseCustomDates = false,
                StartDate = null,
                FinishDate = null,
                Label = null
            };
        }
    }

    public class Options
    {
        public int DateFormat { get; set; }
        public int MinMode { get; set; }
        public int TextLines { get; set; }
        public int PanZoomTextStyle { get; set; }
        public int ProjectSummaryFormat { get; set; }
        public int Round { get; set; }
        public bool ShowDates { get; set; }
        public bool ShowToday { get; set; }
        public bool ShowTimescale { get; set; }
        public bool ShowTaskProgress { get; set; }
        public bool ShowProjectSummaryDates { get; set; }
        public bool ShowOverlaps { get; set; }
        public bool ShowPanZoom { get; set; }
        public int TimelineWidth { get; set; }
        public int TimescaleTextStyle { get; set; }
        public int TodayMarkerTextStyle { get; set; }
        public bool ZoomToScreen { get; set; }
        public int LabelTextStyle { get; set; }
        public ZoomlLevel TimescaleConfiguration { get; set; }

        /// <summary>
        /// Unlike the lists on TimelineDefinition, Formats and TextStyles have no initializer, so
        /// they stay null until assigned.
        /// </summary>
        public List<FormatDefinition> Formats { get; set; }

        // Text Styles
        public List<TextStyleDefinition> TextStyles { get; set; }
    }

    public class TaskBarDefinition
    {
        /// <summary>
        /// Id is a Guid for this entry, separate from the long TaskUniqueID.
        /// </summary>
        public Guid Id { get; set; }
        public long TaskUniqueID { get; set; }
        public long? UniqueIdSource { get; set; }
        public bool OnTimeline { get; set; }
        /// <summary>
        /// FormatId and RowIndex are nullable, so an entry can hold no format and no row;
        /// FromCallout sets both to null.
        /// </summary>
        public int? FormatId { get; set; }
        public int? RowIndex { get; set; }
        public long TimelineBarId { get; set; }

        /// <summary>
        /// Copies Id, TaskUniqueID, UniqueIdSource and TimelineBarId from the callout and sets
        /// OnTimeline to false. The callout's FormatId, X, Y, Height and AboveTimeline are not
        /// carried over. A null callout gives null.
        /// </summary>
        public static TaskBarDefinition FromCallout(CalloutDefinition calloutDefinition)
        {
            if (calloutDefinition == null)
                return null;

            TaskBarDefinition def = new TaskBarDefinition
            {
                Id = calloutDefinition.Id,
                TaskUniqueID = calloutDefinition.TaskUniqueID,
                UniqueIdSource = calloutDefinition.UniqueIdSource,
                OnTimeline = false,
                FormatId = null,
                RowIndex = null,
                TimelineBarId = calloutDefinition.TimelineBarId
            };

            return def;
        }
    }

    public class MilestoneDefinition
    {
        public Guid Id { get; set; }
        public long TaskUniqueID { get; set; }
        public long? UniqueIdSource { get; set; }
        public bool OnTimeline { get; set; }
        public int? FormatId { get; set; }
        /// <summary>
        /// Unlike task bars, milestones and callouts keep integer X and Y positions and an
        /// above-timeline flag instead of a row index.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }
        public bool AboveTimeline { get; set; }
        public long TimelineBarId { get; set; }
    }

    public class CalloutDefinition
    {
        public Guid Id { get; set; }
        public long TaskUniqueID { get; set; }
        public long? UniqueIdSource { get; set; }
        public bool OnTimeline { get; set; }
        public int? FormatId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Height { get; set; }
        public bool AboveTimeline { get; set; }
        public long TimelineBarId { get; set; }
    }

    /// <summary>
    /// Pairs a time unit and an integer count with a tier label format.
    /// </summary>
    public class ZoomlLevel
    {
        public UnitsTypes Unit { get; set; }
        public int Count { get; set; }
        public TimescaleTierLabelFormats Label { get; set; }
    }

    public class FontStyles
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool StrikeThrough { get; set; }
        public int FontSize { get; set; }
        public string FontName { get; set; }
        public string Color { get; set; }
        public string BackGroundColor { get; set; }
    }

    /// <summary>
    /// These are plain fields, not properties. DateFormats maps integer ids to strings and has no
    /// initializer, so it is null until assigned, while WeekStartDay starts at Sunday.
    /// </summary>
    public class TimelineRegionalSettings
    {
        public int DefaultDateFormatId;
        public Dictionary<int, string> DateFormats;
        public DayOfWeek WeekStartDay = DayOfWeek.Sunday;
    }
}
