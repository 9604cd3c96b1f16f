/*
 * Shows a modal countdown asking whether the user is still using the shared project. A one-second
 * System.Timers.Timer lowers the seconds count and queues a label update on the main thread; the
 * count only drives the label and never closes the window here. Yes and No run the actions given
 * through SetActionOnYes and SetActionOnNo and then close. Before that, No clears
 * AppDelegate.HPPMode for a valid team subscription whose role is not editor. Closing the window
 * stops and disposes the timer and ends the modal loop started by showDialog.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.Collaborative
{
	[Register("TaskUpdateAutoCloseSessionDialog")]
	public class TaskUpdateAutoCloseSessionDialog : NSWindowController
	{
		private int _numberOfSeconds;
		private Action _actionYes;
		private Action _actionNo;
		private System.Timers.Timer _timer;

		public TaskUpdateAutoCloseSessionDialog(int numberOfSeconds) : base("TaskUpdateAutoCloseSessionDialog")
		{
			_numberOfSeconds = numberOfSeconds;
		}

		public TaskUpdateAutoCloseSessionDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TaskUpdateAutoCloseSessionDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			RefreshLabelCurrentSession();

			SetTimer();
			buttonYes.Activated += (sender, e) => {
				_actionYes?.Invoke();
				CloseDialog();
			};
			buttonNo.Activated += (sender, e) =>
			{
				if (UPSHelper.Instance.IsTeamSubscriptionValid())
				{
					// The comparison ignores case. If SubscriptionResponse is null, the left side
					// is null, which differs from "EDITOR", so HPPMode is cleared as well.
					if (UPSHelper.Instance.SubscriptionResponse?.Role.ToUpperInvariant() != "EDITOR")
					{
						AppDelegate.HPPMode = false;
					}
				}
				_actionNo?.Invoke();
				CloseDialog();
			};
			mainTextLabel.StringValue = AppDelegate.lang.ValueForKey("kCollaborate_AreYouStillUsingTheProject");
			buttonYes.Title = AppDelegate.lang.ValueForKey("kBool_yes");
			buttonNo.Title = AppDelegate.lang.ValueForKey("kBool_no");
		}

		private void SetTimer()
		{
			_timer = new System.Timers.Timer(1000);
			_timer.Elapsed += (sender, e) =>
			{
				TimerTick();
			};
			_timer.Start();
		}

		private void RefreshLabelCurrentSession()
		{
			// Negative counts are skipped, so the label stays at 0. Starting from 30, the
			// thirtieth tick shows 0, and later ticks leave the label as it is.
			if (_numberOfSeconds >= 0)
			{
				// Elapsed fires on a thread-pool thread, and AppKit views may only be changed on
				// the main thread.
				BeginInvokeOnMainThread(() =>
				{
					labelCurrentSession.StringValue = String.Format(AppDelegate.lang.ValueForKey("kCollaborate_CurrentSessionWillBeClosed"), _numberOfSeconds);
				});
			}
		}

		private void TimerTick()
		{
			_numberOfSeconds--;
			RefreshLabelCurrentSession();
		}

		public void SetActionOnYes(Action action)
		{
			_actionYes = action;
		}

		public void SetActionOnNo(Action action)
		{
			_actionNo = action;
		}

		public void CloseDialog()
        {
	        Close();
        }

		public void showDialog (){
			Window.Center();
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification){
			// Stopping the timer here ends the ticks, so no label updates are queued once the
			// window is closing.
			_timer?.Stop();
			_timer?.Dispose();
			_timer = null;
			NSApplication.SharedApplication.StopModal ();
		}

		[Outlet]
		private NSButton buttonNo { get; set; }

		[Outlet]
		private NSButton buttonYes { get; set; }

		[Outlet]
		private NSTextField labelCurrentSession { get; set; }

		[Outlet]
		private NSTextField mainTextLabel { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (buttonYes != null)
			{
				buttonYes.Dispose();
				buttonYes = null;
			}

			if (buttonNo != null)
			{
				buttonNo.Dispose();
				buttonNo = null;
			}

			if (mainTextLabel != null)
			{
				mainTextLabel.Dispose();
				mainTextLabel = null;
			}

			if (labelCurrentSession != null)
			{
				labelCurrentSession.Dispose();
				labelCurrentSession = null;
			}
		}
	}
}
