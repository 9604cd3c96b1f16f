/*
 * Wraps an NPOI directory so callers see this program's Entry types. Every child it returns is a
 * fresh wrapper made by EntryNode.Wrap or a constructor, sharing the same file system and using
 * this node as parent. Counts, emptiness and name checks go straight to NPOI. Because wrappers are
 * built on each call, two lookups of the same child return different objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOIDirectoryNode = NPOI.POIFS.FileSystem.DirectoryNode;

namespace ValdeTra.poifs.filesystem
{
    public class DirectoryNode : EntryNode, DirectoryEntry
    {
        internal DirectoryNode(NPOIDirectoryNode directory, POIFSFileSystem filesystem, DirectoryNode parent)
            : base(directory, filesystem, parent)
        {
        }

        internal NPOIDirectoryNode Directory
        {
            // The cast holds because the only constructor takes an NPOI directory, which the base
            // stores as entry.
            get { return (NPOIDirectoryNode)entry; }
        }

        public override bool IsDirectoryEntry
        {
            get { return true; }
        }

        public IEnumerator<Entry> Entries
        {
            get
            {
                // Every child is copied into a list before the enumerator is returned. Callers
                // therefore walk the copy, not NPOI's enumerator, while they delete entries.
                List<Entry> children = new List<Entry>();
                IEnumerator<NPOI.POIFS.FileSystem.Entry> iterator = Directory.Entries;
                while (iterator.MoveNext())
                {
                    children.Add(Wrap(iterator.Current, filesystem, this));
                }
                return children.GetEnumerator();
            }
        }

        public bool IsEmpty
        {
            get { return Directory.IsEmpty; }
        }

        public int EntryCount
        {
            get { return Directory.EntryCount; }
        }

        public Entry getEntry(String name)
        {
            // A missing name is reported by NPOI's GetEntry before Wrap runs.
            return Wrap(Directory.GetEntry(name), filesystem, this);
        }

        public bool hasEntry(String name)
        {
            return Directory.HasEntry(name);
        }

        public DocumentEntry createDocument(String name, Stream stream)
        {
            // The new document is wrapped directly with this node as parent, without going through
            // Wrap.
            return new DocumentNode((NPOI.POIFS.FileSystem.DocumentNode)Directory.CreateDocument(name, stream), filesystem, this);
        }

        public DirectoryEntry createDirectory(String name)
        {
            return new DirectoryNode((NPOIDirectoryNode)Directory.CreateDirectory(name), filesystem, this);
        }
    }
}
