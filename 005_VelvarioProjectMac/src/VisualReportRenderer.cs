/*
 * Connects a visual report to the macOS print system. The print constructor builds a shared
 * PrintPageEventArgs with a page-sized OSXGraphics, starts the report on the full paper and copies
 * the NSPrintInfo paper size into the report's printer settings. When AppKit asks for the page
 * range, and again before each page is drawn, SetPaperSizes zeroes the operation's margins and
 * rebuilds the margin bounds, page bounds and graphics. ComputeNewPages then re-paginates the
 * report into those margin bounds. DrawRect also renders header and footer images and then hands
 * the page index to the report's PrintPage.
 */
using CoreGraphics;
using AlveTra;
using AlveTra.PseudoDrawing;
using Foundation;
using System;
using System.IO;
using AppKit;
namespace Velvario.ProjectMac
{
	public class VisualReportRenderer: ReportRenderer 
	{
		#region Member Variables
		/// <summary>
		/// Page count from the last ComputeNewPages call, used as the print range length and as the
		/// report's total pages.
		/// </summary>
		int _numberOfPages;
		CylaNex.VisualReport _report;
		private NSPrintInfo _printInfo;
		private NevronImageHelper _nevronImageHelper;
		/// <summary>
		/// Created only by the print constructor; SetPaperSizes replaces its Graphics, bounds and
		/// paper size each time it runs.
		/// </summary>
		private PrintPageEventArgs eventArgs;
		#endregion
		#region INHERITED public Properties inherited from ReportRenderer
		/// <summary>
		/// Export capabilities are read directly from the wrapped report.
		/// </summary>
		public override bool CanExportPDF { get { return _report.CanExportPDF; } }
		public override bool CanExportCSV { get { return _report.CanExportCSV; } }
		public override bool CanExportXML { get { return _report.CanExportXML; } }
		#endregion
		#region Constructor
		public VisualReportRenderer (CylaNex.ReportBase report):base(report )
		{
			// The report must be a CylaNex.VisualReport, otherwise this cast throws
			// InvalidCastException.
			_report = (CylaNex.VisualReport)report;
		}

		public VisualReportRenderer(CylaNex.ReportBase report, NSPrintInfo printInfo, CGRect rect): base(report, printInfo, rect)
		{
			_report = (CylaNex.VisualReport)report;
			_printInfo = printInfo;
			eventArgs = new PrintPageEventArgs ();
			// Covers the whole sheet with origin 0,0 and no margins subtracted.
			var box = new CGRect (0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(box );
			((OSXGraphics)(eventArgs.Graphics )).UseSetClip = true;
			// Initial start on the full paper; ComputeNewPages later restarts the report inside
			// the margin bounds.
			_report.PrintStart(new Rectangle ((int)box.X, (int)box.Y, (int)box.Width, (int)box.Height ));
			var prnSettings = new PrinterSettings();
			eventArgs.PageSettings = prnSettings.DefaultPageSettings;
			_report.PageSettings.PrinterSettings = prnSettings;
			_report.ResetPagesCounters();
			// Point sizes are truncated to int, so a 612x792 sheet becomes PaperSize(name, 612,
			// 792).
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);
			_nevronImageHelper = new NevronImageHelper ();
		}
		#endregion
		#region METHODS
		public override CGRect RectForPage(nint pageNumber)
		{
			// Because all four margins are zeroed, the returned rect starts at (0,0) and equals
			// the paper size, for example 612x792.
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;
			var pInfo = _printInfo;
			// Falls back to the print info passed to the constructor when no operation is running.
			if (NSPrintOperation.CurrentOperation != null)
			{
				pInfo = NSPrintOperation.CurrentOperation.PrintInfo;
			}
			return new CGRect(new CGPoint(pInfo.LeftMargin / pInfo.ScalingFactor, pInfo.TopMargin / pInfo.ScalingFactor), new CGSize(pInfo.PaperSize.Width - pInfo.LeftMargin - pInfo.RightMargin, pInfo.PaperSize.Height - pInfo.BottomMargin - pInfo.TopMargin));
		}	

		public override bool KnowsPageRange(ref Foundation.NSRange aRange)
		{
			// Cocoa page numbers start at 1, so the range is 1 to _numberOfPages.
			aRange.Location = 1;
			SetPaperSizes();
			var paperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
			// Pagination depends on the margin bounds that SetPaperSizes has just rebuilt, so this
			// call must follow it.
			ComputeNewPages();
			aRange.Length = _numberOfPages;
			_report.PageSettings.Total_Pages = _numberOfPages;
			return true;
		}

		public override void DrawPageBorder(CGSize borderSize)
		{
			base.DrawPageBorder(borderSize);
		}
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			if (NSPrintOperation.CurrentOperation != null)
			{
				SetPaperSizes();
				var curRptSettings = _report.PageSettings.mFile.ActiveViewData;
				// Stores the 1-based page number for header and footer fields before they are
				// updated below.
				_report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;
				// Captures the clip of the fresh graphics so it can be restored with Replace after
				// the header and footer images are built.
				var clipBounds = ((OSXGraphics)(eventArgs.Graphics)).Clip;
				ComputeNewPages ();
				// The header image reads txtTempLeft/Center/Right right after this call with the
				// header RTF. The footer block repeats the pair with the footer RTF, so each call
				// must stay directly before its image.
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
				// With zero height no image is rendered and the previous Hdr_Image stays in place.
				if (_report.PageSettings.HeaderHeight != 0)
				{
					_report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
				if (_report.PageSettings.FooterHeight != 0)
				{
					_report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}
				((OSXGraphics)(eventArgs.Graphics)).SetClip(clipBounds, CombineMode.Replace);
				// Only the first accessory controller is checked; if it is a
				// ViewAccessoryController, it is asked to refresh the preview.
				if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length > 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
				{
					(NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
				}
			}
			eventArgs.Graphics.Clear (Color.White);
			// Converts the 1-based page to a 0-based index, so page 3 draws index 2; with no
			// operation, index 0 is drawn.
			_report.PrintPage(eventArgs, NSPrintOperation.CurrentOperation != null ? (int)NSPrintOperation.CurrentOperation.CurrentPage - 1 : 0);
		}
		private void  SetPaperSizes()
		{
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;
			var pSize = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
			var mgns = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;
			// The report's margin minus the imageable origin, clamped at 0. For example, 72 - 18 =
			// 54, but 72 - 90 gives -18, which becomes 0.
			int leftMargin = mgns.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
			int topMargin = mgns.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;
			if (leftMargin < 0)
				leftMargin = 0;
			if (topMargin < 0)
				topMargin = 0;
			// The width and height subtract the report's full margins, not the clamped ones, for
			// example 612 - 72 - 72 = 468.
			eventArgs.MarginBounds = new Rectangle (leftMargin, topMargin, (int)pSize.Width - mgns.Left - mgns.Right, (int)pSize.Height - mgns.Top - mgns.Bottom);
			eventArgs.PageBounds = new Rectangle (0, 0, (int)pSize.Width, (int)pSize.Height);
			// A new graphics object on every call resets any clip left over from the previous
			// page.
			eventArgs.Graphics = new OSXGraphics(new CoreGraphics.CGRect(0, 0, (int)pSize.Width, (int)pSize.Height));
			((OSXGraphics)(eventArgs.Graphics )).UseSetClip = true;
			eventArgs.Graphics.Clip = new Rectangle (0, 0, (int)pSize.Width, (int)pSize.Height);
			eventArgs.Graphics.VisibleClipBounds = new Rectangle (0, 0, (int)pSize.Width, (int)pSize.Height);
			eventArgs.Graphics.ClipBounds = new Rectangle (0, 0, (int)pSize.Width, (int)pSize.Height);
			eventArgs.PageSettings.PaperSize = new PaperSize (NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize (NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
		}
		private  void ComputeNewPages()
		{
			// Restarts the report inside the current margin bounds before paginating, so
			// SetPaperSizes must have run first.
			_report.PrintStart(new Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));
			_report.AvailablePageSize = new SizeF(eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
			_report.ComputePages();
			_numberOfPages = _report.NumberOfPages;

		}
		public override void ExportXML (System.IO.MemoryStream stream)
		{
			
		}
		#endregion
	}
}
