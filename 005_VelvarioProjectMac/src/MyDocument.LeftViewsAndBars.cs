/*
 * Manages the document window's left-hand view list and the strips around the embedded content
 * view. The left side shows either a scrollable view bar or a single view-name label; the choice
 * is saved in NSUserDefaults under "shouldDisplayViewBar", and embeddedView is moved and resized
 * to fit whichever is shown. InitLeftSideViews builds leftViewItems from the project file's views,
 * connects the table's data source and delegate, and installs listViewItemSelected, which picks
 * and displays the screen for a row. A click goes through ButtonActivated for rights, upgrade and
 * risk checks, then through the CurrentButton setter, which highlights the button and calls
 * listViewItemSelected with the button's tag. The invite and share bars are added to or removed
 * from embeddedView's superview, and each change is followed by
 * RefreshEmbeddedViewAndBarsPosition.
 */
using Foundation;
using AppKit;
using System;
using System.Linq;
using Velvario.ProjectMac.CustomViews;
using CoreGraphics;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using AlveTra;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.util;
using ValdeTra.src.support.Tracking;
using static ValdeTra.src.support.Tracking.Tracking;
using Velvario.ProjectMac.CustomViews.ViewNames;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.Dialogs.TGF;
using SolroTro;
using static SolroTro.SubscriptionResponse;
using CollaborationService.Shared;
using System.Text.RegularExpressions;
using PrinoZa;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;
using Velvario.GlobalTemplate.Standard;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.TeamScheduling;
using Velvario.ProjectMac.Dialogs;
using System.Collections.Concurrent;
using Velvario.KeyValueStore;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using Velvario.ProjectMac.PVScreens;
using Velvario.UI.ContextMenu;
using GarnoRen;
using static Velvario.ProjectMac.MyDocument;
using System.Drawing;
using Utils = ValdeTra.src.util.Utils;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        /// <summary>
        /// Holds the single tab view hosted inside backgroundTabsView. The setter dereferences the
        /// new value, so it needs a non-null view.
        /// </summary>
        public NSView CurrentTab
        {
            get { return _currentTab; }
            set
            {
                // Check if we already have a tab
                if (_currentTab != null)
                {
                    // Detaching the previous tab first means only one tab view sits in
                    // backgroundTabsView at a time.
                    _currentTab.RemoveFromSuperview();
                }
                _currentTab = value;
                _currentTab.NeedsLayout = true;
                // Set up on our own background
                backgroundTabsView.Frame = new CGRect(0, 0, scrollTabView.Frame.Width, 74);
                backgroundTabsView.AddSubview(_currentTab);
            }
        }

        /// <summary>
        /// The content area to the right of the left-side controls. The two Hide… methods change
        /// only its x and width and keep its y and height.
        /// </summary>
        [Outlet]
        public NSView embeddedView { get; private set; }

        /// <summary>
        /// NSUserDefaults returns false for a missing bool key, so the view-name label is the
        /// default until the bar has been chosen once. The view-names controller is set up only
        /// after the layout has been chosen.
        /// </summary>
        public void InitLeftSideViewNameLabel()
        {
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("shouldDisplayViewBar"))
                HideLeftSideViewNameLabelAndDisplayViewBar();
            else
                HideLeftSideViewBarAndDisplayViewNameLabel();

            InitViewNamesControlController();
        }

        /// <summary>
        /// Shows the bar, saves the choice and moves embeddedView to start where the bar ends. For
        /// example, with a 1200-point superview and an 80-point bar, embeddedView gets x = 80 and
        /// width = 1120.
        /// </summary>
        public void HideLeftSideViewNameLabelAndDisplayViewBar()
        {
            leftSideViewNameContainer.Hidden = true;
            leftScrollView.Hidden = false;
            IsViewBarDisplayed = true;
            NSUserDefaults.StandardUserDefaults.SetBool(true, "shouldDisplayViewBar");
            // The width is taken from the superview, not from embeddedView's old width, so
            // switching back and forth does not shrink the view step by step.
            embeddedView.Frame = new CGRect(leftScrollView.Frame.Width, embeddedView.Frame.Y, embeddedView.Superview.Frame.Width - leftScrollView.Frame.Width, embeddedView.Frame.Height);
        }

        public NSView GetLeftScrollViewContainer()
        {
            return leftScrollView;
        }

        public NSView GetLeftLabelViewContainer()
        {
            return leftSideViewNameContainer;
        }

        /// <summary>
        /// Mirror of the method above for the label layout. For example, with a 30-point label and
        /// a 1200-point superview, embeddedView gets x = 31 and width = 1170.
        /// </summary>
        public void HideLeftSideViewBarAndDisplayViewNameLabel()
        {
            leftSideViewNameContainer.Hidden = false;
            leftScrollView.Hidden = true;
            IsViewBarDisplayed = false;
            NSUserDefaults.StandardUserDefaults.SetBool(false, "shouldDisplayViewBar");
            embeddedView.Frame = new CGRect(leftSideViewNameContainer.Frame.Width + 1, embeddedView.Frame.Y, embeddedView.Superview.Frame.Width - leftSideViewNameContainer.Frame.Width, embeddedView.Frame.Height);
        }

        /// <summary>
        /// When a row is selected through this setter, the previous button's highlight goes back to
        /// white, the new button gets the theme colour, and listViewItemSelected is called with the
        /// new button's tag. Assigning the button that is already current does nothing. Assigning
        /// null clears the highlight without calling the callback.
        /// </summary>
        public NSButton CurrentButton
        {
            get { return _currentButton; }
            set
            {
                // The "more views" entry never becomes the current button. It only fires the
                // callback, which opens a dialog, so the highlight on the real current view stays
                // as it is.
                if (value is not null && value.Title.Equals(GetRibbonItemText("kView_MoreViews", 13)))
                {
                    if (listViewItemSelected is not null)
                        listViewItemSelected((nint)value.Tag);
                }
                else
                {
                    if (_currentButton != value)
                    {
                        // Reset existing
                        if (_currentButton is not null)
                        {
                            // This goes through the getter, which still returns the old button
                            // here, because _currentButton is only replaced on the next line.
                            CurrentButton.Cell.BackgroundColor = NSColor.White;
                        }
                        _currentButton = value;
                        // Let everyone know it has been selected
                        if (_currentButton is not null)
                        {
                            _currentButton.Cell.BackgroundColor = AppDelegate.themeColorLight;

                            // Invoke by tag
                            if (listViewItemSelected is not null)
                                listViewItemSelected((nint)_currentButton.Tag);
                        }
                    }
                }
            }
        }

        [Outlet]
        public AppKit.NSPopover filterTasksPopover { get; private set; }
        [Outlet]
        public AppKit.NSPopover filterResourcesPopover { get; private set; }

        public SharepointConsumer SharePointConsumer { get; set; } = null;

        /// <summary>
        /// Returns without showing anything when the array is null or empty. Otherwise it shows
        /// AddNewPeopleDialog and then reads its PeopleAdded flag. Team members are refreshed,
        /// project info is updated and afterRefresh runs only when people were actually added. If
        /// nobody was added, afterRefresh is not called.
        /// </summary>
        public void ExportNewTeamMembers(TeamMember[] newTeamMembers, bool editableNames = false, Action afterRefresh = null, bool dontShowAgainBox = false)
        {
            if (newTeamMembers == null || newTeamMembers.Length == 0)
                return;

            bool peopleAdded = false;

            AddNewPeopleDialog addNewPeopleDialog = new AddNewPeopleDialog(newTeamMembers, editableNames, dontShowAgainBox);
            addNewPeopleDialog.showDialog();
            if (addNewPeopleDialog.PeopleAdded)
            {
                peopleAdded = true;
            }

            if (peopleAdded)
            {
                UPSHelper.Instance.RefreshTeamMembers();
                UPSHelper.Instance.UpdateNewTeamMembersProjectInfo(newTeamMembers, this);

                if (afterRefresh != null)
                {
                    afterRefresh();
                }
            }
        } 

        /// <summary>
        /// Rebuilds the whole left list. With refresh set, the saved selection is reset to -1 and
        /// CurrentButton is cleared, which removes the highlight without firing the selection
        /// callback.
        /// </summary>
        public void InitLeftSideViews(bool refresh = false)
        {
            leftViewItems.Clear();

            if (refresh)
            {
                LeftViewSelectedIndex = -1;
                CurrentButton = null;
            }

            ArrayList enableViews = new ArrayList();
            ArrayList disableViewsWithItems = new ArrayList();
            ArrayList disableViews = new ArrayList();

            /* activates or deactivates menu viewing in hpp mode or mpp mode. After that opening a screen without
             parameter let select the view for the proper mode.
             */
            MPPFile.SetEditMode(AppDelegate.HPPMode);

            // Only views flagged ShowInMenu are listed. The team-members planner view is left out
            // here and may be inserted separately further down. The calendar view is skipped
            // unless the user has turned on "ShowMSCalendarEnabledByUser".
            foreach (ViewData vd in mppFile.Views.Values)
            {
                if (vd.ShowInMenu && vd.Guid != Utils.TeamMembersPlannerGuid)
                {
                    if (vd.EnglishName == EnglishViewNames.CalendarName && !NSUserDefaults.StandardUserDefaults.BoolForKey("ShowMSCalendarEnabledByUser"))
                        continue;

                    // Views are split into three groups: editable in the current mode,
                    // non-editable views whose items are resources, and all other non-editable
                    // views.
                    if (MPPFile.IsScreenEditable(vd.ScreenType, false))
                    {
                        enableViews.Add(vd.Name);
                    }
                    else
                    {
                        if (vd.ItemsType == ClassType.MPPResource)
                        {
                            disableViewsWithItems.Add(vd.Name);
                        }
                        else
                        {
                            disableViews.Add(vd.Name);
                        }
                    }
                }
            }


            // Each group is sorted by name on its own, so the final list shows all editable views
            // alphabetically, then the non-editable resource views, then the remaining
            // non-editable views.
            enableViews.Sort();
            disableViewsWithItems.Sort();
            disableViews.Sort();

            foreach (string view in enableViews)
            {
                // Build may return null, and such views are left out of the list.
                LeftViewItem lvi = LeftViewItem.Build(mppFile.Views[view], mppFile.Lang);
                if (lvi is not null)
                    leftViewItems.Add(lvi);
            }

            foreach (string view in disableViewsWithItems)
            {
                LeftViewItem lvi = LeftViewItem.Build(mppFile.Views[view], mppFile.Lang);
                if (lvi is not null)
                    leftViewItems.Add(lvi);
            }

            foreach (string view in disableViews)
            {
                LeftViewItem lvi = LeftViewItem.Build(mppFile.Views[view], mppFile.Lang);
                if (lvi is not null)
                    leftViewItems.Add(lvi);
            }

            // The team planner entry is added only outside Enterprise and in HPP mode, and it is
            // marked so that ButtonActivated can apply its plan checks.
            if (!AppDelegate.Enterprise && AppDelegate.HPPMode)
            {
                var teamMemberView = mppFile.Views.Values.FirstOrDefault(v => v.Guid == Utils.TeamMembersPlannerGuid);

                if (teamMemberView != null)
                {
                    var viewItem = LeftViewItem.Build(teamMemberView, mppFile.Lang);
                    if (viewItem is not null)
                    {
                        viewItem.IsEnterpriseTeamPlannerView = true;

                        // The entry goes in at index 5 when there are more than five items, and at
                        // the end otherwise. With 8 items it becomes the sixth. With 3 items it
                        // becomes the fourth. With exactly 5 items it is appended, which is also
                        // index 5.
                        if (leftViewItems.Count() > 5)
                        {
                            leftViewItems.Insert(5, viewItem);
                        }
                        else
                        {
                            leftViewItems.Add(viewItem);
                        }
                    }
                }
            }

            // Handle "more views" specially
            leftViewItems.Add(new LeftViewItem(AppDelegate.lang.ValueForKey("kView_MoreViews"), GetRibbonItemText("kView_MoreViews", 13), "Images/ViewIcons/ViewsMore.png"));

            // Set the data source
            LeftViewDataSource dataSource = new LeftViewDataSource();
            // leftViewItems is shared with the data source, and row indexes and button tags index
            // into this same list.
            dataSource.Items = leftViewItems;

            // LeftViewSelectedIndex is passed to the delegate so that it can highlight the
            // previously selected row when it creates the buttons.
            buttonActivated = ButtonActivated;

            leftViewDelegate = new LeftViewDelegate(dataSource,
                                                    buttonActivated,
                                                    LeftViewSelectedIndex);

            viewList.DataSource = dataSource;
            viewList.Delegate = leftViewDelegate;

            viewList.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

            // Both a double-click and a right mouse-down on the list are routed to the same
            // handler on the view-names controller, if that controller exists.
            viewList.DoubleClick += (sender, e) =>
            {
                if (_viewNamesControlController is not null)
                    _viewNamesControlController.LeftSideLabelContainerMouseDown();
            };

            viewList.WasRightMouseDown += () =>
            {
                if (_viewNamesControlController is not null)
                    _viewNamesControlController.LeftSideLabelContainerMouseDown();
            };


            ((AppDelegate)NSApplication.SharedApplication.Delegate).UpdateSelectView(this);

            // Chooses what to show for a row index. Titles can contain line breaks, so they are
            // joined with spaces before they are compared with screen names.
            listViewItemSelected = (selectedIndex) =>
            {
                if (leftViewItems[(int)selectedIndex].Name.Equals(AppDelegate.lang.ValueForKey("kView_MoreViews")))
                {
                    // Screen events are turned off while the modal MoreViewsDialog is open and
                    // turned back on afterwards. This branch returns early, so UpdateSelectView is
                    // not called a second time.
                    DisableScreenEvents();
                    MoreViewsDialog mvd = new MoreViewsDialog(this, mppFile, CurrentScreen.viewName);
                    mvd.showDialog();
                    EnableScreenEvents();
                    return;
                }
                else
                    if (leftViewItems[(int)selectedIndex].Name.Equals(AppDelegate.lang.ValueForKey("kView_Resource_Sheet")))
                {
                    // The ribbon is switched to the Team tab before the resource sheet is
                    // displayed.
                    SetCurrentTab(RibbonTabType.Team);
                    ribbonBar.SelectedTab = ribbonBar.Tabs[ribbonBar.Tabs.FindIndex(r => r.Title == GetRibbonTabText("kTeam"))];
                    displayChildController(leftViewItems[(int)selectedIndex].Title.Replace("\n", " "), embeddedView, true, SwitchViewTrigger.ChangeViewLeftMenu);
                    ((AppDelegate)NSApplication.SharedApplication.Delegate).UpdateSelectView(this, true);
                    return;
                }
                else
                    if(leftViewItems[(int)selectedIndex].Name.Equals(AppDelegate.lang.ValueForKey("kView_Timeline")))
                {
                    SwitchToTimelineScreen();
                    return;
                }
                else if (leftViewItems[(int)selectedIndex].Title.Replace("\n", " ") == mppFile.Lang.ValueForKey("kView_Calendar"))
                {
                    displayChildController(mppFile.Lang.ValueForKey("kView_EnhancedCalendar"), embeddedView, true, SwitchViewTrigger.ChangeViewLeftMenu);
                }
                else if (leftViewItems[(int)selectedIndex].Title.Replace("\n", " ") == mppFile.Lang.ValueForKey("kView_MSCalendar"))
                {
                    displayChildController(mppFile.Lang.ValueForKey("kView_Calendar"), embeddedView, true, SwitchViewTrigger.ChangeViewLeftMenu);
                }
                else
                {
                    displayChildController(leftViewItems[(int)selectedIndex].Title.Replace("\n", " "), embeddedView, true, SwitchViewTrigger.ChangeViewLeftMenu);
                }
                ((AppDelegate)NSApplication.SharedApplication.Delegate).UpdateSelectView(this, true);
            };
        }

        /// <summary>
        /// Finds the screen for the clicked button through the title of its list item. It returns
        /// early when the user lacks the rights for that screen.
        /// </summary>
        void ButtonActivated(NSButton sender)
        {
            if (sender is not null)
            {
                var text = leftViewItems[(int)sender.Tag].Title.Replace("\n", " ");
                if (pvScreens.ContainsKey(text))
                {
                    var screen = pvScreens[text];
                    if (!CheckRightsForFunc(screen.screenFunc))
                    {
                        return;
                    }
                    // For the team planner without team scheduling: a user who is not logged in
                    // gets the get-started dialog, with this method passed in as the retry, and a
                    // logged-in user who is not on a business team gets the business-plan upgrade
                    // prompt.
                    if (screen is EnterpriseTeamPlannerScreen && !AlveTra.Global.app.CanUseTeamScheduling())
                    {
                        if (!UPSHelper.Instance.IsLoggedIn())
                        {
                            UPSHelper.Instance.ShowGetStartedDialog(Events.HPM_WhyUpgrade_EnterPriseTeamPlanner, () => ButtonActivated(sender));
                            return;
                        }
                        else if (!UPSHelper.Instance.IsTeamTypeBusiness())
                        {
                            AppDelegate.Instance.ShowBusinessPlanUpgrade(Events.HPM_WhyUpgrade_EnterPriseTeamPlanner);
                            return;
                        }
                    }
                }
            }

            // The risk view opens only when the risk feature is available and the file is not a
            // dashboard file. If risk management is off for the project, an alert is shown that
            // can call this method again. When the feature is unavailable, the click is ignored.
            if (sender.Title.Replace("\n", " ") == mppFile.Lang.ValueForKey("kRiskMngRiskView"))
            {
                if (AppDelegate.CanUseRiskFeature() && !mppFile.IsDashboardFile)
                {
                    if (!mppFile.RiskManagement.Enabled)
                    {
                        new RiskNotEnabledAlert(this, () => ButtonActivated(sender)).showDialog();
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Assigning CurrentButton is what actually switches the view, through
            // listViewItemSelected. The index is then taken from the button's tag, or -1 when
            // there is none.
            CurrentButton = sender;
            LeftViewSelectedIndex = CurrentButton?.Tag ?? -1;

            // Subproject buttons are updated from the group of the view that is now active.
            SetSubprojectButtonsAvailability(mppFile.ActiveViewData.Group);

            ViewNamesControlController.HidePopover();
        }

        /// <summary>
        /// Updates the lock marker only on lockable views that currently have a button in the
        /// delegate, and then on two ribbon buttons that are not part of the list.
        /// </summary>
        public void RefreshLeftViewButtonsLocks(bool showLock)
        {
            foreach (string lockableView in MppPlusUtils.LockableViews)
            {
                if (leftViewDelegate.buttons.ContainsKey(lockableView))
                {
                    leftViewDelegate.buttons[lockableView].ShowLock = showLock;
                }
            }

            viewTaskUsageButton.ShowLock = showLock;
            kanbanBacklogBtn.ShowLock = showLock;
        }

        /// <summary>
        /// Selects a view by its display name. If a matching button exists, it is made current; if
        /// that button differs from the current one, this fires listViewItemSelected. The index
        /// passed in is kept as it is.
        /// </summary>
        public void LeftViewsSetSelectedItem(string viewName, int index)
        {
            bool exists = false;
            int i = 0;
            foreach (var b in ((LeftViewDelegate)viewList.Delegate).buttons.Values)
            {
                if (b.Title.Replace("\n", " ").Equals(viewName))
                {
                    CurrentButton = b;
                    exists = true;
                    break;
                }
            }
            // Buttons exist but none matches the name, so the selection is cleared and the index
            // becomes -1.
            if (leftViewDelegate.buttons.Values.Count > 0 && !exists)
            {
                if (CurrentButton is not null)
                    CurrentButton = null;
                index = -1;
            }
            else if (leftViewDelegate.buttons.Values.Count == 0 && !exists)
            {
                foreach (var item in ((LeftViewDataSource)viewList.DataSource).Items)
                {
                    if (item.Title.Replace("\n", " ").Equals(viewName))
                    {
                        exists = true;
                        break;
                    }
                    i++;
                }
                if (exists)
                    index = i;
                if (!exists)
                {
                    if (CurrentButton is not null)
                        CurrentButton = null;
                    index = -1;
                }
            }
            // The index is stored both here and on the delegate, so buttons created later are
            // highlighted to match.
            LeftViewSelectedIndex = index;
            leftViewDelegate.SelectedIndex = LeftViewSelectedIndex;
        }

        /// <summary>
        /// Depends on the bar's subview order: index 0 is the message field, index 1 is the close
        /// button and index 2 is the invite button.
        /// </summary>
        void InitInviteTeamMemberBar()
        {
            inviteBarView.backgroundColor = NSColor.FromRgb(180, 207, 168);
            // Init titleTextField
            var titleTextField = inviteBarView.Subviews[0] as NSTextField;

            var closeInviteBarButton = inviteBarView.Subviews[1] as NSButton;

            var btn = inviteBarView.Subviews[2] as NSButton;

            // English gets a bold lead phrase followed by normal text. Other languages use the
            // localized message with its <b> and </b> tags removed, because a plain StringValue
            // would show the tags as text.
            if (AppDelegate.lang.ShortLanguage == "En")
            {
                NSMutableAttributedString richText = new NSMutableAttributedString();

                // bold
                richText.Append(new NSAttributedString("Invite Team Member", NSFont.BoldSystemFontOfSize(titleTextField.Font.PointSize)));

                // Normal
                richText.Append(new NSAttributedString(" to better collaborate with your team.", titleTextField.Font));


                titleTextField.AttributedStringValue = richText;
            }
            else
            {
                titleTextField.StringValue = AppDelegate.lang.ValueForKey("Tgf_InviteTeamMemberBar_Msg").Replace("<b>", "").Replace("</b>", "");
            }


            // set button text
            btn.Title = AppDelegate.lang.ValueForKey("kUPS_UserAlreadyInTeamInvite");

            closeInviteBarButton.Activated += (s, e) =>
            {
                HTrack.TrackEvent(Events.HPM_Ads_InviteTeamMember_Dismiss);
                HideInviteBar();
            };

            // Tracks the click first. Without an internet connection it shows an alert and stops;
            // otherwise it opens the add-team-member dialog with empty arguments.
            btn.Activated += (s, e) =>
            {
                HTrack.TrackEvent(Events.HPM_Ads_InviteTeamMember_ClickInvite);
                if (!MacUtils.isInternetAvailable(true))
                {
                    new NSAlert { MessageText = "You need internet connection for this option" }.RunModal();
                    return;
                }
                AppDelegate.Instance.ShowAddNewTeamMemberDialog("", "");
            };
        }

        /// <summary>
        /// The bar is placed in embeddedView's superview, and the layout is recalculated so the
        /// embedded view makes room for it.
        /// </summary>
        public void AddInviteBar()
        {
            embeddedView.Superview.AddSubview(inviteBarView);
            RefreshEmbeddedViewAndBarsPosition();
        }

        /// <summary>
        /// Removes the bar only if it is attached, but recalculates the layout in both cases.
        /// </summary>
        public void HideInviteBar()
        {
            if (inviteBarView.Superview != null)
            {
                inviteBarView.RemoveFromSuperview();
            }

            RefreshEmbeddedViewAndBarsPosition();
        }

        void InitShareBar()
        {
            shareBarView.backgroundColor = NSColor.FromRgb(180, 207, 168);

            // The English text is built from three pieces. Only the bold middle piece and the last
            // piece are given a font; the first piece uses the default attributes.
            if (AppDelegate.lang.ShortLanguage == "En")
            {
                var richText = new NSMutableAttributedString();

                // Normal

                var attrString1 = new NSAttributedString("You can ");

                // bold
                var attrString2 = new NSAttributedString("Share", NSFont.BoldSystemFontOfSize(shareBarLabel.Font.PointSize));

                // Normal
                var attrString3 = new NSAttributedString(" your project with others.", shareBarLabel.Font);

                richText.Append(attrString1);
                richText.Append(attrString2);
                richText.Append(attrString3);

                shareBarLabel.AttributedStringValue = richText;
            }
            else
            {
                shareBarLabel.StringValue = AppDelegate.lang.ValueForKey("Tgf_ShareBar_Msg");
            }


            // set button text
            shareProjectButton.Title = AppDelegate.lang.ValueForKey("Tgf_ShareBar_ShareBtn");

            // Records the click with both tracking systems before starting the share flow from the
            // project-bar location.
            shareProjectButton.Activated += (sender, e) =>
            {
                Tracking.Track_Click_Share_ShareProject(Tracking.ShareProjectLocations.ShareProjectBar);
                HTrack.TrackEvent(Events.HPM_Ads_ShareProjectBar_ClickShare);
                ShareLink(Events.HPM_WhyUpgrade_Share_Ads_ProjectBar, null, null);
            };

            shareClose.Activated += (sender, eventServ) =>
            {
                HTrack.TrackEvent(Events.HPM_Ads_ShareProjectBar_Dismiss);
                HideShareBar();
            };
        }

        /// <summary>
        /// Same pattern as AddInviteBar: attach to the superview of embeddedView, then recalculate
        /// the layout.
        /// </summary>
        public void AddShareBar()
        {
            embeddedView.Superview.AddSubview(shareBarView);
            RefreshEmbeddedViewAndBarsPosition();
        }

        /// <summary>
        /// Removes the bar only if it is attached, but recalculates the layout in both cases.
        /// </summary>
        public void HideShareBar()
        {
            if (shareBarView.Superview != null)
            {
                shareBarView.RemoveFromSuperview();
            }

            RefreshEmbeddedViewAndBarsPosition();
        }

        /// <summary>
        /// The properties from here down are Interface Builder outlets, filled in from the nib when
        /// it loads.
        /// </summary>
        [Outlet]
        LockableButton aboutButton { get; set; }

        [Outlet]
        LockableButton addMemberButton { get; set; }

        [Outlet]
        LockableButton addPeopleToResourcePoolButton { get; set; }

        [Outlet]
        LeftImageLockableButton agileButton { get; set; }

        [Outlet]
        NSPopover agilePopover { get; set; }

        [Outlet]
        TextFieldWithEvents assignDownTriangle { get; set; }

        [Outlet]
        NSPopover assignPopover { get; set; }

        [Outlet]
        NSView assignResourceButtonView { get; set; }

        [Outlet]
        LockableButton assignResourcesButton { get; set; }

        [Outlet]
        LeftImageLockableButton autoFilterButton { get; set; }

        /// <summary>
        /// The container that the CurrentTab setter re-frames and into which it adds the current
        /// tab view.
        /// </summary>
        [Outlet]
        CustomBackgroundNSView backgroundTabsView { get; set; }

        [Outlet]
        NSView backlogButtonView { get; set; }

        [Outlet]
        NSPopover backlogPopover { get; set; }

        [Outlet]
        LeftImageLockableButton barButton { get; set; }

        [Outlet]
        LeftImageLockableButton barStylesButton { get; set; }

        [Outlet]
        NSTextField barStylesLabel { get; set; }

        [Outlet]
        NSImageView barStylesLockImage { get; set; }

        [Outlet]
        LockableButton baselineButton { get; set; }

        [Outlet]
        NSView baselineButtonView { get; set; }

        [Outlet]
        TextFieldWithEvents baselineDownTriangle { get; set; }

        [Outlet]
        NSPopover baselinePopover { get; set; }

        [Outlet]
        NSMenuItem bestFitContextMenu { get; set; }

        [Outlet]
        LockableButton buildTeamButton { get; set; }

        [Outlet]
        TextFieldWithEvents calendarDownTriangle { get; set; }

        [Outlet]
        NSPopover calendarPopover { get; set; }

        /// <summary>
        /// Screen objects such as this one are connected as outlets too, so they come from the nib
        /// rather than being created in code.
        /// </summary>
        [Outlet]
        CalendarScreen calendarScreen { get; set; }

        [Outlet]
        LockableButton changeWorkingTimeButton { get; set; }

        [Outlet]
        LockableButton chatWithErixBtn { get; set; }

        [Outlet]
        LockableButton chatWithErixButton { get; set; }

        [Outlet]
        CollaborativeGanttChartScreen collaborativeGanttChartScreen { get; set; }

        [Outlet]
        NSMenuItem columnSettingsContextMenu { get; set; }

        [Outlet]
        LeftImageLockableButton columnSettingsRibbonButton { get; set; }

        [Outlet]
        LeftImageLockableButton copyButton { get; set; }

        [Outlet]
        NSPopover copyTimelinePopover { get; set; }

        [Outlet]
        LeftImageLockableButton criticalPathButton { get; set; }

        [Outlet]
        LeftImageLockableButton customFieldsButton { get; set; }

        [Outlet]
        LeftImageLockableButton cutButton { get; set; }

        [Outlet]
        LeftImageLockableButton deleteResourceButton { get; set; }

        [Outlet]
        LeftImageLockableButton deleteTaskButton { get; set; }

        [Outlet]
        DesignerRibbonBand designerRibbonBand { get; set; }

        [Outlet]
        EnhancedCalendarScreen enhancedCalendarScreen { get; set; }

        [Outlet]
        LeftImageLockableButton enhancedCalendarViewButton { get; set; }

        [Outlet]
        EnterpriseTeamPlannerScreen enterpriseTeamPlannerScreen { get; set; }

        [Outlet]
        NSView erixChatMountedView { get; set; }

        [Outlet]
        NSButton exitFullScreen { get; set; }

        [Outlet]
        TextFieldWithEvents exportDownTriangle { get; set; }

        [Outlet]
        NSPopover exportPopover { get; set; }

        [Outlet]
        TextFieldWithEvents fillDownTriangle { get; set; }

        [Outlet]
        NSPopover fillPopover { get; set; }

        [Outlet]
        LeftImageLockableButton fillTaskButton { get; set; }

        [Outlet]
        NSView fillTaskButtonView { get; set; }

        [Outlet]
        LeftImageLockableButton filterButton { get; set; }

        [Outlet]
        NSView filterButtonView { get; set; }

        [Outlet]
        TextFieldWithEvents filterDownTriangle { get; set; }

        [Outlet]
        TextFieldWithEvents findDownTriangle { get; set; }

        [Outlet]
        NSPopover findPopover { get; set; }

        [Outlet]
        LeftImageLockableButton findTaskButton { get; set; }

        [Outlet]
        NSView findTaskButtonView { get; set; }

        [Outlet]
        LineSeparatorView fontControllerFirstSeparator { get; set; }

        [Outlet]
        LineSeparatorView fontControllerSecondSeparator { get; set; }

        [Outlet]
        NSView fontControllerView { get; set; }

        /// <summary>
        /// Ribbon tab outlet, set when the nib loads.
        /// </summary>
        [Outlet]
        CustomRibbonTab formatTab { get; set; }
    }
}
