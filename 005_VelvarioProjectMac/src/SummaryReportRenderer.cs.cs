/*
 * Lets AppKit paginate, preview and print a summary report, and exports the report's figures as
 * XML. The printing constructor builds one shared PrintPageEventArgs with an OSXGraphics surface
 * the size of the paper, and primes the report with that size. KnowsPageRange calls SetPaperSizes
 * to rebuild margin and page bounds from the current print info, then calls ComputeNewPages to lay
 * the report out and learn its page count. DrawRect repeats that layout for each page, renders
 * header and footer images, clears the surface to white and asks the report to draw the zero-based
 * page. ExportXML fills a fixed XML tree with date, duration, work, cost, task and resource values
 * and writes it to the caller's stream.
 */
using System;
using System.Collections;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Summary report renderer.
    /// </summary>
    public class SummaryReportRenderer : ReportRenderer
    {
        /// <summary>
        /// Page count from the last layout pass. ComputeNewPages sets it, and KnowsPageRange hands
        /// it to AppKit as the length of the page range.
        /// </summary>
        int _numberOfPages;
        /// <summary>
        /// Same object as the base report, held as the summary type so that summary-only members
        /// such as the date strings and counts can be read directly.
        /// </summary>
        CylaNex.SummaryReport _report;
        /// <summary>
        /// Print info given to the printing constructor. RectForPage uses it unless a current print
        /// operation supplies its own print info.
        /// </summary>
        NSPrintInfo _printInfo;
        /// <summary>
        /// Renders the header and footer RTF text into images as each page is drawn.
        /// </summary>
        NevronImageHelper _nevronImageHelper;
        /// <summary>
        /// Drawing state passed to the report: graphics surface, margin and page bounds, and page
        /// settings. Only the printing constructor creates it. SetPaperSizes replaces its graphics
        /// and bounds, so it must run before ComputeNewPages reads MarginBounds.
        /// </summary>
        PrintPageEventArgs eventArgs;

        /// <summary>
        /// The report decides whether each export format is possible; this renderer passes the
        /// answer through unchanged.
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

        /// <summary>
        /// Constructor
        /// </summary>
        public SummaryReportRenderer(CylaNex.ReportBase report)
            : base(report)
        {
            // The cast is checked at run time, so constructing with any other kind of report
            // throws InvalidCastException.
            _report = (CylaNex.SummaryReport)(Object)report;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SummaryReportRenderer(CylaNex.ReportBase report, NSPrintInfo printInfo, CGRect rect)
            : base(report, printInfo, rect)
        {
            // This cast is checked the same way. The fields set after it exist only in this
            // constructor, so the print and preview members need a renderer built here.
            _report = (CylaNex.SummaryReport)(Object)report;
            _printInfo = printInfo;
            eventArgs = new PrintPageEventArgs();
            // The surface starts at the origin and covers the whole paper in print info units, for
            // example 612 by 792 points for US Letter.
            CGRect graphicsRect = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
            eventArgs.Graphics = new OSXGraphics(graphicsRect);
            (eventArgs.Graphics as OSXGraphics).UseSetClip = true;
            // The first layout uses the full paper with no margins. KnowsPageRange later lays the
            // report out again within the margin bounds.
            _report.PrintStart(new Rectangle((int)graphicsRect.X, (int)graphicsRect.Y, (int)graphicsRect.Width, (int)graphicsRect.Height));
            // The event args and the report share one PrinterSettings object. SetPaperSizes later
            // reads the margins from its DefaultPageSettings.
            PrinterSettings printerSettings = new PrinterSettings();
            eventArgs.PageSettings = printerSettings.DefaultPageSettings;
            _report.PageSettings.PrinterSettings = printerSettings;
            // Page counters are cleared before any page is computed or drawn.
            _report.ResetPagesCounters();
            // The int casts truncate the paper size, so A4's 595.28 points becomes 595.
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);
            _nevronImageHelper = new NevronImageHelper();
        }

        #region Printing
        /// <summary>
        /// Gives AppKit the area to image for a page. pageNumber is not read, because every page
        /// fills the whole sheet. Margins of the current print info are zeroed first, so the
        /// rectangle comes out as the paper itself, for example origin 0,0 and size 612 by 792.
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
            // With the margins at zero, both origin terms are 0 whatever the ScalingFactor, and
            // the size equals the paper size.
            return new CGRect(new CGPoint(pInfo.LeftMargin / pInfo.ScalingFactor, pInfo.TopMargin / pInfo.ScalingFactor), new CGSize(pInfo.PaperSize.Width - pInfo.LeftMargin - pInfo.RightMargin, pInfo.PaperSize.Height - pInfo.BottomMargin - pInfo.TopMargin));
        }

        /// <summary>
        /// AppKit calls this to learn the page range. Pages are numbered from 1, and returning true
        /// tells AppKit that the view paginates itself. The length comes from a fresh layout at the
        /// paper size now chosen in the print panel.
        /// </summary>
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            aRange.Location = 1;
            // This must run before ComputeNewPages so the layout uses margin bounds for the
            // current paper rather than those from the constructor.
            SetPaperSizes();
            PaperSize m_Papersize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = m_Papersize;
            ComputeNewPages();
            aRange.Length = _numberOfPages;
            // The total is stored on the page settings so that later page draws can read it.
            _report.PageSettings.Total_Pages = _numberOfPages;
            return true;
        }

        public override void DrawPageBorder(CGSize borderSize)
        {
            base.DrawPageBorder(borderSize);
        }

        /// <summary>
        /// Draws one page. Inside a print operation it rebuilds the paper sizes and the layout,
        /// records the current page, renders header and footer images and restores the saved clip.
        /// It then clears the page and has the report draw it. AppKit numbers pages from 1 and the
        /// report from 0, so AppKit page 3 is drawn as index 2.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            //For print preview
            if (NSPrintOperation.CurrentOperation != null)
            {
                // Each draw rebuilds the bounds and graphics from the print info as it stands now.
                SetPaperSizes();
                var viewData = _report.PageSettings.mFile.ActiveViewData;
                // The current page is set before the header and footer fields are updated below.
                _report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;
                // This clip is captured before layout and header/footer work, and SetClip puts it
                // back afterwards.
                var prevClip = (eventArgs.Graphics as OSXGraphics).Clip;
                // The layout is recomputed from the margin bounds that SetPaperSizes just rebuilt.
                ComputeNewPages();
                // The image call below reads txtTempLeft, txtTempCenter and txtTempRight. The
                // footer reuses the same views, so each UpdateFields call must come directly
                // before the image built from it.
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
                // A header height of zero skips the header image. Otherwise the image is as wide
                // as the margin bounds and as tall as the header height.
                if (_report.PageSettings.HeaderHeight != 0)
                {
                    _report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, (int)_report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                // This refills the same temporary text views from the footer RTF, replacing the
                // header content already turned into Hdr_Image.
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
                if (_report.PageSettings.FooterHeight != 0)
                {
                    // The footer image is built like the header image, with the footer height.
                    _report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, (int)_report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                (eventArgs.Graphics as OSXGraphics).SetClip(prevClip, AlveTra.PseudoDrawing.CombineMode.Replace);
                //Change view mode of printer preview
                if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length != 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
                    (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
            }
            // The page background is set to white before the report draws onto the surface.
            eventArgs.Graphics.Clear(AlveTra.PseudoDrawing.Color.White);
            // The report's page index is zero-based, so AppKit's page 1 becomes index 0.
            _report.PrintPage(eventArgs, (int)NSPrintOperation.CurrentOperation.CurrentPage - 1);
        }

        /// <summary>
        /// Rebuilds the shared event args from the current print info. The print info margins are
        /// zeroed, the report's own margins define MarginBounds, and a new graphics surface the
        /// size of the paper replaces the old one.
        /// </summary>
        private void SetPaperSizes()
        {
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = 0f;
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = 0f;
            CGSize m_size = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
            Margins m_margins = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;
            // The report margin is reduced by the printer's imageable origin. For example, a
            // margin of 100 with an imageable X of 18 gives 82. A margin smaller than the origin
            // is clamped to 0 below.
            int leftMargin = m_margins.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
            int topMargin = m_margins.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;
            if (leftMargin < 0)
                leftMargin = 0;
            if (topMargin < 0)
                topMargin = 0;
            // Width and height subtract the full report margins. For example, 612 wide with left
            // and right margins of 100 gives 412.
            eventArgs.MarginBounds = new Rectangle(leftMargin,
                                              topMargin,
                                              (int)m_size.Width - m_margins.Left - m_margins.Right,
                                              (int)m_size.Height - m_margins.Top - m_margins.Bottom);

            // The page bounds are always the whole sheet, starting at 0,0.
            eventArgs.PageBounds = new Rectangle(0, 0,
                                            (int)m_size.Width,
                                            (int)m_size.Height);
            // A new surface on each call leaves behind any clip or state from earlier drawing.
            eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, (int)m_size.Width, (int)m_size.Height));
            (eventArgs.Graphics as OSXGraphics).UseSetClip = true;
            // All three clip properties are set to the full page so that no earlier region limits
            // the next draw.
            eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            eventArgs.Graphics.VisibleClipBounds = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            eventArgs.Graphics.ClipBounds = new Rectangle(0, 0, (int)m_size.Width, (int)m_size.Height);
            // The event args and the report's printer settings get the same paper, so layout and
            // drawing agree on its size.
            eventArgs.PageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
        }

        /// <summary>
        /// Lays the report out within the current MarginBounds and records the page count.
        /// SetPaperSizes must run first, or the layout uses stale bounds.
        /// </summary>
        private void ComputeNewPages()
        {
            _report.PrintStart(new Rectangle(eventArgs.MarginBounds.X, eventArgs.MarginBounds.Y, eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height));
            // The page size equals the margin area, for example 412 by 592 for Letter with
            // 100-point margins all round.
            _report.Computations.PageSize = new AlveTra.PseudoDrawing.SizeF(eventArgs.MarginBounds.Width, eventArgs.MarginBounds.Height);
            _report.Computations.Compute();
            // The count is read only after Compute has run, so it reflects this layout.
            _numberOfPages = _report.NumberOfPages;
        }
        #endregion

        #region Export
        /// <summary>
        /// Parses a fixed skeleton with Title and Content elements. Title gets the report name line
        /// and the project name. Content gets the groups Dates, Duration, Work, Costs, Task_status
        /// and Resource_status, whose element text comes from the report's preformatted strings and
        /// counts. The document is saved to the stream through an XmlTextWriter.
        /// </summary>
        public override void ExportXML(MemoryStream stream)
        {
            string strXml = string.Empty;
            ArrayList spec = new ArrayList();
            ArrayList values = new ArrayList();
            string xmlFirstMid = "";
            xmlFirstMid += "<root>";
            xmlFirstMid += "<Title />";
            xmlFirstMid += "<Content />";
            xmlFirstMid += "</root>";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // Parsing the skeleton gives fixed Title and Content nodes, which are located by XPath
            // below.
            doc.LoadXml(xmlFirstMid);
            System.Xml.XmlNode xmlTitle, xmlContent, xmlNode1, xmlChild, xmlNode2;
            xmlTitle = doc.SelectSingleNode("//root/Title");
            xmlChild = doc.CreateNode(System.Xml.XmlNodeType.Element, "Project_title", "");
            // The title joins the name, the as-of text and the current date with single spaces.
            xmlChild.InnerText = _report.Name + " " + _report.KeyAsOf + " " + _report.GetMPPCurrentDate();
            xmlTitle.AppendChild(xmlChild);
            xmlChild = doc.CreateNode(System.Xml.XmlNodeType.Element, "Project_name", "");
            // Project_name takes the project tab text from the report file's project header.
            xmlChild.InnerText = _report.mReportFile.ProjectHeader.ProjectTab;
            xmlTitle.AppendChild(xmlChild);
            xmlContent = doc.SelectSingleNode("//root/Content");
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Dates", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Start", "");
            xmlNode2.InnerText = _report.sDateStartDate;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Finish", "");
            xmlNode2.InnerText = _report.sDateFinishDate;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Baseline_start", "");
            xmlNode2.InnerText = _report.sDateBaseLineStart;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Baseline_finish", "");
            xmlNode2.InnerText = _report.sDateBaseLineFinish;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Actual_start", "");
            xmlNode2.InnerText = _report.sDateActualStart;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Actual_finish", "");
            xmlNode2.InnerText = _report.sDateActualFinish;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Start_variance", "");
            xmlNode2.InnerText = _report.sDateStartVariance;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Finish_variance", "");
            xmlNode2.InnerText = _report.sDateFinishVariance;
            xmlNode1.AppendChild(xmlNode2);
            // Element names such as Schedule_from and Baseline_start repeat across groups, so a
            // value is identified by its parent group.
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Duration", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Schedule_from", "");
            xmlNode2.InnerText = _report.sDurScheduleFrom;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Remaining", "");
            xmlNode2.InnerText = _report.sDurRemaining;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Baseline_start", "");
            xmlNode2.InnerText = _report.sDurDateBaseline;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Actual", "");
            xmlNode2.InnerText = _report.sDurDateActual;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Variance", "");
            xmlNode2.InnerText = _report.sDurDateVariance;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Percent_complete", "");
            xmlNode2.InnerText = _report.sDurPercentComplete;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Work", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Schedule_from", "");
            xmlNode2.InnerText = _report.sWScheduleFrom;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Remaining", "");
            xmlNode2.InnerText = _report.sWScheduleRemaining;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Baseline_start", "");
            xmlNode2.InnerText = _report.sWBaselineWork;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Actual", "");
            xmlNode2.InnerText = _report.sWBaselineStart;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Variance", "");
            xmlNode2.InnerText = _report.sWWorkVariance;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Percent_complete", "");
            xmlNode2.InnerText = _report.sWPercentageComplete;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Costs", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Schedule_from", "");
            xmlNode2.InnerText = _report.sCScheduleFrom;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Remaining", "");
            xmlNode2.InnerText = _report.sCScheduleRemaining;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Baseline_start", "");
            xmlNode2.InnerText = _report.sCBaselineStart;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Actual", "");
            xmlNode2.InnerText = _report.sCBaselineWork;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Variance", "");
            xmlNode2.InnerText = _report.sCWorkVariance;
            xmlNode1.AppendChild(xmlNode2);
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Task_status", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Tasks_not_yet_started", "");
            // Task and resource counts are converted with ToString. The other groups copy the
            // report's strings as they are.
            xmlNode2.InnerText = _report.mTask_NotStarted.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Tasks_in_progress", "");
            xmlNode2.InnerText = _report.mTask_InProgress.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Tasks_completed", "");
            xmlNode2.InnerText = _report.mTask_Completed.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Total_tasks", "");
            xmlNode2.InnerText = _report.mTask_Total.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode1 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Resource_status", "");
            xmlContent.AppendChild(xmlNode1);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Work_resources", "");
            xmlNode2.InnerText = _report.mRes_Work.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Overallocated_work_resources", "");
            xmlNode2.InnerText = _report.mRes_Overallocated.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Material_resources", "");
            xmlNode2.InnerText = _report.mRes_Material.ToString();
            xmlNode1.AppendChild(xmlNode2);
            xmlNode2 = doc.CreateNode(System.Xml.XmlNodeType.Element, "Total_resources", "");
            xmlNode2.InnerText = _report.mRes_Total.ToString();
            xmlNode1.AppendChild(xmlNode2);
            // Encoding.Unicode writes the document as UTF-16 into the caller's stream.
            var textWriter = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.Unicode);
            doc.Save(textWriter);
        }
        #endregion
    }
}
