using System;
using System.Collections.Generic;
using System.IO;

namespace ValdeTra.poifs.filesystem
{
    public interface DirectoryEntry : Entry
    {
        /// <summary>
        /// The children, in the order the directory holds them; a snapshot, so entries may be
        /// removed while it is walked.
        /// </summary>
        IEnumerator<Entry> Entries { get; }

        bool IsEmpty { get; }

        int EntryCount { get; }

        /// <exception cref="FileNotFoundException">no entry of that name</exception>
        Entry getEntry(String name);

        bool hasEntry(String name);

        DocumentEntry createDocument(String name, Stream stream);

        DirectoryEntry createDirectory(String name);
    }
}
