namespace ValdeTra.poifs.storage
{
    /// <summary>
    /// Reads the block allocation table and chains the blocks of the list it is given.
    /// </summary>
    class BlockAllocationTableReader
    {
        internal readonly NPOI.POIFS.Storage.BlockAllocationTableReader table;

        internal BlockAllocationTableReader(int blockCount, int[] blockArray, int xbatCount, int xbatIndex, BlockList rawBlockList)
        {
            table = new NPOI.POIFS.Storage.BlockAllocationTableReader(RawDataBlockList.BigBlockSize, blockCount, blockArray,
                                                                      xbatCount, xbatIndex, rawBlockList.blocks);
        }
    }
}
