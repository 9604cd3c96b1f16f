/*
 * Builds a one-item context menu for the network diagram background. The item is a localized Zoom
 * entry with a 20x20 icon loaded from the app bundle, and clicking it calls ShowZoom on whichever
 * view is active in Global.app at that moment.
 */
using AppKit;
using CoreGraphics;
using AlveTra;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForNetworkDiagram
{
    public class ContextMenuForScreen : NSMenu
    {
        public NSMenuItem ZoomMenuItem;

        public ContextMenuForScreen()
        {
            ZoomMenuItem = new NSMenuItem();
            ZoomMenuItem.Title = AppDelegate.lang.HPVDictionary["kView_Zoom"].ToString().RemoveAmp();
            ZoomMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Zoom.png").CGImage, new CGSize(20, 20));
            AddItem(ZoomMenuItem);

            ZoomMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.ShowZoom();
            };
        }
    }
}
