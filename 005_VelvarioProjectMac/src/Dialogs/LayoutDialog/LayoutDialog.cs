/*
 * Edits the Gantt layout settings held in a ViewData's GLayout through a modal window loaded from
 * the LayoutDialog nib. The (ViewData, MyDocument) constructor stores the view and document. When
 * the nib wakes, AwakeFromNib localizes the labels, copies each GLayout value into its control and
 * wires the buttons. showDialog checks the document's rights for the layout function, then runs
 * the window modally until WindowWillClose stops the modal run. Only OK writes back: it copies
 * every control into GLayout, recomputes rollup tasks, redraws an open Gantt chart and marks the
 * document changed, while Cancel closes with GLayout untouched.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using ObjCRuntime;

using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.LayoutDialog
{
    /// <summary>
    /// Registered with the Objective-C runtime under the name LayoutDialog, so the nib's controller
    /// class resolves to this type.
    /// </summary>
    [Register("LayoutDialog")]
    public class LayoutDialog : NSWindowController
    {
        /// <summary>
        /// Source and target of the settings: SetUpControls reads _view.GLayout and
        /// OkButtonActivated writes it back. Only the two-argument constructor sets it, so the
        /// dialog must be built that way before its nib wakes.
        /// </summary>
        private ViewData _view;
        /// <summary>
        /// Checked for the layout right in showDialog and flagged as changed after OK.
        /// </summary>
        private MyDocument _document;

        #region Constructors

        /// <summary>
        /// Used by the runtime to wrap an existing native instance; _view and _document stay null
        /// on this path.
        /// </summary>
        public LayoutDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// NSWindowController loads the named nib lazily, when Window is first accessed. In
        /// showDialog that happens only after these assignments and after the rights check.
        /// </summary>
        public LayoutDialog(ViewData view, MyDocument document) : base("LayoutDialog")
        {
            _view = view;
            _document = document;
        }

        /// <summary>
        /// Used when the controller is unarchived; like the handle constructor it leaves _view and
        /// _document unset.
        /// </summary>
        [Export("initWithCoder:")]
        public LayoutDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }
        #endregion

        #region Override Functions
        /// <summary>
        /// Records the dialog opening under its type name each time the window loads.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// Runs after the nib has connected the outlets, which SetLanguage, SetUpControls and the
        /// image and button wiring below all use.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();
            SetUpControls();

            links0ImageView.Image = MacUtils.loadImageFromBundle("Images/LayoutDialog/LinksImg0.png");
            links1ImageView.Image = MacUtils.loadImageFromBundle("Images/LayoutDialog/LinksImg1.png");
            links2ImageView.Image = MacUtils.loadImageFromBundle("Images/LayoutDialog/LinksImg2.png");

            // OK applies the settings and closes, while Cancel only calls Close, so GLayout and
            // the document's changed flag stay as they were. Both paths end in WindowWillClose,
            // which stops the modal run started by showDialog.
            okButton.Activated += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                OkButtonActivated();
            });

            cancelButton.Activated += new EventHandler((object sender, EventArgs e) =>
            {
                Close();
            });

            helpBtn.Activated += new EventHandler((object sender, EventArgs e) =>
            {
                MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(114));
            });

            // In HPPMode the drawings option and its section header are hidden. The checkbox still
            // holds the state loaded from GLayout, so OK writes ShowDrawings back unchanged.
            if (AppDelegate.HPPMode)
            {
                showDrawingsCheckBox.Hidden = true;
                otherLabel.Hidden = true;
                otherHorizontalLine.Hidden = true;
            }

        }
        #endregion

        #region Functions
        /// <summary>
        /// Fills both combo boxes, mirrors each GLayout flag into its checkbox and selects the
        /// radio button for LinkType. A LinkType outside the three cases leaves all three radios
        /// off.
        /// </summary>
        private void SetUpControls()
        {
            // Hide-rollup starts disabled whatever its stored value;
            // AlwaysRollupCheckBoxStateChanged enables it only when the always-rollup box is
            // clicked on.
            hideRollupBarsCheckBox.Enabled = false;

            SetDateFormatComboBox();
            SetBarHeightComboBox();

            alwaysRollUpCheckBox.State = _view.GLayout.AlwaysRollup ? NSCellStateValue.On : NSCellStateValue.Off;
            hideRollupBarsCheckBox.State = _view.GLayout.HideRollup ? NSCellStateValue.On : NSCellStateValue.Off;
            roundBarsCheckBox.State = _view.GLayout.RoundBars ? NSCellStateValue.On : NSCellStateValue.Off;
            showBarSplitsCheckBox.State = _view.GLayout.ShowSplit ? NSCellStateValue.On : NSCellStateValue.Off;
            showDrawingsCheckBox.State = _view.GLayout.ShowDrawings ? NSCellStateValue.On : NSCellStateValue.Off;

            // links1 maps to lkAltMs and links2 to lkSfStrait. OkButtonActivated uses the same
            // mapping in reverse, so both places must change together.
            switch (_view.GLayout.LinkType)
            {
                case LinkTypeEnum.lkClassicMs:
                    links0RadioButton.State = NSCellStateValue.On;
                    break;
                case LinkTypeEnum.lkSfStrait:
                    links2RadioButton.State = NSCellStateValue.On;
                    break;
                case LinkTypeEnum.lkAltMs:
                    links1RadioButton.State = NSCellStateValue.On;
                    break;
            }

            // Keeps hide-rollup tied to always-rollup each time the user clicks that box.
            alwaysRollUpCheckBox.Activated += new System.EventHandler((object sender, System.EventArgs e) =>
            {
                AlwaysRollupCheckBoxStateChanged();
            });
        }


        /// <summary>
        /// Builds the list as a leading default entry followed by one formatted sample per id in
        /// OrderList.Values, in that enumeration order. The selection is the entry whose id equals
        /// GLayout.DateFormatType; 255, an id missing from Patterns, or an id with no matching
        /// entry all leave index 0 selected. Example: ids 7, 3, 9 give [default, sample 7, sample
        /// 3, sample 9], and DateFormatType 3 selects index 2.
        /// </summary>
        private void SetDateFormatComboBox()
        {
            var items = new List<string>();
            int index = 0;
            int selectedIndex = 0;

            // Index 0 is reserved for the default format, which OkButtonActivated stores as 255.
            items.Add(AppDelegate.lang.HPVDictionary["kTools_Options_View_DateDefault"].ToString());

            if (_view.GLayout.DateFormatType == 255 || !AlveTra.Global.app.mFile.OptionsViewDate.Patterns.Contains(_view.GLayout.DateFormatType))
            {
                selectedIndex = index;
            }

            index++;

            foreach (int id in AlveTra.Global.app.mFile.OptionsViewDate.OrderList.Values)
            {
                // Each entry is DateTemplate rendered with format id by GetDate for the current
                // file.
                string dateFormat = AlveTra.Global.app.mFile.OptionsViewDate.GetDate(AlveTra.Global.app.mFile.OptionsViewDate.DateTemplate, id, AlveTra.Global.app.mFile);
                
                items.Add(dateFormat);

                if (id == _view.GLayout.DateFormatType)
                {
                    selectedIndex = index;
                }

                index++;
            }

            dateFormatComboBox.items = items;
            dateFormatComboBox.SelectItem(selectedIndex);
        }

        /// <summary>
        /// Lists every value in ViewData.BarHeightList and selects the one equal to
        /// GLayout.BarHeight. GetLength(0) is the size of the first dimension. With no match, index
        /// 0 stays selected, so OK would store BarHeightList[0]. Example: a list of 10, 12, 14 with
        /// BarHeight 14 selects index 2.
        /// </summary>
        private void SetBarHeightComboBox()
        {
            var items = new List<string>();
            int selectedIndex = 0;

            for (int i = 0; i < ViewData.BarHeightList.GetLength(0); i++)
            {
                items.Add(ViewData.BarHeightList[i].ToString());

                if (ViewData.BarHeightList[i] == _view.GLayout.BarHeight)
                {
                    selectedIndex = i;
                }
            }

            barHeightComboBox.items = items;
            barHeightComboBox.SelectItem(selectedIndex);
        }
        #endregion

        [Action("linksRadioButtonsActivated:")]
        private void linksRadioButtonsActivated(NSObject sender)
        {
        }

        /// <summary>
        /// Unchecking always-rollup clears hide-rollup before disabling it. After this runs, OK
        /// cannot store HideRollup on while AlwaysRollup is off.
        /// </summary>
        private void AlwaysRollupCheckBoxStateChanged()
        {
            if (alwaysRollUpCheckBox.State != NSCellStateValue.On)
            {
                hideRollupBarsCheckBox.State = NSCellStateValue.Off;
                hideRollupBarsCheckBox.Enabled = false;
            }
            else
            {
                hideRollupBarsCheckBox.Enabled = true;
            }
        }

        #region Events
        /// <summary>
        /// Reads every control back into GLayout first; the rollup recompute and redraw that follow
        /// need the new values, so they come last.
        /// </summary>
        private void OkButtonActivated()
        {
            // Any state with neither links0 nor links1 on, including no radio selected, stores
            // lkSfStrait.
            if (links0RadioButton.State == NSCellStateValue.On)
            {
                _view.GLayout.LinkType = LinkTypeEnum.lkClassicMs;
            }
            else if (links1RadioButton.State == NSCellStateValue.On)
            {
                _view.GLayout.LinkType = LinkTypeEnum.lkAltMs;
            }
            else
            {
                _view.GLayout.LinkType = LinkTypeEnum.lkSfStrait;
            }

            // Index 0 is the default entry and maps to the 255 marker. Other indices subtract one
            // to drop the default entry's offset before GetID turns the position into a format id;
            // for example, index 2 asks GetID for position 1.
            if (dateFormatComboBox.SelectedIndex == 0)
            {
                _view.GLayout.DateFormatType = 255;
            }
            else
            {
                _view.GLayout.DateFormatType = AlveTra.Global.app.OptionsViewDate.GetID((int)dateFormatComboBox.SelectedIndex - 1);
            }

            // The combo index is the position in BarHeightList, as SetBarHeightComboBox sets it.
            _view.GLayout.BarHeight = ViewData.BarHeightList[barHeightComboBox.SelectedIndex];
            _view.GLayout.AlwaysRollup = alwaysRollUpCheckBox.State == NSCellStateValue.On;
            _view.GLayout.HideRollup = hideRollupBarsCheckBox.State == NSCellStateValue.On;
            _view.GLayout.RoundBars = roundBarsCheckBox.State == NSCellStateValue.On;
            _view.GLayout.ShowSplit = showBarSplitsCheckBox.State == NSCellStateValue.On;
            _view.GLayout.ShowDrawings = showDrawingsCheckBox.State == NSCellStateValue.On;

            // Called after all GLayout writes so SetRollupTasks sees the new settings.
            _view.SetRollupTasks(true);

            // Only an active Gantt chart view is redrawn: its grid is invalidated and its Gantt
            // control refreshed. Other screen types are left as they are.
            if (AlveTra.Global.app.activeView.View.ScreenType == ScreenTypes.stGantChart)
            {
                ((AlveTra.Screens.SGanttChart)AlveTra.Global.app.activeView).gridControl.Invalidate(true);
                ((AlveTra.Screens.SGanttChart)AlveTra.Global.app.activeView).ganttControl.Refresh();
            }

            // Flagged only on OK. The Close that follows triggers WindowWillClose and ends the
            // modal run.
            _document.ChangesWereMade = true;
            this.Close();
        }
        #endregion

        #region Language
        /// <summary>
        /// Localizes every label, checkbox and button from HPVDictionary strings, passing each
        /// through MPPUtility.RemoveAmp; the help button text comes from MyDocument.GetRibbonText
        /// instead. It is public, but it needs the outlets connected, as they are once AwakeFromNib
        /// runs.
        /// </summary>
        public void SetLanguage()
        {
            Window.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout"].ToString());

            linksLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_Links"].ToString());
            barsLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_Bars"].ToString());

            dateFormatLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_DateFormat"].ToString());
            barHeightLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_BarHeight"].ToString());

            alwaysRollUpCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_AllwaysRollup"].ToString());
            hideRollupBarsCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_HideRollup"].ToString());
            roundBarsCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_RoundBars"].ToString());
            showBarSplitsCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_ShowSplits"].ToString());

            otherLabel.StringValue = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_Other"].ToString());
            showDrawingsCheckBox.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kFRMLayout_ShowDrawings"].ToString());

            okButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kOK"].ToString());
            cancelButton.Title = MPPUtility.RemoveAmp(AppDelegate.lang.HPVDictionary["kCancel"].ToString());
            helpBtn.Title = MyDocument.GetRibbonText("kHelp");
        }
        #endregion

        /// <summary>
        /// Shows the dialog modally and blocks until it closes. Without the layout right it returns
        /// before Window is accessed.
        /// </summary>
        public void showDialog()
        {
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.layout))
            {
                return;
            }

            Window.Center();
            // Blocks here until StopModal is called from WindowWillClose, which OK and Cancel both
            // reach through Close.
            NSApplication.SharedApplication.RunModalForWindow(Window);

            // Hides the window once the modal run has ended.
            Window.OrderOut(this);
        }

        /// <summary>
        /// Runs when the window closes; stopping the modal run is what lets showDialog return.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Outlets are connected from the nib when it loads and are null before then.
        /// </summary>
        [Outlet]
        private NSButton alwaysRollUpCheckBox { get; set; }

        [Outlet]
        private StrictComboBox barHeightComboBox { get; set; }

        [Outlet]
        private NSTextField barHeightLabel { get; set; }

        [Outlet]
        private NSTextField barsLabel { get; set; }

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private StrictComboBox dateFormatComboBox { get; set; }

        [Outlet]
        private NSTextField dateFormatLabel { get; set; }

        [Outlet]
        private NSButton helpBtn { get; set; }

        [Outlet]
        private NSButton hideRollupBarsCheckBox { get; set; }

        [Outlet]
        private NSImageView links0ImageView { get; set; }

        [Outlet]
        private NSButton links0RadioButton { get; set; }

        [Outlet]
        private NSImageView links1ImageView { get; set; }

        [Outlet]
        private NSButton links1RadioButton { get; set; }

        [Outlet]
        private NSImageView links2ImageView { get; set; }

        [Outlet]
        private NSButton links2RadioButton { get; set; }

        [Outlet]
        private NSTextField linksLabel { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        [Outlet]
        private NSBox otherHorizontalLine { get; set; }

        [Outlet]
        private NSTextField otherLabel { get; set; }

        [Outlet]
        private NSButton roundBarsCheckBox { get; set; }

        [Outlet]
        private NSButton showBarSplitsCheckBox { get; set; }

        [Outlet]
        private NSButton showDrawingsCheckBox { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference. The null checks skip outlets
        /// that were never connected or were already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (alwaysRollUpCheckBox != null)
            {
                alwaysRollUpCheckBox.Dispose();
                alwaysRollUpCheckBox = null;
            }

            if (barHeightComboBox != null)
            {
                barHeightComboBox.Dispose();
                barHeightComboBox = null;
            }

            if (barHeightLabel != null)
            {
                barHeightLabel.Dispose();
                barHeightLabel = null;
            }

            if (barsLabel != null)
            {
                barsLabel.Dispose();
                barsLabel = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (dateFormatComboBox != null)
            {
                dateFormatComboBox.Dispose();
                dateFormatComboBox = null;
            }

            if (dateFormatLabel != null)
            {
                dateFormatLabel.Dispose();
                dateFormatLabel = null;
            }

            if (hideRollupBarsCheckBox != null)
            {
                hideRollupBarsCheckBox.Dispose();
                hideRollupBarsCheckBox = null;
            }

            if (links0ImageView != null)
            {
                links0ImageView.Dispose();
                links0ImageView = null;
            }

            if (links0RadioButton != null)
            {
                links0RadioButton.Dispose();
                links0RadioButton = null;
            }

            if (links1ImageView != null)
            {
                links1ImageView.Dispose();
                links1ImageView = null;
            }

            if (links1RadioButton != null)
            {
                links1RadioButton.Dispose();
                links1RadioButton = null;
            }

            if (links2ImageView != null)
            {
                links2ImageView.Dispose();
                links2ImageView = null;
            }

            if (links2RadioButton != null)
            {
                links2RadioButton.Dispose();
                links2RadioButton = null;
            }

            if (linksLabel != null)
            {
                linksLabel.Dispose();
                linksLabel = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (otherHorizontalLine != null)
            {
                otherHorizontalLine.Dispose();
                otherHorizontalLine = null;
            }

            if (otherLabel != null)
            {
                otherLabel.Dispose();
                otherLabel = null;
            }

            if (roundBarsCheckBox != null)
            {
                roundBarsCheckBox.Dispose();
                roundBarsCheckBox = null;
            }

            if (showBarSplitsCheckBox != null)
            {
                showBarSplitsCheckBox.Dispose();
                showBarSplitsCheckBox = null;
            }

            if (showDrawingsCheckBox != null)
            {
                showDrawingsCheckBox.Dispose();
                showDrawingsCheckBox = null;
            }

            if (helpBtn != null)
            {
                helpBtn.Dispose();
                helpBtn = null;
            }
        }
    }
}
