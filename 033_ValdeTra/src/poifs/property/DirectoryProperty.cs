/*
 * Wraps NPOI's directory and root properties so the property tree can be walked with this
 * program's Property types.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.poifs.property
{
    class DirectoryProperty : Property
    {
        internal DirectoryProperty(NPOI.POIFS.Properties.DirectoryProperty property)
            : base(property)
        {
        }

        internal IEnumerator<Object> Children
        {
            get
            {
                // Each child goes through Property.Wrap, so subdirectories come back as
                // DirectoryProperty and can be walked in turn. The list is filled completely
                // before its enumerator is returned.
                List<Object> children = new List<Object>();
                IEnumerator<NPOI.POIFS.Properties.Property> iterator = ((NPOI.POIFS.Properties.DirectoryProperty)property).Children;
                while (iterator.MoveNext())
                {
                    children.Add(Wrap(iterator.Current));
                }
                return children.GetEnumerator();
            }
        }
    }

    class RootProperty : DirectoryProperty
    {
        internal RootProperty(NPOI.POIFS.Properties.RootProperty property)
            : base(property)
        {
        }

        internal NPOI.POIFS.Properties.RootProperty Root
        {
            // The cast holds because the only constructor takes an NPOI RootProperty.
            get { return (NPOI.POIFS.Properties.RootProperty)property; }
        }
    }
}
