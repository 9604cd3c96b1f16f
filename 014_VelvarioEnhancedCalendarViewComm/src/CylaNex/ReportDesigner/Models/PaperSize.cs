/*
 * Immutable named paper format: a name plus width and height, fixed at construction through
 * readonly fields.
 */
namespace CylaNex.ReportDesigner.Models
{
    public sealed class PaperSize
    {
        public readonly string Name;
        public readonly double Width;
        public readonly double Height;

        public PaperSize(string name, double width, double height)
        {
            Name = name;
            Width = width;
            Height = height;
        }
    }
}
