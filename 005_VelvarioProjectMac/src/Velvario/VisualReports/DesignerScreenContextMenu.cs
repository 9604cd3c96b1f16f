/*
 * A context menu for empty space on a report designer screen, holding a single Paste item.
 * ShowContextMenu stores the page coordinates and enables Paste only when the screen allows
 * changes and the controller can paste. It then converts the click from backing pixels to points
 * and flips Y against the screen height before popping up. Choosing Paste pastes at the stored
 * page position.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac;
using Velvario.ProjectMac.ReportDesigner;
using CylaNex.ReportDesigner;
using ObjCRuntime;

namespace Velvario.VisualReports
{
	[Register("DesignerScreenContextMenu")]
	public class DesignerScreenContextMenu : NSMenu
	{
		ReportDesignerScreen _designerScreen;
		ReportDesignerController _controller;

		NSMenuItem _pasteMenuItem;

		float _pageX;
		float _pageY;

		[Export("initWithCoder:")]
		public DesignerScreenContextMenu(NSCoder coder) : base(coder)
		{
		}

		public DesignerScreenContextMenu(NativeHandle handle) : base(handle)
		{
		}

		public DesignerScreenContextMenu(ReportDesignerController controller,
										 ReportDesignerScreen reportDesignerScreen)
		{
			_controller = controller;

			_designerScreen = reportDesignerScreen;

			// Without this, AppKit's automatic validation would override the Enabled value set in
			// ShowContextMenu.
			AutoEnablesItems = false;	// We will enable items by our myself
			
			_pasteMenuItem = new NSMenuItem(MyDocument.GetRibbonItemText("kEdit_Paste", 15), PasteMenuItemClick);
			_pasteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Paste.png").CGImage,
														   new CGSize(15, 15));
			AddItem(_pasteMenuItem);
		}

		public void ShowContextMenu(MyDocument document, float x, float y, float pageX, float pageY)
		{
			// Kept because the paste action runs later, after the menu closes.
			_pageX = pageX;
			_pageY = pageY;

			_pasteMenuItem.Enabled = _designerScreen.CanUpdateVisualReportContent() && _controller.CanPaste();

			// Pop up the context menu
			nfloat scale = document.WindowForSheet.BackingScaleFactor;
			// For example, with scale 2, x 400, y 300 and a screen height of 500, the menu opens
			// at (200, 350).
			CGPoint newP = new CGPoint(x / scale, y / scale);
			nfloat yyy = _designerScreen.Frame.Height - newP.Y;
			PopUpMenu(null, new CGPoint(newP.X, yyy), _designerScreen);
		}

		void PasteMenuItemClick(object sender, EventArgs e)
		{
			if (_designerScreen == null || _controller == null)
			{
				return;
			}

			_controller.PasteVisualElement(_pageX, _pageY);
		}
	}
}
