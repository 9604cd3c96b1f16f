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
    [Register("AboutWindow")]
    public class AboutWindow : NSWindowController
    {
        /// <summary>
        /// Set by SetLanguage from the localized entry kFRMAbout_Copy.
        /// </summary>
        private string copyRightText = "";

        #region Constructors
        /// <summary>
        /// Loads the controller from the nib named AboutWindow; unlike the other two constructors
        /// it does not call Initialize.
        /// </summary>
        public AboutWindow() : base("AboutWindow") {
        }

        // Called when created from unmanaged code
        public AboutWindow(NativeHandle handle) : base(handle) {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AboutWindow(NSCoder coder) : base(coder) {
            Initialize();
        }

        // Shared initialization code
        void Initialize() {
        }

        /// <summary>
        /// Reads strings from the static AppDelegate.lang dictionary. Appending "" turns each
        /// looked-up value into a string, and a null value becomes an empty string.
        /// </summary>
        public void SetLanguage() {
            //get the correct localized string

            this.copyRightText = AppDelegate.lang.HPVDictionary["kFRMAbout_Copy"]+"";

            // English keeps the button, title and warning text from the nib; only other languages
            // replace them.
            if (AppDelegate.lang.ShortLanguage != "En") {
                this.okButton.Title = MyDocument.GetRibbonText("kOK");
                this.Window.Title = AppDelegate.lang.HPVDictionary["kFRMAbout"] + "";
                this.warningLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMAbout_CopyText"] + "";
            }
        }
        #endregion

        #region Designer generated code
        [Outlet]
        AppKit.NSTextField copyRighTextView { get; set; }
        [Outlet]
        AppKit.NSTextField detailLabel1 { get; set; }
        [Outlet]
        AppKit.NSImageView imageView { get; set; }
        [Outlet]
        AppKit.NSButton okButton { get; set; }
        [Outlet]
        AppKit.NSTextField warningLabel { get; set; }
        #endregion

        public override void AwakeFromNib() {

            try {
                base.AwakeFromNib();
            } catch (Exception ex) {
                Velvario.ProjectMac.ErrorHandler.ShowError("AboutWindow", "AwakeFromNib base.AwakeFromNib", ex);
            }

            try {
                // Clicking OK calls Close; the modal loop started in showDialog is then ended in
                // WindowWillClose.
                this.okButton.Activated += OnOkButtonActivated;
            } catch (Exception ex) {
                Velvario.ProjectMac.ErrorHandler.ShowError("AboutWindow", "AwakeFromNib base.AwakeFromNib", ex);
            }

            // Runs before SubscriptionMode is read further down in this method.
            try {
                //if there is an subscription valid... set it:
                ((AppDelegate)NSApplication.SharedApplication.Delegate).MppPlusSubscriptionValid(false);
            } catch (Exception ex) {
                Velvario.ProjectMac.ErrorHandler.ShowError("AboutWindow", "AwakeFromNib MppPlusSubscriptionValid", ex);

            }
            //Language
            try {
                this.SetLanguage();
            } catch (Exception ex) {
                Velvario.ProjectMac.ErrorHandler.ShowError("AboutWindow", "AwakeFromNib SetLanguage()", ex);
            }
            try {
                // The stored value is decrypted and split on spaces: the second field is
                // milliseconds since the Unix epoch in UTC, and the third is the trial flag. For
                // example, a second field of 3600000 gives one hour after the epoch, which is then
                // converted to local time. A value with fewer than three fields makes the indexing
                // throw, and the catch below reports it.
                string text = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
                // -1 means no stored value was found; otherwise it is 1 for a trial and 0 for
                // anything else.
                int isTrial = -1;

                if (text != null) {
                    text = AppDelegate.Decrypt(text);

                    string[] parts = text.Split(new char[] { ' ' });
                    DateTime theDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    theDate = theDate.AddMilliseconds(Double.Parse(parts[1]));
                    theDate = theDate.ToLocalTime();
                    text = theDate.ToString();
                    isTrial = parts[2] == "true" ? 1 : 0;
                }

                var appDelegate = ((AppDelegate)NSApplication.SharedApplication.Delegate);
                if (AppDelegate.HPPMode && appDelegate.SubscriptionMode == SubscriptionMode.Free) {
                    this.imageView.Image = MacUtils.loadImageFromBundle("Images/bigLogoPP.png");
                    this.copyRighTextView.StringValue = "Copyright © 2002 - {0} Velvario. All rights reserved.\u2028www.velvario.com";
                } else {
                    this.imageView.Image = MacUtils.loadImageFromBundle("Images/bigLogo.png");
                }

                String licenseName = "";
                if (appDelegate.SubscriptionMode == SubscriptionMode.Free) {
                    licenseName = "Free subscription";
                } else {
                    licenseName = (appDelegate.SubscriptionMode == SubscriptionMode.ViewerPlus ? "Viewer Plus 365" : "Editor") + " subscription: active until " + text + (isTrial==1 ? "(Trial)" : "");
                }

                licenseName = "Licence type: " + AppDelegate.license.GetLicenseText(viewer: true);
                detailLabel1.StringValue = "";
                // Replaces {0} in whatever template the field now holds, so the range ends at the
                // current year. A template with other braces would make String.Format throw, which
                // the catch reports.
                this.copyRighTextView.StringValue = String.Format(this.copyRighTextView.StringValue, DateTime.Now.Year);
            } catch (Exception ex) {
                Velvario.ProjectMac.ErrorHandler.ShowError("AboutWindow", "AwakeFromNib", ex);
            }
        }

        /// <summary>
        /// RunModalForWindow blocks until StopModal is called in WindowWillClose; OrderOut then
        /// removes the window from the screen.
        /// </summary>
        public void showDialog() {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);

            this.Window.OrderOut(this);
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
            (imageView as NSImageView)?.Dispose();
            imageView = null;
            (warningLabel as NSTextField)?.Dispose();
            warningLabel = null;
            (okButton as NSButton)?.Dispose();
            okButton = null;
        }

        /// <summary>
        /// Closes the window, which leads to WindowWillClose and the end of the modal loop.
        /// </summary>
        private void OnOkButtonActivated(object sender, EventArgs e) {
            Close();
        }
    }
}
