using HeaderBlock = NPOI.POIFS.Storage.HeaderBlock;
using ValdeTra.poifs.storage;

namespace ValdeTra.poifs.property
{
    /// <summary>
    /// The tree of entries of a compound file, read from the chain that starts at startBlock.
    /// </summary>
    class PropertyTable
    {
        private readonly RootProperty root;

        internal PropertyTable(int startBlock, RawDataBlockList blockList)
        {
            HeaderBlock header = new HeaderBlock(RawDataBlockList.BigBlockSize);
            header.PropertyStart = startBlock;
            root = new RootProperty(new NPOI.POIFS.Properties.PropertyTable(header, blockList.RawBlocks).Root);
        }

        internal RootProperty Root
        {
            get { return root; }
        }
    }
}
