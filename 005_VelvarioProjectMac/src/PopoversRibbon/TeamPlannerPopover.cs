/*
 * Sets up the ribbon popover with a team planner button and a more views button. The team planner
 * click closes TeamPlannerPopover, sets ChangesWereMade and switches to the view named by the
 * button's title. The more views click records tracking and opens MoreViewsDialog for the current
 * view. Both buttons are registered in _buttonsToFuncs, so RefreshButtonStates can lock each one
 * from the subscription check and its functionality's status.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using ValdeTra.Mpp;
using static ValdeTra.src.support.Tracking.Tracking;
using System;
using System.Collections.Generic;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("TeamPlannerPopover")]
    public class TeamPlannerPopover : NSView
    {
        /// <summary>
        /// Both buttons are keys here after AwakeFromNib, and RefreshButtonState needs every button
        /// it receives to be present.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();


        #region Constructors

        // Called when created from unmanaged code
        public TeamPlannerPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TeamPlannerPopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            teamPlannerButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/TeamPlanner.png");
            teamPlannerButton.Title = MyDocument.GetRibbonItemText("kView_Team_Planner");
            teamPlannerButton.Activated += (object sender, EventArgs e) => {
                document.TeamPlannerPopover.Close();
                document.ChangesWereMade = true;
                // Line breaks in the title become spaces, so a title shown as 'A\nB' is passed as
                // the view name 'A B'.
                document.SwitchToView(teamPlannerButton.Title.Replace("\n", " "), true);
            };
            _buttonsToFuncs[teamPlannerButton] = MppPlusUtils.ToggleableFunctionalities.teamPlannerScreen;

            moreViewsButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            moreViewsButton.Title = MyDocument.GetRibbonItemText("kView_MoreViews");
            moreViewsButton.Activated += (object sender, EventArgs e) =>
            {
                Track_ClickFromRibbon(RibbonButtons.Other);
                // MoreViewsDialog gets the document, a file taken from the global app object
                // rather than document.mppFile, and the current screen's view name.
                var moreViews = new MoreViewsDialog(document, AlveTra.Global.app.mFile, document.CurrentScreen.viewName);
                moreViews.showDialog();
            };
            _buttonsToFuncs[moreViewsButton] = MppPlusUtils.ToggleableFunctionalities.moreViews;
        }

        public void RefreshButtonStates()
        {
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }
            // Only a valid subscription counts here; the store build check used by the planning
            // and sprint popovers is not applied.
            bool hasMppPlus = (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);
            RefreshButtonState(teamPlannerButton, hasMppPlus);
            RefreshButtonState(moreViewsButton, hasMppPlus);
        }

        /// <summary>
        /// Without a subscription, a button is locked unless its functionality's status is
        /// OnStandardViewer; with one, it is unlocked.
        /// </summary>
        void RefreshButtonState(LockableButton button, bool isMppPlus)
        {
            if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
            {
                button.ShowLock = true;
                return;
            }
            button.ShowLock = false;
        }

        public void SetHighlightedButton()
        {
            // Highlighting depends on the screen type only, and this method never highlights
            // moreViewsButton.
            teamPlannerButton.Highlighted = (document.CurrentScreen is NewTeamPlannerScreen);
        }

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        LockableButton moreViewsButton { get; set; }

        [Outlet]
        LockableButton teamPlannerButton { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set; the document outlet is released last.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (moreViewsButton != null)
            {
                moreViewsButton.Dispose();
                moreViewsButton = null;
            }

            if (teamPlannerButton != null)
            {
                teamPlannerButton.Dispose();
                teamPlannerButton = null;
            }

            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }

    }
}
