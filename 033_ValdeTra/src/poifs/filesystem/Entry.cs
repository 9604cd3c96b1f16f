using System;

namespace ValdeTra.poifs.filesystem
{
    /// <summary>
    /// One entry of a compound file: a directory (storage) or a document (stream).
    /// </summary>
    public interface Entry
    {
        String Name { get; }

        bool IsDirectoryEntry { get; }

        bool IsDocumentEntry { get; }

        DirectoryEntry Parent { get; }

        bool delete();

        bool renameTo(String newName);
    }
}
