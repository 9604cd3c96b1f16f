/*
 * Wraps an NPOI document node, reporting its size and handing out its content through a
 * POIFSDocument.
 */
using NPOIDocumentNode = NPOI.POIFS.FileSystem.DocumentNode;

namespace ValdeTra.poifs.filesystem
{
    public class DocumentNode : EntryNode, DocumentEntry
    {
        internal DocumentNode(NPOIDocumentNode document, POIFSFileSystem filesystem, DirectoryNode parent)
            : base(document, filesystem, parent)
        {
        }

        internal NPOIDocumentNode Node
        {
            get { return (NPOIDocumentNode)entry; }
        }

        public override bool IsDocumentEntry
        {
            get { return true; }
        }

        public int Size
        {
            get { return Node.Size; }
        }

        public POIFSDocument Document
        {
            // Builds a new POIFSDocument on each call. That object reads from and writes to this
            // NPOI node, so content replaced through one is seen by the next.
            get { return new POIFSDocument(this); }
        }
    }
}
