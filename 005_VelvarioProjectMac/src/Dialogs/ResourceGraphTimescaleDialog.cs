/*
 * Lets the user edit a resource-graph Unit's two-tier timescale (units and alignment per tier,
 * tick lines, scale separator and size) while a preview view redraws from the same Unit. Each
 * control's handler writes straight into the Unit and calls Display on the preview, so the Unit
 * changes live while the window is open. Init snapshots the Unit's fields before any edit.
 * WindowWillClose copies that snapshot back unless OK has set _shouldSaveChanges. ShowDialog runs
 * the window modally, and closing it by any path ends the modal loop, so the caller reads the Unit
 * once ShowDialog returns.
 */
using System;
using AlveTra;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using Velvario.HPV_Solo.Screens;
using Velvario.HPV_Solo.Screens.Resource_Graph;
using Nevron.Nov.Dom;
using System.Runtime;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs
{
    /// <summary>
    /// Dialog for editing a RG unit's timescale
    /// </summary>
    [Register("ResourceGraphTimescaleDialog")]
    public class ResourceGraphTimescaleDialog : NSWindowController
    {
        /// <summary>
        /// The Unit being edited; it is handed to the preview view and every handler mutates it in
        /// place. Only the Unit constructor sets it, and AwakeFromNib, Init and the handlers all
        /// read it.
        /// </summary>
        Unit _unit;
        /// <summary>
        /// Returns the edited Unit; after ShowDialog its fields hold either the user's accepted
        /// edits or the values restored on cancel.
        /// </summary>
        public Unit Unit
        {
            get
            {
                return _unit;
            }
        }
        /// <summary>
        /// False until OK is pressed. WindowWillClose reads it, so closing through Cancel or the
        /// window's own close control leaves it false and triggers RestoreInitialState.
        /// </summary>
        bool _shouldSaveChanges;
        /// <summary>
        /// Snapshot of the Unit's eight editable fields, filled by Init; each _s field mirrors the
        /// Unit member of the same name.
        /// </summary>
        int topUnitsIndex_s;
        int bottomUnitsIndex_s;
        int topAlignIndex_s;
        int bottomAlignIndex_s;
        int sizeIndex_s;
        bool topLine_s;
        bool bottomLine_s;
        bool separatorLine_s;

        /// <summary>
        /// Loads the window from the nib named ResourceGraphTimescaleDialog. The nib loads lazily
        /// when Window is first used, such as in ShowDialog, so _unit is already set when
        /// AwakeFromNib reads it.
        /// </summary>
        public ResourceGraphTimescaleDialog(Unit unit) : base("ResourceGraphTimescaleDialog")
        {
            _unit = unit;
        }

        /// <summary>
        /// This constructor and the coder one below are the ones the Objective-C runtime and nib
        /// decoding call; neither sets _unit.
        /// </summary>
        public ResourceGraphTimescaleDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ResourceGraphTimescaleDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Reports the dialog opening under its class name.
            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // SetLanguage must run first because it adds the pop-up items; selecting an index in
            // an empty pop-up would select nothing.
            SetLanguage();
            //units
            topUnitsComboBox.SelectItem(2);
            // Defaults only: Init at the end of this method reselects every pop-up from the Unit's
            // stored indices.
            bottomUnitsComboBox.SelectItem(3);
            //align
            topAlignComboBox.SelectItem(0);
            bottomAlignComboBox.SelectItem(1);

            //size
            sizeComboBox.SelectItem(3);

            // Wires each control to a handler that edits the Unit and refreshes the preview.
            SetActivatedHandlers();

            //load stuff into preview - default stuff
            InitPreviewView();

            // Runs after the preview exists; it replaces the defaults above with the Unit's values
            // and takes the snapshot that RestoreInitialState later writes back.
            Init();
        }

        //activated events (MacMenu)
        void SetActivatedHandlers()
        {

            // Activated fires on user interaction, so the SelectItem calls made in code in
            // AwakeFromNib and Init do not run these handlers.
            topUnitsComboBox.Activated += ComboBoxUnitsTopSelectedIndexChanged;
            bottomUnitsComboBox.Activated += ComboBoxUnitsBottomSelectedIndexChanged;
            topAlignComboBox.Activated += ComboBoxAlignTopSelectedIndexChanged;
            bottomAlignComboBox.Activated += ComboBoxAlignBottomSelectedIndexChanged;
            sizeComboBox.Activated += ComboBoxSizeSelectedIndexChanged;
            topTickLinesButton.Activated += CheckBoxLinesTopCheckedChanged;
            bottomTickLinesButton.Activated += CheckBoxLinesBottomCheckedChanged;
            scaleSeparatorButton.Activated += CheckBoxSeparatorCheckedChanged;
            // OK only raises the flag before closing; the decision to keep or restore the edits is
            // made in WindowWillClose.
            okButton.Activated += (object sender, EventArgs e) => { _shouldSaveChanges = true; Close(); };
            // Cancel just closes; WindowWillClose then restores the snapshot because the flag is
            // still false.
            cancelButton.Activated += (object sender, EventArgs e) => { Close(); };
            helpBtn.Activated += (object sender, EventArgs e) =>
            {
                // Opens the help page whose link ExternalFunkLinkBuilder builds from the id passed
                // here.
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(147));
            };
        }

        /// <summary>
        /// Sets all visible text from ribbon string keys and fills the pop-ups; the item order
        /// fixes the meaning of every index stored in the Unit.
        /// </summary>
        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kFRMTimescale");
            tierFormattingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_TierForm");
            topLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Top");
            bottomLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Bottom");
            topUnitsLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
            topAlignLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Align");
            bottomUnitsLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
            bottomAlignLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Align");

            //units
            var unitsItems = new string[4] {
                MyDocument.GetRibbonText("kFRMTimescale_Years"),
                MyDocument.GetRibbonText("kFRMTimescale_Months"),
                MyDocument.GetRibbonText("kFRMTimescale_Weeks"),
                MyDocument.GetRibbonText("kFRMTimescale_Days")
            };


            // Both tiers share one list, so a units index means Years 0, Months 1, Weeks 2, Days
            // 3; a smaller index is a coarser unit, which the tier checks in the units handlers
            // rely on.
            topUnitsComboBox.AddItems(unitsItems);
            bottomUnitsComboBox.AddItems(unitsItems);

            //align
            var alignItems = new string[3] {
                MyDocument.GetRibbonText("kFRMInsertColumn_Align_Left"),
                MyDocument.GetRibbonText("kFRMInsertColumn_Align_Center"),
                MyDocument.GetRibbonText("kFRMInsertColumn_Align_Right")
            };

            // Align index 0 is left, 1 center and 2 right, following the label keys.
            topAlignComboBox.AddItems(alignItems);
            bottomAlignComboBox.AddItems(alignItems);

            //size

            var sizeItems = new string[]
            {
                " 50",
                " 75",
                "100",
                "150",
                "200",
                "300"
            };

            // Six size entries, indices 0 to 5; the two-digit values carry a leading space so
            // every entry is three characters wide. The default selection 3 in AwakeFromNib is the
            // 150 entry.
            sizeComboBox.AddItems(sizeItems);

            topTickLinesButton.Title = MyDocument.GetRibbonText("kFRMTimescale_TickLines");
            bottomTickLinesButton.Title = MyDocument.GetRibbonText("kFRMTimescale_TickLines");
            commonLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Common");
            sizeLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Size");
            scaleSeparatorButton.Title = MyDocument.GetRibbonText("kFRMTimescale_ScaleSep");

            //footer
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");

        }

        /// <summary>
        /// Copies the Unit's current settings into the controls and then into the _s snapshot; it
        /// reads the Unit but never writes it.
        /// </summary>
        void Init()
        {

            topUnitsComboBox.SelectItem(_unit.topUnitsIndex);
            bottomUnitsComboBox.SelectItem(_unit.bottomUnitsIndex);
            topAlignComboBox.SelectItem(_unit.topAlignIndex);
            bottomAlignComboBox.SelectItem(_unit.bottomAlignIndex);
            sizeComboBox.SelectItem(_unit.sizeIndex);
            // Checkbox states map true to On and false to Off; the checkbox handlers map back the
            // same way.
            topTickLinesButton.State = _unit.topLine ? NSCellStateValue.On : NSCellStateValue.Off;
            bottomTickLinesButton.State = _unit.bottomLine ? NSCellStateValue.On : NSCellStateValue.Off;
            scaleSeparatorButton.State = _unit.separatorLine ? NSCellStateValue.On : NSCellStateValue.Off;


            //these are used only for restoration if the user cancels - they provide initial
            //state to restore
            topUnitsIndex_s = _unit.topUnitsIndex;
            bottomUnitsIndex_s = _unit.bottomUnitsIndex;
            topAlignIndex_s = _unit.topAlignIndex;
            bottomAlignIndex_s = _unit.bottomAlignIndex;
            sizeIndex_s = _unit.sizeIndex;
            topLine_s = _unit.topLine;
            bottomLine_s = _unit.bottomLine;
            separatorLine_s = _unit.separatorLine;
        }

        /// <summary>
        /// Writes all eight snapshot fields back into the Unit; the controls are left as they are,
        /// since the window is closing.
        /// </summary>
        void RestoreInitialState()
        {
            //these set the initial states so that cancel kills changes.
            _unit.topUnitsIndex = topUnitsIndex_s;
            _unit.bottomUnitsIndex = bottomUnitsIndex_s;
            _unit.topAlignIndex = topAlignIndex_s;
            _unit.bottomAlignIndex = bottomAlignIndex_s;
            _unit.sizeIndex = sizeIndex_s;
            _unit.topLine = topLine_s;
            _unit.bottomLine = bottomLine_s;
            _unit.separatorLine = separatorLine_s;
        }

        /// <summary>
        /// Creates the preview over the same Unit and sizes it to fill previewView. The handlers
        /// reach it later as previewView.Subviews[0], so it must stay the first subview.
        /// </summary>
        void InitPreviewView()
        {
            var view = new ResourceGraphTimescalePreview(_unit);
            // Origin 0,0 because the frame is given in previewView's own coordinates.
            view.Frame = new CGRect(0,
                                   0,
                                   previewView.Frame.Width,
                                   previewView.Frame.Height);

            previewView.AddSubview(view);
        }

        /// <summary>
        /// Accepts a new top-tier unit only if it is not finer than the bottom tier's. Example:
        /// bottom is Weeks (2) and the user picks Days (3) for the top; 2 &lt; 3, so the alert
        /// shows and the pop-up goes back to the Unit's previous top index, leaving the Unit
        /// unchanged.
        /// </summary>
        private void ComboBoxUnitsTopSelectedIndexChanged(object sender, EventArgs e)
        {
            // The candidate is read from the pop-up and checked before anything is stored, so a
            // refused choice never reaches the Unit.
            int index = (int)topUnitsComboBox.IndexOfSelectedItem;
            if (_unit.bottomUnitsIndex < index)
            {
                ErrorHandler.ShowMessage("Tier size mismatch : "
                                   + Environment.NewLine +
                                   "The top tier has less time per tick than the bottom tier. "
                                   + Environment.NewLine +
                                   "Change the value in the tier's Units box.",
                                   NSAlertStyle.Informational);
                // Reverts the pop-up to the last accepted value, which the Unit still holds.
                topUnitsComboBox.SelectItem(_unit.topUnitsIndex);
                return;
            }
            _unit.topUnitsIndex = (int)topUnitsComboBox.IndexOfSelectedItem;
            // Display redraws the preview at once so it shows the Unit just changed.
            previewView.Subviews[0].Display();
        }

        /// <summary>
        /// Alignment, tick lines, separator and size have no cross-tier rule, so their handlers
        /// write the control's value straight through.
        /// </summary>
        private void ComboBoxAlignTopSelectedIndexChanged(object sender, EventArgs e)
        {
            _unit.topAlignIndex = (int)topAlignComboBox.IndexOfSelectedItem;
            previewView.Subviews[0].Display();
        }

        private void CheckBoxLinesTopCheckedChanged(object sender, EventArgs e)
        {
            // Any state other than On, including mixed, is stored as false.
            _unit.topLine = topTickLinesButton.State == NSCellStateValue.On ? true : false;
            previewView.Subviews[0].Display();
        }

        /// <summary>
        /// Mirror of the top check: a bottom unit coarser than the top's is refused. Example: top
        /// is Months (1) and the user picks Years (0) for the bottom; 1 &gt; 0, so it is rejected.
        /// Equal indices are allowed from either side.
        /// </summary>
        private void ComboBoxUnitsBottomSelectedIndexChanged(object sender, EventArgs e)
        {
            int index = (int)bottomUnitsComboBox.IndexOfSelectedItem;
            if (_unit.topUnitsIndex > index)
            {
                ErrorHandler.ShowMessage("Tier size mismatch : "
                                   + Environment.NewLine +
                                   "The top tier has less time per tick than the bottom tier. "
                                   + Environment.NewLine +
                                   "Change the value in the tier's Units box.",
                                   NSAlertStyle.Informational);
                // Reverts to the bottom index the Unit still holds.
                bottomUnitsComboBox.SelectItem(_unit.bottomUnitsIndex);
                return;
            }
            _unit.bottomUnitsIndex = (int)bottomUnitsComboBox.IndexOfSelectedItem;
            previewView.Subviews[0].Display();
        }

        private void ComboBoxAlignBottomSelectedIndexChanged(object sender, EventArgs e)
        {
            _unit.bottomAlignIndex = (int)bottomAlignComboBox.IndexOfSelectedItem;
            previewView.Subviews[0].Display();
        }

        private void CheckBoxLinesBottomCheckedChanged(object sender, EventArgs e)
        {
            _unit.bottomLine = bottomTickLinesButton.State == NSCellStateValue.On ? true : false;
            previewView.Subviews[0].Display();
        }

        private void ComboBoxSizeSelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the list index, not the number shown; index 0 is the 50 entry.
            _unit.sizeIndex = (int)sizeComboBox.IndexOfSelectedItem;
            previewView.Subviews[0].Display();
        }

        private void CheckBoxSeparatorCheckedChanged(object sender, EventArgs e)
        {
            _unit.separatorLine = scaleSeparatorButton.State == NSCellStateValue.On ? true : false;
            previewView.Subviews[0].Display();
        }


        /// <summary>
        /// Blocks in RunModalForWindow until WindowWillClose calls StopModal, then hides the
        /// window; on return the Unit holds either the edits or the restored snapshot.
        /// </summary>
        public void ShowDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            this.Window.OrderOut(this);
        }

        /// <summary>
        /// Handles windowWillClose: for each close of the window, whether from OK, Cancel or the
        /// title-bar control, so the keep-or-restore choice and the end of the modal loop happen in
        /// one place.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
            if (!_shouldSaveChanges)
            {
                RestoreInitialState();
            }
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Outlets are connected by the nib when it loads and are null before that.
        /// </summary>
        [Outlet]
        NSPopUpButton bottomAlignComboBox { get; set; }

        [Outlet]
        NSTextField bottomAlignLabel { get; set; }

        [Outlet]
        NSTextField bottomLabel { get; set; }

        [Outlet]
        NSButton bottomTickLinesButton { get; set; }

        [Outlet]
        NSPopUpButton bottomUnitsComboBox { get; set; }

        [Outlet]
        NSTextField bottomUnitsLabel { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSTextField commonLabel { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField percentLabel { get; set; }

        [Outlet]
        NSTextField previewLabel { get; set; }

        /// <summary>
        /// Placeholder view that hosts the preview as its first subview.
        /// </summary>
        [Outlet]
        NSView previewView { get; set; }

        [Outlet]
        NSButton scaleSeparatorButton { get; set; }

        [Outlet]
        NSPopUpButton sizeComboBox { get; set; }

        [Outlet]
        NSTextField sizeLabel { get; set; }

        [Outlet]
        NSTextField tierFormattingLabel { get; set; }

        [Outlet]
        NSPopUpButton topAlignComboBox { get; set; }

        [Outlet]
        NSTextField topAlignLabel { get; set; }

        [Outlet]
        NSTextField topLabel { get; set; }

        [Outlet]
        NSButton topTickLinesButton { get; set; }

        [Outlet]
        NSPopUpButton topUnitsComboBox { get; set; }

        [Outlet]
        NSTextField topUnitsLabel { get; set; }

        /// <summary>
        /// Disposes each outlet's managed wrapper and clears the property, skipping any already
        /// null, so a repeated call does nothing further.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (bottomAlignComboBox != null)
            {
                bottomAlignComboBox.Dispose();
                bottomAlignComboBox = null;
            }

            if (bottomAlignLabel != null)
            {
                bottomAlignLabel.Dispose();
                bottomAlignLabel = null;
            }

            if (bottomLabel != null)
            {
                bottomLabel.Dispose();
                bottomLabel = null;
            }

            if (bottomTickLinesButton != null)
            {
                bottomTickLinesButton.Dispose();
                bottomTickLinesButton = null;
            }

            if (bottomUnitsComboBox != null)
            {
                bottomUnitsComboBox.Dispose();
                bottomUnitsComboBox = null;
            }

            if (bottomUnitsLabel != null)
            {
                bottomUnitsLabel.Dispose();
                bottomUnitsLabel = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (commonLabel != null)
            {
                commonLabel.Dispose();
                commonLabel = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (percentLabel != null)
            {
                percentLabel.Dispose();
                percentLabel = null;
            }

            if (previewLabel != null)
            {
                previewLabel.Dispose();
                previewLabel = null;
            }

            if (previewView != null)
            {
                previewView.Dispose();
                previewView = null;
            }

            if (scaleSeparatorButton != null)
            {
                scaleSeparatorButton.Dispose();
                scaleSeparatorButton = null;
            }

            if (sizeComboBox != null)
            {
                sizeComboBox.Dispose();
                sizeComboBox = null;
            }

            if (sizeLabel != null)
            {
                sizeLabel.Dispose();
                sizeLabel = null;
            }

            if (tierFormattingLabel != null)
            {
                tierFormattingLabel.Dispose();
                tierFormattingLabel = null;
            }

            if (topAlignComboBox != null)
            {
                topAlignComboBox.Dispose();
                topAlignComboBox = null;
            }

            if (topAlignLabel != null)
            {
                topAlignLabel.Dispose();
                topAlignLabel = null;
            }

            if (topLabel != null)
            {
                topLabel.Dispose();
                topLabel = null;
            }

            if (topTickLinesButton != null)
            {
                topTickLinesButton.Dispose();
                topTickLinesButton = null;
            }

            if (topUnitsComboBox != null)
            {
                topUnitsComboBox.Dispose();
                topUnitsComboBox = null;
            }

            if (topUnitsLabel != null)
            {
                topUnitsLabel.Dispose();
                topUnitsLabel = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
