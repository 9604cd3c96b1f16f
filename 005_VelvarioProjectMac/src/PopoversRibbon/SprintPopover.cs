/*
 * Sets up the ribbon popover for the current sprint sheet and current sprint board views. A click
 * on either button closes the document's SprintPopover and switches to the view named by the
 * localized text for that button's key. SetHighlightedButton compares the same texts with the
 * current screen's view name. Both buttons are mapped in _buttonsToFuncs to functionalities.
 * RefreshButtonStates combines that map with a subscription or store build check to lock or unlock
 * them.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using static ValdeTra.src.util.RibbonButtonItemsManager;
using ValdeTra.Mpp;


using System;
using System.Collections.Generic;

namespace Velvario.ProjectMac.PopoversRibbon
{
    [Register("SprintPopover")]
    public class SprintPopover : NSView
    {
        /// <summary>
        /// Both buttons are added in AwakeFromNib. RefreshButtonState looks them up here and would
        /// throw for a button that was not added.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();


        #region Constructors

        // Called when created from unmanaged code
        public SprintPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SprintPopover(NSCoder coder) : base(coder)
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

            currentSprintSheet.Image = MacUtils.loadImageFromBundle("Images/Agile/sprint.png");
            currentSprintSheet.Title = MyDocument.GetRibbonItemText("kView_Current_Sprint_Sheet");
            currentSprintSheet.Activated += (object sender, EventArgs e) => {
                document.SprintPopover.Close();
                // The view name is taken from HPVDictionary by key, not from the button title,
                // which keeps it equal to what SetHighlightedButton checks.
                string currSprintSheetViewName = AppDelegate.lang.HPVDictionary["kView_Current_Sprint_Sheet"].ToString();
                document.SwitchToView(currSprintSheetViewName, true);
            };
            _buttonsToFuncs[currentSprintSheet] = MppPlusUtils.ToggleableFunctionalities.currentSprintSheetScreen;

            currentSprintBoard.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ViewsMore.png");
            currentSprintBoard.Title = MyDocument.GetRibbonItemText("kView_Current_Sprint_Board");
            currentSprintBoard.Activated += (object sender, EventArgs e) =>
            {
                document.SprintPopover.Close();
                string currSprintBoardViewName = AppDelegate.lang.HPVDictionary["kView_Current_Sprint_Board"].ToString();
                document.SwitchToView(currSprintBoardViewName, true);
            };
            _buttonsToFuncs[currentSprintBoard] = MppPlusUtils.ToggleableFunctionalities.currentSprintBoardScreen;

            // ParentDocument takes the document outlet as it is when the nib wakes.
            currentSprintSheet.ParentDocument = document;
            currentSprintBoard.ParentDocument = document;
            currentSprintSheet.IsRibbonFunctionality = true;
            currentSprintBoard.IsRibbonFunctionality = true;
            currentSprintSheet.ButtonTypeProperty = RibbonButtonItemType.currentSprintSheet;
            currentSprintBoard.ButtonTypeProperty = RibbonButtonItemType.currentSprintBoard;
            
        }

        public void RefreshButtonStates()
        {
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }
            // True with a valid subscription, or when IsProjectPlan and InStore are both true;
            // either way, both buttons end up unlocked.
            bool hasMppPlus = (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false) || (AppDelegate.IsProjectPlan && AppDelegate.InStore);
            RefreshButtonState(currentSprintBoard, hasMppPlus);            
            RefreshButtonState(currentSprintSheet, hasMppPlus);
        }

        /// <summary>
        /// Example: hasMppPlus false with a status other than OnStandardViewer gives ShowLock true.
        /// An OnStandardViewer status, or hasMppPlus true, gives false.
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
            // CurrentScreen must be non-null here. Each button is highlighted only when the view
            // name equals its localized key text exactly, case included.
            currentSprintBoard.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Current_Sprint_Board"].ToString());
            currentSprintSheet.Highlighted = document.CurrentScreen.viewName.Equals(AppDelegate.lang.HPVDictionary["kView_Current_Sprint_Sheet"].ToString());
        }

        [Outlet]
        LockableButton currentSprintBoard { get; set; }

        [Outlet]
        LockableButton currentSprintSheet { get; set; }

        [Outlet]
        MyDocument document { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set, with the document outlet last.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (currentSprintSheet != null)
            {
                currentSprintSheet.Dispose();
                currentSprintSheet = null;
            }

            if (currentSprintBoard != null)
            {
                currentSprintBoard.Dispose();
                currentSprintBoard = null;
            }

            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }
    }
}
