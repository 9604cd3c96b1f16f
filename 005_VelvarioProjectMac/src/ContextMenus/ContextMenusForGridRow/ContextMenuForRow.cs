/*
 * Base class for the grid-row context menus. Its constructor creates nine items, adds them in a
 * fixed order with two separators, and wires each item to the document or to the active view held
 * in Global.app. Subclasses supply titles, visibility and disabling through the abstract members
 * and call SetLanguage and SetCustomProperties from their own constructors. Clipboard items
 * forward to the document's optional actions, New and Delete pass the document's subproject and
 * protection checks first, and Level Task is gated by an upgrade prompt.
 */
using System;
using AppKit;
using AlveTra;
using ValdeTra.Mpp;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.ContextMenus.ContextMenusForGridRow
{
    public abstract class ContextMenuForRow : NSMenu
    {
        protected MyDocument _document;

        public NSMenuItem CutMenuItem { get; set; }
        public NSMenuItem CopyMenuItem { get; set; }
        public NSMenuItem PasteMenuItem { get; set; }
        public NSMenuItem ScrollToMenuItem { get; set; }
        public NSMenuItem NewMenuItem { get; set; }
        public NSMenuItem DeleteMenuItem { get; set; }
        public NSMenuItem InformationMenuItem { get; set; }
        public NSMenuItem NotesMenuItem { get; set; }
        public NSMenuItem LevelTaskMenuItem { get; set; }

        /// <summary>
        /// Two separate separator fields let MakeEditingMenuItemsInvisible hide the second one on
        /// its own while the first stays.
        /// </summary>
        NSMenuItem _separator1 = NSMenuItem.SeparatorItem;
        NSMenuItem _separator2 = NSMenuItem.SeparatorItem;

        protected ContextMenuForRow(MyDocument document)
        {
            _document = document;
            // With auto-enabling off, AppKit does not revalidate the items, so Enabled values set
            // by DisableMenuItems stay as set.
            AutoEnablesItems = false;
            // Items must exist before they are added or given handlers. Because this runs before
            // any subclass constructor body, subclass constructors can set titles and visibility
            // on them.
            CreateMenuItems();
            AddItemsToMenu();
            AddActionsToMenuItems();
        }

        void CreateMenuItems()
        {
            CutMenuItem = new NSMenuItem();
            CopyMenuItem = new NSMenuItem();
            PasteMenuItem = new NSMenuItem();
            ScrollToMenuItem = new NSMenuItem();
            NewMenuItem = new NSMenuItem();
            DeleteMenuItem = new NSMenuItem();
            InformationMenuItem = new NSMenuItem();
            NotesMenuItem = new NSMenuItem();
            LevelTaskMenuItem = new NSMenuItem();
        }

        void AddItemsToMenu()
        {
            AddItem(CutMenuItem);
            AddItem(CopyMenuItem);
            AddItem(PasteMenuItem);
            AddItem(_separator1);
            AddItem(LevelTaskMenuItem);
            AddItem(ScrollToMenuItem);
            AddItem(NewMenuItem);
            AddItem(DeleteMenuItem);
            AddItem(_separator2);
            AddItem(InformationMenuItem);
            AddItem(NotesMenuItem);
        }

        void AddActionsToMenuItems()
        {
            // Each clipboard action is optional on the document; when one is null, the click does
            // nothing.
            CutMenuItem.Activated += (sender, e) =>
            {
                _document.CutAction?.Invoke();
            };
            CopyMenuItem.Activated += (sender, e) =>
            {
                _document.CopyAction?.Invoke();
            };
            PasteMenuItem.Activated += (sender, e) =>
            {
                _document.PasteAction?.Invoke();
            };
            ScrollToMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.ScrollToTask();
            };
            NewMenuItem.Activated += (sender, e) =>
            {
                // New and Delete do nothing without an active view. Otherwise, either document
                // check returning true abandons the action before the view inserts or deletes.
                if (Global.app.activeView != null)
                {
                    if (_document.ShowCannotEditSubprojectTask())
                    {
                        return;
                    }
                    if (_document.ShowProjectIsProtectedWarning())
                    {
                        return;
                    }

                    Global.app.activeView.InsertNewItem(); 
                }
            };
            DeleteMenuItem.Activated += (sender, e) =>
            {
                if (Global.app.activeView != null)
                {
                    if (_document.ShowCannotEditSubprojectTask())
                    {
                        return;
                    }
                    if (_document.ShowProjectIsProtectedWarning())
                    {
                        return;
                    }
                    
                    Global.app.activeView.DeleteItem(); 
                }
            };
            InformationMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.TaskInformation();
            };
            NotesMenuItem.Activated += (sender, e) =>
            {
                Global.app.activeView.TaskNotes();
            };
            LevelTaskMenuItem.Activated += (sender, e) =>
            {
                // When ShowBusinessPlanUpgrade returns true, levelling is skipped; only on false
                // does the document level the task.
                if ((NSApplication.SharedApplication.Delegate as AppDelegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_NonEvent))
                {
                    return;
                }
                _document.LevelTask();
            };
        }

        /// <summary>
        /// The base constructor does not call these; each subclass calls SetLanguage and
        /// SetCustomProperties in its own constructor.
        /// </summary>
        protected abstract void SetLanguage();
        protected abstract void SetCustomProperties();
        public abstract void DisableMenuItems();

        /// <summary>
        /// Hides the clipboard, New and Delete items plus the separator before Information, leaving
        /// Scroll To, Level Task and the first separator as the subclass left them.
        /// </summary>
        public void MakeEditingMenuItemsInvisible()
        {
            CutMenuItem.Hidden = true;
            CopyMenuItem.Hidden = true;
            PasteMenuItem.Hidden = true;
            NewMenuItem.Hidden = true;
            DeleteMenuItem.Hidden = true;
            _separator2.Hidden = true;
        }
    }
}
