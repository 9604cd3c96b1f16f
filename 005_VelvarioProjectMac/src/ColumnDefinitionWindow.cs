/*
 * A modal dialog that edits one column of the active view's table, or inserts a new column at a
 * given position. AwakeFromNib builds a sorted map from field titles to field IDs for the view's
 * item type (tasks or resources). It then fills the combos, checkboxes and width stepper from
 * defaults or from the existing column, and wires the buttons. showDialog checks rights and runs
 * the window modally until WindowWillClose stops the modal loop. OK and Best Fit write the dialog
 * values to the column through SetValuesToColumn, which registers an undo action first.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using ValdeTra.Mpp;
using System.Linq;
using AlveTra.GridControl;
using Velvario.CommonAppLogic.Useful;
using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;
using PrinoZa;

namespace Velvario.ProjectMac
{
    [Register("ColumnDefinitionWindow")]
    public class ColumnDefinitionWindow : NSWindowController
    {
        /// <summary>
        /// Position in the active view's table: the column being edited, or the slot where a new
        /// column is inserted.
        /// </summary>
        private int columnIndex;
        /// <summary>
        /// When true, OK or Best Fit create a new column at columnIndex; when false they overwrite
        /// the existing column there.
        /// </summary>
        private bool insertMode;

        public MyDocument document;

        /// <summary>
        /// Set only by the OK handler, after the column has been written; Cancel, Best Fit and
        /// closing the window leave it false.
        /// </summary>
        public bool OkWasPressed;

        #region Constructors
        // Called when created from unmanaged code
        public ColumnDefinitionWindow(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public ColumnDefinitionWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        #endregion

        /// <summary>
        /// The window comes from the nib of this name and is loaded when Window is first used, so
        /// document, columnIndex and insertMode are already set when AwakeFromNib reads them.
        /// </summary>
        public ColumnDefinitionWindow(MyDocument document, int columnIndex, bool insertMode) : base("ColumnDefinitionWindow")

        {
            this.document = document;
            this.columnIndex = columnIndex;
            this.insertMode = insertMode;

            Initialize();
        }

        [Outlet]
        MPPFieldEditor widthStepper { get; set; }

        [Outlet]
        NSTextField titlelabel { get; set; }

        [Outlet]
        NSTextField fieldNameLabel { get; set; }

        [Outlet]
        NSTextField alignTitleLabel { get; set; }

        [Outlet]
        NSTextField alignDataLabel { get; set; }

        [Outlet]
        NSTextField widthLabel { get; set; }

        [Outlet]
        NSButton headerWrappingCheckbox { get; set; }

        [Outlet]
        StrictComboBox fieldNameCombo { get; set; }

        [Outlet]
        StrictComboBox alignTitleCombo { get; set; }

        [Outlet]
        StrictComboBox alignDataCombo { get; set; }

        [Outlet]
        NSTextField titleTextField { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton bestFitButton { get; set; }

        /// <summary>
        /// Maps each field's title (its ToString) to its ID, kept sorted by title; ToDictionary
        /// throws if two fields share a title.
        /// </summary>
        SortedList<string, int> _fields;

        private void Initialize()
        {
        }

        /// <summary>
        /// Returns without showing anything when the rights check fails; otherwise it blocks until
        /// the modal loop ends, then hides the window.
        /// </summary>
        public void showDialog()
        {
            if (!document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.columnDefinitionsWindow))
            {
                return;
            }

            Window.Center();
			// Blocks here until WindowWillClose calls StopModal, which the Close calls in the OK,
			// Cancel and Best Fit handlers lead to.
			NSApplication.SharedApplication.RunModalForWindow(Window);
            NSApplication.SharedApplication.EndSheet(Window);
            Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Ends the modal session so showDialog can return; without it, closing the window
            // would leave the modal loop running.
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private NSButton wrapTextCheckBox { get; set; }


        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

			Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            Window.Center();

            // The view's item type decides whether task or resource column titles fill the field
            // list.
            _fields = new SortedList<string, int>(
                (document.mppFile.ActiveViewData.ItemsType == ClassType.Task ? document.mppFile.ColumnsTaskTitle : document.mppFile.ColumnsResourceTitle)
                    .ToDictionary(
                        c => c.ToString(),
                        c => c.ID
                    )
            );


            // The same list backs both alignment combos; its order Left, Center, Right matches the
            // 1-based alignment values, as index = value - 1.
            var allAlign = new List<string>
                {
                    MyDocument.GetRibbonText("kFRMInsertColumn_Align_Left"),
                    MyDocument.GetRibbonText("kFRMInsertColumn_Align_Center"),
                    MyDocument.GetRibbonText("kFRMInsertColumn_Align_Right")
                };

            alignDataCombo.items = allAlign;
            alignTitleCombo.items = allAlign;

            // Width used for a newly inserted column; edit mode replaces it with the column's
            // stored width.
            int width = 10;

            if (insertMode)
            {
                // Insert mode takes entry 23 of the task column list as the starting field,
                // whatever the view's item type, with empty title, header wrapping on, content
                // wrapping off and both alignments Left.
                fieldNameCombo.StringValue = document.mppFile.ColumnsTask[23].DisplayName;
                titleTextField.StringValue = "";
                headerWrappingCheckbox.State = NSCellStateValue.On;
                wrapTextCheckBox.State = NSCellStateValue.Off;
                alignTitleCombo.SelectItem(0);
                alignDataCombo.SelectItem(0);
            }
            else
            {
                var allColumns = new GridColumnCollection(document.mppFile, document.mppFile.ActiveViewData);
                // Finds the title whose ID matches the column's field type, so the column's field
                // ID has to be present in _fields.
                fieldNameCombo.StringValue = _fields.Keys[_fields.IndexOfValue(allColumns[columnIndex].FieldType)];

                // A custom title is shown only when it differs from the field name; otherwise the
                // text field keeps its nib value.
                if (allColumns[columnIndex].ColumnTitle != fieldNameCombo.StringValue)
                {
                    titleTextField.StringValue = allColumns[columnIndex].ColumnTitle;
                }

                width = (document.mppFile.ActiveViewData.Table.Columns[columnIndex] as Column).Width;
                headerWrappingCheckbox.State = allColumns[columnIndex].TextWrapping ? NSCellStateValue.On : NSCellStateValue.Off;
                wrapTextCheckBox.State = allColumns[columnIndex].ContentWrapping ? NSCellStateValue.On : NSCellStateValue.Off;
                // Stored alignments are 1-based: a value of 1 selects index 0 (Left), 3 selects
                // index 2 (Right).
                alignTitleCombo.SelectItem(allColumns[columnIndex].TitleAlignment - 1);
                alignDataCombo.SelectItem(allColumns[columnIndex].DataAlignment - 1);
            }

            // Items are set after StringValue so that SelectItem can locate the current title's
            // index in the sorted keys.
            fieldNameCombo.items = _fields.Keys;
            fieldNameCombo.SelectItem(_fields.Keys.IndexOf(fieldNameCombo.StringValue));

            // Width is an integer from 0 to 10000 in steps of 1, starting at the default or stored
            // width.
            widthStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 10000, Increment = 1, Value = width, SpaceBeforeSuffix = false };
            widthStepper.mppDataType = MPPFieldType.INT;
            widthStepper.parentFile = document.mppFile;
            widthStepper.SetText(widthStepper.mppData.ToString());
            widthStepper.IsPlaceHolderShown = false;


            // The column is written before the flag is set and the window closes, so the caller
            // sees the change once showDialog returns.
            okButton.Activated += (sender, e) =>
            {
                SetValuesToColumn();
                OkWasPressed = true;
                Close();
            };

            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.ExternalFunks.columndefinition));
            };

            // Best Fit commits the dialog values first, then fits the column that holds the grid's
            // focused cell, which is not necessarily columnIndex.
            bestFitButton.Activated += (sender, e) =>
            {
                SetValuesToColumn();

                HTrack.TrackEvent(HTrack.Events.HPM_BestFit);

                // The cast throws if the current screen is not an INewScreen; a null grid just
                // skips the fitting step.
                var gridContent = ((INewScreen)document.CurrentScreen).GetGridControl();
                if (gridContent != null)
                {
                    gridContent.ApplyBestFit(gridContent.TColumns.IndexOf(gridContent.FocusedCell.PColumn));
                }

                Close();
            };

            SetLanguage();
        }

        private void SetValuesToColumn()
        {
            // The undo action is registered before the table is touched, so an insert or an edit
            // can be undone as one step.
            document.mppFile.undoManager.RegisterAction(UndoRedo.ActionType.Column, null, (ClassType)(-1), 65535);

            Column column;
            if (insertMode)
            {
                // The new column goes in at columnIndex, moving the columns from that position one
                // place to the right.
                column = new Column(document.mppFile.ActiveViewData.Table);
                document.mppFile.ActiveViewData.Table.Columns.Insert(columnIndex, column);
            }
            else
            {
                column = document.mppFile.ActiveViewData.Table.Columns[columnIndex] as Column;
            }

            // The field combo holds the keys of _fields, so the selected title maps straight back
            // to its field ID.
            var columnEnglishTitle = fieldNameCombo.items[(int)fieldNameCombo.SelectedIndex];
            column.Title = titleTextField.StringValue;
            column.FieldType = _fields[columnEnglishTitle];
            // The displayed, possibly translated, text is turned back into an English enum name,
            // parsed, and raised by 1 to match the 1-based values AwakeFromNib subtracts from.
            column.AlignData = (int)Enum.Parse(typeof(AlignTypes), GetEnglishVersion(alignDataCombo)) + 1;
            column.AlignTitle = (int)Enum.Parse(typeof(AlignTypes), GetEnglishVersion(alignTitleCombo)) + 1;
            // The stepper text is parsed as a plain integer. Text that isn't a whole number gives
            // the width the stepper's model holds, the one the dialog opened with.
            column.Width = Int32.TryParse(widthStepper.StringValue, out int width) ? width : (int)((TextFieldWithStepper.StepperModel)widthStepper.mppData).Value;
            // Both checkboxes are stored as plain booleans: On gives true, any other state false.
            column.HeaderWrapping = headerWrappingCheckbox.State == NSCellStateValue.On;
            column.ContentWrapping = wrapTextCheckBox.State == NSCellStateValue.On;

            // The content-wrap event is tracked only when wrapping ends up on, in insert and edit
            // mode alike.
            if (column.ContentWrapping)
            {
                HTrack.TrackEvent(HTrack.Events.HPM_ContentWrap);
            }
        }

        /// <summary>
        /// Matches the combo text against the same localized strings used to fill it; any text that
        /// matches none, including empty text, falls back to "Left".
        /// </summary>
        private string GetEnglishVersion(StrictComboBox combobox)
        {
            if (combobox.StringValue == MyDocument.GetRibbonText("kFRMInsertColumn_Align_Left"))
            {
                return "Left";
            }
            else if (combobox.StringValue == MyDocument.GetRibbonText("kFRMInsertColumn_Align_Center"))
            {
                return "Center";
            }
            else if (combobox.StringValue == MyDocument.GetRibbonText("kFRMInsertColumn_Align_Right"))
            {
                return "Right";
            }

            return "Left";
        }

        public void SetLanguage()
        {
            // For English the texts loaded from the nib are kept as they are.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                Window.Title = MyDocument.GetRibbonText("kFRMInsertColumn");
                fieldNameLabel.StringValue = MyDocument.GetRibbonText("kFRMInsertColumn_FieldName");
                titlelabel.StringValue = MyDocument.GetRibbonText("kFRMInsertColumn_Title");
                alignTitleLabel.StringValue = MyDocument.GetRibbonText("kFRMInsertColumn_AlignTitle");
                alignDataLabel.StringValue = MyDocument.GetRibbonText("kFRMInsertColumn_AlignData");
                widthLabel.StringValue = MyDocument.GetRibbonText("kFRMInsertColumn_Width");
                headerWrappingCheckbox.Title = MyDocument.GetRibbonText("kFRMInsertColumn_Wrapping");
                wrapTextCheckBox.Title = MyDocument.GetRibbonText("kFRMInsertColumn_WrapText");
                okButton.Title = MyDocument.GetRibbonText("kOK");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                bestFitButton.Title = MyDocument.GetRibbonText("kFRMInsertColumn_BestFit");
            }
        }

        /// <summary>
        /// Disposes each outlet that is still set and clears it, so a second call finds all of them
        /// null and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (bestFitButton != null)
            {
                bestFitButton.Dispose();
                bestFitButton = null;
            }

            if (wrapTextCheckBox != null)
            {
                wrapTextCheckBox.Dispose();
                wrapTextCheckBox = null;
            }

            if (alignDataCombo != null)
            {
                alignDataCombo.Dispose();
                alignDataCombo = null;
            }

            if (alignDataLabel != null)
            {
                alignDataLabel.Dispose();
                alignDataLabel = null;
            }

            if (alignTitleCombo != null)
            {
                alignTitleCombo.Dispose();
                alignTitleCombo = null;
            }

            if (alignTitleLabel != null)
            {
                alignTitleLabel.Dispose();
                alignTitleLabel = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (fieldNameCombo != null)
            {
                fieldNameCombo.Dispose();
                fieldNameCombo = null;
            }

            if (fieldNameLabel != null)
            {
                fieldNameLabel.Dispose();
                fieldNameLabel = null;
            }

            if (headerWrappingCheckbox != null)
            {
                headerWrappingCheckbox.Dispose();
                headerWrappingCheckbox = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (titlelabel != null)
            {
                titlelabel.Dispose();
                titlelabel = null;
            }

            if (titleTextField != null)
            {
                titleTextField.Dispose();
                titleTextField = null;
            }

            if (widthLabel != null)
            {
                widthLabel.Dispose();
                widthLabel = null;
            }

            if (widthStepper != null)
            {
                widthStepper.Dispose();
                widthStepper = null;
            }
        }
    }
}
