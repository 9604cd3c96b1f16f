/*
 * Docks the Erix chat view into the document window and keeps the share and invite bars sized to
 * the visible content. Mount_Action moves the shared erixView out of the floating chat dialog into
 * the mounted side panel. It uses the mounted flag so the one-time resizing and reparenting run
 * only once. DisplayErixButton restores the tab strip's full width and dismisses the panel when
 * Erix is hidden from the options.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Web;
using AppKit;
using CoreGraphics;
using Exceptionless;
using Foundation;
using Velvario.KeyValueStore;
using Velvario.ProjectSummaries;
using CylaNex;
using Velvario.Views;
using static MppPlusUtils;
using Nevron.Nov.Dom;
using Nevron.Nov.Graphics;
using Nevron.Nov.Presentation;
using Newtonsoft.Json;
using ObjCRuntime;
using WebKit;
using AppCenter = Microsoft.AppCenter.AppCenter;
using TimeSpan = System.TimeSpan;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument, IRefreshableUPS
	{
		void Mount_Action ()
		{
			erixChatMountedView.Hidden = false;
			// The mounted flag guards against shrinking embeddedView by 350 again on repeated
			// calls; for example, a width of 1000 becomes 650 only once.
			if (!mounted) {
				embeddedView.SetFrameSize (new CGSize (embeddedView.Frame.Width - 350, embeddedView.Frame.Height));
				SetCollaborationMode (true);
				erixView.SetFrameSize (new CGSize (erixChatMountedView.Frame.Width, erixChatMountedView.Frame.Height));
				// The close callback is detached before the dialog is closed here, so this
				// programmatic close does not run it.
				erixChatUnmountedView.OnClose = null;
				erixChatUnmountedView.Close ();
				erixChatUnmountedView.dialogResult = Velvario.ProjectMac.Dialogs.ErixChatUnmounted.DialogResult.Mount;
				// The view is detached from the dialog first so it has a single superview, and its
				// web view is set up again after the move.
				erixView.RemoveFromSuperview ();
				erixChatMountedView.AddSubview (erixView);
				erixView.SetUpWebView ();
				erixView.SetButtonsForMount ();
				scrollTabView.SetFrameSize (new CGSize (scrollTabView.Superview.Frame.Width - erixChatMountedView.Frame.Width, scrollTabView.Frame.Height));
				if (!TrialInformationView.Hidden && TrialInformationView.Superview != null) {
					TrialInformationView.SetFrameSize (new CGSize (TrialInformationView.Superview.Frame.Width - erixChatMountedView.Frame.Width, TrialInformationView.Frame.Height));
				}
				mounted = true;
			}
			// This runs on every call, so the bars track the current widths even when already
			// mounted.
			int leftViewWidth = GetLeftViewControlWidth ();
			shareBarView.SetFrameSize (new CGSize (embeddedView.Frame.Width + leftViewWidth, shareBarView.Frame.Height));
			inviteBarView?.SetFrameSize (new CGSize (embeddedView.Frame.Width + leftViewWidth, inviteBarView.Frame.Height));
		}

		public void RefreshBarsSizes ()
		{
			// Bars span embeddedView plus the left panel only when that panel is shown and task
			// update mode is off; 800 plus 200 gives 1000.
			shareBarView?.SetFrameSize (new CGSize (embeddedView.Frame.Width + (!IsInTaskUpdateMode && !leftScrollView.Hidden ? leftScrollView.Frame.Width : 0), shareBarView.Frame.Height));
			inviteBarView?.SetFrameSize (new CGSize (embeddedView.Frame.Width + (!IsInTaskUpdateMode && !leftScrollView.Hidden ? leftScrollView.Frame.Width : 0), inviteBarView.Frame.Height));
		}

		public void DisplayErixButton (bool fromOptions = false)
		{
            scrollTabView.SetFrameSize(new CGSize(scrollTabView.Superview.Frame.Width, scrollTabView.Frame.Height));
			if (_chatWithErixButtonView != null)
				_chatWithErixButtonView.Hidden = AppDelegate.IsErixHidden;
			SetChatWithErixVisibilityHelpTab ();
			//Removed ERIX when hiden from option
			if (AppDelegate.IsErixHidden&fromOptions && !erixChatMountedView.Hidden) {
				ExitErixAction ();
			}
		}

		void ShowBaselinePopover ()
		{
			// A screen that disables the Baseline button blocks the popover before the rights
			// check runs.
			if (CurrentScreen.DisableButtons != null && CurrentScreen.DisableButtons.Contains (RibbonButtonEnum.Baseline))
				return;

			if (CheckRightsForFunc (ToggleableFunctionalities.baseline)) {
				baselinePopover.Show (baselineButton.Bounds, baselineButton, NSRectEdge.MaxYEdge);
			}
		}
    }
}
