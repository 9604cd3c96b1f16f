/*
 * Sets up a ribbon popover whose resource graph button switches the document to the view named by
 * the button's title. AwakeFromNib registers that button in _buttonsToFuncs. RefreshButtonStates
 * and RefreshButtonState use that entry, together with the subscription check, to decide whether
 * the button shows a lock. SetHighlightedButton marks the button while the current screen is a
 * NewResourceGraphScreen.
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
    [Register("OtherResourceViewsPopover")]
    public class OtherResourceViewsPopover : NSView
    {
        /// <summary>
        /// Maps each lockable button to the functionality whose status decides its lock; in this
        /// class only resourceGraphButton is added, in AwakeFromNib.
        /// </summary>
        Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities> _buttonsToFuncs = new Dictionary<LockableButton, MppPlusUtils.ToggleableFunctionalities>();


        #region Constructors

        // Called when created from unmanaged code
        public OtherResourceViewsPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public OtherResourceViewsPopover(NSCoder coder) : base(coder)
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
            resourceGraphButton.Image = MacUtils.loadImageFromBundle("Images/ViewIcons/ResourceGraphView.png");
            resourceGraphButton.Title = MyDocument.GetRibbonItemText("kView_Resource_Graph");
            // Sets ChangesWereMade to true and closes the document's ResourceSheetPopover before
            // switching. The view name is the title with line breaks turned into spaces, so a
            // title 'A\nB' is passed as 'A B'.
            resourceGraphButton.Activated += (object sender, EventArgs e) => {

                Track_ClickFromRibbon(RibbonButtons.Other_resource_graph);
                document.ChangesWereMade = true;
                document.ResourceSheetPopover.Close();
                document.SwitchToView(resourceGraphButton.Title.Replace("\n", " "), true);
            };
            _buttonsToFuncs[resourceGraphButton] = MppPlusUtils.ToggleableFunctionalities.resourceSheetScreen;
            resourceGraphButton.ParentDocument = document;
            resourceGraphButton.IsRibbonFunctionality = true;            
            resourceGraphButton.ButtonTypeProperty = RibbonButtonItemType.otherResourceGraph;            
        }

        public void RefreshButtonStates()
        {
            // With no file or no active view, the lock state is left as it was.
            if (document.mppFile == null || document.mppFile.ActiveViewData == null)
            {
                return;
            }
            bool hasMppPlus = (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).MppPlusSubscriptionValid(false);
            RefreshButtonState(resourceGraphButton, hasMppPlus);
        }

        /// <summary>
        /// Every button passed here must be a key in _buttonsToFuncs, or the lookup throws
        /// KeyNotFoundException. Example: with isMppPlus false and a status other than
        /// OnStandardViewer, ShowLock becomes true; with isMppPlus true it becomes false whatever
        /// the status.
        /// </summary>
        void RefreshButtonState(LockableButton button, bool isMppPlus)
        {
            // Locked only when there is no subscription and the feature is marked as anything
            // other than OnStandardViewer; features marked OnStandardViewer are never locked.
            if (!isMppPlus && MppPlusUtils.mppPlusFunctionalities[_buttonsToFuncs[button]] != MppPlusUtils.FunctionalityStatus.OnStandardViewer)
            {
                button.ShowLock = true;
                return;
            }
            button.ShowLock = false;
        }

        public void SetHighlightedButton()
        {
            // Only the type of the current screen is checked, not its view name.
            resourceGraphButton.Highlighted = (document.CurrentScreen is NewResourceGraphScreen);
        }

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        LockableButton moreViewsButton { get; set; }

        [Outlet]
        LockableButton resourceGraphButton { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set, including the document outlet.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (document != null)
            {
                document.Dispose();
                document = null;
            }

            if (moreViewsButton != null)
            {
                moreViewsButton.Dispose();
                moreViewsButton = null;
            }

            if (resourceGraphButton != null)
            {
                resourceGraphButton.Dispose();
                resourceGraphButton = null;
            }
        }

    }
}
