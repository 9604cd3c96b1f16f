using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Dialogs
{
	partial class ErixChatUnmounted
	{
		[Outlet]
		AppKit.NSView mainView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (mainView != null) {
				mainView.Dispose ();
				mainView = null;
			}
		}
	}
}
