/*
 * Covers three areas of the document: its own full-screen layout, starting real-time collaboration
 * in task-update mode, and the left view bar. FullScreen hides the ribbon, tab strip and left
 * panels, grows the embedded view into the freed space and installs a local key monitor.
 * FullScreenOff reverses that geometry and removes the monitor, and both raise OnEnterInFullScreen
 * so listeners can relayout. While the monitor is installed, Esc goes to FullScreenOff and other
 * keys go to the Tell Me search field and the shortcut handler. LeftViewItem.Build turns view
 * definitions into icon and title items, LeftViewDataSource gives a table their count, and
 * LeftViewDelegate builds one cached button cell per row and reports clicks through a callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

using AppKit;
using Foundation;
using CoreGraphics;

using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;
using AlveTra;



using CylaNex;

using CylaNex.SharedModels;

using Velvario.ProjectMac;
using System.Linq;
using System.Net.Http;
using VelvaRa;
using JalveZo;
using Velvario.ProjectMac.VelvarioTracking;

using System.Threading.Tasks;
using Velvario.ProjectMac.PVScreens;
using Velvario.ProjectMac.Dialogs.TGF;

using Velvario.Views.Timeline;
using Velvario.Views.Timeline.SharedModels;
using SolroTro;
using ToggleableFunctionalities = MppPlusUtils.ToggleableFunctionalities;
using System.Runtime.CompilerServices;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Nevron.Nov.UI;
using ValdeTra;
using Nevron.Nov.IO;
using Nevron.Nov.Presentation;
using System.Timers;
using Timer = System.Threading.Timer;
using Utils = ValdeTra.src.util.Utils;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        public enum TabType { Task, Team, Share, Project, View, Format, Timeline, Report, Design, Window, Help, Scrum, Kanban }

        /// <summary>
        /// Raises DontShowExportNewTeamMembers only for the duration of the SaveDocument call, so
        /// code consulting the flag during this save sees it set and later saves see it cleared.
        /// </summary>
        void SaveDocumentWithoutTeamMembersExport()
        {
            DontShowExportNewTeamMembers = true;
            SaveDocument(this);
            DontShowExportNewTeamMembers = false;
        }

        /// <summary>
        /// Screen events are turned off before the tables window is created and turned back on
        /// after showDialog returns, so the current screen's event handling stays off while the
        /// dialog call is in progress.
        /// </summary>
        void ShowMoreTablesWindow(object sender, EventArgs e)
        {
            DisableScreenEvents();
            MoreTablesWindow moreTablesWindow = new MoreTablesWindow(this);
            moreTablesWindow.showDialog();
            EnableScreenEvents();
        }

        /// <summary>
        /// Runs a chain of gates before switching into task-update collaboration: tracking, feature
        /// rights, the business-plan upgrade prompt, license and sign-in, a known email, and
        /// project protection, with any failing gate returning early. The project must then sit on
        /// the "drive365" cloud consumer, and it is saved there first when it does not.
        /// </summary>
        void CollaborateOnTaskUpdate()
        {
            Tracking.Track_Click_RealTimeCollab(Tracking.RealTimeCollaborationLocations.RibbonBar);
            if (!CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.collabGantChartScreen))
            {
                return;
            }
            if (((AppDelegate)NSApplication.SharedApplication.Delegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_RealTimeCollaboration))
            {
                return;
            }
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY || !UPSHelper.Instance.IsLoggedIn())
            {
                ((AppDelegate)NSApplication.SharedApplication.Delegate).ShowEditorRequiredOrGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_RealTimeCollaboration, () =>
                {
                    // The callback retries the whole method only if the user is logged in by then,
                    // so every gate is checked again from the top.
                    if (UPSHelper.Instance.IsLoggedIn())
                    {
                        CollaborateOnTaskUpdate();
                    }
                });
                return;
            }

            // A user who is licensed and logged in but has no email gets a sheet alert on this
            // document's window instead of collaboration.
            if (UPSHelper.Instance.Email == null)
            {
                NSAlert alert = new NSAlert()
                { MessageText = AppDelegate.lang.ValueForKey("kCollaborate_NeedToBeSignedInTheApplication") };

                alert.RunSheetModal(this.WindowForSheet);
                return;
            }

            if (ShowProjectIsProtectedWarning())
            {
                return;
            }

            // Not yet on "drive365": the user picks a name and SaveAsToCloud saves the project
            // there. A null name means the dialog was cancelled, and then no save happens.
            if (fileLocation == null || fileLocation.cloudConsumer == null || fileLocation.cloudConsumer.ToLower() != "drive365")
            {
                SaveForCollaborationDialog saveForCollaborationDialog = new SaveForCollaborationDialog();
                saveForCollaborationDialog.showDialog();
                String newProjectName = saveForCollaborationDialog.saveFileName;

                if (newProjectName != null)
                {
                    SaveAsToCloud("drive365", false, false, newProjectName, null);
                }
                // else user canceled the Dialog
            }

            // fileLocation is read again rather than using an else branch, because the save above
            // may have changed it. If the dialog was cancelled or the location is still not
            // "drive365", the method ends without switching.
            if (fileLocation != null && fileLocation.cloudConsumer != null && fileLocation.cloudConsumer.ToLower() == "drive365")
            {
                // on task udapte CAS could already be active
                // Stop active CAS and restart it to make sure the proper flags are on
                {
                    var tempDoc = this;
                    AppDelegate appDelegate = (AppDelegate)NSApplication.SharedApplication.Delegate;

                    if (tempDoc != null && tempDoc.fileLocation != null && tempDoc.fileLocation.cloudConsumer != null &&
                    tempDoc.fileLocation.cloudConsumer.ToLower() == "drive365" && tempDoc.fileLocation.Id != null)
                    {
                        // The stop request is given a set holding only this file's Id, so request
                        // sending is stopped just for this file before SwitchToTaskUpdate runs.
                        appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequests(new System.Collections.Generic.HashSet<string>() { tempDoc.fileLocation.Id });
                    }
                }

                this.SwitchToTaskUpdate();
            }
        }

        /// <summary>
        /// Acts only when not already in full-screen mode, so repeated calls do not grow the
        /// embedded view twice. The layout changes happen only while the tab strip is visible; the
        /// mode flag and the key monitor are set up either way.
        /// </summary>
        private void FullScreen(object sender, EventArgs e)
        {
            // The tooltip is hidden first so it is not left over views that are about to move.
            CustomButtonTooltip?.HideTooltip();
            if (!this.isInFullScreenMode)
            {
                this.isInFullScreenMode = true;

                var ShowAppFullScreenMessage = false;

                if (!this.scrollTabView.Hidden)
                {
                    // erixChatMountedView is stretched to cover the embedded view plus the freed
                    // tab strip and ribbon, less the height the full-screen bar still takes.
                    this.erixChatMountedView.SetFrameSize(new CGSize(erixChatMountedView.Frame.Width,
                        this.embeddedView.Frame.Height + this.scrollTabView.Frame.Height +
                        this.ribbonBar.Frame.Height - this.fullScreenBar.Frame.Height));
                    this.fullScreenBar.Hidden = false;
                    this.ribbonBar.Hidden = true;
                    this.scrollTabView.Hidden = true;

                    // When IsRibbonHidden is true, the tab strip's height is not added back.
                    // Example: embedded height 500, tab strip 25, ribbon 120 and full-screen bar
                    // 30 give 500 + 25 + (120 - 30) = 615.
                    nfloat height = IsRibbonHidden() ? 0 : this.scrollTabView.Frame.Height;

                    var fullScreenBarHiddenHeight = this.ribbonBar.Frame.Height - this.fullScreenBar.Frame.Height;
                    var newEmbeddedViewHeight = this.embeddedView.Frame.Height + height + fullScreenBarHiddenHeight;
                    var newEmbeddedViewWidth = this.embeddedView.Frame.Width;
                    var newEmbeddedViewPosX = this.embeddedView.Frame.X;
                    var newEmbeddedViewPosY = this.embeddedView.Frame.Y;

                    if (!this.leftScrollView.Hidden)
                    {
                        this.leftScrollView.Hidden = true;
                        // Each hidden left panel shifts the view left by its width, clamped at 0,
                        // and widens it by the same width. For example, X 180 with a 180-wide
                        // panel gives X 0 and a width 180 larger.
                        newEmbeddedViewPosX = (nfloat)Math.Max(newEmbeddedViewPosX - this.leftScrollView.Frame.Width, 0.0);
                        newEmbeddedViewWidth += this.leftScrollView.Frame.Width;
                    }

                    if (!this.leftSideViewNameContainer.Hidden)
                    {
                        this.leftSideViewNameContainer.Hidden = true;
                        newEmbeddedViewPosX = (nfloat)Math.Max(newEmbeddedViewPosX - leftSideViewNameContainer.Frame.Width, 0.0);
                        newEmbeddedViewWidth += leftSideViewNameContainer.Frame.Width;
                    }

                    this.embeddedView.SetFrameOrigin(new CGPoint(newEmbeddedViewPosX, newEmbeddedViewPosY));
                    this.embeddedView.SetFrameSize(new CGSize(newEmbeddedViewWidth, newEmbeddedViewHeight));

                    // The share and invite bars are pinned directly under the resized embedded
                    // view. The trial banner goes under the share bar when that bar is in the view
                    // hierarchy, and directly under the embedded view otherwise.
                    shareBarView.Frame =
                        new CGRect(shareBarView.Frame.X, newEmbeddedViewPosY + embeddedView.Frame.Height, shareBarView.Frame.Width,
                            shareBarView.Frame.Height);

                    inviteBarView.Frame =
                        new CGRect(inviteBarView.Frame.X, newEmbeddedViewPosY + embeddedView.Frame.Height, inviteBarView.Frame.Width,
                            inviteBarView.Frame.Height);

                    if (shareBarView != null && shareBarView.Superview != null)
                    {
                        TrialInformationView.Frame = new CGRect(TrialInformationView.Frame.X, shareBarView.Frame.Y + shareBarView.Frame.Height, TrialInformationView.Frame.Width, TrialInformationView.Frame.Height);
                    }
                    else
                    {
                        TrialInformationView.Frame = new CGRect(TrialInformationView.Frame.X, newEmbeddedViewPosY + embeddedView.Frame.Height, TrialInformationView.Frame.Width, TrialInformationView.Frame.Height);
                    }
                    
                    // Listeners are notified after all new frames are set, so they read the final
                    // sizes.
                    OnEnterInFullScreen?.Invoke();
                    
                    if (!ShowAppFullScreenMessage)
                    {
                        NSAlert fullScreenInformationMessage = new NSAlert();
                        fullScreenInformationMessage.MessageText = AppDelegate.lang.ValueForKey("kWindow_FullScreen_Message");
                        fullScreenInformationMessage.RunModal();
                        ShowAppFullScreenMessage = true;
                    }

                }

                // The monitor is kept in _eventMonitor so FullScreenOff can remove it; the null
                // check keeps a second monitor from being stacked on the first.
                if(_eventMonitor == null)
                    _eventMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, KeyEventHandler);
            }
        }

        /// <summary>
        /// Handler for the local key-down monitor: returning null swallows the event, and returning
        /// it lets AppKit deliver it as usual. The Tell Me search field gets the first chance while
        /// visible, Esc leaves full screen but still passes the event on, and any other key is
        /// tried as a button shortcut through ShortcutsHelper.
        /// </summary>
        private NSEvent KeyEventHandler(NSEvent keyEvent)
        {
            if(TellMeControlController.IsTellMeViewVisible() && TellMeControlController.SearchTextField.ExecuteShorctut(keyEvent))
            {
                return null;
            }
            if (keyEvent.KeyCode == 53) //Esc
            {
                FullScreenOff();
            }
            else if (ShortcutsHelper.ExecuteButtonAction(this, keyEvent))
            {
                return null;
            }

            return keyEvent;
        }

        /// <summary>
        /// Reverses FullScreen only when the mode flag is set. Exactly one left panel is shown
        /// again, chosen by IsViewBarDisplayed, and the embedded view is moved right and narrowed
        /// by that panel's width, then shortened by the tab strip plus the ribbon-minus-bar
        /// difference.
        /// </summary>
        private void FullScreenOff()
        {
            CustomButtonTooltip?.HideTooltip();
            if (isInFullScreenMode)
            {
                this.fullScreenBar.Hidden = true;
                this.ribbonBar.Hidden = false;
                this.scrollTabView.Hidden = false;
                if (IsViewBarDisplayed)
                {
                    leftScrollView.Hidden = false;
                }
                else
                {
                    leftSideViewNameContainer.Hidden = false;
                }


                // Example: X 0, panel width 180 and width 1200 give X 180 and width 1020; height
                // 615 with tab strip 25, ribbon 120 and bar 30 gives 615 - 25 - 90 = 500.
                var newEmbeddedViewPosX =
                    embeddedView.Frame.X + (IsViewBarDisplayed ? leftScrollView.Frame.Width : leftSideViewNameContainer.Frame.Width);
                var newEmbeddedViewPosY = embeddedView.Frame.Y;
                var newEmbeddedViewWidth = embeddedView.Frame.Width -
                                           (IsViewBarDisplayed ? leftScrollView.Frame.Width : leftSideViewNameContainer.Frame.Width);
                var newEmbeddedViewHeight = embeddedView.Frame.Height - this.scrollTabView.Frame.Height -
                                            (this.ribbonBar.Frame.Height - this.fullScreenBar.Frame.Height);
                embeddedView.SetFrameOrigin(new CGPoint(newEmbeddedViewPosX, newEmbeddedViewPosY));
                embeddedView.SetFrameSize(new CGSize(newEmbeddedViewWidth, newEmbeddedViewHeight));
                // erixChatMountedView goes back to spanning the embedded view plus the tab strip,
                // without the ribbon share it got in full screen.
                erixChatMountedView.SetFrameSize(new CGSize(erixChatMountedView.Frame.Width, this.embeddedView.Frame.Height + this.scrollTabView.Frame.Height));
                isInFullScreenMode = false;

                RefreshEmbeddedViewAndBarsPosition();

                // Leaving full screen hides the erix button, and ExitErixAction runs when
                // erixChatMountedView is still showing.
                DisplayErixButton(false);
                if(!erixChatMountedView.Hidden)
                {
                    ExitErixAction();
                }

                // OnEnterInFullScreen is raised on exit as well, so it serves as a general
                // layout-changed signal and not only an entry event.
                OnEnterInFullScreen?.Invoke();
                TellMeControlController.HideTellMePopover();

                // Removing the monitor stops Esc and shortcut interception outside full screen,
                // and clearing the field lets the next FullScreen install a fresh monitor.
                if(_eventMonitor != null)
                {
                    NSEvent.RemoveMonitor(_eventMonitor);
                    _eventMonitor = null;
                }
            }
        }

        /// <summary>
        /// Entry in the view bar: Name identifies the view, Title is the button caption and
        /// ImagePath the bundle icon. The parameterless constructor is private, so outside code
        /// builds items either with all three values or through Build.
        /// </summary>
        public class LeftViewItem
        {
            public LeftViewItem(String name, String title, String imagePath)
            {
                this.Name = name;
                this.Title = title;
                this.ImagePath = imagePath;
            }

            private LeftViewItem() { }

            public String Name { get; set; }
            public String Title { get; set; }
            public String ImagePath { get; set; }
            public bool IsEnterpriseTeamPlannerView { get; set; }

            /// <summary>
            /// Maps a view definition to an item by screen type. Types without an icon in the
            /// switch leave ImagePath null, and then Build returns null, so callers must skip null
            /// results. Only the resource-pool planner whose Guid equals TeamMembersPlannerGuid
            /// gets the enterprise icon and the IsEnterpriseTeamPlannerView flag.
            /// </summary>
            static public LeftViewItem Build(ViewData vd, Lang lang)
            {
                var item = new LeftViewItem();
                switch (vd.ScreenType)
                {
                    case ScreenTypes.CALENDAR_SCREEN: item.ImagePath = "Images/ViewIcons/Calendar.png"; break;
                    case ScreenTypes.GANTT: item.ImagePath = "Images/ViewIcons/GanttChart.png"; break;
                    case ScreenTypes.RESSHEET: item.ImagePath = "Images/ViewIcons/ResourceSheet.png"; break;
                    case ScreenTypes.TASKFORM: item.ImagePath = "Images/ViewIcons/TaskSheet.png"; break;
                    case ScreenTypes.NETWORK: item.ImagePath = "Images/ViewIcons/NetworkDiagram.png"; break;
                    case ScreenTypes.TASKUSAGE: item.ImagePath = "Images/ViewIcons/TaskUsage.png"; break;
                    case ScreenTypes.RESSOURCEUSAGE: item.ImagePath = "Images/ViewIcons/ResourceUsage.png"; break;
                    case ScreenTypes.RES_POOL_PLANNER_SCREEN:
                        if (vd.Guid == Utils.TeamMembersPlannerGuid)
                        {
                            item.ImagePath = "Images/ViewIcons/EnterpriseTeamPlanner.png";
                            item.IsEnterpriseTeamPlannerView = true;
                        }
                        else
                        {
                            item.ImagePath = "Images/ViewIcons/TeamPlanner.png";
                        }
                        break;
                    case ScreenTypes.TIMELINE: item.ImagePath = "Images/ViewIcons/Timeline.png"; break;
                    case ScreenTypes.KANBANSCREEN: item.ImagePath = "Images/ViewIcons/TaskSheet.png"; break;
                    case ScreenTypes.RESOURCEGRAPH: item.ImagePath = "Images/ViewIcons/ResourceGraphView.png"; break;

                    default: break;
                }

                if (item.ImagePath == null)
                    return null;

                item.Name = vd.Name;
                // Calendar views get a localized title chosen by EnglishName instead of vd.Name,
                // while every other view is titled with its own name.
                if (vd.ScreenType == ScreenTypes.CALENDAR_SCREEN)
                {
                    if (vd.EnglishName == Velvario.ProjectMac.PVScreens.EnhancedCalendarView.EnglishViewNames.EnhancedCalendarName)
                    {
                        item.Title = FormatStringForMultiLine(lang.ValueForKey("kView_Calendar"), 13);
                    }
                    else
                    {
                        item.Title = FormatStringForMultiLine(lang.ValueForKey("kView_MSCalendar"), 13);
                    }
                }
                else
                {
                    item.Title = FormatStringForMultiLine(vd.Name, 13);
                }
                return item;
            }

        }

        /// <summary>
        /// Reports only the row count from Items. Cell views come from LeftViewDelegate, which
        /// reads the same Items list by row index, so both must see the list in the same state.
        /// </summary>
        public class LeftViewDataSource : NSTableViewDataSource
        {
            public List<MyDocument.LeftViewItem> Items = new List<MyDocument.LeftViewItem>();
            public LeftViewDataSource()
            {

            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return (nint)Items.Count();
            }
        }

        /// <summary>
        /// Builds one button cell per row, caches it, records each button by view Name and forwards
        /// clicks to the supplied callback. SelectedIndex names the row whose button is activated
        /// as soon as its cell is built, and -1 matches no row.
        /// </summary>
        public class LeftViewDelegate : NSTableViewDelegate
        {
            public nint SelectedIndex = -1;

            private const string CellIdentifier = "DataCell";
            private MyDocument.LeftViewDataSource DataSource;
            private Action<NSButton> buttonActivated;
            public Dictionary<String, LockableButton> buttons;

            /// <summary>
            /// Cache of built cells by row. Once a row's view exists it is returned unchanged, so
            /// later edits to Items for that row are not shown by this delegate instance.
            /// </summary>
            Dictionary<nint, NSTableCellView> dictRowToCellView = new Dictionary<nint, NSTableCellView>(); 

            public LeftViewDelegate(MyDocument.LeftViewDataSource dataSource, Action<NSButton> buttonActivated, nint selectedIndex)
            {
                this.DataSource = dataSource;
                this.buttonActivated = buttonActivated;
                this.buttons = new Dictionary<string, LockableButton>();
                SelectedIndex = selectedIndex;
            }

            /// <summary>
            /// Clicks are ignored when no callback was supplied.
            /// </summary>
            public void OnButtonActivated(object sender, EventArgs e)
            {
                if (buttonActivated != null)
                    buttonActivated((NSButton)sender);
            }

            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                if(dictRowToCellView.ContainsKey(row))
                {
                    return dictRowToCellView[row];
                }

                // The cell template's first subview must be a LockableButton, or the cast below
                // throws. MakeView may return a reused cell, which is why the Activated
                // subscription is guarded by button.Flag.
                NSTableCellView view = (NSTableCellView)tableView.MakeView(CellIdentifier, this);
                view.Identifier = "DataCell_" + row.ToString();
                dictRowToCellView[row] = view;

                LockableButton button = (LockableButton)view.Subviews[0];
                button.Title = DataSource.Items[(int)row].Title;
                button.ImageScaling = NSImageScale.ProportionallyDown;
                button.Image = MacUtils.loadImageFromBundle(DataSource.Items[(int)row].ImagePath);
                button.Image.Size = new CGSize(35, 35);
                button.Bordered = false;
                // Tag carries the row index, so whoever receives the button can map it back to an
                // entry in Items.
                button.Tag = row;

                // Free subscriptions lock the views listed in MppPlusUtils.LockableViews. The
                // enterprise planner then overrides this: it is locked only when not in business
                // subscription mode, with no active business plan, and with AppDelegate.InStore
                // true.
                if (AppDelegate.Instance.SubscriptionMode == SubscriptionMode.Free && MppPlusUtils.LockableViews.Contains(DataSource.Items[(int)row].Name))
                {
                    button.ShowLock = true;
                }

                if(DataSource.Items[(int)row]?.IsEnterpriseTeamPlannerView ?? false)
                {
                    button.ShowLock = !AppDelegate.BusinessSubscriptionMode && !UPSHelper.Instance.IsActiveBusinessPlan() && AppDelegate.InStore;
                }

                // The comparison turns line breaks into spaces, so the wrapped enterprise planner
                // caption still matches and gets 7 extra points of height.
                if (button.Title.Replace("\n", " ").Equals("Enterprise Team Planner"))
                {
                    button.SetFrameSize(new CGSize(button.Frame.Width, button.Frame.Height + 7));
                }

                // Flag marks a button already wired to OnButtonActivated, so a reused cell is not
                // subscribed twice and one click does not fire the callback twice.
                if(!button.Flag)
                {
                    button.Flag = true;
                    button.Activated += OnButtonActivated;
                }

                if (SelectedIndex == row)
                {
                    buttonActivated((NSButton)button);
                }
                // Keyed by view Name: if two items share a Name, the later row's button replaces
                // the earlier one.
                buttons[DataSource.Items[(int)row].Name] = button;
                return view;
            }

            public override bool SelectionShouldChange(NSTableView tableView)
            {
                return true;
            }
        }
    }
}
