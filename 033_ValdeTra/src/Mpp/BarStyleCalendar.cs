using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// One bar style of a calendar view: the bar shape, its pattern and palette colour, how a
    /// split shows, the alignment of its text and the field ids the bar shows.
    /// </summary>
    public class BarStyleCalendar
    {
        public int BarType;
        public int Pattern;
        public int Color;
        public int SplitPattern;
        public int Align;
        public bool WrapTextInBars;
        public bool Shadow;
        public bool BarRounding;

        /// <summary>
        /// Field ids of the texts in the bar, in order; an unused slot is left out.
        /// </summary>
        public List<int> Fields = new List<int>();
    }
}
