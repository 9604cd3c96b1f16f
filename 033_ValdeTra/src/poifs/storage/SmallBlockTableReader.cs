using ValdeTra.poifs.property;

namespace ValdeTra.poifs.storage
{
    class SmallBlockTableReader
    {
        /// <summary>
        /// The small blocks stored in the root's big-block chain, chained by the small-block
        /// allocation table that starts at sbatStart.
        /// </summary>
        internal static BlockList getSmallDocumentBlocks(RawDataBlockList blockList, RootProperty root, int sbatStart)
        {
            return new BlockList(NPOI.POIFS.Storage.SmallBlockTableReader.GetSmallDocumentBlocks(
                RawDataBlockList.BigBlockSize, blockList.RawBlocks, root.Root, sbatStart));
        }
    }
}
