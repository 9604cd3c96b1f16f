/*
 * Asks the user, in a modal window, for the values a filter needs, one filter row at a time.
 * ShowDialog titles and centres the window and calls ShowForm. ShowForm skips rows with nothing to
 * ask, builds a label and an input control for each interactive value of the current row, lays
 * them out and runs the modal loop. OK copies each control's contents into its FilterValue by the
 * row's field type, then moves to the next row and calls ShowForm again inside the same loop.
 * Cancel, or running out of rows, closes the window, and ShowDialog returns whether the flow ended
 * through OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
	[Register ("FilterValues")]
	public class FilterValues : NSWindowController
    {
        /// <summary>
        /// Labels and input controls of the row on screen; mControls holds one control per
        /// interactive value of that row, in the same order, which the OK handler relies on.
        /// </summary>
        List<NSControl> mLabels = new List<NSControl>();
        List<NSControl> mControls = new List<NSControl>();

        private Filter mFilter;
        public MPPFile mFile;
        /// <summary>
        /// What ShowDialog returns: true only when the rows ran out after OK, or no row needed
        /// input; false while a row is shown or after Cancel.
        /// </summary>
        private bool dialogResult;
        /// <summary>
        /// Index into mFilter.Rows of the row being asked for; it starts at 0 and only increases.
        /// </summary>
        private int currentRow;
        /// <summary>
        /// Localized label texts that mark a value as today's date; IsToday compares against them
        /// exactly.
        /// </summary>
        private List<string> todayIs;

        public FilterValues (NativeHandle handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public FilterValues (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        void Initialize ()
        {
  
        }

        /// <summary>
        /// Only this constructor sets the filter, file and today texts that ShowDialog and ShowForm
        /// read; it loads the window from the FilterValues nib.
        /// </summary>
        public FilterValues(MPPFile file, Filter filter)
            : base("FilterValues")
        {
            mFilter = filter;
            mFile = file;
            todayIs = new List<string>();
            todayIs.Add("今天是:");
            todayIs.Add("Dnes je:");
            todayIs.Add("Vandaag is:");
            todayIs.Add("Today is:");
            todayIs.Add("Nous sommes le :");
            todayIs.Add("Heute ist:");
            todayIs.Add("Oggi è:");
            todayIs.Add("今日:");
            todayIs.Add("Astăzi este:");
            todayIs.Add("Сегодня:");
            todayIs.Add("Hoy es:");
            todayIs.Add("I dag är:");
			Initialize();
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			// Records the opening of this dialog under the class name.
			Tracking.Track_DialogOpened (this.GetType ().Name);
		}

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonOK { get; set; }

        void ReleaseDesignerOutlets ()
        {
            // Each outlet is disposed and set to null, so a repeat call skips outlets already
            // released.
            if (buttonOK != null)
            {
                buttonOK.Dispose ();
                buttonOK = null;
            }

            if (buttonCancel != null)
            {
                buttonCancel.Dispose ();
                buttonCancel = null;
            }
        }

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Button titles come from the document's localized ribbon texts.
			buttonOK.Title = MyDocument.GetRibbonItemText("kOK", 15);
			buttonCancel.Title = MyDocument.GetRibbonItemText("kCancel", 15);


			buttonOK.Activated += delegate
            {
                int index = 0;
                // mControls was filled from the User-type values of this row only, in the same
                // order, so the other values are skipped to keep this index in line with the
                // controls.
                foreach (FilterValue value in ((Filter.Row)mFilter.Rows[currentRow]).Values)
                {
                    if (!value.IsInteractive)
                        continue;
                    NSControl textBox = mControls[index];
                    index++;
                    // The field type depends only on the row's field, so it is the same for every
                    // value of the row.
                    Type fieldType = MPPFields.GetType(((Filter.Row)mFilter.Rows[currentRow]).FieldID, mFilter.Type);
                    // Any exception while casting or converting leaves this value unchanged and
                    // moves on to the next one.
                    try
                    {
                        switch (fieldType.Name)
                        {
                            case "Sprint":
                            case "MPPTextList":
                                value.Value = textBox.StringValue;
                                break;
                            case "MPPBool":
                                NSComboBox boolBox = (NSComboBox)textBox;
                                // The selected index maps inversely: index 0 stores 1 and index 1
                                // stores 0.
                                value.Value = (1 - boolBox.SelectedIndex);
                                break;
                            case "MPPCost":
                                // Costs are stored in hundredths, so "12.34" becomes 1234; text
                                // that does not parse stores 0 rather than keeping the old value.
                                double dVal = 0;
                                try
                                {
                                    dVal = Convert.ToDouble(textBox.StringValue);
                                }
                                catch { }
                                value.Value = Math.Round(dVal * 100);
                                break;
                            case "MPPDuration":
                                // Durations, percentages and the default case parse whole numbers
                                // the same way, storing 0 when the text does not parse.
                                int durVal = 0;
                                try
                                {
                                    durVal = Convert.ToInt32(textBox.StringValue);
                                }
                                catch { }
                                value.Value = durVal;
                                break;
                            case "MPPPercent":
                                int intVal = 0;
                                try
                                {
                                    intVal = Convert.ToInt32(textBox.StringValue);
                                }
                                catch { }
                                value.Value = intVal;
                                break;
                            case "MPPDate":
                                NSDatePicker dateBox = (NSDatePicker)textBox;
                                value.Value = MacUtils.NSDateToDateTime(dateBox.DateValue);
                                break;
                            case "String":
                                value.Value = textBox.StringValue;
                                break;
                            default:
                                int number = 0;
                                try
                                {
                                    number = Convert.ToInt32(textBox.StringValue);
                                }
                                catch { }
                                value.Value = number;
                                break;
                        }
                    }
                    catch
                    {}
                }
                // The next ShowForm call keeps this true only if no rows are left, and sets it
                // back to false when it shows another row.
                dialogResult = true;
                currentRow++;

                ShowForm();
			};

			buttonCancel.Activated += delegate
            {
				// Values already written for earlier rows stay in their FilterValue objects; only
				// the result becomes false.
				dialogResult = false;
                Close ();

			};
		}


        public bool ShowDialog()
        {
            // A filter that asks for nothing succeeds at once without showing the window.
            if (!mFilter.RequestValues)
                return true;

            string name = mFilter.Name;
            // A trailing "..." is cut from the title, so "Late tasks..." becomes "Late tasks"; a
            // name that is just "..." is kept, since its length is not above 3.
            if (name.Length > 3 && name.Substring(name.Length - 3) == "...")
            {
                name = name.Substring(0, name.Length - 3);
            }
            Window.Title = name;
            Window.Center();
            // Returns only after the window closes, because the first showDialog call runs the
            // modal loop.
            ShowForm();
            return dialogResult; //changes to true if we clicked on OK button

        }

        /// <summary>
        /// Blocks until StopModal is called from WindowWillClose, then hides the window. A row after
        /// the first is shown in the modal loop the first one runs, which its StopModal ends.
        /// </summary>
        private void showDialog()
        {
            if (NSApplication.SharedApplication.ModalWindow == this.Window)
                return;
            NSApplication.SharedApplication.RunModalForWindow(this.Window);
            // After the loop ends the window is ended as a sheet and taken off screen.
            NSApplication.SharedApplication.EndSheet(this.Window);
            this.Window.OrderOut (this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification){
            // Ends the running modal loop, which hands control back to showDialog and from there
            // to ShowDialog.
            NSApplication.SharedApplication.StopModal();    
               
        }

        private bool IsToday(string text)
        {
            bool found = false;
            foreach (string todayString in todayIs)
            {
                // Ordinal, case-sensitive comparison, so "today is:" in lower case does not match.
                if (text.Equals(todayString))
                {
                    return true;
                }
            }
            return found;
        }

        /// <summary>
        /// Called again for each row, so every further row adds one level of call depth.
        /// </summary>
        private void ShowForm()
        {
            // All rows are done: the result is true and closing the window ends the modal loop.
            if (currentRow >= mFilter.Rows.Count)
            {
                dialogResult = true;
                Close();
                return;
            }
            Filter.Row row = mFilter.Rows[currentRow] as Filter.Row;
            List<FilterValue> values = new List<FilterValue>();

            foreach (FilterValue val in row.Values)
            {
                if (val.IsInteractive)
                    values.Add(val);
            }
            // A row with no interactive values is skipped by recursing to the next row.
            if (values.Count == 0)
            {
                currentRow++;
                ShowForm();
                return;
            }

            // Reset for each shown row, so closing the window before pressing OK returns false.
            dialogResult = false;
            // The previous row's views are removed and both lists cleared before the new row's
            // controls are added, which keeps mControls aligned with this row's values.
            foreach (NSControl label in mLabels)
            {
                label.RemoveFromSuperview();
            }
            foreach (NSControl control in mControls)
            {
                control.RemoveFromSuperview();
            }
            mLabels.Clear();
            mControls.Clear();

            int MaxWidth = 0;
            int MaxY = 0;
            int y = 0;
            NSView TopControl = null;
            bool showSomething = false;

            foreach (FilterValue val in values)
            {
                // A value labelled with one of the today texts is filled with the project's
                // current date and needs no input. It still gets a control below, which starts
                // from that date when the field is a date.
                if (!string.IsNullOrEmpty(val.Text) && IsToday(val.Text))
                {
                    val.Value = mFile.ProjectHeader.CurrentDate;
                }
                else
                {
                    showSomething = true;
                }
            }
            // When every interactive value of the row is a today value, the row needs nothing from
            // the user and is skipped.
            if (currentRow < mFilter.Rows.Count && showSomething == false)
            {
                currentRow++;
                ShowForm();
                return;
            }
            if (showSomething == false)
            {
                dialogResult = true;
                Close();
                return;
            }

            foreach (FilterValue val in values)
            {
                NSTextField label = new NSTextField();
                label.Editable = false;
                label.Bordered = false;
                label.DrawsBackground = false;
                label.StringValue = val.Text;
                label.SizeToFit();

                MaxWidth = Math.Max((int)MaxWidth, (int)label.Frame.Width);

                // Layout is worked out top-down first: the label for value number y sits at 10 + y
                // * 40, and its control 5 points below it. The frames are flipped to AppKit's
                // bottom-up coordinates once the height is known.
                label.Frame = new CGRect(10, 10 + y * 40, label.Frame.Width + 10, label.Frame.Height);
                mLabels.Add(label);
                Window.ContentView.AddSubview(label);


                // The row's field type picks the control: text lists and sprints get an
                // autocomplete combo, booleans a strict combo, dates a calendar picker, and any
                // other type a plain text field.
                Type fieldInfo = MPPFields.GetType(row.FieldID, mFilter.Type);

                switch (fieldInfo.Name)
                {
                    case "Sprint":
                    case "MPPTextList":
                        ComboBoxWithAutoComplete auto = new ComboBoxWithAutoComplete();
                        auto.SizeToFit();
                        auto.Frame = new CGRect(10, label.Frame.Bottom + 5, 200, (int)auto.Frame.Height);
                        mControls.Add(auto);
                        ArrayList list = GetList(fieldInfo, row.FieldID, mFilter.Type);

                        // The combo takes its entries from items, a string copy of the list
                        // GetList returns.
                        auto.UsesDataSource = true;
                        List<string> mylist = new List<string>();
                        foreach (string r in list)
                        {
                            mylist.Add(r);
                        }

                        auto.items = mylist;

                        Window.ContentView.AddSubview(auto);
                        if (TopControl == null)
                            TopControl = auto;
                        break;
                    case "MPPBool":
                        StrictComboBox boolCombo = new StrictComboBox();
                        boolCombo.SizeToFit();
                        boolCombo.Frame = new CGRect(10, label.Frame.Bottom + 5, 200, (int)boolCombo.Frame.Height);
                        mControls.Add(boolCombo);
                        ArrayList list1 = GetList(fieldInfo, row.FieldID, mFilter.Type);

                        boolCombo.UsesDataSource = true;
                        List<string> mylist1 = new List<string>();
                        foreach (string r in list1)
                        {
                            mylist1.Add(r);
                        }

                        boolCombo.items = mylist1;

                        Window.ContentView.AddSubview(boolCombo);
                        if (TopControl == null)
                            TopControl = boolCombo;
                        break;
                    case "MPPDate":
                        NSDatePicker dateBox = new NSDatePicker();
                        dateBox.DatePickerStyle = NSDatePickerStyle.ClockAndCalendar;
                        // The picker starts at the value already set, such as a today date, or
                        // else at the project's start date.
                        if (val.Value != null)
                            dateBox.DateValue = MacUtils.DateTimeToNSDate((DateTime)val.Value);
                        else
                            dateBox.DateValue = MacUtils.DateTimeToNSDate(mFile.ProjectHeader.StartDate);
                        dateBox.DatePickerElements = NSDatePickerElementFlags.YearMonthDateDay;
                        dateBox.SizeToFit();
                        dateBox.Frame = new CGRect(10, label.Frame.Bottom + 5, 200, (int)dateBox.Frame.Height);
                        mControls.Add(dateBox);
                        Window.ContentView.AddSubview(dateBox);
                        if (TopControl == null)
                            TopControl = dateBox;
                        break;
                    default:
                        NSTextField numControl = new NSTextField();
                        numControl.SizeToFit();
                        numControl.Frame = new CGRect(10, label.Frame.Bottom + 5, 200, (int)numControl.Frame.Height);
                        mControls.Add(numControl);
                        Window.ContentView.AddSubview(numControl);
                        if (TopControl == null)
                            TopControl = numControl;
                        break;
                }
                y++;
            }
            // The window is the widest label plus 100 points wide, but at least 300: a 150-point
            // label gives 300, a 250-point label gives 350.
            MaxWidth = Math.Max(MaxWidth + 100, 300);
            // The content height ends 10 points below the last control.
            MaxY = (int)(mControls[mControls.Count - 1].Frame.Bottom + 10);
            Window.SetContentSize(new CGSize(MaxWidth, MaxY));
            // Each frame is flipped from top-down to bottom-up. With one value, the label at 10
            // with height 17 ends at 27, and its control at 32 with height 22 ends at 54. MaxY is
            // then 64, so the control moves to 64 - 54 = 10 and the label to 64 - 27 = 37.
            // MinYMargin keeps both pinned to the top when the window grows.
            foreach (NSView control in mControls)
            {
                control.Frame = new CGRect(control.Frame.Left, MaxY - control.Frame.Bottom, control.Frame.Size.Width, control.Frame.Height);
                control.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
            }
            foreach (NSView label in mLabels)
            {
                label.Frame = new CGRect(label.Frame.Left, MaxY - label.Frame.Bottom, label.Frame.Size.Width, label.Frame.Height);
                label.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
            }

            // OK and Cancel keep their vertical positions and are right-aligned 10 points in from
            // the window's right edge.
            buttonOK.Frame = new CGRect(this.Window.Frame.Width - this.buttonOK.Frame.Width - 10, this.buttonOK.Frame.Top, this.buttonOK.Frame.Size.Width, this.buttonOK.Frame.Size.Height);
            buttonCancel.Frame = new CGRect(this.Window.Frame.Width - this.buttonCancel.Frame.Width - 10, this.buttonCancel.Frame.Top, this.buttonCancel.Frame.Size.Width, this.buttonCancel.Frame.Size.Height);

            // For the first row this call blocks in the modal loop until the window closes.
            showDialog();
        }
            /// <summary>
            /// returns the data values for a MPPTextList, MPPTaskType, MPPBool field
            /// </summary>
            private ArrayList GetList(Type mDataType, int mFieldID, ClassType mType)
        {
            // A field type other than these four gets an empty list, which leaves its combo with
            // no entries.
            ArrayList iList = new ArrayList();
            if (mDataType == typeof(MPPTextList))

                iList = MPPTextList.GetList(mFieldID, mType, mFile);
            else if (mDataType == typeof(MPPTaskType))
                iList = MPPTaskType.GetList(mFile);
            else if (mDataType == typeof(MPPBool))
                iList = MPPBool.GetList(mFile);
            else if (mDataType == typeof(ValdeTra.src.mpp.Agile.Sprint))
            {
                // Sprint fields offer the titles of the file's sprints.
                iList = new ArrayList(mFile.Sprints.GetList().Select(s => s.Title).ToList());
            }
            return iList;
        }
    }
}
