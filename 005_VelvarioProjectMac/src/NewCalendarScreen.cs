/*
 * Shows a project's calendar in a macOS screen by wiring one shared SCalendar to two designer
 * outlets and to a legacy NSScroller on the right edge. AwakeFromNib creates the scroller, and
 * Fill must come after it because Fill sets the scroller's knob and handlers. Scroll position
 * moves both ways: VScrollerActivated maps the scroller's 0..1 value onto SCalendar.vScrollBar,
 * and RefreshRealScroll and DeltaYChange map it back. Arrow keys move the selected day by a day or
 * a week. BeforePrint and AfterPrint save and restore the table geometry around printing, and
 * Print builds either an enlarged control for image export or a paper-sized print view.
 */
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;
using Velvario.HPV_Solo.Screens.Calendar;
using static MppPlusUtils;
using CoreGraphics;
using ObjCRuntime;
using AlveTra;
using AlveTra.Screens;
using AlveTra.GridControl;

namespace Velvario.ProjectMac
{
	[Register ("NewCalendarScreen")]
	public class NewCalendarScreen : AbstractPVScreen, INewScreen
	{
		public SCalendar SCalendar;
		/// <summary>
		/// Created in AwakeFromNib, so it is null until then.
		/// </summary>
		NSScroller _vScroller;

		/// <summary>
		/// Width of the scroller, used by both AwakeFromNib and Resize so it stays flush with the
		/// right edge.
		/// </summary>
		int _sliderWidth = 15;

		//Export to image
		int _lastVScrollBarValue;
		/// <summary>
		/// Set by BeforePrint and written back by AfterPrint, so the two must be called as a pair.
		/// </summary>
		int _lastNumberOfRowsPerPage;
		int _lastRowHeight;
		int _lastColumnWidth;

		int _rowHeightForExportToImage = 230; //230px row height resolves to 3.193 inches height of each row which what we need for calendar exporting the image
		int _columnWidthForExportToImage = 200; //200px is the default size

		/// <summary>
		/// Token returned by AddObserver and kept so WillBeHide can remove that same observer.
		/// </summary>
		NSObject NSWindowDidResizeNotificationObject;

        public NewCalendarScreen(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public NewCalendarScreen (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Called by both constructors, so the screen name, function and SCalendar exist whichever
		/// way the view is created.
		/// </summary>
		private void Initialize()
		{
			viewName = AppDelegate.lang.HPVDictionary["kView_Calendar"].ToString();
			screenFunc = ToggleableFunctionalities.calendarScreen;
			SCalendar = new SCalendar();
		}

		/// <summary>
		/// Gets the wheel delta from newCalendarControl, scrolls the table, then moves the knob.
		/// Before the first row the knob is pinned at 0 and past Maximum it is pinned at 1.
		/// Otherwise it moves by deltaY/(Maximum+1)/3; with Maximum 9 and deltaY 3 the value drops
		/// by 0.1.
		/// </summary>
		private void DeltaYChange(nfloat deltaY)
		{
			SCalendar.calendarTable.SetVScroll(((int)deltaY));

			SCalendar.SetVScroll();

			if (SCalendar.calendarTable.CurrentRow <= 0)
				_vScroller.FloatValue = 0;

			else if (SCalendar.calendarTable.CurrentRow >= SCalendar.vScrollBar.Maximum + 1)
				_vScroller.FloatValue = 1;
			else
				_vScroller.FloatValue = (float)((nfloat)_vScroller.FloatValue - (deltaY / (nfloat)(SCalendar.vScrollBar.Maximum + 1) / 3));
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			newCalendarControl.OnDeltaYChanged = DeltaYChange;

			// The scroller's height leaves out the height of newCalendarView.
			_vScroller = new NSScroller(new CGRect(this.Bounds.Width - _sliderWidth, 0, _sliderWidth, this.Bounds.Height - newCalendarView.Frame.Height));
			_vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			this.AddSubview(_vScroller);

			_vScroller.Enabled = true;
			_vScroller.Target = this;
			_vScroller.FloatValue = 0;
		}

		public void WillBeHide()
		{
			if (NSWindowDidResizeNotificationObject != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
			}
		}

		public void WillBeVisible()
		{
			
			// No sender object is given, so any window's resize calls Resize.
			NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"),  ResizeObserver);
		}

		public void ResizeObserver(NSNotification notify)
        {
			Resize();
        }

        public override List<RibbonButtonEnum> EnableButtons
		{
			get
			{
				return new List<RibbonButtonEnum> {RibbonButtonEnum.Sort, RibbonButtonEnum.Filter, RibbonButtonEnum.Zoom, RibbonButtonEnum.Timescale,
					RibbonButtonEnum.TaskInfo, RibbonButtonEnum.TaskNotes, RibbonButtonEnum.SendAsAttachment, RibbonButtonEnum.EmailLink, RibbonButtonEnum.ShareLink,
					RibbonButtonEnum.ImportResourcePool, RibbonButtonEnum.Agile, RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling };
			}
		}

		public override List<RibbonButtonEnum> DisableButtons
		{
			get
			{
				return new List<RibbonButtonEnum> {RibbonButtonEnum.ExportToExcel, RibbonButtonEnum.Subproject, RibbonButtonEnum.ExportToMyCalendar };
			}
		}

		public void DisableEvents()
		{
		}

		public void EnableEvents()
		{
		}

		public void Fill()
		{
			Global.app.mFile = Document.mppFile;
			Global.app.activeView = SCalendar;
			Global.app.upperView = SCalendar;

			SCalendar.View = Document.mppFile.ActiveViewData;
			SCalendar.View.MinRowHeight = 22;
			SCalendar.Fill(Document.mppFile, viewName);
			newCalendarView.Initialize(SCalendar, Document, false);
			newCalendarControl.Initialize(SCalendar, Document, false);

			// Same knob formula as RefreshRealScroll: the knob is one over Maximum, or the full
			// track when Maximum is zero.
			_vScroller.KnobProportion = (nfloat)(SCalendar.vScrollBar.Maximum > 0 ? 1f / (float)SCalendar.vScrollBar.Maximum : 1f);

			// Removing the handler before adding it keeps repeated Fill calls from attaching it
			// twice.
			_vScroller.Activated -= VScrollerActivated;
			_vScroller.Activated += VScrollerActivated;

			SCalendar.ActionsAfterActivated();

			// Replaced on every Fill, so only this screen's control is redrawn when SCalendar
			// invalidates.
			SCalendar.OnInvalidate = () =>
			{
				this.newCalendarControl.Invalidate();
			};

			SCalendar.vScrollBar.RefreshRealScroll -= RefreshRealScroll;
			SCalendar.vScrollBar.RefreshRealScroll += RefreshRealScroll;
			SCalendar.calendarTable.Focus();
			Resize();
		}

		/// <summary>
		/// The calendar has no grid control, so callers get null and must check for it.
		/// </summary>
		public GridControl GetGridControl()
		{
			return null;
		}

		public ScreenControl GetScreenControl()
		{
			return SCalendar;
		}

		public override void FillScreen()
		{
			Fill();
		}

		public override void Populate(bool newItems = true)
		{
			SCalendar.RefreshScreen(newItems, false);
		}

		/// <summary>
		/// Scrolls to the top, fits every row on one page and sets the fixed export row and column
		/// sizes, so that Print sees the whole calendar.
		/// </summary>
		public override void BeforePrint()
		{
			_lastVScrollBarValue = SCalendar.vScrollBar.Value;
			_lastRowHeight = SCalendar.calendarTable.RowHeight;
			_lastNumberOfRowsPerPage = SCalendar.calendarTable.RowsPerPage;
			_lastColumnWidth = SCalendar.calendarTable.ColumnWidth;

			SCalendar.vScrollBar.Value = 0;
			SCalendar.calendarTable.SetVBScroll(0);
			SCalendar.calendarTable.RowsPerPage = SCalendar.calendarTable.TotalRows;
			SCalendar.calendarTable.RowHeight = _rowHeightForExportToImage;

			SCalendar.calendarTable.ColumnWidth = _columnWidthForExportToImage;
		}

		public override void AfterPrint()
		{
			SCalendar.calendarTable.RowHeight = _lastRowHeight;

			SCalendar.calendarTable.RowsPerPage = _lastNumberOfRowsPerPage;

			SCalendar.calendarTable.ColumnWidth = _lastColumnWidth;
			SCalendar.vScrollBar.Value = _lastVScrollBarValue;
			SCalendar.calendarTable.SetVBScroll(_lastVScrollBarValue);
		}

		/// <summary>
		/// For image export the control is sized to hold every row. With 5 rows and 7 columns, the
		/// height is 230*5+20 = 1170 and the width is 200*7 = 1400. Otherwise the print view covers
		/// one sheet of the chosen paper.
		/// </summary>
		public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
		{
			if (forExportToImage)
			{
				
				var height = _rowHeightForExportToImage * SCalendar.calendarTable.TotalRows + 20;
				var width = _columnWidthForExportToImage * SCalendar.calendarTable.ColumnsPerPage;

				var customView = new NewCalendarControl(new CGRect(0f, 0f, (float)width, (float)height));

				customView.Initialize(SCalendar, myDocument, true);

				var largeView = new CustomPrintView(new CGRect(0, 0, width, customView.Frame.Height));
				largeView.AddSubview(customView);

				return largeView;
			}
			else
			{
				return new NSPrintView(SCalendar, SCalendar, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
			}
		}

		private void RefreshRealScroll(object sender, EventArgs e)
		{
			// Knob size is one over Maximum; a Maximum of 4 gives a knob a quarter of the track. A
			// Maximum of zero fills the track and keeps the value at the top.
			_vScroller.KnobProportion = (nfloat)(SCalendar.vScrollBar.Maximum > 0 ? 1f / (float)SCalendar.vScrollBar.Maximum : 1f);
			// With value 2 and Maximum 4, the knob sits at 0.5. With Maximum zero, it goes to the
			// top.
			_vScroller.FloatValue = SCalendar.vScrollBar.Maximum > 0 ? SCalendar.vScrollBar.Value / (float)SCalendar.vScrollBar.Maximum : 0f;
		}

		public void VScrollerActivated(object sender, EventArgs e)
		{
			// Scales by Maximum+1, so a value of 0.5 with Maximum 9 scrolls to row 5. The same row
			// goes to both the table and vScrollBar so they agree.
			var scrollVal = (int)(_vScroller.FloatValue * (SCalendar.vScrollBar.Maximum + 1));
			SCalendar.calendarTable.SetVBScroll(scrollVal);
			SCalendar.vScrollBar.Value = scrollVal;
		}

		[Outlet]
		NewCalendarControl newCalendarControl { get; set; }

		[Outlet]
		NewCalendarView newCalendarView { get; set; }

		/// <summary>
		/// Disposes each outlet once and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (newCalendarControl != null)
			{
				newCalendarControl.Dispose();
				newCalendarControl = null;
			}

			if (newCalendarView != null)
			{
				newCalendarView.Dispose();
				newCalendarView = null;
			}
		}

		/// <summary>
		/// Run at the end of Fill and on every window resize. It puts the scroller back at the
		/// right edge before the child views lay themselves out.
		/// </summary>
		public void Resize()
		{
			_vScroller.Frame = new CGRect(this.Bounds.Width - _sliderWidth, 0, _sliderWidth, this.Bounds.Height - newCalendarView.Frame.Height);
			newCalendarView.Resize();
			newCalendarControl.Resize();
		}

		public override void GoToID(object mObject, int mID)
		{
			SCalendar.GoToID(mObject, mID);
		}

		public override void GoToDate(DateTime date)
		{
		   SCalendar.GoToDate(date);
		}

		/// <summary>
		/// Only the four arrow key codes are handled here; any other key returns with no change.
		/// </summary>
		public override void KeyDown(NSEvent keyEvent)
		{
			DateTime date = DateTime.MinValue;
			switch(keyEvent.KeyCode)
			{
				case 125:
					//down
					SCalendar.calendarTable.SetNavigatedWithArrows(true);
					date = SCalendar.calendarTable.GetSelectedDay();
					date = date.AddDays(7);
					break;
				case 126:
					//up
					SCalendar.calendarTable.SetNavigatedWithArrows(true);
					date = SCalendar.calendarTable.GetSelectedDay();
					date = date.AddDays(-7);
					break;
				case 123:
					//left
					SCalendar.calendarTable.SetNavigatedWithArrows(true);
					date = SCalendar.calendarTable.GetSelectedDay();
					date = date.AddDays(-1);
					break;
				case 124:
					//right
					SCalendar.calendarTable.SetNavigatedWithArrows(true);
					date = SCalendar.calendarTable.GetSelectedDay();
					date = date.AddDays(1);
					break;
				default:
					return;
			}

			//Needed so that the keyboard works without the user having to click on the screen after selecting a new task
			SCalendar.calendarTable.Focus();
			SCalendar.calendarTable.SetSelectedDay(date);

			// Full month name and four-digit year in the current culture, shown in
			// newCalendarView.
			var monthText = date.ToString("MMMM yyyy");
			newCalendarView.ChangeMonthText(monthText);
			SCalendar.SetVScroll();
			SCalendar.Invalidate(true);

			// The arrow flag is on only while this key's selection change is handled.
			SCalendar.calendarTable.SetNavigatedWithArrows(false);
		}
	}
}
