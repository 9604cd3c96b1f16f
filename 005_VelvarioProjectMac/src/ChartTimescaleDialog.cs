/*
 * Edits a chart timescale in a modal dialog. The caller passes a document and a timescale; the
 * dialog works on a new ChartTimescale built from it, and the caller reads the result from the
 * ChartTimescale property. When the window loads, date-format lists are built for each units value
 * from the file's language, and the units and date-format combo boxes, the count stepper and the
 * start and finish fields are filled. Changing units rebuilds the date-format list. OK writes
 * count, units, format id and both dates back into ChartTimescale, closes the window and raises
 * OkButtonActivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    [Register("ChartTimescaleDialog")]
    public class ChartTimescaleDialog : NSWindowController
    {
        #region Public Fields
        public Action OkButtonActivated;
        public System.Globalization.NumberFormatInfo fileCurrencyFormat;
        public string Currency;
        public string naString;
        public string currentMaxCostTxtFieldValue;
        public int MaxCostCustomFieldId;
        public bool DeadlineMaxCostTaskMethod;
        private MyDocument _document;
        private MPPFile _mppFile;
        #endregion
        #region Private Fields
        #endregion
        #region Public Properties
        /// <summary>
        /// Holds the edited timescale. OkButtonClick writes all its fields, but the units combo box
        /// handler also writes Units as the selection changes, so Units can differ from the input
        /// even after Cancel.
        /// </summary>
        public ChartTimescale ChartTimescale { get; private set; }

        [Export("initWithCoder:")] public ChartTimescaleDialog (NSCoder coder) : base(coder) {}

        public ChartTimescaleDialog (NativeHandle handle) : base(handle) 
        {
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Keeps the document and its MPP file for the setup methods, which read the file's
        /// language, date options and project dates. This class writes only to the new
        /// ChartTimescale, never to the instance passed in.
        /// </summary>
        public ChartTimescaleDialog (MyDocument document, ChartTimescale chartTimescale) : base("ChartTimescaleDialog") 
        {
            _document = document;
            _mppFile = _document.mppFile;
            ChartTimescale = new ChartTimescale(chartTimescale);
        }

        /// <summary>
        /// Maps each units value to its date-format choices, keyed by format id as a string with
        /// the sample text as value; filled by InitTimescaleUnitsDateFormatDictionaries.
        /// </summary>
        public Dictionary<UnitsTypes, Dictionary<string, string>> TimescaleUnitsDateFormat { get; private set; }
        /// <summary>
        /// Fallback list that GetTimescaleDateFormat returns when a units value has no key in
        /// TimescaleUnitsDateFormat.
        /// </summary>
        public Dictionary<string, string> DefaultTimescaleUnitsDateFormat { get; private set; }

        #endregion

        #region Override Methods
        
        /// <summary>
        /// The order matters. Both dictionaries must exist before SetDateFormatComboBox reads them,
        /// and the stepper model and the date fields' mppData must be set before SetInitialValues
        /// writes their text.
        /// </summary>
        public override void WindowDidLoad ()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(this.GetType().Name);
            InitTimescaleUnitsDateFormatDictionaries();
            CreateDefaultFormatsList();
            SetLanguage();
            SetEvents();
            SetUnitsComboBox();
            SetDateFormatComboBox();
            SetUpStepper();
            SetDateField(startDatePicker, false);
            SetDateField(finishDatePicker, true);
            SetInitialValues(ChartTimescale);
        }

        /// <summary>
        /// Only Count comes from the given timescale; the two date fields show the project start
        /// and finish that SetDateField stored in their mppData.
        /// </summary>
        private void SetInitialValues(ChartTimescale initialTimescale)
        {
            countStepper.SetText(initialTimescale.Count.ToString());
            startDatePicker.SetText(startDatePicker.mppData.ToString());
            finishDatePicker.SetText(finishDatePicker.mppData.ToString());
        }
        #endregion

        #region Utils Methods
        /// <summary>
        /// Walks the ids in OrderList and keeps only the one equal to the Default id, so the result
        /// holds at most one entry, or none if no id matches.
        /// </summary>
        private void CreateDefaultFormatsList()
        {
            var dict = new Dictionary<string, string>();
            foreach (int formatId in _mppFile.OptionsViewDate.OrderList.Values)
            {
                var formateValue = _mppFile.OptionsViewDate.GetDate(_mppFile.OptionsViewDate.DateTemplate,
                    formatId, _mppFile);
                if (formatId == _mppFile.OptionsViewDate.Default)
                {
                    dict.Add(formatId.ToString(), formateValue);
                }
            }

            DefaultTimescaleUnitsDateFormat = dict;
        }

        /// <summary>
        /// Fills the format list for the current units and selects an entry. After a units change
        /// (fromChangeEvent true) it picks the first entry; otherwise it picks the entry whose key
        /// equals the stored DateFormat, and FindIndex gives -1 when no key matches. The list order
        /// is the dictionary's enumeration order, which GetFormatId relies on to map a row back to
        /// a key.
        /// </summary>
        private void SetDateFormatComboBox(bool fromChangeEvent = false)
        {
            var formatId = ChartTimescale.DateFormat;
            var dict = GetTimescaleDateFormat((UnitsTypes)ChartTimescale.Units);
            var formates = dict.Values.ToList();
            var indexOfFirstId = dict.Keys.ToList().FindIndex(item => item == formatId.ToString());
            dateFormatCombobox.items = formates;
            dateFormatCombobox.SelectItem(fromChangeEvent ? 0 : indexOfFirstId);
        }
        
        /// <summary>
        /// Returns the stored list even when it is empty; the default list is used only when the
        /// units value has no key at all.
        /// </summary>
        public Dictionary<string, string> GetTimescaleDateFormat(UnitsTypes units)
        {
            if (TimescaleUnitsDateFormat.TryGetValue(units, out var formats))
            {
                return formats;
            }
            return DefaultTimescaleUnitsDateFormat;
        }
        /// <summary>
        /// The foreach converts each ChartTimescaleUnits value to UnitsTypes and uses it as a key,
        /// which matches the cast GetTimescaleDateFormat callers apply to ChartTimescale.Units.
        /// </summary>
        public void InitTimescaleUnitsDateFormatDictionaries()
        {
            TimescaleUnitsDateFormat = new Dictionary<UnitsTypes, Dictionary<string, string>>();
            foreach (UnitsTypes units in Enum.GetValues(typeof(ChartTimescaleUnits)))
            {
                var dict = CreateUnitsTimescaleDateFormat(units);
                TimescaleUnitsDateFormat.Add(units, dict);
            }
        }

        /// <summary>
        /// Keys are sample IDs as strings and values are the samples' text. A repeated ID
        /// overwrites the earlier entry through the indexer, and a null sample list yields an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> CreateUnitsTimescaleDateFormat(UnitsTypes units)
        {
            var returnDictionary = new Dictionary<string, string>();
            var sampleList = new MPPDatePattern(_mppFile.Lang).GetTimescaleSamples(units);
            if (sampleList != null)
            {
                foreach (TimescaleSample item in sampleList)
                {
                    returnDictionary[item.ID.ToString()] = item.ToString();
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// Cancel only closes the window, so OkButtonActivated is not raised and only what the
        /// units handler already wrote stays in ChartTimescale.
        /// </summary>
        public void SetEvents()
        {
            helpButton.Activated += HelpButtonClick;
            okButton.Activated += OkButtonClick;
            cancelButton.Activated += ((s, e) =>
            {
                Close();
            });
        }

        public void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("Chart_TimeScale");
            unitsLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
            dateFormatLabel.StringValue = MyDocument.GetRibbonText("kFRMLayout_DateFormat");
            countLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Count");
            startLabel.StringValue = MyDocument.GetRibbonText("kFRMTaskInfo_Gen_Start");
            finishLabel.StringValue = MyDocument.GetRibbonText("kFRMTaskInfo_Gen_Finish");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
        }
        
        /// <summary>
        /// The stepper allows 1 to 50 in steps of 1, the same range OkButtonClick clamps the typed
        /// count to.
        /// </summary>
        private void SetUpStepper()
        {
            countStepper.mppData = new TextFieldWithStepper.StepperModel()
            {
                Min = 1, Max = 50, Increment = 1, Value = 1, SpaceBeforeSuffix = false
            };
            countStepper.mppDataType = MPPFieldType.INT;
            countStepper.parentFile = _document.mppFile;
            countStepper.IsPlaceHolderShown = false;
        }

        /// <summary>
        /// The list order must match the switch in GetTimeScaleUnitsTypes: index 0 is minutes, up
        /// to index 8 for years.
        /// </summary>
        private void SetUnitsComboBox()
        {
            var lang = _mppFile.Lang;
            var units = new List<string>()
            {
                lang.ValueForKey("kFRMTimescale_Minutes"),lang.ValueForKey("kFRMTimescale_Hours"),
                lang.ValueForKey("kFRMTimescale_Days"),lang.ValueForKey("kFRMTimescale_Weeks"),
                lang.ValueForKey("kFRMTimescale_Thirds_of_Months"), lang.ValueForKey("kFRMTimescale_Months"),
                lang.ValueForKey("kFRMTimescale_Quarters"), lang.ValueForKey("kFRMTimescale_Half_Years"),
                lang.ValueForKey("kFRMTimescale_Years")
            };
            unitsCombobox.items = units;
            // Finds the initial row by translating the units key and searching the list for that
            // text. For Weeks, kFRMTimescale_Weeks translates to the entry at index 3; text not in
            // the list falls back to index 2.
            var initialUnitsTimeString= GetTimeStringKeyFromTimeScaleUnits(ChartTimescale.Units);
            var translatedUnitsTimeString = lang.ValueForKey(initialUnitsTimeString);
            var selectedIndex = units.Contains(translatedUnitsTimeString)
                ? units.IndexOf(translatedUnitsTimeString)
                : 2; //Days by default
            unitsCombobox.SelectItem(selectedIndex);
            // Writes the new units into ChartTimescale at once and rebuilds the format list with
            // its first entry selected, so the format list always belongs to the chosen units.
            unitsCombobox.SelectionChanged += (s, e) =>
            {
                ChartTimescale.Units = GetTimeScaleUnitsTypes((int)unitsCombobox.SelectedIndex);
                SetDateFormatComboBox(true);
            };
        }

        /// <summary>
        /// When finish is true the field gets the project header's finish date, otherwise its start
        /// date. The text is set from that MPPDate so the field opens showing it.
        /// </summary>
        private void SetDateField(MPPFieldEditor field, bool finish)
        {
            field.parentFile = _mppFile;
            field.mppDataType = MPPFieldType.MPPDate;
            field.mppData = finish
                ? new MPPDate(_mppFile, _mppFile.ProjectHeader.FinishDate)
                : new MPPDate(_mppFile, _mppFile.ProjectHeader.StartDate);
            field.SetText(field.mppData.ToString());
            field.IsPlaceHolderShown = false;
            field.Editable = true;
            field.IsForFinishDate = finish;
        }
        #endregion
        #region OnEvent Methods

        private void HelpButtonClick(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(
                ExternalFunkLinkBuilder.FUNK_ID.TIMESCALE_HELP_BUTTON));
        }

        /// <summary>
        /// Non-numeric count text leaves Count unchanged. A number is clamped to 1..50, so 75
        /// becomes 50 and 0 becomes 1.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            bool result = int.TryParse(countStepper.StringValue.ToString(), out int countValue);
            if (result)
            {
                var counVal = countValue > 50 ? 50
                    : countValue < 1 ? 1
                    : countValue;
                ChartTimescale.Count = counVal;
            }

            ChartTimescale.Units = GetTimeScaleUnitsTypes((int)unitsCombobox.SelectedIndex);
            ChartTimescale.DateFormat = GetFormatId();
            // Only the date part is kept, so any time of day in the pickers is dropped.
            ChartTimescale.Start = startDatePicker.DateValue.Date;
            ChartTimescale.Finish = finishDatePicker.DateValue.Date;
            // Close ends the dialog; OkButtonActivated is raised only after every ChartTimescale
            // value has been set.
            Close();
            OkButtonActivated?.Invoke();
        }

        /// <summary>
        /// Maps the selected row back to a format id by taking the key at the same position in the
        /// dictionary the list was built from. With keys "10", "11", "12" and row 2 it returns 12,
        /// and a negative id becomes 0. With no selection (-1), ElementAt throws, which is caught
        /// and yields 0; a row past the end or a non-numeric key also yields 0.
        /// </summary>
        private int GetFormatId()
        {
            try
            {
                var dict = GetTimescaleDateFormat((UnitsTypes)ChartTimescale.Units);
                var index = (int)dateFormatCombobox.SelectedIndex;
                if (dict.Count > index)
                    if (int.TryParse(dict.ElementAt(index).Key, out var formatId))
                    {
                        return formatId >= 0 ? formatId : 0;
                    }
            }
            catch (Exception)
            {
            }

            return 0;
        }
        #endregion

        #region Show Methods
        /// <summary>
        /// Blocks in RunModalForWindow until WindowWillClose calls StopModal, then hides the
        /// window.
        /// </summary>
        public void ShowDialog()
        {
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
        }
        #endregion
        #region Window methods
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification n)
        {
            NSApplication.SharedApplication.StopModal();
        }
        #endregion


        /// <summary>
        /// Inverse of the units list order in SetUnitsComboBox. Any other index, such as -1 with
        /// nothing selected, gives Hours.
        /// </summary>
        private ChartTimescaleUnits GetTimeScaleUnitsTypes(int index)
        {
            switch(index)
            {
                case 0: { return ChartTimescaleUnits.Minutes; }
                case 1: { return ChartTimescaleUnits.Hours; }
                case 2: { return ChartTimescaleUnits.Days; }
                case 3: { return ChartTimescaleUnits.Weeks; }
                case 4: { return ChartTimescaleUnits.ThirdsOfMonth; }
                case 5: { return ChartTimescaleUnits.Months; }
                case 6: { return ChartTimescaleUnits.Quarters; }
                case 7: { return ChartTimescaleUnits.HalfYears; }
                case 8: { return ChartTimescaleUnits.Years; }
                default: { return ChartTimescaleUnits.Hours; }
            }
        }
        /// <summary>
        /// Returns the language key for a units value; values outside the nine cases map to the
        /// Hours key.
        /// </summary>
        public string GetTimeStringKeyFromTimeScaleUnits(ChartTimescaleUnits units)
        {
            switch (units)
            {
                case ChartTimescaleUnits.Minutes: { return "kFRMTimescale_Minutes"; }
                case ChartTimescaleUnits.Hours: { return "kFRMTimescale_Hours"; }
                case ChartTimescaleUnits.Days: { return "kFRMTimescale_Days"; }
                case ChartTimescaleUnits.Weeks: { return "kFRMTimescale_Weeks"; }
                case ChartTimescaleUnits.ThirdsOfMonth: { return "kFRMTimescale_Thirds_of_Months"; }
                case ChartTimescaleUnits.Months: { return "kFRMTimescale_Months"; }
                case ChartTimescaleUnits.Quarters: { return "kFRMTimescale_Quarters"; }
                case ChartTimescaleUnits.HalfYears: { return "kFRMTimescale_Half_Years"; }
                case ChartTimescaleUnits.Years: { return "kFRMTimescale_Years"; }
                default: { return "kFRMTimescale_Hours"; }
            }
        }

        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSTextField countLabel { get; set; }

        [Outlet]
        MPPFieldEditor countStepper { get; set; }

        [Outlet]
        StrictComboBox dateFormatCombobox { get; set; }

        [Outlet]
        AppKit.NSTextField dateFormatLabel { get; set; }

        [Outlet]
        MPPFieldEditor finishDatePicker { get; set; }

        [Outlet]
        AppKit.NSTextField finishLabel { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        MPPFieldEditor startDatePicker { get; set; }

        [Outlet]
        AppKit.NSTextField startLabel { get; set; }

        [Outlet]
        StrictComboBox unitsCombobox { get; set; }

        [Outlet]
        AppKit.NSTextField unitsLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls it, so a second call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (unitsLabel != null)
            {
                unitsLabel.Dispose();
                unitsLabel = null;
            }

            if (dateFormatLabel != null)
            {
                dateFormatLabel.Dispose();
                dateFormatLabel = null;
            }

            if (countLabel != null)
            {
                countLabel.Dispose();
                countLabel = null;
            }

            if (startLabel != null)
            {
                startLabel.Dispose();
                startLabel = null;
            }

            if (finishLabel != null)
            {
                finishLabel.Dispose();
                finishLabel = null;
            }

            if (unitsCombobox != null)
            {
                unitsCombobox.Dispose();
                unitsCombobox = null;
            }

            if (dateFormatCombobox != null)
            {
                dateFormatCombobox.Dispose();
                dateFormatCombobox = null;
            }

            if (countStepper != null)
            {
                countStepper.Dispose();
                countStepper = null;
            }

            if (startDatePicker != null)
            {
                startDatePicker.Dispose();
                startDatePicker = null;
            }

            if (finishDatePicker != null)
            {
                finishDatePicker.Dispose();
                finishDatePicker = null;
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

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }
        }
    }
}
