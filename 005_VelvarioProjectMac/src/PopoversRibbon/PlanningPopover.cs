/*
 * Sets up the ribbon popover for the sprint planning board and the sprint planning sheet. A click
 * on either button closes the document's PlanningPopover and switches to the view named by the
 * localized text for that button's key. SetHighlightedButton later compares the current screen's
 * view name with those same texts. AwakeFromNib registers both buttons in _buttonsToFuncs.
 * RefreshButtonStates combines that map with a subscription check and a store build check to set
 * each lock.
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
    [Register("PlanningPopover")]
    public class PlanningPopover : NSView
    {
        /// <summary>
        /// Button-to-functionality map read by RefreshButtonState; both buttons are added in
        /// AwakeFromNib, and a button missing from it would make the lookup throw.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();

        #region Constructors

        // Called when created from unmanaged code
        public PlanningPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PlanningPopover(NSCoder coder) : base(coder)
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

            sprintPlanningBoard.Image = MacUtils.loadImageFromBundle("Images/Agile/planning.png");
            sprintPlanningBoard.Title = MyDocument.GetRibbonItemText("kView_Sprint_Planning_Board");
            sprintPlanningBoard.Activated += (object sender, EventArgs e) => {
                document.PlanningPopover.Close();
                // The view name comes from HPVDictionary rather than from the button title, so it
                // is exactly the text SetHighlightedButton compares with.
                string planningBoardViewName = AppDelegate.lang.HPVDictionary["kView_Sprint_Planning_Board"].ToString();
                document.SwitchToView(planningBoardViewName, true);
                
            };
            _buttonsToFuncs[sprintPlanningBoard] = MppPlusUtils.ToggleableFunctionalities.sprintPlanningBoardscreen;

            sprintPlanningSheet.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            sprintPlanningSheet.Title = MyDocument.GetRibbonItemText("kView_Sprint_Planning_Sheet");
            sprintPlanningSheet.Activated += (object sender, EventArgs e) => {
                document.PlanningPopover.Close();
                string planningSheetViewName = AppDelegate.lang.HPVDictionary["kView_Sprint_Planning_Sheet"].ToString();
                document.SwitchToView(planningSheetViewName, true);
            };
            _buttonsToFuncs[sprintPlanningSheet] = MppPlusUtils.ToggleableFunctionalities.sprintPlanningSheetscreen;
            
            // ParentDocument, IsRibbonFunctionality and ButtonTypeProperty are set after the click
            // handlers, using the document outlet as it stands when the nib wakes.
            sprintPlanningBoard.ParentDocument = document;
            sprintPlanningSheet.ParentDocument = document;
            sprintPlanningBoard.IsRibbonFunctionality = true;
            sprintPlanningSheet.IsRibbonFunctionality = true;
            sprintPlanningBoard.ButtonTypeProperty = RibbonButtonItemType.sprintPlanningBoard;
            sprintPlanningSheet.ButtonTypeProperty = RibbonButtonItemType.sprintPlanningSheet;
        }

        public void RefreshButtonStates()
        {
            // Returns without touching the locks when there is no file or no active view.
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }
            // Unlike the resource graph and team planner popovers, this check also counts
            // IsProjectPlan and InStore both being true. In that case both buttons are unlocked
            // even without a valid subscription.
            bool hasMppPlus = (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false) || (AppDelegate.IsProjectPlan && AppDelegate.InStore);
            RefreshButtonState(sprintPlanningSheet, hasMppPlus);
            RefreshButtonState(sprintPlanningBoard, hasMppPlus);
        }

        void RefreshButtonState(LockableButton button, bool isMppPlus)
        {
            // Both buttons share this rule: lock only without a subscription and when the feature
            // is not OnStandardViewer.
            if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
            {
                button.ShowLock = true;
                return;
            }
            button.ShowLock = false;
        }
        
        public void SetHighlightedButton()
        {
            // Both lines read CurrentScreen.viewName, so CurrentScreen must be set. When the two
            // localized names differ, at most one button is highlighted.
            sprintPlanningBoard.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Sprint_Planning_Board"].ToString());
            sprintPlanningSheet.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Sprint_Planning_Sheet"].ToString());
        }

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        LockableButton sprintPlanningBoard { get; set; }

        [Outlet]
        LockableButton sprintPlanningSheet { get; set; }

        /// <summary>
        /// Releases the two button outlets first and the document outlet last, disposing each one
        /// that is set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (sprintPlanningBoard != null)
            {
                sprintPlanningBoard.Dispose();
                sprintPlanningBoard = null;
            }

            if (sprintPlanningSheet != null)
            {
                sprintPlanningSheet.Dispose();
                sprintPlanningSheet = null;
            }

            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }

    }
}
