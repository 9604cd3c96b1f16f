/*
 * Shows a modal prompt for a Windows username and password and reports the outcome through public
 * fields. showDialog blocks until the window closes. OK copies the two text fields into Username
 * and Password and sets DialogResult to OK; Cancel clears both and sets Cancel. Labels and titles
 * come from MyDocument.GetRibbonText, and opening the dialog is recorded through Tracking.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register ("WindowsCredentials")]
	public class WindowsCredentials : NSWindowController
	{
		#region Constructors

		public enum DialogResults
		{
			None,
			OK,
			Cancel
		}

		/// <summary>
		/// Read by the caller after showDialog returns; it stays None if the window was closed
		/// without pressing OK or Cancel.
		/// </summary>
		public DialogResults DialogResult = DialogResults.None;

		public string Username = "";
		public string Password = "";
	
		/// <summary>
		/// Unlike the other two constructors this one does not call Initialize, whose body is
		/// empty.
		/// </summary>
		public WindowsCredentials () : base ("WindowsCredentials")
		{
			

		}

		// Called when created from unmanaged code
		public WindowsCredentials (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WindowsCredentials (NSCoder coder) : base (coder)
		{
			Initialize ();
		}


		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(this.Window);

			Window.OrderOut(this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			Tracking.Track_DialogOpened (GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			SetLanguage ();


			// Configure EventHandler for the Ok and Cancel buttons
			okButton.Activated += OkButton_Activated;
			cancelButton.Activated += CancelButton_Activated;
			helpBtn.Activated += delegate {
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(292));
			};
		}

		/// <summary>
		/// Clears both fields so a caller reading them after Cancel gets empty strings, not earlier
		/// input.
		/// </summary>
		private void CancelButton_Activated(object sender, EventArgs e)
		{
			Username = string.Empty;
			Password = string.Empty;
			this.DialogResult = DialogResults.Cancel;
			this.Close();	// Closing
		}

		/// <summary>
		/// The values are copied before Close, so they are already set when showDialog returns;
		/// empty fields give empty strings.
		/// </summary>
		private void OkButton_Activated(object sender, EventArgs e)
		{
			Username = usernameValue.StringValue;
			Password = passwordValue.StringValue;
			this.DialogResult = DialogResults.OK;
			this.Close();                           // Closing
		}

		#region Language Support
		/// <summary>
		/// Called from AwakeFromNib, after the outlets are connected; every visible text, including
		/// the window title, is looked up by key.
		/// </summary>
		private void SetLanguage()
		{
			this.Window.Title = MyDocument.GetRibbonText("kWindows_Credentials");
			usernameLabel.StringValue = MyDocument.GetRibbonText("kFRMODBC_Username");
			passwordLabel.StringValue = MyDocument.GetRibbonText("kFRMODBC_Password");
			okButton.Title = MyDocument.GetRibbonText("kOK");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
			helpBtn.Title = MyDocument.GetRibbonText("kHelp");
		}
		#endregion

		#region Outlets

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton helpBtn { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSTextField passwordLabel { get; set; }

		[Outlet]
		NSSecureTextField passwordValue { get; set; }

		[Outlet]
		NSTextField usernameLabel { get; set; }

		[Outlet]
		NSTextField usernameValue { get; set; }

		#endregion


		/// <summary>
		/// Disposes each outlet wrapper that is set and nulls it, so running it twice is harmless.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (usernameLabel != null) {
				usernameLabel.Dispose ();
				usernameLabel = null;
			}
			if (usernameValue != null) {
				usernameValue.Dispose ();
				usernameValue = null;
			}
			if (passwordLabel != null) {
				passwordLabel.Dispose ();
				passwordLabel = null;
			}
			if (passwordValue != null) {
				passwordValue.Dispose ();
				passwordValue = null;
			}
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}
			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
