/*
 * Drives AppKit's print pagination for a who-does-what-when report by turning NSPrintOperation
 * page geometry into a PrintPageEventArgs that the report draws on. The print constructor builds
 * the event args and a paper-sized OSXGraphics; AppKit then calls KnowsPageRange to learn the page
 * count and DrawRect for each page. Both go through SetPaperSizes, which rebuilds margin bounds
 * and graphics from the current print info, and then ComputeNewPages, which reflows the report
 * into those bounds and stores the page count. The eventArgs field carries this geometry between
 * the calls.
 */
using AppKit;
using AlveTra;
using AlveTra.PseudoDrawing;
using System;
using System.IO;

namespace Velvario.ProjectMac
{
	public class WhoDoesWhatWhenReportRenderer : ReportRenderer
	{
		#region Fields

		/// <summary>
		/// Page count from the last ComputeNewPages call, handed to AppKit by KnowsPageRange.
		/// </summary>
		private int _numberOfPages;

		private CylaNex.WhoDoesWhatWhenReport _report;

		private NSPrintInfo _printInfo;

		private NevronImageHelper _nevronImageHelper;

		/// <summary>
		/// Geometry and drawing surface given to the report; SetPaperSizes replaces its graphics on
		/// every call.
		/// </summary>
		private PrintPageEventArgs eventArgs;

		#endregion
		#region Properties

		/// <summary>
		/// The three export flags forward to the report unchanged.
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
		#region Constructors

		/// <summary>
		/// Sets only the report; eventArgs, _printInfo and the image helper stay null, and the
		/// print overrides read them, so printing needs the other constructor.
		/// </summary>
		public WhoDoesWhatWhenReportRenderer (CylaNex.ReportBase report) : base(report)
		{
			_report = (CylaNex.WhoDoesWhatWhenReport)report;
		}

		public WhoDoesWhatWhenReportRenderer (CylaNex.ReportBase report, NSPrintInfo printInfo, CoreGraphics.CGRect rect) : base(report, printInfo, rect)
		{
			_report = (CylaNex.WhoDoesWhatWhenReport)report;
			_printInfo = printInfo;

			eventArgs = new PrintPageEventArgs();
			var bounds = new global::CoreGraphics.CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(bounds);
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;

			// The first layout uses the full paper rectangle; KnowsPageRange later reflows the
			// report into the margin bounds.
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

		public override CoreGraphics.CGRect RectForPage(nint pageNumber)
		{
			// With all four margins zeroed, the rect below starts at 0,0 and covers the whole
			// sheet, for example 612 x 792 for a 612 x 792 paper size; every page gets this same
			// rect, and page margins come from the report's own settings instead.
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
		/// AppKit page numbers start at 1, so the range runs from 1 to _numberOfPages; returning
		/// true makes AppKit use this range.
		/// </summary>
		public override bool KnowsPageRange(ref Foundation.NSRange aRange)
		{
			
			aRange.Location = 1;
			SetPaperSizes();
			var paperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);

			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
			ComputeNewPages();

			aRange.Length = _numberOfPages;
			// Keeps the total in the page settings next to Current_Page, which DrawRect sets.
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
				// Read after SetPaperSizes, so this is the full-paper clip it just set; it is
				// restored once the header and footer images are built.
				Rectangle oldClip = ((OSXGraphics)eventArgs.Graphics).Clip;					
				ComputeNewPages ();

				// Header and footer images both read the same txtTempLeft, txtTempCenter and
				// txtTempRight boxes, so each image is drawn right after its own UpdateFields
				// call, header first.
				_report.PageSettings.UpdateFields (_report.PageSettings.mFile,_report.PageSettings.ViewData.Header_RTF_Left,_report.PageSettings.ViewData.Header_RTF_Center,_report.PageSettings.ViewData.Header_RTF_Right);
				// A zero height skips rendering; the image is as wide as the margin bounds.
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
			// AppKit's 1-based CurrentPage becomes the report's 0-based index, so page 1 draws
			// index 0.
			_report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);

		
		}

		/// <summary>
		/// Rebuilds eventArgs from the current print info: margin bounds, page bounds, a fresh
		/// full-paper graphics with a full clip, and the paper size on both page-settings objects.
		/// </summary>
		private void SetPaperSizes()
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

			var paper = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;

			Margins margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;

			// The offset is measured from the printable area's origin and clamped at 0: a left
			// margin of 50 with an imageable X of 18 gives 32, while an imageable X of 60 gives
			// -10, which becomes 0.
			int left = margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
			int top = margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;

			if (left < 0) { left = 0; }
			if (top < 0) { top = 0; }

			// Width and height subtract the full margins, not the clamped offsets: a 612-wide
			// sheet with margins of 50 on each side gives 512.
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
			// Layout bounds are set, then the page size, then Compute runs, and only after that is
			// NumberOfPages read.
			_report.PrintStart (new Rectangle (eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));				
			_report.Computations.PageSize = new AlveTra.PseudoDrawing.SizeF (eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
			_report.Computations.Compute ();
			_numberOfPages = _report.NumberOfPages;
		}			

		public override void ExportXML (MemoryStream stream)
		{
			
		}

		#endregion
	}
}
