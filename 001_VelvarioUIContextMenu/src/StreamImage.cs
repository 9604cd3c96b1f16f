/*
 * Holds the caller's stream and returns that same object from every GetStream call without copying
 * it.
 */
using System.IO;

namespace Velvario.UI.ContextMenu
{
    public class StreamImage : IImage
    {
        private readonly Stream _imageStream;

        public StreamImage(Stream stream)
        {
            _imageStream = stream;
        }

        public Stream GetStream()
        {
            return _imageStream;
        }
    }
}
