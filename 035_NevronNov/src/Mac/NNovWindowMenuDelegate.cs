/*
 * AppKit menu delegate that only stores the NSMenu passed to its constructor.
 */
using AppKit;

namespace Nevron.Nov.Mac
{
    internal class NNovWindowMenuDelegate : NSMenuDelegate
    {
		public NNovWindowMenuDelegate(NSMenu menu)
		{
			m_Menu = menu;
		}

		private NSMenu m_Menu;
    }
}
