/*
 * Builds the timeline's copy context menu. Three items copy a rendered timeline image to the
 * clipboard at different widths, and a fourth, added only in HPP mode, opens a date range dialog.
 * Titles and 20-by-20 icons are set in the constructor. Every handler reads the document's current
 * screen as a NewTimelineScreen, so the menu only works while a timeline screen is current.
 */
using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using AlveTra;
using Velvario.ProjectMac.ContextMenus.ContextMenuForTimeline;
using Velvario.ProjectMac.Dialogs.TimelineDialogs;
using Velvario.HPV_Solo.Sources.Screens.Timeline;

namespace Velvario.ProjectMac
{
    public class ContextMenuForTimelineCopy : NSMenu
    {
        NSMenuItem _copyFullSize = new NSMenuItem();
        NSMenuItem _copyForEmail = new NSMenuItem();
        NSMenuItem _copyForPresentation = new NSMenuItem();
        NSMenuItem _setDateRange = new NSMenuItem();
        MyDocument document;

        public NSMenuItem CopyFullSize
        { get => _copyFullSize; set => _copyFullSize = value; }
        public NSMenuItem CopyForEmail
        { get => _copyForEmail; set => _copyForEmail = value; }
        public NSMenuItem CopyForPresentation
        { get => _copyForPresentation; set => _copyForPresentation = value; }
        public NSMenuItem SetDateRange
        { get => _setDateRange; set => _setDateRange = value; }

        TimelineCopy timelineCopy;

        public ContextMenuForTimelineCopy(MyDocument document)
        {
            // Each copy title joins the shared copy text and the size text with a single space.
            _copyFullSize.Title = MyDocument.GetRibbonItemText("kTimeline_CopyTimeline", 15) + " " + MyDocument.GetRibbonItemText("kTimeline_FullSize", 15);
            _copyForEmail.Title = MyDocument.GetRibbonItemText("kTimeline_CopyTimeline", 15) + " " + MyDocument.GetRibbonItemText("kTimeline_ForEmail", 15);
            _copyForPresentation.Title = MyDocument.GetRibbonItemText("kTimeline_CopyTimeline", 15) + " " + MyDocument.GetRibbonItemText("kTimeline_ForPresentation", 15);
            _setDateRange.Title = MyDocument.GetRibbonItemText("kTimeline_DateRange", 15);
            timelineCopy = new TimelineCopy(document);

            _copyFullSize.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyFullSize.png").CGImage, new CGSize(20, 20));
            _copyForEmail.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyForEmail.png").CGImage, new CGSize(20, 20));
            _copyForPresentation.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyForPresentation.png").CGImage, new CGSize(20, 20));
            _setDateRange.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TimelineDateRange.png").CGImage, new CGSize(20, 20));

            AddItem(_copyFullSize);
            AddItem(_copyForEmail);
            AddItem(_copyForPresentation);
            // The date range item is built in every mode but is only added to the menu in HPP
            // mode.
            if (AppDelegate.HPPMode) AddItem(_setDateRange);
            this.document = document;
            // Each copy handler calls Resize on the current screen both before and after
            // rendering, so the capture sits between two resizes.
            _copyFullSize.Activated += (object sender, EventArgs e) =>
            {
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
                // Full size renders at the main screen's visible width, and the email and
                // presentation items both use half of it; on a 1440-point visible frame that gives
                // 1440 and 720.
                timelineCopy.CopyImageToClipboard(timelineCopy.GetImageForDesiredSizes((int)NSScreen.MainScreen.VisibleFrame.Width));
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
            };
            _copyForEmail.Activated += (object sender, EventArgs e) =>
            {
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
                timelineCopy.CopyImageToClipboard(timelineCopy.GetImageForDesiredSizes((int)NSScreen.MainScreen.VisibleFrame.Width / 2));
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
            };
            _copyForPresentation.Activated += (object sender, EventArgs e) =>
            {
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
                // Uses the same width as the email copy; the two items differ only in title and
                // icon.
                timelineCopy.CopyImageToClipboard(timelineCopy.GetImageForDesiredSizes((int)NSScreen.MainScreen.VisibleFrame.Width / 2));
                ((NewTimelineScreen)this.document.CurrentScreen).Resize();
            };
            _setDateRange.Activated += (object sender, EventArgs e) =>
            {
                // The dialog is built on the current screen's STimeline and shown at once.
                new ChangeDateRange(((NewTimelineScreen)this.document.CurrentScreen).STimeline).showDialog();
            };
        }
    }
}
