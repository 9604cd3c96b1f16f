/*
 * Configures a popover with a network diagram button that switches the document to that view and a
 * more-views button that opens a views dialog. AwakeFromNib sets icons, localized titles, click
 * handlers and the functionality mapping in _buttonsToFuncs. RefreshButtonStates uses that mapping
 * to show lock badges when no subscription is valid, and SetHighlightedButton marks the diagram
 * button while its screen is shown.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("NetworkDiagramPopover")]
	public class NetworkDiagramPopover : NSView
	{
        /// <summary>
        /// Looked up by RefreshButtonState, so both buttons must be added in AwakeFromNib before
        /// any refresh.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();
        public NetworkDiagramPopover (NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public NetworkDiagramPopover (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		public override void AwakeFromNib(){
			base.AwakeFromNib();
			//Network Diagram Button
			networkDiagramButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/NetworkDiagram.png");
			networkDiagramButton.Title = MyDocument.GetRibbonItemText("kView_Network_Diagram", 15);
			networkDiagramButton.Activated += (sender, e) => {
                // Marks the document changed and closes the popover before switching. Line breaks
                // in the title become spaces to form the view name.
                document.ChangesWereMade = true;
				document.NetworkDiagramPopover.Close();
                document.SwitchToView(networkDiagramButton.Title.Replace("\n"," "), true, ValdeTra.src.support.Tracking.Tracking.SwitchViewTrigger.other);
			};
			_buttonsToFuncs[networkDiagramButton] = MppPlusUtils.ToggleableFunctionalities.networkDiagramScreen;

			//More Views Button
			moreViewsButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
			moreViewsButton.Title = MyDocument.GetRibbonItemText("kView_MoreViews", 15);
			moreViewsButton.Activated += (sender, e) => {
				ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon (ValdeTra.src.support.Tracking.Tracking.RibbonButtons.moreViewsButton_Click);
				// This handler leaves the popover open. The dialog gets the document, the app's
				// current file and the current view name.
				new MoreViewsDialog(document, AlveTra.Global.app.mFile, document.CurrentScreen.viewName).showDialog();
			};
			_buttonsToFuncs[moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
		}
	
		public void RefreshButtonStates() {
			// Returns early until a project with an active view is loaded.
			if (document.mppFile == null || document.mppFile.ActiveViewData == null) return;
			bool isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);

			RefreshButtonState(networkDiagramButton, isMppPlus);
			RefreshButtonState(moreViewsButton, isMppPlus);
		}

		private void RefreshButtonState(LockableButton button, bool isMppPlus){
			// Locked when there is no valid subscription and the functionality's entry in
			// mppPlusFunctionalities is nonzero.
			if(!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != 0)
				button.ShowLock = true;
			else
				button.ShowLock = false;
		}

		public void SetHighlightedButton(){
            // The highlight follows the screen's type, not its view name.
            networkDiagramButton.Highlighted = (document.CurrentScreen as NewNetworkDiagramScreen) != null;
		}

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton moreViewsButton { get; set; }

		[Outlet]
		LockableButton networkDiagramButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set, the document included, and nulls the field so a
		/// repeated call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (networkDiagramButton != null) {
				networkDiagramButton.Dispose ();
				networkDiagramButton = null;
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
