/*
 * Displays one shared progress window while a subscription restore runs, with a status line that
 * follows the restore state. Setting State updates the status label through the main thread.
 * showDialog starts a 30-second timer and runs the window modally. If the timer fires before the
 * restore ends, the server hint label and the cancel button appear so the user can leave. Close
 * and windowWillClose both stop the modal loop, after which showDialog hides the window so it can
 * be shown again.
 */
using System;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs {
	[Register ("RestoreInfoDialog")]
	public class RestoreInfoDialog : NSWindowController {
		/// <summary>
		/// Single shared instance, created on the first access to Instance; the getter takes no
		/// lock.
		/// </summary>
		private static RestoreInfoDialog instance;

		public static RestoreInfoDialog Instance {
			get {
				if (instance == null) {
					instance = new RestoreInfoDialog ();
				}
				return instance;
			}
		}
		System.Timers.Timer timer = new System.Timers.Timer ();
		private RestoreStateEnum _state;
		public RestoreStateEnum State {
			get => _state;
			set {
				_state = value;
				// RefreshUI dispatches to the main thread, so this setter can be called from
				// another thread.
				RefreshUI ();
			}
		}
		#region Constructors

		private RestoreInfoDialog () : base ("RestoreInfoDialog") {

		}
		// Called when created from unmanaged code
		private RestoreInfoDialog (ObjCRuntime.NativeHandle handle) : base (handle) {
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		private RestoreInfoDialog (NSCoder coder) : base (coder) {
			Initialize ();
		}

		// Shared initialization code
		void Initialize () {
		}
		#endregion

		#region Outlets
		[Outlet]
		AppKit.NSTextField appleServerLabel { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField pleaseWaitLabel { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressIndicator { get; set; }

		[Outlet]
		AppKit.NSTextField restoringLabel { get; set; }

		[Outlet]
		AppKit.NSTextField statusLabel { get; set; }

		void ReleaseDesignerOutlets () {
			if (appleServerLabel != null) {
				appleServerLabel.Dispose ();
				appleServerLabel = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (pleaseWaitLabel != null) {
				pleaseWaitLabel.Dispose ();
				pleaseWaitLabel = null;
			}

			if (progressIndicator != null) {
				progressIndicator.Dispose ();
				progressIndicator = null;
			}

			if (restoringLabel != null) {
				restoringLabel.Dispose ();
				restoringLabel = null;
			}

			if (statusLabel != null) {
				statusLabel.Dispose ();
				statusLabel = null;
			}
		}
		#endregion

		public void showDialog () {
			timer.Interval = 30000;//wait 30 sec. to show that something has went wrong
			timer?.Start ();
			// Removing the handler before adding it keeps exactly one subscription when the dialog
			// is shown more than once.
			timer.Elapsed -= TimerElapsed;
			timer.Elapsed += TimerElapsed;
			// A non-null outlet means the nib was loaded by an earlier showing, so labels and
			// buttons are reset here; on the first showing, AwakeFromNib does this instead.
			if (restoringLabel != null) {
				InvokeOnMainThread (() => {
					RefreshLabelsAndButtons ();
					if (Window != null) {
						Window.ContentView.NeedsDisplay = true;
					}
				});
			}
			if (Window != null) {
				// Blocks until StopModal is called from Close or windowWillClose, then hides the
				// window.
				NSApplication.SharedApplication.RunModalForWindow (Window);
				Window.OrderOut (this);
			}
		}

		private void TimerElapsed (object sender, System.Timers.ElapsedEventArgs e) {
			// Fires once: the timer is stopped, and the outlets are updated on the main thread
			// because System.Timers.Timer raises Elapsed on a pool thread.
			timer.Stop ();
			InvokeOnMainThread (() => {
				appleServerLabel.Hidden = false;
				cancelButton.Hidden = false;
			});
		}

		/// <summary>
		/// Stops the timer and the modal loop instead of closing the window; showDialog then hides
		/// the window.
		/// </summary>
		public override void Close () {
			timer?.Stop ();
			NSApplication.SharedApplication.StopModal ();
		}

		public override void AwakeFromNib () {
			base.AwakeFromNib ();
			cancelButton.Activated += (object sender, EventArgs e) => {
				Close ();
			};
			progressIndicator.StartAnimation (this);
			RefreshLabelsAndButtons ();
			SetLanguage ();
		}
		private void SetLanguage () {
			// For English the nib texts are kept; other languages get localized titles.
			if (AppDelegate.lang.ShortLanguage != "En") {
				cancelButton.Title = MyDocument.GetRibbonText ("kFile_Close");
				pleaseWaitLabel.StringValue = MyDocument.GetRibbonText ("kPrintPreview_PleaseWait") + " ...";
			}
		}
		private void RefreshLabelsAndButtons () {
			restoringLabel.StringValue = MyDocument.GetRibbonText ("kSubscription_MAC_Restore") + (AppDelegate.SubscriptionForBusiness ? " Business " : " Standard ") + MyDocument.GetRibbonText ("kSubscription_MAC_Subscription");
			// The server hint and the cancel button start hidden and are shown only by the
			// 30-second timer.
			appleServerLabel.Hidden = true;
			cancelButton.Hidden = true;
			RefreshStatusLabel ();
		}
		private void RefreshStatusLabel () {
			if (statusLabel != null) {
				// States not listed here leave the previous status text unchanged.
				switch (State) {
					case RestoreStateEnum.None:
						statusLabel.StringValue = "Status: 0)";
						break;
					case RestoreStateEnum.Started:
						statusLabel.StringValue = "Status: 1) Restore started";
						break;
					case RestoreStateEnum.UpdateTransactions:
						statusLabel.StringValue = "Status: 2) Update Transactions";
						break;
					case RestoreStateEnum.UpdateReceipt:
						statusLabel.StringValue = "Status: 3) Update Receipt";
						break;
					case RestoreStateEnum.UpdateSubscriptionInfo:
						statusLabel.StringValue = "Status: 4) Update Subscription Information";
						break;
				}
			}
		}
		private void RefreshUI () {
			InvokeOnMainThread (() => {
				RefreshStatusLabel ();
			});
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification) {
			NSApplication.SharedApplication.StopModal ();
		}
	}
}
