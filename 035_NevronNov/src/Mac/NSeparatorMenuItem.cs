/*
 * NMacMenuItem subclass with only a parameterless constructor and no behavior of its own.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Nevron.Nov.Internal;
using Nevron.Nov.UI;

namespace Nevron.Nov.Mac
{
    public class NSeparatorMenuItem : NMacMenuItem
    {
		#region Constructors

		public NSeparatorMenuItem()
		{
		}
		#endregion
    }
}
