/*
 * Declares an empty splitter event argument type and its handler signature.
 */
using System;

namespace AlveTra.PseudoInteractions
{
    public class SplitterEventArgs : EventArgs
    {
    }

    public delegate void SplitterEventHandler(object sender, SplitterEventArgs e);
}
