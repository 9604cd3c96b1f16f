using System.IO;
using NPOIFileSystem = NPOI.POIFS.FileSystem.POIFSFileSystem;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// An OLE2 compound file held in memory: read from a stream, changed through its entries,
    /// and written out whole by writeFilesystem.
    /// </summary>
    public class POIFSFileSystem
    {
        private readonly NPOIFileSystem filesystem;
        private DirectoryNode root;

        /// <summary>
        /// An empty file system holding only the root directory.
        /// </summary>
        public POIFSFileSystem()
        {
            filesystem = new NPOIFileSystem();
        }

        /// <summary>
        /// Reads the compound file from the current position of the stream to its end; the
        /// stream is left open.
        /// </summary>
        /// <exception cref="IOException">the data is no compound file or is damaged</exception>
        public POIFSFileSystem(Stream stream)
        {
            filesystem = new NPOIFileSystem(NPOIFileSystem.CreateNonClosingInputStream(stream));
        }

        public DirectoryNode Root
        {
            get
            {
                if (root == null)
                    root = new DirectoryNode(filesystem.Root, this, null);
                return root;
            }
        }

        public void remove(EntryNode entry)
        {
            entry.entry.Delete();
        }

        /// <summary>
        /// Writes the whole compound file to the stream.
        /// </summary>
        public void writeFilesystem(Stream stream)
        {
            filesystem.WriteFileSystem(stream);
        }
    }
}
