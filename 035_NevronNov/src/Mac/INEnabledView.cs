/*
 * Interface for AppKit-side views that expose a readable and writable Enabled flag.
 */
using AppKit;

namespace Nevron.Nov.Mac
{
    public interface INEnabledView
    {
        bool Enabled { get; set; }
    }
}
