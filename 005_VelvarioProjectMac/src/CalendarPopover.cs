/*
 * Backs a popover holding the Calendar and More Views buttons. AwakeFromNib sets their icons,
 * titles and click handlers, and records in _buttonsToFuncs which subscription feature each button
 * stands for. RefreshButtonStates reads that map and shows a lock on a button when no valid
 * subscription is found and its feature is not available on the standard viewer.
 * SetHighlightedButton marks the calendar button while the calendar screen is shown.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using AlveTra;
using System.Collections.Generic;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
    [Register("CalendarPopover")]
	public class CalendarPopover : NSView
	{
        #region Constructors
        /// <summary>
        /// Filled in AwakeFromNib; RefreshButtonState indexes it directly, so a button missing from
        /// it makes the lookup throw KeyNotFoundException.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();
        
		public CalendarPopover (NativeHandle handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public CalendarPopover (NSCoder coder) : base (coder)
		{
            Initialize();
		}

		void Initialize ()
		{
		}		

		#endregion
        
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			this.calendarButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/Calendar.png");
            calendarButton.Title = MyDocument.GetRibbonItemText("kView_Calendar", 15);

            this.calendarButton.Activated += delegate {
                // The popover closes before the view switch. The button's title, with line breaks
                // replaced by spaces, is passed as the view name.
                document.CalendarPopover.Close();
                document.SwitchToView(calendarButton.Title.Replace("\n", " "), true, Tracking.SwitchViewTrigger.kSwitchViewActivateFromRibbon);
            };

            this._buttonsToFuncs[this.calendarButton] = MppPlusUtils.ToggleableFunctionalities.calendarScreen;

            this.moreViewsButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            this.moreViewsButton.Title = MyDocument.GetRibbonItemText("kView_MoreViews", 15);

            this.moreViewsButton.Activated += delegate 
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.kViewsMoreViews);                              
                // Opens the dialog with the application's global file and the name of the view
                // currently shown; this handler does not close the popover.
                new MoreViewsDialog(document, AlveTra.Global.app.mFile, document.CurrentScreen.viewName).showDialog();
            };

            this._buttonsToFuncs[this.moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
		}
        
        public void RefreshButtonStates()
        {
            // There is nothing to refresh until a file with active view data is loaded; lock
            // states stay as they were.
            if (this.document.mppFile == null || this.document.mppFile.ActiveViewData == null)
            {
                return;
            }

            bool isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);

            this.RefreshButtonState(this.calendarButton, isMppPlus);
            this.RefreshButtonState(this.moreViewsButton, isMppPlus);
        }

        void RefreshButtonState(LockableButton button, bool isMppPlus)
        {
            // The lock is shown only without a valid subscription and when the feature's status is
            // anything other than OnStandardViewer; with a subscription, both buttons are
            // unlocked.
            if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[this._buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
            {
                button.ShowLock = true;
            }
            else
            {
                button.ShowLock = false;
            }
        }

        public void SetHighlightedButton()
        {
            // Only the calendar button is highlighted, and only while the current screen is a
            // NewCalendarScreen.
            this.calendarButton.Highlighted = this.document.CurrentScreen is NewCalendarScreen;
        }

        [Outlet]
        LockableButton calendarButton { get; set; }

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        LockableButton moreViewsButton { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is set, including the document.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (calendarButton != null) {
                calendarButton.Dispose ();
                calendarButton = null;
            }

            if (moreViewsButton != null) {
                moreViewsButton.Dispose ();
                moreViewsButton = null;
            }

            if (document != null) {
                ((NSObject)document).Dispose ();
                document = null;
            }
        }
	}
}
