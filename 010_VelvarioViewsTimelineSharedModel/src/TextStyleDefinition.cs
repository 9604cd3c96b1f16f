/*
 * Describes one text style: an id, a TextStyleTypes value naming the element it applies to, and
 * font settings. Nullable size and flags let a style leave these as null.
 */
using System;

namespace Velvario.Views.Timeline.SharedModels.Models
{
    public class TextStyleDefinition
    {
        public int Id { get; set; }
        public int Shared { get; set; }
        public TextStyleTypes Type { get; set; }
        public string Theme { get; set; }
        public string Color { get; set; }
        public float? FontSize { get; set; }
        public string Font { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Strikethrough { get; set; }
    }
}
