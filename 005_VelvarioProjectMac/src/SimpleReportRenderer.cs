/*
 * Renders a SimpleReport through the AppKit print system and exports its grid as XML. One
 * PrintPageEventArgs ties the printing steps together: the print constructor builds it,
 * SetPaperSizes refreshes its graphics and bounds from the current print operation's paper,
 * ComputeNewPages lays the report out inside its margin bounds, and DrawRect hands it to the
 * report's PrintPage. AppKit asks KnowsPageRange for the page count, and DrawRect draws each page;
 * both recompute paper and pages, so a paper change in the print panel takes effect. ExportXML
 * runs apart from printing and reads the report's grid rows and cells.
 */
using Foundation;
using CylaNex;
using AppKit;
using CoreGraphics;
using AlveTra.PseudoDrawing;
using PrileFen;
using AlveTra;
using System;
using System.IO;
using System.Xml;
using ValdeTra.Mpp;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac
{
	public class SimpleReportRenderer : ReportRenderer
	{
		#region Members
		/// <summary>
		/// Page count from the last ComputeNewPages call; KnowsPageRange reports it to AppKit and
		/// stores it as the report's total.
		/// </summary>
		private int _numberOfPages;

		private SimpleReport _report;
		/// <summary>
		/// Print info from the constructor; RectForPage falls back to it when no print operation is
		/// running.
		/// </summary>
		private NSPrintInfo _printInfo;
		private NevronImageHelper _nevronImageHelper;
		#endregion

		/// <summary>
		/// Shared drawing state for every page: created in the print constructor, its Graphics and
		/// bounds replaced by SetPaperSizes, and passed to the report's PrintPage in DrawRect.
		/// </summary>
		PrintPageEventArgs eventArgs;

		#region Overrides
		/// <summary>
		/// The three export flags pass straight through to the wrapped report, so the report
		/// decides which exports are offered.
		/// </summary>
		public override bool CanExportPDF
		{
			get
			{
				return _report.CanExportPDF;
			}
		}

		public override bool CanExportCSV
		{
			get
			{
				return _report.CanExportCSV;
			}
		}

		public override bool CanExportXML
		{
			get
			{
				return _report.CanExportXML;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Casts to SimpleReport, so any other ReportBase throws InvalidCastException. This
		/// constructor leaves eventArgs, _printInfo and _nevronImageHelper null, so the printing
		/// overrides need the other constructor.
		/// </summary>
		public SimpleReportRenderer(ReportBase report) : base(report)
		{
			_report = (SimpleReport)report;
		}

		public SimpleReportRenderer(ReportBase report, NSPrintInfo printInfo, CGRect rect) : base(report, printInfo, rect)
		{
			_report = (SimpleReport)report;
			_printInfo = printInfo;

			eventArgs = new PrintPageEventArgs();

			// The drawing surface covers the whole sheet from the origin, e.g. 612 by 792 points
			// for a letter page, with SetClip use switched on.
			CGRect bounds = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(bounds);
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;

			// Prepares the report with the full sheet as its area; ComputeNewPages later calls
			// PrintStart again with the narrower margin bounds.
			_report.PrintStart(new AlveTra.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height));

			PrinterSettings settings = new PrinterSettings();
			eventArgs.PageSettings = settings.DefaultPageSettings;

			_report.PageSettings.PrinterSettings = settings;
			_report.ResetPagesCounters();

			// Paper dimensions are truncated to whole numbers, e.g. a width of 595.2 becomes 595.
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new AlveTra.PaperSize(printInfo.PaperName, (Int32)printInfo.PaperSize.Width, (Int32)printInfo.PaperSize.Height);

			_nevronImageHelper = new NevronImageHelper();
		}

		/// <summary>
		/// Zeroes the operation's margins before reading them, so the rectangle starts at the
		/// origin and spans the full paper, e.g. 612 by 792; dividing a zero margin by the scaling
		/// factor leaves the origin at 0.
		/// </summary>
		public override CGRect RectForPage(nint pageNumber)
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;
			// With no running operation, the constructor's print info supplies the size.
			NSPrintInfo printInfo = _printInfo;
			if (NSPrintOperation.CurrentOperation != null)
			{
				printInfo = NSPrintOperation.CurrentOperation.PrintInfo;
			}

			CGRect result = new CGRect(new CGPoint(printInfo.LeftMargin / printInfo.ScalingFactor, printInfo.TopMargin / printInfo.ScalingFactor),
				new CGSize(printInfo.PaperSize.Width - printInfo.LeftMargin - printInfo.RightMargin,
					printInfo.PaperSize.Height - printInfo.BottomMargin - printInfo.TopMargin)
			);

			return result;
		}

		/// <summary>
		/// Tells AppKit that the renderer knows its own page range. Pages are numbered from 1, so
		/// the range runs from 1 to _numberOfPages; paper sizes are refreshed and pages recomputed
		/// first, so the count fits the paper currently chosen.
		/// </summary>
		public override bool KnowsPageRange(ref NSRange aRange)
		{
			aRange.Location = 1;

			SetPaperSizes();

			AlveTra.PaperSize paperSize = new AlveTra.PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
			// Stores the current paper on the report's printer settings, the same value
			// SetPaperSizes has just set from the same print info.
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;

			ComputeNewPages();
			aRange.Length = _numberOfPages;

			// The same count is kept on the page settings as the report's total pages.
			_report.PageSettings.Total_Pages = _numberOfPages;
			return true;
		}

		public override void DrawPageBorder(CGSize borderSize)
		{
			base.DrawPageBorder(borderSize);
		}

		/// <summary>
		/// Draws the page that AppKit is currently printing. During an operation it rebuilds the
		/// graphics for the current paper, recomputes pages and renders the header and footer
		/// images; it then clears the page to white and lets the report draw it.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			if (NSPrintOperation.CurrentOperation != null)
			{
				SetPaperSizes();

				var currentlyActive = _report.PageSettings.mFile.ActiveViewData;
				// Current_Page keeps AppKit's 1-based page number, while PrintPage below receives
				// the 0-based index, e.g. page 3 is drawn as index 2.
				_report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;

				#region Margin and Scaling Calculation

				// The clip is saved before layout and header/footer rendering and restored with
				// Replace afterwards, so PrintPage starts from the clip that SetPaperSizes set.
				AlveTra.Rectangle prevClipBounds = ((OSXGraphics)eventArgs.Graphics).Clip;
				ComputeNewPages();
				// The header image is built right after UpdateFields receives the header RTF
				// parts, and the footer image right after it receives the footer parts, both from
				// the same txtTemp views; each image build must stay directly after its own
				// UpdateFields call. A zero height skips that image.
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
				if (_report.PageSettings.HeaderHeight != 0)
				{
					// Images are as wide as the margin bounds, e.g. 512 for a 612-wide sheet with
					// 50-point side margins.
					_report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
				if (_report.PageSettings.FooterHeight != 0)
				{
					_report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}

				((OSXGraphics)eventArgs.Graphics).SetClip(prevClipBounds, CombineMode.Replace);

				#endregion

				// When the print panel's first accessory controller is a ViewAccessoryController,
				// it is told to refresh the preview on each page draw.
				if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length > 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController) != null)
				{
					(NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
				}
			}
			// Fills the page white before the report draws.
			eventArgs.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);

			_report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);
		}
		#endregion

		#region Methods

		/// <summary>
		/// Syncs the shared event args with the current print operation's paper. It zeroes the
		/// operation's margins and places content by the report's own margins instead, minus the
		/// printer's unprintable offset.
		/// </summary>
		private void SetPaperSizes()
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

			CGSize paperSize = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
			Margins margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;

			// The offset is the report margin less the imageable area's origin, floored at 0: Left
			// 50 with imageable X 18 gives 32, while Left 10 with X 18 gives -8, which becomes 0.
			var marginX = margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
			var marginY = margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;
			marginX = marginX < 0 ? 0 : marginX;
			marginY = marginY < 0 ? 0 : marginY;

			// Width and height subtract both report margins from the paper size, e.g. 612 - 50 -
			// 50 = 512, whatever the offset clamp above gave.
			eventArgs.MarginBounds = new AlveTra.Rectangle(marginX, marginY, (int)paperSize.Width - margins.Left - margins.Right, (int)paperSize.Height - margins.Top - margins.Bottom);
			eventArgs.PageBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			// A fresh graphics object on each call, with its clip, visible clip and clip bounds
			// all covering the whole sheet.
			eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, (int)paperSize.Width, (int)paperSize.Height));

			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
			eventArgs.Graphics.Clip = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			eventArgs.Graphics.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			eventArgs.Graphics.ClipBounds = new AlveTra.Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);

			// The same paper name and truncated size go to both the event args and the report's
			// default page settings.
			eventArgs.PageSettings.PaperSize = new AlveTra.PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new AlveTra.PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (Int32)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
		}

		/// <summary>
		/// Lays the report out within the margin bounds and records the page count. SetPaperSizes
		/// must run first, so that those bounds match the current paper.
		/// </summary>
		private void ComputeNewPages()
		{
			_report.PrintStart(new AlveTra.Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));

			// Two reports, matched by their localized names from the language dictionary, take
			// their pages from the Computations object sized to the available page area:
			// Compute(false) runs, and the count is the number of page-info entries. Any other
			// report supplies its own NumberOfPages.
			if (_report.Name == AppDelegate.lang.HPVDictionary["kFRMRep_OverallocatedResource"].ToString() || _report.Name == AppDelegate.lang.HPVDictionary["kFRMRep_WhoDoesWhat"].ToString())
			{
				_report.Computations.PageSize = _report.AvailablePageSize;
				_report.Computations.Compute(false);
				_numberOfPages = _report.Computations.PagesInfo.Count;
			}
			else
			{
				_numberOfPages = _report.NumberOfPages;
			}
		}

		/// <summary>
		/// Writes the report grid as XML into the stream: a Title element with the project title
		/// and name, then a Content element holding one element per grid row, named row0, row1 and
		/// so on.
		/// </summary>
		public override void ExportXML(MemoryStream stream)
		{
			string colName = string.Empty;

			XmlNode root, content, rowNode, cellNode, predQNode, succQNode, pSchedQNode;
			XmlDocument doc = new XmlDocument();
			int i, j, count, index;

			ArrayList col = new ArrayList();
			ArrayList childCol = new ArrayList();

			string XMLDoc = "";
			XMLDoc += "<root>";
			XMLDoc += "<Title /><Content />";
			XMLDoc += "</root>";

			doc.LoadXml(XMLDoc);

			root = doc.SelectSingleNode("//root/Title");

			XmlNode nameNode = doc.CreateNode(XmlNodeType.Element, "Project_title", "");
			// The title joins the definition name, KeyAsOf and the date with single spaces.
			nameNode.InnerText = _report.Definition.Name + " " + this._report.KeyAsOf + " " + _report.GetMPPCurrentDate();
			root.AppendChild(nameNode);


			nameNode = doc.CreateNode(XmlNodeType.Element, "Project_name", "");
			nameNode.InnerText = _report.mGrid.mFile.ProjectHeader.ProjectTab;
			root.AppendChild(nameNode);

			if (col.Count > 0)
			{
				col.Clear();
			}
			// Builds element names in column order: an empty header becomes Indicators and spaces
			// become underscores, e.g. Task Name becomes Task_Name.
			for (count = 0; count < _report.mGrid.TColumns.Count; count++)
			{
				if (_report.mGrid.TColumns[count].ToString() == "")
				{
					col.Add("Indicators");

				} else
				{
					colName = _report.mGrid.TColumns[count].ToString();


					colName = colName.Replace(" ", "_");
					col.Add(colName);
				}
			}

			content = doc.SelectSingleNode("//root/Content");

			index = -1;
			foreach (RRow row in _report.mGrid.TRows)
			{
				index++;
				rowNode = doc.CreateNode(XmlNodeType.Element, "row" + index.ToString(), "");
				content.AppendChild(rowNode);
				i = 0;


				// Cells are matched to column names by position, so cell i takes col[i].
				foreach (RCell cell in row.Cells)
				{
					colName = col[i].ToString();
					// A leading percent sign gives Percent and any other gives percent: %_Complete
					// becomes Percent_Complete, and Work_% becomes Work_percent. Replace acts on
					// all occurrences, so a name starting with % has every % turned into Percent.
					if (colName.StartsWith("%"))
					{
						colName = colName.Replace("%", "Percent");
					}
					else
					{
						colName = colName.Replace("%", "percent");
					}
					if (colName == null || colName == "")
					{
						colName = i.ToString();
					}
					if (!string.IsNullOrEmpty(colName))
					{
						// Parentheses become underscores, e.g. Cost_(USD) becomes Cost__USD_, and
						// EncodeLocalName escapes whatever is still not valid in an XML name.
						colName = colName.Replace("(", "_").Replace(")", "_");
					}
					cellNode = doc.CreateNode(XmlNodeType.Element, XmlConvert.EncodeLocalName(colName), "");
					colName = cell.Text;


					cellNode.InnerText = colName;
					rowNode.AppendChild(cellNode);
					i++;
				}

				// Rows tagged with a Task get predecessor, successor and schedule blocks plus
				// notes; rows tagged with a Resource get only schedules and notes; other rows keep
				// just their cells.
				if (row.Tag != null)
				{
					if (row.Tag is Task)
					{
						//relations
						if (row._RepPredecessors != null && row._RepPredecessors.Count > 0)
						{
							childCol.Clear();
							j = 0;
							// Child element names come from the collection's header strings, with
							// spaces replaced. Each relation becomes Predecessor_0, Predecessor_1
							// and so on, holding ID, name, type and lag.
							childCol.Add(row._RepPredecessors.sID.Replace(" ", "_"));
							childCol.Add(row._RepPredecessors.sName.Replace(" ", "_"));
							childCol.Add(row._RepPredecessors.sType.Replace(" ", "_"));
							childCol.Add(row._RepPredecessors.sLag.Replace(" ", "_"));
							foreach (RepRelation rel in row._RepPredecessors)
							{
								predQNode = doc.CreateNode(XmlNodeType.Element, "Predecessor_" + j.ToString(), "");
								rowNode.AppendChild(predQNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[0].ToString(), "");
								cellNode.InnerText = rel.sID;
								predQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[1].ToString(), "");
								cellNode.InnerText = rel.sName;
								predQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[2].ToString(), "");
								cellNode.InnerText = rel.sType;
								predQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[3].ToString(), "");
								cellNode.InnerText = rel.sLag;
								predQNode.AppendChild(cellNode);
								j++;
							}

						}

						//successors
						if (row._RepSuccessors != null && row._RepSuccessors.Count > 0)
						{
							childCol.Clear();
							j = 0;
							// Successors follow the same pattern, numbered from Successor_0.
							colName = row._RepSuccessors.sID.Replace(" ", "_");
							childCol.Add(colName);
							colName = row._RepSuccessors.sName.Replace(" ", "_");
							childCol.Add(colName);
							colName = row._RepSuccessors.sType.Replace(" ", "_");
							childCol.Add(colName);
							colName = row._RepSuccessors.sLag.Replace(" ", "_");
							childCol.Add(colName);
							foreach (RepRelation rel in row._RepSuccessors)
							{
								succQNode = doc.CreateNode(XmlNodeType.Element, "Successor_" + j.ToString(), "");
								rowNode.AppendChild(succQNode);

								colName = childCol[0].ToString();
								cellNode = doc.CreateNode(XmlNodeType.Element, colName, "");
								cellNode.InnerText = rel.sID;
								succQNode.AppendChild(cellNode);

								colName = childCol[1].ToString();
								cellNode = doc.CreateNode(XmlNodeType.Element, colName, "");
								cellNode.InnerText = rel.sName;
								succQNode.AppendChild(cellNode);

								cellNode = null;
								colName = childCol[2].ToString();
								cellNode = doc.CreateNode(XmlNodeType.Element, colName, "");
								cellNode.InnerText = rel.sType;
								succQNode.AppendChild(cellNode);

								cellNode = null;
								colName = childCol[3].ToString();
								cellNode = doc.CreateNode(XmlNodeType.Element, colName, "");
								cellNode.InnerText = rel.sLag;
								succQNode.AppendChild(cellNode);
								j++;
							}
						}
						//schedules
						if (row._RepSchedules != null && row._RepSchedules.Count > 0)
						{
							childCol.Clear();
							j = 0;
							// Schedules carry six fields in this order: ID, name, units, work,
							// start and finish, written as Schedule_0, Schedule_1 and so on.
							childCol.Add(row._RepSchedules.sID.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sName.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sUnits.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sWork.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sStart.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sFinish.Replace(" ", "_"));
							foreach (RepSchedule rel in row._RepSchedules)
							{
								pSchedQNode = doc.CreateNode(XmlNodeType.Element, "Schedule_" + j.ToString(), "");
								rowNode.AppendChild(pSchedQNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[0].ToString(), "");
								cellNode.InnerText = rel.sID;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[1].ToString(), "");
								cellNode.InnerText = rel.sName;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[2].ToString(), "");
								cellNode.InnerText = rel.sUnits;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[3].ToString(), "");
								cellNode.InnerText = rel.sWork;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[4].ToString(), "");
								cellNode.InnerText = rel.sStart;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[5].ToString(), "");
								cellNode.InnerText = rel.sFinish;
								pSchedQNode.AppendChild(cellNode);
								j++;
							}
						}
						// Non-empty notes go into a Notes element with one Text child.
						if (row._Notes != null && row._Notes.Length > 0)
						{
							pSchedQNode = doc.CreateNode(XmlNodeType.Element, "Notes", "");
							rowNode.AppendChild(pSchedQNode);

							cellNode = doc.CreateNode(XmlNodeType.Element, "Text", "");
							cellNode.InnerText = row._Notes;
							pSchedQNode.AppendChild(cellNode);
						}
					}
					else if (row.Tag is Resource)
					{
						// Resource schedules are written the same way as task schedules.
						if (row._RepSchedules != null && row._RepSchedules.Count > 0)
						{
							childCol.Clear();
							j = 0;
							childCol.Add(row._RepSchedules.sID.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sName.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sUnits.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sWork.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sStart.Replace(" ", "_"));
							childCol.Add(row._RepSchedules.sFinish.Replace(" ", "_"));
							foreach (RepSchedule rel in row._RepSchedules)
							{
								pSchedQNode = doc.CreateNode(XmlNodeType.Element, "Schedule_" + j.ToString(), "");
								rowNode.AppendChild(pSchedQNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[0].ToString(), "");
								cellNode.InnerText = rel.sID;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[1].ToString(), "");
								cellNode.InnerText = rel.sName;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[2].ToString(), "");
								cellNode.InnerText = rel.sUnits;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[3].ToString(), "");
								cellNode.InnerText = rel.sWork;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[4].ToString(), "");
								cellNode.InnerText = rel.sStart;
								pSchedQNode.AppendChild(cellNode);

								cellNode = doc.CreateNode(XmlNodeType.Element, childCol[5].ToString(), "");
								cellNode.InnerText = rel.sFinish;
								pSchedQNode.AppendChild(cellNode);
								j++;
							}
						}
						if (row._Notes != null && row._Notes.Length > 0)
						{
							pSchedQNode = doc.CreateNode(XmlNodeType.Element, "Notes", "");
							rowNode.AppendChild(pSchedQNode);

							cellNode = doc.CreateNode(XmlNodeType.Element, "Text", "");
							cellNode.InnerText = row._Notes;
							pSchedQNode.AppendChild(cellNode);
						}
					}
				}
			}

			// The document is written to the caller's stream as UTF-16 (Encoding.Unicode).
			var writer = new XmlTextWriter(stream, Encoding.Unicode);
			doc.Save(writer);
		}
		#endregion
	}
}
