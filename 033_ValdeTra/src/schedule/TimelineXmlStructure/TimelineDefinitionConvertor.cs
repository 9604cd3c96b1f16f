/*
 * Converts timeline view data between the file's XML shape (Options, the *Set wrappers, 0/1 int
 * flags, dates as text) and the TimelineDefinition the view uses, with one method for each
 * direction. Both methods copy field by field and share the small private helpers below for flags,
 * nullable flags and dates. In the file shape, formats and text styles are separate sets beside
 * Options, while the definition nests them inside its Options. Tasks, milestones, callouts and
 * bars sit at the top level in both. A missing section is replaced by defaults or an empty
 * collection, so neither direction leaves a collection null.
 */
using System;
using System.Globalization;
using System.Linq;
using Velvario.Views.Timeline.SharedModels.Models;

namespace ValdeTra.src.schedule.TimelineXmlStructure
{
    /// <summary>
    /// Maps the timeline data of the project file to the timeline definition the timeline view
    /// works with, and back. The timescale zoom is not part of the file's timeline data.
    /// </summary>
    public static class TimelineDefinitionConvertor
    {
        /// <summary>
        /// Used only when dates are written back, with seconds precision and no fraction or offset,
        /// so a time of 14:30:15.250 is stored ending in T14:30:15 and the 250 ms are lost. Reading
        /// does not use it, because ToDate accepts any text the invariant culture can parse.
        /// </summary>
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Builds the view's definition from the file data, and data must not be null because its
        /// properties are read directly. Every int flag is compared with 1, so 0, 2 and -1 all read
        /// as false. Style and format ids inside Options stay ints and are copied unchanged.
        /// </summary>
        public static TimelineDefinition ToNewTimelineDefinition(TimelineViewData data)
        {
            // With no Options element, the defaults of the file's Options class apply: TextLines
            // is 1, ShowDates, ShowToday, ShowTimescale, ShowProjectSummaryDates and ZoomToScreen
            // are on, and the other flags and numbers are 0.
            Options o = data.Options ?? new Options();
            // Each set may be missing or hold a null array, so each falls back to an empty array
            // before Select and the resulting lists are never null. A Style's Type int is cast to
            // TextStyleTypes without a check, so an unset Type of -1 passes through as -1.
            return new TimelineDefinition
            {
                Options = new Velvario.Views.Timeline.SharedModels.Models.Options
                {
                    DateFormat = o.DateFormat,
                    MinMode = o.MinMode,
                    TextLines = o.TextLines,
                    PanZoomTextStyle = o.PanZoomTextStyle,
                    ProjectSummaryFormat = o.ProjectSummaryFormat,
                    Round = o.Round,
                    ShowDates = o.ShowDates == 1,
                    ShowToday = o.ShowToday == 1,
                    ShowTimescale = o.ShowTimescale == 1,
                    ShowTaskProgress = o.ShowTaskProgress == 1,
                    ShowProjectSummaryDates = o.ShowProjectSummaryDates == 1,
                    ShowOverlaps = o.ShowOverlaps == 1,
                    ShowPanZoom = o.ShowPanZoom == 1,
                    TimelineWidth = o.TimelineWidth,
                    TimescaleTextStyle = o.TimescaleTextStyle,
                    TodayMarkerTextStyle = o.TodayMarkerTextStyle,
                    ZoomToScreen = o.ZoomToScreen == 1,
                    LabelTextStyle = o.LabelTextStyle,
                    Formats = (data.FormatSet?.Formats ?? new Format[0]).Select(f => new FormatDefinition
                    {
                        Id = f.Id,
                        Type = f.Type,
                        Theme = f.Theme,
                        Color = f.Color,
                        LightColor = f.LightColor,
                        DarkColor = f.DarkColor,
                        LabelTextStyleId = f.LabelTextStyleId,
                        DateTextStyleId = f.DateTextStyleId
                    }).ToList(),
                    TextStyles = (data.TextStyleSet?.TextStyles ?? new Style[0]).Select(s => new TextStyleDefinition
                    {
                        Id = s.Id,
                        Shared = s.Shared,
                        Type = (TextStyleTypes)s.Type,
                        Theme = s.Theme,
                        Color = s.Color,
                        FontSize = s.Size,
                        Font = s.Font,
                        Bold = ToBool(s.Bold),
                        Italic = ToBool(s.Italic),
                        Underline = ToBool(s.Underline),
                        Strikethrough = ToBool(s.Strikethrough)
                    }).ToList()
                },
                TimelineBars = (data.TimelineBarSet?.TimelineBars ?? new TimelineBar[0]).Select(b => new TimelineBarDefinition
                {
                    Id = b.Id,
                    UseCustomDates = b.UseCustomDates == 1,
                    StartDate = ToDate(b.StartDate),
                    FinishDate = ToDate(b.FinishDate),
                    Label = b.Label
                }).ToList(),
                Tasks = (data.TaskSet?.Tasks ?? new TimelineTask[0]).Select(t => new TaskBarDefinition
                {
                    Id = t.Id,
                    TaskUniqueID = t.UniqueId,
                    UniqueIdSource = t.UniqueIdSource,
                    OnTimeline = t.OnTimeline == 1,
                    FormatId = t.Format,
                    RowIndex = t.RowIndex,
                    TimelineBarId = t.TimelineBarId
                }).ToList(),
                Milestones = (data.MilestoneSet?.Milestones ?? new TimelineMilestone[0]).Select(m => new MilestoneDefinition
                {
                    Id = m.Id,
                    TaskUniqueID = m.UniqueId,
                    UniqueIdSource = m.UniqueIdSource,
                    OnTimeline = m.OnTimeline == 1,
                    FormatId = m.Format,
                    X = m.X,
                    Y = m.Y,
                    AboveTimeline = m.AboveTimeline == 1,
                    TimelineBarId = m.TimelineBarId
                }).ToList(),
                Callouts = (data.CalloutSet?.Callouts ?? new TimelineCallout[0]).Select(c => new CalloutDefinition
                {
                    Id = c.Id,
                    TaskUniqueID = c.UniqueId,
                    UniqueIdSource = c.UniqueIdSource,
                    OnTimeline = c.OnTimeline == 1,
                    FormatId = c.Format,
                    X = c.X,
                    Y = c.Y,
                    Height = c.Height,
                    AboveTimeline = c.AboveTimeline == 1,
                    TimelineBarId = c.TimelineBarId
                }).ToList()
            };
        }

        /// <summary>
        /// Builds the file data from the view's definition, and definition must not be null. Bool
        /// flags become 1 or 0, so a stored 2, read earlier as false, is written back as 0.
        /// Nullable style flags and nullable ints keep their null, which the file classes'
        /// ShouldSerialize methods turn into an omitted element.
        /// </summary>
        public static TimelineViewData ToMppTimelineViewData(TimelineDefinition definition)
        {
            // A null Options on the definition is replaced by a new view Options, so that class's
            // defaults are the ones written, not those of the file's Options class.
            var o = definition.Options ?? new Velvario.Views.Timeline.SharedModels.Models.Options();
            // Every set is created even when its source is null or empty, so the serialized XML
            // always has all seven sections, possibly with no children. Formats and text styles
            // come from the definition's Options, and the rest comes from the definition itself.
            return new TimelineViewData
            {
                Options = new Options
                {
                    DateFormat = o.DateFormat,
                    MinMode = o.MinMode,
                    TextLines = o.TextLines,
                    PanZoomTextStyle = o.PanZoomTextStyle,
                    ProjectSummaryFormat = o.ProjectSummaryFormat,
                    Round = o.Round,
                    ShowDates = ToInt(o.ShowDates),
                    ShowToday = ToInt(o.ShowToday),
                    ShowTimescale = ToInt(o.ShowTimescale),
                    ShowTaskProgress = ToInt(o.ShowTaskProgress),
                    ShowProjectSummaryDates = ToInt(o.ShowProjectSummaryDates),
                    ShowOverlaps = ToInt(o.ShowOverlaps),
                    ShowPanZoom = ToInt(o.ShowPanZoom),
                    TimelineWidth = o.TimelineWidth,
                    TimescaleTextStyle = o.TimescaleTextStyle,
                    TodayMarkerTextStyle = o.TodayMarkerTextStyle,
                    ZoomToScreen = ToInt(o.ZoomToScreen),
                    LabelTextStyle = o.LabelTextStyle
                },
                FormatSet = new FormatSet
                {
                    Formats = (o.Formats ?? Enumerable.Empty<FormatDefinition>()).Select(f => new Format
                    {
                        Id = f.Id,
                        Type = f.Type,
                        Theme = f.Theme,
                        Color = f.Color,
                        LightColor = f.LightColor,
                        DarkColor = f.DarkColor,
                        LabelTextStyleId = f.LabelTextStyleId,
                        DateTextStyleId = f.DateTextStyleId
                    }).ToArray()
                },
                TextStyleSet = new TextStyleSet
                {
                    TextStyles = (o.TextStyles ?? Enumerable.Empty<TextStyleDefinition>()).Select(s => new Style
                    {
                        Id = s.Id,
                        Shared = s.Shared,
                        Type = (int)s.Type,
                        Theme = s.Theme,
                        Color = s.Color,
                        Size = s.FontSize,
                        Font = s.Font,
                        Bold = ToInt(s.Bold),
                        Italic = ToInt(s.Italic),
                        Underline = ToInt(s.Underline),
                        Strikethrough = ToInt(s.Strikethrough)
                    }).ToArray()
                },
                TimelineBarSet = new TimelineBarSet
                {
                    TimelineBars = (definition.TimelineBars ?? Enumerable.Empty<TimelineBarDefinition>()).Select(b => new TimelineBar
                    {
                        Id = b.Id,
                        UseCustomDates = ToInt(b.UseCustomDates),
                        StartDate = ToText(b.StartDate),
                        FinishDate = ToText(b.FinishDate),
                        Label = b.Label
                    }).ToArray()
                },
                TaskSet = new TaskSet
                {
                    Tasks = (definition.Tasks ?? Enumerable.Empty<TaskBarDefinition>()).Select(t => new TimelineTask
                    {
                        Id = t.Id,
                        UniqueId = t.TaskUniqueID,
                        UniqueIdSource = t.UniqueIdSource,
                        OnTimeline = ToInt(t.OnTimeline),
                        Format = t.FormatId,
                        RowIndex = t.RowIndex,
                        TimelineBarId = t.TimelineBarId
                    }).ToArray()
                },
                MilestoneSet = new MilestoneSet
                {
                    Milestones = (definition.Milestones ?? Enumerable.Empty<MilestoneDefinition>()).Select(m => new TimelineMilestone
                    {
                        Id = m.Id,
                        UniqueId = m.TaskUniqueID,
                        UniqueIdSource = m.UniqueIdSource,
                        OnTimeline = ToInt(m.OnTimeline),
                        Format = m.FormatId,
                        X = m.X,
                        Y = m.Y,
                        AboveTimeline = ToInt(m.AboveTimeline),
                        TimelineBarId = m.TimelineBarId
                    }).ToArray()
                },
                CalloutSet = new CalloutSet
                {
                    Callouts = (definition.Callouts ?? Enumerable.Empty<CalloutDefinition>()).Select(c => new TimelineCallout
                    {
                        Id = c.Id,
                        UniqueId = c.TaskUniqueID,
                        UniqueIdSource = c.UniqueIdSource,
                        OnTimeline = ToInt(c.OnTimeline),
                        Format = c.FormatId,
                        X = c.X,
                        Y = c.Y,
                        Height = c.Height,
                        AboveTimeline = ToInt(c.AboveTimeline),
                        TimelineBarId = c.TimelineBarId
                    }).ToArray()
                }
            };
        }

        private static int ToInt(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Keeps an unset style flag unset: null stays null, so the element is left out on save
        /// rather than written as 0.
        /// </summary>
        private static int? ToInt(bool? value)
        {
            return value.HasValue ? (int?)ToInt(value.Value) : null;
        }

        /// <summary>
        /// Inverse of the nullable ToInt: null stays null, 1 gives true, and any other number, such
        /// as 2 or -1, gives false.
        /// </summary>
        private static bool? ToBool(int? value)
        {
            return value.HasValue ? (bool?)(value.Value == 1) : null;
        }

        /// <summary>
        /// A null, empty or unparsable date gives null instead of an exception, so one bad bar date
        /// does not stop the load. The invariant culture lets text written by ToText read back the
        /// same whatever the machine's locale.
        /// </summary>
        private static DateTime? ToDate(string text)
        {
            DateTime date;
            if (string.IsNullOrEmpty(text) || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return null;
            return date;
        }

        private static string ToText(DateTime? date)
        {
            // An unset date becomes null, which the serializer leaves out of the XML. A set date
            // is formatted with DateFormat in the invariant culture, so its digits and separators
            // do not depend on the locale.
            return date.HasValue ? date.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : null;
        }
    }
}
