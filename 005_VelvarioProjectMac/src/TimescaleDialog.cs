/*
 * Edits a copy of a Gantt chart timescale in a modal window that has top, middle and bottom tier
 * tabs, a non-working time tab and a live preview. SetValuesForControls reads dates, calendars and
 * the timescale from the document, clones the timescale and fills every control from the clone.
 * The handlers attached afterwards write each change into the clone and redraw the preview, which
 * is a header view stacked over one of two background views chosen by the selected tab. Unit and
 * count changes are checked against the neighbouring tiers with GanttUnit.Compare, and a change
 * that doesn't fit is rejected with an alert. Only the OK button copies the clone into the
 * original timescale and refreshes the document, and showDialog runs the window modally until
 * WindowWillClose stops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Exceptionless;

using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support.Collections;

using AlveTra;
using AlveTra.Gantt_Chart;

using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register("TimescaleDialog")]
	public partial class TimescaleDialog : NSWindowController
	{
        /// <summary>
        /// Document whose mppFile supplies the dates, calendars, date pattern and, when none is
        /// passed in, the timescale; it is also marked changed and redrawn on OK.
        /// </summary>
        private MyDocument _document;
        /// <summary>
        /// Preview start date: the project's earliest start moved to a bottom-tier unit boundary in
        /// SetValuesForControls; later bottom unit and count changes realign the preview from it.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// Base calendars of the file; the calendar dropdown lists only those with a non-null Name,
        /// in this order.
        /// </summary>
        private ArrayList _calendars;
        /// <summary>
        /// Header preview that draws the tiers; its frame begins where the background's frame ends,
        /// so the two stack without overlapping.
        /// </summary>
        private TimescalePreview _previewHead;
        /// <summary>
        /// Background preview used on the tier tabs; its Panel.DrawNW is off.
        /// </summary>
        private TimescalePreview _previewBack;
        /// <summary>
        /// Background preview used on the non-working time tab, with Panel.DrawNW on. Both
        /// backgrounds draw _timescaleClone, so either one shows the current edits when it is
        /// brought to the front.
        /// </summary>
        private TimescalePreview _previewBackForNonWorkingTab;
        /// <summary>
        /// The background most recently brought to the front of previewView; bottom-tier SetDate
        /// calls go to it and to the header.
        /// </summary>
        private TimescalePreview _activePreviewBack;
        /// <summary>
        /// Timescale that OK overwrites; until then the dialog only reads it.
        /// </summary>
        private Timescale _timescale;
        /// <summary>
        /// Working copy that every handler writes to; Cancel drops it and OK copies it into
        /// _timescale.
        /// </summary>
        private Timescale _timescaleClone;
        /// <summary>
        /// Tab selected at the end of SetValuesForControls: 3 selects the bottom tier, 4 selects
        /// non-working time, and any other value selects the middle tier.
        /// </summary>
        private int _tabToStart = 1;
        /// <summary>
        /// UniqueID of the project calendar, used to tag that calendar's entry in the dropdown.
        /// </summary>
        private int _projectCalendar;
        private readonly bool _isAdvanced;
        /// <summary>
        /// Suffix added in brackets to the project calendar's name in the calendar dropdown;
        /// SetLanguage does not replace it.
        /// </summary>
        private string _calendarProjectCalendar = "Project Calendar";
        /// <summary>
        /// English alert text for a rejected tier size; SetLanguage swaps in the localized text for
        /// other languages.
        /// </summary>
        private string _errorMessage = "Tier size mismatch: An upper tier has less time per tick than one of the tiers below it.\n\nTry the following:\n\n• Change the value in the tier's Units box.\n\n• Change the number of units you want displayed in the tier's Count box.";
        /// <summary>
        /// Samples behind labelMiddleTierDropdown in item order, so a dropdown index picks the
        /// sample whose ID is stored as the tier's Label. The bottom and top lists below work the
        /// same way.
        /// </summary>
        private List<TimescaleSample> _middleTierLabelList;
        private List<TimescaleSample> _bottomTierLabelList;
        private List<TimescaleSample> _topTierLabelList;
        private List<UnitsTypes> _unitsOrder = new List<UnitsTypes>();
        private DateTime _earliestStartDate;
        private DateTime _projectFinish;
        /// <summary>
        /// Source of the label samples and of the default label ID per tier and unit.
        /// </summary>
        private MPPDatePattern _datePattern;
        /// <summary>
        /// True while bottomUnitsDropdown carries the extra "None" item added when the tier was
        /// disabled; the next enable uses it to remove that item and refill the labels. The middle
        /// and top flags work the same way.
        /// </summary>
        private bool _bottomWasDisabled;
        private bool _middleWasDisabled;
        private bool _topWasDisabled;


        #region Constructors

        // Called when created from unmanaged code
        public TimescaleDialog(NativeHandle handle) : base(handle)
			{
			Initialize();
			}
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public TimescaleDialog(NSCoder coder) : base(coder)
			{
			Initialize();
			}

        ///<summary>
        ///Construct based on document and timescale
        ///</summary>
        ///<param name="document">Document</param>
        /// <param name="defaultTab">Tab to start at</param>
        /// <param name="isAdvanced">Advanced options</param>
        /// <param name="timescale">Timescale</param>
        public TimescaleDialog(MyDocument document, int defaultTab = 1, bool isAdvanced = true, Timescale timescale = null) : base("TimescaleDialog")
		{
            // The fields are stored before the window is used, since AwakeFromNib and
            // SetValuesForControls read _document, _timescale and _isAdvanced.
            _document = document;
            _tabToStart = defaultTab;
            _isAdvanced = isAdvanced;
            // A null timescale leaves _timescale unset, and SetValuesForControls then edits the
            // active view's timescale.
            if(timescale is object){
                _timescale = timescale;
            }
			Initialize ();
		}

        /// <summary>
        /// Shared initialization code
        /// </summary>
        void Initialize ()
		{
		}

		#endregion

        /// <summary>
        /// Replaces control titles and the alert text with localized ribbon strings, but only when
        /// the short language code is not "En"; otherwise the current titles and the English
        /// _errorMessage stay. The same Units, Count, Label, Align and TickLines keys serve all
        /// three tiers.
        /// </summary>
        public void SetLanguage()
        {
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                Window.Title =MyDocument.GetRibbonText("kFRMTimescale");
                okButton.Title = MyDocument.GetRibbonText("kOK");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
                topTierViewItem.Label = MyDocument.GetRibbonText("kFRMTimescale_Top_Tier");
                topTierFormatingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_TopTierForm");
                unitsTopTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
                countTopTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Count");
                labelTopTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Label");
                alignTopTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Align");
                tickLinesTopTierCheckBox.Title = MyDocument.GetRibbonText("kFRMTimescale_TickLines");
                middleTierViewItem.Label = MyDocument.GetRibbonText("kFRMTimescale_Middle_Tier");
                middleTierFormatingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_MiddleTierForm");
                unitsMiddleLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
                countMiddleLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Count");
                labelMiddleTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Label");
                alignMiddleTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Align");
                tickLinesMiddleTierCheckBox.Title = MyDocument.GetRibbonText("kFRMTimescale_TickLines");
                bottomTierViewItem.Label = MyDocument.GetRibbonText("kFRMTimescale_Bottom_Tier");
                bottomTierFormatingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_BottomTierForm");
                unitsBottomLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Units");
                countBottomLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Count");
                labelBottomTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Label");
                alignBottomTierLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Align");
                tickLinesBottomTierCheckBox.Title = MyDocument.GetRibbonText("kFRMTimescale_TickLines");
                nonWorkingTimeViewItem.Label = MyDocument.GetRibbonText("kFRMTimescale_Nonwork");
                formattingOptionsNonWorkingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_OptionsForm");
                drawNonWorkingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Draw");
                behindTasksNonWorkingRadio.Title = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_Behind");
                inFrontOftasksNonWorkingRadio.Title = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_InFront");
                doNotDrawNonWorkingRadio.Title = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_DoNot");
                colorNonWorkingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_Color");
                patternNonWorkingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_Pattern");
                calendarNonWorkingLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Nonwork_Calendar");
                timescaleOptionsLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_OptionsForm");
                showLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Show");
                sizeLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Size");
                previewLabel.StringValue = MyDocument.GetRibbonText("kFRMTimescale_Preview");
                _errorMessage = MyDocument.GetRibbonText("kFRMTimescale_ErrMsg");
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // The opening is recorded under the runtime class name.
            Tracking.Track_DialogOpened(GetType().Name);
        }

        /// <summary>
        /// Called when the NIB is loaded (Equal to ViewDidLoad).
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Window.Center();
            SetLanguage();
            //Set events
            tabView.DidSelect += (object sender, NSTabViewItemEventArgs e) =>
            {
                // This handler is attached before SetValuesForControls, so the tab selected at the
                // end of setup can already run it; by then InitPreviewViews has created both
                // backgrounds. The non-working tab hides the shared timescale options and switches
                // to the background that draws non-working time.
                if(tabView.Selected == nonWorkingTimeViewItem){
                    timescaleOptionsView.Hidden = true;
                    _activePreviewBack = _previewBackForNonWorkingTab;
                }
                else{
                    timescaleOptionsView.Hidden = false;
                    _activePreviewBack = _previewBack;
                };
                // Removing and re-adding the chosen background puts it on top of the other one,
                // which stays in previewView underneath at the same frame.
                _activePreviewBack.RemoveFromSuperview();
                previewView.AddSubview(_activePreviewBack);
            };
            //Setting values
            SetValuesForControls();
            // The control handlers are attached only after SetValuesForControls has filled the
            // controls, so none of them runs during setup.
            SetTopTierActivatedEventhandlers();
            SetMiddleTierActivatedEventHandlers();
            SetBottomTierActivatedEventHandlers();
            SetNonWorkingActivatedEventHandlers();
            SetCommonActivatedEventsHandlers();

            //Cancel Button
            cancelButton.Activated += (object sender, EventArgs e) =>
            {
                // Closing without OK leaves _timescale untouched, and the edits in _timescaleClone
                // are dropped.
                Close();
            };

            //Ok Button
            okButton.Activated += (object sender, EventArgs e) =>
            {
                OkButtonClick();
            };

            //Help Button
           helpBtn.Activated += (object sender, EventArgs e) =>
            {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(147));
            };
            //Less features for windows (PLSBIOS-2805)
            if(!_isAdvanced){
                // In the reduced mode the count, label and Show controls are turned off and the
                // non-working tab is removed. The header preview gets a unit size of 50, and the
                // tier-tab background gets a DrawBackground built with no arguments.
                countTopTierLabel.Enabled = countMiddleLabel.Enabled = countBottomLabel.Enabled = false;
                countTopStepper.Enabled = countMiddleStepper.Enabled = countBottomStepper.Enabled = false;
                labelTopTierLabel.Enabled = labelMiddleTierLabel.Enabled = labelBottomTierLabel.Enabled = false;
                labelTopTierDropdown.Enabled = labelMiddleTierDropdown.Enabled = labelBottomTierDropdown.Enabled = false;
                showLabel.Enabled = false;
                showDropdown.Enabled = false;
                nonWorkingTimeViewItem.TabView.Remove(nonWorkingTimeViewItem);
                _previewHead.Panel.mDraw.mUnitSize = 50;
                _previewBack.Panel.mDraw = new DrawBackground();
            }
		}

        ///<summary>
        /// Inits the view for the preview
        ///</summary>
        private void InitPreviewViews()
        {
            // Builds the three previews against _timescaleClone, so _date, _earliestStartDate,
            // _projectFinish and _datePattern must be set first. The 55-point header starts at y
            // 41, the height of the backgrounds; ShowDropDownValueChanged later resizes both from
            // the tier count.
            _previewHead = new TimescalePreview();
            _previewHead.Frame = new CGRect(0, 41, previewView.Frame.Width, 55);
            _previewHead.Panel.mDraw = new DrawHeader(_document.mppFile.ActiveViewData, _timescaleClone, _date, _earliestStartDate, _projectFinish, _datePattern, _previewHead.Panel, -1f);

            _previewBack = new TimescalePreview();
            _previewBack.Frame = new CGRect(0, 0, previewView.Frame.Width, 41);
            _previewBack.Panel.mDraw = new DrawBackground(_document.mppFile.ActiveViewData, _timescaleClone, _date, _earliestStartDate, _projectFinish, _datePattern, _previewBack.Panel, -1f);
            //Base preview for Background
            _previewBack.Panel.DrawNW = false;

            _previewBackForNonWorkingTab = new TimescalePreview();
            _previewBackForNonWorkingTab.Frame = new CGRect(0, 0, previewView.Frame.Width, 41);
            _previewBackForNonWorkingTab.Panel.mDraw = new DrawBackground(_document.mppFile.ActiveViewData, _timescaleClone, _date, _earliestStartDate, _projectFinish, _datePattern, _previewBackForNonWorkingTab.Panel, -1f);
            _previewBackForNonWorkingTab.Panel.DrawNW = true;
            //Active preview
            if (tabView.Selected == nonWorkingTimeViewItem)
            {
                // Matches the background to the tab selected at this point; the DidSelect handler
                // brings the other one forward if the tab changes later.
                _activePreviewBack = _previewBackForNonWorkingTab;
            }
            else
            {
                _activePreviewBack = _previewBack;
            }
            previewView.AddSubview(_activePreviewBack);
            // The header is added last, so it lies above the background in the subview order.
            previewView.AddSubview(_previewHead);
        }

        ///<summary>
        ///Shows droppdown value changed
        ///</summary>
        ///<param name="isFromEvent">Is from event</param>
        private void ShowDropDownValueChanged(bool isFromEvent = true)
        {
            // Dropdown index 0, 1 or 2 means one, two or three tiers, so Show is the index plus
            // one. HeightRows follows it in the clone, and OkButtonClick decides the final row
            // count.
            _timescaleClone.Show = (int)showDropdown.IndexOfSelectedItem + 1;
            _timescaleClone.HeightRows = _timescaleClone.Show;
            var showDropDownIndex = (int)showDropdown.IndexOfSelectedItem;
            //Set the preview
            _previewHead.RemoveFromSuperview();
            // The previews leave previewView while their frames change and are added back below.
            _activePreviewBack.RemoveFromSuperview();
            // Example: with three tiers (index 2) the header is 3 × Timescale.mTierHeight tall,
            // and both backgrounds get the rest of previewView's height.
            var rowHeight = (showDropDownIndex + 1) * Timescale.mTierHeight;
            _previewBack.Frame = new CGRect(_previewBack.Frame.X, _previewBack.Frame.Y, _previewBack.Frame.Width, previewView.Frame.Height - rowHeight);
            _previewBackForNonWorkingTab.Frame = new CGRect(_previewBackForNonWorkingTab.Frame.X, _previewBackForNonWorkingTab.Frame.Y, _previewBackForNonWorkingTab.Frame.Width, previewView.Frame.Height - rowHeight);
            // The header's y origin equals the background height, so it begins exactly where the
            // backgrounds end.
            _previewHead.Frame = new CGRect(_previewHead.Frame.X, _previewBack.Frame.Height, _previewHead.Frame.Width, rowHeight);
            //Active preview
            if (tabView.Selected == nonWorkingTimeViewItem)
            {
                _activePreviewBack = _previewBackForNonWorkingTab;
            }
            else
            {
                _activePreviewBack = _previewBack;
            }

            previewView.AddSubview(_activePreviewBack);
            previewView.AddSubview(_previewHead);

            //Enable Others
            SetTabEnabled(bottomTierViewItem, showDropDownIndex == 1 || showDropDownIndex == 2);
            countBottomStepper.Enabled = showDropDownIndex == 1 || showDropDownIndex == 2;
            SetTabEnabled(middleTierViewItem, true);
            countMiddleStepper.Enabled = true;
            SetTabEnabled(topTierViewItem, showDropDownIndex == 2);
            countTopStepper.Enabled = showDropDownIndex == 2;
            // Each tier then reacts to its enabled state. With isFromEvent false, label lists are
            // kept unless a tier is coming back from disabled.
            TopUnitsEnabledChanged(isFromEvent);
            MiddleUnitsEnabledChanged(isFromEvent);
            BottomUnitsEnabledChanged(isFromEvent);

            RefreshPreview();
        }

        ///<summary>
        /// Sets the common activated event handlers
        ///</summary>
        private void SetCommonActivatedEventsHandlers()
        {
            //Show Dropdown
            showDropdown.Activated += (object sender, EventArgs e) =>
            {
                // This is called with false even though it is a user action, so existing label
                // selections are not reset to the pattern defaults.
                ShowDropDownValueChanged(false);
            };
            //Size stepper
            sizeStepper.StepperValueChanged += () =>
            {
                // The size comes from the stepper text, whose model SetValuesForControls sets to
                // Min 25, Max 1000 and Increment 5.
                _timescaleClone.Size = int.Parse(sizeStepper.StringValue);
                RefreshPreview();
            };
            //ScaleSeparator
            scaleSeparatorCheckBox.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.ScaleSeparator = scaleSeparatorCheckBox.State == NSCellStateValue.On;
                RefreshPreview();
            };
        }

        ///<summary>
        /// Sets the non working activated event handlers
        ///</summary>
        private void SetNonWorkingActivatedEventHandlers()
        {
            //Color
            colorNonWorkingColorWell.Activated += (object sender, EventArgs e) =>
            {
                // The well's colour is stored as an integer in the clone;
                // MacUtils.GetColorAsNSColor turns it back when the dialog opens.
                _timescaleClone.Color = MacUtils.GetColorAsInt(colorNonWorkingColorWell.Color);
                RefreshPreview();
            };
            //Pattern
            patternNonWorkingDropdown.Activated += (object sender, EventArgs e) =>
            {
                // Pattern is the item index, which equals the tag 0..10 given to each item in
                // SetPatternControl.
                _timescaleClone.Pattern = (int)patternNonWorkingDropdown.IndexOfSelectedItem;
                RefreshPreview();
            };
            //Calendar
            calendarNonWorkingDropdown.Activated += (object sender, EventArgs e) =>
            {
                SetTimescaleCalendar();
            };
        }

        ///<summary>
        ///Sets the timescale calendar
        ///</summary>
        private void SetTimescaleCalendar()
        {
            // Stores the dropdown index and then the chosen calendar's name and UniqueID in the
            // clone. The preview is redrawn before CopyCalendar runs.
            _timescaleClone.CalendarIndex = (int)calendarNonWorkingDropdown.IndexOfSelectedItem;
            // The dropdown index is mapped to the matching named calendar in _calendars.
            var calendar = GetNamedCalendar(_timescaleClone.CalendarIndex);
            _timescaleClone.CalendarName = calendar.Name;
            _timescaleClone.Calendar = calendar.UniqueID;
            RefreshPreview();
            CopyCalendar(calendar);
        }

        ///<summary>
        ///Gets the named calendar shown at the given dropdown index
        ///</summary>
        ///<param name="dropdownIndex">Dropdown index</param>
        private MPXCalendar GetNamedCalendar(int dropdownIndex)
        {
            // Counts only calendars with a non-null Name, the same ones SetCalendars adds, so
            // dropdown index k returns the k-th named calendar. Example: for A, an unnamed
            // calendar and C, index 1 returns C. An index past the named calendars returns null.
            var cont = 0;
            foreach (MPXCalendar calendar in _calendars)
            {
                if (calendar.Name is object)
                {
                    if (cont == dropdownIndex)
                    {
                        return calendar;
                    }
                    cont++;
                }
            }
            return null;
        }

        ///<summary>
        /// Topunits enabled changed
        ///</summary>
        private void TopUnitsEnabledChanged(bool isFromEvent = true)
        {
            // Branches on the dropdown's current Enabled state. On enable, the "None" item left
            // from disabling is removed first, so that item indices again match 8 − unit value.
            if(topUnitsDropdown.Enabled){
                if(_topWasDisabled){
                    topUnitsDropdown.RemoveItem("None");
                }
                // The top dropdown shows at least the middle tier's unit value: if the stored top
                // value is equal or lower, the middle unit is selected instead. Example: middle 5
                // and top 3 select index 8 − 5 = 3.
                if(_timescaleClone.TopTier.Units <= _timescaleClone.MiddleTier.Units){
                    topUnitsDropdown.SelectItem(8 - (int)_timescaleClone.MiddleTier.Units);
                }
                else{
                    topUnitsDropdown.SelectItem(8 - (int)_timescaleClone.TopTier.Units);
                }
                // A tier coming back from disabled passes true, so its label list is refilled for
                // the selected unit; the flag is cleared before that call.
                if(_topWasDisabled){
                    _topWasDisabled = false;
                    TopUnitsValueChanged(true);
                }else{
                    TopUnitsValueChanged(isFromEvent);
                }
            }
            else{
                // Disabling adds a "None" item, shows it as the title and selects the last label
                // item. The clone's stored units are not changed here.
                _topWasDisabled = true;
                topUnitsDropdown.AddItem("None");
                topUnitsDropdown.Title = "None";
                labelTopTierDropdown.SelectItem(labelTopTierDropdown.Items().Count() - 1);
            }
        }

        ///<summary>
        /// Middleunits enabled changed
        ///</summary>
        private void MiddleUnitsEnabledChanged(bool isFromEvent = true)
        {
            // Uses the same enable handling as the top tier, but the middle tier's own unit is
            // selected without comparing it to the others.
            if(middleUnitsDropdown.Enabled){
                if(_middleWasDisabled){
                    middleUnitsDropdown.RemoveItem("None");
                }
                middleUnitsDropdown.SelectItem(8 - (int)_timescaleClone.MiddleTier.Units);
                if(_middleWasDisabled){
                    _middleWasDisabled = false;
                    MiddleUnitsValueChanged(true);
                }else{
                    MiddleUnitsValueChanged(isFromEvent);
                }
            }
            else{
                _middleWasDisabled = true;
                middleUnitsDropdown.AddItem("None");
                middleUnitsDropdown.Title = "None";
                labelMiddleTierDropdown.SelectItem(labelMiddleTierDropdown.Items().Count() - 1);
            }
        }

        ///<summary>
        /// Bottomunits enabled changed
        ///</summary>
        private void BottomUnitsEnabledChanged(bool isFromEvent = true)
        {
            if(bottomUnitsDropdown.Enabled){
                if(_bottomWasDisabled){
                    bottomUnitsDropdown.RemoveItem("None");
                }
                // The bottom dropdown shows its own unit only when its value is lower than the
                // middle tier's; otherwise the middle unit is selected. Example: bottom 5 and
                // middle 5 select index 3, the middle unit.
                if(_timescaleClone.BottomTier.Units < _timescaleClone.MiddleTier.Units){
                    bottomUnitsDropdown.SelectItem(8 - (int)_timescaleClone.BottomTier.Units);
                }
                else{
                    bottomUnitsDropdown.SelectItem(8 - (int)_timescaleClone.MiddleTier.Units);
                }
                if(_bottomWasDisabled){
                    _bottomWasDisabled = false;
                    BottomUnitsValueChanged(true);
                }else{
                    BottomUnitsValueChanged(isFromEvent);
                }
            }
            else{
                _bottomWasDisabled = true;
                bottomUnitsDropdown.AddItem("None");
                bottomUnitsDropdown.Title = "None";
                labelBottomTierDropdown.SelectItem(labelBottomTierDropdown.Items().Count() - 1);
            }
        }

        ///<summary>
        /// Bottom Units chages
        ///</summary>
        private void BottomUnitsValueChanged(bool isFromEvent = true)
        {
            // Does nothing while the clone hides the bottom tier.
            if(_timescaleClone.ShowBottomTier){
                // Dropdown index i stands for unit value 8 − i, the inverse of the SelectItem(8 −
                // units) calls: index 0 (Years) gives 8 and index 7 (Hours) gives 1.
                var newUnitValue = (UnitsTypes)(8 - bottomUnitsDropdown.IndexOfSelectedItem);
                // GanttUnit.Compare takes the lower tier's unit and count first and the upper
                // tier's second, and a false result counts as a size mismatch. Without a shown
                // middle tier, any bottom unit is accepted.
                if(!_timescaleClone.ShowMiddleTier || GanttUnit.Compare(newUnitValue, _timescaleClone.BottomTier.Count, _timescaleClone.MiddleTier.Units, _timescaleClone.MiddleTier.Count)){
                    _timescaleClone.BottomTier.Units = newUnitValue;
                    if(isFromEvent){
                        // Only user changes reset the label list to the date pattern's default for
                        // tier key 1, the bottom tier; calls from setup keep the stored label.
                        FillBottomLabelDropDown(newUnitValue, _datePattern.GetTimescaleDefaultID(1, newUnitValue));
                    }
                    // Realigns the preview start. The earliest start is snapped to the new unit
                    // and count, UnitsDifCount gives the number of steps up to _date, and the
                    // start moves forward by that number times the tier's Count.
                    var startDate = GanttUnit.SetStartCount(_earliestStartDate, _timescaleClone.BottomTier.Units, _timescaleClone.BottomYearStartMonth, _timescaleClone.WeekStart, _timescaleClone.BottomTier.Count);
                    var unitsCount = GanttUnit.UnitsDifCount(startDate, _date, _timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count);
                    startDate = GanttUnit.AddUnit(startDate, _timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count * unitsCount);
                    _previewHead.Panel.mDraw.SetDate(startDate);
                    _activePreviewBack.Panel.mDraw.SetDate(startDate);
                    RefreshPreview();
                }
                else{
                    // On rejection the dropdown goes back to the stored unit and the alert is
                    // shown, leaving the clone unchanged.
                    bottomUnitsDropdown.SelectItem(8 - (int)_timescaleClone.BottomTier.Units);
                    ShowError();
                }
                // The label is re-read in both cases, since a refill may have changed which label
                // item is selected.
                UpdateBottomTierLabel();
            }
        }

        ///<summary>
        /// Updatesbottom tier label
        ///</summary>
        private void UpdateBottomTierLabel()
        {
            // The dropdown index addresses _bottomTierLabelList directly, so the list and the
            // items must come from the same FillBottomLabelDropDown call.
            _timescaleClone.BottomTier.Label = _bottomTierLabelList[(int)labelBottomTierDropdown.IndexOfSelectedItem].ID;
            RefreshPreview();
        }

        ///<summary>
        /// Sets the bottom tier event handlers
        ///</summary>
        private void SetBottomTierActivatedEventHandlers()
        {
            // Bottom Units changed
            bottomUnitsDropdown.Activated += (object sender, EventArgs e) =>
            {
                BottomUnitsValueChanged(true);
            };

            //Label Bottom Tier changed
            labelBottomTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                UpdateBottomTierLabel();
            };

            //Count Bottom Tier Changed
            countBottomStepper.StepperValueChanged += CountBottomValueChanged;

            //Tick Line Bottom Tier Checkbox
            tickLinesBottomTierCheckBox.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.BottomTier.TickLines = tickLinesBottomTierCheckBox.State == NSCellStateValue.On;
                RefreshPreview();
            };

            //Align Bottom Tier
            alignBottomTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                // Align indices 0, 1 and 2 follow the Left, Center and Right order added in
                // SetAlignControls.
                _timescaleClone.BottomTier.Align = (int)alignBottomTierDropdown.IndexOfSelectedItem;
                RefreshPreview();
            };
        }

        ///<summary>
        ///Top Units Changed
        ///</summary>
        private void TopUnitsValueChanged(bool isFromEvent = true)
        {
            if(_timescaleClone.ShowTopTier){
                var newUnits = ((UnitsTypes)(8 - topUnitsDropdown.IndexOfSelectedItem));
                // Here the middle tier is the lower side of Compare and the new top unit the upper
                // side; the top tier is only checked against the middle tier.
                if(!_timescaleClone.ShowMiddleTier || GanttUnit.Compare(_timescaleClone.MiddleTier.Units, _timescaleClone.MiddleTier.Count, newUnits, _timescaleClone.TopTier.Count)){
                    _timescaleClone.TopTier.Units = newUnits;
                    if(isFromEvent){
                        // Tier key 3 selects the top tier's default label ID.
                        FillTopLabelDropDown(_timescaleClone.TopTier.Units, _datePattern.GetTimescaleDefaultID(3, newUnits));
                    }
                    RefreshPreview();
                }
                else{
                    // Restores the dropdown to the stored top unit before the alert, so the clone
                    // and the control agree.
                    topUnitsDropdown.SelectItem((int)8 - ((int)_timescaleClone.TopTier.Units));
                    ShowError();
                }
                UpdateTopTierLabel();
            }
        }

        ///<summary>
        ///Updates the top tier label
        ///</summary>
        private void UpdateTopTierLabel()
        {
            _timescaleClone.TopTier.Label = _topTierLabelList[(int)labelTopTierDropdown.IndexOfSelectedItem].ID;
            RefreshPreview();
        }

        ///<summary>
        /// Sets the top tier activated event handlers
        ///</summary>
        private void SetTopTierActivatedEventhandlers()
        {
            //Top Unit Dropdown
            topUnitsDropdown.Activated += (object sender, EventArgs e) => {
                TopUnitsValueChanged(true);
            };

            //Top Label
            labelTopTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                UpdateTopTierLabel();
            };

            //Top Count
            countTopStepper.StepperValueChanged += () =>
            {
                // Top count changes only redraw; they do not move the preview start as bottom
                // count changes do.
                _timescaleClone.TopTier.Count = int.Parse(countTopStepper.StringValue);
                RefreshPreview();
            };

            //Top Tick Lines
            tickLinesTopTierCheckBox.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.TopTier.TickLines = tickLinesTopTierCheckBox.State == NSCellStateValue.On;
                RefreshPreview();
            };

            //Top Align
            alignTopTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.TopTier.Align = (int)alignTopTierDropdown.IndexOfSelectedItem;
                RefreshPreview();
            };
        }

        ///<summary>
        ///Middle Units Dropdown Values Changed
        ///</summary>
        private void MiddleUnitsValueChanged(bool isfromEvent = true)
        {
            if(_timescaleClone.ShowMiddleTier){
                var newUnits = ((UnitsTypes)(8 - (int)middleUnitsDropdown.IndexOfSelectedItem));
                // The new middle unit must fit both neighbours: the bottom tier is the lower side
                // of the first Compare and the top tier the upper side of the second. Either
                // failure restores the dropdown and shows the alert.
                if(!_timescaleClone.ShowBottomTier || GanttUnit.Compare(_timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count, newUnits, _timescaleClone.MiddleTier.Count)){
                    if(!_timescaleClone.ShowTopTier || GanttUnit.Compare(newUnits, _timescaleClone.MiddleTier.Count, _timescaleClone.TopTier.Units, _timescaleClone.TopTier.Count)){
                        _timescaleClone.MiddleTier.Units = newUnits;
                        // With one tier shown, the bottom tier is assigned the middle tier, so the
                        // single visible tier and the bottom tier agree.
                        if(_timescaleClone.Show == 1){
                            _timescaleClone.BottomTier = _timescaleClone.MiddleTier;
                        }
                        if(isfromEvent){
                            // Tier key 2 selects the middle tier's default label ID.
                            FillMiddleLabelDropDown(newUnits, _datePattern.GetTimescaleDefaultID(2, newUnits));
                        }
                        RefreshPreview();
                    }
                    else{
                        middleUnitsDropdown.SelectItem(8 - (int)_timescaleClone.MiddleTier.Units);
                        ShowError();
                    }
                }
                else{
                    middleUnitsDropdown.SelectItem(8 - (int)_timescaleClone.MiddleTier.Units);
                    ShowError();
                }
                UpdateMiddleTierLabel();
            }
        }

        ///<summary>
        /// Updates the middle tier label
        ///</summary>
        private void UpdateMiddleTierLabel()
        {
            _timescaleClone.MiddleTier.Label = _middleTierLabelList[(int)labelMiddleTierDropdown.IndexOfSelectedItem].ID;
            RefreshPreview();
        }

        ///<summary>
        /// Sets the middle tier activated event handlers
        ///</summary>
        private void SetMiddleTierActivatedEventHandlers()
        {
            //Middle Unit Dropdown
            middleUnitsDropdown.Activated += (object sender, EventArgs e) => {
                MiddleUnitsValueChanged(true);
            };

            //Middle Label
            labelMiddleTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                UpdateMiddleTierLabel();
            };

            //Middle Count
            countMiddleStepper.StepperValueChanged += CountMiddleValueChanged;

            //Middle Tick Lines
            tickLinesMiddleTierCheckBox.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.MiddleTier.TickLines = tickLinesMiddleTierCheckBox.State == NSCellStateValue.On;
                RefreshPreview();
            };

            //Middle Align
            alignMiddleTierDropdown.Activated += (object sender, EventArgs e) =>
            {
                _timescaleClone.MiddleTier.Align = (int)alignMiddleTierDropdown.IndexOfSelectedItem;
                RefreshPreview();
            };
        }

        ///<summary>
        /// Count Bottom (step) changed
        ///</summary>
        private void CountBottomValueChanged()
        {
            // The new count is checked against the middle tier before it is stored, whether or not
            // the middle tier is shown.
            var stepValue = int.Parse(countBottomStepper.StringValue);
            if (GanttUnit.Compare(_timescaleClone.BottomTier.Units, stepValue, _timescaleClone.MiddleTier.Units, _timescaleClone.MiddleTier.Count))
            {
                _timescaleClone.BottomTier.Count = stepValue;
                // Repeats the realignment from BottomUnitsValueChanged with the new count.
                // Example: with count 2, if UnitsDifCount returns 5 the start moves forward 2 × 5
                // = 10 units.
                var startDate = GanttUnit.SetStartCount(_earliestStartDate, _timescaleClone.BottomTier.Units, _timescaleClone.BottomYearStartMonth, _timescaleClone.WeekStart, _timescaleClone.BottomTier.Count);
                var unitsCount = GanttUnit.UnitsDifCount(startDate, _date, _timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count);
                startDate = GanttUnit.AddUnit(startDate, _timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count * unitsCount);
                _previewHead.Panel.mDraw.SetDate(startDate);
                _activePreviewBack.Panel.mDraw.SetDate(startDate);
                RefreshPreview();
            }
            else
            {
                // A rejected value is replaced in the stepper text by the clone's count.
                countBottomStepper.SetText(_timescaleClone.BottomTier.Count.ToString());
                ShowError();
            }
        }

        ///<summary>
        /// Sets the count value middle tier (step)
        ///</summary>
        private void CountMiddleValueChanged()
        {
            var modifiedCount = int.Parse(countMiddleStepper.StringValue);
            // The new middle count is compared with the bottom tier only.
            if (GanttUnit.Compare(_timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Count, _timescaleClone.MiddleTier.Units, modifiedCount))
            {
                _timescaleClone.MiddleTier.Count = modifiedCount;
                RefreshPreview();
            }
            else
            {
                countMiddleStepper.SetText(_timescaleClone.MiddleTier.Count.ToString());
                ShowError();
            }
        }

        ///<summary>
        ///Sets the values for each of the controls in the window
        ///</summary>
        private void SetValuesForControls()
        {
            // Document values are read first because the start date and the previews depend on
            // them.
            _earliestStartDate = _document.mppFile.EarliestStart;
            _projectFinish = _document.mppFile.ProjectHeader.FinishDate;
            _datePattern = _document.mppFile.DatePattern;
            _calendars = _document.mppFile.BaseCalendars;
            if(_timescale is null){
                _timescale = _document.mppFile.ActiveViewData.Timescale;
            }
            //Set First Date
            _date = GanttUnit.SetStartCount(_document.mppFile.EarliestStart, _timescale.BottomTier.Units, _timescale.BottomYearStartMonth, _timescale.WeekStart, _timescale.BottomTier.Count);
            // _date has just been computed from the original timescale's bottom tier; from here on
            // every step works on the clone. HeightRows is set from Show, so the clone starts with
            // one row per shown tier.
            _timescaleClone = (Timescale)_timescale.Clone();
            //Set TimescaleClone Show Value
            _timescaleClone.HeightRows = _timescale.Show;

            // Read before SetCalendars, which compares each calendar's UniqueID with it.
            _projectCalendar = _document.mppFile.GetProjectCalendar().UniqueID;

            // InitPreviewViews needs the clone and _date, and the units, show and align dropdowns
            // must be filled before the SelectItem calls below.
            InitPreviewViews();
            InitUnitsControls();
            SetShowControl();
            SetAlignControls();

            // Each tier fills its label list with its stored Label as the default, selects its
            // unit at index 8 − unit value, and gets a count stepper ranged 1..50.
            FillTopLabelDropDown(_timescaleClone.TopTier.Units, _timescaleClone.TopTier.Label);
            topUnitsDropdown.SelectItem(8 - ((int)_timescaleClone.TopTier.Units));
            countTopStepper.mppData = new TextFieldWithStepper.StepperModel() { Min = 1, Max = 50, Increment = 1, Value = _timescaleClone.TopTier.Count, SpaceBeforeSuffix = false };
            countTopStepper.mppDataType = MPPFieldType.INT;
            countTopStepper.SetText(_timescaleClone.TopTier.Count.ToString());
            countTopStepper.IsPlaceHolderShown = false;
            tickLinesTopTierCheckBox.State = _timescaleClone.TopTier.TickLines ? NSCellStateValue.On : NSCellStateValue.Off;
            alignTopTierDropdown.SelectItem(_timescaleClone.TopTier.Align);

            FillMiddleLabelDropDown(_timescaleClone.MiddleTier.Units, _timescaleClone.MiddleTier.Label);
            middleUnitsDropdown.SelectItem(8 - ((int)_timescaleClone.MiddleTier.Units));
            countMiddleStepper.mppData = new TextFieldWithStepper.StepperModel() { Min = 1, Max = 50, Increment = 1, Value = _timescaleClone.MiddleTier.Count, SpaceBeforeSuffix = false };
            countMiddleStepper.mppDataType = MPPFieldType.INT;
            countMiddleStepper.SetText(_timescaleClone.MiddleTier.Count.ToString());
            countMiddleStepper.IsPlaceHolderShown = false;
            tickLinesMiddleTierCheckBox.State = _timescaleClone.MiddleTier.TickLines ? NSCellStateValue.On : NSCellStateValue.Off;
            alignMiddleTierDropdown.SelectItem(_timescaleClone.MiddleTier.Align);

            FillBottomLabelDropDown(_timescaleClone.BottomTier.Units, _timescaleClone.BottomTier.Label);
            bottomUnitsDropdown.SelectItem(8 - ((int)_timescaleClone.BottomTier.Units));
            countBottomStepper.mppData = new TextFieldWithStepper.StepperModel() { Min = 1, Max = 50, Increment = 1, Value = _timescaleClone.BottomTier.Count, SpaceBeforeSuffix = false };
            countBottomStepper.mppDataType = MPPFieldType.INT;
            countBottomStepper.SetText(_timescaleClone.BottomTier.Count.ToString());
            countBottomStepper.IsPlaceHolderShown = false;
            tickLinesBottomTierCheckBox.State = _timescaleClone.BottomTier.TickLines ? NSCellStateValue.On : NSCellStateValue.Off;
            alignBottomTierDropdown.SelectItem(_timescaleClone.BottomTier.Align);

            // SetCalendars also calls SetTimescaleCalendar, which writes the selected calendar
            // back into the clone and passes it to CopyCalendar.
            SetCalendars();
            SetPatternControl();
            colorNonWorkingColorWell.Color = MacUtils.GetColorAsNSColor(_timescaleClone.Color);
            // Draw value 0, 1 or 2 turns on the behind-tasks, in-front or do-not-draw radio; any
            // other value leaves all three as loaded.
            switch (_timescaleClone.Draw)
            {
                case 0:
                    behindTasksNonWorkingRadio.State = NSCellStateValue.On;
                    break;
                case 1:
                    inFrontOftasksNonWorkingRadio.State = NSCellStateValue.On;
                    break;
                case 2:
                    doNotDrawNonWorkingRadio.State = NSCellStateValue.On;
                    break;
            }
            scaleSeparatorCheckBox.State = (_timescaleClone.ScaleSeparator) ? NSCellStateValue.On : NSCellStateValue.Off;

            sizeStepper.mppData = new TextFieldWithStepper.StepperModel(){ Min = 25, Max = 1000, Increment = 5, Value = _timescaleClone.Size, SpaceBeforeSuffix = false };
            sizeStepper.mppDataType = MPPFieldType.INT;
            sizeStepper.SetText(_timescaleClone.Size.ToString());
            sizeStepper.IsPlaceHolderShown = false;

            //Show
            showDropdown.SelectItem(_timescale.Show - 1);
            // Applied after every other control is filled and with false, so tab enabling and unit
            // normalization run on complete controls without resetting labels.
            ShowDropDownValueChanged(false);

            //Set tab to open
            if (_tabToStart == 3)
            {
                tabView.Select(bottomTierViewItem);
            }
            else if (_tabToStart == 4)
            {
                tabView.Select(nonWorkingTimeViewItem);
            }
            else
            {
                tabView.Select(middleTierViewItem);
            }
        }

        ///<summary>
        ///FILLS THE middle label onthe dropdowns
        ///</summary>
        ///<param name="mUnitType">Unit type</param>
        ///<param name="mDefault">Default</param>
        private void FillMiddleLabelDropDown(UnitsTypes mUnitType, int mDefault)
        {
            // Rebuilds the dropdown from the date pattern's samples for the unit, in the same
            // order as _middleTierLabelList. The item whose sample ID equals mDefault is selected
            // by its title.
            labelMiddleTierDropdown.RemoveAllItems();
            _middleTierLabelList = _datePattern.GetTimescaleSamples(mUnitType).Cast<TimescaleSample>().ToList();
            if (_middleTierLabelList is object)
            {
                foreach (var sample in _middleTierLabelList)
                {
                    labelMiddleTierDropdown.AddItem(sample.ToString());
                    if (sample.ID == mDefault)
                    {
                        labelMiddleTierDropdown.SelectItem(sample.ToString());
                    }
                }
            }
        }

        ///<summary>
        ///Fills the bottom label on the dropdowns
        ///</summary>
        ///<param name="mUnitType">Unit type</param>
        ///<param name="mDefault">Default</param>
        private void FillBottomLabelDropDown(UnitsTypes mUnitType, int mDefault)
        {
            // Uses the same rebuild as FillMiddleLabelDropDown for the bottom tier; the top tier's
            // version below works the same way.
            labelBottomTierDropdown.RemoveAllItems();
            _bottomTierLabelList = _datePattern.GetTimescaleSamples(mUnitType).Cast<TimescaleSample>().ToList();
            if (_bottomTierLabelList is object)
            {
                foreach (var sample in _bottomTierLabelList)
                {
                    labelBottomTierDropdown.AddItem(sample.ToString());
                    if (sample.ID == mDefault)
                    {
                        labelBottomTierDropdown.SelectItem(sample.ToString());
                    }
                }
            }
        }

        ///<summary>
        ///Fills the top label on the dropdowns
        ///</summary>
        ///<param name="mUnitType">Unit type</param>
        ///<param name="mDefault">Default</param>
        private void FillTopLabelDropDown(UnitsTypes mUnitType, int mDefault)
        {
            labelTopTierDropdown.RemoveAllItems();
            _topTierLabelList = _datePattern.GetTimescaleSamples(mUnitType).Cast<TimescaleSample>().ToList();
            if(_topTierLabelList is object){
                foreach (var sample in _topTierLabelList)
                {
                    labelTopTierDropdown.AddItem(sample.ToString());
                    if(sample.ID == mDefault){
                        labelTopTierDropdown.SelectItem(sample.ToString());
                    }
                }
            }
        }

        ///<summary>
        /// Sets the calendars for non working times
        ///</summary>
        private void SetCalendars()
        {
            // Builds the dropdown from named calendars only, keeping cont in step with
            // GetNamedCalendar, and adds the bracketed suffix to the project calendar's entry.
            // indexOfDefault stays 0 when no calendar matches the clone's Calendar. Example: A, an
            // unnamed calendar and a matching C give items A and C, and index 1 is selected.
            var indexOfDefault = 0;
            var cont = 0;
            foreach (MPXCalendar calendar in _calendars)
            {
                if(calendar.Name is object){
                    calendarNonWorkingDropdown.AddItem((calendar.Name) + ((calendar.UniqueID == _projectCalendar)?" (" + _calendarProjectCalendar + ")":""));
                    if(calendar.UniqueID == _timescaleClone.Calendar){
                        indexOfDefault = cont;
                    }
                    cont++;
                }
            }
            calendarNonWorkingDropdown.SelectItem(indexOfDefault);
            // Writes the selection into the clone at once, so when nothing matched, the clone's
            // calendar becomes the first named one.
            SetTimescaleCalendar();
        }

        ///<summary>
        /// Sets the pattern controls
        ///</summary>
        private void SetPatternControl()
        {
            // Creates eleven items tagged 0..10, each showing a pattern image as wide as the
            // dropdown minus 35 points; the item index is the stored Pattern.
            patternNonWorkingDropdown.Menu.RemoveAllItems();
            for (int i = 0; i < 11; i++)
            {
                var item = new NSMenuItem("");
                item.Tag = i;
                item.Image = MiddleBarImageBuilder.Build((int)(patternNonWorkingDropdown.Frame.Width - 35), 11, 1, i, NSColor.Black, 0);
                patternNonWorkingDropdown.Menu.AddItem(item);
            }
            patternNonWorkingDropdown.SelectItem(_timescaleClone.Pattern);
        }

        ///<summary>
        /// Set Al align controls
        ///</summary>
        private void SetAlignControls()
        {
            // The order Left, Center, Right gives Align values 0, 1 and 2 for all three tiers.
            string[] alignItems = { MyDocument.GetRibbonText("kFRMInsertColumn_Align_Left"),
                MyDocument.GetRibbonText("kFRMInsertColumn_Align_Center"),
                MyDocument.GetRibbonText("kFRMInsertColumn_Align_Right") };
            alignTopTierDropdown.AddItems(alignItems);
            alignMiddleTierDropdown.AddItems(alignItems);
            alignBottomTierDropdown.AddItems(alignItems);
        }

        ///<summary>
        ///Sets the show control
        ///</summary>
        private void SetShowControl()
        {
            // Adds three items, so Show values 1..3 map to indices 0..2.
            showDropdown.AddItem((_document.mppFile.Lang.HPVDictionary["kFRMTimescale_One_Tier"]).ToString());
            showDropdown.AddItem((_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Two_Tiers"]).ToString());
            showDropdown.AddItem((_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Three_Tiers"]).ToString());
        }

        ///<summary>
        ///Initializes the units control
        ///</summary>
        private void InitUnitsControls()
        {
            // Items run from Years to Hours, and this order is what makes index i stand for unit
            // value 8 − i in every units dropdown.
            string[] items = {
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Years"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Half_Years"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Quarters"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Months"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Thirds_of_Months"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Weeks"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Days"]).ToString(),
                (_document.mppFile.Lang.HPVDictionary["kFRMTimescale_Hours"]).ToString(),
            };
            _unitsOrder.Add(UnitsTypes.years);
            _unitsOrder.Add(UnitsTypes.halfYears);
            _unitsOrder.Add(UnitsTypes.quarters);
            _unitsOrder.Add(UnitsTypes.months);
            _unitsOrder.Add(UnitsTypes.thirdsOfMonths);
            _unitsOrder.Add(UnitsTypes.weeks);
            _unitsOrder.Add(UnitsTypes.days);
            _unitsOrder.Add(UnitsTypes.hours);
            bottomUnitsDropdown.AddItems(items);
            middleUnitsDropdown.AddItems(items);
            topUnitsDropdown.AddItems(items);
        }

        ///<summary>
        ///Shows the error alert window
        ///</summary>
        private void ShowError()
        {
            // The alert runs as a sheet on this dialog's window.
            var alert = new NSAlert { MessageText = _errorMessage };
            alert.RunSheetModal(Window);
        }

        ///<summary>
        ///Refreshes the preview
        ///</summary>
        private void RefreshPreview()
        {
            // Redraws all three previews, including the background that is not on top, so
            // switching tabs shows the current edits.
            _previewHead.Display();
            _previewBack.Display();
            _previewBackForNonWorkingTab.Display();
        }

        ///<summary>
        ///Sets the Tab enabled or disabled
        ///</summary>
        ///<param name="item">Item</param>
        ///<param name="enabled">Enabled</param>
        private void SetTabEnabled(NSTabViewItem item, bool enabled)
        {
            // Only the item's direct subviews are enabled or disabled; controls nested inside
            // other views keep their state.
            foreach (NSView control in item.View.Subviews)
            {
                if(control is NSControl){
                    (control as NSControl).Enabled = enabled;
                }
            }
        }

        ///<summary>
        ///Updates the timescale calendar
        ///</summary>
        ///<param name="calendar">Calendar</param>
        private void CopyCalendar(MPXCalendar calendar)
        {
            //if calendar has been modified, make a copy of the calendar on the file so the users calendar is unmodified
            if (calendar is object && calendar.ID < 0) {
                // A calendar with a negative ID is attached to the application's current file and
                // cloned before its ID changes, so calCopy keeps the old ID.
                calendar.ParentFile = Global.app.mFile;
                var calCopy = (MPXCalendar)calendar.Clone();
                // largestID ends as one more than the highest ID among the file's base calendars,
                // or 1 if none is 1 or higher. Example: IDs 1, 3 and −2 give 4.
                var largestID = 1;
                foreach (MPXCalendar cal in Global.app.mFile.BaseCalendars) {
                    if (largestID <= cal.ID) {
                        largestID = cal.ID + 1;
                    }
                }
                calendar.ID = largestID;
                // The original object takes the new ID, and if the file's global calendar list
                // holds it, it is swapped there for calCopy.
                if (calendar.ParentFile.Global.Calendars.Contains(calendar)) {
                    calendar.ParentFile.Global.Calendars.Remove(calendar);
                    calendar.ParentFile.Global.Calendars.Add(calCopy);
                }
            }
        }

        ///<summary>
        ///Fires when User Clicks On Ok Button
        ///</summary>
        private void OkButtonClick()
        {
            // Rows grow to the new tier count when that count is larger, and shrink to it only
            // when the header height is not fixed. Example: 3 rows now and 1 tier chosen keeps 3
            // with HeightFixed and gives 1 without it.
            var currentHeightRows = _timescale.HeightRows;
            var newHeightRows = _timescaleClone.Show;
            //If the new height rows is biggert tan the current height in rows, we need to
            //get the bigger one to don't create problems
            if (newHeightRows > _timescale.HeightRows)
            {
                currentHeightRows = newHeightRows;
            }
            //If the header is not fixed, and we want to set less rows, we set the new rows
            if (!_timescale.HeightFixed && newHeightRows < _timescale.HeightRows)
            {
                currentHeightRows = newHeightRows;
            }
            // The original's values are read before Copy, and HeightRows is set after it, so the
            // computed count replaces whatever Copy wrote.
            _timescale.Copy(_timescaleClone);
            _timescale.HeightRows = currentHeightRows;
            _document.ChangesWereMade = true;
            // Close runs before the document redraws with the new timescale.
            Close();
            _document.FillScreen(false);
        }

        /// <summary>
        /// Returns without showing anything when the document denies the timescale function.
        /// RunModalForWindow blocks until StopModal is called; after it returns, the window is
        /// ended as a sheet and hidden.
        /// </summary>
        public void showDialog()
        {
            //Check Access For The Timescale
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.timescaleWindow)){
                return;
            }
            NSApplication.SharedApplication.RunModalForWindow(Window);
            NSApplication.SharedApplication.EndSheet(Window);
            Window.OrderOut(this);
        }

        /// <summary>
        /// Exported as windowWillClose:, so a close notification for the window stops the modal run
        /// started in showDialog.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        public override void Close()
        {
            // Also closes the shared colour panel that the colour well can open, so the panel does
            // not stay on screen after the dialog.
            NSColorPanel.SharedColorPanel?.Close();
            base.Close();
        }

        ///<summary>
        ///Sets how non working time is drawn from the radio buttons
        ///</summary>
        ///<param name="sender">Sender</param>
        [Action("NonWorkingRadioButtonChanged:")]
        private void NonWorkingRadioButtonChanged(NSButton sender)
        {
            // The three radios share this action; whichever is on sets Draw to 0, 1 or 2, the same
            // values SetValuesForControls reads. If none is on, Draw keeps its value.
            if (behindTasksNonWorkingRadio.State == NSCellStateValue.On)
            {
                _timescaleClone.Draw = 0;
            }
            else if (inFrontOftasksNonWorkingRadio.State == NSCellStateValue.On)
            {
                _timescaleClone.Draw = 1;
            }
            else if (doNotDrawNonWorkingRadio.State == NSCellStateValue.On)
            {
                _timescaleClone.Draw = 2;
            }
            RefreshPreview();
        }
    }
}
