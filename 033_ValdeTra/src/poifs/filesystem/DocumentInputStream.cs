using System.IO;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// Read-only, seekable stream over the whole content of one document.
    /// </summary>
    public class DocumentInputStream : MemoryStream
    {
        public DocumentInputStream(DocumentEntry document)
            : this(((DocumentNode)document).Document)
        {
        }

        public DocumentInputStream(POIFSDocument document)
            : base(document.GetData(), false)
        {
        }

        /// <summary>
        /// Number of bytes left to read.
        /// </summary>
        public int available()
        {
            return (int)(Length - Position);
        }
    }
}
