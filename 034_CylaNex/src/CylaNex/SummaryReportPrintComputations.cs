/*
 * Paginates the summary report, which always has one column strip holding columns 0 and 1 and a
 * fixed 32 rows. Compute measures the header and detail fonts, scales them by vertical zoom,
 * splits the 32 rows into bands that fit the page height, and builds one page record per band.
 * Unlike the simple report, k here counts row bands and i counts column strips.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class SummaryReportPrintComputations : IDisposable
	{
		private int m_NumberOfColumns = 0;
		public AdvancedPrintSettings m_AdvancedPrintSettings;
		public Point Zoom;
		public SizeF PageSize;
		
		public SummaryReport SReport ;
		
		public ArrayList PagesInfo = new ArrayList ();
				
		public SummaryReportPrintComputations (SummaryReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
		{
			PageSize = _UsefulPageSize;
			SReport = _Report;
			Zoom = _Zoom;
			
			m_AdvancedPrintSettings = _AdvancedPrintSettings;
		}
		
		public void Compute ()
		{
			int					i, j, k, l;
		
			Graphics				g = Measurement.Graphics;
		
			new StringFormat (StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
				
			// Header and detail heights are the font heights plus 2, scaled by vertical zoom.
			// Example: a measured 12 plus 2 at zoom 50 gives 7.
			float HeaderHeight = g.MeasureHeightFloat (SReport.fHeaderFont, false) + 2;
			
			HeaderHeight = HeaderHeight * Zoom.Y / 100;
				
			float RowHeight = g.MeasureHeightFloat (SReport.fDetailsFont, false) + 2;
			
			RowHeight = RowHeight * Zoom.Y / 100;
			
			ArrayList				IdxColumns = new ArrayList ();
			ArrayList				IdxRows = new ArrayList ();
			ArrayList				AllIdxRows = new ArrayList ();
		
			PageInfoSimpleReport			pi;
			
			i = 0;
			k = 0;
			l = 0;
			
			IdxColumns.Add (new ArrayList ());
			((ArrayList)IdxColumns[0]).Add (0);
			((ArrayList)IdxColumns[0]).Add (1);
			i++;
			
			IdxRows = new ArrayList ();
			// Band height is tracked in whole units, so each row adds its truncated height.
			int UsedRowsHeight = (int)HeaderHeight;
            for (l = 0; l < 32; l++)
            {
			    if (UsedRowsHeight + RowHeight > PageSize.Height)
			    {
			        // A new band starts with the header plus the row that overflowed.
			        UsedRowsHeight = (int)HeaderHeight + (int)RowHeight;
			        k ++;
			            
			        AllIdxRows.Add (IdxRows);
			        IdxRows = new ArrayList ();
			        IdxRows.Add (l);
			    }
			    else
			    {
			        UsedRowsHeight += (int)RowHeight;
			        IdxRows.Add (l);
			    }
            }
			k ++;
			AllIdxRows.Add (IdxRows);
			
			
			
			PagesInfo.Clear ();
			for (j = 0; j < k; j++)
			{
				for (l = 0; l < i; l++)
				{
					pi = new PageInfoSimpleReport ();
					// With a single strip, the page number is simply the band number plus 1.
					pi.PageIndex = i * j + l + 1;
					pi.ColumnIndex = l + 1;
					pi.GridColumnsIndexes = (ArrayList)IdxColumns[l];
					pi.GridRowsIndexes = (ArrayList)AllIdxRows[j];
					
					PagesInfo.Add (pi);
				}
			}
			
			m_NumberOfColumns = i;
			
			g.Dispose ();
		}
		
		public int	NumberOfPages
		{
			get {return PagesInfo.Count;}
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
