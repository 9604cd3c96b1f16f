using System;

namespace ValdeTra.poifs.property
{
    /// <summary>
    /// One entry of the property table: its name, kind, size and first block.
    /// </summary>
    class Property
    {
        internal readonly NPOI.POIFS.Properties.Property property;

        internal Property(NPOI.POIFS.Properties.Property property)
        {
            this.property = property;
        }

        internal String Name
        {
            get { return property.Name; }
        }

        internal bool Directory
        {
            get { return property.IsDirectory; }
        }

        internal int StartBlock
        {
            get { return property.StartBlock; }
        }

        internal int Size
        {
            get { return property.Size; }
        }

        /// <summary>
        /// Documents under the small-block threshold live in the small-block stream.
        /// </summary>
        internal bool shouldUseSmallBlocks()
        {
            return property.ShouldUseSmallBlocks;
        }

        internal static Property Wrap(NPOI.POIFS.Properties.Property property)
        {
            if (property is NPOI.POIFS.Properties.DirectoryProperty)
                return new DirectoryProperty((NPOI.POIFS.Properties.DirectoryProperty)property);
            return new Property(property);
        }
    }
}
