/*
 * Runs the app's launch sequence and its App Store subscription handling. DidFinishLaunching
 * creates the in-app purchase manager and registers its payment observer. It sets up the rating
 * prompt, refreshes menus and calls SetupTracking, which connects the shared Tracking events to
 * App Center, Exceptionless and the older HTrack telemetry. Purchase and Restore methods clear the
 * SubscriptionFor flags, set one, then ask the manager to act. RegisterPurchasedMppPlus reads the
 * bundle receipt and passes it with those flags to registerAndDecodeReceipt, which validates it
 * with Apple's verifyReceipt service and stores the chosen entry and latest receipt encrypted in
 * user defaults.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using StoreKit;
using System.IO;
using System.Security.Cryptography;
using System.Net;
using Newtonsoft.Json.Linq;
using Velvario.ProjectMac.Dialogs;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Appirater;
using Exceptionless;

using ValdeTra.src.support;
using ValdeTra.Mpp;
using Velvario.ProjectMac.VelvarioTracking;
using SystemConfiguration;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Collections.Generic;
using System.IO.Compression;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    public partial class AppDelegate : NSApplicationDelegate
    {
		#region tracking
		/// <summary>
		/// DidFinishLaunching calls this before replaying UntrackedExceptions, so those errors
		/// reach the handlers attached here. appSecret goes to AppCenter.Start. storeMode true
		/// turns local logs off entirely, with no path.
		/// </summary>
		static void SetupTracking(string appSecret, bool storeMode)
		{
            // Hands System.IO file operations to the tracking library's file helper as delegates,
            // before local logging is configured below.
            Tracking.FileHelper.Api.FileExists = File.Exists;
            Tracking.FileHelper.Api.FileAppendAllText = File.AppendAllText;
            Tracking.FileHelper.Api.FileOpenText = File.OpenText;

            try
            {
                if (storeMode)
                {
                    Tracking.SetEnableLocalLogs(false, null);
                }
                else
                {
                    // An empty LocalLogsFilePath means no path is chosen yet. The log then goes to
                    // LocalLogs.txt in a subfolder named ApplicationName under the ApplicationData
                    // special folder, and that subfolder is created if missing.
                    if (LocalLogsFilePath.Equals("", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string odPath = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName + "/" + ApplicationName;
                        if (!Directory.Exists(odPath))
                        {
                            Directory.CreateDirectory(odPath);
                        }
                        LocalLogsFilePath = Path.Combine(odPath, "LocalLogs.txt");
                        NSUserDefaults.StandardUserDefaults.Synchronize();
                    }

                    if (storeMode == true)
                    {
                        Tracking.SetEnableLocalLogs(false, LocalLogsFilePath);
                    }
                    // Local logging follows the EnableLocalLogs setting and writes to the path
                    // resolved above.
                    Tracking.SetEnableLocalLogs(EnableLocalLogs, LocalLogsFilePath);

                }

            }
            catch (Exception)
            {
                // Any failure while resolving or creating the log folder leaves local logging off
                // instead of stopping startup.
                Tracking.SetEnableLocalLogs(false, null);
            }

            // OnStart handler. App Center is started and the Exceptionless client is created only
            // inside this handler.
            Tracking.OnStart += (s, a) =>
            {
                // Enterprise builds, and project-viewer builds outside the store, start no
                // external service.
                if (Enterprise || (IsProjectViewer && !InStore))
                {
                    return;
                }
                // exception for MPP viewer MAS version...
                var trackingTypes = new List<Type>();

                // Each enabled category adds its App Center service type, and this list decides
                // which services AppCenter.Start brings up.
                if (Tracking.EventsTrackingEnabled)
                {
                    Tracking.WriteLocalLogLine("Analytics service enabled");
                    trackingTypes.Add(typeof(Analytics));
                }

                // Start of client Crash reporting...
                if (Tracking.CrashesTrackingEnabled)
                {
                    Tracking.WriteLocalLogLine("Error Reporting service enabled");
                    trackingTypes.Add(typeof(Crashes));
                }

                // With neither category enabled, App Center is not started and no Exceptionless
                // client is made here. The event and error handlers below skip their Exceptionless
                // parts while the client is null.
                if (trackingTypes.Count == 0)
                {
                    Tracking.WriteLocalLogLine("No services enabled.");
                    return;
                }

                AppCenter.Start(appSecret, trackingTypes.ToArray());

                if (trackingTypes.Count > 0)
                {
                    // Exceptionless is configured only when at least one App Center service
                    // started. It is tagged with the account tracking id as user identity and with
                    // the bundle's CFBundleShortVersionString, and sessions are on.
                    ExceptionlessClient = new Exceptionless.ExceptionlessClient(cfg =>
                    {
                        cfg.ServerUrl = "https://exapi.example";
                        cfg.ApiKey = ExceptionlessApiKey;
                        cfg.SessionsEnabled = true;
                        cfg.SetUserIdentity(AccountTrackingManager.Instance.AccountTrackingId.ToString());

                        var version = NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")].ToString();
                        cfg.SetVersion(version);

                        SetExceptionlessFolderPath(cfg);
                        cfg.UseSessions();
                    });

                }

                Tracking.WriteLocalLogLine("Tracking Started");
            };

            // OnTrackEvent handler: n is the event name and p its property dictionary, which may
            // be null.
            Tracking.OnTrackEvent += (n, p) =>
            {
                if (Enterprise)
                {
                    return;
                }
                // The legacy HTrack mapping runs on a thread-pool task so the caller does not wait
                // for it. The else-if chain maps each event to at most one legacy event, and names
                // not listed are not forwarded to HTrack.
                Task.Run(() =>
                {
                    #region Tracking for old telemetry system
                    if (n == Tracking.TrackedEvents.fileOpen.ToString())
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_OpenFile);
                    }

                    else if (n == Tracking.TrackedEvents.fileSave.ToString())
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_Save);
                    }

                    else if(Tracking.IsEditEvent(n, p))
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_EditFirstTime);
                    }
                    else if (Tracking.IsPrintEvent(n, p))
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_Print);
                    }
                    else if (Tracking.IsExportEvent(n, p))
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_Export);
                    }
                    else if (n == Tracking.TrackedEvents.downloadErixClick.ToString())
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_ErixClick);
                    }
                    else if (n == Tracking.TrackedEvents.purchaseClick.ToString())
                    {
                        HTrack.TrackEventOnce(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_PurchaseClick);
                    }
                    #endregion Tracking for old telemetry system

                }); 

                // Analytics and Exceptionless get each non-Enterprise event regardless of the
                // legacy mapping. The Exceptionless event uses the event name as its type and
                // copies each property.
                Analytics.TrackEvent(n, p);

                if (ExceptionlessClient != null)
                {
                    var evt = ExceptionlessClient.CreateEvent();
                    evt.SetType(n);

                    if (p != null)
                    {
                        foreach (var item in p)
                            evt.SetProperty(item.Key, item.Value);
                    }

                    evt.Submit();
                }
            };

            // OnTrackError gathers the queued recent logs and extra context, and each keeps "-" if
            // its call throws. Both are attached as text files to the App Center error and the
            // Exceptionless exception. The error is then written to the local log. Unlike event
            // tracking, this handler has no Enterprise check.
            Tracking.OnTrackError += (e, p) =>
            {
                string logsString = "-";
                string additionalInfo = "-";
                try
                {
                    string[] logs = Tracking.LogsQueue.GetLogs();
                    logsString = string.Join("", logs);
                }
                catch (Exception)
                {

                }

                try
                {
                    additionalInfo = GetAdditionalErrorInfo();
                }
                catch (Exception)
                {

                }

                Crashes.TrackError(e, p, ErrorAttachmentLog.AttachmentWithText(logsString, "PreviousEvents.txt"), ErrorAttachmentLog.AttachmentWithText(additionalInfo, "Context.txt"));

                if (ExceptionlessClient != null)
                {
                    var evt = Exceptionless.ExceptionlessClientExtensions.CreateException(ExceptionlessClient, e);

                    if (p != null)
                    {
                        foreach (var item in p)
                            evt.SetProperty(item.Key, item.Value);
                    }

                    // additionalInfo can be null if GetAdditionalErrorInfo returned null, and an
                    // empty string is attached in that case.
                    evt.AddObject(logsString ?? string.Empty, "PreviousEvents.txt");
                    evt.AddObject(additionalInfo ?? string.Empty, "Context.txt");

                    evt.Submit();
                }

                Tracking.WriteLocalLogError(e, p);
            };

            // Opt-out handlers turn off the matching App Center service. OnDisableComplete also
            // disables App Center as a whole.
            Tracking.OnDisableCrashReports += async () =>
            {
                await Crashes.SetEnabledAsync(false);
            };

            Tracking.OnDisableEventsTracking += async () =>
            {
                await Analytics.SetEnabledAsync(false);
            };

            Tracking.OnDisableComplete += async () =>
            {
                await Crashes.SetEnabledAsync(false);
                await Analytics.SetEnabledAsync(false);
                await AppCenter.SetEnabledAsync(false);
            };

            // Features is built as flags. With both settings true the value is Events | Errors;
            // with both false it stays 0 and Setup gets no features.
            Tracking.Features features = 0;

            if (TrackingEventsEnabled)
            {
                features |= Tracking.Features.Events;
            }

            if (TrackingErrorsEnabled)
            {
                features |= Tracking.Features.Errors;
            }

            // The legacy HTrack system follows the events setting. The log queue follows the
            // errors setting, since its logs are attached to errors in OnTrackError.
            VelvarioTracking.HTrack.SetEnabled(TrackingEventsEnabled);
            Tracking.LogsQueue.Enabled = TrackingErrorsEnabled;

            // Setup is called after every handler above is attached, so an OnStart raised during
            // it is already handled.
            Tracking.Setup(features);

            LogAboutInfo();

            // A store-bought Complete Editor license counts as purchased only while the user is
            // logged out; when logged in, the account's IsPurchased decides. For example, logged
            // out with a valid store purchase gives purchased true and the store flag true. Logged
            // in, both store terms are false.
            Tracking.SetLicenseInfo(UPSHelper.Instance.IsLoggedIn(), GetRole(), GetPlan(),
                (!UPSHelper.Instance.IsLoggedIn() && IsLicenseCompleteEditorPurchaseValid()) || UPSHelper.Instance.IsPurchased(),
                !UPSHelper.Instance.IsLoggedIn() && IsLicenseCompleteEditorPurchaseValid(),
                UPSHelper.Instance.IsTeamOwner(),
                UPSHelper.Instance.IsInTrial(),
                UPSHelper.Instance.IsTrialExpired(),
                UPSHelper.Instance.IsSubscriptionExpired(),
                UPSHelper.Instance.IsFreeReadOnly(),
                UPSHelper.Instance.GetIndustry());

            Tracking.Track_App_Initialization(lang.ShortLanguage, false);
        }
        #endregion
		/// <summary>
		/// Detaches the StoreKit payment observer at shutdown. Any exception is swallowed so
		/// termination goes on.
		/// </summary>
		public override void WillTerminate (NSNotification notification)
		{
            try
            {
                if (theObserver != null)
                {
                    SKPaymentQueue.DefaultQueue.RemoveTransactionObserver(theObserver);
                }
            }
            catch (Exception ex)
            {}
		}

        /// <summary>
        /// Acts on the state left by the Siri open-project shortcut. With no recents, the sample
        /// opens unless confirmation was rejected. Otherwise a selected recent file opens, or is
        /// treated as a sample request if the disambiguation list picked the sample. The sample
        /// also opens when only the sample was picked. Flags are reset afterwards in every path.
        /// </summary>
        public void OpenProjectUsingSiriShortcut()
        {
            if (SiriHelper.OpenProjectModel.EmptyRecentList)
            {
                if (!SiriHelper.OpenProjectModel.RejectConfirmation)
                {
                    ProvideOpening(null, FileTypeOpenUsingShortcut.Sample);
                }
            }
            else
            {
                 if (SiriHelper.OpenProjectModel.SelectedRecentFile != null)
                 {
                    ProvideOpening(SiriHelper.OpenProjectModel.SelectedRecentFile, SiriHelper.OpenProjectModel.SelectSampleFromDesambiguisationList ? FileTypeOpenUsingShortcut.Sample : FileTypeOpenUsingShortcut.Recent);
                 }
                 else if (SiriHelper.OpenProjectModel.SelectSampleFromDesambiguisationList)
                 {
                    ProvideOpening(null, FileTypeOpenUsingShortcut.Sample);
                 }
            }

            SiriHelper.ResetAllShortcutFlags(SiriHelper.SiriShortcuts.OpenProject);
        }

        /// <summary>
        /// Recent opens selectedRecentFile.Url in the shared AppDelegate, so the file must be
        /// non-null for Recent. Any other type opens the sample project and ignores the file. The
        /// shortcut open is tracked whichever path ran.
        /// </summary>
        public static void ProvideOpening(SiriHelper.RecentProjectModel selectedRecentFile,  FileTypeOpenUsingShortcut fileType)
        {
            if (fileType.Equals(FileTypeOpenUsingShortcut.Recent))
                (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromUrl(selectedRecentFile.Url, false);
            else
                (NSApplication.SharedApplication.Delegate as AppDelegate).OpenSampleMpp();

            VelvarioTracking.HTrack.TrackEvent(VelvarioTracking.HTrack.Events.HPM_OpenProjectUsingShortcut);
        }

        public override void DidFinishLaunching (NSNotification notification)
		{
            // Guarding on iap keeps the purchase manager, observer and reachability watcher from
            // being created twice if this runs again.
            if (iap == null)
            {
                iap = new InAppPurchaseManager();
                theObserver = new CustomPaymentObserver(this.iap);
                SKPaymentQueue.DefaultQueue.AddTransactionObserver(theObserver);
                ObserveInAppPurchases();

                reachability = new NetworkReachability("wwww.google.com");
                // On each reachability notification, product data for all three subscription ids
                // is requested again while the viewer product is still null. This lets a launch
                // without network load products once a connection appears.
                reachability.SetNotification((flags) =>
                    {
                        if (AppDelegate.mppPlusProduct == null)
                        {
                            List<string> productIds = new List<string>(new String[] { mppPlusId, editorId, businessId });
                            iap.RequestProductData(productIds);
                        }
                    });
                reachability.Schedule();
            }
            // The rating prompt waits 30 days with no minimum use count. When
            // TakeSkipNextAutomaticRatePrompt returns true, this launch is not reported to it.
            AppDelegate.appirater = new Appirater.Appirater(new AppiraterSettings(AppleId, ApplicationName, true) { DaysUntilPrompt = 30, UsesUntilPrompt = 0 });
            if (!TakeSkipNextAutomaticRatePrompt())
                AppDelegate.appirater.AppLaunched();

            RefreshRecentsMenu();
            RefreshRecentFoldersMenu();

			#region tracking

			// storeMode is false here, so SetupTracking takes the local-log branch on this call.
			bool storeMode = false;

			SetupTracking(AppCenterSecret, storeMode);
            
            // Exceptions collected before tracking existed are sent now that the error handler is
            // attached.
            foreach (var item in UntrackedExceptions)
				Tracking.TrackError(item);
			#endregion tracking
            Velvario.ProjectMac.VelvarioTracking.HTrack.TrackEvent(Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_InitApp);
        }

		#region Secret Data
        public static string AppCode
        {
            get
            {
                return "hpm_site";
            }
        }

        public static string AppCenterSecret
        {
            get
            {
                return "<APP_CENTER_SECRET>";
            }
        }

        public static string ExceptionlessApiKey
        {
            get
            {
                return "<EXCEPTIONLESS_API_KEY>";
            }
        }
        #endregion
        #region Window init

        /// <summary>
        /// Shows at most one of these startup dialogs, and none in Enterprise or
        /// subscription-enforcement mode. The getting-started case (not dismissed, not logged in,
        /// no valid Complete Editor purchase) only sets dialogControllerIsReiselected and blocks
        /// the rest. Otherwise the trial or subscription check runs, and the what's-new dialog
        /// appears only if that check showed nothing.
        /// </summary>
        public void ShowDialogsAfterAppStart()
        {
            bool dialogControllerIsReiselected = false;
            if (Enterprise == false && SubscriptionEnforcement == false)
            {
                if (String.IsNullOrEmpty(NSUserDefaults.StandardUserDefaults.StringForKey("GetStarted_DontShowAgain")))
                {
                    if (!UPSHelper.Instance.IsLoggedIn())
                    {
                        if (!IsLicenseCompleteEditorPurchaseValid())
                        {
                            dialogControllerIsReiselected = true;
                        }
                    }
                }
                if (dialogControllerIsReiselected == false && ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded() == false)
                {
                    ShowWhatsNewDialog();
                }
            }
        }
        
        #region Static
        /// <summary>
        /// Returns true only when it has shown a dialog. It applies to logged-in accounts whose
        /// subscription did not come from the store, and skips those whose trial has not started or
        /// that auto-renew. Only editors and team owners get a dialog.
        /// </summary>
        public bool ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded()
        {
            if (UPSHelper.Instance.IsLoggedIn() && !UPSHelper.Instance.IsSubscriptionFromStore())
            {
                if (UPSHelper.Instance.IsTrialNotStarted())
                {
                    return false;
                }
                if (UPSHelper.Instance.IsAutoRenewEnabled())
                {
                    return false;
                }
                if (UPSHelper.Instance.IsInTrial())
                {
                    if (UPSHelper.Instance.IsEditor() || UPSHelper.Instance.IsTeamOwner())
                    {
                        // Whole days from today to the finish date, which must have a value here.
                        // Finishing in 3 days gives 3 and shows the almost-over dialog. 5 or more
                        // shows nothing, and 0 or less means the trial is over.
                        int daysDiff = (UPSHelper.Instance.SubscriptionResponse.FinishDate.Value.Date - DateTime.Today).Days;
                        if (daysDiff > 0 && daysDiff < 5)
                        {
                            ShowTrialAlmostOverDialog();
                            return true;
                        }
                        else if (daysDiff <= 0)
                        {
                            ShowTrialOverDialog();
                            return true;
                        }
                    }
                }

                // Outside a trial, only a finish date already reached (daysDiff <= 0) counts, so
                // paid subscriptions get no advance warning here.
                if (!UPSHelper.Instance.IsInTrial())
                {
                    if (UPSHelper.Instance.IsEditor() || UPSHelper.Instance.IsTeamOwner())
                    {
                        int daysDiff = (UPSHelper.Instance.SubscriptionResponse.FinishDate.Value.Date - DateTime.Today).Days;
                        if (daysDiff <= 0)
                        {
                            ShowSubscriptionExpiredDialog();
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// On Mojave or later the app sets the Aqua appearance before launch completes, so its
        /// windows use that appearance instead of the system's.
        /// </summary>
        public override void WillFinishLaunching(NSNotification notification)
        {
            if (IsMojaveOrHigher)
            {
                NSApplication.SharedApplication.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
            }
        }
        #endregion

        #region RegisterTransaction
        /// <summary>
        /// Reads the receipt at the bundle's receipt URL as base64 and validates it for the product
        /// chosen by the SubscriptionFor flags, moving the restore dialog through its states. If
        /// the receipt cannot be read, the dialog closes, an alert says there is no active
        /// subscription and false is returned.
        /// </summary>
        public bool RegisterPurchasedMppPlus (SKPaymentTransaction tranzaction)
        {
            RestoreInfoDialog.Instance.State = RestoreStateEnum.UpdateReceipt;
            string base64Receipt = "";

            //read receipt - can't be tampered with
            try
            {
                base64Receipt = Convert.ToBase64String(NSData.FromUrl(NSBundle.MainBundle.AppStoreReceiptUrl).ToArray());
            }
            catch (Exception e)
            {
                RestoreInfoDialog.Instance.Close();
                this.InvokeOnMainThread(delegate
                {
                    NSAlert d = new NSAlert { MessageText = "There is no active subscription on this account! Please start a subscription." };
                    d.RunModal();
                });
                return false;
            }

            RestoreInfoDialog.Instance.State = RestoreStateEnum.UpdateSubscriptionInfo;
            bool result = registerAndDecodeReceipt(tranzaction, base64Receipt, false, SubscriptionForViewer, SubscriptionForEditor, SubscriptionForBusiness);

            return result;
        }
        /// <summary>
        /// Offline viewer check: decrypts the receipt saved by the last successful validation and
        /// revalidates it silently. The result also needs checkOfflineSubscriptionViewerPlus to
        /// pass. With no saved receipt it returns false. The editor and business versions differ
        /// only in flag and offline check.
        /// </summary>
        public bool CheckAutoRenewViewer()
        {
            string encryptedReceipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
            if (encryptedReceipt != null)
            {
                return registerAndDecodeReceipt(null, Decrypt(encryptedReceipt), true, true, false, false) && checkOfflineSubscriptionViewerPlus();
            }
            return false;
        }
        public bool CheckAutoRenewEditor()
        {
            string encryptedReceipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
            if (encryptedReceipt != null)
            {
                return registerAndDecodeReceipt(null, Decrypt(encryptedReceipt), true, false, true, false) && checkOfflineSubscriptionEditor();
            }
            return false;
        }
        public bool CheckAutoRenewBusiness()
        {
            string encryptedReceipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
            if (encryptedReceipt != null)
            {
                return registerAndDecodeReceipt(null, Decrypt(encryptedReceipt), true, false, false, true) && checkOfflineSubscriptionBusiness();
            }
            return false;
        }
        /// <summary>
        /// Purchase methods clear the flags and set the one for this product, so the later receipt
        /// validation looks for it, then start the purchase. If the product is still null, for
        /// example not yet loaded from the store, a modal alert is shown instead.
        /// </summary>
        public static void  PurchaseViewer()
        {
            SubscriptionsFalse();
            SubscriptionForViewer = true;
            if (AppDelegate.mppPlusProduct != null)
            {
                Instance.iap.PurchaseProduct(AppDelegate.mppPlusProduct);
            }
            else
            {
                NSAlert d = new NSAlert {MessageText = "Error: could not access in app product info from App Store. Try again later"};
                d.RunModal();
            }
        }
        public static void PurchaseEdtior()
        {
            SubscriptionsFalse();
            SubscriptionForEditor = true;
            if (AppDelegate.editorProduct  != null)
            {
                Instance.iap.PurchaseProduct(AppDelegate.editorProduct);
            }
            else
            {
                NSAlert d = new NSAlert { MessageText = "Error: could not access in app product info from App Store. Try again later" };
                d.RunModal();
            }
        }
        public static void  PurchaseBusiness()
        {
            SubscriptionsFalse();
            SubscriptionForBusiness = true;
            if (AppDelegate.businessProduct != null)
            {
                Instance.iap.PurchaseProduct(AppDelegate.businessProduct);
            }
            else
            {
                NSAlert d = new NSAlert { MessageText = "Error: could not access in app product info from App Store. Try again later" };
                d.RunModal();
            }
        }
        /// <summary>
        /// Restore methods reset the restore dialog state, select one product flag and ask the
        /// manager to restore before showing the dialog. Later steps advance the dialog through its
        /// State.
        /// </summary>
        public static void  RestoreViewer()
        {
            RestoreInfoDialog.Instance.State = RestoreStateEnum.None;
            SubscriptionsFalse();
            SubscriptionForViewer = true;
            Instance.iap.Restore();
            RestoreInfoDialog.Instance.showDialog();
        }
        public static void RestoreEditor()
        {
            RestoreInfoDialog.Instance.State = RestoreStateEnum.None;
            SubscriptionsFalse();
            SubscriptionForEditor = true;
            Instance.iap.Restore();
            RestoreInfoDialog.Instance.showDialog();
        }
        public static void RestoreBusiness()
        {
            RestoreInfoDialog.Instance.State = RestoreStateEnum.None;
            SubscriptionsFalse();
            SubscriptionForBusiness = true;
            Instance.iap.Restore();
            RestoreInfoDialog.Instance.showDialog();
        }
       
        //*****************************
        //purchase or restore if(transaction == null) => called for settings page check offline auto-renew
        private bool registerAndDecodeReceipt(SKPaymentTransaction tranzaction, string base64Receipt, bool silent, bool forViewer, bool forEditor, bool forBusiness)
        {
            // At least one product flag is required. With a transaction, its product id must match
            // each flag that is set, so in practice one flag is set. For example, forEditor with a
            // viewer transaction returns false before any network call.
            if (forViewer == false && forEditor == false && forBusiness == false)
            {
                return false;
            }
            if (tranzaction != null && tranzaction.Payment != null)
            {
                if (forViewer && tranzaction.Payment.ProductIdentifier != AppDelegate.mppPlusId)
                {
                    return false;
                }
                if (forEditor && tranzaction.Payment.ProductIdentifier != AppDelegate.editorId)
                {
                    return false;
                }
                if (forBusiness && tranzaction.Payment.ProductIdentifier != AppDelegate.businessId)
                {
                    return false;
                }
            }
            // The request body is JSON with the base64 receipt and the shared secret, joined from
            // two parts with argument {2} placed before {1}. ASCII encoding fits because the JSON
            // and base64 text are ASCII.
            byte[] json = System.Text.Encoding.ASCII.GetBytes(String.Format("{{\"receipt-data\" : \"{0}\", \"password\" : \"{2}{1}\"}}", base64Receipt, "<SHARED_SECRET_PART_2>", "<SHARED_SECRET_PART_1>"));
            WebRequest request = HttpWebRequest.Create("https://buy.itunes.apple.com/verifyReceipt");
            request.Method = "POST";

            //try for production environment                           
            try
            {
                // A failure writing to the production endpoint is only reported, unless silent.
                // Execution goes on to the response read, and a failure there sends the request to
                // the sandbox.
                using (Stream st = request.GetRequestStream())
                {
                    st.Write(json, 0, json.Length);
                }
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        NSAlert d = new NSAlert { MessageText = "Could not connect to Store. Please try again later. Error: " + ex.Message };
                        d.RunModal();
                    });
                }
            }

            JObject jobj = null;
            try
            {
                string responseString = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                jobj = JObject.Parse(responseString);
                // A non-zero status from production, or a failed read or parse, falls through to
                // the sandbox endpoint with the same body.
                if (jobj == null || jobj["status"].ToString() != "0")
                {
                    throw new Exception();
                }
            }
            catch (Exception e)
            {
                    request = WebRequest.Create("https://sandbox.itunes.apple.com/verifyReceipt");
                    request.Method = "POST";
                    try
                    {
                        using (Stream st = request.GetRequestStream())
                        {
                            st.Write(json, 0, json.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!silent)
                        {
                            this.InvokeOnMainThread(delegate
                            {
                                NSAlert d = new NSAlert { MessageText = "Could not connect to Store. Please try again later. Error: " + ex.Message };
                                d.RunModal();
                            });
                        }
                    }
                    try
                    {
                        string responseString = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd();
                        jobj = JObject.Parse(responseString);
                        // The sandbox response is kept whatever its status. The status is checked
                        // once below for whichever endpoint answered.
                        if (jobj == null)
                        {
                            throw new Exception("receipt status " );
                        }
                    }
                    catch (Exception exep)
                    {
                        if (!silent)
                        {
                            this.InvokeOnMainThread(delegate
                            {
                                NSAlert d = new NSAlert { MessageText = "Receipt validation for purchase failed. Error: " + exep.Message };
                                d.RunModal();
                            });
                        }
                        // A failed sandbox read or parse ends validation with false.
                        return false;
                    }
            }


            if (jobj["status"].ToString() != "0")
            {
                if (!silent)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        NSAlert d = new NSAlert { MessageText = "Receipt validation for purchase failed. Validation service returned: " + jobj["status"].ToString() };
                        d.RunModal();
                    });
                }
                return false;
            }
            //well - we just checked it is valid and signed by Apple
            // check also bundle_id
            // the working bundle_id is in jobj["receipt"]["bundle_id"]  in the success response
            if (jobj["receipt"]["bundle_id"].ToString() != NSBundle.MainBundle.BundleIdentifier )
            {
                // A receipt issued for another bundle identifier ends the process with exit code
                // 173.
                Environment.Exit(173);
            }

            // Picks one entry per product from latest_receipt_info. An entry whose transaction_id
            // matches the given transaction wins and stops the scan; otherwise the entry with the
            // largest expires_date_ms is kept. For example, viewer entries expiring at 1000 and
            // 2000 keep the 2000 one. The break leaves the whole loop, so later entries are not
            // examined.
            JArray latestInfo = (jobj["latest_receipt_info"] as JArray);
            JObject viewrProduct = null;
            JObject editorProduct = null;
            JObject businessProduct = null;

            long ultimateDataViewer = 0;
            long ultimateDataEditor = 0;
            long ultimateDataBusiness = 0;

            if (latestInfo != null)
            {
                foreach (JObject item in latestInfo)
                {
                    if (item["product_id"].ToString() == mppPlusId)
                    {
                        if (tranzaction != null && item["transaction_id"].ToString() == tranzaction.TransactionIdentifier)
                        {
                            viewrProduct = item;
                            break;
                        }
                        if (Int64.Parse(item["expires_date_ms"].ToString()) > ultimateDataViewer)
                        {
                            ultimateDataViewer = Int64.Parse(item["expires_date_ms"].ToString());
                            viewrProduct = item;
                        }

                    }
                    if (item["product_id"].ToString() == editorId)
                    {
                        if (tranzaction != null && item["transaction_id"].ToString() == tranzaction.TransactionIdentifier)
                        {
                            editorProduct = item;
                            break;
                        }
                        if (Int64.Parse(item["expires_date_ms"].ToString()) > ultimateDataEditor)
                        {
                            ultimateDataEditor = Int64.Parse(item["expires_date_ms"].ToString());
                            editorProduct = item;
                        }

                    }
                    if (item["product_id"].ToString() == businessId)
                    {
                        if (tranzaction != null && item["transaction_id"].ToString() == tranzaction.TransactionIdentifier)
                        {
                            businessProduct = item;
                            break;
                        }
                        if (Int64.Parse(item["expires_date_ms"].ToString()) > ultimateDataBusiness)
                        {
                            ultimateDataBusiness = Int64.Parse(item["expires_date_ms"].ToString());
                            businessProduct = item;
                        }

                    }
                }
            }

            // A requested product with no entry means it was not purchased. Unless silent, an
            // alert is shown and the restore dialog is closed on the main thread.
            if (forViewer && viewrProduct == null)
            {
                if (!silent)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        NSAlert d = new NSAlert { MessageText = lang.ValueForKey("kSubscription_MAC_AdvViewNoPurchased") };
                        d.RunModal();
                        RestoreInfoDialog.Instance.Close();
                    });
                }
                return false;
            }
            if (forEditor && editorProduct == null)
            {
                if (!silent)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        NSAlert d = new NSAlert { MessageText = string.Format(lang.ValueForKey("kSubscription_MAC_NoPurchased"), "Standard", "Standard", "Standard") };
                        d.RunModal();
                        RestoreInfoDialog.Instance.Close();
                    });
                }
                return false;
            }
            if (forBusiness && businessProduct == null)
            {
                if (!silent)
                {
                    this.InvokeOnMainThread(delegate
                    {
                        NSAlert d = new NSAlert { MessageText = string.Format(lang.ValueForKey("kSubscription_MAC_NoPurchased"), "Business", "Business", "Business") };
                        d.RunModal();
                        RestoreInfoDialog.Instance.Close();
                    });
                }
                return false;
            }
            // The chosen entry is saved encrypted under "mpp+" as "product_id expires_date_ms
            // is_trial_period", for example an id, 2000, false. All three products share that key,
            // so with several flags set the business entry, written last, remains.
            if (forViewer)
            {
                string plus = "";
                plus += viewrProduct["product_id"].ToString() + " " + viewrProduct["expires_date_ms"].ToString() + " " + viewrProduct["is_trial_period"].ToString();
                Foundation.NSUserDefaults.StandardUserDefaults.SetString(Encrypt(plus), "mpp+");
            }
            if (forEditor)
            {
                string edit = "";
                edit += editorProduct["product_id"].ToString() + " " + editorProduct["expires_date_ms"].ToString() + " " + editorProduct["is_trial_period"].ToString();
                Foundation.NSUserDefaults.StandardUserDefaults.SetString(Encrypt(edit), "mpp+");

            }
            if (forBusiness)
            {
                string business = "";
                business += businessProduct["product_id"].ToString() + " " + businessProduct["expires_date_ms"].ToString() + " " + businessProduct["is_trial_period"].ToString();
                Foundation.NSUserDefaults.StandardUserDefaults.SetString(Encrypt(business), "mpp+");
            }
            
            // The latest receipt is stored encrypted, and the CheckAutoRenew methods decrypt and
            // resend it. Synchronize flushes the defaults before true is returned.
            Foundation.NSUserDefaults.StandardUserDefaults.SetString(  Encrypt(jobj["latest_receipt"].ToString()), "latest_receipt");
            Foundation.NSUserDefaults.StandardUserDefaults.Synchronize();
            return true;
        }
        #region cryto
        /// <summary>
        /// Encrypts UTF-8 text with Rijndael using the static key and vector, then base64-encodes
        /// the result so it can be kept as a user-defaults string. Decrypt reverses this when the
        /// stored receipt is read back.
        /// </summary>
        public static string Encrypt(string unencrypted)
        {
            return Convert.ToBase64String(Transform(System.Text.Encoding.UTF8.GetBytes(unencrypted), new RijndaelManaged().CreateEncryptor(key, vector)));
        }
        #endregion
        #endregion
    }
}
