/*
 * Shows a modal countdown dialog and reports to AppDelegate how it was closed. AwakeFromNib fills
 * in the texts, starts a one-second timer and resets TimeOutClose. Each tick rewrites the message
 * with the remaining seconds and closes the window when the count reaches zero. On closing,
 * AutoSaveAndCloseFiles is set only after a timeout; then SaveAndCloseProjectDialogClosedEvent is
 * signalled and the modal loop run by showDialog stops.
 */
using System;
using System.Threading;
using System.Timers;
using AppKit;
using Foundation;
using ValdeTra.src.support;

namespace Velvario.ProjectMac.Dialogs {
	[Register ("SaveAndCloseProject")]
	public class SaveAndCloseProject : NSWindowController {
		/// <summary>
		/// True only when the countdown reached zero; closing with the yes button leaves it false.
		/// </summary>
		public bool TimeOutClose;
		private System.Timers.Timer _timer = new System.Timers.Timer ();
		/// <summary>
		/// Seconds shown in the message: 60 in the initial text, then 59 down to 0 across the
		/// ticks.
		/// </summary>
		private int _timePassed = 60;

		public SaveAndCloseProject () : base ("SaveAndCloseProject") {
		}

		public SaveAndCloseProject (ObjCRuntime.NativeHandle handle) : base (handle) => Initialize ();
		[Export ("initWithCoder:")]
		public SaveAndCloseProject (NSCoder coder) : base (coder) => Initialize ();

		void Initialize () {
		}

		[Outlet]
		AppKit.NSTextField headerSaveAndClose { get; set; }

		[Outlet]
		AppKit.NSTextField messageSaveAndClose { get; set; }

		[Outlet]
		AppKit.NSButton yesButton { get; set; }

		void ReleaseDesignerOutlets () {
			if (headerSaveAndClose != null) {
				headerSaveAndClose.Dispose ();
				headerSaveAndClose = null;
			}

			if (messageSaveAndClose != null) {
				messageSaveAndClose.Dispose ();
				messageSaveAndClose = null;
			}

			if (yesButton != null) {
				yesButton.Dispose ();
				yesButton = null;
			}
		}

		public void showDialog () {
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification) {
			if (TimeOutClose) {
				AppDelegate.AutoSaveAndCloseFiles = true;
			}
			// Signalled on every close, by button or by timeout, after AutoSaveAndCloseFiles has
			// been set, so a thread waiting on it sees the final value.
			AppDelegate.SaveAndCloseProjectDialogClosedEvent.Set ();
			NSApplication.SharedApplication.StopModal ();
		}
		private void SetLanguage () {

			Window.Title = MyDocument.GetRibbonText ("kAutosaveAndClose_WindowTitle");

			headerSaveAndClose.StringValue = MyDocument.GetRibbonText ("kAutosaveAndClose_Title");

			messageSaveAndClose.StringValue = MyDocument.GetRibbonText ("kAutosaveAndClose_MessagePt1") + _timePassed.ToString () + MyDocument.GetRibbonText ("kAutosaveAndClose_MessagePt2");
			yesButton.Title = MyDocument.GetRibbonText ("kBool_yes");
		}
		public override void WindowDidLoad () {
			base.WindowDidLoad ();
			ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			SetLanguage ();

			InitializeTimer ();

			TimeOutClose = false;

			yesButton.Activated += (object sender, EventArgs e) => {
				_timer.Stop ();
				Close ();
			};

		}
		private void InitializeTimer () {
			_timer.Interval = 1000;
			_timer.Elapsed += Timer_Tick;
			// Decremented before the first tick, so that tick shows 59 while the text from
			// SetLanguage shows 60.
			_timePassed--;
			_timer.Start ();
		}
		private void Timer_Tick (object sender, EventArgs e) {
			// Elapsed runs on a pool thread, so the label update and Close go through the main
			// thread. Ticks show 59, 58 and so on down to 0; the tick that shows 0 sets
			// TimeOutClose and closes the window, about 60 seconds after the start.
			InvokeOnMainThread (() => {
				messageSaveAndClose.StringValue = MyDocument.GetRibbonText ("kAutosaveAndClose_MessagePt1") + _timePassed.ToString () + MyDocument.GetRibbonText ("kAutosaveAndClose_MessagePt2");
				if (_timePassed == 0) {
					TimeOutClose = true;
					_timer.Stop ();
					Close ();
				}
				_timePassed--;
			});
		}

	}
}
