/*
 * Builds a weekly crosstab of work, with one row per task or resource, its assignment rows beneath
 * it, a Total column and a Total row, and exports it to CSV or prints it as a paged grid. The
 * constructor sets up page settings and calls ProcessFile, which fills Items (rows) and HItems
 * (week columns), then fills assignment cells before parent rows so that parents can sum their
 * children. Printing goes through a lazily built Computations object that splits rows and columns
 * into pages. PrintPage then draws one page's slice of Items and HItems.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
	public class UsageReport : ReportBase, IPrintable
	{
		public rpDefinition Definition;
		private MPPFile mReportFile;

		private string sTReportName;
		private string sTCompany;
		DateTime dtStartDate;
		DateTime dtFinishDate;

		/// <summary>
		/// Rows in display order, each a CFItem; the Total row, when present, is always last.
		/// </summary>
		public ArrayList Items;
		public ArrayList RItems;
		/// <summary>
		/// Column headers, each a CFHItem: one per week starting on a Sunday, then one Total
		/// column.
		/// </summary>
		public ArrayList HItems;

		public Font fReportFont;

		public struct rpDefinition
		{
			private string mReportName;
			private string mCompany;

			public string Name
			{
				get { return mReportName; }
				set { mReportName = value; }
			}

			public string Company
			{
				get { return mCompany; }
				set { mCompany = value; }
			}

		}

		public class CFItem
		{
			public Task task;
			public string name;
			/// <summary>
			/// One cell per entry of HItems, in the same order, so the last cell holds the row
			/// total.
			/// </summary>
			public decimal[] values;
			/// <summary>
			/// Set for summary tasks; their cells are neither printed nor exported, and the Total
			/// row skips them.
			/// </summary>
			public bool hidden;
			public bool isAssignment;
			public ResourceAssignment assignment;
			public Resource resource;
			/// <summary>
			/// Assignment rows placed under this task or resource row; their cells are summed into
			/// the parent's cells.
			/// </summary>
			public List<CFItem> children;

			/// <summary>
			/// Returns the last cell, which ProcessFile fills with the row total, or zero when
			/// values were never built.
			/// </summary>
			public decimal Total()
			{
				if (values == null)
					return decimal.Zero;

				return values.LastOrDefault();
			}
		}

		public class CFHItem
		{
			public string name;
			/// <summary>
			/// Left at DateTime.MinValue for the Total column, which is how ProcessFile and
			/// DrawTimeScale tell it apart from week columns.
			/// </summary>
			public DateTime date;
		}

		public UsageReport(MPPFile _file,
			AdvancedPrintSettings _APS,
			rpDefinition _Definition,
			ClassType _ClassType = ClassType.Task)
			: base(_file)
		{
			mReportFile = _file;

			ReportType = ReportTypesEnum.rtCrosstab;
			ReportDest = ReportDestinationEnum.rdWin;
			ReportImg = ReportImageEnum.riCrossTab;

			Name = _Definition.Name;

			ParentFile = _file;

			var viewData = new ViewData()
			{
				mFile = _APS.mFile,
				Header_RTF_Left = "",
				Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date] \\par &[Project Title] \\par &[Manager] \\par\\par}",
				Header_RTF_Right = "",
				Footer_RTF_Left = "",
				Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page] \\par}",
				Footer_RTF_Right = ""
			};

			PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.Undefined, viewData);
			PageSettings.ReportName = Name;
			PageSettings.ViewName = Name;
			PageSettings.HasBorder = true;
			PageSettings.HasTimescale = false;
			PageSettings.HasPrintButton = true;
			PageSettings.HasPrintPreviewButton = true;
			PageSettings.HasScaling = true;
			PageSettings.HasScalingFitInto = false;
			PageSettings.Borders = BordersType.EveryPage;
			viewData.AdvancedPrintSettings = PageSettings;


			// Mobile platforms use a 7-point font, and all others use 8 points.
			if (AlveTra.Global.Platform == Platform.IOS || AlveTra.Global.Platform == Platform.Android)
			{
				fReportFont = new Font("Arial", 7, FontStyle.Regular);
			}
			else
			{
				fReportFont = new Font("Arial", 8, FontStyle.Regular);
			}

			Definition = _Definition;
			ReportClassType = _ClassType;

			// The page size is only taken from the printer when printer settings exist; otherwise
			// AvailablePageSize keeps its earlier value.
			if (PageSettings.GetPrinterSettings() != null)
			{
				AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
			}

			Items = new ArrayList();
			HItems = new ArrayList();
			RItems = new ArrayList();

			try
			{
				ProcessFile(ReportClassType == ClassType.TASK);
			}
			catch (Exception)
			{
			}
		}

		private void ProcessFile(bool tasksReport)
		{
			CFItem item = null;

			sTReportName = mReportFile.ProjectHeader.ProjectTab;
			sTCompany = mReportFile.ProjectHeader.Company;
			dtStartDate = GetSunday(mReportFile.EarliestStart);
			// Adding a week before moving back to Sunday keeps the finish date's week as a column:
			// a Wednesday finish moves to the next Wednesday and then to the Sunday after the
			// finish week, and the loop stops before that Sunday.
			dtFinishDate = GetSunday(mReportFile.ProjectHeader.FinishDate.AddDays(7));

			if (tasksReport)
			{
				foreach (Task task in mReportFile.AllTasks)
				{
					var mShow = true;

					Task task2 = task.ParentTask;

					// Tasks with a UniqueID of zero or less, or that are null, produce no rows.
					if ((task.UniqueID > 0) && (task.IsNull == false))
					{
						// Walks up the ancestors and hides the task when any ancestor is
						// collapsed. An ancestor with UniqueID zero or less ends the walk as the
						// top of the tree.
						while (task2 != null)
						{
							// exit if we are not part of a collapsed task
							if (task2.UniqueID <= 0)
							{
								break;
							}
							else
							{
								// check the collapsed status of the our parents
								if (task2.Collapsed)
								{
									mShow = false;
									break;
								}
							}

							// step up one level
							task2 = task2.ParentTask;
						}

						if (mShow)
						{
							item = new CFItem();
							item.task = task;
							item.hidden = (bool)item.task.Summary;
							item.name = "";
							// Five spaces per outline level, so a level 2 task is indented by 10
							// spaces and its assignment rows by 15.
							for (int j = 0; j < task.OutlineLevel; j++)
							{
								item.name += "     ";
							}
							item.name = item.name + task.Name;
							item.isAssignment = false;
							Items.Add(item);

							var taskResourceItem = item;
							taskResourceItem.children = new List<CFItem>();

							for (int h = 0; h < task.ResourceAssignments.Count; h++)
							{
								ResourceAssignment assn = (ResourceAssignment)task.ResourceAssignments[h];
								// Assignments with an empty resource name get no row.
								if (assn.ResourceName != "")
								{
									item = new CFItem();
									item.task = task;
									item.hidden = (bool)item.task.Summary;
									item.name = "     ";
									for (int j = 0; j < task.OutlineLevel; j++)
									{
										item.name += "     ";
									}
									item.name = item.name + assn.ResourceName;
									item.isAssignment = true;
									item.assignment = assn;
									Items.Add(item);
									taskResourceItem.children.Add(item);
								}
							}
						}
					}
				}

			}
			else
			{
				// Resource data is reprocessed before resources are enumerated, and rows follow
				// resource ID order.
				mReportFile.reprocessResourceData();
				foreach (Resource resource in mReportFile.GetAllResources().OrderBy(r => ((Resource)r).ID))
				{
					if (!resource.IsNull)
					{
						item = new CFItem();
						item.resource = resource;
						item.name = "";
						item.name += resource.Name;
						item.isAssignment = false;
						Items.Add(item);

						var item2 = item;
						item2.children = new List<CFItem>();

						for (int x = 0; x < resource.ResourceAssignments.Count; x++)
						{
							ResourceAssignment assn = (ResourceAssignment)resource.ResourceAssignments[x];
							if (assn.ResourceName != "")
							{
								item = new CFItem();
								item.resource = resource;
								item.name = "     ";
								item.name += assn.TaskName;
								item.isAssignment = true;
								item.assignment = assn;
								Items.Add(item);

								item2.children.Add(item);
							}
						}
					}
				}
			}

			// add total line at bottom
			if (Items.Count > 0)
			{
				item = new CFItem();
				item.name = "Total";
				Items.Add(item);
			}



			CFHItem hItem = null;
			// Week headers use the culture's short date pattern with four-digit years cut to two
			// digits.
			string fmt = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			fmt = fmt.Replace("yyyy", "yy");

			for (DateTime d = dtStartDate; d < dtFinishDate; )
			{
				hItem = new CFHItem();
				hItem.date = d;
				hItem.name = d.ToString(fmt);
				d = d.AddDays(7);
				HItems.Add(hItem);
			}

			// add a Totals date time to the list
			hItem = new CFHItem();
			hItem.name = "       Total";
			HItems.Add(hItem);

			int index = 0;

			// First pass: assignment cells must be filled before the second pass sums them into
			// parent rows.
			foreach (CFItem cfItem in Items)
			{
				if ((bool)cfItem.isAssignment == true)
				{
					cfItem.values = new decimal[HItems.Count];
					index = 0;

					foreach (CFHItem hitem in HItems)
					{
						// Assignment rows always carry a task or a resource, so every assignment
						// cell is computed.
						if (cfItem.task != null || cfItem.resource != null)
						{
							if (hitem.date > DateTime.MinValue)
							// not a total column so get the work of the resource
							{
								var start = hitem.date;
								var finish = start.AddDays(7);

								// Work for the week is the assignment's duration within the 7-day
								// span from Sunday, times its peak units; a duration of 40 with
								// peak units of 0.5 gives 20.
								decimal t = (decimal)cfItem.assignment.TPDList.GetDurationForInterval(start, finish, false).Duration;
								t *= cfItem.assignment.AssignmentPeakUnits;
								cfItem.values[index] = t;
							}
							else
							{
								// it a total column so add up the work in for this task/row
								cfItem.values[index] = cfItem.values.Sum();
							}
						}
						index++;
					}
				}
			}

			// Second pass: task or resource rows and the Total row, which depend on the assignment
			// cells above.
			foreach (CFItem cfItem in Items)
			{
				if ((bool)cfItem.isAssignment == false)
				{
					cfItem.values = new decimal[HItems.Count];
					index = 0;

					foreach (CFHItem hitem in HItems)
					{
						if (cfItem.task != null || cfItem.resource != null)   // all data rows
						{
							if (hitem.date > DateTime.MinValue) // not a dated column
							{
								// not a total column so get the work of the task
								var start = hitem.date;
								var finish = start.AddDays(7);

								// Each week cell is the sum of the children's cells in the same
								// column; a row with no assignments gets zero.
								cfItem.values[index] = cfItem.children.Sum(c => c.values[index]);
							}
							else
							{
								// it a total column so add up the work for this task/row
								cfItem.values[index] = cfItem.values.Sum();
							}
						}
						else       // "Total" line at bottom - add total across tasks
						{
							// The Total row sums each column over non-assignment rows that are not
							// hidden, so summary tasks are left out. Rows without cells add zero,
							// and so does the Total row's own cell, which is still zero.
							cfItem.values[index] = Items.Sum(i => ((CFItem)i).isAssignment || ((CFItem)i).hidden == true ? decimal.Zero : (((CFItem)i).values == null) ? decimal.Zero : ((CFItem)i).values[index]);
						}
						index++;
					}
				}
			}
		}

		public override void Export(string FileName, System.IO.Stream stream)
		{
			// After the base export, Items and HItems are rebuilt from the project file by a new
			// ProcessFile call.
			base.Export(FileName, stream);
			Items = new ArrayList();
			HItems = new ArrayList();
			ProcessFile(this.ReportClassType == ClassType.TASK);
		}

		public override bool CanExportCSV { get { return true; } }

		public override void ExportCSV(System.IO.Stream stream)
		{
			string INTSep = CommaInternational;
			// The last argument leaves the caller's stream open when the writer is disposed below.
			System.IO.StreamWriter f = new System.IO.StreamWriter(stream,
				System.Text.Encoding.UTF8, 1024, true);

			// A leading separator leaves the first header cell empty, above the name column.
			f.Write(INTSep);
			// export header
			foreach (CFHItem hitem in HItems)
			{
				f.Write(hitem.name + INTSep);
			}

			f.WriteLine();

			foreach (CFItem cfItem in Items)
			{
				string s = cfItem.name;
				f.Write(CEscape(s) + INTSep);

				// Hidden rows export only their name, with no value cells.
				if (!cfItem.hidden)
				{
					if ((cfItem.values != null))
					{
						for (int i = 0; i < cfItem.values.Length; i++)
						{
							decimal d = cfItem.values[i];
							// Zero cells are written as empty fields between separators.
							if ((d > decimal.Zero))
							{
								MPPWork wk = new MPPWork(ParentFile, d);
								// In a task report, assignment cells are written as whole numbers
								// rounded by Convert.ToInt32, and other rows use the MPPWork text;
								// in a resource report, every cell uses the MPPWork text.
								if ((ReportClassType.ToString() == "TASK"))
								{
									if ((cfItem.isAssignment == false))
									{
										f.Write(wk);
									}
									else
									{
									  f.Write(Convert.ToInt32(d).ToString());
									}
								}
								else
								{
									f.Write(wk);
								}
							}
							f.Write(INTSep);

						}
					}
				}
				f.WriteLine();
			}

			f.Dispose();
		}

		/// <summary>
		/// Wraps the text in double quotes and doubles any inner quote, so a"b becomes "a""b"; null
		/// becomes an empty quoted field.
		/// </summary>
		public string CEscape(string _input)
		{
			return "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"";
		}

		public override bool CanExportXML { get { return false; } }
		public override void ExportXML(string FileName) { }
		public override bool CanExportRTF { get { return false; } }
		public override void ExportRTF(string FileName) { }

		/// <summary>
		/// Built on first access and cached until ResetPagesCounters drops it. Scaling is 100
		/// percent on both axes unless the settings ask to adjust it.
		/// </summary>
		public UsageReportPrintComputations Computations
		{
			get
			{
				if (_computations == null)
				{
					Point scaling = new Point(100, 100);

					if (PageSettings.Scaling == ScalingType.Adjust)
					{
						scaling = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);
					}

					_computations = new UsageReportPrintComputations(this, scaling, PageSettings, AvailablePageSize);

					_computations.Compute();
				}

				return _computations;
			}
		}
		/// <summary>
		/// Dropping the cached computations first means the next Computations access lays out pages
		/// for the new page size.
		/// </summary>
		public void PrintStart(RectangleF UsefullPageSize)
		{
			ResetPagesCounters();

			AvailablePageSize = UsefullPageSize.Size;
			PageSettings.PrintStart(ref AvailablePageSize);
			PageSettings.ReportName = Name;
		}

		public void PrintEnd()
		{
			ResetPagesCounters();
		}

		public int NumberOfColumns
		{
			get
			{
				return Computations.NumberOfColumns;
			}
		}

		public bool HasDataToPrint
		{
			get
			{
				return Computations.NumberOfRows > 0;
			}
		}

		public int NumberOfRows
		{
			get
			{
				return Computations.NumberOfRows;
			}
		}

		/// <summary>
		/// Disposes and clears the cached layout so that the next access to Computations rebuilds
		/// it.
		/// </summary>
		public void ResetPagesCounters()
		{
			if (_computations != null)
			{
				_computations.Dispose();
				_computations = null;
			}
		}


		string IPrintable.Name
		{
			// Always returns null through the interface, unlike the public Name set in the
			// constructor.
			get { return null; }
		}

		public bool PrintBlankPages
		{
			get { return false; }
		}

		public void PrintPage(PrintPageEventArgs e, int index)
		{
			PageSettings.PrintPage(ref e, this, index);

			// Page info holds inclusive index ranges: the first and last column in HItems, and the
			// first and last row in Items.
			PageInfoSimpleReport mPageInfo = (PageInfoSimpleReport)Computations.PagesInfo[index];

			Graphics graph = e.Graphics;

			float _cxzoom = mPageInfo.Zoom.X;
			float _cyzoom = mPageInfo.Zoom.Y;

			PointF pOffset = e.MarginBounds.Location;

			int iStartDate = (int)mPageInfo.GridColumnsIndexes[0];
			int iFinishDate = (int)mPageInfo.GridColumnsIndexes[1];
			int iStartRow = (int)mPageInfo.GridRowsIndexes[0];
			int iFinishRow = (int)mPageInfo.GridRowsIndexes[1];

			DrawGridLines(graph, pOffset, iStartDate, iFinishDate, iFinishRow - iStartRow, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);
			// The count is the number of page rows plus one for the header, so the extra line
			// drawn for the Total column runs from the header to the last row.
			DrawTimeScale(graph, pOffset, iStartDate, iFinishDate, iFinishRow - iStartRow + 2, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);

			// Rows start one item height down, below the header row.
			pOffset.Y += Computations.ItemHeight;

			for (int i = iStartRow; i <= iFinishRow; i++)
			{
				DrawItem(graph, pOffset, Items[i], iStartDate, iFinishDate, Computations.ItemHeight, Computations.DateColumnWidth, Computations.TasksWidth);
				pOffset.Y += Computations.ItemHeight;
			}
		}

		private void DrawGridLines(Graphics g, PointF pOffset, int ItemStartDate, int ItemFinishDate, int ItemsCount, int ItemHeight, int DateColumnWidth, int TasksWidth)
		{
			// The number of columns on the page, counting both ends of the inclusive range.
			int _ItemFinishDate = ItemFinishDate - ItemStartDate + 1;

			int _Width = TasksWidth + _ItemFinishDate * DateColumnWidth;
			// The number of rows on the page times the row height, since ItemsCount is the last
			// row index minus the first.
			int _Height = (ItemsCount + 1) * ItemHeight;

			// The grid starts below the header row.
			pOffset.Y += ItemHeight;

			g.DrawLine(Pens.Black, pOffset.X, pOffset.Y + _Height, pOffset.X + _Width, pOffset.Y + _Height);
			g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X + _Width, pOffset.Y);
			g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + _Height);

			pOffset.X += TasksWidth;
			g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + _Height);

			for (int i = 0; i < _ItemFinishDate; i++)
			{
				pOffset.X += DateColumnWidth;
				g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X, pOffset.Y + _Height);
			}
		}

		private void DrawTimeScale(Graphics g, PointF pOffset, int ItemStartDate, int ItemFinishDate, int ItemsCount, int ItemHeight, int DateColumnWidth, int TasksWidth)
		{
			pOffset.X += TasksWidth;

			for (int i = ItemStartDate; i <= ItemFinishDate; ++i)
			{
				g.DrawRectangle(Pens.Black, new RectangleF(pOffset, new SizeF(DateColumnWidth, ItemHeight)));
				g.DrawString(((CFHItem)HItems[i]).name, fReportFont, Brushes.Black, pOffset.X, pOffset.Y);

				// The Total column gets a second vertical line one unit to the right, which marks
				// it off from the week columns.
				if (((CFHItem)HItems[i]).date == DateTime.MinValue)
				{
					g.DrawLine(Pens.Black, pOffset.X + 1, pOffset.Y, pOffset.X + 1, pOffset.Y + ItemHeight * ItemsCount);
				}

				pOffset.X += DateColumnWidth;
			}
		}

		private void DrawItem(Graphics g, PointF pOffset, object Item, int ItemStartDate, int ItemFinishDate, int ItemHeight, int DateColumnWidth, int TasksWidth)
		{
			string _value = "";

			int _ItemFinishDate = ItemFinishDate - ItemStartDate + 1;

			_value = ((CFItem)Item).name;

			// Task, resource and Total rows get a separator line above them, while assignment rows
			// are drawn without one.
			if ((bool)((CFItem)Item).isAssignment == false)
			{
				g.DrawLine(Pens.Black, pOffset.X, pOffset.Y, pOffset.X + TasksWidth + _ItemFinishDate * DateColumnWidth, pOffset.Y);
			}

			// for total line bold top and bottom lines
			if ((((CFItem)Item).task == null) && (((CFItem)Item).resource == null))
			{
				g.DrawLine(Pens.Black, pOffset.X, pOffset.Y + 1, pOffset.X + TasksWidth + _ItemFinishDate * DateColumnWidth, pOffset.Y + 1);
			}


			g.DrawString(_value, fReportFont, Brushes.Black, pOffset.X, (pOffset.Y) + 1);

			pOffset.X += TasksWidth;

			StringFormat _Format = new StringFormat();
			_Format.Alignment = StringAlignment.Far;

			// Hidden rows show only their name; zero cells stay blank and other values are drawn
			// right-aligned in their column cell.
			if ((bool)((CFItem)Item).hidden == false)
			{
				for (int i = ItemStartDate; i <= ItemFinishDate; ++i)
				{
					decimal d = ((CFItem)Item).values[i];

					if ((d > decimal.Zero))
					{

						MPPWork wk = new MPPWork(mReportFile, d);

						g.DrawString(wk.ToString(), fReportFont, Brushes.Black, new RectangleF(pOffset.X, pOffset.Y,
							DateColumnWidth, ItemHeight), _Format);
					}
					pOffset.X += DateColumnWidth;
				}
			}

		}
		public bool IsPageBlank(int index)
		{
			return false;
		}

		/// <summary>
		/// Moves back by the day-of-week number and drops the time: a Wednesday (3) goes back 3
		/// days, and a Sunday (0) stays on the same day.
		/// </summary>
		public DateTime GetSunday(DateTime date)
		{
			return date.AddDays(-1 * (int)date.DayOfWeek).Date;
		}

		public void SetPageIsBlank(int index)
		{

		}

		public int NumberOfPages
		{
			get
			{
				return Computations.NumberOfPages;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return dtStartDate;
			}
		}

		public DateTime FinishDate
		{
			get
			{
				return dtFinishDate;
			}
		}

		UsageReportPrintComputations _computations;


		PageSettings IPrintable.PageSettings
		{
			get
			{
				// Takes the default page settings from the printer settings held by the cached
				// computations.
				return Computations.m_AdvancedPrintSettings.GetPrinterSettings().DefaultPageSettings;
			}
		}
	}
}
