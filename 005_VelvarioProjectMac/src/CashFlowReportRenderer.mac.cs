/*
 * Connects a cash flow report to AppKit printing. The print constructor builds the shared page
 * arguments and a graphics surface the size of the paper. KnowsPageRange paginates the report for
 * the current paper, and DrawRect renders one page per call. Before pages are counted and before
 * each page is drawn, SetPaperSizes rebuilds margins, bounds and a fresh surface from the current
 * print info, and ComputeNewPages then paginates again over those margin bounds. The eventArgs
 * object is the shared state that carries all of this into the report's PrintPage.
 */
using System;
using CoreGraphics;
using ObjCRuntime;
using Foundation;
using AppKit;
using AlveTra.PseudoDrawing;
using System.Security.Cryptography;
using Velvario.ProjectMac;
using AlveTra;
using CylaNex;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
	public class CashFlowReportRenderer:ReportRenderer
	{
		/// <summary>
		/// Set by ComputeNewPages from the report's computed pages and given to AppKit as the
		/// length of the page range.
		/// </summary>
		int _numberOfPages;
		CashFlowReport _report;
		NSPrintInfo _printInfo;
		NevronImageHelper _nevronImageHelper;
		/// <summary>
		/// Shared page arguments; SetPaperSizes replaces their graphics and bounds, and DrawRect
		/// passes them to the report.
		/// </summary>
		PrintPageEventArgs eventArgs;

		public override bool CanExportXML
		{
			get { return _report.CanExportXML; }		
		}
		public CashFlowReportRenderer(ReportBase report) : base(report)
		{
			_report = (CashFlowReport)report;
		}

		/// <summary>
		/// Sets up a surface the size of the paper and starts the report on the full paper
		/// rectangle, then attaches default printer settings and resets the page counters. Paper
		/// width and height are cast to int, so fractional points are dropped.
		/// </summary>
		public CashFlowReportRenderer(ReportBase report, NSPrintInfo printInfo, CGRect rect) : base(report, printInfo, rect)
		{
			_report = (CashFlowReport)report;
			_printInfo = printInfo;
			eventArgs = new PrintPageEventArgs();
		
			CGRect rectF = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(rectF);
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;

			_report.PrintStart(new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height));

			PrinterSettings od = new PrinterSettings();
			eventArgs.PageSettings = od.DefaultPageSettings;

			_report.PageSettings.PrinterSettings = od;
			_report.ResetPagesCounters();

			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);

			_nevronImageHelper = new NevronImageHelper();
		}

		/// <summary>
		/// Zeroing the margins first makes the origin 0/ScalingFactor = (0,0) and the size the
		/// whole paper, so every page rectangle covers the full sheet.
		/// </summary>
		public override CGRect RectForPage(nint pageNumber)
		{
			// Trying to remove nsprintoperation difference calculations as we do dont need those anymore
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

			NSPrintInfo printInfo = _printInfo;

			if (NSPrintOperation.CurrentOperation != null)
			{
				printInfo = NSPrintOperation.CurrentOperation.PrintInfo;
			}

			return new CGRect(new CGPoint(printInfo.LeftMargin / printInfo.ScalingFactor, printInfo.TopMargin / printInfo.ScalingFactor),
							  new CGSize(printInfo.PaperSize.Width - printInfo.LeftMargin - printInfo.RightMargin, printInfo.PaperSize.Height - printInfo.BottomMargin - printInfo.TopMargin));
		}

		/// <summary>
		/// AppKit page numbers start at 1; the length comes from paginating the report again for
		/// the paper chosen in the current operation.
		/// </summary>
		public override bool KnowsPageRange(ref NSRange aRange)
		{
			aRange.Location = 1;
			SetPaperSizes();

			PaperSize ps = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = ps;
			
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
			if (NSPrintOperation.CurrentOperation!= null)
			{
				SetPaperSizes();
				ViewData viewData = _report.PageSettings.mFile.ActiveViewData;			
				// The 1-based AppKit page number is stored for the header and footer fields;
				// PrintPage below gets the 0-based index.
				_report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;

				// The clip is captured before the page is paginated and the header and footer
				// images are built, and it is restored after them.
				Rectangle clipBounds = ((OSXGraphics)eventArgs.Graphics).Clip;				
				ComputeNewPages();
				// UpdateFields fills the temporary text views from the header RTF, and those views
				// are drawn into one image as wide as the margin bounds. This step is skipped when
				// the header height is zero.
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
				if (_report.PageSettings.HeaderHeight != 0)
				{
					_report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}
				
				// The footer reuses the same temporary views, so the header image must be built
				// before this call overwrites them.
				_report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
				if (_report.PageSettings.FooterHeight != 0)
				{
					_report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
				}

				((OSXGraphics)eventArgs.Graphics).SetClip(clipBounds, CombineMode.Replace);

				// Only an accessory controller of the expected type, in the first slot of the
				// print panel, is told to refresh its preview.
				if(NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length != 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
				{
					(NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
				}
			}
			
			// Index 0 is passed for AppKit page 1.
			eventArgs.Graphics.Clear(Color.White);
			_report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);			
		}

		/// <summary>
		/// Sets the AppKit margins to zero and takes the report's own margins instead. The origin
		/// of the margin bounds is the report margin minus the imageable origin, clamped at 0; for
		/// example, a left margin of 50 with an imageable X of 18 gives 32, and with an imageable X
		/// of 60 it gives -10, clamped to 0. The width is the paper width minus both margins, so
		/// 612 - 50 - 50 = 512.
		/// </summary>
		void SetPaperSizes()
		{
			
			// Trying to remove nsprintoperation difference calculations as we do dont need those anymore
			NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0;
			NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0;

			CGSize paperSize = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
			Margins margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;
			int leftMargin = margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
			int topMargin = margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;

			if (leftMargin < 0)
				leftMargin = 0;
			if (topMargin < 0)
				topMargin = 0;


			eventArgs.MarginBounds = new Rectangle(leftMargin, topMargin, ((int)paperSize.Width - margins.Left - margins.Right), ((int)paperSize.Height - margins.Top - margins.Bottom));
			eventArgs.PageBounds = new Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);

			// Each call builds a new surface whose clip, visible clip and clip bounds all cover
			// the full paper.
			eventArgs.Graphics = new OSXGraphics(new CGRect(0f, 0f, (float)(int)(paperSize.Width), (float)(int)(paperSize.Height)));
			((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
			eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			eventArgs.Graphics.VisibleClipBounds = new Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			eventArgs.Graphics.ClipBounds = new Rectangle(0, 0, (int)paperSize.Width, (int)paperSize.Height);
			eventArgs.PageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);

			_report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
		}

		/// <summary>
		/// Reads the margin bounds, so SetPaperSizes must run first. The report is restarted on
		/// those bounds, and its computed page count becomes _numberOfPages.
		/// </summary>
		void ComputeNewPages()
		{
			_report.PrintStart(new Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));
			_report.Computations.PageSize = new SizeF(eventArgs.MarginBounds.Width , eventArgs.MarginBounds.Height);
			_report.Computations.Compute();

			_numberOfPages = _report.Computations.PagesInfo.Count;
		}

		public override void ExportXML(System.IO.MemoryStream stream)
		{
		}
	}
}
