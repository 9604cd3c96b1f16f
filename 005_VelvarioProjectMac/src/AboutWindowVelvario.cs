/*
 * Shows the about window from the AboutWindowVelvario nib, with product, license, account and
 * system details in one label. AwakeFromNib sets the appearance, wires the buttons, refreshes
 * subscription state, localizes the titles and then builds the detail text. It gets the license
 * fields from the static GetLicenseInfo. GetLicenseInfo checks a UPSHelper subscription first,
 * then the perpetual license on AppDelegate.license, and otherwise falls back to an expired state.
 * It stores the mode in a static field that LicenseMode reads lazily. showDialog runs the window
 * modally until WindowWillClose stops the loop.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.License;
using Velvario.ProjectMac.NSUtils;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the nib can create it.
    /// </summary>
    [Register("AboutWindowVelvario")]
    public class AboutWindowVelvario : NSWindowController
    {
        private string copyRightText = "";
        /// <summary>
        /// Comes from the constructor and defaults to false. AwakeFromNib hides the register button
        /// whenever this is false.
        /// </summary>
        private bool _showRegisterButton;
        /// <summary>
        /// Shared by all instances. It is set at the end of a GetLicenseInfo run that completes,
        /// and LicenseMode fills it on first access while it is still null.
        /// </summary>
        private static string licenseModeStatic;

        #region Constructors
        /// <summary>
        /// Loads the controller from the nib named AboutWindowVelvario; unlike the other two
        /// constructors it does not call Initialize.
        /// </summary>
        public AboutWindowVelvario(bool showRegisterButton=false) : base("AboutWindowVelvario") {
            _showRegisterButton = showRegisterButton;
        }

        // Called when created from unmanaged code
        public AboutWindowVelvario(NativeHandle handle) : base(handle) {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AboutWindowVelvario(NSCoder coder) : base(coder) {
            Initialize();
        }

        // Shared initialization code
        void Initialize() {
        }

        /// <summary>
        /// Non-English languages replace the OK title, the window title and the warning text. The
        /// help and enter-key titles are set for every language. Appending "" turns each looked-up
        /// value into a string, and null becomes an empty string.
        /// </summary>
        public void SetLanguage() {
            //get the correct localized string

            this.copyRightText = AppDelegate.lang.HPVDictionary["kFRMAbout_Copy"] + "";

            if (AppDelegate.lang.ShortLanguage != "En") {
                this.okButton.Title = MyDocument.GetRibbonText("kOK");
                this.Window.Title = MyDocument.GetRibbonText("kHelp_About");
                this.warningLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMAbout_CopyText"] + "";
            }

            this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            this.enterKeyButton.Title = MyDocument.GetRibbonText("kEnterKey");
            // Resizes the button so a translated title of a different length fits.
            this.enterKeyButton.SizeToFit();

        }
        #endregion

        /// <summary>
        /// Once the window is loaded, passes the content scroll view to AdjustSizeIfNecessary. It
        /// then records the dialog as opened under the runtime type name, here AboutWindowVelvario.
        /// </summary>
        public override void WindowDidLoad() {
            base.WindowDidLoad();

            this.Window.AdjustSizeIfNecessary(this.contentScrollView);

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        #region Designer generated code
        [Outlet]
        AppKit.NSScrollView contentScrollView { get; set; }

        [Outlet]
        AppKit.NSTextField copyRighTextView { get; set; }

        [Outlet]
        AppKit.NSTextField detailLabel1 { get; set; }

        [Outlet]
        AppKit.NSButton enterKeyButton { get; set; }

        [Outlet]
        AppKit.NSButton helpBtn { get; set; }

        [Outlet]
        AppKit.NSImageView imageView { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSButton registerButton { get; set; }

        [Outlet]
        AppKit.NSButton subscriptionTermsButton { get; set; }

        [Outlet]
        AppKit.NSTextField warningLabel { get; set; }
        #endregion
        public override void AwakeFromNib() {
            try {
                base.AwakeFromNib();
                // On systems flagged by IsMojaveOrHigher, the content view is pinned to the light
                // Aqua appearance, so it does not follow dark mode.
                if (AppDelegate.IsMojaveOrHigher) {
                    Window.ContentView.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
                }
            } catch (Exception ex) {
                // A failure here is only written to debug output, and setup continues.
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }

            // The |= keeps the button hidden if the nib already hid it, and also hides it when
            // AppDelegate.Enterprise or AppDelegate.InStore is true.
            this.enterKeyButton.Hidden |= AppDelegate.Enterprise || AppDelegate.InStore;
            // Each click opens a new RegisterDialog without closing this window.
            this.enterKeyButton.Activated += (object sender, EventArgs e) => {
                var rw = new RegisterDialog();
                rw.showDialog();
            };

            try {
                this.helpBtn.Activated += (object sender, EventArgs e) => {
                    MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(157));
                };
                this.okButton.Activated += (object sender, EventArgs e) => {
                    Close();
                };
                // Closes this window before opening RegisterNewDialog, so the two are not shown
                // together.
                this.registerButton.Activated += (object sender, EventArgs e) => { 
                    Close();
                    var rw = new RegisterNewDialog();
                    rw.showDialog();
                };
                this.registerButton.Hidden = !_showRegisterButton;
            } catch (Exception) {
            }

            // This block and the two after it swallow errors without reporting them, so a failure
            // leaves the values from the nib.
            try {
                //if there is an subscription valid... set it:
                ((AppDelegate)NSApplication.SharedApplication.Delegate).MppPlusSubscriptionValid(false);
            } catch (Exception) {
            }
            //Language
            try {
                this.SetLanguage();
            } catch (Exception) {
            }
            try {
                string text = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
                int isTrial = -1;

                // Outside the store with AppDelegate.UPS set, the end date and trial flag come
                // straight from the UPSHelper subscription response when one exists; otherwise
                // text keeps the raw stored value.
                if (!AppDelegate.InStore && AppDelegate.UPS) {
                    if (UPSHelper.Instance.SubscriptionResponse != null) {
                        text = UPSHelper.Instance.SubscriptionResponse.FinishDate.ToString();
                        isTrial = UPSHelper.Instance.SubscriptionResponse.IsTrial ? 1 : 0;
                    }
                } else {
                    // In the store, or when UPS is off, a valid UPSHelper subscription takes
                    // precedence. Only without one is the stored "mpp+" value decoded: its second
                    // space-separated field is UTC epoch milliseconds, and its third is the trial
                    // flag. For example, 3600000 means one hour after the epoch before the
                    // conversion to local time.
                    var isSubscriptionValid = UPSHelper.Instance.IsSubscriptionValid();
                    if (isSubscriptionValid) {
                        // The explicit cast throws if FinishDate holds no value, and the catch
                        // below then skips the rest of the detail text.
                        DateTime theDate = (DateTime)(UPSHelper.Instance.SubscriptionResponse.FinishDate);
                        theDate = theDate.ToLocalTime();
                        text = theDate.ToString();
                        isTrial = UPSHelper.Instance.SubscriptionResponse.IsTrial ? 1 : 0;
                    } else if (text != null) {
                        text = AppDelegate.Decrypt(text);
                        string[] parts = text.Split(new char[] { ' ' });
                        DateTime theDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        theDate = theDate.AddMilliseconds(Double.Parse(parts[1]));
                        theDate = theDate.ToLocalTime();
                        text = theDate.ToString();
                        isTrial = parts[2] == "true" ? 1 : 0;
                    }
                }

                AppDelegate appDelegate = ((AppDelegate)NSApplication.SharedApplication.Delegate);

                if (AppDelegate.HPPMode && appDelegate.SubscriptionMode == SubscriptionMode.Free) {
                    this.imageView.Image = MacUtils.loadImageFromBundle("Images/bigLogoPP.png");
                    this.copyRighTextView.StringValue = "Copyright © 2002 - {0} Velvario. All rights reserved.\u2028www.velvario.com";
                } else {
                    this.imageView.Image = MacUtils.loadImageFromBundle("Images/bigLogo.png");
                }

                if (AppDelegate.HPPMode && appDelegate.SubscriptionMode == SubscriptionMode.Free) {
                } else {
                    string licenseSubscriptionMode = appDelegate.SubscriptionMode == SubscriptionMode.ViewerPlus ? "Advanced Viewer" : "Standard Editor";
                    string licenseSubscription = " subscription: active until " + text + (isTrial==1 ? "(Trial)" : "");

                    licenseSubscription = "Licence type: " + AppDelegate.license.GetLicenseText(viewer: true);

                    if (UPSHelper.Instance.IsAdvViewerSubscriptionValid() || UPSHelper.Instance.IsEditorSubscriptionValid() || UPSHelper.Instance.IsEditorSubscriptionValid()) {
                        licenseSubscription = UPSHelper.Instance.GetLicenseName() + " subscription: active until " + text + (isTrial==1 ? "(Trial)" : "");
                    }
                }


                // A composite format string. Placeholders 13 to 25 are the localized captions and
                // 0 to 12 their values, paired line by line, so caption k+13 labels value k. For
                // example, the first line shows the kProductName caption, a colon, then the
                // application name.
                string license = "{13}: {0}\n" +
                                 "{14}: {1}\n" +
                                 "{15}: {2}\n" +
                                 "{16}: {3}\n" +
                                 "{17}: {4}\n" +
                                 "{18}: {5}\n" +
                                 "{19}: {6}\n" +
                                 "{20}: {7}\n" +
                                 "{21}: {8}\n" +
                                 "{22}: {9}\n" +
                                 "{23}: {10}\n" +
                                 "{24}: {11}\n" +
                                 "{25}: {12}";

                var productName = AppDelegate.ApplicationName;
                // CFBundleShortVersionString is the user-visible version string from the bundle's
                // Info.plist.
                var productVersion = NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")].ToString();
                String licenseType;
                String licenseMode;
                String licenseName;
                String licenseDates;
                // Fills the four license fields. When it completes without an exception, it also
                // refreshes the static mode that LicenseMode returns.
                GetLicenseInfo(out licenseType, out licenseMode, out licenseName, out licenseDates);
                // A missing e-mail or token is shown as an empty string.
                var email = UPSHelper.Instance.Email != null ? UPSHelper.Instance.Email : "";
                var token = UPSHelper.Instance.Token != null ? UPSHelper.Instance.Token : "";
                var key = LicenseSettings.ReadKey();
                // While the license check reports a trial, the stored key is blanked, so a trial
                // shows no key.
                if (AppDelegate.license.Result == LicenseLogic.LicenseType.TrialLicense)
                    key = "";
                var osInfo = "Mac OSX " +  NSProcessInfo.ProcessInfo.OperatingSystemVersionString;
                var machine = "";
                // If the host name cannot be read, the machine entry stays empty and the rest of
                // the text is still built.
                try {
                    machine = NSHost.Current.LocalizedName;
                } catch { }

                var user = Environment.UserName;
                // Environment.Version is the version of the running .NET runtime.
                var frameworkVersion = Environment.Version;

                detailLabel1.StringValue = String.Format(license, productName, productVersion,
                    licenseType, licenseMode, licenseName, licenseDates, email, token,
                    key,
                    osInfo, machine, user, frameworkVersion,
                    AppDelegate.lang.ValueForKey("kProductName"), AppDelegate.lang.ValueForKey("kProductVersion"), AppDelegate.lang.ValueForKey("kLicenseType"),
                    AppDelegate.lang.ValueForKey("kLicenseMode"), AppDelegate.lang.ValueForKey("kLicenseName"), AppDelegate.lang.ValueForKey("kLicenseDates"), AppDelegate.lang.ValueForKey("kLicenseEmail"),
                    AppDelegate.lang.ValueForKey("kLicenseToken"), AppDelegate.lang.ValueForKey("kLicenseKey"), AppDelegate.lang.ValueForKey("kOperatingSystem"), AppDelegate.lang.ValueForKey("kMachineName"),
                    AppDelegate.lang.ValueForKey("kUserName"), AppDelegate.lang.ValueForKey("kFrameworkVersion")
                );

                this.copyRighTextView.StringValue = String.Format(this.copyRighTextView.StringValue, DateTime.Now.Year);
            } catch (Exception) {
            }
            // The subscription terms button ends up hidden in every case, after the text is built.
            this.subscriptionTermsButton.Hidden = true;

        }

        /// <summary>
        /// Fills four display strings in order of precedence: a valid UPSHelper subscription, then
        /// a valid AppDelegate.license, then the expired fallback. The defaults are empty strings
        /// and "NA" for the dates, and they stay when a branch does not set a field. Any exception
        /// is reported with the subscription response serialized to JSON, and licenseModeStatic is
        /// then left unchanged.
        /// </summary>
        public static void GetLicenseInfo(out String licenseType, out String licenseMode, out String licenseName, out String licenseDates) {
            var appDelegate = (AppDelegate) NSApplication.SharedApplication.Delegate;
            licenseType = "";
            licenseMode = "";
            licenseName = "";
            licenseDates = "NA";

            // Writes the whole subscription response to the console as JSON on every call.
            Console.WriteLine("Subscription Info: " + Newtonsoft.Json.JsonConvert.SerializeObject(UPSHelper.Instance.SubscriptionResponse));
            try { 
            if (UPSHelper.Instance.IsSubscriptionValid()) {
                licenseType = "Subscription";
                    // The mode defaults to "Universal Platform" unless the response names a team
                    // type.
                    licenseMode = "Universal Platform";
                    if (UPSHelper.Instance.SubscriptionResponse.TeamType != null) {
                        licenseMode = UPSHelper.Instance.SubscriptionResponse.TeamType;
                    }
                    // In the store, the name comes from UPSHelper; otherwise HPPMode picks one of
                    // two fixed names. A valid team subscription then overrides either.
                    if (AppDelegate.InStore) {
                        licenseName = licenseName = UPSHelper.Instance.GetLicenseName();
                    } else {
                        licenseName = AppDelegate.HPPMode ? "Standard Editor" : "Advanced Viewer";
                    }

                    if (UPSHelper.Instance.IsTeamSubscriptionValid()) {
                        licenseName = UPSHelper.Instance.GetLicenseName();
                    }

                // Trial subscriptions get " (Trial)" appended, for example "Advanced Viewer
                // (Trial)".
                if (UPSHelper.Instance.SubscriptionResponse.IsTrial == true) {
                    licenseName = licenseName + " (Trial)";
                }
                // StartDate and FinishDate are read with .Value, so a response that lacks either
                // throws and lands in the catch. Both dates use the current culture's short format
                // and are joined by the localized kUPS_To word.
                licenseDates = UPSHelper.Instance.SubscriptionResponse.StartDate.Value.ToShortDateString() + " " + AppDelegate.lang.ValueForKey("kUPS_To") + " " + UPSHelper.Instance.SubscriptionResponse.FinishDate.Value.ToShortDateString();
            } else if (AppDelegate.license.IsValid()) {
                licenseType = "Perpetual";
                    if (AppDelegate.Enterprise) {
                        licenseMode = "Enterprise";
                    } else {
                        licenseMode = "Per Device";
                    }
                    // A non-trial perpetual license shows a fixed name chosen by HPPMode. A trial
                    // shows "Trial" and a 30-day window from the install date, so an install on
                    // day D shows D to D plus 30.
                    if (AppDelegate.license.Result != LicenseLogic.LicenseType.TrialLicense) {
                        licenseName = AppDelegate.HPPMode ? "Standard Editor" : "Advanced Viewer";
                } else {
                        licenseName = "Trial";
                        //Install date + 30 days
                        licenseDates = LicenseSettings.InstallDate().ToShortDateString() + " " + AppDelegate.lang.ValueForKey("kUPS_To") + " " + LicenseSettings.InstallDate().AddDays(30).Date.ToShortDateString();

                    }
            } else {
                    // Starts as an expired per-device perpetual license. A logged-in UPSHelper
                    // account turns it into a subscription whose mode is the team type plus "
                    // Expired", or "Universal Platform" without a team type, and takes its name
                    // from UPSHelper.
                    licenseType = "Perpetual";
                    licenseMode = "Per Device";
                    licenseName = "Expired";
                    if (UPSHelper.Instance.IsLoggedIn()) {
                        licenseType = "Subscription";
                        if (UPSHelper.Instance.SubscriptionResponse.TeamType != null) {
                            licenseMode = UPSHelper.Instance.SubscriptionResponse.TeamType + " Expired";
                        } else {
                            licenseMode = "Universal Platform";
                    }

                        licenseName = UPSHelper.Instance.GetLicenseName();


                    }

                    // Read-only mode sets the name last, so even a logged-in account shows "Read
                    // Only".
                    if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY) {
                        licenseName = "Read Only";
                }


            }

            licenseModeStatic = licenseMode;
            }catch(Exception ex) {
                ErrorHandler.ShowError("AboutWindowVelvario", "SubscriptionResponse: " + Newtonsoft.Json.JsonConvert.SerializeObject(UPSHelper.Instance.SubscriptionResponse), ex);
            }
        }

        public void showDialog() {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);

            this.Window.OrderOut(this);
        }
        /// <summary>
        /// Runs GetLicenseInfo only while the cached mode is null. If that run throws, the field
        /// stays null, so this returns null and the next access tries again.
        /// </summary>
        public static String LicenseMode {
            get {
                if (licenseModeStatic == null) {
                    GetLicenseInfo(out String lt, out String lm, out String ln, out String ld);
                }
                return licenseModeStatic;
            }
        }

        /// <summary>
        /// Builds license strings from the delegate's subscription checks and the stored "mpp+"
        /// value. licenseName and licenseDates are ref parameters, so the caller's values stay when
        /// no branch replaces them. That happens, for example, when SubscriptionMode matches none
        /// of the three cases or no value is stored.
        /// </summary>
        private static void GetLicenseInfoApple(out String licenseType, out String licenseMode, ref String licenseName, ref String licenseDates, AppDelegate appDelegate) {
            licenseType = "Subscription";
            licenseMode = "One Platform";

            String text = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
            // The business check runs before the editor check, so "Business" wins when both are
            // valid.
            if (AppDelegate.IsProjectPlan) {
                if (appDelegate.BusinessSubscriptionValid(true))
                    licenseName = "Business";
                else if (appDelegate.EditorSubscriptionValid(true))
                    licenseName = "Standard";
                else
                    licenseName = "Free Read Only";
            } else {
                switch (appDelegate.SubscriptionMode) {
                    case SubscriptionMode.Free:
                        licenseName = "Free viewer";
                        break;
                    case SubscriptionMode.ViewerPlus:
                        licenseName = "Advanced Viewer";
                        break;
                    case SubscriptionMode.Editor:
                        if (appDelegate.BusinessSubscriptionValid(true))
                            licenseName = "Business Editor";
                        else
                            licenseName = "Standard Editor";
                        break;
                }
            }

            // The decoded end time, in local time, becomes licenseDates, with the same field
            // layout as in AwakeFromNib; a "true" third field appends " (Trial)" to the name.
            if (text != null) {
                text = AppDelegate.Decrypt(text);

                String[] parts = text.Split(new Char[] { ' ' });
                DateTime theDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                theDate = theDate.AddMilliseconds(Double.Parse(parts[1]));
                theDate = theDate.ToLocalTime();
                text = theDate.ToString();
                Int32 isTrial = parts[2] == "true" ? 1 : 0;
                if (isTrial == 1)
                    licenseName = licenseName + " (Trial)";

                licenseDates = text;
            }


        }

        /// <summary>
        /// Ends the modal loop from showDialog, so that RunModalForWindow returns after the window
        /// closes.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) {
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Disposes the native wrapper of each outlet and clears the property. The null-conditional
        /// calls skip outlets that were never connected.
        /// </summary>
        private void ReleaseDesignerOutlets() {
            (copyRighTextView as NSTextField)?.Dispose();
            copyRighTextView = null;
            (detailLabel1 as NSTextField)?.Dispose();
            detailLabel1 = null;
            (enterKeyButton as NSButton)?.Dispose();
            enterKeyButton = null;

            (helpBtn as NSButton)?.Dispose();
            helpBtn = null;

            (imageView as NSImageView)?.Dispose();
            imageView = null;

            (okButton as NSButton)?.Dispose();
            okButton = null;

            (registerButton as NSButton)?.Dispose();
            registerButton = null;

            (subscriptionTermsButton as NSButton)?.Dispose();
            subscriptionTermsButton = null;

            (warningLabel as NSTextField)?.Dispose();
            warningLabel = null;

            (contentScrollView as NSScrollView)?.Dispose();
            contentScrollView = null;
        }

        private void OnOkButtonActivated(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Closes this window, then opens RegisterNewDialog modally.
        /// </summary>
        private void OnRegisterButtonActivated(object sender, EventArgs e) {
            Close();
            var rw = new RegisterNewDialog();
            rw.showDialog();
        }
    }
}
