/*
 * Shows a project's tasks as a month calendar of week rows, with scroll bars, month navigation,
 * zoom by weeks per page, and printing. Fill loads an MPP file into calendarTable and sets the
 * project's date range. Each navigation step moves the table to the start of a week, raises
 * OnMonthLabelChanged with a "MMMM yyyy" label, and brings vScrollBar back in line with the
 * table's row. Printing follows one of two paths. The PrintStart/Print event pair draws one or two
 * month grids per page, moving PrintDate forward a month per grid and listing overflow tasks on
 * extra pages. The IPrintable members instead hand off to a CalendarPrintComputations that is
 * built lazily.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


using ValdeTra.Mpp;
using Velvario.HPV_Solo.Screens;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

using StringFormat = AlveTra.PseudoDrawing.StringFormat;

namespace Velvario.HPV_Solo.Screens.Calendar
{
  public class SCalendar : AlveTra.Screens.ScreenControl, IPrintable
  {
    /// <summary>
    /// Set only by Fill, and read by the print and IPrintable members, so those need Fill to have
    /// run first.
    /// </summary>
    MPPFile mppFile = null;
    int Pattern;
    /// <summary>
    /// Shared by title, header and overflow drawing: centred by the constructor, switched to Near
    /// inside PrintAdditional and set back to Center before it returns.
    /// </summary>
    StringFormat format;
    /// <summary>
    /// fontH draws the printed month title and font draws the printed day-name headers.
    /// </summary>
    Font fontH = new Font("Arial", 22, FontStyle.Bold);
    Font font = new Font("Arial", 8);

    public SCalendar()
    {
      InitializeComponent();
      calendarTable.ScreenControlParent = this;
      // Passes the table's month label changes on to this control's own OnMonthLabelChanged
      // subscribers.
      calendarTable.OnMonthLabelChanged += (obj) => OnMonthLabelChanged?.Invoke(obj);
      format = new StringFormat();
      format.Alignment = StringAlignment.Center;
    }

    #region IPrintable

    /// <summary>
    /// Built on the first read of CalendarPrintComputations and dropped, after disposal, when null
    /// is assigned through the setter.
    /// </summary>
    Print.CalendarPrintComputations _CalendarPrintComputations = null;
    public Print.CalendarPrintComputations CalendarPrintComputations
    {
      get
      {
        if (_CalendarPrintComputations == null)
        {
          // For the whole project the range runs from EarliestStart to the header's FinishDate;
          // otherwise the page-setup date range is used.
          var first = mppFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? mppFile.EarliestStart : mppFile.PageSetupTimescaleDateRangeStart;
          var last = mppFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? mppFile.ProjectHeader.FinishDate : mppFile.PageSetupTimescaleDateRangeFinish;
          var psize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.PrinterSettings.DefaultPageSettings).Size;
          // psize is passed by ref, so the size PrintStart leaves in it is the one the
          // computations receive.
          PrintStart(this, ref psize);
          _CalendarPrintComputations = new Print.CalendarPrintComputations(this, psize, first, last);
          _CalendarPrintComputations.Compute();
        }
        return _CalendarPrintComputations;
      }

      set
      {
        // Disposes the old instance before replacing it, so assigning null both frees it and
        // forces a rebuild on the next read.
        if (_CalendarPrintComputations != null) _CalendarPrintComputations.Dispose();
        _CalendarPrintComputations = value;
      }
    }
    /// <summary>
    /// Resetting at both the start and the end makes each IPrintable run compute its pages again
    /// from the current settings.
    /// </summary>
    void IPrintable.PrintStart(RectangleF UsefullPageSize)
    {
      ResetPagesCounters();
    }
    void IPrintable.PrintEnd()
    {
      ResetPagesCounters();
    }

    #endregion

    /// <summary>
    /// The table is created at 1400 wide, wider than the 400-wide control; the resize handlers
    /// later shrink it to seven header columns.
    /// </summary>
    private void InitializeComponent()
    {
      panelMonth = new AlveTra.PseudoInteractions.Panel();
      panelScroll = new AlveTra.PseudoInteractions.Panel();
      vScrollBar = new AlveTra.PseudoInteractions.VScrollBarAdv();
      hScrollBar = new AlveTra.PseudoInteractions.HScrollBarAdv();
      calendarHeader = new CalendarHeader();
      calendarTable = new CalendarTable();
      // 
      // panelMonth
      // 
      panelMonth.Location = new Point(0, 0);
      panelMonth.Name = "panelMonth";
      panelMonth.Size = new Size(400, 34);
      // 
      // panelScroll
      // 
      panelScroll.Location = new Point(384, 284);
      panelScroll.Name = "panelScroll";
      panelScroll.Size = new Size(16, 16);
      // 
      // vScrollBar
      // 
      vScrollBar.Location = new Point(384, 34);
      vScrollBar.Name = "vScrollBar";
      vScrollBar.Size = new Size(16, 250);
      // 
      // hScrollBar
      // 
      hScrollBar.Location = new Point(0, 284);
      hScrollBar.Maximum = 15;
      hScrollBar.Name = "hScrollBar";
      hScrollBar.Size = new Size(384, 16);
      // 
      // calendarTable
      // 
      calendarTable.Parent = this;
      calendarTable.Location = new Point(0, 40);
      calendarTable.Name = "calendarTable";
      calendarTable.Size = new Size(1400, 244);
      // 
      // SCalendar
      // 
      Name = "SCalendar";
      Size = new Size(400, 300);
    }
    /// <summary>
    /// Splits the full width into seven columns with integer division, so a width of 400 gives
    /// columns of 57 and a grid 399 wide.
    /// </summary>
    private void CalendarView_Load(object sender, EventArgs e)
    {
      int aColumnWidth = Width / 7;
      calendarHeader.ColumnWidth = aColumnWidth;
      for (int i = 0; i < 7; i++) calendarHeader.Columns[i].Width = aColumnWidth;
      calendarTable.Width = aColumnWidth * 7;
      calendarHeader.Width = aColumnWidth * 7;
    }

    private void calendarHeader_Resize(object sender, EventArgs e)
    {
      // Scrolls by whole columns: a scroll value of 2 with 57-pixel columns moves the table to x =
      // -114.
      int mStart = hScrollBar.Value * calendarHeader.ColumnWidth;
      calendarTable.Location = new Point(-1 * mStart, calendarTable.Location.Y);
      calendarTable.Width = calendarHeader.ColumnWidth * 7;
      calendarHeader.Width = calendarHeader.ColumnWidth * calendarHeader.Columns.Count;
      calendarTable.Refresh();
    }

    /// <summary>
    /// The table's start date can fall in the previous month, so six days are added to land in the
    /// month being shown. From there it steps back one month, goes to that month's first day, then
    /// goes back to the start of that day's week.
    /// </summary>
    public void ButtonLeftClick()
    {
      Focus();
      string mMonth;
      DateTime mDate = calendarTable.GetDate().AddDays(6);
      mDate = mDate.AddMonths(-1);
      mDate = mDate.AddDays(-1 * mDate.Day + 1);
      // With an MPP calendar, ShiftedDayOfWeek gives the number of days to step back. Without one,
      // DayOfWeek is used with Sunday as 0: a first day on a Wednesday (3) moves back three days
      // to the Sunday.
      mDate = calendarTable != null && calendarTable.MPPCalendar != null ? mDate.AddDays(calendarTable.MPPCalendar.ShiftedDayOfWeek(mDate) * -1) : mDate.AddDays((int)mDate.DayOfWeek * -1);
      calendarTable.SetDate(mDate);
      mDate = mDate.AddDays(6);
      // The label comes from the week's start plus six days, which always lies in the new month
      // because the week contains its first day.
      mMonth = mDate.ToString("MMMM yyyy");
      OnMonthLabelChanged?.Invoke(mMonth);
      SetVScroll();
      Invalidate(true);
    }

    /// <summary>
    /// Same steps as ButtonLeftClick, but moving one month forward.
    /// </summary>
    public void ButtonRightClick()
    {
      Focus();
      string mMonth;
      DateTime mDate = calendarTable.GetDate().AddDays(6);
      mDate = mDate.AddMonths(1);
      mDate = mDate.AddDays(-1 * mDate.Day + 1);
      mDate = calendarTable != null && calendarTable.MPPCalendar != null ? mDate.AddDays(calendarTable.MPPCalendar.ShiftedDayOfWeek(mDate) * -1) : mDate.AddDays((int)mDate.DayOfWeek * -1);
      calendarTable.SetDate(mDate);
      mDate = mDate.AddDays(6);
      mMonth = mDate.ToString("MMMM yyyy");
      OnMonthLabelChanged?.Invoke(mMonth);
      SetVScroll();
      Invalidate(true);
    }

    private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
    {
      int mStart = hScrollBar.Value * calendarHeader.ColumnWidth;
      calendarTable.Location = new Point(-1 * mStart, calendarTable.Location.Y);
      calendarTable.Refresh();
      // The header gets the same column offset as the table, so day names stay above their
      // columns.
      calendarHeader.SetScroll(hScrollBar.Value);
    }

    private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
    {
      calendarTable.SetVBScroll(vScrollBar.Value);
    }

    private void ManipulationDelta()
    {
    }


    /// <summary>
    /// Reloads AllTasks from the view; Fill calls it after storing the file.
    /// </summary>
    public override void SetAllTasks()
    {
      AllTasks = View.GetAllTasks();
    }

    public override void Fill(MPPFile mFile, string ViewName)
    {
      base.Fill(mFile, ViewName);
      this.mppFile = mFile;
      Filled = true;
      SetAllTasks();
      // Any exception from reordering or scrolling the header is ignored, so the table is still
      // processed and dated.
      try
      {
        calendarHeader.ReorderColumns();
        calendarHeader.SetScroll(hScrollBar.Value);
      }
      catch { }
      calendarTable.Process(mFile);
      // Shows the whole project range; SetDates falls back to today when either date is unset.
      SetDates(mFile.EarliestStart, mFile.ProjectHeader.FinishDate);
      Refresh();
      SetOptions();
      Invalidate(true);
    }

    public override ArrayList GetSelectedItems()
    {
      // Callers get the table's own selection list.
      return calendarTable.selectedItems;
    }

    public void OnMouseWheel(int delta)
    {
      // The table moves by the wheel delta first, then the scroll bar is clamped to the table's
      // new row.
      calendarTable.SetVScroll(delta);
      SetVScroll();
    }

    public override void TaskInformation()
    {
      calendarTable.ShowTaskInfo();
    }

    public override void TaskNotes()
    {
      calendarTable.ShowNotes();
    }

    public bool HasInfo()
    {
      return calendarTable.HasInfo();
    }

    public bool HasNotes()
    {
      return calendarTable.HasNotes();
    }

    private void SetLabelMonth()
    {
      string mMonth;
      // Same plus-six-days rule as the navigation buttons, so the label names the month that owns
      // the first shown week.
      DateTime mDate = calendarTable.GetDate().AddDays(6);
      mMonth = mDate.ToString("MMMM yyyy");
      OnMonthLabelChanged?.Invoke(mMonth);
    }

    /// <summary>
    /// Clamps the scroll value to the range 0 to (rows − rows per page). With 10 rows and 4 per
    /// page, row 8 becomes 6 and row −1 becomes 0. With 3 rows and 4 per page the value is 0.
    /// </summary>
    public void SetVScroll()
    {
      int mCurrent = calendarTable.GetRow();
      int mRowsPerPage = calendarTable.GetRowsPerPage();
      if (mCurrent <= calendarTable.GetRowsCount() - mRowsPerPage && mCurrent >= 0)
        vScrollBar.Value = mCurrent;
      if (mCurrent > calendarTable.GetRowsCount() - mRowsPerPage)
        vScrollBar.Value = ((calendarTable.GetRowsCount() - mRowsPerPage) >= 0 ? calendarTable.GetRowsCount() - mRowsPerPage : 0);
      if (mCurrent < 0)
        vScrollBar.Value = 0;
    }
    public void SetDates(DateTime StartDate, DateTime FinishDate)
    {
      // A MinValue start or finish is taken as no range, and two months from today are shown
      // instead.
      if (StartDate == DateTime.MinValue || FinishDate == DateTime.MinValue)
      {
        StartDate = DateTime.Today;
        FinishDate = StartDate.AddMonths(2);
      }
      calendarTable.SetDates(StartDate, FinishDate);
      SetLabelMonth();
      int mRowsPerPage = calendarTable.GetRowsPerPage();
      int mRowsCount = calendarTable.GetRowsCount() - mRowsPerPage;
      if (mRowsCount < 0) mRowsCount = 0;
      // Maximum is LargeChange − 1 plus the last top row: with LargeChange 5, 10 rows and 4 per
      // page it is 5 − 1 + 6 = 10.
      vScrollBar.Maximum = vScrollBar.LargeChange - 1 + mRowsCount;
      calendarTable.Refresh();
    }

    public void SetDate(DateTime CurrentDate)
    {
      calendarTable.SetDate(CurrentDate);
      SetLabelMonth();
      int mRowsPerPage = calendarTable.GetRowsPerPage();
      int mRowsCount = calendarTable.GetRowsCount() - mRowsPerPage;
      if (mRowsCount < 0) mRowsCount = 0;
      // Value is zeroed before Maximum changes, so it is never above a smaller new maximum;
      // SetVScroll then sets it from the table's row.
      vScrollBar.Value = 0;
      vScrollBar.Maximum = vScrollBar.LargeChange - 1 + mRowsCount;
      SetVScroll();
      calendarTable.Refresh();
    }

    public override void ShowTimescale()
    {
      calendarTable.ShowOptions();
    }

    public override void ShowZoom()
    {
      var mStartDate = calendarTable.GetDate();
      var mRowsPerPage = calendarTable.GetRowsPerPage();
      // With no handler attached, or with a null result from the handler, the view is left as it
      // was.
      var mResult = ShowZoomCalendar?.Invoke(mStartDate, mRowsPerPage, mppFile);
      if (mResult != null)
      {
        var mNewStartDate = mResult.GetStartDate();
        var mWeeks = mResult.GetWeeks();
        if (mNewStartDate != mStartDate || mWeeks != mRowsPerPage)
        {
          // Rows per page are set before SetDate, so the scroll range is worked out with the new
          // week count.
          calendarTable.SetRowsPerPage(mWeeks);
          SetDate(mNewStartDate);
        }
      }
    }

    public void SetWidth()
    {
      // Unlike CalendarView_Load, this leaves room for the vertical scroll bar: (400 − 16) / 7 =
      // 54 per column.
      int aColumnWidth = (Width - vScrollBar.Width) / 7;
      calendarHeader.ColumnWidth = aColumnWidth;
      for (int i = 0; i < 7; i++) calendarHeader.Columns[i].Width = aColumnWidth;
      calendarTable.Width = aColumnWidth * 7;
      calendarHeader.Width = aColumnWidth * 7;
    }

    protected override bool ZoomOutState()
    {
      // Zoom keeps between 1 and 14 weeks per page: zooming out is offered under 14 and zooming in
      // above 1.
      return calendarTable.GetRowsPerPage() < 14;
    }

    protected override bool ZoomInState()
    {
      return calendarTable.GetRowsPerPage() > 1;
    }

    public override void ZoomOut()
    {
      // SetDate with the current date recomputes the scroll range for the new number of rows per
      // page.
      calendarTable.SetRowsPerPage(calendarTable.GetRowsPerPage() + 1);
      SetDate(calendarTable.GetDate());
    }

    public override void ZoomIn()
    {
      calendarTable.SetRowsPerPage(calendarTable.GetRowsPerPage() - 1);
      SetDate(calendarTable.GetDate());
    }
    
    public override bool HasPrintData()
    {
      // Checks the global upper view's tasks, while HasDataToPrint checks this screen's own view.
      return Global.app.upperView.View.AllTasks.Count > 0;
    }

    public void StartPrint()
    {
      // A MinValue PrintDate makes the next grid start at the requested StartDate, and pending
      // overflows are cleared; call this before each print run.
      PrintDate = DateTime.MinValue;
      overflows = new SortedList();
    }
    public bool Print(Graphics g, DateTime StartDate, DateTime FinishDate, PointF Start, float Width, float Height, int Zoom, bool PrintOverflow, AdditionalType AddType, bool PrintTitle, int Pages)
    {
      bool result;
      bool Horizontal = Width >= Height;
      // True once PrintDate has moved past FinishDate's month, either later in the same year or in
      // a later year.
      bool mEndOfProject = PrintDate.Month > FinishDate.Month && PrintDate.Year == FinishDate.Year || PrintDate.Year > FinishDate.Year;

      bool mPrintCalendar;
      // A calendar page is drawn when overflow printing is off and the range is not finished, or
      // when AfterEveryPage has no pending overflows. Otherwise AfterLastPage still draws months
      // until the end, and any other case prints the overflow list.
      if (!(PrintOverflow || mEndOfProject) || ((AddType == AdditionalType.AfterEveryPage) && (overflows.Count == 0) && (!mEndOfProject)))
        mPrintCalendar = true;
      else 
        mPrintCalendar = AddType == AdditionalType.AfterLastPage && !mEndOfProject;
      if (mPrintCalendar == true)
      {
        if (Pages == 1)
          result = Print(g, StartDate, FinishDate, Start, Width, Height, Zoom, PrintOverflow, PrintTitle);
        else
        {
          // Two months share the page, split across its longer side: an 800×600 area gives two
          // 400×600 halves side by side, and each call moves PrintDate on one month.
          if (Horizontal)
            Width = Width / (float)2;
          else
            Height = Height / (float)2;
          Print(g, StartDate, FinishDate, Start, Width, Height, Zoom, PrintOverflow, PrintTitle);
          if (Horizontal)
            Start.X = Start.X + Width;
          else
            Start.Y = Start.Y + Height;
          Print(g, StartDate, FinishDate, Start, Width, Height, Zoom, PrintOverflow, PrintTitle);
        }
      }
      else
      {
        // Prints as many pending overflow tasks as fit and removes them from the list.
        if (overflows.Count > 0)
          PrintAdditional(g, StartDate, FinishDate, Start, Width, Height, Zoom);
      }

      // More pages follow while PrintDate has not passed FinishDate's month, or while overflow
      // entries remain, whichever path printed this page.
      result = (PrintDate.Month <= FinishDate.Month || PrintDate.Year != FinishDate.Year) && PrintDate.Year <= FinishDate.Year || overflows.Count != 0 ? true : false;
      return result;
    }
    public bool Print(Graphics g, DateTime StartDate, DateTime FinishDate, PointF Start, float Width, float Height, int Zoom, bool PrintOverflow, bool PrintTitle)
    {
      if (PrintDate == DateTime.MinValue)
      {
        //set print date to month of first task
        PrintDate = StartDate;
      }

      bool result;
      int mIndent = 10;
      RectangleF mRectangle;
      float mCellHeight, mColumnWidth;
      int mDow, mWeeks, mTitleShift;
      // Reserves 50 units at the top for the month title.
      if (PrintTitle)
        mTitleShift = 50;
      else
        mTitleShift = 0;

      DateTime mDate = PrintDate.AddDays(-1 * PrintDate.Day + 1);
      // Moves the grid start back from the month's first day to the start of its week, using the
      // same rule as the navigation buttons.
      mDate = calendarTable != null && calendarTable.MPPCalendar != null ? mDate.AddDays(calendarTable.MPPCalendar.ShiftedDayOfWeek(mDate) * -1) : mDate.AddDays(-1 * (int)mDate.DayOfWeek);

      // Steps back to the first of PrintDate's month, adds a month and goes back a day, giving
      // the last day of PrintDate's month; for 15 March this yields 1 March, then 1 April, then
      // 31 March.
      DateTime mEndDate = PrintDate.AddDays(-1 * PrintDate.Day + 1);
      mEndDate = mEndDate.AddMonths(1).AddDays(-1);
      DateTime mStart = mDate;
      // The header row runs from Start.Y + 10 to + 22, so week rows start at + 22. The extra 1
      // puts cells just inside the outer frame drawn after the loop.
      PointF mOffset = new PointF(Start.X + mIndent + 1, Start.Y + 22 + mTitleShift + 1);
      mDow = 7;
      // Counts the week rows needed to reach the month's end. A grid starting three days before
      // the first of a 31-day month spans 33 days, giving 33 / 7 + 1 = 5 weeks.
      mWeeks = mEndDate.Subtract(mDate).Days / 7 + 1;
      mColumnWidth = (Width - 2 * mIndent) / mDow;
      // 32 covers the 22 units above the grid plus the 10 left below it, together with the title
      // space.
      mCellHeight = (Height - 32 - mTitleShift) / mWeeks;
      if (PrintTitle)
      {
        var message = PrintDate.ToString("MMMM yyyy");
        g.DrawString(message, fontH, Brushes.Black, new Rectangle(Start.X, Start.Y + 20, Width, 50), format);
      }

      for (int i = 0; i < mDow; i++)
      {
        mRectangle = new Rectangle(Start.X + mIndent + i * mColumnWidth, Start.Y + mIndent + mTitleShift, mColumnWidth, 12);
        g.DrawRectangle(Pens.Black, mRectangle);
        // Day names are copied from the on-screen header columns, so the print uses their order.
        g.DrawString(calendarHeader.columns[i].Text, font, Brushes.Black, mRectangle, format);
      }

      for (int i = 0; i < mWeeks; i++)
      {
        DateTime mWeekStart = mDate;
        for (int j = 0; j < mDow; j++)
        {
          // The last argument tells DrawCell whether the day belongs to the printed month rather
          // than a neighbouring one.
          calendarTable.DrawCell(g, mDate, mCellHeight, mColumnWidth, mOffset, true, mDate.Month == PrintDate.Month);
          mDate = mDate.AddDays(1);
          mOffset.X += mColumnWidth;
        }
        mOffset.X = Start.X + mIndent + 1;
        // Tasks are drawn after the week's cells, from the start of the row, so they sit on top of
        // the cells.
        calendarTable.DrawTasks(g, mWeekStart, mCellHeight, mColumnWidth, mOffset, true);
        if (PrintOverflow)
        {
          // Tasks that do not fit in the week's cell height are added to overflows for a later
          // list page.
          calendarTable.AddOverflowForWeek(mWeekStart, overflows, mCellHeight);
        }
        mOffset.Y += mCellHeight;

      }
      mOffset = new PointF(Start.X + mIndent, Start.Y + 22 + mTitleShift);
      mRectangle = new RectangleF(mOffset.X, mOffset.Y, mColumnWidth * mDow, mCellHeight * mWeeks);
      g.DrawRectangle(Pens.Black, mRectangle);
      // False only when the month just drawn is FinishDate's month; PrintDate then moves forward
      // either way.
      result = PrintDate.Month == FinishDate.Month && PrintDate.Year == FinishDate.Year ? false : true;
      PrintDate = PrintDate.AddMonths(1);

      return result;
    }

    bool PrintAdditional(Graphics g, DateTime StartDate, DateTime FinishDate, PointF Start, float Width, float Height, int Zoom)
    {
      // Leaves space on the right so the header line and columns stay inside the page frame.
      Width -= 10;

      bool mPrintCalendar;
      float mColumnWidthID = Width * 0.1f;
      float mColumnWidthName = Width * 0.3f;
      float mColumnWidthStart = Width * 0.3f;
      float mColumnWidthFinish = Width * 0.3f;
      Font font = new Font("Arial", 8);
      float mRows;
      const int ColumnWidth = 0;
      const int ColumnWidthAsPercent = 1;

      const float TableRowHeight01 = 30;

      // Each row holds a column's x offset and width, starting at 10. The finish offset uses twice
      // the name width, which matches name plus start because both are 30%.
      float[,] mColumnsPercents = new float[,] { { 10, mColumnWidthID }, { 10 + mColumnWidthID, mColumnWidthName }, { 10 + mColumnWidthID + mColumnWidthName, mColumnWidthStart }, { 10 + mColumnWidthID + 2 * mColumnWidthName, mColumnWidthFinish } };
      // Rows that fit below the 80-unit heading: a height of 700 gives floor(620 / 30) = 20.
      mRows = (float)Math.Floor((Height - 80) / TableRowHeight01);
      g.DrawString("Overflow Tasks", font, Brushes.Black, new RectangleF(Start.X, Start.Y + 20, Width, 50), format);
      g.DrawLine(Pens.Black, Start.X + 10, Start.Y + 75, Start.X + Width - 20, Start.Y + 75);
      format.Alignment = StringAlignment.Near;
      g.DrawString(Global.lang.HPVDictionary["kCalendar_ID"].ToString(), font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[0, ColumnWidth], Start.Y + 60, mColumnsPercents[0, ColumnWidthAsPercent], 20), format);
      g.DrawString(Global.lang.HPVDictionary["kCalendar_Name"].ToString(), font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[1, ColumnWidth], Start.Y + 60, mColumnsPercents[1, ColumnWidthAsPercent], 20), format);
      g.DrawString(Global.lang.HPVDictionary["kCalendar_Start"].ToString(), font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[2, ColumnWidth], Start.Y + 60, mColumnsPercents[2, ColumnWidthAsPercent], 20), format);
      g.DrawString(Global.lang.HPVDictionary["kCalendar_Finish"].ToString(), font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[3, ColumnWidth], Start.Y + 60, mColumnsPercents[3, ColumnWidthAsPercent], 20), format);
      for (float j = 0; j < mRows; j++)
      {
        if (overflows.Count > 0)
        {
          // Takes the first entry in key order and removes it after drawing, so the next overflow
          // page continues where this one stopped.
          OverflowTask mTask = (OverflowTask)overflows.GetByIndex(0);
          g.DrawString(mTask.ID, font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[0, ColumnWidth], Start.Y + 80 + j * TableRowHeight01, mColumnsPercents[0, ColumnWidthAsPercent], TableRowHeight01), format);
          g.DrawString(mTask.Name, font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[1, ColumnWidth], Start.Y + 80 + j * TableRowHeight01, mColumnsPercents[1, ColumnWidthAsPercent], TableRowHeight01), format);
          g.DrawString(mTask.StartDate, font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[2, ColumnWidth], Start.Y + 80 + j * TableRowHeight01, mColumnsPercents[2, ColumnWidthAsPercent], TableRowHeight01), format);
          g.DrawString(mTask.FinishDate, font, Brushes.Black, new RectangleF(Start.X + mColumnsPercents[3, ColumnWidth], Start.Y + 80 + j * TableRowHeight01, mColumnsPercents[3, ColumnWidthAsPercent], TableRowHeight01), format);
          overflows.RemoveAt(0);
        }
        else
        {
          break;
        }
      }
      format.Alignment = StringAlignment.Center;
      // PrintDate has already moved past the last printed month, so stepping back one month gives
      // that month.
      DateTime mPrevDate = PrintDate.AddMonths(-1);
      mPrintCalendar = mPrevDate.Month != FinishDate.Month || mPrevDate.Year != FinishDate.Year;
      if (overflows.Count > 0)
      {
        mPrintCalendar = true;
      }
      return mPrintCalendar;
    }

    private void SCalendar_Resize(object sender, EventArgs e)
    {
      SetWidth();
    }
    protected override void SetOptions()
    {
      CanGoTo = true;
      HasTimescale = true;
      HasZoom = true;
      HasSort = true;
      CanFilter = true;
      CanAutoFilter = false;
      CanPrint = true;
      CanViewTaskInformation = true;
      CanViewTaskNotes = true;
    }

    public override void ApplyOptions()
    {
      if (Filled)
      {
        Fill(Global.app.mFile, Global.app.upperView.View.Name);
      }
    }

    #region printing
    public override void PrintStart(object sender, PrintEventArgs e)
    {
      base.PrintStart(sender, e);
      // The footer and header get 30 units each and no legend, which sets the usable bounds
      // StartNewPage returns.
      PrintData.FooterHeight = 30;
      PrintData.HeaderHeight = 30;
      PrintData.LegendHeight = 0;
      StartPrint();

    }
    public override void Print(object sender, PrintPageEventArgs e)
    {
      // For a SomePages range, the loop keeps drawing onto the same cleared surface until
      // TotalPages reaches FromPage, so earlier pages are dropped. Once ToPage is reached it
      // reports that no pages follow.
      do
      {
        e.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);
        PrintData.PrintDirection = AlveTra.PrintUtility.PrintDirection.Vertical;
        PrintData.StartNewPage(e, out var TempUseAblePageBounds);
        e.HasMorePages = Print(e.Graphics,
          mppFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? Global.app.mFile.EarliestStart : mppFile.PageSetupTimescaleDateRangeStart,
          mppFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? Global.app.mFile.ProjectHeader.FinishDate : mppFile.PageSetupTimescaleDateRangeFinish, 
          TempUseAblePageBounds.Location, 
          TempUseAblePageBounds.Width,
        TempUseAblePageBounds.Height,
          PageSettings.AdjustTo,
          PageSettings.ShowAdditional,
          PageSettings.ShowAdditionalType,
          PageSettings.PrintTitle,
          PageSettings.PrintMonthsPerPage
        );
        e.Graphics.DrawRectangle(Pens.Black, TempUseAblePageBounds.Left, TempUseAblePageBounds.Top, TempUseAblePageBounds.Width - 1, TempUseAblePageBounds.Height - 1);
        if (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages >= e.PageSettings.PrinterSettings.ToPage) e.HasMorePages = false;
      }
      while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);
      if (!e.HasMorePages)
      {
        // When more copies are requested, printing restarts through PrintStart, which resets
        // PrintDate and overflows for the next copy.
        if (--AditionalPrintData.Copies > 0)
        {
          e.HasMorePages = true;
          PrintStart(sender, new PrintEventArgs());
        }
      }
    }
    public override void PrintEnd(object sender, PrintEventArgs e)
    {
      base.PrintEnd(sender, e);
    }
    #endregion printing

    public void ResetPagesCounters()
    {
      // Goes through the property setter, which disposes the cached computations.
      CalendarPrintComputations = null;
    }
    string IPrintable.Name { get { return mppFile.ProjectHeader.ProjectTab; } }

    public void PrintPage(PrintPageEventArgs e, int index)
    {
      PrintPage(this, ref e, this, index);
      // Reading the property here builds the computations if they were reset.
      CalendarPrintComputations.PrintPage(e, index);
    }
    public bool IsPageBlank(int index) { return false; }
    public void SetPageIsBlank(int index) { }
    /// <summary>
    /// Reading this can trigger the lazy page computation.
    /// </summary>
    public int NumberOfPages { get { return CalendarPrintComputations.NumberOfPages; } }
    PageSettings IPrintable.PageSettings { get { return PageSettings.GetPrinterSettings().DefaultPageSettings; } }

    public override void GoToID(object mObject, int mID)
    {
      // Jumps to the task's start when a Task is passed, then selects the ID and moves, within the
      // project range, to the start of the task stored under that ID.
      var mTask = mObject as Task;
      if (mTask != null)
        calendarTable.SetDate((DateTime)mTask.Start);
      calendarTable.SetSelectedID(mID);
      var mTask2 = (Task)mppFile.AllTasks[mID];
      GoToDate(mTask2.Start.Date);
    }

    public override void GoToDate(DateTime mDate)
    {
      // The target date is clamped to the range from EarliestStart to FinishDate before the table
      // moves.
      var mMinDate = Global.app.mFile.EarliestStart;
      var mMaxDate = Global.app.mFile.ProjectHeader.FinishDate;
      int mResult;
      mResult = DateTime.Compare(mDate, mMinDate);
      if (mResult < 0)
      {
        calendarTable.SetDate(mMinDate);
      }
      else
      {
        mResult = DateTime.Compare(mMaxDate, mDate);
        if (mResult < 0)
        {
          calendarTable.SetDate(mMaxDate);
        }
        else
        {
          calendarTable.SetDate(mDate);
        }
      }
      Invalidate(true);
      var mRow = calendarTable.GetRow();
      vScrollBar.ToRefreshRealScroll  = true;
      vScrollBar.RaiseEvents = true;
      // Past the last reachable scroll position, the bar stops at Maximum while the table gets
      // Maximum + 1: with Maximum 8 and row 12 the table scrolls to row 9.
      if (mRow > vScrollBar.Maximum)
      {
        vScrollBar.Value = vScrollBar.Maximum;
        mRow = vScrollBar.Maximum + 1;
      }
      else
      {
        vScrollBar.Value = mRow;
      }
      calendarTable.SetVBScroll(mRow);
    }

    private void Refresh()
    {
    }
    public int NumberOfColumns { get { return this.CalendarPrintComputations.NumberOfColumns; } }
    public bool HasDataToPrint { get { return View.AllTasks.Count > 0; } }
    public int NumberOfRows { get { return this.CalendarPrintComputations.NumberOfRows; } }

    /// <summary>
    /// Raised with the "MMMM yyyy" label whenever the shown month changes.
    /// </summary>
    public Action<string> OnMonthLabelChanged;
    /// <summary>
    /// Given the current start date, weeks per page and file, it returns the chosen zoom, or null
    /// to keep the view.
    /// </summary>
    public Func<DateTime, int, MPPFile, CalendarZoomModel> ShowZoomCalendar;

    /// <summary>
    /// Shared by both Print overloads and PrintAdditional across pages; StartPrint resets it
    /// together with PrintDate.
    /// </summary>
    public SortedList overflows;
    public DateTime PrintDate;

    #region DesignSurface
    private AlveTra.PseudoInteractions.Panel panelMonth;
    private AlveTra.PseudoInteractions.Panel panelScroll;
    public AlveTra.PseudoInteractions.VScrollBarAdv vScrollBar;
    public AlveTra.PseudoInteractions.HScrollBarAdv hScrollBar;
    public CalendarHeader calendarHeader;
    public CalendarTable calendarTable;
    #endregion
  }
}
