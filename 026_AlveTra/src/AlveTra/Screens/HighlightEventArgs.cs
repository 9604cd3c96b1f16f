/*
 * Event data naming a highlighted row; it starts at -1.
 */
using System;

namespace AlveTra.Screens
{
    public class HighlightEventArgs : EventArgs
    {
        public int HighlightedRow;

        public HighlightEventArgs()
        {
            HighlightedRow = -1;
        }
    }
}
