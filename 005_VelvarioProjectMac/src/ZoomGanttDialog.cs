/*
 * Shows a modal zoom dialog for a Gantt-style timescale and, on OK, rewrites the bottom and middle
 * tier units, counts, labels and Size of the timescale passed in. The data constructor stores the
 * timescale, date pattern, selected tasks, project dates and chart width, and AwakeFromNib then
 * fills the unit list, localizes, and preselects a radio button from the active view's ZoomIndex
 * or from the bottom tier units. showDialog checks the document's rights and runs the window
 * modally until windowWillClose stops the loop. buttonOK_Click turns the chosen span into days,
 * divides by 40-point cells, picks tiers from that step and clamps the new Size. unitsOffset is
 * public: OK sets it only for selected tasks, and Cancel sets it to int.MinValue.
 */
using System;

using Foundation;
using AppKit;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using SolroTro.Funks;
using ValdeTra.src.support.Tracking;
using AlveTra;
using AlveTra.Gantt_Chart;
using static MppPlusUtils;

namespace Velvario.ProjectMac
{
    [Register("ZoomGanttDialog")]
    public class ZoomGanttDialog : NSWindowController
    {
        /// <summary>
        /// Alert text for an unparsable custom number; SetLanguage replaces it with the localized
        /// text when the language is not English or when bypassed.
        /// </summary>
        private string ErrMsg = "This value is not valid.\n\nThe custom zoom number is not valid. Try the following:\n\n• Type only positive, whole numbers.\n\n• Type a duration between 1 Day and 65 Years.";
        /// <summary>
        /// Set in AwakeFromNib from the bottom tier units.
        /// </summary>
        private int InitialState;
        private MPPDatePattern DatePattern;
        /// <summary>
        /// Offset in bottom-tier units from the snapped project start to the snapped start of the
        /// selected tasks; OK sets it only for the selected-tasks choice, and Cancel sets it to
        /// int.MinValue.
        /// </summary>
        public int unitsOffset;
        /// <summary>
        /// Tasks the user had selected; entries that are null, not a Task, or IsNull are ignored
        /// both when enabling the selected-tasks option and when measuring their span.
        /// </summary>
        ArrayList mSelTasks;
        DateTime mPStart;
        DateTime mPFinish;
        /// <summary>
        /// Timescale edited by buttonOK_Click: tier units, counts, labels and Size.
        /// </summary>
        ValdeTra.Mpp.Timescale mNTimescale;
        /// <summary>
        /// Chart width, used both for the cell count (width / 40) and for the new Size.
        /// </summary>
        int mTotalWidth;

        public bool mUsageView;

        /// <summary>
        /// Supplies the rights check in showDialog and is marked changed on OK.
        /// </summary>
        MyDocument document;

        /// <summary>
        /// When true, AwakeFromNib locks the dialog to the entire-project choice.
        /// </summary>
        private bool _isForTimeline;
        #region Constructors

        /// <summary>
        /// Loads the window from the ZoomGanttDialog nib without any chart data.
        /// </summary>
        public ZoomGanttDialog() : base("ZoomGanttDialog")
        {
            Initialize();
        }
        // Called when created from unmanaged code
        public ZoomGanttDialog(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ZoomGanttDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Call to load from the XIB/NIB file
        public ZoomGanttDialog(ValdeTra.Mpp.Timescale mTimescale, MPPDatePattern mDatePattern, ArrayList mTasks, DateTime mEarliestStart, DateTime mProjectFinish, int mWidth, bool mUsageView, MyDocument document, bool isForTimeline = false) : base("ZoomGanttDialog")
        {
	        // Only stores the arguments; the outlets are not connected yet, so all control setup
	        // waits for AwakeFromNib.
	        mSelTasks = mTasks;
	        mPStart = mEarliestStart;
	        mPFinish = mProjectFinish;
	        mTotalWidth = mWidth;
	        this.mUsageView = mUsageView;
	        DatePattern = mDatePattern;
	        mNTimescale = mTimescale;
	        this.document = document;
            _isForTimeline = isForTimeline;
        }
        // Shared initialization code
        void Initialize()
        {
        }
        #endregion
		public void showDialog()
		{
            // Returns without showing anything when the document denies the timescale window
            // function, leaving mNTimescale and unitsOffset unchanged.
            if (!document.CheckRightsForFunc(ToggleableFunctionalities.timescaleWindow))
            {
	           return;
            }
			
			// Blocks until StopModal is called from WindowWillClose, which OK and Cancel both
			// reach by calling Close.
			NSApplication.SharedApplication.RunModalForWindow(Window);


			// Hides the window after the modal loop ends.
			Window.OrderOut(this);
		}
		
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Ends the modal loop started in showDialog however the window is closed, so
			// showDialog can return.
			NSApplication.SharedApplication.StopModal();
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
            // Records that this dialog was opened, under its type name.
            Tracking.Track_DialogOpened(GetType().Name);
		}
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // English unit names. Their order fixes the index-to-days mapping in buttonOK_Click (0
            // days, 1 weeks, 2 thirds of months, 3 months, 4 quarters, 5 half years, 6 years), so
            // SetLanguage must keep the same order.
            this.comboBoxCustom.items = new List<string>()
            {
                "Day(s)",
                "Week(s)",
                "Thirds of Month(s)",
                "Month(s)",
                "Quarter(s)",
                "Half Year(s)",
                "Year(s)",
            };
            // Called with false, so the English texts from the nib and the list above stay unless
            // the language is not English.
            SetLanguage (false);
            // The selected-tasks option starts disabled. It is enabled only when at least one
            // entry is a Task that is not IsNull.
            if (mSelTasks.Count == 0)
            {
                radioButtonSelectedTask.Enabled = false;
            }
            else
            {
                radioButtonSelectedTask.Enabled = false;
                foreach (var obj in mSelTasks)
                {
                    if (obj != null && obj is Task)
                    {
                        if (!(obj as Task).IsNull)
                        {
                            radioButtonSelectedTask.Enabled = true;
                            break;
                        }
                    }
                }
            }

            // Hook up ok button action event
            okButton.Activated += buttonOK_Click;
            // Hook up cancel button action event
            cancelButton.Activated += (object sender, EventArgs e) => {
				// Closing ends the modal loop through WindowWillClose. int.MinValue is the cancel
				// value of unitsOffset, and mNTimescale is left as it was.
				this.Close();
				unitsOffset = int.MinValue;
            };
            
            helpBtn.Activated += (sender, e) => {
                // Opens the help link built by ExternalFunkLinkBuilder.
                MacUtils.OpenUrl (ExternalFunkLinkBuilder.GetLink (150));
            };
            // Typing in the number box and picking a unit both switch the dialog to the custom
            // choice.
            this.textBoxCustom.Changed += new System.EventHandler(this.textBoxCustom_TextChanged);
            comboBoxCustom.Activated += this.comboBoxCustom_SelectedIndexChanged;
            // Presets the custom unit and number from the current bottom tier. When ZoomIndex is
            // -1 (last zoom was entire project or selected tasks), it also turns on the nearest
            // preset radio button. Example: Months gives Quarters and 1, or with ZoomIndex -1,
            // Months and 3 with the 3-months button on.
            switch (mNTimescale.BottomTier.Units)
            {
                case UnitsTypes.Hours:
                    InitialState = 1;
                    this.comboBoxCustom.SelectItem(0);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        comboBoxCustom.SelectItem(1);
                        textBoxCustom.StringValue = "1";
                        ChangeOnState(radioButton1week);
                    }
                    break;
                case UnitsTypes.Days:
                    InitialState = 1;
                    this.comboBoxCustom.SelectItem(1);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        ChangeOnState(radioButton1week);
                    }
                    break;
                case UnitsTypes.Weeks:
                    InitialState = 2;
                    this.comboBoxCustom.SelectItem(1);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        textBoxCustom.StringValue = "2";
                        ChangeOnState(radioButton2weeks);
                    }
                    break;
                // ThirdYears maps to the thirds-of-month entry, index 2.
                case UnitsTypes.ThirdYears:
                    InitialState = 3;
                    this.comboBoxCustom.SelectItem(2);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        this.comboBoxCustom.SelectItem(3);
                        ChangeOnState(radioButton1month);
                    }
                    break;
                case UnitsTypes.Months:
                    InitialState = 4;
                    this.comboBoxCustom.SelectItem(4);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        textBoxCustom.StringValue = "3";
                        this.comboBoxCustom.SelectItem(3);
                        ChangeOnState(radioButton3months);

                    }
                    break;
                case UnitsTypes.QuarterYears:
                    InitialState = 5;
                    this.comboBoxCustom.SelectItem(5);
                    textBoxCustom.StringValue = "1";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        ChangeOnState(radioButtonCustom);
                    }
                    break;
                // Half years, years and five years only preset custom entries; with ZoomIndex -1
                // they all switch to 3 months.
                case UnitsTypes.HalfYears:
                    InitialState = 4;
                    this.comboBoxCustom.SelectItem(4);
                    textBoxCustom.StringValue = "3";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        textBoxCustom.StringValue = "3";
                        this.comboBoxCustom.SelectItem(3);
                        ChangeOnState(radioButton3months);
                    }
                    break;
                case UnitsTypes.Years:
                    InitialState = 4;
                    this.comboBoxCustom.SelectItem(5);
                    textBoxCustom.StringValue = "3";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        textBoxCustom.StringValue = "3";
                        this.comboBoxCustom.SelectItem(3);
                        ChangeOnState(radioButton3months);
                    }
                    break;
                case UnitsTypes.FiveYears:
                    InitialState = 4;
                    this.comboBoxCustom.SelectItem(5);
                    textBoxCustom.StringValue = "6";
                    if (Global.app.activeView.ZoomIndex == -1)
                    {
                        textBoxCustom.StringValue = "3";
                        this.comboBoxCustom.SelectItem(3);
                        ChangeOnState(radioButton3months);
                    }
                    break;
            }

            // Restores the choice saved by buttonOK_Click over the presets above: 0 one week, 1
            // two weeks, 2 one month, 3 three months, 6 custom with the preset unit and number
            // kept. For -1 and any other value the presets stay.
            switch (Global.app.activeView.ZoomIndex)
            {
                case 0:
                    this.comboBoxCustom.SelectItem(1);
                    textBoxCustom.StringValue = "1";
                    ChangeOnState(radioButton1week);
                    break;
                case 1:
                    this.comboBoxCustom.SelectItem(1);
                    textBoxCustom.StringValue = "2";
                    ChangeOnState(radioButton2weeks);
                    break;
                case 2:
                    this.comboBoxCustom.SelectItem(3);
                    textBoxCustom.StringValue = "1";
                    ChangeOnState(radioButton1month);
                    break;
                case 3:
                    this.comboBoxCustom.SelectItem(3);
                    textBoxCustom.StringValue = "3";
                    ChangeOnState(radioButton3months);
                    break;
                case 6:
                    ChangeOnState(radioButtonCustom);
                    break;
                case -1:
                    break;
            }
            // Removes the focus ring of the number box.
            textBoxCustom.FocusRingType = NSFocusRingType.None;
            // Runs last so that the timeline lock overrides every preset chosen above.
            if (_isForTimeline)
            {
                SetDialogForTimelineView();
            }
        }

        private void SetDialogForTimelineView()
        {
            // Forces the entire-project choice and disables every other choice and the custom
            // inputs, so OK can only zoom to the whole project span.
            radioButtonEntireProject.State = NSCellStateValue.On;
            radioButtonSelectedTask.Enabled = false;
            radioButton1week.Enabled = false;
            radioButton1month.Enabled = false;
            radioButton2weeks.Enabled = false;
            radioButtonCustom.Enabled = false;
            radioButton3months.Enabled = false;
            comboBoxCustom.Enabled = false;
            textBoxCustom.Enabled = false;
        }

        /// <summary>
        /// Only turns the given button on; it does not itself turn any other button off.
        /// </summary>
        public void ChangeOnState(NSButton radioButton)
        {
            radioButton.State = NSCellStateValue.On;
        }

		public void SetLanguage(bool ByPass)
		{
			// Localizes only when bypassed or when the short language code is not "En". Otherwise
			// the English nib texts, the English list set in AwakeFromNib and the English ErrMsg
			// stay.
			if (ByPass || AppDelegate.lang.ShortLanguage != "En")
            {
			this.Window.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom"].ToString ();
			this.zoomToLabel.StringValue = AppDelegate.lang.HPVDictionary ["kFRMZoom_ZoomTo"].ToString ();
			this.radioButton1week.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_Week"].ToString ();
			this.radioButton2weeks.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_2Weeks"].ToString ();
			this.radioButton1month.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_Month"].ToString ();
			this.radioButton3months.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_3Months"].ToString ();
			this.radioButtonSelectedTask.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_SelectedTasks"].ToString ();
			this.radioButtonEntireProject.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_Entire"].ToString ();
			this.radioButtonCustom.Title = AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom"].ToString ();
			// Replaces the unit list with localized names in the same order as the English list,
			// which keeps the index mapping used on OK.
			this.comboBoxCustom.items = new []
			{
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Days"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Weeks"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Thirds_of_Months"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Months"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Quarters"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_HalfYears"].ToString (),
				AppDelegate.lang.HPVDictionary ["kFRMZoom_Custom_Years"].ToString ()
			}.ToList();
			this.okButton.Title = AppDelegate.lang.HPVDictionary ["kOK"].ToString ();
			this.cancelButton.Title = AppDelegate.lang.HPVDictionary ["kCancel"].ToString ();
			// The help title comes from the document's ribbon texts, not from HPVDictionary.
			this.helpBtn.Title = MyDocument.GetRibbonText ("kHelp");
			this.ErrMsg = AppDelegate.lang.HPVDictionary ["kFRMZoom_ErrMsg"].ToString ();
            }
        }
		
		private void comboBoxCustom_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Picking a unit selects the custom choice and moves focus to the number box with its
			// whole text selected, so typing replaces the number.
			this.ChangeOnState(radioButtonCustom);
			this.textBoxCustom.BecomeFirstResponder();
			// CurrentEditor is null when the field is not being edited, so the selection is set
			// only when an editor exists.
			if (this.textBoxCustom.CurrentEditor != null)
				this.textBoxCustom.CurrentEditor.SelectedRange = new Foundation.NSRange(0, this.textBoxCustom.StringValue.Length);
		}

		private void textBoxCustom_TextChanged(object sender, EventArgs e)
		{
			// Any edit of the number selects the custom choice, even if the text is not a valid
			// number.
			ChangeOnState(radioButtonCustom);
		}

		internal void buttonOK_Click(object sender, EventArgs e)
		{
            // Zooming is the span to show, in days. Cells is the number of 40-point cells across
            // mTotalWidth. Stp is days per cell and picks the tiers.
            double Zooming = 1.0, Stp = 1.0;
            int Cells;
            int Number = 1;
            DateTime Smallest = DateTime.MaxValue;
            DateTime Biggest = DateTime.MinValue;
            // The document is marked changed before validation, so even a rejected custom number
            // leaves it marked.
            document.ChangesWereMade = true;
            // Only the custom choice parses the box. Convert.ToInt32 throws on text that is not a
            // whole number or is outside Int32 range. In that case a critical sheet shows ErrMsg
            // and the method returns without closing, so the user can correct the value. Zero and
            // negative numbers parse and go on.
            if (radioButtonCustom.State == NSCellStateValue.On)
            {
                try
                {
                    Number = Convert.ToInt32(textBoxCustom.StringValue);
                }
                catch
                {
                    InvokeOnMainThread(() => {
                        var alert = new NSAlert()
                        {
                            MessageText = ErrMsg,
                            AlertStyle = NSAlertStyle.Critical
                        };
                        alert.RunSheetModal(Window);
                    });
                    return;
                }
            }
            // Saves the choice to the active view's ZoomIndex so AwakeFromNib can restore it next
            // time; entire project and selected tasks both save -1. If more than one button were
            // on, the last matching check wins.
            if (radioButton1week.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = 0;
            }
            if (radioButton2weeks.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = 1;
            }
            if (radioButton1month.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = 2;
            }
            if (radioButton3months.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = 3;
            }
            if (radioButtonEntireProject.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = -1;
            }
            if (radioButtonSelectedTask.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = -1;
            }
            if (radioButtonCustom.State == NSCellStateValue.On)
            {
                Global.app.activeView.ZoomIndex = 6;
            }
            // Integer division: a 1000-point width gives 25 cells, and widths under 40 give 0
            // cells.
            Cells = mTotalWidth / 40;
            if (radioButton1week.State == NSCellStateValue.On)
                Zooming = 7;
            if (radioButton2weeks.State == NSCellStateValue.On)
                Zooming = 14;
            if (radioButton1month.State == NSCellStateValue.On)
                Zooming = 30;
            if (radioButton3months.State == NSCellStateValue.On)
                Zooming = 91;
            // Entire project: the span from mPStart to mPFinish in days, with the fractional part
            // kept.
            if (radioButtonEntireProject.State == NSCellStateValue.On)
                Zooming = mPFinish.Subtract(mPStart).TotalDays;
            // Selected tasks: from the earliest start date to the latest finish date, both
            // truncated to midnight. Example: day 3 at 14:00 to day 10, and day 5 to day 20 at
            // 09:00, give day 3 to day 20, which is 17 days.
            if (radioButtonSelectedTask.State == NSCellStateValue.On)
            {
                foreach (var obj in (mSelTasks))
                {
                    if (obj != null && obj is Task)
                    {
                        Task AT = (Task)obj;
                        if (!AT.IsNull)
                        {
                            if (AT.Start.Ticks < Smallest.Ticks)
                                Smallest = AT.Start.Date;
                            if (AT.Finish.Ticks > Biggest.Ticks)
                                Biggest = AT.Finish.Date;
                        }
                    }
                }
                Zooming = Biggest.Subtract(Smallest).TotalDays;
            }
            // Custom: the number times the days in one unit, which are 1, 7, 10, 30, 91, 182 or
            // 365 by list index. Example: 4 with Quarters gives 364 days.
            if (radioButtonCustom.State == NSCellStateValue.On)
            {
                if (comboBoxCustom.SelectedIndex == 0)
                    Zooming = Number;
                if (comboBoxCustom.SelectedIndex == 1)
                    Zooming = 7 * Number;
                if (comboBoxCustom.SelectedIndex == 2)
                    Zooming = 10 * Number;
                if (comboBoxCustom.SelectedIndex == 3)
                    Zooming = 30 * Number;
                if (comboBoxCustom.SelectedIndex == 4)
                    Zooming = 91 * Number;
                if (comboBoxCustom.SelectedIndex == 5)
                    Zooming = 182 * Number;
                if (comboBoxCustom.SelectedIndex == 6)
                    Zooming = 365 * Number;
            }
            // Days per cell. The first three ranges overlap, so the checks run in order and later
            // ones override. Below 0.25 gives Days/Weeks, 0.25 up to 1 gives Weeks/ThirdYears, 1
            // up to 8 gives ThirdYears/Months, and 8 or more is chosen by ratio. Example: 800
            // points (20 cells) at 3 months gives 91 / 20 = 4.55, so ThirdYears/Months.
            Stp = Zooming / Cells;
            if (Stp < 0.25)
            {
                mNTimescale.BottomTier.Units = UnitsTypes.Days;
                mNTimescale.MiddleTier.Units = UnitsTypes.Weeks;
                mNTimescale.BottomTier.Count = 1;
                mNTimescale.MiddleTier.Count = 1;
            }
            if (Stp >= 0.25 && Stp < 5)
            {
                mNTimescale.BottomTier.Units = UnitsTypes.Weeks;
                mNTimescale.MiddleTier.Units = UnitsTypes.ThirdYears;
                mNTimescale.BottomTier.Count = 1;
                mNTimescale.MiddleTier.Count = 1;
            }
            if (Stp >= 1 && Stp < 8)
            {
                mNTimescale.BottomTier.Units = UnitsTypes.ThirdYears;
                mNTimescale.MiddleTier.Units = UnitsTypes.Months;
                mNTimescale.BottomTier.Count = 1;
                mNTimescale.MiddleTier.Count = 1;
            }
            // For 8 or more days per cell, each Coef entry is Stp divided by 7, 10, 30, 90, 182 or
            // 365. The index whose ratio is closest to 1 picks the tiers, and ties keep the lower
            // index. Example: 1000 days over 20 cells gives Stp 50 and ratios 7.14, 5, 1.67, 0.56,
            // 0.27 and 0.14, so index 3 wins with HalfYears over Years.
            if (Stp >= 8)
            {
                double[,] Coef = new double[3, 6];
				double choice = 0;
                Coef[0, 0] = Stp / 7.0;
                Coef[0, 1] = Stp / 10.0;
                Coef[0, 2] = Stp / 30.0;
                Coef[0, 3] = Stp / 90.0;
                Coef[0, 4] = Stp / 182.0;
                Coef[0, 5] = Stp / 365.0;
                double Diff = double.MaxValue;
                for (int i = 0; i < 6; i++)
                {
                    if (Math.Abs(Coef[0, i] - 1.0) < Diff)
                    {
                        Diff = Math.Abs(Coef[0, i] - 1.0);
						choice = i;
                    }
                }
                if (choice == 0)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.ThirdYears;
                    mNTimescale.MiddleTier.Units = UnitsTypes.Months;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
                if (choice == 1)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.Months;
                    mNTimescale.MiddleTier.Units = UnitsTypes.QuarterYears;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
                if (choice == 2)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.QuarterYears;
                    mNTimescale.MiddleTier.Units = UnitsTypes.HalfYears;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
                if (choice == 3)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.HalfYears;
                    mNTimescale.MiddleTier.Units = UnitsTypes.Years;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
                if (choice == 4)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.Years;
                    mNTimescale.MiddleTier.Units = UnitsTypes.FiveYears;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
                if (choice == 5)
                {
                    mNTimescale.BottomTier.Units = UnitsTypes.FiveYears;
                    mNTimescale.MiddleTier.Units = UnitsTypes.FiveYears;
                    mNTimescale.BottomTier.Count = 1;
                    mNTimescale.MiddleTier.Count = 1;
                }
            }
            // TL is the project start snapped to the start of a bottom-tier unit using the
            // timescale's year start month and week start. It is the base for unitsOffset.
            DateTime TL = GanttUnit.SetStart(mPStart, mNTimescale.BottomTier.Units, mNTimescale.BottomYearStartMonth,mNTimescale.WeekStart);
            // TB is true when both tiers have the same units and count, as with the FiveYears
            // choice.
            bool TB = mNTimescale.BottomTier.Units == mNTimescale.MiddleTier.Units && mNTimescale.BottomTier.Count == mNTimescale.MiddleTier.Count;
            // Step comes from GanttUnit.GetStep for the new bottom units, passing 50 in usage
            // views and -1 otherwise. It is then scaled by Zooming.
            double Step = GanttUnit.GetStep(mNTimescale, DatePattern, mNTimescale.BottomTier.Units, 100, 1, TB, 100, mUsageView ? 50 : -1);
            Step = Step * Zooming;
            // The new Size is the width divided by the scaled step, times the current Size,
            // clamped to the range 25 to 1000.
            int NSf = (int)(mTotalWidth / Step * mNTimescale.Size);
            if (NSf < 25)
                NSf = 25;
            if (NSf > 1000)
                NSf = 1000;
            mNTimescale.Size = NSf;
            // Only the selected-tasks choice sets unitsOffset. The earliest task date is snapped
            // the same way as TL, and GanttUnit.UnitsDif counts the bottom-tier units between the
            // two.
            if (radioButtonSelectedTask.State == NSCellStateValue.On)
            {
                Smallest = GanttUnit.SetStart(Smallest, mNTimescale.BottomTier.Units, mNTimescale.BottomYearStartMonth, mNTimescale.WeekStart);
				unitsOffset = GanttUnit.UnitsDif(TL, Smallest, mNTimescale.BottomTier.Units);
            }
            // Tier labels are reset to the date pattern's default for the new units, passing tier
            // number 1 for the bottom tier and 2 for the middle tier.
            mNTimescale.BottomTier.Label = DatePattern.GetTimescaleDefaultID(1, mNTimescale.BottomTier.Units);
            mNTimescale.MiddleTier.Label = DatePattern.GetTimescaleDefaultID(2, mNTimescale.MiddleTier.Units);
            // Closing ends the modal loop through WindowWillClose.
            this.Close();
        }
        #region Outlets
        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        StrictComboBox comboBoxCustom { get; set; }

        [Outlet]
        AppKit.NSButton helpBtn { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSButton radioButton1month { get; set; }

        [Outlet]
        AppKit.NSButton radioButton1week { get; set; }

        [Outlet]
        AppKit.NSButton radioButton2weeks { get; set; }

        [Outlet]
        AppKit.NSButton radioButton3months { get; set; }

        [Outlet]
        AppKit.NSButton radioButtonCustom { get; set; }

        [Outlet]
        AppKit.NSButton radioButtonEntireProject { get; set; }

        [Outlet]
        AppKit.NSButton radioButtonSelectedTask { get; set; }

        [Outlet]
        AppKit.NSTextField textBoxCustom { get; set; }

        [Outlet]
        AppKit.NSTextField zoomToLabel { get; set; }
        #endregion

        /// <summary>
        /// Receives the radio buttons' action from the nib. It has no body, because OK reads the
        /// choice from the button states.
        /// </summary>
        [Action("RadioButtonChanged:")]
        void RadioButtonChanged(Foundation.NSObject sender)
        {
        }
        #region Designer generated code

        /// <summary>
        /// Disposes each connected outlet and sets it to null; outlets that are already null are
        /// skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null) {
                cancelButton.Dispose ();
                cancelButton = null;
            }
            if (comboBoxCustom != null) {
                comboBoxCustom.Dispose ();
                comboBoxCustom = null;
            }
            if (okButton != null) {
                okButton.Dispose ();
                okButton = null;
            }
            if (radioButton1month != null) {
                radioButton1month.Dispose ();
                radioButton1month = null;
            }
            if (radioButton1week != null) {
                radioButton1week.Dispose ();
                radioButton1week = null;
            }
            if (radioButton2weeks != null) {
                radioButton2weeks.Dispose ();
                radioButton2weeks = null;
            }
            if (radioButton3months != null) {
                radioButton3months.Dispose ();
                radioButton3months = null;
            }
            if (radioButtonCustom != null) {
                radioButtonCustom.Dispose ();
                radioButtonCustom = null;
            }
            if (radioButtonEntireProject != null) {
                radioButtonEntireProject.Dispose ();
                radioButtonEntireProject = null;
            }
            if (radioButtonSelectedTask != null) {
                radioButtonSelectedTask.Dispose ();
                radioButtonSelectedTask = null;
            }
            if (textBoxCustom != null) {
                textBoxCustom.Dispose ();
                textBoxCustom = null;
            }
            if (zoomToLabel != null) {
                zoomToLabel.Dispose ();
                zoomToLabel = null;
            }
            if (helpBtn != null) {
                helpBtn.Dispose ();
                helpBtn = null;
            }
        }
        #endregion
    }
}
