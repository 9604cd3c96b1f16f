/*
 * Builds the context menu for a task on the timeline, with items to remove the task from the
 * timeline and to open its information and its notes. Titles come from the language dictionary,
 * passed through RemoveAmp, and each item gets a 20-by-20 icon. Every handler acts on
 * Global.app.activeView at click time rather than on a task passed in.
 */
using AppKit;
using CoreGraphics;
using Velvario.HPV_Solo.Sources.Screens.Timeline;
using ValdeTra.Mpp;
using AlveTra;
using System;
using System.Drawing;

namespace Velvario.ProjectMac
{
    public class ContextMenuForTimelineTask : NSMenu
    {
        NSMenuItem _removeFromTimelineMenuItem = new NSMenuItem();
        NSMenuItem _informationMenuItem = new NSMenuItem();
        NSMenuItem _notesMenuItem = new NSMenuItem();

        public NSMenuItem RemoveFromTimelineMenuItem
        { get => _removeFromTimelineMenuItem; set => _removeFromTimelineMenuItem = value; }

        public NSMenuItem InformationMenuItem
        { get => _informationMenuItem; set => _informationMenuItem = value; }

        public NSMenuItem NotesMenuItem
        { get => _notesMenuItem; set => _notesMenuItem = value; }

        public ContextMenuForTimelineTask()
        {
            _removeFromTimelineMenuItem.Title = MPPUtility.RemoveAmp((AppDelegate.lang.HPVDictionary["kTimeline_RemoveTask"]).ToString());
            _informationMenuItem.Title = MPPUtility.RemoveAmp((AppDelegate.lang.HPVDictionary["kProject_TaskInfo"]).ToString());
            _notesMenuItem.Title = MPPUtility.RemoveAmp((AppDelegate.lang.HPVDictionary["kProject_TaskNotes"]).ToString());

            _removeFromTimelineMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Delete.png").CGImage, new CGSize(20, 20));
            _informationMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskInformation.png").CGImage, new CGSize(20, 20));
            _notesMenuItem.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/TaskNotes.png").CGImage, new CGSize(20, 20));

            AddItem(_removeFromTimelineMenuItem);
            AddItem(_informationMenuItem);
            AddItem(_notesMenuItem);
            // Removal casts the active view to STimeline, so it throws InvalidCastException if
            // some other view is active when the item is clicked.
            _removeFromTimelineMenuItem.Activated += (object sender, EventArgs e) =>
            {
                ((STimeline)Global.app.activeView).RemoveTask();
            };
            // Information and notes call the active view without a cast, so they work with any
            // active view type that provides these methods.
            _informationMenuItem.Activated += (object sender, EventArgs e) =>
            {
                Global.app.activeView.TaskInformation();
            };
            _notesMenuItem.Activated += (object sender, EventArgs e) =>
            {
                Global.app.activeView.TaskNotes();
            };
        }
    }
}
