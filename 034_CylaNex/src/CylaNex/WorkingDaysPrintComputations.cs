/*
 * Works out the page grid for the working-days report. Compute measures the row height, then walks
 * the base calendars and sorts global row indices into vertical pages, starting a new page for
 * each calendar. It pairs those with a single column page to fill PagesInfo, which the paging
 * properties then read from.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class WorkingDaysPrintComputations : IDisposable
	{
		private int m_NumberOfColumns;
		public AdvancedPrintSettings m_AdvancedPrintSettings;
		public Point Zoom;
		public SizeF PageSize;
		public WorkingDays SReport;
		public ArrayList PagesInfo = new ArrayList ();

		public WorkingDaysPrintComputations (WorkingDays _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
		{
			PageSize = _UsefulPageSize;
			SReport = _Report;
			Zoom = _Zoom;
			m_AdvancedPrintSettings = _AdvancedPrintSettings;
		}

		public void Compute ()
		{
			Graphics _Graphics = Measurement.Graphics;
			StringFormat _Format = new StringFormat (StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
			// The row height is the font height plus 2, scaled by the Y zoom percentage; a 14-high
			// font at 150% gives (14 + 2) * 1.5 = 24.
			float RowHeight = _Graphics.MeasureHeightFloat (SReport.fDetailsFont, false) + 2;
			RowHeight = (RowHeight * Zoom.Y / 100);
			int Total = 0;
			int Rows;
			ArrayList ColumnsPagesNumbers = new ArrayList ();
			ArrayList RowsPagesNumbers = new ArrayList ();
			ArrayList PageNumbers = new ArrayList ();
			int Pages = 0;
			int RowsPages = 0;
			// There is only one column page, holding column 0, so Pages stays 1.
			PageNumbers.Add (0);
			Pages++;
			ColumnsPagesNumbers.Add (PageNumbers);
			int YOrigin = (int)RowHeight;
			PageNumbers = new ArrayList ();
			PageInfoSimpleReport PageInfo;
			foreach (MPXCalendar _Calendar in SReport.GetBaseCalendars ()) {
				SReport.FillCalendars (_Calendar);
				// Each calendar takes its day rows, its exception rows, and 6 more rows.
				Rows = SReport.BaseCalendar.Count + SReport.ExceptionsCal.Count + 6;
				for (int i = 0; i < Rows; i++) {
					// A page breaks when another row plus half a row would pass the page height;
					// continuation pages start two rows down.
					if (YOrigin + RowHeight + RowHeight / 2 > PageSize.Height) {
						YOrigin = (int)RowHeight + (int)RowHeight;
						RowsPages++;
						RowsPagesNumbers.Add (PageNumbers);
						PageNumbers = new ArrayList ();
						PageNumbers.Add (Total + i);
					} else {
						YOrigin += (int)RowHeight;
						PageNumbers.Add (Total + i);
					}
				}
				// Rows is at least 6, so this always closes the calendar's page, and the next
				// calendar starts on a fresh page at YOrigin 0.
				if (PageNumbers.Count > 0) {
					RowsPagesNumbers.Add (PageNumbers);
					RowsPages++;
					YOrigin = 0;
					PageNumbers = new ArrayList ();
				}
				Total += Rows;
			}
			PagesInfo.Clear ();
			for (int i = 0; i < RowsPages; i++) {
				for (int j = 0; j < Pages; j++) {
					PageInfo = new PageInfoSimpleReport ();
					// Pages are numbered from 1 in row-major order across the grid.
					PageInfo.PageIndex = (Pages * i) + j + 1;
					PageInfo.ColumnIndex = j + 1;
					PageInfo.GridColumnsIndexes = (ArrayList)ColumnsPagesNumbers [j];
					PageInfo.GridRowsIndexes = (ArrayList)RowsPagesNumbers [i];
					PagesInfo.Add (PageInfo);
				}
			}
			m_NumberOfColumns = Pages;
			_Graphics.Dispose ();
		}

		public int NumberOfPages {
			get {
				return PagesInfo.Count;
			}
		}
		public int NumberOfRows {
			get {
				if (m_NumberOfColumns == 0) {
					return 0;
				}
				// This is the ceiling of pages divided by columns; with one column it equals the
				// page count.
				return ((((PagesInfo.Count)) % m_NumberOfColumns) == 0 ? 0 : 1) + PagesInfo.Count / m_NumberOfColumns;
			}
		}
		public int NumberOfColumns {
			get {
				return m_NumberOfColumns;
			}
		}

		public void Dispose ()
		{
		}
	}
}
