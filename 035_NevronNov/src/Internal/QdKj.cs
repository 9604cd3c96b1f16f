using Nevron.Nov.UI;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// Cursor conversion under its short name; it hands on to <see cref="NMacCursor"/>.
	/// </summary>
	internal static class QdKj
	{
		internal static bool vdKj(NCursor cursor, out AppKit.NSCursor macCursor)
		{
			return NMacCursor.GetMacCursor(cursor, out macCursor);
		}
	}
}
