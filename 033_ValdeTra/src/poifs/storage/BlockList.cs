using NPOI.POIFS.Storage;

namespace ValdeTra.poifs.storage
{
    /// <summary>
    /// The blocks of a compound file, fetched by following the chain from a start block.
    /// </summary>
    class BlockList
    {
        internal readonly NPOI.POIFS.Storage.BlockList blocks;

        internal BlockList(NPOI.POIFS.Storage.BlockList blocks)
        {
            this.blocks = blocks;
        }

        /// <summary>
        /// Takes the chain starting at startBlock out of the list; each block can be fetched once.
        /// </summary>
        internal ListManagedBlock[] fetchBlocks(int startBlock)
        {
            return blocks.FetchBlocks(startBlock, -1);
        }
    }
}
