/*
 * Runs the backstage side menu and its Open page. Menu_Activated reads the clicked row from
 * dataSource and checks the user's rights for gated pages. It then either runs an action and
 * clears the menu selection, or stores the row in menuSelectedRow and calls SelectPage to show
 * that row's view as CurrentPage under its title. SelectSecondPage, SelectAccountPage and
 * SelectBackstagePage select a page the same way, but by fixed index, by the Account entry or by
 * page value. InitOpenFrom builds the list of places to open from, based on AppConfig flags, and
 * wires its click handler. That handler either opens a location through AppDelegate or swaps the
 * sub page shown in openPageContainer through DisplayOpenSubPage. InitSharePointPage and
 * InitProjectServerPage fill in two of those sub pages.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Drawing;

using Velvario.ProjectMac.Dialogs.TGF;
using Microsoft.AppCenter.Crashes;

using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    public partial class BackStageView : NSView
    {
        /// <summary>
        /// Click handler for the side menu. Every branch looks up the clicked row's item in
        /// dataSource by menu.SelectedRow, so menu rows and dataSource.Items must stay in the same
        /// order.
        /// </summary>
        private void Menu_Activated (object sender, EventArgs e)
        {
            // A negative row means nothing is selected, and rows titled "Separator" are not pages,
            // so both cases are ignored.
            if (menu.SelectedRow < 0) {
                return;
            }
            if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Title.Equals ("Separator")) {
                return;
            }
            // Clears any save-as list selection on each real click, before the rights check runs.
            saveAsList.DeselectAll (this);
            NSView selectedView = dataSource.Items.ElementAt ((int)menu.SelectedRow).View;
            // The export, print, share, info, import and home pages need the backstagePages right,
            // while save, new and save-as need the save right. If the right is missing, the click
            // is undone and menuSelectedRow keeps the page already on screen.
            if (selectedView == exportPage || selectedView == printPage || selectedView == sharePage || selectedView == infoPage || selectedView == importPage || selectedView == homePage) {
                if (!MyDocument.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.backstagePages)) {
                    menu.DeselectAll (this);
                    return;
                }
            } else if (selectedView == savePage || selectedView == newPage || selectedView == saveAsPage) {
                if (!MyDocument.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.save)) {
                    menu.DeselectAll (this);
                    return;
                }
            }
            // Options and Close show no page of their own. They raise their event and then
            // reselect menuSelectedRow, so the highlight returns to the page still displayed; for
            // example, if Info was row 3, row 3 is selected again.
            if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Options)) {
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Options);
                OptionActivated?.Invoke (menu);
                menu.SelectRow (menuSelectedRow, false);
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Close)) {
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Close);
                CloseActivated?.Invoke (menu);
                menu.SelectRow (menuSelectedRow, false);
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Save)) {
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Save);
                if (!MyDocument.fileLocation.isTemplate) {
                    MyDocument.ComesFromBackstageSave = true;
                    MyDocument.SaveDocument (this);
                } else {
                    SelectBackstagePage(BackStagePage.Save_As);
                }
                menu.DeselectAll (this);
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Siri)) {
                // Siri is tracked and then shown like an ordinary page.
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Siri);
                menuSelectedRow = (int)menu.SelectedRow;
                SelectPage ();
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Share)) {
                // The share action runs only when IsProjectPlan is set and Enterprise is not. In
                // every other case the Share row is shown as an ordinary page in the branch below.
                if (AppDelegate.IsProjectPlan && !AppDelegate.Enterprise) {
                    Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Share);

                    // Task board and enterprise team planner screens cannot be shared from here,
                    // so a modal alert with a localized message is shown instead.
                    if (MyDocument.CurrentScreen is NewTaskBoardScreen || MyDocument.CurrentScreen is PVScreens.EnterpriseTeamPlannerScreen) {
                        NSAlert nsa = new NSAlert () { MessageText = AlveTra.Global.lang.ValueForKey ("kFile_Export_PDF_ErrorMsg") };
                        nsa.RunModal ();
                    } else {
                        // On a PlanningPoker screen outside Enterprise, the user first picks what
                        // to share. Picking None returns without closing the backstage or clearing
                        // the menu selection.
                        if (AlveTra.Global.Enterprise == false && MyDocument.mppFile.ActiveViewData.ScreenType == ValdeTra.Mpp.ScreenTypes.PlanningPoker) {
                            ShareTypeChooser shareTypeChooser = new ShareTypeChooser();
                            shareTypeChooser.ShowDialog();
                            if (shareTypeChooser.ResultShareType == ShareTypeChooser.ShareTypes.None) {
                                return;
                            }
                            
                            // Project shares a link and View opens the share-view dialog. Both
                            // close the backstage first and then clear the menu selection.
                            if (shareTypeChooser.ResultShareType == ShareTypeChooser.ShareTypes.Project) {
                                MyDocument.CloseBackStage();
                                MyDocument.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Backstage, null, null);
                                menu.DeselectAll(this);
                            } else if (shareTypeChooser.ResultShareType == ShareTypeChooser.ShareTypes.View) {
                                MyDocument.CloseBackStage();
                                MyDocument.ShowShareViewDialog(null);
                                menu.DeselectAll(this);
                            }
                        } else {
                            // All other screens share a link directly.
                            MyDocument.CloseBackStage();
                            MyDocument.ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Backstage, null, null);
                            menu.DeselectAll (this);
                        }
                    }
                } else {                
                    menuSelectedRow = (int)menu.SelectedRow;
                    SelectPage ();
                }
			} else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Open)) {
				menuSelectedRow = (int)menu.SelectedRow;
                SelectPage();
                openFromList.SelectRow(0, false);
                DisplayOpenSubPage(FileFromType.RecentProjects);
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Import)) {
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Import);
                menuSelectedRow = (int)menu.SelectedRow;
                SelectPage ();
			} else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Account)) {
				menuSelectedRow = (int)menu.SelectedRow;
                SelectPage ();
                UpdateAccountPageMainMenu (true);
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Export)) {
                Tracking.Track_ClickFromBackstage (Tracking.BackstageButtons.Export);
                menuSelectedRow = (int)menu.SelectedRow;
                SelectPage ();
            } else if (dataSource.Items.ElementAt ((int)menu.SelectedRow).Page.Equals (BackStagePage.Billing)) {
				MyDocument.CloseBackStage();
				BillingDialog blgDialog = new BillingDialog();
				blgDialog.showDialog();
				if (blgDialog.ShowManagePlan == true) {
					HandleManagePlan();
				}
				menu.DeselectAll (this);
			} else {
                menuSelectedRow = (int)menu.SelectedRow;
                SelectPage ();
            }
        }


        /// <summary>
        /// Shows ManagePlanDialog. When ShowChangePlan is set, an informational alert with
        /// ChangePlanText is shown and the subscription is refreshed. The subscription is also
        /// refreshed when the plan was changed or the subscription was canceled.
        /// </summary>
        public void HandleManagePlan() {
            ManagePlanDialog dialog = new ManagePlanDialog();
            dialog.showDialog();
            if (dialog.ShowChangePlan == true) {
                NSAlert nSAlert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, MessageText = "Plan changed successfully.", InformativeText = dialog.ChangePlanText };
                nSAlert.AddButton("OK");
                nSAlert.RunModal();
                AppDelegate.Instance.RefreshSubscription();
            }
            if (dialog.PlanWasChanged == true || dialog.SubscriptionWasCanceled == true) {
                AppDelegate.Instance.RefreshSubscription();
            }
        }

        /// <summary>
        /// Selects row 1 by fixed index, so dataSource must hold at least two items.
        /// menuSelectedRow is left unchanged.
        /// </summary>
        public void SelectSecondPage ()
        {
            menu.SelectRow (1, false);
            titlePage.StringValue = dataSource.Items.ElementAt (1).Title;
            CurrentPage = dataSource.Items.ElementAt (1).View;
        }

        /// <summary>
        /// Shows the page at menuSelectedRow. An index past the end wraps to 0; for example, with 8
        /// items, row 8 becomes row 0.
        /// </summary>
        public void SelectPage ()
        {
            if (menuSelectedRow >= dataSource.Items.Count) {
                menuSelectedRow = 0;
            }

            // A row with no view, such as a separator, only moves the highlight to the next row.
            // The title and CurrentPage stay as they were.
            if (dataSource.Items.ElementAt (menuSelectedRow).View == null) {
                menuSelectedRow++;
                menu.SelectRow (menuSelectedRow, false);
                return;
            }

            menu.SelectRow (menuSelectedRow, false);
            titlePage.StringValue = dataSource.Items.ElementAt (menuSelectedRow).Title;
            CurrentPage = dataSource.Items.ElementAt (menuSelectedRow).View;
        }

        /// <summary>
        /// Returns early when the account page is already shown, which also skips the main menu
        /// update.
        /// </summary>
        public void SelectAccountPage ()
        {
            if (CurrentPage == accountPage) {
                return;
            }

            // Uses the first Account item and reads menuSelectedRow back from the menu, so later
            // Options or Close clicks return here. If no Account item exists, nothing is selected,
            // but the main menu update still runs.
            foreach (BackStageView.MenuItem item in dataSource.Items) {
                if (item.Page == BackStagePage.Account) {
                    menu.SelectRow (dataSource.Items.IndexOf (item), false);
                    titlePage.StringValue = item.Title;
                    CurrentPage = item.View;
                    menuSelectedRow = (int)menu.SelectedRow;
                    break;
                }
            }
            UpdateAccountPageMainMenu (true);
        }

        /// <summary>
        /// Selects the first item whose Page matches and does nothing if none does. menuSelectedRow
        /// is not updated here.
        /// </summary>
        public void SelectBackstagePage(BackStagePage page)
        {
            MenuItem menuItem = dataSource.Items.Find(i => i.Page == page);

            if (menuItem != null) {
                menu.SelectRow(dataSource.Items.IndexOf(menuItem), false);
                titlePage.StringValue = menuItem.Title;
                CurrentPage = menuItem.View;

                // When other locations are set to show expanded, Save As unhides its list, hides
                // the label and swaps the button image for one loaded from the bundle.
                if (menuItem.Page == BackStagePage.Save_As && ShowOtherLocationsExpanded) {
                    saveAsList.Hidden = false;
                    saveAsOtherLocationsLabel.Hidden = true;
                    saveAsOtherLocationsButton.Image = MacUtils.loadImageFromBundle("Images/NSTouchBar/NSTouchBarGoUpTemplate.png");
                }
            }
        }

        /// <summary>
        /// Looks up a localized string and passes it through RemoveAmp before use as a label.
        /// </summary>
        private string GetText(string key) => ValdeTra.Mpp.MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));

        /// <summary>
        /// Fills the SharePoint sub page's texts and icon. Each call attaches another Activated
        /// handler to the button.
        /// </summary>
        public void InitSharePointPage ()
        {
            sharePointPageTitle.StringValue = GetText("kFile_SharepointServerOrOnline");
            openFromSharePointImageTitle.StringValue = GetText("kFile_OpenSharepointOnline");
            openFromSharePointTitle.StringValue = GetText("kFile_OpenSharepointOnline");
            openFromSharePointLabel.StringValue = GetText("kFile_OpenSharepointOnline_Line1");

            // The bundle image is wrapped in a new 30 by 30 point NSImage built from its CGImage.
            openFromSharePointImage.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/SharePoint.png").CGImage, new CGSize(30, 30));
            openFromSharePointButton.Activated += () => { Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.SharePoint); (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud("sharepoint"); };
        }

        /// <summary>
        /// Does the same for the Project Server sub page. Its button opens the "projectOnline"
        /// cloud location.
        /// </summary>
        public void InitProjectServerPage ()
        {
            projectServerPageTitle.StringValue = GetText("kFile_ProjectServerOrOnline");
            projectServerImageTitle.StringValue = GetText("kFile_OpenProjectServerOnline");
            projectServerTitle.StringValue = GetText("kFile_OpenProjectServerOnline");
            projectServerLabel.StringValue = GetText("kFile_ProjectServerOnlineSettings_Line1");

            projectServerImage.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/ProjectOnline.png").CGImage, new CGSize(30, 30));
            openFromProjectButton.Activated += () => { Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ProjectServer);(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud("projectOnline"); };
        }

        /// <summary>
        /// Rebuilds openFromDataSource from scratch, and the order of the Add calls is the row
        /// order of openFromList. Recent is always first and Computer and Sample are always
        /// present; every other entry depends on a flag.
        /// </summary>
        public void InitOpenFrom (bool shouldAddDrive365 = true)
        {
            recentProjectsLabel.StringValue = GetText("kFile_Recent");
            openFromDataSource = new TitleAndImageDataSource ();
            openFromDataSource.Items.Add (new FileFromItem (GetText("kFile_Recent"), "Images/Menus/File/Open/Recent.png", FileFromType.RecentProjects));

            var del = NSApplication.SharedApplication.Delegate as AppDelegate;
            // Drive 365 needs the config flag, the shouldAddDrive365 argument and at least one
            // qualifying state: a valid team subscription, HPP mode, Free or Editor mode, or
            // InStore.
            if (AppConfig.Drive365Enabled) {
				if (shouldAddDrive365)
				{
					if (UPSHelper.Instance.IsTeamSubscriptionValid() || AppDelegate.HPPMode || del.SubscriptionMode == SubscriptionMode.Free || del.SubscriptionMode == SubscriptionMode.Editor || AppDelegate.InStore) {
						openFromDataSource.Items.Add(new FileFromItem(AppDelegate.lang.ValueForKey("kDrive365_MyProjects") + " - Drive 365", "Images/Ribbon/drive365.png", FileFromType.Drive365));
					}
				}
            }
            openFromDataSource.Items.Add (new FileFromItem ("Computer", "Images/Ribbon/Computer.png", FileFromType.Computer));
            if (AppConfig.GoogleDriveEnabled) {
                openFromDataSource.Items.Add (new FileFromItem ("Google Drive", "Images/Ribbon/GoogleDrive.png", FileFromType.GoogleDrive));
            }
            if (AppConfig.DropboxEnabled) {
                openFromDataSource.Items.Add(new FileFromItem("Dropbox", "Images/Ribbon/Dropbox.png", FileFromType.Dropbox));
            }
            if (AppConfig.OneDriveEnabled) {
                openFromDataSource.Items.Add(new FileFromItem("OneDrive", "Images/Ribbon/OneDrive.png", FileFromType.OneDrive));
            }
            if (AppConfig.ProjectServerEnabled) {
                openFromDataSource.Items.Add(new FileFromItem(AppDelegate.lang.ValueForKey("kFile_ProjectServerOrOnline"), "Images/Ribbon/ProjectOnline.png", FileFromType.ProjectOnline));
            }
            if (AppConfig.SharePointEnabled) {
                openFromDataSource.Items.Add (new FileFromItem ("SharePoint", "Images/Ribbon/SharePoint.png", FileFromType.SharePoint));
            }
            if (AppConfig.BoxEnabled) {
                openFromDataSource.Items.Add (new FileFromItem ("Box", "Images/Ribbon/Box.png", FileFromType.Box));
            }
            if (AppConfig.ICloudEnabled) {
                openFromDataSource.Items.Add(new FileFromItem("iCloud Drive", "Images/iclouddrive.png", FileFromType.ICloud));
            }
            if (AppConfig.UrlEnabled) {
                openFromDataSource.Items.Add(new FileFromItem("URL", "Images/Ribbon/URL.png", FileFromType.URL));
            }
            openFromDataSource.Items.Add(new FileFromItem(GetText("kSampleProject"), "Images/Ribbon/SampleProject.png", FileFromType.Sample));
            // Add to Siri appears only on macOS versions where
            // IsSiriAvailableOnCurrentMacosVersion holds.
            if (IsSiriAvailableOnCurrentMacosVersion) {
                openFromDataSource.Items.Add(new FileFromItem(GetText("kAddToSiriButton"), "Images/Ribbon/AddToSiri.png", FileFromType.AddToSiri));
            }


            openFromList.DataSource = openFromDataSource;
            openFromList.Delegate = new TitleAndImageDelegate (false);
            openFromList.BackgroundColor = NSColor.Clear;
            // Click handler for the open-from list. It reads the clicked item's type and acts in
            // two passes.
            openFromList.Activated += (object sender, EventArgs e) => {
                if (openFromList.SelectedRow < 0) {
                    return;
                }

                // The cast holds because every item added above is a FileFromItem.
                FileFromType Type = ((FileFromItem)openFromDataSource.Items.ElementAt((int)openFromList.SelectedRow)).Type;

                // Recent, SharePoint and Project Online stay selected because they show a sub page
                // inside the backstage. Every other type clears the selection, since it opens
                // something elsewhere.
                switch (Type)
                {
                    case FileFromType.RecentProjects:
                    case FileFromType.SharePoint:
                    case FileFromType.ProjectOnline:
                        break;
                    default:
                        InvokeOnMainThread(() => { openFromList.DeselectAll(this); });
                        break;
                }

                switch (Type) {
                    case FileFromType.Computer:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Computer);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer ();
                        break;
                    case FileFromType.GoogleDrive:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.GoogleDrive);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud ("googledrive");
                        break;
                    case FileFromType.Dropbox:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Dropbox);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud ("dropbox");
                        break;
                    case FileFromType.Drive365:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Drive365);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud ("drive365");
                        break;
                    case FileFromType.SharePoint:
                        DisplayOpenSubPage(FileFromType.SharePoint);
                        break;
                    case FileFromType.ProjectOnline:
                        DisplayOpenSubPage(FileFromType.ProjectOnline);
                            break;
                    case FileFromType.OneDrive:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.OneDrive);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).ChooseOneDriveAccount((Action<string, string>)(NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud);
                        break;
                    case FileFromType.Box:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Box);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromCloud("box");
                        break;
                    case FileFromType.ICloud:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ICloud);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromICloudDrive();
                        break;
                    // The sample project is tracked under the URL button.
                    case FileFromType.Sample:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.URL);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenSampleMpp();
                        break;
                    case FileFromType.URL:
                        Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.URL);
                        (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromUrl();
                        break;
                    case FileFromType.RecentProjects:
                        DisplayOpenSubPage(FileFromType.RecentProjects);
                            break;
                    // Add to Siri logs its own event and switches the side menu to the Siri page.
                    case FileFromType.AddToSiri:
                        HTrack.TrackEvent(HTrack.Events.HPM_AddToSiriOpenBackstageButtonClick);
                        SelectBackstagePage(BackStagePage.Siri);
                        break;
                    default:
                        break;
                }            
            };
        }

        /// <summary>
        /// Removes all three sub pages from their superview first, so at most one is left in
        /// openPageContainer. Any other type leaves the container empty.
        /// </summary>
        void DisplayOpenSubPage (FileFromType Type)
        {
            projectServerPage.RemoveFromSuperview ();
            recentProjectsPage.RemoveFromSuperview ();
            sharePointPage.RemoveFromSuperview ();

            switch (Type) {
                case FileFromType.RecentProjects:
                    // AppKit frames grow upward from the bottom left, so setting y to the
                    // container height minus the page height pins the page to the top. For
                    // example, a 600 high container and a 450 high page give y = 150.
                    recentProjectsPage.Frame = new CGRect(recentProjectsPage.Frame.X, openPageContainer.Frame.Height - recentProjectsPage.Frame.Height, recentProjectsPage.Frame.Width, recentProjectsPage.Frame.Height);
                    openPageContainer.AddSubview (recentProjectsPage);
                    break;
                case FileFromType.SharePoint:
                    sharePointPage.Frame = new CGRect(sharePointPage.Frame.X, openPageContainer.Frame.Height - sharePointPage.Frame.Height, sharePointPage.Frame.Width, sharePointPage.Frame.Height);
                    openPageContainer.AddSubview (sharePointPage);
                    break;
                case FileFromType.ProjectOnline:
                    projectServerPage.Frame = new CGRect(projectServerPage.Frame.X, openPageContainer.Frame.Height - projectServerPage.Frame.Height, projectServerPage.Frame.Width, projectServerPage.Frame.Height);
                    openPageContainer.AddSubview (projectServerPage);
                    break;
                default:
                    break;
            }
        }

    }
}
