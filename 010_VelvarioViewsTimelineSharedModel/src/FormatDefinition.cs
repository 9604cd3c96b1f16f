/*
 * Holds one format entry with its theme, three color strings and two integer text style ids, which
 * both start at -1 unless set.
 */
using System;

namespace Velvario.Views.Timeline.SharedModels.Models
{
    public class FormatDefinition
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string Theme { get; set; }
        public string Color { get; set; }
        public string LightColor { get; set; }
        public string DarkColor { get; set; }
        public int LabelTextStyleId { get; set; } = -1;
        public int DateTextStyleId { get; set; } = -1;
    }
}
