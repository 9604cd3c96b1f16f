/*
 * Sets up the Mac application's delegate state at launch and provides the static helpers that
 * later code uses for licensing, subscriptions, preferences and diagnostics. The constructor runs
 * a fixed sequence: TLS and key-value store setup, account tracking, config and product key, OS
 * version flags, analytics, the crash handler, mode flags, language and cloud setup, then license
 * validation and a background trial-day lookup. Preference properties read and write
 * NSUserDefaults directly, and several of them write a default the first time they are read.
 * Subscription and licensing helpers change the shared HPPMode and ProjectIsEditable flags and
 * then refresh every open MyDocument on the main thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using AppKit;
using CoreFoundation;
using Foundation;
using Velvario.Crypto;
using Velvario.ProjectMac.ContextMenus;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.KeyValueStore;
using Velvario.ProjectMac.Settings;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.License;
using Velvario.WebViewCommunication;
using Nevron.Nov.Host.Mac;
using Exceptionless;
using System.Net;
using System.Diagnostics;
using System.Net.Sockets;
using CollaborationService.Shared;
using Microsoft.AppCenter.Crashes;
using System.Text;
using Microsoft.AppCenter;
using GarnoRen.src;

namespace Velvario.ProjectMac
{
	public partial class AppDelegate : NSApplicationDelegate
	{
		/// <summary>
		/// Created eagerly with each AppDelegate instance, before the constructor body runs.
		/// </summary>
		public PrinoZa.Drive365OnlineUsersClient Drive365OnlineUsersClientInstance = new PrinoZa.Drive365OnlineUsersClient (true);

        public AppDelegate () 
		{
			// The compound assignment adds TLS 1.2 to whatever protocols are already enabled
			// instead of replacing them.
			System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
			MacKeyValueStoreFactory.Register();

			// The handler is attached before OnApplicationBoot so that any
			// AccountTrackingIdChanged raised during boot reaches it.
			ValdeTra.src.support.Tracking.AccountTrackingManager.Instance.AccountTrackingIdChanged += this.AccountTrackingIdChanged;
			ValdeTra.src.support.Tracking.AccountTrackingManager.Instance.OnApplicationBoot();

            // Read settings from xml if present
            AppConfig.Initialise();

            // A key supplied by the XML config overrides the stored key and is persisted
            // immediately.
            if (!string.IsNullOrEmpty(AppConfig.ProductKey))
            {
                LicenseSettings.SaveKey(AppConfig.ProductKey);
            }

            #region + IsMojaveOrHigher

			// Matches 10.14 and later 10.x releases, plus any major version from 11 up. For
			// example, 10.13 leaves the flag false, while 10.15 and 11.2 set it.
			if ((NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major == 10 && NSProcessInfo.ProcessInfo.OperatingSystemVersion.Minor >= 14) || NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 11)
            {
                IsMojaveOrHigher = true;
            }

            #endregion

            #region + IsCatalinaOrHigher

			// Same pattern as the check above, with minor 15 as the 10.x threshold, so 10.14 sets
			// only the Mojave flag.
			if ((NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major == 10 && NSProcessInfo.ProcessInfo.OperatingSystemVersion.Minor >= 15) || NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 11)
            {
                IsCatalinaOrHigher = true;
            }

            #endregion

            #region + IsMonterayOrHigher

            // From major version 11 on, only the major number is compared, so no minor check is
            // needed here.
            if (NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 12)
            {
                IsMonterayOrHigher = true;
            }

            #endregion

            #region + IsVenturaOrHigher

            if (NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 13)
            {
                IsVenturaOrHigher = true;
            }

            #endregion

            #region + IsSonomaOrHigher

            if (NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major >= 14)
            {
                IsSonomaOrHigher = true;
            }

            #endregion

			HTrack.Init();
			HTrack.TrackEvent(HTrack.Events.HPM_OpenApp);

			MPPFile.MppEncryption = new MppEncryption();

            IsProjectViewer = false;
            IsProjectPlan = true;

            // Every unhandled exception is reported to tracking. Objects that are not Exceptions
            // are logged only as a generic event.
            AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
            {
				if (e.ExceptionObject is Exception)
					ValdeTra.src.support.Tracking.Tracking.TrackError((Exception)e.ExceptionObject);
				else
					ValdeTra.src.support.Tracking.Tracking.TrackEvent ("UnknownUnhandledException");
					
                // The error dialog is shown only in HPPMode. A non-Exception object is passed to
                // it as null.
                if (HPPMode)
                    MainClass.ShowErrorDialogAndSave(e.ExceptionObject is Exception ? e.ExceptionObject as Exception : null);
            };


            // Runs before HPPMode and the other mode flags are assigned, and reads only
            // NSUserDefaults.
            SetAutoSaveValues();

            HPPMode = true;
            ProjectIsEditable = true;
            ApplicationName = "Project Plan 365 for Mac";
            UPS = true;

			MacContextMenuManager.Instance.Setup();

            MacUtils.RefreshCultureInfo();
            MPPFile.AppPath = NSBundle.MainBundle.BundlePath + "/Contents/Resources/";

            InitLang();
            SetupFieldsInPCL();
            initClouds();            

            // Registering the code-pages provider makes legacy code-page encodings available
            // through Encoding.GetEncoding for the rest of the process.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            #region + First Run Logic

            // The default is written only when no value exists, so a date format the user has
            // already chosen is kept.
            if (NSUserDefaults.StandardUserDefaults.ValueForKey(new NSString("dateFormat")) == null)
            {
                NSUserDefaults.StandardUserDefaults.SetInt(8, "dateFormat");
            }
            #endregion


            GlobalMac.InitFields();

            #region + License Handling
            // The config is read again here, so a key present now overrides the stored key before
            // validation.
            AppConfig.ReadProductKey();

            var productKey = LicenseSettings.ReadKey();
            if (!string.IsNullOrEmpty(AppConfig.ProductKey))
            {
                productKey = AppConfig.ProductKey;
				LicenseSettings.SaveKey(productKey);
            }
            // Only a missing key gets a built-in default key, chosen by mode. An empty stored
            // string is not null and skips this. productKey still holds the earlier value after
            // SaveKey, so the checks below compare against it.
            if( productKey == null)
            {
				if (HPPMode)
				{
					LicenseSettings.SaveKey("IKRLIRZSIPAF");
				}
				else
				{
					LicenseSettings.SaveKey("020SB9B0S7AX");
				}
            }
            // Certain stored keys are swapped for the built-in key that matches the current mode.
            if (productKey == "HJRJIQHJIOZE" && HPPMode == true)
            {
				LicenseSettings.SaveKey("IKRLIRZSIPAF");
            }
            if (productKey == "Z1RXG89HX6HW" && HPPMode == false)
            {
				LicenseSettings.SaveKey("020SB9B0S7AX");
            }

            // On first run the install date is stored as the number of seconds between
            // DateTime.MinValue and now. The value is passed through Encrypt before it is saved
            // under "InstallDateEnc".
            if (LicenseSettings.InstallDate() == DateTime.MinValue)
            {
                double val = (DateTime.Now - DateTime.MinValue).TotalSeconds;
                NSUserDefaults.StandardUserDefaults.SetString(Encrypt(val.ToString()), "InstallDateEnc");
            }

			// Now validate license
			var key = Enterprise || InStore ? "" : LicenseSettings.ReadKey ();

			LicenseLogic.ProductType ptype;
			if (HPPMode)
			{
				ptype = LicenseLogic.ProductType.PRO;
			}
			else
			{
				ptype = LicenseLogic.ProductType.BASIC;
			}

			LicenseLogic.VersionType pversion = LicenseLogic.CurrentVersion;

			var rtype = Enterprise || InStore ? LicenseLogic.RestrictionType.ENTERPRISE : LicenseLogic.RestrictionType.DEFAULT_;

			// The result is kept in the shared license field, which LogAboutInfo later reads.
			license = GetLicenseLogic(key, ptype, pversion, rtype);
			#endregion 

			UPSHelper.Instance.InitGlobalSettings(true);

			ErixLocalBridge.Setup(new ErixLocalAppBridge ());
			TeamSchedulingHelpers.SetupTeamScheduling();

            // Started without being awaited. TrialDaysValue keeps its previous value until the
            // lookup finishes.
            Task.Run(RetrieveTrialDaysAsync);
        }

		/// <summary>
		/// The value is written from a thread-pool task and read from UI code, so both accessors
		/// take the same lock.
		/// </summary>
		public static int TrialDaysValue
        {
			get
			{
				
				lock (trialDaysValueLock)
				{
					return _trialDaysValue;
				}
			}
            
            set
            {
				lock (trialDaysValueLock)
				{
					_trialDaysValue = value;
                }
            }
        }

        /// <summary>
        /// GetTrialDays is synchronous, so it is moved to the thread pool. The assignment goes
        /// through the locked setter.
        /// </summary>
        async Task RetrieveTrialDaysAsync()
        {
			// Run the long synchronous function on the thread pool
			TrialDaysValue = await Task.Run(() => UPSHelper.Instance.GetTrialDays());
        }

        /// <summary>
        /// Fills placeholder {0} of the localized string with the current trial days. For example,
        /// "{0} days left" with 14 gives "14 days left".
        /// </summary>
        public static string GetReplacedTextWithTrialDuration(string key)
        {
            return string.Format(lang.ValueForKey(key), TrialDaysValue );
        }

		public static bool EnableLocalLogs
		{
			get
			{
				return NSUserDefaults.StandardUserDefaults.BoolForKey ("EnableLocalLogs");
			}
			set
			{
				NSUserDefaults.StandardUserDefaults.SetBool (value, "EnableLocalLogs");
			}
		}

		public static string LocalLogsFilePath
		{
			get
			{
				// Seeds an empty string on first read, so the getter returns "" rather than null
				// when no path has been set.
				if (NSUserDefaults.StandardUserDefaults.StringForKey ("LocalLogsFilePath") == null)
					NSUserDefaults.StandardUserDefaults.SetString ("", "LocalLogsFilePath");
				
				return NSUserDefaults.StandardUserDefaults.StringForKey ("LocalLogsFilePath");
			}
			set
			{
				NSUserDefaults.StandardUserDefaults.SetString (value, "LocalLogsFilePath");
			}
		}

		public static bool TrackingErrorsEnabled
		{
			get
			{
				// When the key is absent, crash tracking is enabled and that choice is persisted
				// before it is read back.
				if (NSUserDefaults.StandardUserDefaults[TRACKING_TRACK_CRASHES_STRING] == null)
					NSUserDefaults.StandardUserDefaults.SetBool(true, TRACKING_TRACK_CRASHES_STRING);

				return NSUserDefaults.StandardUserDefaults.BoolForKey(TRACKING_TRACK_CRASHES_STRING);
			}
			set
			{
				NSUserDefaults.StandardUserDefaults.SetBool(value, TRACKING_TRACK_CRASHES_STRING);
			}
		}

		public static bool TrackingEventsEnabled
		{
			get
			{
				// Event tracking also defaults to enabled and is persisted on first read.
				if (NSUserDefaults.StandardUserDefaults[TRACKING_TRACK_EVENTS_STRING] == null)
					NSUserDefaults.StandardUserDefaults.SetBool(true, TRACKING_TRACK_EVENTS_STRING);

				return NSUserDefaults.StandardUserDefaults.BoolForKey(TRACKING_TRACK_EVENTS_STRING);
			}
			set
			{
				NSUserDefaults.StandardUserDefaults.SetBool(value, TRACKING_TRACK_EVENTS_STRING);
			}
		}

        public static bool AutosaveErrorAlertSuppressed
        {
            get
            {
                // Defaults to not suppressed, so the autosave error alert is shown until the user
                // turns it off.
                if (NSUserDefaults.StandardUserDefaults[AUTOSAVE_ERROR_ALERT_SUPPRESSED_STRING] == null)
                    NSUserDefaults.StandardUserDefaults.SetBool(false, AUTOSAVE_ERROR_ALERT_SUPPRESSED_STRING);

                return NSUserDefaults.StandardUserDefaults.BoolForKey(AUTOSAVE_ERROR_ALERT_SUPPRESSED_STRING);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetBool(value, AUTOSAVE_ERROR_ALERT_SUPPRESSED_STRING);
            }
        }

        public static string GetRole()
        {
            // Besides READONLY, an underlying enum value of 0 also counts as read-only. Every
            // other mode is reported as "Editor".
            if (LicenseMode == LicenseModeEnum.READONLY || (int)LicenseMode == 0)
                return "Read Only";
            else
                return "Editor";
        }

        public static string GetPlan()
        {
            // Returns an empty string when the user is not logged in or no subscription response
            // has been received.
            if(UPSHelper.Instance.IsLoggedIn())
                if(UPSHelper.Instance.SubscriptionResponse != null)
                    return UPSHelper.Instance.SubscriptionResponse.TeamType;
            return "";
        }

        /// <summary>
        /// Validation is tried first as MAC64 and then as MAC with the same inputs. If both fail,
        /// the MAC64 result is returned, so callers always get an instance and must check IsValid
        /// themselves.
        /// </summary>
        public static LicenseLogic GetLicenseLogic(string lkey, LicenseLogic.ProductType ptype, LicenseLogic.VersionType pversion, LicenseLogic.RestrictionType pRestriction)
        {
            var ret = new LicenseLogic(lkey, LicenseLogic.PlatformType.MAC64, LicenseLogic.ApplicationType.MPP, ptype, pversion, pRestriction, LicenseSettings.InstallDate(), 0);
            if (!ret.IsValid())
            {
                var oldLicense = ret;
                ret = new LicenseLogic(lkey, LicenseLogic.PlatformType.MAC, LicenseLogic.ApplicationType.MPP, ptype, pversion, pRestriction, LicenseSettings.InstallDate(), 0);
                if (!ret.IsValid())
                {
                    ret = oldLicense;
                }
            }
            return ret;
        }

        /// <summary>
        /// IntForKey returns 0 for a missing key, so 30 minutes is written on first run. A user who
        /// disabled autosave keeps 0.
        /// </summary>
        void SetAutoSaveValues()
        {
            var autoSaveTimer = NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveMinutes");
            var autoSaveDisabled = NSUserDefaults.StandardUserDefaults.BoolForKey("AutoSaveDisabledByUser");
            if (autoSaveTimer == 0 && autoSaveDisabled == false)
                NSUserDefaults.StandardUserDefaults.SetInt(30, "AutoSaveMinutes");
        }

        /// <summary>
        /// Toggles every top-level menu except the one whose title contains "Project Plan 365",
        /// which stays usable either way.
        /// </summary>
        public static void SetMenuItems(bool menuState)
        {
            foreach (var menuGroup in NSApplication.SharedApplication.MainMenu.Items)
                if (!menuGroup.Title.Contains("Project Plan 365"))
                    menuGroup.Enabled = menuState;
        }

        /// <summary>
        /// The three subscription checks are independent, not else-if, so more than one branch can
        /// run. Mode flags are assigned in branch order, so if the viewer and business checks both
        /// pass, HPPMode ends up true.
        /// </summary>
        void DisplayMessageAfterBuy()
        {
            if (SubscriptionForEditor && EditorSubscriptionValid(false))
            {
                InvokeOnMainThread(() =>
                {
                    // close purchase windows
                    PurchaseEditorSubscriptionWindow.Instance.Close();

                    // new license
                    EnableMppPlus();

                    // restored popup
                    new NSAlert { MessageText = string.Format(lang.ValueForKey("kSubscription_MAC_RestoredSuccessfully"), "Standard")
                    }.RunModal();

					StoreSubscribeProjectPlanDialog.Instance.Close();

                    // A store purchase made without an account triggers sign-up. Otherwise it is
                    // linked to the existing account.
                    if (!UPSHelper.Instance.IsLoggedIn())
                    {
                        UPSHelper.Instance.SignUp(true);
                    }
                    else
                    {
						UPSHelper.Instance.AddStoreSubscriptionToUps();
                    }

                    if (!AppDelegate.IsProjectPlan)
                    {
                        new NSAlert
                        {
                            MessageText = lang.ValueForKey("kSubscription_MAC_RestartTheApp")
                        }.RunModal();
                    }
                });
                HPPMode = true;
                ProjectIsEditable = true;
            }
            if (SubscriptionForViewer && MppPlusSubscriptionValid(false))
            {
                InvokeOnMainThread(() =>
                {
					StoreSubscribeAdvancedViewer.Instance.Close();
                    new NSAlert
                    {
                        MessageText = lang.ValueForKey("kSubscription_MAC_AdvViewRestoredSuccessfully")
                    }.RunModal();
					UPSHelper.Instance.AddStoreSubscriptionToUps();

                    EnableMppPlus();
                });
                HPPMode = false;
                ProjectIsEditable = false;
            }
            // Business mode is flagged before the UI work, so code running in the main-thread
            // block already sees it.
            if (SubscriptionForBusiness && BusinessSubscriptionValid(false))
            {
                BusinessSubscriptionMode = true;
                InvokeOnMainThread(delegate
                {
                    // close purchase windows
                    PurchaseEditorSubscriptionWindow.Instance.Close();

                    EnableMppPlus();

                    // restored popup
                    new NSAlert
                    {
                        MessageText = string.Format(lang.ValueForKey("kSubscription_MAC_RestoredSuccessfully"), "Business")
                    }.RunModal();

					StoreSubscribeProjectPlanDialog.Instance.Close();

                    if (!UPSHelper.Instance.IsLoggedIn())
                    {
						UPSHelper.Instance.SignUp(true);
                    }
                    else
                    {
						UPSHelper.Instance.AddStoreSubscriptionToUps();
                    }
                });
                HPPMode = true;
                ProjectIsEditable = true;
            }
        }

        /// <summary>
        /// Strips the trial banner, trial data and button states from every open document, then
        /// re-enables the menus.
        /// </summary>
        public void RemoveTrial()
        {
            foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
            {
                // The view is removed only if it is currently attached to a superview.
                if (doc.TrialController.View.Superview != null)
                    doc.TrialController.View.RemoveFromSuperview();
                doc.RemoveTrialInformation();
                doc.RefreshEnableDisableButtons();
            }
			EnableAllMenuItems();
        }

        /// <summary>
        /// AllowLastSave stays true while the prompt and closing run, and it is reset on every path
        /// that returns. Terminate is called directly when no document has unsaved changes outside
        /// task-update mode.
        /// </summary>
        public static void CloseInEnforcement()
        {
            AllowLastSave = true;
            if (NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Any(doc => doc.ChangesWereMade && !doc.IsInTaskUpdateMode))
            {
                NSAlert alert = new NSAlert() 
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "You have documents with unsaved changes. Do you want to review these changes before quitting?",
                    InformativeText = "Your changes will be lost if you don't save them."
                };           
                alert.AddButton("Save");
                alert.AddButton("Cancel");
                alert.AddButton("Don't save");
                var alertResult = alert.RunModal();
                
                bool foundCollabRunning = false;

                // Save saves and closes each normal document. Documents in task-update mode are
                // not saved; instead the collaboration session is disconnected once, however many
                // such documents exist.
                if (alertResult == (int)NSAlertButtonReturn.First)
                {
                    foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
                    {
                        if (!doc.IsInTaskUpdateMode)
                        {
                            doc.WindowForSheet?.MakeKeyAndOrderFront(null);
                            doc.SaveBeforeClosingEnforcementDialog();
                            doc.Close();
                        }
                        else if (!foundCollabRunning)
                        {
                            AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
                            foundCollabRunning = true;
                        }
                        
                    }
                    NSApplication.SharedApplication.Terminate(null);
                }
                // Don't save closes normal documents without saving and handles collaborative
                // documents the same way as Save.
                if (alertResult == (int)NSAlertButtonReturn.Third)
                {
                    foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
                    {
                    if (!doc.IsInTaskUpdateMode)
                    {
                        doc.Close();
                    }
                    else if (!foundCollabRunning)
                    {
                        AlveTra.Collaborative_Gantt_Chart.CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
                        foundCollabRunning = true;
                    }
                    }
                    NSApplication.SharedApplication.Terminate(null);
                }
                // Cancel re-shows the enforcement dialog and returns without quitting.
                if (alertResult == (int)NSAlertButtonReturn.Second)
                {
                    UPSHelper.Instance.ShowEnforcementDialog();
                    AllowLastSave = false;
                    return;
                }
            }
            else
                NSApplication.SharedApplication.Terminate(null);
            AllowLastSave = false;
        }

        /// <summary>
        /// The license is applied synchronously. The per-document refresh is queued on the main
        /// queue, so RefreshUI can run before the documents are updated.
        /// </summary>
        public static void EnableMppPlus()
        {
			var appDelegate = Instance;
			appDelegate.SetLicense();

            CoreFoundation.DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
                {
                    doc.RefreshMppPlusLockIcons(true, true);
                    // Assigning CurrentTab to itself runs its setter again for the current tab
                    // after the license change.
                    doc.CurrentTab = doc.CurrentTab;
                }
            });
			UPSHelper.Instance.RefreshUI ();
        }
		
        /// <summary>
        /// Each document switches mode and is closed. The save alert is requested unless the trial
        /// has not started, and the flag is cleared afterwards. A fresh untitled document is then
        /// opened so a window remains.
        /// </summary>
        public void ChangeModeForEachDocument()
        {
			BeginInvokeOnMainThread(delegate
			{
				foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
				{
					doc.ChangeMode();
                    if (!UPSHelper.Instance.IsTrialNotStarted())
                    {
                        ShouldDisplaySaveAlert = true;
                    }
					doc.Close();
				}
                ShouldDisplaySaveAlert = false;
				NSError error;
				NSDocumentController.SharedDocumentController.OpenUntitledDocument(true, out error);
			});           
        }

        /// <summary>
        /// Queued to the main thread. The save alert flag is set before each close and is left set
        /// afterwards.
        /// </summary>
        public void CloseAllDocuments()
        {
            BeginInvokeOnMainThread(delegate
            {
                foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
                {
                    ShouldDisplaySaveAlert = true;
                    doc.Close();
                }
            });
        }

        public bool IsDrive365FileIsOpened()
        {
            var retVal = false;
            foreach (MyDocument doc in (NSDocumentController.SharedDocumentController as MyDocumentController).Documents)
            {
                // The comparison ignores case. Documents without a location or cloud consumer are
                // skipped, and the loop stops at the first match.
                if (doc.fileLocation != null && doc.fileLocation.cloudConsumer != null && doc.fileLocation.cloudConsumer.ToLower() == "drive365")
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Writes a block of product, license, OS and machine details to the local log. A trial
        /// license logs an empty key and the token is masked. Failures reading the machine name or
        /// writing the log are swallowed.
        /// </summary>
        static void LogAboutInfo()
        {
            var productKey = LicenseSettings.ReadKey();

            // Do not show key if license result = Trial
            if (license.Result == LicenseLogic.LicenseType.TRIAL)
            {
                productKey = "";
            }

			string machineName = "";
			try
			{ 
				machineName = NSHost.Current.LocalizedName;
			}
			catch {
			}

            String licenseType, licenseMode, licenseName, licenseDates;
            AboutWindowVelvario.GetLicenseInfo(out licenseType, out licenseMode, out licenseName, out licenseDates);

			try
			{
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine("------------------------------------------------------------");
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("Product Name: {0} ", ApplicationName));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("Product Version: {0}", NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")]));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Type: {0}", licenseType));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Mode: {0}", licenseMode));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Name: {0}", licenseName));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Dates: {0}", licenseDates));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Email: {0}", UPSHelper.Instance.Email??""));
                ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Token: {0}", string.IsNullOrEmpty(UPSHelper.Instance.Token) ? "" : "********"));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("License Key: {0}", productKey));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("OS: {0}", "Mac OSX " + NSProcessInfo.ProcessInfo.OperatingSystemVersionString));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("Framework Version: {0}", Environment.Version));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("Machine Name: {0}", machineName));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine(String.Format("User Name: {0}", Environment.UserName));
				ValdeTra.src.support.Tracking.Tracking.WriteLocalLogLine("------------------------------------------------------------");
			}
			catch (Exception)
			{
			}
        }

		/// <summary>
		/// The process section and the document section have separate try blocks, so a failure in
		/// one still lets the other add its lines. A failure partway through a section drops only
		/// the rest of that section. Each line ends with \r\n.
		/// </summary>
		public static string GetAdditionalErrorInfo()
		{
			string additionalInfo = String.Empty;

			try
			{
				try
				{
					var process = Process.GetCurrentProcess();

					var processDetailsUPtime = "App Uptime: " + (DateTime.UtcNow - process.StartTime.ToUniversalTime()).ToString();
					additionalInfo += processDetailsUPtime + "\r\n";

					var processDetailsTotalCPUTime = "Total CPU Time: " + process.TotalProcessorTime.ToString();
					additionalInfo += processDetailsTotalCPUTime + "\r\n";

					// Bytes are divided by 1024 twice. For example, 157286400 bytes gives
					// "150.00".
					var processDetailsWorkingSetMB = "Working Set (MB): " + ((process.WorkingSet64 / 1024.0) / 1024.0).ToString("0.00");
					additionalInfo += processDetailsWorkingSetMB + "\r\n";

					var processDetailsPeakWorkingSetMB = "Peak Working Set (MB): " + ((process.PeakWorkingSet64 / 1024.0) / 1024.0).ToString("0.00");
					additionalInfo += processDetailsPeakWorkingSetMB + "\r\n";

                    var currentdoc = MyDocument.CurrentDocument;
                    if (currentdoc != null)
                        additionalInfo += string.Format("ActiveView: {0} ({1})\r\n", currentdoc.mppFile.ActiveViewData.ScreenType.ToString(), currentdoc.mppFile.ActiveViewData.Name);
				}
				catch (Exception)
				{
				}

				try 
				{
					var currentDoc = MyDocument.CurrentDocument;

					if (currentDoc != null && currentDoc.mppFile != null)
					{
                        var mppFile = currentDoc.mppFile;
						// A file counts as new when the MPP file says so or its path ends in
						// ".dat".
						additionalInfo += string.Format("Is New: {0}\r\n", mppFile.IsNewFile || currentDoc.fileLocation?.FullPath?.EndsWith(".dat") == true);
						additionalInfo += string.Format("From HPP: {0}\r\n", mppFile.IsFromHPP);
						// A missing consumer shows "None", and "url" is rewritten to "None", so a
						// URL-sourced file reads as no cloud.
						additionalInfo += string.Format("Cloud: {0}\r\n", currentDoc.fileLocation?.cloudConsumer?.Replace("url", "None") ?? "None");

                        additionalInfo += string.Format("Tasks: {0}\r\n", mppFile.AllTasks. Count());
                        additionalInfo += string.Format("Resources: {0}\r\n", mppFile.GetAllResources().Count());
                        additionalInfo += string.Format("Assignments: {0}\r\n", mppFile.GetAllAssignments().Count());
                        additionalInfo += string.Format("Calendars: {0}\r\n", mppFile.Calendars.Count());
                    }
				}
				catch (Exception)
				{
				}
			}
			catch (Exception)
			{
			}

			return additionalInfo;
		}

        /// <summary>
        /// Folder storage is used only if the folder exists after creation. For example, "Project
        /// Plan 365 for Mac" becomes the folder name "ProjectPlan365forMac" with an
        /// "error-reporting" subfolder. Any error is printed to the console and the config is left
        /// unchanged.
        /// </summary>
        static void SetExceptionlessFolderPath(ExceptionlessConfiguration config)
        {
			try
			{
				var basePath = GlobalMac.ContainerDirectory;

				var appName = ApplicationName.Replace(" ", "").Trim();
				string folderPath = Path.Combine(basePath, appName, "error-reporting");
				if (Directory.CreateDirectory(folderPath).Exists)
					config.UseFolderStorage(folderPath);
			}
			catch (Exception ex)
			{
                Console.WriteLine(ex.ToString());
			}
        }

    }
}
