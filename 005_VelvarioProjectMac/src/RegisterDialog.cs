/*
 * Shows a modal window where the user enters a licence key, checks the key and applies it.
 * AwakeFromNib localizes the labels, fills in the name and version line, and wires the three
 * buttons. Register builds product, version and restriction types from AppDelegate flags, then
 * validates the typed key. A valid key is saved and published to AppDelegate, followed by alerts,
 * an optional sign-out and a UI refresh. An invalid key shows a warning with details. showDialog
 * blocks in a modal loop until WindowWillClose stops it.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("RegisterDialog")]
    public partial class RegisterDialog : NSWindowController
	{
		
		
		/// <summary>
		/// Called after an accepted key has been applied; it may be left unset because it is
		/// invoked null-conditionally.
		/// </summary>
		public Action NewLicence;
		public RegisterDialog():base ("RegisterDialog")
		{
			Initialize();
		}

		public RegisterDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RegisterDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			
		}

		/// <summary>
		/// English keeps the nib's titles; other languages take the window title from HPVDictionary
		/// and the button titles from GetRibbonText.
		/// </summary>
		public void SetLanguage()
		{
			if (AppDelegate.lang.ShortLanguage != "En")
			{
				this.Window.Title = AppDelegate.lang.HPVDictionary["kFRMRegister"].ToString();
                this.registerButton.Title = MyDocument.GetRibbonText("kFRMRegister_Register");
				this.cancelButton.Title =  MyDocument.GetRibbonText("kCancel");
				this.helpBtn.Title = MyDocument.GetRibbonText("kHelp");
			}
		}
		public override void WindowDidLoad()
		{
			base.WindowDidLoad();

			ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);
		}
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetLanguage();
			this.nameAndVersion.StringValue = AppDelegate.ApplicationName + " [" + NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")] + "]";

			this.description.StringValue = AppDelegate.HPPMode ? AppDelegate.lang.HPVDictionary["kLicense_RegisterDialogHPP"].ToString() : AppDelegate.lang.HPVDictionary["kLicense_RegisterDialog"].ToString();

			registerButton.Activated += (sender, e) =>
			{
				// The product type follows HPPMode; the restriction is Instore when either
				// Enterprise or InStore is set, otherwise Individual.
				var productType = AppDelegate.HPPMode ? ValdeTra.Support.License.LicenseLogic.ProductType.HPP : ValdeTra.Support.License.LicenseLogic.ProductType.Timeline;
				ValdeTra.Support.License.LicenseLogic.VersionType versionType = ValdeTra.Support.License.LicenseLogic.CurrentVersion;
				var restrictionType = (AppDelegate.Enterprise || AppDelegate.InStore) ? ValdeTra.Support.License.LicenseLogic.RestrictionType.Instore : ValdeTra.Support.License.LicenseLogic.RestrictionType.Individual;
				ValdeTra.Support.License.LicenseLogic license = AppDelegate.GetLicenseLogic(this.keyTextField.StringValue, productType, versionType, restrictionType);
				if (license.IsValid())
				{
					// The key is saved and AppDelegate.license is replaced only in this valid
					// branch, so a rejected key leaves the stored state untouched.
					LicenseSettings.SaveKey(this.keyTextField.StringValue);
					AppDelegate.license = license;
					// A Commercial result gets kRegister_Text3; any other valid result gets
					// kRegister_Text4.
					string validBecause = license.Result == ValdeTra.Support.License.LicenseLogic.LicenseType.Commercial ? AppDelegate.lang.ValueForKey("kRegister_Text3"): AppDelegate.lang.ValueForKey("kRegister_Text4");
					var validAlert = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						MessageText = validBecause
					};
					validAlert.RunSheetModal(this.Window);
					if (UPSHelper.Instance.IsLoggedIn())
					{
						var versionAlert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Informational,
							MessageText = "Do you want to Sign Out?",
							InformativeText = "You need to Sign Out in order to use your license key."
						};
						versionAlert.AddButton("Sign Out");
						versionAlert.AddButton("Cancel");
						// AppKit returns 1000 for the first added button, here "Sign Out";
						// "Cancel" returns 1001 and keeps the session.
						if (versionAlert.RunSheetModal(this.Window) == 1000) {
							UPSHelper.Instance.SignOut();
						}
					}
					// SetLicense runs after the sign-out choice, so it sees the final login state.
					var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
					appDelegate.SetLicense();
					NewLicence?.Invoke();
					UPSHelper.Instance.RefreshUI();
					// Closing fires windowWillClose, which ends the modal loop started in
					// showDialog.
					Close();
				}
				else
				{
					// The warning joins the localized text, app name and version, the licence
					// error text, the OS version and the key exactly as typed.
					string errorDetail =
						AppDelegate.lang.ValueForKey("kRegister_Text1")
						+ System.Environment.NewLine
						+ System.Environment.NewLine
						+ AppDelegate.ApplicationName + " [" + NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")] + "]"
						+ System.Environment.NewLine
						+ "Error type: " + license.GetLicenseText(true)
						+ System.Environment.NewLine
						+ "OS Version: Mac OSX " + NSProcessInfo.ProcessInfo.OperatingSystemVersionString
						+ System.Environment.NewLine
						+ "License key : [" + this.keyTextField.StringValue + "]";
					var validAlert = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Warning,
						MessageText = errorDetail
					};
					validAlert.RunSheetModal(this.Window);
				}
			};

			cancelButton.Activated += (sender, e) =>
			{
				Close();
			};

			helpBtn.Activated += (sender, e) =>
			{
				var link = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Funks.ExternalFunkLinkBuilder.FunkType.RegKey);
				
				MacUtils.OpenUrl(link);
			};
		}

		/// <summary>
		/// Blocks until StopModal is called, then hides the window.
		/// </summary>
		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(this.Window);
			this.Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Stop the modal and return control to the calling code
			NSApplication.SharedApplication.StopModal();
		}
	}
}
