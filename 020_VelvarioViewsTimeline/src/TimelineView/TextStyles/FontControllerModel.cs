namespace Velvario.Views.Timeline.TimelineView.TextStyles
{
    /// <summary>
    /// What the font panel shows for the selected timeline item; colours are the definition's hex
    /// text, empty when the item sets none.
    /// </summary>
    public class FontControllerModel
    {
        public string Color { get; set; }
        public string BackGroundColor { get; set; }
        public string Font { get; set; }
        public int FontSize { get; set; } = 8;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikethrough { get; set; }
    }
}
