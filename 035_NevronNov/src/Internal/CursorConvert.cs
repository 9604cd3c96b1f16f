using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Cursor conversion; it hands on to <see cref="NMacCursor"/>.
	/// </summary>
	internal static class CursorConvert
	{
		internal static bool GetMacCursor(NCursor cursor, out AppKit.NSCursor macCursor)
		{
			return NMacCursor.GetMacCursor(cursor, out macCursor);
		}
	}
}
