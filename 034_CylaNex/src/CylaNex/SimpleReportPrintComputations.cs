/*
 * Paginates the simple report grid: Compute groups grid columns into strips that fit the page
 * width and rows into bands that fit the page height, then builds one page record per band and
 * strip. Each row's height grows by detail lines for predecessors, successors, assignment
 * schedules and notes, which Compute attaches to the row itself. A row too tall for any page is
 * split into continuation rows inserted into the grid, so Compute changes the grid and column
 * widths it reads. Before Compute the page list is empty and all counts are zero.
 */
using System;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class SimpleReportPrintComputations : IDisposable
	{
		/// <summary>
		/// Number of column strips from the last Compute; NumberOfRows divides by it.
		/// </summary>
		private int m_NumberOfColumns = 0;
		public AdvancedPrintSettings m_AdvancedPrintSettings;
		public Point Zoom;
		public SizeF PageSize;
		
		public SimpleReport SReport ;
		
		/// <summary>
		/// Page records in row-major order: every column strip of the first row band, then those of
		/// the next band.
		/// </summary>
		public ArrayList PagesInfo = new ArrayList ();
				
		public SimpleReportPrintComputations (SimpleReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
		{
			PageSize = _UsefulPageSize;
			SReport = _Report;
			Zoom = _Zoom;
			
			m_AdvancedPrintSettings = _AdvancedPrintSettings;
		}
		
		/// <summary>
		/// With forCsv the page is treated as near-infinitely large, so rows and columns normally
		/// all land on a single page.
		/// </summary>
		public void Compute (bool forCsv = false)
		{
			int					i, j, k, l;
		
			Graphics				g = Measurement.Graphics;
		
			RGridControl			grid = SReport.mGrid;
			
			float				UsedColumnsWidth;
			
			// Height of the column header band at the current vertical zoom; every band starts
			// with it. Example: a header of 20 at zoom 150 gives 30.
			float RowHeight = grid.TColumns.Height * Zoom.Y / 100f;
		
			float				SumColumnsWidth = 0;
		
			ArrayList				IdxColumns = new ArrayList ();
			ArrayList				IdxRows = new ArrayList ();
			ArrayList				AllIdxRows = new ArrayList ();
		
			PageInfoSimpleReport			pi;
			
			// k counts column strips and l counts row bands; both stay zero for an empty grid,
			// which leaves PagesInfo empty.
			k = 0;
			l = 0;
			float PageWidth = PageSize.Width;
			float PageHeight = PageSize.Height;

			if (forCsv)
			{
				PageWidth = PageHeight = Int32.MaxValue - 5;
			}

			if (grid.ItemsCount > 0)
			{
				UsedColumnsWidth = 0;
				for (i = 0; i < grid.TColumns.Count; i++)
				{
					// A column wider than the page is narrowed in the grid itself, so it fits a
					// strip on its own.
					if (grid.TColumns[i].Width > PageWidth)
					{
						grid.TColumns[i].Width = PageWidth - 5;
					}
					SumColumnsWidth += grid.TColumns[i].Width;
					// Greedy fill: a column that overflows the current strip closes it and opens
					// the next. Example: page width 500 and widths 200, 200, 200 give strips {0,1}
					// and {2}; IdxRows holds column indexes here.
					if (UsedColumnsWidth + grid.TColumns[i].Width > PageWidth)
					{
						k++;
						UsedColumnsWidth = grid.TColumns[i].Width;
						IdxColumns.Add (IdxRows);
						IdxRows = new ArrayList ();
						IdxRows.Add (i);
					}
					else
					{
						UsedColumnsWidth += grid.TColumns[i].Width;
						IdxRows.Add (i);
					}
				}
				// Counts and stores the last open strip, which the loop never closes.
				k++;
				
				IdxColumns.Add (IdxRows);
				
				new StringFormat (StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
				new Font ("Arial", 8);
					
				Font RowFont = new Font ("Arial", 7);
				// Height of one detail line: the 7-point font height plus 6.
				float fRowHeight = g.MeasureHeight (RowFont) + 6;
				// Running height of the current band, starting with the header.
				float UsedRowsHeight = RowHeight;
				
				IdxRows = new ArrayList ();
				for (i = 0; i < grid.TRows.Count; i++)
				{
					RRow r = grid.TRows[i];
					// Extra height starts from zero for each row before the detail lines are
					// added.
					r.ExtraInfoHeight = 0;
					
					if (r.Tag != null)
					{
						if (r.Tag is Task)
						{
							Task t = (Task)r.Tag;
							
							// Each list takes its entries plus one heading line, or nothing when
							// switched off or empty.
							int TC_Predecessors = (SReport.Details.TaskPredecessors && t.Predecessors != null && t.Predecessors.Count > 0 ? t.Predecessors.Count + 1 : 0);
							int TC_Successors = (SReport.Details.TaskSuccessors && t.Successors != null && t.Successors.Count > 0 ? t.Successors.Count + 1 : 0);
							// Only the larger list adds height. Example: 3 predecessors and 1
							// successor give 4 and 2, so 4 detail lines are reserved.
							int TC_MAX = Math.Max (TC_Successors, TC_Predecessors);

							if (TC_Predecessors > 0)
							{
								r._RepPredecessors = new RepRelationsList (r, true);
								for (j = 0; j < t.Predecessors.Count; j++)
								{
									r._RepPredecessors.Add (new RepRelation (r, t.Predecessors[j]));
								}
							}
							if (TC_Successors > 0)
							{
								r._RepSuccessors = new RepRelationsList (r, false);
								for (j = 0; j < t.Successors.Count; j++)
								{
									r._RepSuccessors.Add (new RepRelation (r, t.Successors[j]));
								}
							}
							
							r.ExtraInfoHeight += (int)(TC_MAX * fRowHeight);
							
							if (SReport.Details.AssignmentsSchedule && t.ResourceAssignments != null && t.ResourceAssignments.Count > 0)
							{
								// Schedules need one line per assignment plus a heading line.
								r.ExtraInfoHeight += (int)((t.ResourceAssignments.Count + 1) * fRowHeight);
								r._RepSchedules = new RepSchedulesList (r, true);
								
								// Seven schedule columns: resource ID, name, units, work, delay,
								// start and finish; delay is blank when absent.
								String[] Values = new String[7];
								ResourceAssignment ra;
								for (j = 0; j < t.ResourceAssignments.Count; j++)
								{
									ra = (ResourceAssignment)t.ResourceAssignments[j];
									if (ra.Resource != null)
									{
										Values[0] = ra.Resource.ID.ToString ();
										Values[1] = ra.ResourceName;
										Values[2] = ra.Units.ToString ();
										Values[3] = ra.Work.ToString (Global.lang);
										Values[4] = (ra.Delay != null ? ra.Delay.ToString (Global.lang) : "");
										Values[5] = ra.Start.ToString (r.ParentGrid.DatePattern);
										Values[6] = ra.Finish.ToString (r.ParentGrid.DatePattern);
										r._RepSchedules.Add (new RepSchedule (r, Values));
									}
								}
							}
				
							if (SReport.Details.TaskNotes && t.Notes != null && t.NotesText != "")
							{
								// Notes are wrapped to the page width less 50 and take their
								// measured height plus one detail line.
								int HH = (int)g.MeasureString (t.NotesText, RowFont, PageWidth - 50).Height;
								r.ExtraInfoHeight += (int)(fRowHeight + HH);
								r._Notes = t.NotesText;
							}
						}
						else if (r.Tag is Resource)
						{
							Resource rs = (Resource)r.Tag;
							
							if (SReport.Details.AssignmentsSchedule && rs.ResourceAssignments != null && rs.ResourceAssignments.Count > 0)
							{
								// Schedules already attached to the row are kept, and only their
								// height is counted.
								if (r._RepSchedules == null || r._RepSchedules.Count == 0)
								{
									r.ExtraInfoHeight += (int)((rs.ResourceAssignments.Count + 1) * fRowHeight);
									r._RepSchedules = new RepSchedulesList (r, false);
									
									String[] Values = new String[7];
									ResourceAssignment ra;
									for (j = 0; j < rs.ResourceAssignments.Count; j++)
									{
										ra = (ResourceAssignment)rs.ResourceAssignments[j];
										Values[0] = ra.Task.VisibleID.ToString ();
										Values[1] = ra.TaskName;
										Values[2] = ra.Units.ToString ();
										Values[3] = ra.Work.ToString (Global.lang);
										Values[4] = (ra.Delay != null ? ra.Delay.ToString (Global.lang) : "");
										Values[5] = ra.Start.ToString (r.ParentGrid.DatePattern);
										Values[6] = ra.Finish.ToString (r.ParentGrid.DatePattern);
										r._RepSchedules.Add (new RepSchedule (r, Values));
									}
								}
								else
								{
									r.ExtraInfoHeight += (int)((r._RepSchedules.Count + 1) * fRowHeight);
								}
							}
				
							if (SReport.Details.TaskNotes && rs.Notes != null && rs.NotesText != "")
							{
								int HH = (int)g.MeasureString (rs.NotesText, RowFont, PageWidth - 50).Height;
								r.ExtraInfoHeight += (int)(fRowHeight + HH);
								r._Notes = rs.NotesText;
							}
						}
						
					}
					
					// The row no longer fits in the current band.
					if (UsedRowsHeight + r.Height + r.ExtraInfoHeight > PageHeight)
					{
						// Closes the current band only if it holds rows beyond the header, so no
						// empty band is emitted.
						if (UsedRowsHeight > RowHeight)
						{
							l++;
							
							AllIdxRows.Add (IdxRows);
						}
						// Splits a row that cannot fit even on a fresh page: entries move from the
						// front of its predecessor, successor and schedule lists into a new row
						// until that row fills the page, keeping one header height spare.
						while (RowHeight + r.Height + r.ExtraInfoHeight >= PageHeight)
						{
							float ExtraBefore = r.ExtraInfoHeight;
							RRow r1 = new RRow (r.ParentGrid, r.Tag, grid.TColumns.GetList (), r.Parent, r.Tag2);
							while (r._RepPredecessors.Count > 0 && (RowHeight + r1.Height + r1.ExtraInfoHeight < PageHeight - RowHeight))
							{
								r1._RepPredecessors.Add (r._RepPredecessors.GetAt (0));
								r._RepPredecessors.RemoveAt (0);
								r1.ExtraInfoHeight += (int)fRowHeight;
								r.ExtraInfoHeight -= (int)fRowHeight;
							}

							while (r._RepSuccessors.Count > 0 && (RowHeight + r1.Height + r1.ExtraInfoHeight < PageHeight - RowHeight))
							{
								r1._RepSuccessors.Add (r._RepSuccessors.GetAt (0));
								r._RepSuccessors.RemoveAt (0);
								r1.ExtraInfoHeight += (int)fRowHeight;
								r.ExtraInfoHeight -= (int)fRowHeight;
							}

							while (r._RepSchedules.Count > 0 && (RowHeight + r1.Height + r1.ExtraInfoHeight < PageHeight - RowHeight))
							{
								r1._RepSchedules.Add (r._RepSchedules.GetAt (0));
								r._RepSchedules.RemoveAt (0);
								r1.ExtraInfoHeight += (int)fRowHeight;
								r.ExtraInfoHeight -= (int)fRowHeight;
							}

							// Nothing could move, so further splitting would loop forever; the row
							// is left oversized.
							if (r.ExtraInfoHeight == ExtraBefore)
								break;

							// The continuation row takes index i, shifting the original to i+1,
							// and gets a band of its own; i++ keeps i on the original row.
							grid.TRows.InsertAt (i, r1);
							
							IdxRows = new ArrayList ();
							IdxRows.Add (i);
							l++;
							AllIdxRows.Add (IdxRows);
							
							i++;
						}
				
						// The overflowing row opens a new band after the header; 6 units of
						// spacing follow every row.
						UsedRowsHeight = RowHeight + r.Height + r.ExtraInfoHeight + 6;
						
						IdxRows = new ArrayList ();
						IdxRows.Add (i);
					}
					else
					{
						UsedRowsHeight += r.Height + r.ExtraInfoHeight + 6;
						IdxRows.Add (i);
					}
				}
				// Closes the last band.
				l++;
				AllIdxRows.Add (IdxRows);
			}
			
			PagesInfo.Clear ();
			for (i = 0; i < l; i++)
			{
				for (j = 0; j < k; j++)
				{
					pi = new PageInfoSimpleReport ();
					// Pages are numbered from 1, band by band. Example: with 2 strips, band 1
					// strip 0 is page 3.
					pi.PageIndex = k * i + j + 1;
					pi.ColumnIndex = j + 1;
					pi.GridColumnsIndexes = (ArrayList)IdxColumns[j];
					pi.GridRowsIndexes = (ArrayList)AllIdxRows[i];
					
					PagesInfo.Add (pi);
				}
			}
			
			m_NumberOfColumns = k;
			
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
				// Pages per strip, rounded up: 5 pages over 2 columns give 3.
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
