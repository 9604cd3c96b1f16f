/*
 * Builds the right-click menu for the Gantt chart area. It has five items whose titles come from
 * the language dictionary with ampersands stripped, and each item opens one formatting dialog on
 * the stored document. The document passed in is used by every handler, so the menu should not
 * outlive it. After the handlers are wired, the constructor may hide the bar-styles item depending
 * on the app mode and subscription. Finally it attaches 20×20 icons loaded from the app bundle.
 */
using System;
using AppKit;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGantt
{
    public class ContextMenuForGanttChart : NSMenu
    {
        /// <summary>
        /// Document that every menu handler forwards to; it is set once in the constructor.
        /// </summary>
        private MyDocument _document;

        public NSMenuItem BarStylesMenuItem { get; set; }
        public NSMenuItem LayoutMenuItem { get; set; }
        public NSMenuItem NonWorkingMenuItem { get; set; }
        public NSMenuItem ProgressLinesMenuItem { get; set; }
        public NSMenuItem GridlinesMenuItem  { get; set; }

        public ContextMenuForGanttChart(MyDocument document)
        {
            _document = document;

			GridlinesMenuItem = new NSMenuItem();
			BarStylesMenuItem = new NSMenuItem();
			LayoutMenuItem = new NSMenuItem();
			NonWorkingMenuItem = new NSMenuItem();
			ProgressLinesMenuItem = new NSMenuItem();

			GridlinesMenuItem.Title = AppDelegate.lang.HPVDictionary["kFormat_Gridlines"].ToString().RemoveAmp();
			BarStylesMenuItem.Title = AppDelegate.lang.HPVDictionary["kFormat_BarStyles"].ToString().RemoveAmp();
			LayoutMenuItem.Title = AppDelegate.lang.HPVDictionary["kFormat_Layout"].ToString().RemoveAmp();
			NonWorkingMenuItem.Title = AppDelegate.lang.HPVDictionary["kFRMTimescale_Nonwork"].ToString().RemoveAmp() + "...";
			ProgressLinesMenuItem.Title = AppDelegate.lang.HPVDictionary["kTools_ProgressLines"].ToString().RemoveAmp();

			// Items appear in the order they are added here: gridlines, bar styles, layout,
			// non-working time, progress lines.
			AddItem(GridlinesMenuItem);
            AddItem(BarStylesMenuItem);
            AddItem(LayoutMenuItem);
            AddItem(NonWorkingMenuItem);
            AddItem(ProgressLinesMenuItem);

            GridlinesMenuItem.Activated += (object sender, EventArgs e) => {
                _document.ShowGridlinesDialog();
            };

            BarStylesMenuItem.Activated += (object sender, EventArgs e) => {
                _document.ShowBarStylesDialog();
            };

            LayoutMenuItem.Activated += (object sender, EventArgs e) => {
                _document.ShowLayoutDialog();
            };

            NonWorkingMenuItem.Activated += (object sender, EventArgs e) => {
				// Opens the timescale dialog with the value 4 passed through unchanged; the team
				// planner menu makes the same call.
				_document.ShowTimeScaleDialog(4);
            };

            ProgressLinesMenuItem.Activated += (object sender, EventArgs e) => {
                    _document.ShowProgressLinesDialog();
            };


            AppDelegate del = NSApplication.SharedApplication.Delegate as AppDelegate;
            // Bar styles stays visible in HPPMode, and outside it only on the free subscription;
            // any other subscription outside HPPMode hides it.
            if (!AppDelegate.HPPMode && del.SubscriptionMode != SubscriptionMode.Free)
            {
                BarStylesMenuItem.Hidden = true;
            }

            // Images are set last, when all five items already exist, so SetImages can assign to
            // each of them.
            SetImages();
        }

        

        private void SetImages()
        {
            GridlinesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Gridlines.png").CGImage, new CoreGraphics.CGSize(20, 20));
            BarStylesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/BarStyles.png").CGImage, new CoreGraphics.CGSize(20, 20));
            LayoutMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Layout.png").CGImage, new CoreGraphics.CGSize(20, 20));
            NonWorkingMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Timescale.png").CGImage, new CoreGraphics.CGSize(20, 20));
            ProgressLinesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProgressLines.png").CGImage, new CoreGraphics.CGSize(20, 20));
            
        }

    }
}
