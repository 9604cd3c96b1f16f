/*
 * Panel with a split position and DoubleClick and SplitterMoved events, none of which this class
 * raises.
 */
using System;

namespace AlveTra.PseudoInteractions
{
	public class Splitter : Panel
	{
		public int SplitPosition { get; set; }
		public event EventHandler DoubleClick;
		public event SplitterEventHandler SplitterMoved;
	}
}
