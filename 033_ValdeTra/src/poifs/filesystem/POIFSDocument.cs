using System;
using System.IO;
using NPOI.POIFS.FileSystem;
using NPOI.POIFS.Storage;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// The content of one document: either a stream of an open file system, read and replaced in
    /// place, or the blocks handed over by the event reader.
    /// </summary>
    public class POIFSDocument
    {
        private readonly DocumentNode node;
        private readonly String name;
        private byte[] data;

        internal POIFSDocument(DocumentNode node)
        {
            this.node = node;
            this.name = node.Name;
        }

        internal POIFSDocument(String name, ListManagedBlock[] blocks, int size)
        {
            this.name = name;
            data = new byte[size];
            int offset = 0;
            for (int k = 0; k < blocks.Length && offset < size; k++)
            {
                byte[] block = blocks[k].Data;
                int length = Math.Min(block.Length, size - offset);
                Buffer.BlockCopy(block, 0, data, offset, length);
                offset += length;
            }
        }

        public String Name
        {
            get { return name; }
        }

        public int Size
        {
            get { return node != null ? node.Size : data.Length; }
        }

        /// <summary>
        /// Fills buffer from the document, starting at the given offset within the document.
        /// </summary>
        public void read(byte[] buffer, int offset)
        {
            byte[] content = GetData();
            if (offset < 0 || offset + buffer.Length > content.Length)
                throw new IndexOutOfRangeException("Unable to read " + buffer.Length + " bytes from " + offset + " in document " + name + " of " + content.Length + " bytes");
            Buffer.BlockCopy(content, offset, buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Replaces the whole content of the document with the rest of the stream.
        /// </summary>
        public void SetData(String name, Stream stream)
        {
            if (node == null)
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                data = copy.ToArray();
                return;
            }
            new NPOIFSDocument(node.Node).ReplaceContents(stream);
        }

        internal byte[] GetData()
        {
            if (node == null)
                return data;
            byte[] content = new byte[node.Size];
            if (content.Length != 0)
            {
                using (NPOI.POIFS.FileSystem.DocumentInputStream stream = new NPOI.POIFS.FileSystem.DocumentInputStream(node.Node))
                {
                    stream.ReadFully(content);
                }
            }
            return content;
        }
    }
}
