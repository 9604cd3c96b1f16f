/*
 * Holds process-wide image lists and one image in static fields, grouped into small static classes
 * by what they index. Every field stays null until the platform assigns it, so reading one earlier
 * gives null. The theme value returns white each time.
 */
namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// The indicator column's images, set by the platform at start.
    /// </summary>
    public static class Indicators
    {
        public static ImageList miscellaneous;
        public static ImageList constraint;
        public static ImageList tasktype;
        public static Image ic_grid_timeoff;
    }

    public static class StatusIndicators
    {
        public static ImageList taskstatus;
    }

    public static class ModeIndicators
    {
        public static ImageList taskMode;
    }

    public static class GraphicalIndicatorsImages
    {
        public static ImageList Images;
    }

    public static class PlusMinus
    {
        public static ImageList TriangleImages;
        public static ImageList PlusMinusImages;
    }

    public static class TaskBoardImages
    {
        public static ImageList agileImages;
    }

    public static class XPTheme
    {
        public static Color SystemColors_CellBackground => Color.White;
    }
}
