/*
 * Provides a popover view with two lockable buttons: one switches the document to the resource
 * sheet view, and the other opens a dialog listing more views. AwakeFromNib must run first,
 * because it sets each button's image, title and click handler and records the button's toggleable
 * functionality in a dictionary. RefreshButtonStates later reads that dictionary to decide which
 * buttons show a lock.
 */
using Foundation;
using System;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using AlveTra;
using VelvaRa;
using System.Net.Mail;


namespace Velvario.ProjectMac
{
	[Register ("ResourceSheetPopover")]
	public class ResourceSheetPopover : NSView
	{
		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton moreViewsButton { get; set; }

		[Outlet]
		LockableButton resourceSheetButton { get; set; }

		/// <summary>
		/// Filled only in AwakeFromNib; RefreshButtonState indexes it directly, so a button missing
		/// here would throw KeyNotFoundException.
		/// </summary>
		Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> ();

		public ResourceSheetPopover (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ResourceSheetPopover (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
			// Note: this .ctor should not contain any initialization logic.
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			resourceSheetButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/ResourceSheet.png");
			resourceSheetButton.Title = MyDocument.GetRibbonItemText ("kView_Resource_Sheet");
			resourceSheetButton.Activated += (sender, e) => {
				document.ChangesWereMade = true;
				// The popover is closed before the view switch starts.
				document.ResourceSheetPopover.Close ();
				// Any line breaks in the ribbon label become spaces before the title is passed as
				// the view name.
				document.SwitchToView (resourceSheetButton.Title.Replace ("\n", " "), true, Tracking.SwitchViewTrigger.ResourceSheet);
			};
			_buttonsToFuncs [resourceSheetButton] = MppPlusUtils.ToggleableFunctionalities.resourceSheetScreen;
		
			moreViewsButton.Image = MacUtils.loadImageFromBundle ("Images/ViewIcons/ViewsMore.png");
			moreViewsButton.Title = MyDocument.GetRibbonItemText ("kView_MoreViews");
			moreViewsButton.Activated += (sender, e) => {
                Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MoreViews);
				MoreViewsDialog mvp = new MoreViewsDialog (document, Global.app.mFile, document.CurrentScreen.viewName);
				mvp.showDialog ();
			};
			_buttonsToFuncs [moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
		}
		 
		public void RefreshButtonStates ()
		{
			// With no file or active view data loaded, the lock states stay as they are.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null)
				return;

			var isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid ();
			RefreshButtonState (resourceSheetButton, isMppPlus);
			RefreshButtonState (moreViewsButton, isMppPlus);

		}
		void RefreshButtonState (LockableButton button, bool isMppPlus)
		{
			// A lock shows only when the subscription check fails and the functionality's status
			// is anything other than OnStandardViewer; a valid subscription always clears the
			// lock.
			if (isMppPlus == false && MppPlusUtils.mppPlusFunctionalities [_buttonsToFuncs [button]] !=
				MppPlusUtils.FunctionalityStatus.OnStandardViewer) {
				button.ShowLock = true;
			} else {
				button.ShowLock = false;
			}
		}

		public void SetHighlightedButton ()
		{
			// Only the resource sheet button is updated; the more-views button's highlight is
			// never set here.
			resourceSheetButton.Highlighted = document.CurrentScreen is NewResourceSheetScreen;
		}

		/// <summary>
		/// Each outlet is disposed and set to null, so a repeat call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (resourceSheetButton != null) {
				resourceSheetButton.Dispose ();
				resourceSheetButton = null;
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
	}
}
