/*
 * Builds a popover with two view buttons, Resource Usage and More Views, and wires them once the
 * nib has loaded. AwakeFromNib sets each button's icon, title and click handler, and records which
 * toggleable functionality the button maps to. RefreshButtonStates reads that mapping to decide
 * whether each button shows a lock, so AwakeFromNib must run before it. The document outlet
 * supplies the popover to close, the view switch and the current screen.
 */
using System;
using System.Collections.Generic;
using AppKit;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using AlveTra;
using ValdeTra.src.objects.project.enums;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac
{
	[Register ("ResourceUsagePopover")]
	public class ResourceUsagePopover : NSView
	{
		#region Fields and Properties

		/// <summary>
		/// Filled in AwakeFromNib. RefreshButtonState indexes it directly, so a button missing from
		/// it would throw KeyNotFoundException.
		/// </summary>
		private Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();

		[Outlet]
		private MyDocument document { get; set; }

		[Outlet]
		private LockableButton moreViewsButton { get; set; }

		[Outlet]
		private LockableButton resourceUsageButton { get; set; }

		#endregion

		#region Initialization

		public ResourceUsagePopover (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ResourceUsagePopover (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			resourceUsageButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/ResourceUsage.png");
			resourceUsageButton.Title = MyDocument.GetRibbonItemText ("kView_Resource_Usage", 15);
			resourceUsageButton.Activated += (sender, e) => {
				// The popover closes before the view switch. ChangesWereMade is set on every
				// click, even when Resource Usage is already showing.
				document.ResourceUsagePopover.Close ();
				document.ChangesWereMade = true;
				// The view name passed on is the localized button title with any newlines turned
				// into spaces.
				document.SwitchToView (resourceUsageButton.Title.Replace ("\n", " "), true, Tracking.SwitchViewTrigger.Popover);
			};
			_buttonsToFuncs [resourceUsageButton] = MppPlusUtils.ToggleableFunctionalities.resourceUsageScreen;

			moreViewsButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/ViewsMore.png");
			moreViewsButton.Title = MyDocument.GetRibbonItemText ("kView_MoreViews", 15);
			moreViewsButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.kRBTN_ViewsMore);

				MoreViewsDialog dialog = new MoreViewsDialog (document, Global.app.mFile, document.CurrentScreen.viewName);
				dialog.showDialog ();
			};
			_buttonsToFuncs [moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
		}

		#endregion

		#region Methods

		public void RefreshButtonStates ()
		{
			// With no file or no active view data, the lock states are left as they were.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			bool isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid (false);

			RefreshButtonState (resourceUsageButton, isMppPlus);
			RefreshButtonState (moreViewsButton, isMppPlus);
		}

		private void RefreshButtonState (LockableButton button, bool isMppPlus)
		{
			// A lock appears only when the subscription check fails and the mapped functionality's
			// status is anything other than OnStandardViewer. With a valid subscription, every
			// button is unlocked.
			if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities [_buttonsToFuncs [button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer) {
				button.ShowLock = true;
			} else {
				button.ShowLock = false;
			}
		}

		public void SetHighlightedButton ()
		{
			// Only the Resource Usage button is highlighted, and only while the current screen is
			// a NewResourceUsageScreen. More Views is not touched here.
			resourceUsageButton.Highlighted = document.CurrentScreen is NewResourceUsageScreen;
		}

		private void ReleaseDesignerOutlets ()
		{
			if (resourceUsageButton != null) {
				resourceUsageButton.Dispose ();
				resourceUsageButton = null;
			}

			if (moreViewsButton != null) {
				moreViewsButton.Dispose ();
				moreViewsButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}
		}
		#endregion
	}
}
