/*
 * Switches the project's task status method to deadline and maximum cost after the user picks a
 * cost column. When the nib wakes, the labels are translated, the combo box is placed after its
 * label and filled with the names of the columns in CostColumns, and the button handlers are
 * attached. Update builds a TaskStatusMethodModel from the selected position and applies it to the
 * file. It then renames the max-cost custom field, refreshes column titles and the status table,
 * raises UpdateButtonWasPressed and closes. ShowDialog runs the window modally until
 * WindowWillClose stops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Nevron.Nov;
using Nevron.Nov.Graphics;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("UpdateTaskMethodDialog")]
    public class UpdateTaskMethodDialog : NSWindowController
    {
        MPPFile _mppFile;
        /// <summary>
        /// Column IDs looked up in the file's task column titles. Their order is the combo box
        /// order, and First throws if an ID has no matching column.
        /// </summary>
        static readonly int[] CostColumns = { 106, 107, 108, 258, 259, 260, 261, 262, 263, 264 };
        MyDocument document;

        #region Public Action handlers
        public Action UpdateButtonWasPressed;
        #endregion

        // Call to load from the XIB/NIB file
        public UpdateTaskMethodDialog() : base("UpdateTaskMethodDialog")
        {
        }

        // Called when created from unmanaged code
        public UpdateTaskMethodDialog(NativeHandle handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public UpdateTaskMethodDialog(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Only this constructor sets _mppFile and document, which WindowDidLoad, AwakeFromNib and
        /// the Update handler read.
        /// </summary>
        public UpdateTaskMethodDialog(MPPFile mppFile, MyDocument document) : base("UpdateTaskMethodDialog")
        {
            this._mppFile = mppFile;
            this.document = document;
        }

        public void SetLanguage()
        {
            maxcostLabel.StringValue = MyDocument.GetRibbonText("kMax_Cost_Field") + ":";
            updateButton.Title = "Update";
            cancelButton.Title = MyDocument.GetRibbonText("kFile_Close");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            msg1Label.StringValue = MyDocument.GetRibbonText("kUpdate_Task_Status_Dialog_Message1");
            msg2Label.StringValue = MyDocument.GetRibbonText("kUpdate_Task_Status_Dialog_Msg2");
        }

        /// <summary>
        /// If the file already uses the deadline-and-max-cost method, the window is closed as soon
        /// as it loads; the dialog-opened event is still tracked.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            if (this._mppFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
            {
                Close();
            }

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Title = MyDocument.ValueForKeyWithoutAmp("kUpdate_Task_Status_Dialog");


            SetLanguage();
            // SetLanguage must run first because the label's intrinsic width depends on its
            // translated text. The combo box is then moved to start 10 points after the label's
            // end, shifted by 1 in Y, keeping its size.
            var w = maxcostLabel.IntrinsicContentSize.Width;
            maxCostCombox.Frame = new CGRect(new CGPoint(maxcostLabel.Frame.X + w + 10, maxCostCombox.Frame.Y + 1), maxCostCombox.Frame.Size);

            var items = new List<string>();
            foreach(var colId in CostColumns)
            {
                var column = _mppFile.ColumnsTaskTitle.First(c => c.ID == colId);
                items.Add(column.Name);
            }
            maxCostCombox.items = items;
            // Preselects position 8, the ninth column in CostColumns.
            maxCostCombox.SelectItem(8);

            updateButton.Activated += ((s, e) =>
            {
                // MaxCostFieldId is the selected position plus one, so the default position 8
                // gives 9; the status table id is carried over unchanged.
                var taskStatusMethodModel = new ValdeTra.src.support.TaskStatusMethod.TaskStatusMethodModel
                {
                    TaskStatusMethodType = ValdeTra.src.support.TaskStatusMethod.ProjectTaskStatusMethod.DeadlineAndMaxCost,
                    MaxCostFieldId = (int)(maxCostCombox.SelectedIndex + 1),
                    StatusTableId = _mppFile.ProjectTaskStatusMethod.StatusTableId
                };


                _mppFile.ProjectTaskStatusMethod.SetTaskStatusMethod(taskStatusMethodModel);

                ((CustomField)_mppFile.Task_Custom_Fields[_mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId]).Name = MyDocument.GetRibbonText("kMax_Cost");
                _mppFile.SetColumnsTitle();

                // Rebuilds the status table by its name; the callback then runs before the window
                // closes.
                _mppFile.InitStatusTable(_mppFile.GetStatusTableName(), false);
                UpdateButtonWasPressed?.Invoke();
                Close();
            });

            helpButton.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.FUNK_ID.TM_STATUS_TM_FORM));
            };

            cancelButton.Activated += ((s, e) =>
            {

                Close();
            });
        }

        /// <summary>
        /// Blocks until WindowWillClose calls StopModal, then hides the window.
        /// </summary>
        public void ShowDialog()
        {
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        StrictComboBox maxCostCombox { get; set; }

        [Outlet]
        AppKit.NSTextField maxcostLabel { get; set; }

        [Outlet]
        AppKit.NSTextField msg1Label { get; set; }

        [Outlet]
        AppKit.NSTextField msg2Label { get; set; }

        [Outlet]
        AppKit.NSButton updateButton { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (msg1Label != null)
            {
                msg1Label.Dispose();
                msg1Label = null;
            }

            if (msg2Label != null)
            {
                msg2Label.Dispose();
                msg2Label = null;
            }

            if (maxcostLabel != null)
            {
                maxcostLabel.Dispose();
                maxcostLabel = null;
            }

            if (maxCostCombox != null)
            {
                maxCostCombox.Dispose();
                maxCostCombox = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (updateButton != null)
            {
                updateButton.Dispose();
                updateButton = null;
            }
        }
    }
}
