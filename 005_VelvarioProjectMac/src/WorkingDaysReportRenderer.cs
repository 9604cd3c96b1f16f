/*
 * Paginates and prints a working-days calendar report through AppKit view printing, and exports
 * the same data as XML. For printing, KnowsPageRange and DrawRect call SetPaperSizes to rebuild
 * the shared eventArgs geometry from the current print info, then ComputeNewPages to reflow the
 * report and store the page count, and DrawRect finally has the report draw one page. ExportXML
 * builds a document with a Title section holding the report heading and project name and a Content
 * section listing, for each base calendar, its weekly hours and its exceptions, then writes it to
 * the given stream.
 */
using AppKit;
using AlveTra;
using AlveTra.PseudoDrawing;
using System;
using System.IO;
using System.Xml;

namespace Velvario.ProjectMac
{
	public class WorkingDaysReportRenderer : ReportRenderer
	{
		#region Fields

		/// <summary>
		/// Set by ComputeNewPages and reported to AppKit as the page range length.
		/// </summary>
		private int _numberOfPages;

		private CylaNex.WorkingDays _report;

		private NSPrintInfo _printInfo;

		private NevronImageHelper _nevronImageHelper;

		/// <summary>
		/// Carries margin bounds, page bounds and graphics from SetPaperSizes to ComputeNewPages
		/// and PrintPage.
		/// </summary>
		private PrintPageEventArgs eventArgs;

		#endregion
		#region Properties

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
		#region Constructors

		/// <summary>
		/// Only the report is set; the print overrides read eventArgs and _printInfo, which this
		/// constructor leaves null.
		/// </summary>
		public WorkingDaysReportRenderer (CylaNex.ReportBase report) : base(report)
		{
			_report = (CylaNex.WorkingDays)report;
		}

		public WorkingDaysReportRenderer (CylaNex.ReportBase report, NSPrintInfo printInfo, CoreGraphics.CGRect rect) : base(report, printInfo, rect)
		{
			_report = (CylaNex.WorkingDays)report;
			_printInfo = printInfo;

			eventArgs = new PrintPageEventArgs();
			var bounds = new global::CoreGraphics.CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(bounds);
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;

			// The first layout spans the whole paper; later calls reflow into the margin bounds.
			_report.PrintStart(new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height));
			var printerSettings = new PrinterSettings();
			eventArgs.PageSettings = printerSettings.DefaultPageSettings;						
			_report.PageSettings.PrinterSettings = printerSettings;
			_report.ResetPagesCounters ();
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);

			_nevronImageHelper = new NevronImageHelper();
		}

		#endregion
		#region Methods

		/// <summary>
		/// With the margins zeroed the result is the full sheet from 0,0, the same for every page.
		/// </summary>
		public override CoreGraphics.CGRect RectForPage(nint pageNumber)
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;
			var printInfo = _printInfo;
			if (NSPrintOperation.CurrentOperation != null)
				printInfo = NSPrintOperation.CurrentOperation.PrintInfo;

			return new CoreGraphics.CGRect(
				  new CoreGraphics.CGPoint(printInfo.LeftMargin / printInfo.ScalingFactor, printInfo.TopMargin / printInfo.ScalingFactor),
				  new CoreGraphics.CGSize(printInfo.PaperSize.Width - printInfo.LeftMargin - printInfo.RightMargin, printInfo.PaperSize.Height - printInfo.BottomMargin - printInfo.TopMargin));
		}

		/// <summary>
		/// The range starts at 1 because AppKit numbers pages from 1; its length is the page count
		/// after reflowing to the chosen paper.
		/// </summary>
		public override bool KnowsPageRange(ref Foundation.NSRange aRange)
		{
			
			aRange.Location = 1;
			SetPaperSizes();
			var paperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);

			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
			ComputeNewPages();

			aRange.Length = _numberOfPages;
			_report.PageSettings.Total_Pages = _numberOfPages;
			return true;
		}

		public override void DrawPageBorder(CoreGraphics.CGSize borderSize)
		{
			base.DrawPageBorder(borderSize);
		}

		public override void DrawRect (CoreGraphics.CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);
			if (NSPrintOperation.CurrentOperation != null) 
			{
				SetPaperSizes ();
				var projectData = _report.PageSettings.mFile.ActiveViewData;

				_report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;
				// This is the full-paper clip that SetPaperSizes just set, and it is put back
				// before the accessory refresh.
				Rectangle oldClip = ((OSXGraphics)eventArgs.Graphics).Clip;					
				ComputeNewPages ();

				// Header then footer: each image is rendered right after the UpdateFields call for
				// its own texts, since both read the same txtTemp boxes.
				_report.PageSettings.UpdateFields (_report.PageSettings.mFile,_report.PageSettings.ViewData.Header_RTF_Left,_report.PageSettings.ViewData.Header_RTF_Center,_report.PageSettings.ViewData.Header_RTF_Right);
				if (_report.PageSettings.HeaderHeight != 0)
				{					
					_report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);					
				}

				_report.PageSettings.UpdateFields (_report.PageSettings.mFile,_report.PageSettings.ViewData.Footer_RTF_Left,_report.PageSettings.ViewData.Footer_RTF_Center,_report.PageSettings.ViewData.Footer_RTF_Right);
				if (_report.PageSettings.FooterHeight != 0)
				{					
					_report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);					
				}

				((OSXGraphics)eventArgs.Graphics).SetClip(oldClip, CombineMode.Replace);					
				if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers ().Length > 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers () [0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers () [0] is ViewAccessoryController)
					(NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers () [0] as ViewAccessoryController).ChangeSettingToRefreshPreview ();
			}
			eventArgs.Graphics.Clear(Color.White); 
			// CurrentPage is 1-based; the report expects a 0-based index.
			_report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);

		
		}

		private void SetPaperSizes()
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

			var paper = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;

			Margins margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;

			// Clamped at 0: a top margin of 20 with an imageable Y of 30 gives -10 and becomes 0.
			int left = margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
			int top = margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;

			if (left < 0) { left = 0; }
			if (top < 0) { top = 0; }

			eventArgs.MarginBounds = new Rectangle(left,
				top,
				(int)paper.Width - margins.Left - margins.Right,
				(int)paper.Height - margins.Top - margins.Bottom);

			eventArgs.PageBounds = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);

			eventArgs.Graphics = new OSXGraphics(new CoreGraphics.CGRect(0f, 0f, (float)(int)paper.Width, (float)(int)paper.Height));
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
			eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);			
			eventArgs.Graphics.VisibleClipBounds = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);
			eventArgs.Graphics.ClipBounds = new Rectangle(0, 0, (int)paper.Width, (int)paper.Height);

			eventArgs.PageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);						
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
		}

		private void ComputeNewPages()
		{						
			// Compute must follow the new page size, and NumberOfPages is read only after it.
			_report.PrintStart (new Rectangle (eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));				
			_report.Computations.PageSize = new AlveTra.PseudoDrawing.SizeF (eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
			_report.Computations.Compute ();
			_numberOfPages = _report.NumberOfPages;
		}			

		/// <summary>
		/// Builds the whole document in memory before writing, so nothing reaches the stream until
		/// the loops end.
		/// </summary>
		public override void ExportXML (MemoryStream stream)
		{									
			// Starts from a fixed skeleton with empty Title and Content elements that the nodes
			// below are attached to.
			var xmlString = "";

			xmlString += "<root>";
			xmlString += "<Title />" + "<Content />";
			xmlString += "</root>";

			XmlDocument xmldoc = new XmlDocument ();
			xmldoc.LoadXml (xmlString);

			// root is the Title element and root1 the Content element; heading and project name go
			// under Title, calendars under Content.
			XmlNode root = xmldoc.SelectSingleNode ("//root/Title");
			XmlNode child;
			XmlNode child1;
			XmlNode root1 = xmldoc.SelectSingleNode ("//root/Content");

			child = xmldoc.CreateNode (XmlNodeType.Element, "Project_title", "");						
			child.InnerText = "Working days as of " + _report.GetMPPCurrentDate ();
			root.AppendChild (child);

			child = xmldoc.CreateNode (XmlNodeType.Element, "Project_name", "");									
			child.InnerText = (_report.mFile).ProjectHeader.ProjectTab;
			root.AppendChild (child);
			
			foreach (var baseCalendar in _report.GetBaseCalendars ()) 
			{
				// FillCalendars is called before MCalendar, mBaseCalendar and mExceptions are
				// read, once for each base calendar, so each pass reads the current calendar's
				// data.
				_report.FillCalendars (baseCalendar);

				// child keeps pointing at this Normal_calendar element until the
				// Exception_calendar element replaces it, so the weekday nodes nest under it.
				child = xmldoc.CreateNode (XmlNodeType.Element, "Normal_calendar", "");												  
				child.InnerText = "Base calendar: " + _report.MCalendar.Name;
				root1.AppendChild (child);

				foreach (ValdeTra.Mpp.MPXCalendarHours item in _report.mBaseCalendar) 
				{
					// Day is 1-based: Day 1 reads daysMed[0]; a Day of 0 or above the array length
					// throws.
					var day = _report.daysMed[item.Day-1];

					// The weekday label becomes the element name, so each daysMed entry must be a
					// valid XML name.
					child1 = xmldoc.CreateNode (XmlNodeType.Element, day, "");														
					if (_report.MCalendar.isWorkingDay (item.Day))
                    { 
						// "t" is the current culture's short time pattern; under en-US, hours of 8
						// to 12 and 13 to 17 read "8:00 AM - 12:00 PM, 1:00 PM - 5:00 PM". Both
						// time pairs are always written.
						child1.InnerText = item.FromTime1.ToString ("t") + " - " + item.ToTime1.ToString ("t") + ", " + item.FromTime2.ToString ("t") + " - " + item.ToTime2.ToString ("t"); 
					} else
                    { 
						child1.InnerText = "Nonworking"; 
					}
                    // Appends to the Normal_calendar element, not to Content, giving one nested
                    // element per weekday.
                    child.AppendChild (child1);
				}

				// A new Exception_calendar element is created for each base calendar, even one
				// with no exceptions.
				child = xmldoc.CreateNode (XmlNodeType.Element, "Exception_calendar", "");
				root1.AppendChild (child);
              		
				foreach (ValdeTra.Mpp.MPXCalendarException item in _report.mExceptions)
					{
					   var fromDate = _report.mFile.OptionsViewDate.GetDefaultDate (item.FromDate,_report.mFile);
                       // Date text becomes an element name, so spaces and slashes become
                       // underscores and colons become hyphens, and a leading digit, which
                       // CreateNode rejects, is escaped. A string such as "5/3/2024 8:00" becomes
                       // "_x0035__3_2024_8-00".
                       fromDate = XmlConvert.EncodeLocalName (fromDate.Replace (" ", "_").Replace ("/", "_").Replace (":", "-"));

					   var toDate = _report.mFile.OptionsViewDate.GetDefaultDate (item.ToDate,_report.mFile);
                       toDate = XmlConvert.EncodeLocalName (toDate.Replace (" ", "_").Replace ("/", "_").Replace (":", "-"));
					
					   // A one-day exception is named by its single encoded date; a span joins
					   // both encoded dates with "_-_", so names F and T give F_-_T.
					   if (fromDate == toDate) {
                        child1 = xmldoc.CreateNode (XmlNodeType.Element, fromDate, ""); 
					   } else { child1 = xmldoc.CreateNode (XmlNodeType.Element, fromDate + "_-_" + toDate, "");} 
							
					// Same text as the weekly hours: two time ranges when working, otherwise
					// "Nonworking".
					if (item.IsWorking)
                        { child1.InnerText = item.FromTime1.ToString ("t") + " - " + item.ToTime1.ToString ("t") + ", " + item.FromTime2.ToString ("t") + " - " + item.ToTime2.ToString ("t"); }
					else
                        {child1.InnerText = "Nonworking";}

					child.AppendChild (child1);
				}

			}

			// Encoding.Unicode is UTF-16 little-endian, so the stream holds two bytes for each
			// ASCII character.
			XmlTextWriter xtw = new XmlTextWriter(stream, System.Text.Encoding.Unicode); 
			xmldoc.Save(xtw);
		}

		#endregion
	}
}
