/*
 * Backs a popover with two ribbon buttons that set or clear the project baseline. AwakeFromNib
 * gives each button an icon, a localized title and an Activated handler, then tags it with the
 * owning document and its ribbon item type. A click records the ribbon event and closes the
 * document's baseline popover. It stops there if the project is protected; otherwise it opens the
 * matching dialog over the currently selected tasks. When that dialog reports OK, the document is
 * marked changed and redrawn.
 */
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using AlveTra;
using Velvario.ProjectMac.Dialogs;
using System.Collections.Generic;

namespace Velvario.ProjectMac
{
    [Register("BaselinePopover")]
	public class BaselinePopover : NSView
	{
        #region Constructors

		public BaselinePopover (NativeHandle handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public BaselinePopover (NSCoder coder) : base (coder)
		{
            Initialize();
		}

		void Initialize ()
		{
		}		

		#endregion
        
		/// <summary>
		/// Runs after the nib has connected the outlets, so the buttons and the document used below
		/// are set by the time this executes.
		/// </summary>
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

            setBaselineButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/BaselineSet.png");
            clearBaselineButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/BaselineClear.png");
            
            setBaselineButton.Title = MyDocument.GetRibbonItemText("kProject_BaselineSet", 15);
            clearBaselineButton.Title = MyDocument.GetRibbonItemText("kProject_BaselineClear", 15);
            
            // The click is tracked before the protection check, so it is counted even when the
            // warning stops the action.
            clearBaselineButton.Activated += delegate
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.kBaselineClear);

                // Closing the popover first means it is dismissed whether the dialog opens or the
                // protection warning is shown instead.
                document.BaselinePopover.Close();
                if (document.ShowProjectIsProtectedWarning())
                {
                    return;
                }
                ShowClearBaselineDialogDialog();

            };

            setBaselineButton.Activated += delegate
            {
                ValdeTra.src.support.Tracking.Tracking.Track_ClickFromRibbon(ValdeTra.src.support.Tracking.Tracking.RibbonButtons.kBaselineSet);

                document.BaselinePopover.Close();
                if (document.ShowProjectIsProtectedWarning())
                {
                    return;
                }
                ShowSetBaselineDialogDialog();
            };

            // Links each connected button to the document and marks it as a ribbon item of the
            // baseline-set or baseline-clear type.
            if (setBaselineButton != null)
            {
                setBaselineButton.ParentDocument = document;
                setBaselineButton.IsRibbonFunctionality = true;
                setBaselineButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.baselineSet;
            }

            if (clearBaselineButton != null)
            {
                clearBaselineButton.ParentDocument = document;
                clearBaselineButton.IsRibbonFunctionality = true;
                clearBaselineButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.baselineClear;                
            }
		}
        
        void ShowSetBaselineDialogDialog()
        {
            // The selection is read first, then any grid cell still being edited is ended before
            // the dialog is built.
            List<ValdeTra.Mpp.Task> selectedTasks = document.GetSelectedTasks();
			this.document.EndCurrentEditingGridCellIfNeed ();
            
            SetBaselineDialog setBaselineDialog = new SetBaselineDialog(document.mppFile, selectedTasks, document);
            // Runs only when the dialog's OK button is pressed; cancelling leaves the document's
            // changed flag as it was and skips the refresh.
            setBaselineDialog.OKButtonWasPressed += delegate {
                document.ChangesWereMade = true;
                document.RefreshScreen(true);
            };
            setBaselineDialog.ShowDialog ();
        }

        /// <summary>
        /// Follows the same steps as ShowSetBaselineDialogDialog with the clear dialog: read the
        /// selection, end the cell edit, refresh on OK.
        /// </summary>
        void ShowClearBaselineDialogDialog()
        {
            List<ValdeTra.Mpp.Task> selectedTasks = document.GetSelectedTasks();
			this.document.EndCurrentEditingGridCellIfNeed ();

            ClearBaselineDialog clearBaselineDialog = new ClearBaselineDialog(document.mppFile, selectedTasks, document);
            clearBaselineDialog.OKButtonWasPressed += delegate {
                document.ChangesWereMade = true;
                document.RefreshScreen(true);
            };
            clearBaselineDialog.ShowDialog ();
        }

        [Outlet]
        LockableButton clearBaselineButton { get; set; }

        [Outlet]
        MyDocument document { get; set; }

        [Outlet]
        LockableButton setBaselineButton { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is set, so a second call skips them.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (document != null) {
                ((NSObject)document).Dispose ();
                document = null;
            }

            if (setBaselineButton != null) {
                setBaselineButton.Dispose ();
                setBaselineButton = null;
            }

            if (clearBaselineButton != null) {
                clearBaselineButton.Dispose ();
                clearBaselineButton = null;
            }
        }
	}
}
