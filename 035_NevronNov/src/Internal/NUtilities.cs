/*
 * Converts a toolkit color to an AppKit color through NConvertNov.
 */
using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	internal static class NUtilities
	{
		internal static AppKit.NSColor ToMacColor(NColor color)
		{
			return NConvertNov.ToNS(color);
		}
	}
}
