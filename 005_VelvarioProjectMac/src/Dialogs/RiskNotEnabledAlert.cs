/*
 * Warns that risk management is off and offers to open the options dialog on its risk management
 * tab. showDialog first checks the document's rights and returns without showing anything if they
 * are missing; otherwise it runs the window modally. After the modal loop ends, the onRiskEnabled
 * callback runs only if risk management is enabled by then.
 */
using System;
using AppKit;
using Foundation;
using ValdeTra.src.support;

namespace Velvario.ProjectMac.Dialogs {
	[Register ("RiskNotEnabledAlert")]
	public class RiskNotEnabledAlert : NSWindowController {
		private MyDocument _document;
		/// <summary>
		/// Invoked after the alert closes, and only when risk management has been enabled; it may
		/// be null.
		/// </summary>
		private Action onRiskEnabled;

		public RiskNotEnabledAlert () : base ("RiskNotEnabledAlert") {
		}
		// Called when created from unmanaged code
		public RiskNotEnabledAlert (ObjCRuntime.NativeHandle handle) : base (handle) => Initialize ();
		public RiskNotEnabledAlert (MyDocument document, Action action) : base ("RiskNotEnabledAlert") {
			_document = document;
			onRiskEnabled = action;
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public RiskNotEnabledAlert (NSCoder coder) : base (coder) => Initialize ();

		// Shared initialization code
		void Initialize () {
		}

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField detailsLabel { get; set; }

		[Outlet]
		AppKit.NSButton optionsButton { get; set; }

		void ReleaseDesignerOutlets () {
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (optionsButton != null) {
				optionsButton.Dispose ();
				optionsButton = null;
			}

			if (detailsLabel != null) {
				detailsLabel.Dispose ();
				detailsLabel = null;
			}
		}

		public override void WindowDidLoad () {
			base.WindowDidLoad ();
			ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened (GetType ().Name);
		}
		public override void AwakeFromNib () {
			base.AwakeFromNib ();
			SetLanguage ();

			cancelButton.Activated += (object sender, EventArgs e) => {
				Close ();
			};

			optionsButton.Activated += (object sender, EventArgs e) => {
				// Opens the options on the risk management tab. After that dialog returns, the
				// alert closes itself only if risk management was switched on there; otherwise it
				// stays open.
				var optionsDialog = new OptionsDialog (this._document.mppFile, this._document, Tab.RISK_MANAGEMENT, false);
				optionsDialog.ShowDialog ();
				if (this._document.mppFile.RiskManagement.Enabled) {
					Close ();
				}
			};
		}
		private void SetLanguage () {
			Window.Title = AppDelegate.ApplicationName;
			detailsLabel.StringValue = MyDocument.GetRibbonText ("kRiskMngErrNotEnabled");
			cancelButton.Title = MyDocument.GetRibbonText ("kCancel");
			optionsButton.Title = MyDocument.GetRibbonText ("kTools_Options");
		}
		public void showDialog () {
			// Without the rights, the alert is never shown and the callback never runs.
			if (!this._document.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.riskViewScreen))
				return;

			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
			if (this._document.mppFile.RiskManagement.Enabled && this.onRiskEnabled != null)
				this.onRiskEnabled ();
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification) {
			NSApplication.SharedApplication.StopModal ();
		}
	}
}
