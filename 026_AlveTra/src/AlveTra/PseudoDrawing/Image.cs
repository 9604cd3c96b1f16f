/*
 * Minimal image contract exposing settable width, height and disposal.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.PseudoDrawing
{
    public interface Image
    {
        int Width { get; set; }
        int Height { get; set; }

        void Dispose();
    }
}
