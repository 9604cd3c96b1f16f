using System.IO;
using NPOI.POIFS.Common;
using ValdeTra.poifs.common;

namespace ValdeTra.poifs.storage
{
    /// <summary>
    /// The big blocks of a compound file, read from the stream after the header block.
    /// </summary>
    class RawDataBlockList : BlockList
    {
        internal RawDataBlockList(Stream stream)
            : base(new NPOI.POIFS.Storage.RawDataBlockList(stream, BigBlockSize))
        {
        }

        internal static POIFSBigBlockSize BigBlockSize
        {
            get
            {
                return POIFSConstants_Fields.BIG_BLOCK_SIZE == POIFSConstants.SMALLER_BIG_BLOCK_SIZE
                    ? POIFSConstants.SMALLER_BIG_BLOCK_SIZE_DETAILS : POIFSConstants.LARGER_BIG_BLOCK_SIZE_DETAILS;
            }
        }

        internal NPOI.POIFS.Storage.RawDataBlockList RawBlocks
        {
            get { return (NPOI.POIFS.Storage.RawDataBlockList)blocks; }
        }
    }
}
