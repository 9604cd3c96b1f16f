/*
 * Supplies the backstage panel's list models and the small views that back them. Items such as
 * FileFromItem, AccountPageItem, RecentProjectItem and MenuItem are NSObject subclasses, so
 * NSOutlineView can hold them directly. Each data source exposes a public Items list as a flat,
 * one-level outline: the root reports Items.Count children and GetChild indexes straight into that
 * list. The matching delegate turns each item into a cell built from a named nib prototype
 * ("DataCell", "SiriCell", "ImageDataCell" or "Line"). Callers fill Items and then have the
 * outline view reload. The same partial class also holds the synchronous subscription-restore
 * flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using CylaNex;
using CylaNex.SharedModels;
using Microsoft.AppCenter.Analytics;
using ObjCRuntime;
using Global = AlveTra.Global;

namespace Velvario.ProjectMac
{
    public partial class BackStageView : NSView
    {
        /// <summary>
        /// Computed once, when the type is first initialized, from the running macOS major version.
        /// For example, 12 or 13 gives true and 11 gives false. It does not change while the app is
        /// running.
        /// </summary>
        public static bool IsSiriAvailableOnCurrentMacosVersion = NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 12;
        public delegate void Activated(object data);
        /// <summary>
        /// Every method called from this function must be synchronous 
        /// </summary>
        void RestoreSubscription()
        {
            // The refresh call returns a view model with two flags. The branches below only show a
            // message when ErrorMessageWasAlreadyDisplayed is false, so the user never sees two
            // alerts for one failure.
            var refreshSubscriptionViewModel = UPSHelper.Instance.RefreshSubscriptionFromServer(true, true, true, true);

            // On success the account data is reloaded before the confirmation alert appears, and
            // the account page is rebuilt after it. The page is then drawn from the freshly
            // restored subscription.
            if (refreshSubscriptionViewModel.RefreshWasSuccessful && !refreshSubscriptionViewModel.ErrorMessageWasAlreadyDisplayed)
            {
                RefreshAccountInformation();
                ErrorHandler.ShowMessage(Global.app.Lang.ValueForKey("kUPS_SubscriptionRestored"), NSAlertStyle.Informational);
                // Pretend like the user manually logged in.
                SetupAccountPageUI();
            }
            else if (!refreshSubscriptionViewModel.RefreshWasSuccessful && !refreshSubscriptionViewModel.ErrorMessageWasAlreadyDisplayed)
            {
                // The failure text is two localized strings joined by a single space. If the
                // refresh failed and a message was already shown, neither branch runs and no alert
                // is added here.
                ErrorHandler.ShowMessage(Global.lang.ValueForKey("kUPS_AccessSubscriptionProblem") + " " + Global.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
            }

            (NSApplication.SharedApplication.Delegate as AppDelegate).ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded();
        }

        /// <summary>
        /// Acts as a press handler for a custom-drawn view. It swaps the view's backgroundColor
        /// between two fixed colors and forces a redraw each time. A null view makes both mouse
        /// overrides do nothing.
        /// </summary>
        public sealed class UpgradeToBusinessButtonGestureRecognizer : NSGestureRecognizer
        {
            private readonly CustomBackgroundNSView m_View;
            private readonly Action m_OnClosed;
            private readonly NSColor NormalBackgroundColor = NSColor.FromRgb(60, 133, 54);
            private readonly NSColor PressedBackgroundColor = NSColor.FromRgb(0, 99, 225);


            public UpgradeToBusinessButtonGestureRecognizer(CustomBackgroundNSView view, Action onClosed)
            {
                m_View = view;
                m_OnClosed = onClosed;
            }

            /// <summary>
            /// The pressed color is applied and the redraw requested before the callback runs. The
            /// callback fires on mouse-down, not on release, and a null callback is skipped.
            /// </summary>
            public override void MouseDown(NSEvent mouseEvent)
            {
                if (m_View == null) return;

                m_View.backgroundColor = PressedBackgroundColor;
                m_View.SetNeedsDisplayInRect(m_View.Bounds);

                if (m_OnClosed != null) m_OnClosed();
            }

            /// <summary>
            /// Mouse-up only restores the normal color; it does not invoke the callback again.
            /// </summary>
            public override void MouseUp(NSEvent mouseEvent)
            {
                if (m_View == null) return;

                m_View.backgroundColor = NormalBackgroundColor;
                m_View.SetNeedsDisplayInRect(m_View.Bounds);
            }
        }

        /// <summary>
        /// 0 means Recent
        /// 1 means Computer
        /// 2 means URL
        /// 3 means SharePoint
        /// 4 Means Box
        /// 5 Means OneDrive
        /// 6 Means Dropbox
        /// 7 Means Google Drive
        /// 8 Means Sample
        /// 9 Means iCloud
        /// 10 Means Drive365
        /// 11 Means ProjectOnline
        /// </summary>
        public enum FileFromType
        {
            RecentProjects,
            Computer,
            URL,
            SharePoint,
            Box,
            OneDrive,
            Dropbox,
            GoogleDrive,
            Sample,
            ICloud,
            Drive365,
            ProjectOnline,
            /// <summary>
            /// Enum values follow declaration order starting at 0, so this last member is 12.
            /// Inserting or reordering members shifts every value after the change.
            /// </summary>
            AddToSiri
        }

        /// <summary>
        /// A TitleAndImageItem that also carries a FileFromType. Handlers can tell which source a
        /// row stands for without comparing titles.
        /// </summary>
        public class FileFromItem : TitleAndImageItem
        {
            public FileFromType Type { get; set; }

            public FileFromItem(string title, string ImagePath, FileFromType type)
                : base(title, ImagePath)
            {
                Type = type;
            }
        }

        // For right table view
        public class AccountPageItem : TitleAndImageItem
        {
            public AccountPageSelection Type { get; set; }

            public AccountPageItem(string title, string ImagePath, AccountPageSelection type)
                : base(title, ImagePath)
            {
                Type = type;
            }
        }

        /// <summary>
        /// One recent-project row. ProjectPathToShow feeds the secondary label in
        /// RecentProjectDelegate, and Type picks both the icon and whether that path is hidden.
        /// </summary>
        public class RecentProjectItem : NSObject
        {
            /*
             * https://bugzilla.xamarin.com/show_bug.cgi?id=37984
             * Please do not use properties on this object because it is an NSObject subclass - there's a subtle 
             * problem when overriding the property getters. If you need to have properties in an NSObject subclass
             * then please declare them as public fields with [Export] attribute ( see How to expose C#/.NET 
             * objects to Objective-C ) - there's no such problem with getter overriding when using this approach.
             */

            public string ProjectName;
            public string ProjectPathToShow;
            public string ProjectPathToUse = null;
            public FileFromType Type;
            /// <summary>
            /// Image for the  Project item
            /// </summary>
            public string ImagePath
            {
                // Maps the source type to a bundle-relative icon path. RecentProjects, Computer,
                // Sample and AddToSiri have no case of their own, so they fall through to the
                // computer icon.
                get
                {
                    switch (Type)
                    {
                        case FileFromType.SharePoint:
                            return "Images/Ribbon/SharePoint.png";
                        case FileFromType.Box:
                            return "Images/Ribbon/Box.png";
                        case FileFromType.OneDrive:
                            return "Images/Ribbon/OneDrive.png";
                        case FileFromType.Dropbox:
                            return "Images/Ribbon/Dropbox.png";
                        case FileFromType.GoogleDrive:
                            return "Images/Ribbon/GoogleDrive.png";
                        case FileFromType.URL:
                            return "Images/Ribbon/URL.png";
                        case FileFromType.ICloud:
                            return "Images/iclouddrive.png";
                        case FileFromType.Drive365:
                            return "Images/Ribbon/drive365.png";
                        case FileFromType.ProjectOnline:
                            return "Images/Ribbon/ProjectOnline.png";
                        default:
                            return "Images/Ribbon/Computer.png";
                    }
                }
            }

            /// <summary>
            /// When no type is passed, the item is treated as a local file, which also gives it the
            /// default computer icon.
            /// </summary>
            public RecentProjectItem(string title, string projectPathToShow, string projectPathToUse, FileFromType type = FileFromType.Computer)
            {
                ProjectName = title;
                ProjectPathToShow = projectPathToShow;
                ProjectPathToUse = projectPathToUse;
                Type = type;
            }
        }

        /// <summary>
        /// A flat outline: only the root (item == null) has children, and no item expands.
        /// </summary>
        public class RecentProjectDataSource : NSOutlineViewDataSource
        {
            public List<RecentProjectItem> Items = new List<RecentProjectItem>();

            public RecentProjectDataSource()
            {
            }

            /// <summary>
            /// Non-root items report 0 children, which matches ItemExpandable always returning
            /// false.
            /// </summary>
            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)//Root items count
                {
                    return Items.Count;
                }
                return 0;
            }

            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                return false;
            }

            /// <summary>
            /// The parent item is ignored, so every index refers to the root list. An index at or
            /// beyond Items.Count makes ElementAt throw.
            /// </summary>
            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                return Items.ElementAt((int)childIndex);
            }

            /// <summary>
            /// Returns the item itself, not a string, so GetView receives the RecentProjectItem and
            /// can read all of its fields.
            /// </summary>
            public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return item;
            }
        }

        public class RecentProjectDelegate : NSOutlineViewDelegate
        {
            public override bool ShouldEditTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return false;
            }

            /// <summary>
            /// Every row comes from the "DataCell" prototype. The title goes into the standard text
            /// field, and the icon is loaded from the bundle path chosen by the item's Type.
            /// </summary>
            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                NSTableCellView view = null;
                view = (NSTableCellView)outlineView.MakeView("DataCell", this);
                view.TextField.StringValue = ((RecentProjectItem)item).ProjectName;
                // The path label is found by tag 3 inside the cell prototype. If no such view
                // exists, pathText is null, the assignment below throws inside the try, and the
                // row keeps only its title and icon.
                NSTextField pathText = (NSTextField)view.ViewWithTag(3);
                try
                {
                    if (((RecentProjectItem)item).ProjectPathToShow != null)
                    {
                        // OneDrive rows get an empty path label. Other types show
                        // ProjectPathToShow. A null path leaves the label with whatever text the
                        // reused cell already had.
                        pathText.StringValue = ((RecentProjectItem)item).Type == FileFromType.OneDrive ? string.Empty : ((RecentProjectItem)item).ProjectPathToShow;
                    }
                }
                catch (Exception)
                {
                }
                view.ImageView.Image = MacUtils.loadImageFromBundle(((RecentProjectItem)item).ImagePath);
                return view;
            }
        }

        /// <summary>
        /// Title and ImagePath here are plain C# auto-properties, not [Export] fields. Delegates in
        /// this file read them only from managed code.
        /// </summary>
        public class TitleAndImageItem : NSObject
        {
            /*
             * https://bugzilla.xamarin.com/show_bug.cgi?id=37984
             * Please do not use properties on this object because it is an NSObject subclass - there's a subtle 
             * problem when overriding the property getters. If you need to have properties in an NSObject subclass
             * then please declare them as public fields with [Export] attribute ( see How to expose C#/.NET 
             * objects to Objective-C ) - there's no such problem with getter overriding when using this approach.
             */
            public string ImagePath { get; set; }

            public string Title { get; set; }

            public TitleAndImageItem(string title, string imagePath)
            {
                Title = title;
                ImagePath = imagePath;
            }
        }

        public class TitleAndImageDataSource : NSOutlineViewDataSource
        {
            public List<TitleAndImageItem> Items = new List<TitleAndImageItem>();

            public TitleAndImageDataSource()
            {
            }

            /// <summary>
            /// The root returns Items.Count. Non-root items return 1, but ItemExpandable is false,
            /// so rows are never expanded to ask for that child.
            /// </summary>
            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)//Root items count
                {
                    return Items.Count;
                }
                return 1;
            }

            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                return false;
            }

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                return Items.ElementAt((int)childIndex);
            }

            public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return item;
            }
        }

        public class TitleAndImageDelegate : NSOutlineViewDelegate
        {

            bool _isSaveOrSaveAsList;
            public TitleAndImageDelegate(bool isSaveOrSaveAsList)
            {
                _isSaveOrSaveAsList = isSaveOrSaveAsList;
            }

            public override bool ShouldEditTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return false;
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // The "Add to Siri" row is recognised by comparing its title with the localized
                // kAddToSiriButton string after MPPUtility.RemoveAmp. The item must be created
                // with exactly that transformed string to get "SiriCell"; any other title gets
                // "DataCell".
                NSTableCellView view = ((TitleAndImageItem)item).Title.Equals(MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey("kAddToSiriButton"))) ? (NSTableCellView)outlineView.MakeView("SiriCell", this) : (NSTableCellView)outlineView.MakeView("DataCell", this);

                view.TextField.StringValue = ((TitleAndImageItem)item).Title;
                view.ImageView.Image = MacUtils.loadImageFromBundle(((TitleAndImageItem)item).ImagePath);
                return view;
            }
        }

        /// <summary>
        /// MenuListItem
        /// </summary>
        public class MenuItem : NSMenuItem
        {
            /*
             * https://bugzilla.xamarin.com/show_bug.cgi?id=37984
             * Please do not use properties on this object because it is an NSObject subclass - there's a subtle 
             * problem when overriding the property getters. If you need to have properties in an NSObject subclass
             * then please declare them as public fields with [Export] attribute ( see How to expose C#/.NET 
             * objects to Objective-C ) - there's no such problem with getter overriding when using this approach.
             */
            public BackStagePage Page { get; set; }
            /// <summary>
            /// These declarations hide NSMenuItem's Title and View. Values set here live only on
            /// the managed object and are read through the MenuItem type.
            /// </summary>
            public string Title { get; set; }
            public NSView View { get; set; }

            public MenuItem(string title, NSView view, BackStagePage page)
            {
                Title = title;
                View = view;
                Page = page;
            }
        }

        /// <summary>
        /// The same flat one-level outline as the other data sources, but backed by MenuItem
        /// entries.
        /// </summary>
        public class MenuListDataSource : NSOutlineViewDataSource
        {
            public List<MenuItem> Items = new List<MenuItem>();

            public MenuListDataSource()
            {
            }

            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)//Root items count
                {
                    return Items.Count;
                }
                return 1;
            }

            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                return false;
            }

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                return Items.ElementAt((int)childIndex);
            }

            /// <summary>
            /// Unlike the other data sources, this one hands back the title as an NSString rather
            /// than the item itself.
            /// </summary>
            public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return new NSString(((MenuItem)item).Title);
            }
        }

        public class MenuListDelegate : NSOutlineViewDelegate
        {
            public override bool ShouldEditTableColumn(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                return false;
            }

            /// <summary>
            /// A row whose Title is exactly the unlocalized string "Separator" cannot be selected.
            /// Keyboard and mouse selection skip over divider rows.
            /// </summary>
            public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
            {
                if (((MenuItem)item).Title.Equals("Separator"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                // Separators are drawn with the "Line" prototype and get no text or image. Every
                // other entry uses "ImageDataCell" and takes its picture from the NSMenuItem Image
                // property.
                if (((MenuItem)item).Title.Equals("Separator"))
                {
                    return (NSTableCellView)outlineView.MakeView("Line", this);
                }
                else
                {
                    NSTableCellView view = (NSTableCellView)outlineView.MakeView("ImageDataCell", this);

                    view.TextField.StringValue = ((MenuItem)item).Title;
                    view.ImageView.Image = ((MenuItem)item).Image;
                    return view;
                }
            }
        }

        /// <summary>
        /// Selection drawing is left to the default NSTableRowView implementation.
        /// </summary>
        private class MyNSTableRowView : NSTableRowView
        {
            public override void DrawSelection(CGRect dirtyRect)
            {
                base.DrawSelection(dirtyRect);
            }
        }
    }
}
