// WARNING
//
// This file has been generated automatically by Xamarin Studio to
// store outlets, and actions made in the UI designer. If it is
// removed, they will be lost. Manual changes to this file may not be
// handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	[Register ("ChangeWorkingTime")]
	partial class ChangeWorkingTime
	{
		[Outlet]
		StrictComboBox baseCalendarComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField baseCalendarLabel { get; set; }

		[Outlet]
		StrictComboBox calendarComboBox { get; set; }

		[Outlet]
		CalendarHeader calendarHeader { get; set; }

		[Outlet]
		CustomCalendarView calendarView { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField clickOnADateLabel { get; set; }

		[Outlet]
		AppKit.NSScrollView contentScrollView { get; set; }

		[Outlet]
		AppKit.NSDatePicker datePicker { get; set; }

		[Outlet]
		AppKit.NSButton deleteButton { get; set; }

		[Outlet]
		AppKit.NSButton detailsButton { get; set; }

		[Outlet]
		AppKit.NSImageView editedWorkingHoursImageView { get; set; }

		[Outlet]
		AppKit.NSTextField editedWorkingHoursLabel { get; set; }

		[Outlet]
		AppKit.NSImageView exceptionDayImageView { get; set; }

		[Outlet]
		AppKit.NSTextField exceptionDayLabel { get; set; }

		[Outlet]
		EditableGrid exceptionsGrid { get; set; }

		[Outlet]
		AppKit.NSTabViewItem exceptionsTabView { get; set; }

		[Outlet]
		AppKit.NSTextField forCalendarLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField isBaseCalendarLabel { get; set; }

		[Outlet]
		AppKit.NSTextField legendLabel { get; set; }

		[Outlet]
		AppKit.NSTextField monthHeader { get; set; }

		[Outlet]
		AppKit.NSButton newCalendarButton { get; set; }

		[Outlet]
		AppKit.NSButton nextMonth { get; set; }

		[Outlet]
		AppKit.NSImageView nonDefaultWorkWeekImage { get; set; }

		[Outlet]
		AppKit.NSTextField nonDefaultWorkWeekLabel { get; set; }

		[Outlet]
		AppKit.NSImageView nonworkingImageView { get; set; }

		[Outlet]
		AppKit.NSTextField nonworkingLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSTextField onThisCalendarLabel { get; set; }

		[Outlet]
		AppKit.NSButton optionsButton { get; set; }

		[Outlet]
		AppKit.NSButton previousMonth { get; set; }

		[Outlet]
		AppKit.NSButton setAsProjectCalendarButton { get; set; }

		[Outlet]
		AppKit.NSTabView tabView { get; set; }

		[Outlet]
		AppKit.NSImageView workingImageView { get; set; }

		[Outlet]
		AppKit.NSTextField workingLabel { get; set; }

		[Outlet]
		AppKit.NSTextField workingTimes { get; set; }

		[Outlet]
		EditableGrid workWeeksGrid { get; set; }

		[Outlet]
		AppKit.NSTabViewItem workWeeksTabView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (baseCalendarComboBox != null) {
				baseCalendarComboBox.Dispose ();
				baseCalendarComboBox = null;
			}

			if (baseCalendarLabel != null) {
				baseCalendarLabel.Dispose ();
				baseCalendarLabel = null;
			}

			if (calendarComboBox != null) {
				calendarComboBox.Dispose ();
				calendarComboBox = null;
			}

			if (calendarHeader != null) {
				calendarHeader.Dispose ();
				calendarHeader = null;
			}

			if (calendarView != null) {
				calendarView.Dispose ();
				calendarView = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (clickOnADateLabel != null) {
				clickOnADateLabel.Dispose ();
				clickOnADateLabel = null;
			}

			if (datePicker != null) {
				datePicker.Dispose ();
				datePicker = null;
			}

			if (deleteButton != null) {
				deleteButton.Dispose ();
				deleteButton = null;
			}

			if (detailsButton != null) {
				detailsButton.Dispose ();
				detailsButton = null;
			}

			if (editedWorkingHoursImageView != null) {
				editedWorkingHoursImageView.Dispose ();
				editedWorkingHoursImageView = null;
			}

			if (editedWorkingHoursLabel != null) {
				editedWorkingHoursLabel.Dispose ();
				editedWorkingHoursLabel = null;
			}

			if (exceptionDayImageView != null) {
				exceptionDayImageView.Dispose ();
				exceptionDayImageView = null;
			}

			if (exceptionDayLabel != null) {
				exceptionDayLabel.Dispose ();
				exceptionDayLabel = null;
			}

			if (exceptionsGrid != null) {
				exceptionsGrid.Dispose ();
				exceptionsGrid = null;
			}

			if (exceptionsTabView != null) {
				exceptionsTabView.Dispose ();
				exceptionsTabView = null;
			}

			if (forCalendarLabel != null) {
				forCalendarLabel.Dispose ();
				forCalendarLabel = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}

			if (isBaseCalendarLabel != null) {
				isBaseCalendarLabel.Dispose ();
				isBaseCalendarLabel = null;
			}

			if (legendLabel != null) {
				legendLabel.Dispose ();
				legendLabel = null;
			}

			if (monthHeader != null) {
				monthHeader.Dispose ();
				monthHeader = null;
			}

			if (newCalendarButton != null) {
				newCalendarButton.Dispose ();
				newCalendarButton = null;
			}

			if (nextMonth != null) {
				nextMonth.Dispose ();
				nextMonth = null;
			}

			if (nonDefaultWorkWeekImage != null) {
				nonDefaultWorkWeekImage.Dispose ();
				nonDefaultWorkWeekImage = null;
			}

			if (nonDefaultWorkWeekLabel != null) {
				nonDefaultWorkWeekLabel.Dispose ();
				nonDefaultWorkWeekLabel = null;
			}

			if (nonworkingImageView != null) {
				nonworkingImageView.Dispose ();
				nonworkingImageView = null;
			}

			if (nonworkingLabel != null) {
				nonworkingLabel.Dispose ();
				nonworkingLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (onThisCalendarLabel != null) {
				onThisCalendarLabel.Dispose ();
				onThisCalendarLabel = null;
			}

			if (optionsButton != null) {
				optionsButton.Dispose ();
				optionsButton = null;
			}

			if (previousMonth != null) {
				previousMonth.Dispose ();
				previousMonth = null;
			}

			if (setAsProjectCalendarButton != null) {
				setAsProjectCalendarButton.Dispose ();
				setAsProjectCalendarButton = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (workingImageView != null) {
				workingImageView.Dispose ();
				workingImageView = null;
			}

			if (workingLabel != null) {
				workingLabel.Dispose ();
				workingLabel = null;
			}

			if (workingTimes != null) {
				workingTimes.Dispose ();
				workingTimes = null;
			}

			if (workWeeksGrid != null) {
				workWeeksGrid.Dispose ();
				workWeeksGrid = null;
			}

			if (workWeeksTabView != null) {
				workWeeksTabView.Dispose ();
				workWeeksTabView = null;
			}

			if (contentScrollView != null) {
				contentScrollView.Dispose ();
				contentScrollView = null;
			}
		}
	}
}
