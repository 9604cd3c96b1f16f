/*
 * A text field with a dropdown whose popup view holds a calendar date picker and, when showsClock
 * is on, a clock-face picker and a stepper time picker beside it. The DateValue setter pushes one
 * value into all three pickers while the suppress flag is raised, so their validation handlers
 * ignore the resulting echoes. A calendar pick keeps the stored time of day and reports true
 * through changedValueInPicker, while a time pick replaces the whole value and reports false. init
 * creates the pickers, so showsClock, DateValue and FocusRingType can be used only after it has
 * run, which the NativeHandle constructor leaves to AwakeFromNib.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using ObjCRuntime;
using Velvario.ProjectSummaries;

namespace Velvario.ProjectMac
{
	[Register("DatePickerDropDown")]
	public class DatePickerDropDown : TextFieldWithDropdown
	{
		public bool CanEnterText = true;

		/// <summary>
		/// When CanEnterText is false, the text cannot be edited, and values can only come through
		/// the popup pickers.
		/// </summary>
		public override bool ShouldBeginEditing(NSText textObject)
		{
			if (!CanEnterText)
			{
                return false;
            }
            return base.ShouldBeginEditing(textObject);
        }

		private bool _showClock;
		public bool showsClock
		{
			get => _showClock;
			// Turning the clock on widens the popup to the clock picker's right edge. Turning it
			// off shrinks the popup back to the calendar's frame.
			set
			{
				_showClock = value;
				if (showsClock)
				{
					popupView.AddSubview(timePicker);
					popupView.AddSubview(clockPicker);
					popupView.Frame = new CGRect(0, 0, clockPicker.Frame.Right, popupView.Frame.Height);
					popupView = popupView;
				}
				else
				{
					clockPicker.RemoveFromSuperview();
					timePicker.RemoveFromSuperview();
					popupView.Frame = datePicker.Frame;
					popupView = popupView;
				}

			}
		}

		public Action<DateTime, bool> changedValueInPicker;

		private NSDate date;
		/// <summary>
		/// Raised only for the duration of the DateValue setter, so the handlers skip changes the
		/// setter itself causes.
		/// </summary>
		bool suppress;

		public NSDate DateValue
		{
			get => date;
			set
			{
				date = value;
				suppress = true;
				if (datePicker.DateValue != date)
				{
					datePicker.DateValue = date;
				}
				if (timePicker.DateValue != date)
				{
					timePicker.DateValue = date;
				}
				if (clockPicker.DateValue != date)
				{
					clockPicker.DateValue = date;
				}
				suppress = false;
			}
		}

		public DateTime DateTime
		{
			get => MacUtils.NSDateToDateTime(date);
			set => DateValue = MacUtils.DateTimeToNSDate(value);
		}

		NSDatePicker datePicker;
		NSDatePicker clockPicker;
		NSDatePicker timePicker;

		public DatePickerDropDown(NativeHandle handle) : base(handle)
		{
		}

		/// <summary>
		/// ParentGrid is set before init runs.
		/// </summary>
		public DatePickerDropDown(CGRect frame, EditableGrid editableGrid = null)
			: base(frame)
		{
			ParentGrid = editableGrid;
			init();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			init();
		}

		public override NSFocusRingType FocusRingType
        {
			get => base.FocusRingType;
			// Forwards the focus ring setting to every picker as well as to the field itself.
			set
			{
				datePicker.FocusRingType = value;
				clockPicker.FocusRingType = value;
				timePicker.FocusRingType = value;
				base.FocusRingType = value;
			}
		}

        void init()
		{

			datePicker = new NSDatePicker()
			{
				DatePickerStyle = NSDatePickerStyle.ClockAndCalendar,
				DatePickerMode = NSDatePickerMode.Single,
				DatePickerElements = NSDatePickerElementFlags.YearMonthDateDay,
				BackgroundColor = NSColor.White,
				Bordered = true,
				DrawsBackground = true,
				RefusesFirstResponder = true
			};

			if (AppDelegate.IsVenturaOrHigher)
			{
				datePicker.FocusRingType = NSFocusRingType.None;
			}

			((NSControl)datePicker).SizeToFit();
			// The popup starts exactly the size of the calendar, and the clock and time pickers
			// are placed to its right, outside these bounds, until showsClock widens it.
			popupView = new NSView(datePicker.Frame);
			popupView.AddSubview(datePicker);

			datePicker.ValidateProposedDateValue += OnDatePicked;

			clockPicker = new NSDatePicker()
			{
				DatePickerStyle = NSDatePickerStyle.ClockAndCalendar,
				DatePickerMode = NSDatePickerMode.Single,
				DatePickerElements = NSDatePickerElementFlags.HourMinute,
				BackgroundColor = NSColor.White,
				Bordered = true,
				DrawsBackground = true,
				RefusesFirstResponder = true
			};

			if (AppDelegate.IsVenturaOrHigher)
			{
				clockPicker.FocusRingType = NSFocusRingType.None;
			}

			((NSControl)clockPicker).SizeToFit();
			// In the popup's bottom-left coordinates, this y aligns the clock's top edge with the
			// calendar's top, while the time picker sits at y = 0 at the bottom.
			clockPicker.Frame = new CGRect(
				new CGPoint(datePicker.Frame.Width, popupView.Frame.Height - clockPicker.Frame.Height), clockPicker.Frame.Size);
			clockPicker.ValidateProposedDateValue += (object sender, NSDatePickerValidatorEventArgs e) =>
			{
				if (suppress)
				{
					return;
				}
				DateValue = e.ProposedDateValue;
				changedValueInPicker?.Invoke(DateTime, false);
            };

			// Uses the nested subclass so that the stepper field also refuses focus.
			timePicker = new MyDatePicker()
            {
				DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper,
				DatePickerMode = NSDatePickerMode.Single,
				DatePickerElements = NSDatePickerElementFlags.HourMinute,
                BackgroundColor = NSColor.White,
				Bordered = true,
				DrawsBackground = true,
				RefusesFirstResponder = true
			};

			((NSControl)timePicker).SizeToFit();
			timePicker.Frame = new CGRect(
				new CGPoint(datePicker.Frame.Width, 0), timePicker.Frame.Size);

			
			timePicker.ValidateProposedDateValue += (object sender, NSDatePickerValidatorEventArgs e) =>
			{
                if (suppress)
                {
                    return;
                }

                DateValue = e.ProposedDateValue;
                changedValueInPicker?.Invoke(DateTime, false);
			};
		}

		/// <summary>
		/// Only the year, month and day are taken from the calendar. For example, with a stored
		/// time of 14:30:00, picking another day gives that day at 14:30:00, reported with true.
		/// </summary>
		void OnDatePicked(object sender, NSDatePickerValidatorEventArgs e)
		{
			if (suppress)
			{
				return;
			}
			var datePart = MacUtils.NSDateToDateTime(e.ProposedDateValue);
			DateTime = new DateTime(datePart.Year, datePart.Month, datePart.Day,
				DateTime.Hour, DateTime.Minute, DateTime.Second);
			changedValueInPicker?.Invoke(DateTime, true);
		}

		private class MyDatePicker : NSDatePicker
		{
			/// <summary>
			/// Returns false here, since every instance in this class is created with
			/// RefusesFirstResponder set to true.
			/// </summary>
			public override bool AcceptsFirstResponder()
			{
				return !RefusesFirstResponder;
			}
		}

	}
}
