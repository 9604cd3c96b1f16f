/*
 * Handles the subscription side of the app delegate: it gates the organization template behind
 * login, trial and plan checks, decides trial and Business-upgrade eligibility, and refreshes the
 * subscription from the server after upgrade dialogs. Most checks read shared state from the
 * UPSHelper singleton and the static AppDelegate instance, so their answers change after
 * RefreshSubscription or a login. IsTrialSubscription falls back to an encrypted "mpp+" entry in
 * user defaults; prepareAutoRenewMechanism writes that entry in the same space-separated layout. A
 * what's-new dialog is shown at most once per received kit number, and the menu outlets and action
 * handlers are wired to the interface by selector name.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Foundation;
using AppKit;
using ValdeTra.Mpp;
using PrinoZa;
using CylaNex;
using ValdeTra.src.support.Tracking;
using CylaNex.SharedModels;
using Velvario.EnhancedCalendar.SharedModels;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.Dialogs.TGF;
using SolroTro.Models;
using SolroTro.Util;
using Velvario.ProjectMac.Dialogs.UpgradeToBusinessTrial;
using Velvario.ProjectMac.Settings;
using Exceptionless;

namespace Velvario.ProjectMac {
  using System.Linq;
  using System;

  public partial class AppDelegate : NSApplicationDelegate {

    public void ShowWhatsNewDialog()
    {
      // An empty kit number means no stable kit has been received yet, so there is nothing to
      // present.
      if (!KitsLandingPagesSettings.LastStableKitReceived.Number.Equals(string.Empty))
      {
        KitModel lastStableKitReceived = KitsLandingPagesSettings.LastStableKitReceived;

        // CFBundleShortVersionString is the user-facing version of the running bundle, which is
        // compared against the kit number received from the server.
        string currentVersion = NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")].ToString();
        bool isNewVersion = VersionUtils.IsVersionNewer(lastStableKitReceived.Number, currentVersion);
        // LastStableKitVersionPresented is written only by the dialog's OnClose below, so the same
        // kit number is never offered twice once the dialog has been closed.
        bool isAnotherVersionAlreadyPresented = VersionUtils.AreVersionsEqual(lastStableKitReceived.Number, KitsLandingPagesSettings.LastStableKitVersionPresented);

        if (isNewVersion && !isAnotherVersionAlreadyPresented)
        {
          // Only absolute well-formed URLs are accepted, because the dialog is built straight from
          // the landing page; a relative or malformed value is skipped silently and, since nothing
          // is recorded, it is checked again on the next call.
          if (!Uri.IsWellFormedUriString(lastStableKitReceived.LandingPage, UriKind.Absolute))
          {
            return;
          }
          WhatsNewDialog whatsNewDialog = new WhatsNewDialog(lastStableKitReceived.LandingPage);
          // The presented version is recorded on close rather than on show, so if the dialog is
          // never closed normally it will be offered again later.
          whatsNewDialog.OnClose = () =>
          {
            KitsLandingPagesSettings.LastStableKitVersionPresented = lastStableKitReceived.Number;
          };
          whatsNewDialog.showDialog();
        }
      }
    }

    /// <summary>
    /// Each of the three early gates returns null without the later "try again" warning, on the
    /// assumption that the gate has already shown its own UI. The optional showLoadingDialog
    /// callback runs only after authentication succeeds, just before the slow cloud calls.
    /// </summary>
    public CloudItem GetOrganizationTemplate(Action showLoadingDialog = null) {
      CloudItem user_template = null;

      if (!UPSHelper.Instance.ShowLogIn(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_OrganizationTemplate, true)) {
        return user_template;
      }

      if (this.ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded()) {
        return user_template;
      }

      if (ShowBusinessPlanUpgrade(VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_OrganizationTemplate))
        return user_template;

      try {
        // The folder id is resolved in up to three steps: the cached subscription value, a server
        // refresh, and finally creating and assigning a new folder. A null result at the end
        // leaves user_template null and leads to the warning below.
        string templateFolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
        //Old users don't have this initialized so we need to refresh from server
        if (templateFolderId == null) {
          UPSHelper.Instance.RefreshDrive365OrganizationFolderId();
          templateFolderId = UPSHelper.Instance.SubscriptionResponse.Drive365OrganizationFolderId;
        }
        //This should not happen but if it does we create a new folder
        if (templateFolderId == null)
          templateFolderId = UPSHelper.Instance.UPSCreateAndAssignDrive365OrganizationFolder();

        // Authentication runs only when a folder id exists, because the short-circuit && skips it
        // otherwise.
        if (templateFolderId != null && Instance.AuthenticateDrive365()) {
          if (showLoadingDialog != null) {
            showLoadingDialog();
          }
          // The cast assumes the "drive365" entry in clouds is a Drive365Consumer; a missing key
          // or another type throws, and the catch below turns that into a null template and the
          // warning.
          var driveConsumer = (Drive365Consumer)clouds["drive365"];
          user_template = Velvario.GlobalTemplate.Standard.Template.GetTemplate(driveConsumer, templateFolderId);
          if (user_template == null) {
            string info = lang.ValueForKey("kInfo_Template_NotFound");

            var alert = new NSAlert() {
              AlertStyle = NSAlertStyle.Informational,
              InformativeText = info,
              MessageText = ApplicationName,

            };

            alert.AddButton(lang.ValueForKey("kBool_yes"));
            alert.AddButton(lang.ValueForKey("kBool_no"));

            var alertResult = alert.RunModal();

            // 1001 is the AppKit return code for the second button added, which is "no" here.
            // Returning from inside the try skips the warning at the end, so declining creation
            // shows no further message.
            if (alertResult == 1001)
              return user_template;//we return null

            // The template is fetched again after creation instead of using a result from
            // CreateTemplate, so user_template is null again if creation did not produce a
            // readable template.
            Velvario.GlobalTemplate.Standard.Template.CreateTemplate(driveConsumer, templateFolderId, UPSHelper.Instance.SubscriptionResponse.OrganizationName,CylaNex.Global.lang);
            user_template = Velvario.GlobalTemplate.Standard.Template.GetTemplate(driveConsumer, templateFolderId);
          }

          // Team members are refreshed whenever authentication succeeded, whether the template was
          // found, created or is still null.
          UPSHelper.Instance.RefreshTeamMembers();
        }
      } catch (Exception ex) {
        // Every failure in the cloud steps is collapsed to null, so the caller sees one "try
        // again" warning and no exception.
        user_template = null;
      }

      if (user_template == null) {
        string info = lang.ValueForKey("kInfo_Template_TryAgain");
        ErrorHandler.ShowMessage(info, NSAlertStyle.Warning);
      }

      return user_template;
    }

    /// <summary>
    /// True only for a standard-plan trial: Business mode and a non-trial result from
    /// IsTrialSubscription rule it out first, then the user must be logged in with an active
    /// standard plan that the server reports as in trial.
    /// </summary>
    public static bool IsActiveStandardTrial()
    {
      if (BusinessSubscriptionMode)
      {
        return false;
      }

      if (!Instance.IsTrialSubscription())
      {
        return false;
      }

      if (UPSHelper.Instance.IsLoggedIn() && UPSHelper.Instance.IsActiveStandardPlan() && UPSHelper.Instance.IsInTrial())
      {
        return true;
      }

      return false;
    }
    /// <summary>
    /// Eligibility requires a non-Enterprise build outside Business mode and a logged-in admin
    /// whose plan is standard and not already Business; every other case, including being logged
    /// out, yields false.
    /// </summary>
    public static bool CanUpgradeToBusiness()
    {
      if (Enterprise)
      {
        return false;
      }

      if (BusinessSubscriptionMode)
      {
        return false;
      }

      if (UPSHelper.Instance.IsLoggedIn())
      {
        if (!UPSHelper.Instance.IsAdmin())
        {
          return false;
        }

        if (UPSHelper.Instance.IsActiveBusinessPlan())
        {
          return false;
        }

        return UPSHelper.Instance.IsActiveStandardPlan();
      }

      return false;
    }

    /// <summary>
    /// Store subscriptions and logged-out users are turned away before any dialog is shown, because
    /// the upgrade is handled through the server account.
    /// </summary>
    public static void UpgradeToBusiness()
    {
      if (Enterprise)
      {
        return;
      }

      if (!UPSHelper.Instance.IsLoggedIn() || UPSHelper.Instance.IsSubscriptionFromStore())
      {
        return;
      }

      if (UPSHelper.Instance.IsLoggedIn())
      {
        // A user who never had a Business trial gets the trial dialog, and the subscription is
        // refreshed only if that dialog reports an upgrade.
        if (!UPSHelper.Instance.UserAlreadyHadBusinessTrial())
        {
          UpgradeToBusinessTrialController upgradeDlg = new UpgradeToBusinessTrialController();
          upgradeDlg.ShowDialog();

          if (upgradeDlg.HasUpgraded)
          {
            Instance.RefreshSubscription();
          }
        }
        else
        {
          PurchaseUpgradeToBusinessDialog purchaseDialog = new PurchaseUpgradeToBusinessDialog();
          purchaseDialog.showDialog();
          Instance.RefreshSubscription(); //Even if the dialog is closed without purchase we refresh the subscription from the server because they may have used other means to update it
        }
      }
    }
    /// <summary>
    /// The four true arguments are passed straight to the server refresh. A message is shown only
    /// when the result says none was displayed already: the restored notice on success, or the
    /// access-problem text followed by the check-internet hint on failure.
    /// </summary>
    internal void RefreshSubscription()
    {
      RefreshSubscriptionViewModel refreshResult;
      refreshResult = UPSHelper.Instance.RefreshSubscriptionFromServer(true, true, true, true);

      if (refreshResult.RefreshWasSuccessful && !refreshResult.ErrorMessageWasAlreadyDisplayed)
      {
        ErrorHandler.ShowMessage(CylaNex.Global.lang.ValueForKey("kUPS_SubscriptionRestored"), NSAlertStyle.Informational);
      }
      else if (!refreshResult.RefreshWasSuccessful && !refreshResult.ErrorMessageWasAlreadyDisplayed)
      {
        ErrorHandler.ShowMessage(CylaNex.Global.lang.ValueForKey("kUPS_AccessSubscriptionProblem") + " " + CylaNex.Global.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
      }
    }

    /// <summary>
    /// Only the trial flag decides the result; -1 stands for "no source found" and, like 0, yields
    /// false. Outside the store with UPS enabled, the server response is the only source. Otherwise
    /// a valid server subscription wins, and the encrypted "mpp+" entry is used only as a fallback.
    /// </summary>
    private bool IsTrialSubscription()
    {
      var mppTrial = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
      var isTrialSubscriptionInt = -1;

      if (!InStore && UPS)
      {
        if (UPSHelper.Instance.SubscriptionResponse != null)
        {
          mppTrial = UPSHelper.Instance.SubscriptionResponse.FinishDate.ToString();
          isTrialSubscriptionInt = UPSHelper.Instance.SubscriptionResponse.IsTrial ? 1 : 0;
        }
      }
      else
      {
        if (UPSHelper.Instance.IsSubscriptionValid()) {
          var subscriptionFinishDate = UPSHelper.Instance.SubscriptionResponse.FinishDate.Value;
          subscriptionFinishDate = subscriptionFinishDate.ToLocalTime();
          mppTrial = subscriptionFinishDate.ToString();
          isTrialSubscriptionInt = UPSHelper.Instance.SubscriptionResponse.IsTrial ? 1 : 0;
        }
        else if(mppTrial != null)
        {
          // After decryption the entry is split on spaces: field 1 holds milliseconds since the
          // Unix epoch and field 2 holds "true" or "false". Any text other than exactly "true"
          // counts as not a trial.
          mppTrial = Decrypt(mppTrial);
          var cols = mppTrial.Split(' ');
          var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
          // Example: a stored value of 1700000000000 ms is added to 1970-01-01 UTC and then
          // converted to local time before being formatted.
          date =  date.AddMilliseconds(Double.Parse(cols[1]));
          date = date.ToLocalTime();
          mppTrial = date.ToString();
          isTrialSubscriptionInt = cols[2] == "true" ? 1 : 0;
        }
      }

      return isTrialSubscriptionInt == 1;
    }

    public static DateTime GetSubscriptionFinishDate()
    {
      // DateTime.MinValue stands for "no finish date" when nobody is logged in; when logged in,
      // FinishDate is expected to hold a value.
      return (UPSHelper.Instance.IsLoggedIn()) ? UPSHelper.Instance.SubscriptionResponse.FinishDate.Value : DateTime.MinValue;
    }

    /// <summary>
    /// The old tracking id is logged to the server only while logged in. The Exceptionless user
    /// identity is then switched to the new id, so later error reports are attributed to it.
    /// </summary>
    private void AccountTrackingIdChanged(object sender, AccountTrackingIdChangedEventArgs args)
    {

      if (UPSHelper.Instance.IsLoggedIn())
      {
        UPSHelper.Instance.LogAccountTrackingId(args.OldTrackingId);
      }

      var newId = args.NewTrackingId;
      if (ExceptionlessClient != null)
      {
        ExceptionlessClient.Configuration.SetUserIdentity(newId.ToString());
      }
    }

    /// <summary>
    /// These outlets are assigned by the interface loader when the menu is loaded from the
    /// interface file and stay null until then; each property name must match its connection in
    /// that file.
    /// </summary>
    [Outlet] NSMenuItem aboutHelpMenuItem { get; set; }
    [Outlet] NSMenuItem aboutMenuItem { get; set; }
    [Outlet] NSMenuItem accountMenuItem { get; set; }
    [Outlet] NSMenuItem assignmentsReportMenuItem { get; set; }
    [Outlet] NSMenuItem assignResourcesMenuItem { get; set; }
    [Outlet] NSMenuItem blankProjectMenuItem { get; set; }
    [Outlet] NSMenuItem BoxBtn { get; set; }
    [Outlet] NSMenuItem closeMenuItem { get; set; }
    [Outlet] NSMenuItem compareMenuItem { get; set; }
    [Outlet] NSMenuItem copyMenuItem { get; set; }
    [Outlet] NSMenuItem costsReportMenuItem { get; set; }
    [Outlet] NSMenuItem currentActivitiesReportMenuItem { get; set; }
    [Outlet] NSMenuItem customReportMenuItem { get; set; }
    [Outlet] NSMenuItem cutMenuItem { get; set; }
    [Outlet] NSMenuItem dashboardMenuItem { get; set; }
    [Outlet] NSMenuItem debugMenu { get; set; }
    [Outlet] NSMenuItem deleteMenuItem { get; set; }
    [Outlet] NSMenuItem DropboxBtn { get; set; }
    [Outlet] NSMenu editMenu { get; set; }
    [Outlet] NSMenuItem editMenuItem { get; set; }
    [Outlet] NSMenuItem emailLinkMenuItem { get; set; }
    [Outlet] NSMenuItem exportToDashboardMenuItem { get; set; }
    [Outlet] NSMenuItem exportToImageMenuItem { get; set; }
    [Outlet] NSMenuItem exportToMenuItem { get; set; }
    [Outlet] NSMenu fileMenu { get; set; }
    [Outlet] NSMenuItem fileMenuItem { get; set; }
    [Outlet] NSMenuItem fillDownMenuItem { get; set; }
    [Outlet] NSMenuItem fillMenuItem { get; set; }
    [Outlet] NSMenuItem fillUpMenuItem { get; set; }
    [Outlet] NSMenuItem filterMenuItem { get; set; }
    [Outlet] NSMenuItem findTaskMenuItem { get; set; }
    [Outlet] NSMenuItem GoogleDriveBtn { get; set; }
    [Outlet] NSMenuItem goToMenuItem { get; set; }
    [Outlet] NSMenu helpMenu { get; set; }
    [Outlet] NSMenuItem hideColumnMenuItem { get; set; }
    [Outlet] NSMenuItem ICloudDriveBtn { get; set; }
    [Outlet] NSMenuItem importFromMenuItem { get; set; }
    [Outlet] NSMenuItem indentMenuItem { get; set; }
    [Outlet] NSMenuItem infoMenuItem { get; set; }
    [Outlet] NSMenuItem insertColumnMenuItem { get; set; }
    [Outlet] NSMenuItem insertMenuItem { get; set; }
    [Outlet] NSMenuItem linkTasksMenuItem { get; set; }
    [Outlet] NSMenu mainMenu { get; set; }
    [Outlet] NSMenuItem newFromAnnualMenuItem { get; set; }
    [Outlet] NSMenuItem newFromBusinessMenuItem { get; set; }
    [Outlet] NSMenuItem newFromComercialMenuItem { get; set; }
    [Outlet] NSMenuItem newFromCustomerMenuItem { get; set; }
    [Outlet] NSMenuItem newFromExcelMenuItem { get; set; }
    [Outlet] NSMenuItem newFromExistingMenuItem { get; set; }
    [Outlet] NSMenuItem newFromKanbanMenuItem { get; set; }
    [Outlet] NSMenuItem newFromManagMenuItem { get; set; }
    [Outlet] NSMenuItem newFromMarketMenuItem { get; set; }
    [Outlet] NSMenuItem newFromMergerMenuItem { get; set; }
    [Outlet] NSMenuItem newFromPmoMenuItem { get; set; }
    [Outlet] NSMenuItem newFromResidentialMenuItem { get; set; }
    [Outlet] NSMenuItem newFromScrumMenuItem { get; set; }
    [Outlet] NSMenuItem newFromSoftwareMenuItem { get; set; }
    [Outlet] NSMenuItem newFromStagegateMenuItem { get; set; }
    [Outlet] NSMenuItem newFromTrainingMenuItem { get; set; }
    [Outlet] NSMenuItem newFromWaterfallMenuItem { get; set; }
    [Outlet] NSMenuItem newMenuItem { get; set; }
    [Outlet] NSMenuItem OneDriveBtn { get; set; }
    [Outlet] NSMenuItem openBtn { get; set; }
    [Outlet] NSMenuItem openFromDrive365MenuItem { get; set; }
    [Outlet] NSMenu openFromMenu { get; set; }
    [Outlet] NSMenuItem openFromMenuItem { get; set; }
    [Outlet] NSMenuItem openFromUrlMenuItem { get; set; }
    [Outlet] NSMenuItem openRecentMenuItem { get; set; }
    [Outlet] NSMenuItem openSampleBtn { get; set; }
    [Outlet] NSMenuItem openSampleMPPMenuItem { get; set; }
    [Outlet] NSMenuItem openUnsavedProjectMenuItem { get; set; }
    [Outlet] NSMenuItem optionsFileMenuItem { get; set; }
    [Outlet] NSMenuItem optionsMenuItem { get; set; }
    [Outlet] NSMenuItem outdentMenuItem { get; set; }
    [Outlet] NSMenuItem overviewReportMenuItem { get; set; }
    [Outlet] NSMenuItem pageSetupMenuItem { get; set; }
    [Outlet] NSMenuItem pasteMenuItem { get; set; }
    [Outlet] NSMenuItem printMenuItem { get; set; }
    [Outlet] NSMenuItem projectHelpMenuItem { get; set; }
    [Outlet] NSMenuItem projectInfoMenuItem { get; set; }
    [Outlet] NSMenuItem quitMenuItem { get; set; }
    [Outlet] NSMenu recentFoldersMenu { get; set; }
    [Outlet] NSMenu recentMenu { get; set; }
    [Outlet] NSMenuItem redoMenuItem { get; set; }
    [Outlet] NSMenuItem registerMenuItem { get; set; }
    [Outlet] NSMenuItem replaceMenuItem { get; set; }
    [Outlet] NSMenu reportMenu { get; set; }
    [Outlet] NSMenuItem riskReportMenuItem { get; set; }
    [Outlet] NSMenuItem saveAsMenuItem { get; set; }
    [Outlet] NSMenuItem saveAsToMenuItem { get; set; }
    [Outlet] NSMenuItem saveBoxMenuItem { get; set; }
    [Outlet] NSMenuItem saveDrive365MenuItem { get; set; }
    [Outlet] NSMenuItem saveDropboxMenuItem { get; set; }
    [Outlet] NSMenuItem saveGoogleMenuItem { get; set; }
    [Outlet] NSMenuItem saveICloudMenuItem { get; set; }
    [Outlet] NSMenuItem saveMenuItem { get; set; }
    [Outlet] NSMenuItem saveOnedriveMenuItem { get; set; }
    [Outlet] NSMenuItem saveSharepointMenuItem { get; set; }
    [Outlet] NSMenuItem saveToRecentMenuItem { get; set; }
    [Outlet] NSMenuItem selectAllMenuItem { get; set; }
    [Outlet] NSMenuItem sendAsAttachmentMenuItem { get; set; }
    [Outlet] NSMenuItem shareLinkMenuItem { get; set; }
    [Outlet] NSMenuItem shareMenuItem { get; set; }
    [Outlet] NSMenuItem SharePointBtn { get; set; }
    [Outlet] NSMenuItem shareWithTeamMenuItem { get; set; }
    [Outlet] NSMenuItem sortMenuItem { get; set; }
    [Outlet] NSMenuItem tableMenuItem { get; set; }
    [Outlet] NSMenuItem taskResInformationMenuItem { get; set; }
    [Outlet] NSMenuItem timescaleMenuItem { get; set; }
    [Outlet] NSMenuItem undoMenuItem { get; set; }
    [Outlet] NSMenuItem unlinkTaskMenuItem { get; set; }
    [Outlet] NSMenuItem userActivityMenuItem { get; set; }
    [Outlet] NSMenu viewMenu { get; set; }
    [Outlet] NSMenuItem visualReportsMenuItem { get; set; }
    [Outlet] NSMenuItem workloadReportMenuItem { get; set; }

    /// <summary>
    /// The selector strings in these Action attributes must match the menu actions wired in the
    /// interface file, or the menu items stay disabled or do nothing.
    /// </summary>
    [Action("deleteLocalData:")]
    private void deleteLocalData(NSObject sender)
    {
      DeleteSubscriptions();
    }

    /// <summary>
    /// Calls FakeViewerPlusFor10Min from a menu action with no other checks here.
    /// </summary>
    [Action("enableAllFeatures:")]
    private void enableAllFeatures(NSObject sender)
    {
      FakeViewerPlusFor10Min();
    }

    [Action("openFromUrl:")]
    private void openFromUrl(NSObject sender)
    {
      OpenFromUrl();
    }

    [Action("openSampleMpp:")]
    private void openSampleMpp(NSObject sender)
    {
      OpenSampleMpp();
    }

    /// <summary>
    /// Writes an "mpp+" entry stamped ten minutes in the past with trial flag "false", in the
    /// layout IsTrialSubscription parses: the id, then the milliseconds, then the flag.
    /// </summary>
    [Action("prepareAutoRenewMechanism:")]
    private void prepareAutoRenewMechanism(NSObject sender)
    {
      // Example: if now is 1700000600000 ms after the epoch, subtracting 600000 ms (ten minutes)
      // stores 1700000000000.
      var expiredMillis = (long)(DateTime.UtcNow.AddMinutes(-10) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
      var mppPlus = string.Format("{2} {0} {1}", expiredMillis, "false", mppPlusId);
      // The entry is encrypted with Encrypt so that the Decrypt call in IsTrialSubscription can
      // read it back, and Synchronize flushes the defaults to disk right away.
      NSUserDefaults.StandardUserDefaults.SetString(Encrypt(mppPlus), "mpp+");
      NSUserDefaults.StandardUserDefaults.Synchronize();
    }

    [Action("showRateDialog:")]
    private void showRateDialog(NSObject sender)
    {
      appirater.ShowRatingAlert();
    }
  }
}
