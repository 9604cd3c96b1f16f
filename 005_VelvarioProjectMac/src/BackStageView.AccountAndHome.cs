/*
 * Builds the backstage Account and Home pages of BackStageView from the subscription state read
 * through UPSHelper.Instance and AppDelegate flags. UpdateAccountPageMainMenu picks the account
 * list data source by login state. When logged in it calls SetupAccountPageUI, which resets button
 * positions, sets visibility from subscription checks, moves visible buttons into the slots of
 * hidden ones, and then has RefreshAccountInformation fill the labels. The Home side (InitHome,
 * InitClearHistoryButton, InitUnsavedProject) sets titles and images and attaches Activated
 * handlers, and UpdateUIAfterClearingHistory and SetOpenUnsavedButton re-lay those buttons later.
 * Several steps read Hidden flags or frames set just before them, so their order matters.
 */
using System;

using AppKit;
using Foundation;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac
{
    public partial class BackStageView : NSView
    {
        /// <summary>
        /// Puts the upgrade and purchase buttons back at their stored initial origins.
        /// SetupAccountPageUI moves these buttons conditionally, so without this reset a move made
        /// on an earlier call would persist after the subscription state changes.
        /// </summary>
        private void RestoreAccountPageButtonPosition()
        {
            // Restore the subscription upgrade button position
            subInfoUpgrBox.SetFrameOrigin(subInfoUpgrBoxInitialPos);
            subInfoUpgrLabel.SetFrameOrigin(subInfoUpgrLabelInitialPos);
            subInfoUpgrTitle.SetFrameOrigin(subInfoUpgrTitleInitialPos);
            // Restore organization purchase button position
            orgInfoPurchBox.SetFrameOrigin(orgInfoPurchBoxInitialPos);
            orgInfoPurchLabel.SetFrameOrigin(orgInfoPurchLabelInitialPos);
            orgInfoPurchTitle.SetFrameOrigin(orgInfoPurchTitleInitialPos);
        }

        /// <summary>
        /// Lays out the account and purchase subpages and decides which action buttons show. It
        /// ends by refreshing the labels when logged in. The steps run in a fixed order: positions
        /// are restored first, Hidden flags are set, and later blocks read those flags or override
        /// them.
        /// </summary>
        public void SetupAccountPageUI()
        {
            // Sets Y so that Y plus the page height equals the container height. For example, a
            // 600-high container and a 450-high page give Y = 150, with X, width and height kept.
            accountInformationPage.Frame = new CoreGraphics.CGRect(accountInformationPage.Frame.X, accountPageContainer.Frame.Height - accountInformationPage.Frame.Height, accountInformationPage.Frame.Width, accountInformationPage.Frame.Height);
            purchasePage.Frame = new CoreGraphics.CGRect(purchasePage.Frame.X, accountPageContainer.Frame.Height - purchasePage.Frame.Height, purchasePage.Frame.Width, purchasePage.Frame.Height);
            // Must run before any SetFrameOrigin below, so every conditional move starts from the
            // initial layout.
            RestoreAccountPageButtonPosition();

            //Individual Business User cancel
            bool cancelVisibility = UPSHelper.Instance.IsAdmin() 
                && UPSHelper.Instance.IsInTrial() 
                && UPSHelper.Instance.IsSubscriptionValid()
                && !UPSHelper.Instance.WasBussinessSubscriptionStartedWhileStandardPurchased()
                && !(UPSHelper.Instance.SubscriptionResponse.CreditCardRequired && !UPSHelper.Instance.IsAutoRenewEnabled());
            // Cancel shows only when every term holds: admin, in trial, subscription valid, the
            // business subscription was not started while standard was purchased, and not the case
            // of a required credit card with auto-renew off. For example, an admin in a valid
            // trial with a card required and auto-renew on sees it; the same user with auto-renew
            // off does not.
            accountInfoCancelBox.Hidden = cancelVisibility == false;
            accountInfoCancelTitle.Hidden = cancelVisibility == false;
            accountInfoCancelLabel.Hidden = cancelVisibility == false;
            //Individual Business User cancel trial
            accountInfoCancelTrialBox.Hidden = UPSHelper.Instance.IsAdmin() == false || UPSHelper.Instance.WasBussinessSubscriptionStartedWhileStandardPurchased() == false;
            // The cancel-trial buttons show only for an admin whose business subscription was
            // started while a standard one was purchased.
            accountInfoCancelTrialLabel.Hidden = UPSHelper.Instance.IsAdmin() == false || UPSHelper.Instance.WasBussinessSubscriptionStartedWhileStandardPurchased() == false;
            accountInfoCancelTrialTitle.Hidden = UPSHelper.Instance.IsAdmin() == false || UPSHelper.Instance.WasBussinessSubscriptionStartedWhileStandardPurchased() == false;

            // Store subscriptions get a disabled, greyed purchase box with half-opacity image.
            // WantsLayer is set so that Layer exists before its opacity is changed.
            if (UPSHelper.Instance.IsSubscriptionFromStore())
            {
                accountInfoPurchBox.Enabled = false;
                accountInfoPurchBox.BorderColor = NSColor.LightGray;
                accountInfoPurchImage.WantsLayer = true;
                accountInfoPurchImage.Layer.Opacity = .5f;
                accountInfoPurchTitle.TextColor = NSColor.LightGray;
                accountInfoPurchLabel.TextColor = NSColor.LightGray;
                accountInfoPurchImageTitle.TextColor = NSColor.LightGray;

                // Hide cancel buttons
                accountInfoCancelBox.Hidden = true;
                accountInfoCancelTitle.Hidden = true;
                accountInfoCancelLabel.Hidden  = true;
                accountInfoCancelTrialBox.Hidden = true;
                accountInfoCancelTrialLabel.Hidden = true;
                accountInfoCancelTrialTitle.Hidden = true;
            }

            subInfoRenewBox.Hidden = !UPSHelper.Instance.ShouldShowRenewButtons();
            subInfoRenewLabel.Hidden = !UPSHelper.Instance.ShouldShowRenewButtons();
            subInfoRenewTitle.Hidden = !UPSHelper.Instance.ShouldShowRenewButtons();

            // Buy-more is hidden during a trial or for store subscriptions. The block below then
            // reuses its slot.
            subInfoBuyMoreBox.Hidden = UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsSubscriptionFromStore();
            subInfoBuyMoreTitle.Hidden = UPSHelper.Instance.IsInTrial()|| UPSHelper.Instance.IsSubscriptionFromStore();
            subInfoBuyMoreLabel.Hidden = UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsSubscriptionFromStore();


            // Move upgrade to business plan on top of purchase more licenses when user is in trial or subscription purchased from store
            if (UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsSubscriptionFromStore())
            {
                // The upgrade buttons take the origin of the hidden buy-more buttons, so no gap is
                // left in the column.
                subInfoUpgrBox.SetFrameOrigin(subInfoBuyMoreBox.Frame.Location);
                subInfoUpgrLabel.SetFrameOrigin(subInfoBuyMoreLabel.Frame.Location);
                subInfoUpgrTitle.SetFrameOrigin(subInfoBuyMoreTitle.Frame.Location);
            }

            // Don't show the subscripton upgrade button if users on business plan unless they are active trial business.
            // E.g 1 Standard subscription + valid trial business + trial expired = Don't show this button
            // E.g 2 Standard subscription + valid trial business + trial active = show this button
            subInfoUpgrBox.Hidden = UPSHelper.Instance.IsActiveBusinessPlan() && !UPSHelper.Instance.IsInTrial();
            subInfoUpgrLabel.Hidden = UPSHelper.Instance.IsActiveBusinessPlan() && !UPSHelper.Instance.IsInTrial();
            subInfoUpgrTitle.Hidden = UPSHelper.Instance.IsActiveBusinessPlan() && !UPSHelper.Instance.IsInTrial();

            if (!UPSHelper.Instance.ShouldShowRenewButtons() && !subInfoRenewBox.Hidden)
            {
                // The upgrade buttons take the renew buttons' origin when that branch is entered.
                subInfoUpgrBox.SetFrameOrigin(subInfoRenewBox.Frame.Location);
                subInfoUpgrLabel.SetFrameOrigin(subInfoRenewLabel.Frame.Location);
                subInfoUpgrTitle.SetFrameOrigin(subInfoRenewTitle.Frame.Location);
            }

            //Upgrade to business plan button
            orgInfoUpgBox.Hidden = UPSHelper.Instance.IsSubscriptionFromStore() || (UPSHelper.Instance.IsAdmin() == false
                || UPSHelper.Instance.IsTeamTypeBusiness()
                || !UPSHelper.Instance.IsSubscriptionValid()
                || UPSHelper.Instance.UserAlreadyHadBusinessTrial());

            orgInfoUpgLabel.Hidden = UPSHelper.Instance.IsSubscriptionFromStore() || (UPSHelper.Instance.IsAdmin() == false
                || UPSHelper.Instance.IsTeamTypeBusiness()
                || !UPSHelper.Instance.IsSubscriptionValid()
                || UPSHelper.Instance.UserAlreadyHadBusinessTrial());

            orgInfoUpgTitle.Hidden = UPSHelper.Instance.IsSubscriptionFromStore() || (UPSHelper.Instance.IsAdmin() == false
                || UPSHelper.Instance.IsTeamTypeBusiness()
                || !UPSHelper.Instance.IsSubscriptionValid()
                || UPSHelper.Instance.UserAlreadyHadBusinessTrial());

            //Purchase more licenses button
            orgInfoPurchBox.Hidden = UPSHelper.Instance.IsSubscriptionFromStore();
            orgInfoPurchLabel.Hidden = UPSHelper.Instance.IsSubscriptionFromStore();
            orgInfoPurchTitle.Hidden = UPSHelper.Instance.IsSubscriptionFromStore();

            // If we are not showing the Upgrade Business plan button move the Purchase licence button to that position
            if (orgInfoUpgBox.Hidden)
            {
                orgInfoPurchBox.SetFrameOrigin(orgInfoUpgBox.Frame.Location);
                orgInfoPurchLabel.SetFrameOrigin(orgInfoUpgLabel.Frame.Location);
                orgInfoPurchTitle.SetFrameOrigin(orgInfoUpgTitle.Frame.Location);
            }

            // Labels are filled only for a logged-in user, and RefreshAccountInformation itself
            // does nothing without a SubscriptionResponse.
            if (UPSHelper.Instance.IsLoggedIn())
                RefreshAccountInformation();
        }

        /// <summary>
        /// Manage de UI behavior for account page when user goes to File -> Account
        /// </summary>
        /// <param name="refreshSelection"> true If we want to go back to the account information page in Account-> File Page. False to keep the selection</param>
        public void UpdateAccountPageMainMenu(bool refreshSelection = true)
        {
            // Both viewer checks return before any change, so the account list and buttons keep
            // whatever state they had.
            if (AppDelegate.IsProjectViewer && !AppDelegate.InStore) // If the viewer edition doesn't have subscription should not show the account list
                return;

            if (AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid())  // If the viewer edition  has subscription should not show the account list
                return;

            // When logged in, it sets the delete-account and upgrade buttons, swaps in the
            // logged-in data source and reloads before laying out the page.
            if (UPSHelper.Instance.IsLoggedIn())
            {
                ManageDeleteAccountButtonVisibility();
                upgradeToBusinessButton.Hidden = !CanShowUpgradeToBusinessAd();
                // Captured before the data source swap and reload, so a refreshSelection of false
                // can reselect the same row index afterwards.
                nint selectedRowIndex = accountList.SelectedRow;
                accountList.DataSource = accountPageLoggedInDataSource;
                accountList.ReloadData();
                SetupAccountPageUI();
                /*
                * We need to load the outline view before setupAccountPageUI because we are using the data
                * CAUTION if we use restore selection the absolute row doesn't correspond of the expected
                */
                if (refreshSelection)
                    accountList.SelectRow(0, false);
                else
                    accountList.SelectRow(selectedRowIndex, false);

                // Equivalent to passing refreshSelection as the first argument, with false as the
                // second in both cases.
                if (refreshSelection)
                    ProcessAccountListEvent(true, false);
                else
                    ProcessAccountListEvent(false, false);
            }
            else
            {
                // When logged out, it hides the upgrade button, swaps in the logged-out data
                // source and empties the subpage container.
                upgradeToBusinessButton.Hidden = true;
                accountList.DataSource = accountPageLoggedOutDataSource;
                accountList.ReloadData();
                ClearAccountSubpageContainer();
            }
            // True when at least one cancel box is visible. The delete button then sits 35 below
            // the cancel box's Y, otherwise 35 below the change box's Y. In the logged-out branch
            // these flags are whatever the last SetupAccountPageUI left.
            bool cancelBoxesShowing = (accountInfoCancelTrialBox.Hidden && accountInfoCancelBox.Hidden) == false;
            requestDeleteAccountButton.Frame = new CoreGraphics.CGRect(requestDeleteAccountButton.Frame.X, (cancelBoxesShowing ? accountInfoCancelBox.Frame.Y : accountInfoChangeBox.Frame.Y) - 35, requestDeleteAccountButton.Frame.Width, requestDeleteAccountButton.Frame.Height);
        }

        /// <summary>
        /// Determine if the request delete account button should be visible
        /// </summary>
        public void ManageDeleteAccountButtonVisibility()
        {
            // Outside the store build the button is always hidden.
            if (!AppDelegate.InStore)
            {
                requestDeleteAccountButton.Hidden = true;
                return;
            }

            // Stays false when there is no email, so a user without an email never sees the
            // button.
            bool show = false; 

            if (!string.IsNullOrEmpty(UPSHelper.Instance.Email))
            {
                // Per-user key: an email "name" gives "name_SuccessDeleteAccountRequest", so each
                // account keeps its own record of a successful request.
                string userKey = UPSHelper.Instance.Email + "_SuccessDeleteAccountRequest";
                try
                {
                    // If no string is stored under the key, the button shows. Otherwise it shows
                    // unless the stored boolean is true.
                    if (Foundation.NSUserDefaults.StandardUserDefaults.StringForKey(userKey) == null)
                        show = true;
                    else
                        show = Foundation.NSUserDefaults.StandardUserDefaults.BoolForKey(userKey) == false;
                }
                catch (Exception)
                {
                    // A failure reading the defaults falls back to showing the button.
                    show = true;
                }
            }

            requestDeleteAccountButton.Hidden = show == false;

        }

        /// <summary>
        /// Refresh account account information of user and subscription .
        /// </summary>
        public void RefreshAccountInformation()
        {
            // Nothing is updated when there is no subscription response, so the labels keep their
            // previous text.
            if (UPSHelper.Instance.SubscriptionResponse != null)
            {
                // Account Information
                accountInfoEmail.StringValue = UPSHelper.Instance.Email ?? string.Empty;
                // Null email or name becomes an empty string. Role and dates are assigned as
                // returned.
                accountInfoName.StringValue = UPSHelper.Instance.GetName() ?? string.Empty;
                accountInfoRole.StringValue = UPSHelper.Instance.GetRole();
                accountInfoAdmin.StringValue = UPSHelper.Instance.IsAdmin() ? "True" : "False";
                // Subscription Information
                accountInfoSubType.StringValue = UPSHelper.Instance.GetTeamType() + (UPSHelper.Instance.IsInTrial() ? " Trial " : string.Empty);
                accountInfoSubStart.StringValue = UPSHelper.Instance.GetStartDate();
                accountInfoSubEnd.StringValue = UPSHelper.Instance.GetEndDate();
                accountInfoSubTypeLeft.StringValue = UPSHelper.Instance.GetRemainingDays();
                accountInfoQtyPurch.StringValue = UPSHelper.Instance.GetQtyPurchased().ToString();
                accountInfoQtyAssign.StringValue = UPSHelper.Instance.GetQtyAssigned().ToString();

                int qtyAvailable = UPSHelper.Instance.GetQtyAvailable();
                // A zero count shows as empty while in a trial with auto-renew off, and as "0"
                // otherwise. Any non-zero count shows as its number. For example, 0 in a
                // non-renewing trial gives "", 0 outside a trial gives "0", and 3 gives "3".
                string displayQtyAvailable = qtyAvailable == 0
                                                    ? UPSHelper.Instance.IsInTrial() 
                                                        && !UPSHelper.Instance.SubscriptionResponse.IsAutoRenewEnabled
                                                        ? string.Empty : qtyAvailable.ToString()
                                                    : qtyAvailable.ToString();
                accountInfoQtyAvail.StringValue = displayQtyAvailable;
                // Organization Information
                orgInfoBusinessName.StringValue = UPSHelper.Instance.TeamName ?? string.Empty;
                orgInfoSubType.StringValue = UPSHelper.Instance.GetTeamType() + (UPSHelper.Instance.IsInTrial() ? " Trial " : string.Empty);
                orgInfoSubStart.StringValue = UPSHelper.Instance.GetStartDate();
                orgInfoSubEnd.StringValue = UPSHelper.Instance.GetEndDate();
                orgInfoSubLeft.StringValue = UPSHelper.Instance.GetRemainingDays();
                orgInfoQtyPurch.StringValue = UPSHelper.Instance.GetQtyPurchased().ToString();
                orgInfoQtyAssign.StringValue = UPSHelper.Instance.GetQtyAssigned().ToString();
                orgInfoQtyAvail.StringValue = displayQtyAvailable;
                subInfoSubType.StringValue = UPSHelper.Instance.GetTeamType() + (UPSHelper.Instance.IsInTrial() ? " Trial " : string.Empty);
                subInfoSubStart.StringValue = UPSHelper.Instance.GetStartDate();
                subInfoSubEnd.StringValue = UPSHelper.Instance.GetEndDate();
                subInfoSubLeft.StringValue = UPSHelper.Instance.GetRemainingDays();
                subInfoQtyPurch.StringValue = UPSHelper.Instance.GetQtyPurchased().ToString();
                subInfoQtyAssig.StringValue = UPSHelper.Instance.GetQtyAssigned().ToString();
                subInfoQtyAvail.StringValue = displayQtyAvailable;

                // One chained assignment colours all three remaining-days labels. They turn red
                // when the remaining-days text contains "expired" (a case-sensitive match) and
                // green otherwise.
                orgInfoSubLeft.TextColor =  accountInfoSubTypeLeft.TextColor = 
                    subInfoSubLeft.TextColor = UPSHelper.Instance.GetRemainingDays().Contains("expired") ? NSColor.Red : NSColor.SystemGreen;

                // The enforcement dialog is requested on every refresh while the flag is set.
                if (AppDelegate.SubscriptionEnforcement)
                {
                    UPSHelper.Instance.ShowEnforcementDialog();
                }

                // The cancel button name is updated last, after all labels are filled.
                UpdateCancelSubscriptionButtonName();
            }
        }

        private void InitClearHistoryButton()
        {
            clearHistoryButton.Alignment = NSTextAlignment.Left;
            // The title starts with a tab character, as in InitUnsavedProject, and is left aligned
            // next to the image.
            clearHistoryButton.Title = "\t" + GetText("kRecents_ClearHistory");
            // The bundle image is rebuilt from its CGImage at 40 by 40.
            clearHistoryButton.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Ribbon/ClearHistoryTransparent.png")).CGImage, new CoreGraphics.CGSize(40, 40));

            // Event to activate the  ClearHistory  folder button
            clearHistoryButton.Activated += (sender, e) =>
            {
                // The confirmation has Yes added first and Cancel second, so only a First return
                // clears the history.
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    InformativeText = GetText("kRecents_ClearHistory_Message"),
                    MessageText = GetText("kRecents_ClearHistory")
                };
                alert.AddButton(GetText("kBool_yes"));
                alert.AddButton(GetText("kCancel"));
                var result = alert.RunModal();

                if (result == (int)NSAlertButtonReturn.First)
                {
                    // Deletes the recent folders through the app delegate, then rebuilds the
                    // recent list and re-lays the buttons from the new count.
                    var deletefo = (NSApplication.SharedApplication.Delegate as AppDelegate);
                    deletefo.DeleteRecentFolders();

                    // Update ui 
                    InitRecentProject();
                    UpdateUIAfterClearingHistory();

                }


            };

            // Starts hidden when there are no recent files.
            clearHistoryButton.Hidden = AppDelegate.getRecentFiles().Count == 0;

        }

        public void UpdateUIAfterClearingHistory()
        {
            // With no recent files, the clear button hides and the open-unsaved button takes over
            // its exact frame.
            if (AppDelegate.getRecentFiles().Count == 0)
            {
                clearHistoryButton.Hidden = true;
                openUnsavedProjectButton.Frame = clearHistoryButton.Frame;

                return;
            }

            clearHistoryButton.Hidden = false;
            // With recent files, both buttons go back to their stored initial locations and keep
            // their current sizes.
            openUnsavedProjectButton.Frame = new CoreGraphics.CGRect(initialOpenUnsavedButtonLocation.X, initialOpenUnsavedButtonLocation.Y, openUnsavedProjectButton.Frame.Width, openUnsavedProjectButton.Frame.Height);
            clearHistoryButton.Frame = new CoreGraphics.CGRect(initialClearHistoryButtonLocation.X, initialClearHistoryButtonLocation.Y, clearHistoryButton.Frame.Width, clearHistoryButton.Frame.Height);
        }

        private void InitUnsavedProject()
        {
            openUnsavedProjectButton.Alignment = NSTextAlignment.Left;

            openUnsavedProjectButton.Title = "\t" + GetText("kAutosave_Open");
            openUnsavedProjectButton.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Ribbon/SampleProject.png")).CGImage, new CoreGraphics.CGSize(40, 40));

            // The unsaved-project button shows only in HPPMode.
            if (!AppDelegate.HPPMode)
                openUnsavedProjectButton.Hidden = true;

            // Event to activate the unsaved  folder button
            openUnsavedProjectButton.Activated += (sender, e) =>
            {
                // The backstage is closed before the unsaved project is opened through the app
                // delegate.
                this.MyDocument.CloseBackStage();
                var nsApp = (NSApplication.SharedApplication.Delegate as AppDelegate);
                nsApp.OpenUnsavedProject();
            };
        }

        public void SetOpenUnsavedButton()
        {
            // Visible only when HPPMode is on and the license mode is EDIT. Any other license mode
            // hides it even in HPPMode.
            openUnsavedProjectButton.Hidden = !AppDelegate.HPPMode;

            if (AppDelegate.LicenseMode != LicenseModeEnum.EDIT)
                openUnsavedProjectButton.Hidden = true;
        }

        /// <summary>
        /// Convert the NSButton type and asing Title, Image and event
        /// </summary>
        private void InitHome()
        {
            homeProjFromTemplates.Title = GetText("kFileHome_NewFromTemplate");
            homeBlankProjButton.Title = GetText("kFileHome_NewBlank");
            homeBlankProjGlobalSetButton.Title = GetText("kNew_Blank_Project_Global_Settings");

            // CONVERT ALL  THE BUTTONS IN HOME PAGE
            // Projects
            homeProjectsImage.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Report/UserActivity.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            homeProjectsTitle.StringValue = GetText("kFileHome_Projects");
            homeProjectsImgTitle.StringValue = GetText("kFileHome_Projects");
            homeProjectsLabel.StringValue = GetText("kFileHome_ProjectsLine1");

            // Team
            homeTeamImage.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Ribbon/Assign.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            homeTeamImgTitle.StringValue = GetText("kFileHome_Team");
            homeTeamTitle.StringValue = GetText("kFileHome_Team");
            homeTeamLabel.StringValue = GetText("kFileHome_TeamLine1");

            // Dashboard
            homeDashImage.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Report/Dashboard.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            homeDashTitle.StringValue = GetText("kFileHome_Dashboards");
            homeDashImageTitle.StringValue = GetText("kFileHome_Dashboards");
            homeDashLabel.StringValue = GetText("kFileHome_DashboardsLine1");


            // Portfolios
            homePortfoliosImage.Image =  new NSImage((MacUtils.loadImageFromBundle("Images/Menus/File/Home/portfoliosIcon.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            homePortfoliosTitle.StringValue = GetText("kFileAccount_Portfolios");
            homePortfoliosTitleBox.StringValue = GetText("kFileAccount_Portfolios");
            homePortfoliosLabel.StringValue = GetText("kFileAccount_Portfolios_Line1");


            // Account
            homeAccImage.Image = MacUtils.loadImageFromBundle("Images/Menus/File/Home/newHomeAccountIcon.png");
            homeAccTitle.StringValue = GetText("kFileHome_Account");
            homeAccImageTitle.StringValue = GetText("kFileHome_Account");
            homeAccLabel.StringValue = GetText("kFileHome_AccountLine1");

            // Enterprise Reports
            entReportsImage.Image = new NSImage((MacUtils.loadImageFromBundle("Images/VisualReports/EnterpriseReport.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            entReportsTitle.StringValue = GetText("kFile_EnterpriseReports");
            entReportsImageTitle.StringValue = GetText("kFile_EnterpriseReports");
            entReportsLabel.StringValue = GetText("kFile_EnterpriseReports_Line1");

            // My Tasks
            homeMyTasksImage.Image = new NSImage((MacUtils.loadImageFromBundle("Images/Menus/File/Home/mytasksicon.png")).CGImage, new CoreGraphics.CGSize(40, 40));
            homeMyTasksTitle.StringValue = GetText("kFileHome_MyTasks");
            homeMyTasksTitleBox.StringValue = GetText("kFileHome_MyTasks");
            homeMyTasksLabel.StringValue = GetText("kFileHome_MyTasks1");

          
            // A viewer edition outside the store loses the global-settings blank-project button,
            // and the remaining buttons are rearranged.
            if (AppDelegate.IsProjectViewer && !AppDelegate.InStore) // Hide in Project Viewer without a valid advanced viewer subscription (Doesn't work in the demo mode)
            {
                HideNewProjectGloablSettingsAndRearrangeButtons();
            }

            if(AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid()) // Hide in Project Viewer With valid viewer subscription if advance viewer post MVP
            {
                // Hides the account box, title and label for a store viewer with a valid advanced
                // viewer subscription.
                homeAccountBox.Hidden = true;
                homeAccTitle.Hidden = true;
                homeAccLabel.Hidden = true;
            }

            // For the same viewer-outside-store case, a still-visible account box moves into the
            // Enterprise Reports position and the Enterprise Reports controls are hidden.
            if (AppDelegate.IsProjectViewer && !AppDelegate.InStore)
            {
                if(homeAccountBox.Hidden == false)
                {
                    // Enterprise Reports replaces Account Button
                    homeAccountBox.Frame = new CoreGraphics.CGRect(entReportsBox.Frame.Location, homeAccountBox.Frame.Size);
                    homeAccTitle.Frame = new CoreGraphics.CGRect(entReportsTitle.Frame.Location, homeAccTitle.Frame.Size);
                    homeAccLabel.Frame = new CoreGraphics.CGRect(entReportsLabel.Frame.Location, homeAccLabel.Frame.Size);
                }

                entReportsBox.Hidden = true;
                entReportsTitle.Hidden = true;
                entReportsLabel.Hidden = true;
            }

            // Enterprise builds also remove the global-settings option and rearrange the buttons.
            if (AppDelegate.Enterprise)
                HideNewProjectGlobalSettingsFromNewAndRearrangeButtons();


            //Events to activate the file -> New Page or New Blank project with default values
            // Home Page
            this.homeProjFromTemplates.Activated += (sender, e) =>
            {
                // Records the click under New_Blank, then switches the backstage to the New page.
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.New_Blank);
                SelectBackstagePage(BackStagePage.New);
            };

            this.homeBlankProjButton.Activated += (sender, e) =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Blank_Project);
                this.BlankProjectActivated();
            };


            this.homeBlankProjGlobalSetButton.Activated += (sender, e) =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Blank_Project_Global_Settings);
                this.BlankProjectGlobalSettingsActivated();
            };


            // Events to click other home page elements
            homeAccountBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Account);
                this.SelectBackstagePage(BackStagePage.Account);
            };

            homeDashboardBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Dashboards);
                this.MyDocument?.ShowDashboardDialog();
            };

            homeTeamBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.ManageTeam);
                this.MyDocument?.ShowManageTeamDialog();
            };

            homeProjectsBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Projects);
                var nsApp = (NSApplication.SharedApplication.Delegate as AppDelegate);
                // Opens the cloud browser through the app delegate, passing the string as given.
                nsApp.OpenFromCloud("drive365");

            };


            entReportsBox.Activated += () =>
            {
                // Enterprise Reports, Portfolios and My Tasks share the same gate order: internet
                // check with an alert, then login or not-started trial sends the user to the
                // get-started or sign-up dialog, then ShowBusinessPlanUpgrade returning true stops
                // the click. Only after all three checks pass is the dialog shown.
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.EnterpriseReports);

                // Returns after the alert, so no later check or dialog runs while offline.
                if (!MacUtils.isInternetAvailable(true))
                {
                    NSAlert al = new NSAlert
                    {
                        MessageText = "You need internet connection for this option"
                    };
                    al.RunModal();
                    return;
                } 


                if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted()) // Users without subscription or trial active can't use enterprise reports
                {
                    AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_EnterpriseReports);
                    return;
                }

                // A true result means the upgrade prompt was handled, so the reports dialog is not
                // opened.
                if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_EnterpriseReports))
                    return;

                EnterpriseReports entReports = new EnterpriseReports();
                entReports.showDialog();
            };



            homePortfoliosBox.Activated += () =>
             {
                 Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.Portfolios);
                 // Same internet gate as Enterprise Reports, with its own tracking and upgrade
                 // event names below.
                 if (!MacUtils.isInternetAvailable(true))
                 {
                     NSAlert al = new NSAlert
                     {
                         MessageText = "You need internet connection for this option"
                     };
                     al.RunModal();
                     return;
                 }

                 if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted()) // Users without subscription or trial active can't use portfolios
                 {
                     AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_Portfolios_Home);
                     return;
                 }

                 // Returns when the upgrade prompt was shown, so the portfolios dialog is not
                 // opened.
                 if(AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_Portfolios_Home))
                    return;

                 PortfoliosDialog entReports = new PortfoliosDialog();
                 entReports.showDialog();
             };

            homeMyTasksBox.Activated += () =>
            {
                Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.MyTasks);
                // Same three-step gate, with the My Tasks event names passed to the dialogs.
                if (!MacUtils.isInternetAvailable(true))
                {
                    NSAlert al = new NSAlert
                    {
                        MessageText = "You need internet connection for this option"
                    };
                    al.RunModal();
                    return;
                }

                if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted()) // Users without subscription or trial active can't use MyTasks
                {
                    AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_MyTasks);
                    return;
                }

                if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_MyTasks))
                    return;

                MyTasksDialog mTask = new MyTasksDialog();
                mTask.showDialog();
            };

            if (!AppDelegate.Enterprise)
            {
                // The button is widened to its intrinsic width plus 50. The templates button is
                // placed 20 past its right edge. For example, X 100 and intrinsic width 180 give a
                // width of 230 and a templates X of 100 + 230 + 20 = 350, with its Y kept.
                homeBlankProjGlobalSetButton.Frame = new CoreGraphics.CGRect (homeBlankProjGlobalSetButton.Frame.Location, new CoreGraphics.CGSize(homeBlankProjGlobalSetButton.IntrinsicContentSize.Width + 50, homeBlankProjGlobalSetButton.Frame.Height));
                homeProjFromTemplates.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(homeBlankProjGlobalSetButton.Frame.X + homeBlankProjGlobalSetButton.Frame.Width + 20, homeProjFromTemplates.Frame.Y), homeProjFromTemplates.Frame.Size);
            }
        }
    }
}
