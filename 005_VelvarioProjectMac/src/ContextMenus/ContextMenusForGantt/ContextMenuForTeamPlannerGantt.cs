/*
 * Builds a one-item right-click menu for the team planner's Gantt area. Its only entry opens the
 * document's timescale dialog with the value 4, the same call the Gantt chart menu makes for its
 * non-working time item. The title is localised and given an ellipsis, and the icon is a 20×20
 * bundle image.
 */
using System;
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using AlveTra;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGantt
{
    public class ContextMenuForTeamPlannerGantt : NSMenu
    {
        private MyDocument _document;

        public NSMenuItem NonWorkingMenuItem { get; set; }

        public ContextMenuForTeamPlannerGantt(MyDocument document)
        {
            _document = document;
            NonWorkingMenuItem = new NSMenuItem();
            NonWorkingMenuItem.Title = AppDelegate.lang.HPVDictionary["kFRMTimescale_Nonwork"].ToString().RemoveAmp() + "...";
            NonWorkingMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Timescale.png").CGImage, new CoreGraphics.CGSize(20, 20));
            AddItem(NonWorkingMenuItem);

            NonWorkingMenuItem.Activated += (object sender, EventArgs e) => {
				_document.ShowTimeScaleDialog(4);
            };
        }
    }
}
