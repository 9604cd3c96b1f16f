/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
using Foundation;
using AppKit;

namespace Nevron.Nov.Host.Mac
{
	public class NMacPasteboard
	{
		public NMacPasteboard()
		{
		} 
	}
}
