/*
 * A context menu for one visual element on the designer screen, offering Customize, Copy and
 * Delete. ShowContextMenu remembers the element, enables Copy and Delete only when the screen
 * allows content changes, and pops up at the click point. The point is converted from backing
 * pixels to points, with Y flipped against the screen height. Each action works on the remembered
 * element: Customize opens the screen's customization dialog, Copy passes the element's Guid to
 * the controller, and Delete passes the element itself. Customize is never disabled here.
 */
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.ProjectMac;
using Velvario.ProjectMac.ReportDesigner;
using CylaNex.ReportDesigner;
using AppKit;
using System;

namespace Velvario.VisualReports
{
	[Register("DesignerScreenElementContextMenu")]
	public class DesignerScreenElementContextMenu : NSMenu
	{
		ReportDesignerScreen _designerScreen;
		ReportDesignerController _controller;
		ReportVisualElement _reportVisualElement;
		NSMenuItem _copyMenuItem;
		NSMenuItem _deleteMenuItem;
		NSMenuItem _customizeMenuItem;

		[Export("initWithCoder:")]
		public DesignerScreenElementContextMenu(NSCoder coder) : base(coder)
		{
		}

		public DesignerScreenElementContextMenu(NativeHandle handle) : base(handle)
		{
		}

		public DesignerScreenElementContextMenu(ReportDesignerController controller,
												ReportDesignerScreen reportDesignerScreen)
		{
			_controller = controller;

			_designerScreen = reportDesignerScreen;

			InitializeContextMenu();
		}

		private void InitializeContextMenu()
		{
			_customizeMenuItem = new NSMenuItem(MyDocument.GetRibbonItemText("kVisualReports_Customize", 15), ShowCustomizationDialog);
			_copyMenuItem = new NSMenuItem(MyDocument.GetRibbonItemText("kGlobalSettings_Copy", 15), CopyVisualElement);
			_deleteMenuItem = new NSMenuItem(MyDocument.GetRibbonItemText("kGlobalSettings_Delete", 15), DeleteVisualElement);
			var size = new CGSize(15, 15);
			_customizeMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Layout.png").CGImage, size);
			_copyMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Copy.png").CGImage, size); ;
			_deleteMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/VisualReports/listViewDelete.png").CGImage, size);
			AddItem(_customizeMenuItem);
			AddItem(_copyMenuItem);
			AddItem(_deleteMenuItem);

			// Turning auto-enable off lets the Enabled values set in ShowContextMenu stick.
			AutoEnablesItems = false;	// We will enable items by our myself
		}

		public void ShowContextMenu(MyDocument document, ReportVisualElement reportVisualElement, float x, float y)
		{
			// The element stays stored after the menu closes; each action uses the element from
			// the latest ShowContextMenu call.
			_reportVisualElement = reportVisualElement;
			_copyMenuItem.Enabled = _designerScreen.CanUpdateVisualReportContent();
			_deleteMenuItem.Enabled = _designerScreen.CanUpdateVisualReportContent();

			// Pop up the context menu
			nfloat scale = document.WindowForSheet.BackingScaleFactor;
			// For example, with scale 2, x 300, y 100 and a screen height of 400, the menu opens
			// at (150, 350).
			CGPoint newP = new CGPoint(x / scale, y / scale);
			nfloat yyy = _designerScreen.Frame.Height - newP.Y;
			PopUpMenu(null, new CGPoint(newP.X, yyy), _designerScreen);
		}

		void ShowCustomizationDialog(object sender, EventArgs ev)
		{
			if (_reportVisualElement != null && _designerScreen != null)
			{
				_designerScreen.ShowCustomizationDialog(_reportVisualElement);
			}
		}

		/// <summary>
		/// Copy works by Guid, while Delete hands over the whole element object.
		/// </summary>
		void CopyVisualElement(object sender, EventArgs e)
		{
			if (_reportVisualElement == null || 
				_designerScreen == null || 
				_controller == null)
			{
				return;
			}

			_controller.CopyVisualElement(_reportVisualElement.Guid);
		}

		void DeleteVisualElement(object sender, EventArgs ev)
		{
			if (_reportVisualElement != null && _controller != null)
			{
				_controller.DeleteVisualElement(_reportVisualElement);
			}
		}
	}
}
