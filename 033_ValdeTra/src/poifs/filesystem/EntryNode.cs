/*
 * Base of the directory and document wrappers. It keeps the NPOI entry, the owning POIFSFileSystem
 * and the parent directory, and takes the name, deletion and renaming from the NPOI entry.
 * Subclasses override only the two kind flags. Wrap picks the subclass from the NPOI entry's
 * runtime type.
 */
using System;
using NPOIEntry = NPOI.POIFS.FileSystem.Entry;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// An entry of an open POIFSFileSystem; the compound file itself is kept by NPOI.
    /// </summary>
    public abstract class EntryNode : Entry
    {
        internal readonly NPOIEntry entry;
        internal readonly POIFSFileSystem filesystem;
        /// <summary>
        /// Null only for the root, which POIFSFileSystem.Root creates with no parent.
        /// </summary>
        private readonly DirectoryNode parent;

        internal EntryNode(NPOIEntry entry, POIFSFileSystem filesystem, DirectoryNode parent)
        {
            this.entry = entry;
            this.filesystem = filesystem;
            this.parent = parent;
        }

        public String Name
        {
            get { return entry.Name; }
        }

        public virtual bool IsDirectoryEntry
        {
            get { return false; }
        }

        public virtual bool IsDocumentEntry
        {
            get { return false; }
        }

        public DirectoryEntry Parent
        {
            get { return parent; }
        }

        public bool delete()
        {
            // For the root, this returns false without calling NPOI; otherwise the result is
            // whatever NPOI's Delete reports. renameTo follows the same rule.
            return parent != null && entry.Delete();
        }

        public bool renameTo(String newName)
        {
            return parent != null && entry.RenameTo(newName);
        }

        public override String ToString()
        {
            return Name;
        }

        internal static EntryNode Wrap(NPOIEntry entry, POIFSFileSystem filesystem, DirectoryNode parent)
        {
            // Any entry that is not an NPOI DirectoryNode is cast to DocumentNode, so any other
            // NPOI entry type throws InvalidCastException here.
            if (entry is NPOI.POIFS.FileSystem.DirectoryNode)
                return new DirectoryNode((NPOI.POIFS.FileSystem.DirectoryNode)entry, filesystem, parent);
            return new DocumentNode((NPOI.POIFS.FileSystem.DocumentNode)entry, filesystem, parent);
        }
    }
}
