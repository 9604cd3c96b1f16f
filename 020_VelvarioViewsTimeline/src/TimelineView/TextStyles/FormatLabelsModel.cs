using Velvario.Views.Timeline.SharedModels.Models;

namespace Velvario.Views.Timeline.TimelineView.TextStyles
{
    /// <summary>
    /// The format of a timeline item and the text style kinds of its label and its dates.
    /// </summary>
    public class FormatLabelsModel
    {
        public int? FormatId { get; set; }
        public TextStyleTypes LabelTextStyleType { get; set; }
        public TextStyleTypes DateTextStyleType { get; set; }
    }
}
