/*
 * Bundles a cloud file's metadata with a stream of its content.
 */
using System.IO;

namespace PrinoZa
{
    public class CloudFileData
    {
        public CloudItem cloudItem;
        public Stream fileStream;
    }
}
