// Stands in for Nevron.Nov.Layout.ENHVOrientation.
namespace Nevron.Nov.Layout
{
    public enum ENHVOrientation
    {
        Horizontal,
        Vertical,
    }
}
