/*
 * Exposes an entry's image data as a stream for callers to read.
 */
using System.IO;

namespace Velvario.UI.ContextMenu
{
    public interface IImage
    {
        Stream GetStream();
    }
}
