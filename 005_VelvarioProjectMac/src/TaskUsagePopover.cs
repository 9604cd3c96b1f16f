/*
 * A popover view with two lockable buttons: one switches the document to the task usage view and
 * the other opens a dialog listing more views. AwakeFromNib gives each button its image, title and
 * click handler, and records which toggleable functionality it stands for. RefreshButtonStates
 * reads those records to show or hide lock badges, so it depends on AwakeFromNib having run first.
 * SetHighlightedButton marks the task usage button, and ReleaseDesignerOutlets disposes the
 * outlets.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;
using ObjCRuntime;
using AlveTra;
using ValdeTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("TaskUsagePopover")]
	public class TaskUsagePopover : NSView {

		/// <summary>
		/// Filled only in AwakeFromNib. RefreshButtonState indexes it directly, so a button missing
		/// from it throws KeyNotFoundException.
		/// </summary>
		private Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();

		public TaskUsagePopover (NativeHandle handle) : base (handle)
		{
            Initialize();
		}

		[Export("initWithCoder:")]
		public TaskUsagePopover (NSCoder coder) : base (coder)
		{
            Initialize();
		}

		[ Outlet ]
		private MyDocument document { get; set; }

		[ Outlet ]
		private LockableButton moreViewsButton { get; set; }

		[ Outlet ]
		private LockableButton taskUsageButton { get; set; }

        private void Initialize()
        {
          
        }

		public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            taskUsageButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/TaskUsage.png");
            taskUsageButton.Title = MyDocument.GetRibbonItemText("kView_Task_Usage", 15);
            taskUsageButton.Activated += (sender, e) => 
            {
                // The popover closes before the view switch. The view name passed on is the button
                // title with line breaks turned into spaces, so a two-line title becomes one line.
                document.TaskUsagePopover.Close();
                document.ChangesWereMade = true;
                document.SwitchToView(taskUsageButton.Title.Replace ("\n", " "), true, Tracking.SwitchViewTrigger.kUndoRedoPopover);
            };
            _buttonsToFuncs[taskUsageButton] = MppPlusUtils.ToggleableFunctionalities.taskUsageScreen;

            moreViewsButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            moreViewsButton.Title = MyDocument.GetRibbonItemText("kView_MoreViews", 15);

            moreViewsButton.Activated += (sender, e) =>
            {
                Tracking.Track_ClickFromRibbon((Tracking.RibbonButtons.ViewsMore));
                // The dialog receives the document, the application's current file and the name of
                // the view now shown.
                MoreViewsDialog vd = new MoreViewsDialog(
                document,
                Global.app.mFile,
                document.CurrentScreen.viewName
                );
                
                vd.showDialog();
            };
            _buttonsToFuncs[moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
        }

        public void RefreshButtonStates()
        {
            // With no file or no active view data, it returns without touching the buttons, so
            // they keep their previous lock state.
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }

            // The subscription is checked once, and that single result is shared by both buttons.
            var isMppPlus = (NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);
            RefreshButtonState(taskUsageButton, isMppPlus);
            RefreshButtonState(moreViewsButton, isMppPlus);
        }

        private void RefreshButtonState(LockableButton button, bool isMppPlus)
        {
            // Locks only when there is no valid subscription and the feature's required level is
            // anything other than OnStandardViewer; with a valid subscription every button is
            // unlocked.
            if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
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
            // Only the task usage button is ever highlighted here; the more views button is left
            // unchanged.
            taskUsageButton.Highlighted = document.CurrentScreen is NewTaskUsageScreen;
        }

        /// <summary>
        /// Each outlet is set to null after disposal, so a second call skips what is already
        /// released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (taskUsageButton != null)
            {
                taskUsageButton.Dispose();
                taskUsageButton = null;
            }

            if (moreViewsButton != null)
            {
                moreViewsButton.Dispose();
                moreViewsButton = null;
            }

            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }
	}
}
