/*
 * Shared layout constants for the compound-file code: block and property sizes in bytes, the width
 * of an int, and special block-index markers for chain end, unused and end blocks.
 */
namespace ValdeTra.poifs.common
{
    struct POIFSConstants_Fields
    {
        internal static readonly int BIG_BLOCK_SIZE = 512;
        internal static readonly int INT_SIZE = 4;
        internal static readonly int END_OF_CHAIN = -2;
        internal static readonly int PROPERTY_SIZE = 128;
        internal static readonly int UNUSED_BLOCK = -1;
        internal static readonly int END_BLOCK = -3;
    }

}
