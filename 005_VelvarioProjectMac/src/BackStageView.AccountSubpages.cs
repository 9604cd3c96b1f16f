/*
 * Builds and drives the Account section of the backstage view. InitAccount fills localized labels,
 * builds a signed-out and a signed-in menu data source, and wires a click handler to each action
 * box on the account, organization and subscription subpages. A click on a list row goes through
 * AccountList_Activated to ProcessAccountListEvent, which swaps the visible subpage in
 * accountPageContainer and then calls UpdateAccountSubpageInfo. That method either refreshes at
 * once, or disables the subpage, shows a loading animation, refreshes the subscription on a
 * background task and re-enables the subpage on the main thread. Many handlers call
 * RestoreSubscription or RefreshAccountInformation after a dialog returns, so the shown data can
 * reflect the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.Graph.Mpp;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.UpgradeToBusinessTrial;
using Velvario.ProjectMac.VelvarioTracking;
using System.Drawing;
using Nevron.Nov.UI;
using CoreText;
using System.Threading.Tasks;
using StoreKit;
using Microsoft.AppCenter.Analytics;

namespace Velvario.ProjectMac
{
	public partial class BackStageView : NSView
	{
		private void InitAccount ()
		{
			// When AppDelegate.UPS is false, the method returns before anything else runs, so no
			// data source, label or click handler in the account section is ever set up.
			if (!AppDelegate.UPS)
				return;

			accountClipView.AddSubview (registerController.View);
			// Only Y changes. It becomes the clip height minus the view height, so in an unflipped
			// coordinate system the view's top edge meets the clip view's top edge. For example, a
			// clip height of 600 and a view height of 150 give Y = 450.
			registerController.View.Frame = new CGRect (registerController.View.Frame.X, accountClipView.Frame.Height - registerController.View.Frame.Height, registerController.View.Frame.Width, registerController.View.Frame.Height);
			registerController.RefreshUIUPS ();

			// Viewer builds outside the store stop here with only the register view. In-store
			// viewer builds also stop at the next check when the advanced viewer subscription is
			// valid.
			if (AppDelegate.IsProjectViewer && !AppDelegate.InStore)
				return;

			if (AppDelegate.IsProjectViewer && AppDelegate.InStore)
			{
				if (UPSHelper.Instance.IsAdvViewerSubscriptionValid())
					return;
			}

			// Account information is loaded before the menus are built, and only for a logged-in
			// user.
			if (UPSHelper.Instance.IsLoggedIn ()) {
				RefreshAccountInformation ();
			}

			// The signed-out menu has two entries and the signed-in menu has five. The purchase
			// boxes below find the Purchase row by comparing its localized title, so that title
			// must stay unique in the signed-in list.
			accountPageLoggedOutDataSource = new TitleAndImageDataSource ();
			accountPageLoggedOutDataSource.Items.Add (new AccountPageItem (GetText("kUPS_SignIn"), "Images/Menus/Account/accountInfoIcon.png", AccountPageSelection.Sign_In));
			accountPageLoggedOutDataSource.Items.Add (new AccountPageItem (GetText("kFRMAbout") + (AppDelegate.IsProjectPlan ? " Project Plan 365" : " Project Viewer 365"), "Images/Ribbon/drive365.png", AccountPageSelection.About));

			accountPageLoggedInDataSource = new TitleAndImageDataSource ();
			accountPageLoggedInDataSource.Items.Add (new AccountPageItem (GetText("kFileAccount_AccountInfo"), "Images/Menus/Account/accountInfoIcon.png", AccountPageSelection.Account_Information));
			accountPageLoggedInDataSource.Items.Add (new AccountPageItem (GetText("kFileAccount_OrganizInfo"), "Images/Menus/Account/organizationInfoIcon.png", AccountPageSelection.Organization_Information));
			accountPageLoggedInDataSource.Items.Add (new AccountPageItem (GetText("kUPS_Purchase"), "Images/Menus/Account/buyNowIcon.png", AccountPageSelection.Purchase));
			accountPageLoggedInDataSource.Items.Add (new AccountPageItem (GetText("kFRMAbout") + (AppDelegate.IsProjectPlan ? " Project Plan 365" : " Project Viewer 365"), "Images/Ribbon/drive365.png", AccountPageSelection.About));
			accountPageLoggedInDataSource.Items.Add (new AccountPageItem (GetText("kUPS_SignOut"), "Images/Menus/Account/signOutIcon.png", AccountPageSelection.Sign_Out));

			// Called only after both data sources exist, since it can pick either one.
			UpdateAccountPageMainMenu (true);

			// Every row activation goes to ProcessAccountListEvent with a server refresh and with
			// About allowed.
			accountList.Delegate = new TitleAndImageDelegate (false);
			accountList.BackgroundColor = NSColor.Clear;
			accountList.Activated += AccountList_Activated;

			// Each caption label is its localized text followed by a colon.
			accountInfoTitle.StringValue = GetText("kFileAccount_AccountInfo");
			accountInfoEmailLabel.StringValue = GetText("kFile_Share_Email") + ":";
			accountInfoNameLabel.StringValue = GetText("kFRMOpenCentral_Name") + ":";
			accountInfoRoleLabel.StringValue = GetText("TgfDlg_ManageTeamMembers_Role") + ":";
			accountInfoSubTypeLabel.StringValue = GetText("kFileAccount_SubscrType") + ":";
			accountInfoSubStartLabel.StringValue = GetText("kFileAccount_SubscrStart") + ":";
			accountInfoSubEndLabel.StringValue = GetText("kFileAccount_SubscrEnd") + ":";
			accountInfoQtyPurchLabel.StringValue = GetText("kFileAccount_QtyPurc") + ":";
			accountInfoQtyAssignLabel.StringValue = GetText("kFileAccount_QtyAssigned") + ":";
			accountInfoQtyAvailLabel.StringValue = GetText("kFileAccount_QtyAvailable") + ":";
			accountInfoAdminLabel.StringValue = GetText("kFileAccount_Admin") + ":";

			accountLoadingImage.Image = MacUtils.loadImageFromBundle("Images/loading_transparent.gif");

			accountInfoPurchImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/buyNowIcon.png");
			accountInfoPurchTitle.StringValue = GetText("kLicense_Purchase");
			accountInfoPurchImageTitle.StringValue = GetText("kLicense_Purchase");
			accountInfoPurchLabel.StringValue = GetText("kFileAccount_Purchase_Line1");
			// Users in trial or with an expired subscription are sent straight to the buy flow,
			// and their info is then reloaded. Anyone else gets the Purchase row selected and the
			// purchase subpage shown directly, without going through UpdateAccountSubpageInfo.
			accountInfoPurchBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_purchase);

				if (UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsExpired())
				{
					MacUtils.OpenBuy();
					RefreshAccountInformation ();
				}
				else
				{
					TitleAndImageItem purchaseItem = accountPageLoggedInDataSource.Items.Find ((i) => i.Title == GetText("kUPS_Purchase"));
					// Passing false replaces the current selection instead of adding to it.
					accountList.SelectRow (accountPageLoggedInDataSource.Items.IndexOf (purchaseItem), false);

					ClearAccountSubpageContainer ();
					accountPageContainer.AddSubview (purchasePage);
				}
			};

			accountInfoRestoreImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/restoreSubscriptionIcon.png");
			accountInfoRestoreTitle.StringValue = GetText("kUPS_RestoreSubscription");
			accountInfoRestoreImageTitle.StringValue = GetText("kUPS_RestoreSubscription");
			accountInfoRestoreLabel.StringValue = GetText("kFileAccount_RestoreSubscr_Line1");
			accountInfoRestoreBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_restoresubscription);

				RestoreSubscription();
			};

			accountInfoChangeImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/passwordIcon.png");
			accountInfoChangeTitle.StringValue = GetText("kFileAccount_ChangePassword");
			accountInfoChangeImageTitle.StringValue = GetText("kFileAccount_ChangePassword");
			accountInfoChangeLabel.StringValue = GetText("kFileAccount_ChangePassword_Line1");
			accountInfoChangeBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_changepassword);

				ChangePasswordDialog changePasswordDialog = new ChangePasswordDialog();
				changePasswordDialog.showDialog();
			};

			accountInfoCancelImage.Image = MacUtils.loadImageFromBundle("Images/Menus/Account/cancelSubscriptionIcon.png");
			// The title, image title and label are set from the same auto-renew and payment-method
			// test that the handler below uses, so the text matches the action.
			UpdateCancelSubscriptionButtonName();
			accountInfoCancelBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_cancelsubscription);

				// With auto-renew on and the Stripe payment flag set, the box opens plan
				// management. Otherwise the stop-auto-renew dialog opens, and the subscription is
				// reloaded only if that dialog reports a cancellation.
				if(UPSHelper.Instance.IsAutoRenewEnabled() && UPSHelper.Instance.SubscriptionResponse.IsStripePaymentMethod){
					HandleManagePlan();
				} else {
					StopAutoRenewDialog stopAutoRenewDialog = new StopAutoRenewDialog();
					stopAutoRenewDialog.showDialog();

					if (stopAutoRenewDialog.SubscriptionWasCanceled) {
    					RestoreSubscription();
					}
				}
			};

			accountInfoCancelTrialImage.Image = MacUtils.loadImageFromBundle("Images/Menus/Account/cancelSubscriptionIcon.png");
			accountInfoCancelTrialTitle.StringValue = GetText("kFileAccount_CancelBusinessTrial");
			accountInfoCancelTrialImageTitle.StringValue = GetText("kFileAccount_CancelBusinessTrial");
			accountInfoCancelTrialLabel.StringValue = GetText("kFileAccount_CancelBusinessTrial_Line1");
			accountInfoCancelTrialBox.Activated += () => {

				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_cancelbusinesstrial);

				// After the trial is cancelled, RestoreSubscription is called so the page shows
				// the new subscription state.
				UPSHelper.Instance.CancelBusinessTrial();

				RestoreSubscription();
			};

			NSMutableAttributedString attrDeleteAccount = new NSMutableAttributedString (GetText("kDeleteAccount"));
			// The range spans the whole string, from 0 to its length, so the thick underline and
			// the theme color cover every character.
			NSRange rangeDeleteAccount = new NSRange (0, attrDeleteAccount.Length);
			attrDeleteAccount.AddAttribute (CTStringAttributeKey.UnderlineStyle, NSNumber.FromInt32 ((int)CTUnderlineStyle.Thick), rangeDeleteAccount);
            attrDeleteAccount.AddAttribute (CTStringAttributeKey.ForegroundColor, AppDelegate.themeColor, rangeDeleteAccount);
			requestDeleteAccountButton.AttributedTitle = attrDeleteAccount;

			requestDeleteAccountButton.Activated += (s, e) => {
				// The connection is checked before the confirmation alert and again after the user
				// answers Yes, because the alert can stay open for any length of time.
				if (!ShowingAlertForNoInternetConnection ()) {
					NSAlert nsAlert = new NSAlert () {
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = GetText ("kDeleteAccountRequestAlertMsg"),
						MessageText = GetText ("kDeleteAccountRequest")
					};

					nsAlert.AddButton (GetText ("kBool_yes"));
					nsAlert.AddButton (GetText ("kBool_no"));

					var _res = nsAlert.RunModal ();
					// First is the first button added, the Yes button.
					if (_res == (int)NSAlertButtonReturn.First) {
						// Yes
						if (!ShowingAlertForNoInternetConnection ()) {
							RequestDeleteAccountDialog requestDeleteAccountDialog = new RequestDeleteAccountDialog ();
							requestDeleteAccountDialog.showDialog ();
							// Runs after the request dialog returns, so the button can be shown or
							// hidden to match the new state.
							ManageDeleteAccountButtonVisibility ();
						}
					}
				}
			};

			orgInfoTitle.StringValue = GetText("kFileAccount_OrganizInfo");
			orgInfoBussinesNameLabel.StringValue = GetText("kFileAccount_BussinesName") + ":";
			orgInfoSubTypeLabel.StringValue = GetText("kFileAccount_SubscrType") + ":";
			orgInfoSubStartLabel.StringValue = GetText("kFileAccount_SubscrStart") + ":";
			orgInfoSubEndLabel.StringValue = GetText("kFileAccount_SubscrEnd") + ":";
			orgInfoQtyPurchLabel.StringValue = GetText("kFileAccount_QtyPurc") + ":";
			orgInfoQtyAssignLabel.StringValue = GetText("kFileAccount_QtyAssigned") + ":";
			orgInfoQtyAvailLabel.StringValue = GetText("kFileAccount_QtyAvailable") + ":";

			orgInfoLoadingImage.Image = MacUtils.loadImageFromBundle("Images/loading_transparent.gif");

			orgInfoTeamImage.Image = MacUtils.loadImageFromBundle ("Images/Ribbon/Assign.png");
			orgInfoTeamTitle.StringValue = GetText("kTeam");
			orgInfoTeamImageTitle.StringValue = GetText("kTeam");
			orgInfoTeamLabel.StringValue = GetText("kFileAccount_Team_Line1");
			orgInfoTeamBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_organization_manageteam);

				// The null-conditional call does nothing when there is no current document. The
				// global settings and divisions boxes below work the same way.
				MyDocument?.ShowManageTeamDialog ();
			};

			orgInfoGlobalImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/globalSettingsIcon.png");
			orgInfoGlobalTitle.StringValue = GetText("kFileAccount_GlobalSettings");
			orgInfoGlobalImageTitle.StringValue = GetText("kFileAccount_GlobalSettings");
			orgInfoGlobalLabel.StringValue = GetText("kFileAccount_GlobalSettings_Line1");
			orgInfoGlobalBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_organization_globalsettings);

				MyDocument?.ShowGlobalSettingsDialog();
			};

			orgInfoDivisionsImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/divisionsIcon.png");
			orgInfoDivisionsTitle.StringValue = GetText("kFileAccount_Divisions");
			orgInfoDivisionsImageTitle.StringValue = GetText("kFileAccount_Divisions");
			orgInfoDivisionsLabel.StringValue = GetText("kFileAccount_Divisions_Line1");
			orgInfoDivisionsBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_organization_managedivisions);

				MyDocument?.ShowDivisionsDialog();
			};

			orgInfoPortfoliosImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/File/Home/portfoliosIcon.png");
			orgInfoPortfoliosTitle.StringValue = GetText("kFileAccount_Portfolios");
			orgInfoPortfoliosTitleBox.StringValue = GetText("kFileAccount_Portfolios");
			orgInfoPortfoliosLabel.StringValue = GetText("kFileAccount_Portfolios_Line1");
			orgInfoPortfoliosBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_organization_manageportfolios);

				// This path uses a fixed English message, while the other checks use
				// ShowingAlertForNoInternetConnection.
				if (!MacUtils.isInternetAvailable(true)){
					var alert = new NSAlert() { MessageText = "You need internet connection for this option" };
					alert.RunModal();
					return;
				}

				// Signed-out users, and users whose trial has not started, get the get-started or
				// sign-up dialog instead of portfolios.
				if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsTrialNotStarted())
				{
					AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_Portfolios_Organization);
				}
				else
				{
					// A true result means the business upgrade prompt was shown in place of the
					// dialog, so the handler stops.
					if(AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_Portfolios_Organization))
						return;
					
					PortfoliosDialog pd = new PortfoliosDialog();
					pd.showDialog();
				}
				
			};

			orgInfoUpgImage.Image = MacUtils.loadImageFromBundle("Images/Menus/Account/upgradeIcon.png");
			orgInfoUpgTitle.StringValue = GetText("kFileAccount_UpgradeToBusinessTrial");
			orgInfoUpgImageTitle.StringValue = GetText("kFileAccount_UpgradeToBusinessTrial");
			// The label text comes from a lookup that puts the trial duration into the localized
			// string.
			orgInfoUpgLabel.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kFileAccount_UpgradeToBusinessTrial_Line1_Dynamic_Duration");
			orgInfoUpgBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_upgradetobusiness);

				var controller = new UpgradeToBusinessTrialController();
				controller.ShowDialog();

				// The subscription is reloaded only when the controller reports that the upgrade
				// happened.
				if (controller.HasUpgraded)
				{
					RestoreSubscription();
				}
			};

			orgInfoPurchImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/buyNowIcon.png");
			orgInfoPurchTitle.StringValue = GetText("kLicense_Purchase");
			orgInfoPurchImageTitle.StringValue = GetText("kLicense_Purchase");
			orgInfoPurchLabel.StringValue = GetText( "kFileAccount_Purchase_Line1");
			orgInfoPurchBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_organization_purchase);

				// Same flow as the account purchase box, with a different tracking key.
				if (UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsExpired ()) {
					MacUtils.OpenBuy ();
					RefreshAccountInformation ();
				} else {
					TitleAndImageItem purchaseItem = accountPageLoggedInDataSource.Items.Find ((i) => i.Title == GetText("kUPS_Purchase"));
					accountList.SelectRow (accountPageLoggedInDataSource.Items.IndexOf (purchaseItem), false);

					ClearAccountSubpageContainer ();
					accountPageContainer.AddSubview (purchasePage);
				}
			};

			subInfoTitle.StringValue = GetText("kFileAccount_SubscriptionInfo");
			subInfoSubTypeLabel.StringValue = GetText("kFileAccount_SubscrType") + ":";
			subInfoSubStartLabel.StringValue = GetText("kFileAccount_SubscrStart") + ":";
			subInfoSubEndLabel.StringValue = GetText("kFileAccount_SubscrEnd") + ":";
			subInfoQtyPurchLabel.StringValue = GetText("kFileAccount_QtyPurc") + ":";
			subInfoQtyAssigLabel.StringValue = GetText("kFileAccount_QtyAssigned") + ":";
			subInfoQtyAvailLabel.StringValue = GetText("kFileAccount_QtyAvailable") + ":";

			subInfoLoadingImage.Image = MacUtils.loadImageFromBundle("Images/loading_transparent.gif");

			subInfoBuyMoreImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/buyMoreIcon.png");
			subInfoBuyMoreTitle.StringValue = GetText("kFileAccount_BuyMoreSubscr");
			subInfoBuyMoreImageTitle.StringValue = GetText("kFileAccount_BuyMoreSubscr");
			subInfoBuyMoreLabel.StringValue = GetText("kFileAccount_BuyMoreSubscr_Line1");
			subInfoBuyMoreBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_buymoresubscriptions);

				var buyMoreSubscriptionsDialog = new BuyMoreSubscriptionsDialog (false);
				buyMoreSubscriptionsDialog.showDialog();
				// The subscription is reloaded after the dialog closes, whatever the user did in
				// it.
				RestoreSubscription();
			};

			subInfoRenewImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/renewSubscriptionIcon.png");
			subInfoRenewTitle.StringValue = GetText("kFileAccount_RenewSubscr");
			subInfoRenewImageTitle.StringValue = GetText("kFileAccount_RenewSubscr");
			subInfoRenewLabel.StringValue = GetText("kFileAccount_RenewSubscr_Line1");
			subInfoRenewBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_renewsubscription);

				MacUtils.OpenBuy();
				// The subscription is reloaded right after the buy flow is opened.
				RestoreSubscription();
			};

			subInfoUpgrImage.Image = MacUtils.loadImageFromBundle ("Images/Menus/Account/upgradeIcon.png");
			subInfoUpgrTitle.StringValue = GetText("kFileAccount_UpgradeToBusiness");
			subInfoUpgrImageTitle.StringValue = GetText("kFileAccount_UpgradeToBusiness");
			subInfoUpgrLabel.StringValue = GetText("kFileAccount_UpgradeToBusiness_Line1");
			subInfoUpgrBox.Activated += () => {
				
				// Track
				Tracking.Track_ClickFromBackstage(Tracking.BackstageButtons.backstage_account_upgradetobusiness);

				// Subscriptions not bought through the store are upgraded through the purchase
				// dialog and then reloaded. Store subscriptions instead get a refreshed plan list
				// and the store subscribe dialog, with no reload here.
				if (!UPSHelper.Instance.IsSubscriptionFromStore())
				{
					var dialog = new PurchaseUpgradeToBusinessDialog ();
					dialog.showDialog();
					RestoreSubscription();
				} else {
					StoreSubscribeProjectPlanDialog.Instance.UpdatePlansInfo ();
					StoreSubscribeProjectPlanDialog.Instance.showDialog ();
				}
			};

			// Positions for account subscription page
			subInfoUpgrBoxInitialPos = new CGPoint (20, 272);
			// Each label sits 150 points to the right of its box (170 - 20), and each title sits
			// 62 points above its label (334 - 272, and 81 - 19 for the organization purchase
			// group).
			subInfoUpgrLabelInitialPos = new CGPoint (170, 272);
			subInfoUpgrTitleInitialPos = new CGPoint (170, 334);

			orgInfoPurchBoxInitialPos = new CGPoint (20, 19);
			orgInfoPurchLabelInitialPos = new CGPoint (170, 19);
			orgInfoPurchTitleInitialPos = new CGPoint (170, 81);

			// Runs last, after every label, handler and starting position above has been set.
			SetupAccountPageUI ();
		}

		/// <summary>
		/// Returns true when there is no connection, after showing a modal warning. Callers go
		/// ahead only when it returns false. Both strings pass through RemoveAmp before they are
		/// shown.
		/// </summary>
		public static bool ShowingAlertForNoInternetConnection(){
			bool hasInternet = MacUtils.isInternetAvailable (true);
			if (!hasInternet) {
				NSAlert nsAlert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					MessageText = MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey ("kUPS_PleaseCheckInternet"))
				};
				nsAlert.AddButton (MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey ("kOK")));
				nsAlert.RunModal ();
			}
			return !hasInternet;
		}

		private void UpdateCancelSubscriptionButtonName(){
			// Must use the same test as the cancel box handler in InitAccount, or the caption and
			// the action will disagree.
			if(UPSHelper.Instance.IsAutoRenewEnabled() && UPSHelper.Instance.SubscriptionResponse.IsStripePaymentMethod){
				accountInfoCancelTitle.StringValue = GetText("kFileAccount_ManagePlan");
				accountInfoCancelImageTitle.StringValue = GetText("kFileAccount_ManagePlan");
				accountInfoCancelLabel.StringValue = GetText("kFileAccount_ManagePlan_Line1");
			} else {
				accountInfoCancelTitle.StringValue = GetText("kFileAccount_CancelSubscr");
				accountInfoCancelImageTitle.StringValue = GetText("kFileAccount_CancelSubscr");
				accountInfoCancelLabel.StringValue = GetText("kFileAccount_CancelSubscr_Line1");
			}
		}

		/// <summary>
		/// Runs on a background task from UpdateAccountSubpageInfo. Only the success flag is
		/// returned, so callers reload the UI only when the server refresh worked.
		/// </summary>
		public bool RefreshSubscriptionSilently ()
		{
			var result = UPSHelper.Instance.RefreshSubscriptionFromServer (false, false, true, true);
			return result.RefreshWasSuccessful;
		}

		#region List Handlers
		public void AccountList_Activated (object sender, EventArgs e)
		{
			// Always asks for a subscription refresh and allows the About dialog.
			ProcessAccountListEvent (true, true);
		}

		private void ProcessAccountListEvent (bool refreshSubscription = true, bool canShowAbout = true)
		{
			// SelectedRow is -1 when nothing is selected, so nothing happens.
			if (accountList.SelectedRow < 0)
				return;

			// The item is read from whichever data source the list currently has, signed-in or
			// signed-out, at the selected row.
			var targetItem = ((accountList.DataSource as TitleAndImageDataSource).Items).ElementAt ((int)accountList.SelectedRow) as AccountPageItem;

			var selection = targetItem.Type;

            // When canShowAbout is false, an About selection is ignored and no dialog opens.
            if (selection == AccountPageSelection.About && !canShowAbout)
                return;

			switch (selection) {
				case AccountPageSelection.About:
					AboutWindowVelvario aboutWindow = new AboutWindowVelvario (false);
					aboutWindow.showDialog ();
					break;
				case AccountPageSelection.Sign_In:
					UPSHelper.Instance.SignIn ();
					if (UPSHelper.Instance.IsLoggedIn ()) {
						// Uses the same test as the early return in InitAccount: an in-store
						// viewer with a valid advanced subscription does not get account
						// information or the signed-in menu.
						if (!(AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid())) {
							RefreshAccountInformation();
							UpdateAccountPageMainMenu(true);
						}
					}
					break;
				case AccountPageSelection.Purchase:
					if (UPSHelper.Instance.IsInTrial() || UPSHelper.Instance.IsExpired()) {
						// In trial or expired, the row is deselected and the buy flow opens.
						// UpdateAccountSubpageInfo still runs for Purchase, even though the
						// purchase page is not added here.
						accountList.DeselectRow (accountList.SelectedRow);
						MacUtils.OpenBuy ();
						UpdateAccountSubpageInfo (selection, refreshSubscription);
					} else {
						// The container is cleared only when another page is showing, so choosing
						// the current page again just refreshes its data.
						if (!accountPageContainer.Subviews.Contains (purchasePage)) {
							ClearAccountSubpageContainer ();
							accountPageContainer.AddSubview (purchasePage);
						}
						UpdateAccountSubpageInfo (selection, refreshSubscription);
					}
					break;
				case AccountPageSelection.Sign_Out:
					UPSHelper.Instance.SignOut ();
					// The menu is rebuilt right after sign-out so the list matches the new login
					// state.
					UpdateAccountPageMainMenu (true);
					break;
				case AccountPageSelection.Account_Information:
					if (!accountPageContainer.Subviews.Contains (accountInformationPage))
					{
						ClearAccountSubpageContainer();
						accountPageContainer.AddSubview(accountInformationPage);
					}
					UpdateAccountSubpageInfo (selection, refreshSubscription);
					break;
				case AccountPageSelection.Organization_Information:
					if (!accountPageContainer.Subviews.Contains (organizationInformationPage)) {
						ClearAccountSubpageContainer ();
						accountPageContainer.AddSubview (organizationInformationPage);
					}
					UpdateAccountSubpageInfo (selection, refreshSubscription);
					break;
			}
		}

		private void UpdateAccountSubpageInfo (AccountPageSelection subpage, bool makeRefreshRequest = true)
		{
			// Refreshes at once while the view is loading from its nib or when no server request
			// is wanted, and then enables the subpage.
			if (inAwakeFromNib || !makeRefreshRequest) {
				RefreshAccountInformation ();
				SetupAccountPageUI ();
				SetAccountSubPagesUIAccessibility (subpage, true);
			} else {
				// The subpage is disabled and its loading image starts animating before the server
				// request begins.
				SetAccountSubPagesUIAccessibility (subpage, false);

				var _ = System.Threading.Tasks.Task.Run (() => {
					var refresh = RefreshSubscriptionSilently ();

					// AppKit views must only be touched on the main thread, so the UI work is sent
					// back there. The subpage is re-enabled even when the refresh fails, and it
					// then keeps its earlier data.
					BeginInvokeOnMainThread (() => {
						if (refresh) {
							RefreshAccountInformation ();
							SetupAccountPageUI ();
						}
					    SetAccountSubPagesUIAccessibility(subpage, true);
					});
				});
			}
		}

		/// <summary>
		/// Passing true shows the subpage's container, hides the loading image and stops its
		/// animation, and enables its action boxes. Passing false does the reverse. About, Sign_In
		/// and Sign_Out hit the default case and change nothing.
		/// </summary>
		private void SetAccountSubPagesUIAccessibility (AccountPageSelection selection, bool enabled)
		{
			switch (selection) {
				case AccountPageSelection.Account_Information:
					accountInfoContainer.Hidden = !enabled;
					accountLoadingImage.Hidden = enabled;
					accountLoadingImage.Animates = !enabled;

					accountInfoCancelBox.Enabled = enabled;
					accountInfoCancelTrialBox.Enabled = enabled;
					accountInfoChangeBox.Enabled = enabled;
					accountInfoPurchBox.Enabled = enabled;
					accountInfoRestoreBox.Enabled = enabled;
					break;
				case AccountPageSelection.Organization_Information:
					orgInfoContainer.Hidden = !enabled;
					orgInfoLoadingImage.Hidden = enabled;
					orgInfoLoadingImage.Animates = !enabled;

					orgInfoDivisionsBox.Enabled = enabled;
					orgInfoPortfoliosBox.Enabled = enabled;
					orgInfoGlobalBox.Enabled = enabled;
					orgInfoPurchBox.Enabled = enabled;
					orgInfoTeamBox.Enabled = enabled;
					orgInfoUpgBox.Enabled = enabled;
					break;
				case AccountPageSelection.Purchase:
					subInfoContainer.Hidden = !enabled;
					subInfoLoadingImage.Hidden = enabled;
					subInfoLoadingImage.Animates = !enabled;

					subInfoBuyMoreBox.Enabled = enabled;
					subInfoRenewBox.Enabled = enabled;
					subInfoUpgrBox.Enabled = enabled;
					break;
				default:
					break;
			}
		}

		// Removes all account subpages
		public void ClearAccountSubpageContainer ()
		{
			// All three pages are removed whichever one is showing. In AppKit, RemoveFromSuperview
			// does nothing for a view that has no superview.
			organizationInformationPage.RemoveFromSuperview ();
			accountInformationPage.RemoveFromSuperview ();
			purchasePage.RemoveFromSuperview ();
		}
		#endregion
	}
}
