/*
 * Lets AppKit paginate, preview and print a usage report. The printing constructor builds one
 * shared PrintPageEventArgs on a surface the size of the paper and primes the report with that
 * size. KnowsPageRange rebuilds the margin and page bounds with SetPaperSizes, then lays the pages
 * out with ComputeNewPages. DrawRect repeats that work for each page before drawing it. The report
 * is stored as the base type and cast to the usage type wherever usage-only members are called,
 * and the page count is the number of page entries the layout produces.
 */
using System;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra;

namespace Velvario.ProjectMac
{
    public class UsageReportRenderer : ReportRenderer
    {
        /// <summary>
        /// Page count from the last layout, handed to AppKit as the length of the page range.
        /// </summary>
        int _numberOfPages;
        /// <summary>
        /// Held as the base type. Usage-only members are reached by casting at each call, and each
        /// such cast throws if the report is another kind.
        /// </summary>
        CylaNex.ReportBase _report;
        NSPrintInfo _printInfo;
        NevronImageHelper _nevronImageHelper;
        PrintPageEventArgs eventArgs;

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

        /// <summary>
        /// Constructor
        /// </summary>
        public UsageReportRenderer(CylaNex.ReportBase report)
            : base(report)
        {
            // The cast checks at construction that the report is a usage report, throwing
            // InvalidCastException otherwise.
            _report = (CylaNex.UsageReport)(Object)report;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UsageReportRenderer(CylaNex.ReportBase report, NSPrintInfo printInfo, CGRect rect)
            : base(report, printInfo, rect)
        {
            // This constructor stores the report without a cast, so a report of another type first
            // fails at the cast on the next PrintStart call.
            _report = report;
            _printInfo = printInfo;
            eventArgs = new PrintPageEventArgs();
            // The surface starts at the origin and covers the whole paper in print info units.
            CGRect graphicsRect = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
            eventArgs.Graphics = new OSXGraphics(graphicsRect);
            (eventArgs.Graphics as OSXGraphics).UseSetClip = true;
            ((CylaNex.UsageReport)_report).PrintStart(new Rectangle((int)graphicsRect.X, (int)graphicsRect.Y, (int)graphicsRect.Width, (int)graphicsRect.Height));
            // The event args and the report share one PrinterSettings object, whose margins
            // SetPaperSizes reads later.
            PrinterSettings printerSettings = new PrinterSettings();
            eventArgs.PageSettings = printerSettings.DefaultPageSettings;
            _report.PageSettings.PrinterSettings = printerSettings;
            ((CylaNex.UsageReport)_report).ResetPagesCounters();
            // The int casts truncate the paper size to whole units.
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);
            _nevronImageHelper = new NevronImageHelper();
        }

        #region Printing
        /// <summary>
        /// Gives AppKit the area to image for a page. pageNumber is not read. With the margins
        /// zeroed, the result is the full paper starting at 0,0.
        /// </summary>
        public override CGRect RectForPage(nint pageNumber)
        {
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0f;
            NSPrintInfo pInfo = _printInfo;
            if (NSPrintOperation.CurrentOperation != null)
            {
                pInfo = NSPrintOperation.CurrentOperation.PrintInfo;
            }
            return new CGRect(new CGPoint(pInfo.LeftMargin / pInfo.ScalingFactor, pInfo.TopMargin / pInfo.ScalingFactor), new CGSize(pInfo.PaperSize.Width - pInfo.LeftMargin - pInfo.RightMargin, pInfo.PaperSize.Height - pInfo.BottomMargin - pInfo.TopMargin));
        }

        /// <summary>
        /// AppKit numbers pages from 1. The length comes from a layout at the paper size now in the
        /// print panel, and returning true means the view paginates itself.
        /// </summary>
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            aRange.Location = 1;
            // This must run before ComputeNewPages so the layout uses margin bounds for the
            // current paper.
            SetPaperSizes();
            PaperSize m_Papersize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = m_Papersize;
            ComputeNewPages();
            aRange.Length = _numberOfPages;
            _report.PageSettings.Total_Pages = _numberOfPages;
            return true;
        }

        public override void DrawPageBorder(CGSize borderSize)
        {
            base.DrawPageBorder(borderSize);
        }

        /// <summary>
        /// Draws one page. Inside a print operation it rebuilds the sizes and the layout, records
        /// the current page, renders header and footer images and restores the clip. It then clears
        /// the page to white and draws index CurrentPage minus 1, so AppKit page 1 is report page
        /// 0.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            //For print preview
            if (NSPrintOperation.CurrentOperation != null)
            {
                SetPaperSizes();
                var viewData = _report.PageSettings.mFile.ActiveViewData;
                // The current page is set before UpdateFields fills the header and footer text.
                _report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;
                var prevClip = (eventArgs.Graphics as OSXGraphics).Clip;
                ComputeNewPages();
                // The header image reads the temporary text views that this call fills. The footer
                // refills the same views, so each update must directly precede its image.
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
                if (_report.PageSettings.HeaderHeight != 0)
                {
                    _report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, (int)_report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
                // A footer height of zero skips the footer image.
                if (_report.PageSettings.FooterHeight != 0)
                {
                    _report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, (int)_report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                (eventArgs.Graphics as OSXGraphics).SetClip(prevClip, AlveTra.PseudoDrawing.CombineMode.Replace);
                //Change view mode of printer preview
                if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length != 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
                    (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
            }
            eventArgs.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);
            ((CylaNex.UsageReport)_report).PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);
        }

        /// <summary>
        /// Zeroes the print info margins, derives MarginBounds from the report margins offset by
        /// the imageable origin, and replaces the graphics with a fresh surface the size of the
        /// paper, with every clip set to the full page.
        /// </summary>
        private void SetPaperSizes()
        {
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0f;
            CGSize m_size = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
            Margins m_margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;
            // For example, a margin of 100 with an imageable X of 18 gives 82. A negative result
            // is clamped to 0.
            int leftMargin = m_margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
            int topMargin = m_margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;
            if (leftMargin < 0)
                leftMargin = 0;
            if (topMargin < 0)
                topMargin = 0;
            eventArgs.MarginBounds = new Rectangle(leftMargin,
                                              topMargin,
                                              (int)m_size.Width - m_margins.Left - m_margins.Right,
                                              (int)m_size.Height - m_margins.Top - m_margins.Bottom);

            eventArgs.PageBounds = new Rectangle(0, 0,
                                            (int)m_size.Width,
                                            (int)m_size.Height);
            eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, (int)m_size.Width, (int)m_size.Height));
            (eventArgs.Graphics as OSXGraphics).UseSetClip = true;
            eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            eventArgs.Graphics.VisibleClipBounds = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            eventArgs.Graphics.ClipBounds = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            eventArgs.PageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            // The report and the event args get the same paper, so layout and drawing agree.
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
        }

        /// <summary>
        /// Lays the report out for the current margin bounds. The page count is the number of
        /// entries in the computed page list, so three entries make AppKit show pages 1 to 3.
        /// </summary>
        private void ComputeNewPages()
        {
            ((CylaNex.UsageReport)_report).PrintStart(new Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));
            ((CylaNex.UsageReport)_report).Computations.PageSize = new AlveTra.PseudoDrawing.SizeF(eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
            ((CylaNex.UsageReport)_report).Computations.Compute();
            _numberOfPages = ((CylaNex.UsageReport)_report).Computations.PagesInfo.Count;
        }
        #endregion

        public override void ExportXML(MemoryStream stream)
        {
        }
    }
}
