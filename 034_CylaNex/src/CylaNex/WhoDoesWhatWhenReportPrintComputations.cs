/*
 * Paginates the who-does-what-when report: rows are resources and their assignments, and columns
 * are single days from the start date to the finish date. Compute measures the row height and the
 * widest name, fits as many days and rows as it can per page, and stores per page a date range and
 * an inclusive item index range. ItemHeight, TasksWidth and DateColumnWidth expose the sizes it
 * used.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class WhoDoesWhatWhenReportPrintComputations : IDisposable
	{
		private int m_DateColumnWidth = 40;
		private int m_NumberOfColumns = 0;
		private int m_TasksWidth;
		private int m_ItemHeight;
		public AdvancedPrintSettings m_AdvancedPrintSettings;
		public Point Zoom;
		public SizeF PageSize;
		
		public WhoDoesWhatWhenReport SReport ;
		
		public ArrayList PagesInfo = new ArrayList ();
				
		public WhoDoesWhatWhenReportPrintComputations (WhoDoesWhatWhenReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
		{
			PageSize = _UsefulPageSize;
			SReport = _Report;
			Zoom = _Zoom;
			
			m_AdvancedPrintSettings = _AdvancedPrintSettings;
		}
		
		public void Compute ()
		{
			int					i, j;
		
			Graphics				g = Measurement.Graphics;
		
			new StringFormat (StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
				
			float RowHeight = g.MeasureHeightFloat(SReport.fReportFont, false) + 2;
			RowHeight = RowHeight * Zoom.Y / 100;
			
			m_ItemHeight = (int)RowHeight;
			
            float ItemWidth = 0;
            foreach (object oItem in SReport.Items)
            {
                float LocalItemWidth = 0;
				// Resource names are measured with 2 leading spaces and assignment task names with
				// 5; any item whose type is not exactly Resource is handled as an assignment.
				if (oItem.GetType () == typeof (Resource))
				{
					Resource r = (Resource)oItem;
					LocalItemWidth = g.MeasureString("  " + r.Name, SReport.fReportFont).Width;
				}
				else
				{
					ResourceAssignment ra = (ResourceAssignment)oItem;
					LocalItemWidth = g.MeasureString("     " + ra.Task.Name, SReport.fReportFont).Width;
				}
				
                if (LocalItemWidth > ItemWidth)
                    ItemWidth = LocalItemWidth;
            }
			// Integer scaling as in the other reports: the truncated width times the horizontal
			// zoom, divided by 100.
			m_TasksWidth = (int)ItemWidth * Zoom.X / 100;
			
			int RowsPerPage = (int)(PageSize.Height * Zoom.Y / (m_ItemHeight * 100));
			// The width left beside the name column, divided by the scaled 40-unit day width, with
			// at least 1.
			int ColumnsPerPage = (int)(PageSize.Width * Zoom.X / 100 - m_TasksWidth) / (m_DateColumnWidth * Zoom.X / 100);
			if (ColumnsPerPage < 1)
				ColumnsPerPage = 1;
            // The day count includes both ends: a 10-day span at 4 days per page gives 3 strips.
            int ColumnsCount = ((SReport.FinishDate - SReport.StartDate).Days + 1) / ColumnsPerPage + (((SReport.FinishDate - SReport.StartDate).Days + 1) % ColumnsPerPage == 0 ? 0 : 1); 
			// Each page holds RowsPerPage - 1 items, rounded up over all items.
			int RowsCount = SReport.Items.Count / (RowsPerPage - 1) + (SReport.Items.Count % (RowsPerPage - 1) == 0 ? 0 : 1);
			PageInfoSimpleReport			pi;
			
			for (i = 0; i < RowsCount; i++)
			{
				// Every row band restarts the date walk from the start date.
				DateTime d = SReport.StartDate;
				for (j = 0; j < ColumnsCount; j++)
				{
					pi = new PageInfoSimpleReport ();
					pi.PageIndex = ColumnsCount * i + j + 1;
					pi.ColumnIndex = j + 1;
					pi.GridColumnsIndexes = new ArrayList ();
					pi.GridColumnsIndexes.Add (d);
					// Each page's end date is the next page's start date, which the page leaves
					// out; the last page is cut at the day after the finish date.
					d = d.AddDays (ColumnsPerPage);
					if (d > SReport.FinishDate)
						pi.GridColumnsIndexes.Add (SReport.StartDate.AddDays ((SReport.FinishDate - SReport.StartDate).Days + 1));
					else
						pi.GridColumnsIndexes.Add (d);
					pi.GridRowsIndexes = new ArrayList ();
					// Inclusive item range, clipped to the last item. Example: with RowsPerPage 10
					// and enough items, band 1 covers items 9 to 17.
					pi.GridRowsIndexes.Add (i * (RowsPerPage - 1));
					if ((i + 1) * (RowsPerPage - 1) > SReport.Items.Count)
						pi.GridRowsIndexes.Add (SReport.Items.Count - 1);
					else
						pi.GridRowsIndexes.Add ((i + 1) * (RowsPerPage - 1) - 1);

					PagesInfo.Add (pi);
				}
			}
			
			// NumberOfRows divides the page count by this strip count.
			m_NumberOfColumns = ColumnsCount;
			
			g.Dispose ();
		}
		
		public int	NumberOfPages
		{
			get {return PagesInfo.Count;}
		}
		
		public int	DateColumnWidth
		{
			get { return m_DateColumnWidth;}
		}
		
		public int	ItemHeight
		{
			get { return m_ItemHeight;}
		}
		
		public int	TasksWidth
		{
			get { return m_TasksWidth;}
		}
		
		public int	NumberOfRows
		{
			get 
			{
				if (m_NumberOfColumns == 0)
					return 0;
				return ((NumberOfPages%m_NumberOfColumns == 0)?0:1) + NumberOfPages/m_NumberOfColumns; 
			}
		}
		
		public int	NumberOfColumns
		{
			get { return m_NumberOfColumns;}
		}
		
		public void Dispose ()
		{
		}
	}
}
