using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValdeTra.src.schedule.TimelineXmlStructure
{
    /// <summary>
    /// The timeline view's data as the project file keeps it, an XML text: the options, the text
    /// styles and formats, the timeline bars and the tasks, milestones and callouts shown on them.
    /// Flags are 0 or 1, dates are text, and every value a style or item does not set is left out.
    /// </summary>
    [XmlRoot("TimelineViewData")]
    public class TimelineViewData
    {
        public Options Options = new Options();
        public TextStyleSet TextStyleSet = new TextStyleSet();
        public FormatSet FormatSet = new FormatSet();
        public TimelineBarSet TimelineBarSet = new TimelineBarSet();
        public TaskSet TaskSet = new TaskSet();
        public MilestoneSet MilestoneSet = new MilestoneSet();
        public CalloutSet CalloutSet = new CalloutSet();

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(TimelineViewData));

        /// <summary>
        /// The XML text, without declaration, that the file stores.
        /// </summary>
        public override string ToString()
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (StringWriter text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text, settings))
                {
                    Serializer.Serialize(writer, this, namespaces);
                }
                return text.ToString();
            }
        }
    }

    public class Options
    {
        public int DateFormat;
        public int MinMode;
        public int TextLines = 1;
        public int PanZoomTextStyle;
        public int ProjectSummaryFormat;
        public int Round;
        public int ShowDates = 1;
        public int ShowToday = 1;
        public int ShowTimescale = 1;
        public int ShowTaskProgress;
        public int ShowProjectSummaryDates = 1;
        public int ShowOverlaps;
        public int ShowPanZoom;
        public int TimelineWidth;
        public int TimescaleTextStyle;
        public int TodayMarkerTextStyle;
        public int ZoomToScreen = 1;
        public int LabelTextStyle;
    }

    public class TextStyleSet
    {
        [XmlElement("TextStyle")]
        public Style[] TextStyles = new Style[0];
    }

    /// <summary>
    /// A text style. A shared style (Shared 0) is the base of its Type; the others override it
    /// for the formats that name them.
    /// </summary>
    public class Style
    {
        public int Id;
        public int Shared;
        public int Type = -1;
        public string Theme;
        public string Color;
        public float? Size;
        public string Font;
        public int? Bold;
        public int? Italic;
        public int? Underline;
        public int? Strikethrough;

        public bool ShouldSerializeSize() { return Size.HasValue; }
        public bool ShouldSerializeBold() { return Bold.HasValue; }
        public bool ShouldSerializeItalic() { return Italic.HasValue; }
        public bool ShouldSerializeUnderline() { return Underline.HasValue; }
        public bool ShouldSerializeStrikethrough() { return Strikethrough.HasValue; }
    }

    public class FormatSet
    {
        [XmlElement("Format")]
        public Format[] Formats = new Format[0];
    }

    /// <summary>
    /// The colours of an item on the timeline (hex RGB without '#') and the text styles of its
    /// label and dates; -1 for no style.
    /// </summary>
    public class Format
    {
        public int Id;
        public int Type;
        public string Theme;
        public string Color;
        public string LightColor;
        public string DarkColor;
        public int LabelTextStyleId = -1;
        public int DateTextStyleId = -1;
    }

    public class TimelineBarSet
    {
        [XmlElement("TimelineBar")]
        public TimelineBar[] TimelineBars = new TimelineBar[0];
    }

    /// <summary>
    /// One timeline bar; with UseCustomDates 1 it shows StartDate to FinishDate instead of the
    /// project's dates.
    /// </summary>
    public class TimelineBar
    {
        public long Id;
        public int UseCustomDates;
        public string StartDate;
        public string FinishDate;
        public string Label;
    }

    public class TaskSet
    {
        [XmlElement("Task")]
        public TimelineTask[] Tasks = new TimelineTask[0];
    }

    /// <summary>
    /// A task shown as a bar, known by its unique id (and the unique id in its source project).
    /// </summary>
    public class TimelineTask
    {
        public Guid Id;
        public long UniqueId;
        public long? UniqueIdSource;
        public int OnTimeline;
        public int? Format;
        public int? RowIndex;
        public long TimelineBarId;

        public bool ShouldSerializeUniqueIdSource() { return UniqueIdSource.HasValue; }
        public bool ShouldSerializeFormat() { return Format.HasValue; }
        public bool ShouldSerializeRowIndex() { return RowIndex.HasValue; }
    }

    public class MilestoneSet
    {
        [XmlElement("Milestone")]
        public TimelineMilestone[] Milestones = new TimelineMilestone[0];
    }

    public class TimelineMilestone
    {
        public Guid Id;
        public long UniqueId;
        public long? UniqueIdSource;
        public int OnTimeline;
        public int? Format;
        public int X;
        public int Y;
        public int AboveTimeline;
        public long TimelineBarId;

        public bool ShouldSerializeUniqueIdSource() { return UniqueIdSource.HasValue; }
        public bool ShouldSerializeFormat() { return Format.HasValue; }
    }

    public class CalloutSet
    {
        [XmlElement("Callout")]
        public TimelineCallout[] Callouts = new TimelineCallout[0];
    }

    public class TimelineCallout
    {
        public Guid Id;
        public long UniqueId;
        public long? UniqueIdSource;
        public int OnTimeline;
        public int? Format;
        public int X;
        public int Y;
        public int Height;
        public int AboveTimeline;
        public long TimelineBarId;

        public bool ShouldSerializeUniqueIdSource() { return UniqueIdSource.HasValue; }
        public bool ShouldSerializeFormat() { return Format.HasValue; }
    }
}
