/*
 * Paginates the usage report as a grid of item rows by date columns. Compute measures the row
 * height and the widest item name, works out how many rows and date columns fit on a page, and
 * stores for each page the first and last row and column index it shows. The sizes it keeps are
 * read back through ItemHeight, TasksWidth and DateColumnWidth.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class UsageReportPrintComputations : IDisposable
	{
		private int m_DateColumnWidth = 75;
		private int m_NumberOfColumns = 0;
		private int m_TasksWidth;
		private int m_ItemHeight;
		public AdvancedPrintSettings m_AdvancedPrintSettings;
		public Point Zoom;
		public SizeF PageSize;
		
		public UsageReport SReport ;
		
		public ArrayList PagesInfo = new ArrayList ();
				
		public UsageReportPrintComputations (UsageReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
		{
			PageSize = _UsefulPageSize;
			SReport = _Report;
			Zoom = _Zoom;
			
			m_AdvancedPrintSettings = _AdvancedPrintSettings;
			
			// On Windows, date columns are 55 units wide instead of 75.
			if (AlveTra.Global.Platform == AlveTra.Platform.Windows)
            		{
				m_DateColumnWidth = 55;
            		}
            		else if (AlveTra.Global.Platform == AlveTra.Platform.Windows)
            		{
            		    m_DateColumnWidth = 50;
            		}
		}
		
		public void Compute ()
		{
			int					i, j;
		
			Graphics				g = Measurement.Graphics;
		
			new StringFormat (StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
				
			float RowHeight = g.MeasureHeightFloat(SReport.fReportFont, false) + 4;
			
			RowHeight = RowHeight * Zoom.Y / 100;
			
			m_ItemHeight = (int)RowHeight;
			
            float ItemWidth = 0;
            foreach (UsageReport.CFItem item in SReport.Items)
            {
                float LocalItemWidth = 0;
                LocalItemWidth = g.MeasureString(item.name, SReport.fReportFont).Width;
				
                if (LocalItemWidth > ItemWidth)
                    ItemWidth = LocalItemWidth;
            }
			// Integer scaling: a widest name of 123.7 at zoom 150 gives 123 * 150 / 100 = 184.
			m_TasksWidth = (int)ItemWidth * Zoom.X / 100;
			
			int RowsPerPage = (int)(PageSize.Height * Zoom.Y / (m_ItemHeight * 100));
			// The width left after the name column, divided by the scaled date width, with at
			// least 1. Example: width 800, names 200 and date width 75 at zoom 100 give 8.
			int ColumnsPerPage = (int)(PageSize.Width * Zoom.X / 100 - m_TasksWidth) / (m_DateColumnWidth * Zoom.X / 100);
			if (ColumnsPerPage < 1)
				ColumnsPerPage = 1;
            // Rounded-up strip count: 20 columns at 8 per page give 3.
            int ColumnsCount = SReport.HItems.Count / ColumnsPerPage + (SReport.HItems.Count % ColumnsPerPage == 0 ? 0 : 1); 
			// Each page holds RowsPerPage - 1 items, rounded up over all items; with no items no
			// pages are made.
			int RowsCount = SReport.Items.Count / (RowsPerPage - 1) + (SReport.Items.Count % (RowsPerPage - 1) == 0 ? 0 : 1);
			PageInfoSimpleReport			pi;
			
			for (i = 0; i < RowsCount; i++)
			{
				for (j = 0; j < ColumnsCount; j++)
				{
					pi = new PageInfoSimpleReport ();
					pi.PageIndex = ColumnsCount * i + j + 1;
					pi.ColumnIndex = j + 1;
					pi.GridColumnsIndexes = new ArrayList ();
					// Each page stores an inclusive first and last index, and the last strip is
					// clipped. Example: 20 columns at 8 per page make strip 2 cover 16 to 19.
					pi.GridColumnsIndexes.Add (j * ColumnsPerPage);
					if ((j + 1) * ColumnsPerPage > SReport.HItems.Count)
						pi.GridColumnsIndexes.Add (SReport.HItems.Count - 1);
					else
						pi.GridColumnsIndexes.Add ((j + 1) * ColumnsPerPage - 1);
					pi.GridRowsIndexes = new ArrayList ();
					// Rows follow the same rule: with RowsPerPage 10 and enough items, band 1
					// covers items 9 to 17.
					pi.GridRowsIndexes.Add (i * (RowsPerPage - 1));
					if ((i + 1) * (RowsPerPage - 1) > SReport.Items.Count)
						pi.GridRowsIndexes.Add (SReport.Items.Count - 1);
					else
						pi.GridRowsIndexes.Add ((i + 1) * (RowsPerPage - 1) - 1);

					PagesInfo.Add (pi);
				}
			}
			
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
