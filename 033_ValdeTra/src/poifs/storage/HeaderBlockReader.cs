using System.IO;

namespace ValdeTra.poifs.storage
{
    /// <summary>
    /// The header block at the start of a compound file: where the allocation tables, the
    /// property table and the small-block table begin.
    /// </summary>
    class HeaderBlockReader : NPOI.POIFS.Storage.HeaderBlockReader
    {
        internal HeaderBlockReader(Stream stream)
            : base(stream)
        {
        }
    }
}
