namespace ValdeTra.Mpp
{
    /// <summary>
    /// One box style of a network diagram view: the data template, the border shape, colour and
    /// width, the background and the gridlines inside the box. Colours are palette indexes.
    /// </summary>
    public class BoxStyleNetworkDiagram
    {
        public int DataTemplate;
        public int Shape;
        public int Color;
        public int Width;
        public int BackgroundColor;
        public int BackgroundPattern;
        public bool ShowHorizontalGridlines;
        public bool ShowVerticalGridlines;
    }
}
