/*
 * Names the two scroll directions and the handler signature for scroll events.
 */
namespace AlveTra.PseudoInteractions
{
    public enum ScrollOrientation
    {
        HorizontalScroll,
        VerticalScroll
    }

    public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);
}
