using System;
using System.Collections.Generic;

namespace ValdeTra.poifs.dev
{
    /// <summary>
    /// An object the view engine can show: one line of its own, then its children, given as an
    /// array or an iterator as the object prefers.
    /// </summary>
    interface POIFSViewable
    {
        bool preferArray();

        Object[] ViewableArray { get; }

        IEnumerator<Object> ViewableIterator { get; }

        String ShortDescription { get; }
    }
}
