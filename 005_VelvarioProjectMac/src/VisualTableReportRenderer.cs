/*
 * Drives macOS printing and print preview of a visual table report through AppKit's pagination
 * callbacks, and exports the report's grid as XML. The printing constructor builds one shared
 * PrintPageEventArgs with a paper-sized OSXGraphics surface and primes the report's page settings.
 * KnowsPageRange then zeroes the print margins, rebuilds that surface through SetPaperSizes and
 * repaginates through ComputeNewPages to report the page count. DrawRect repeats that setup for
 * each page, renders header and footer images, and has the report paint the page into the shared
 * event args. ExportXML reads only the report's grid and file data.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using CoreGraphics;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.PseudoDrawing;
using CylaNex;
using Microsoft.AppCenter.Analytics;


namespace Velvario.ProjectMac
{
    public class VisualTableReportRenderer : ReportRenderer
    {

        /// <summary>
        /// Page count from the last pagination; set only by ComputeNewPages and handed to AppKit as
        /// the length of the page range.
        /// </summary>
        private int _numberOfPages;
        
        /// <summary>
        /// Report cast from the base-class argument in both constructors; passing another report
        /// type makes the explicit cast throw InvalidCastException.
        /// </summary>
        PrileFen.Reports.NewVisualReports.VisualTableReport _report;
        /// <summary>
        /// Print info given to the printing constructor; RectForPage uses it only when no print
        /// operation is current.
        /// </summary>
        NSPrintInfo _printInfo;

        /// <summary>
        /// Turns the three header or footer RTF strings into one image in DrawRect; created only by
        /// the printing constructor.
        /// </summary>
        private NevronImageHelper _nevronImageHelper;

        /// <summary>
        /// Shared page state passed to the report's PrintPage: graphics surface, margin and page
        /// bounds, and page settings. Only the printing constructor creates it, so the printing
        /// overrides depend on that constructor having been used. SetPaperSizes swaps in a new
        /// graphics object on each call.
        /// </summary>
        private PrintPageEventArgs eventArgs;

        /// <summary>
        /// Export capabilities are passed through unchanged from the report.
        /// </summary>
        public override bool CanExportPDF { get { return _report.CanExportPDF; } }
        public override bool CanExportCSV { get { return _report.CanExportCSV; } }
        public override bool CanExportXML { get { return _report.CanExportXML; } }

        /// <summary>
        /// Constructor for export-only use: no print info, graphics or event args are set up.
        /// </summary>
        public VisualTableReportRenderer(CylaNex.ReportBase report) : base(report)
        {
            _report = (PrileFen.Reports.NewVisualReports.VisualTableReport)report;
        }

        /// <summary>
        /// Constructor for printing: prepares the shared eventArgs and runs a first pagination
        /// before AppKit asks for the page range.
        /// </summary>
        public VisualTableReportRenderer(CylaNex.ReportBase report, NSPrintInfo printInfo, CGRect rect) : base(report, printInfo, rect)
        {
            _report = (PrileFen.Reports.NewVisualReports.VisualTableReport)report;
            _printInfo = printInfo;
			eventArgs = new PrintPageEventArgs();
			// Surface spans the whole paper from (0, 0); e.g. a 612 x 792 point paper gives a 612
			// x 792 surface.
			CGRect printPageBounds = new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height);
			eventArgs.Graphics = new OSXGraphics(printPageBounds);
            ((OSXGraphics)eventArgs.Graphics).UseSetClip = true;

			// First pagination pass over the whole paper rectangle, with fractional sizes
			// truncated by the int casts; KnowsPageRange later repaginates against the margin
			// bounds.
			_report.PrintStart(new Rectangle((int)printPageBounds.X, (int)printPageBounds.Y, (int)printPageBounds.Width, (int)printPageBounds.Height));

			// The report's page settings take this new PrinterSettings, and the event args take
			// its default page settings.
			PrinterSettings printerSettings = new PrinterSettings();
			eventArgs.PageSettings = printerSettings.DefaultPageSettings;
            _report.PageSettings.PrinterSettings = printerSettings;
            // Resets the report's page counters, then records the print info's paper name and
            // size, truncated to whole points, as the default paper size.
            _report.ResetPagesCounters();
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(printInfo.PaperName, (int)printInfo.PaperSize.Width, (int)printInfo.PaperSize.Height);

			_nevronImageHelper = new NevronImageHelper();
        }
        /// <summary>
        /// Page rectangle AppKit asks for before drawing a page. The four margins are zeroed first,
        /// so for any nonzero scaling factor the origin comes out (0, 0) and the size equals the
        /// full paper size; e.g. 612 x 792 paper yields (0, 0, 612, 792).
        /// </summary>
        public override CGRect RectForPage(nint pageNumber)
        {
            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = new nfloat(0);
            NSPrintInfo printInfo = _printInfo;
            if(NSPrintOperation.CurrentOperation != null)
            {
                printInfo = NSPrintOperation.CurrentOperation.PrintInfo;
            }
            return new CGRect(new CGPoint(printInfo.LeftMargin / printInfo.ScalingFactor, printInfo.TopMargin / printInfo.ScalingFactor), new CGSize(printInfo.PaperSize.Width - printInfo.LeftMargin - printInfo.RightMargin, printInfo.PaperSize.Height - printInfo.BottomMargin - printInfo.TopMargin));
        }

        /// <summary>
        /// AppKit pagination callback: reports a known range starting at page 1, since AppKit pages
        /// are 1-based, with a length equal to a freshly computed page count. SetPaperSizes must
        /// run before ComputeNewPages because pagination uses the margin bounds it sets; the paper
        /// size is stored on the report before pagination runs.
        /// </summary>
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            aRange.Location = 1;
            SetPaperSizes();
            var ps = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = ps;
            ComputeNewPages();
            // The same count is stored as the report's total pages.
            aRange.Length = _numberOfPages;
            _report.PageSettings.Total_Pages = _numberOfPages;
            return true;
        }

        public override void DrawPageBorder(CoreGraphics.CGSize borderSize)
        {
            base.DrawPageBorder(borderSize);
        }

        /// <summary>
        /// Draws one page. AppKit calls this per page while printing or previewing; with no current
        /// print operation only the base drawing happens.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            if (NSPrintOperation.CurrentOperation != null)  // Only print preview displays use NSPrintOperation.CurrentOperation.CurrentPage
            {
                // Paper setup and pagination are redone for every page, so a paper change made in
                // the print panel takes effect on the next page drawn.
                SetPaperSizes();
                MPPFile mFile = _report.PageSettings.mFile;
                ViewData ViewData = mFile.ActiveViewData;
                // CurrentPage is 1-based; it is stored unchanged here, while PrintPage below gets
                // it minus one.
                _report.PageSettings.Current_Page = (int)NSPrintOperation.CurrentOperation.CurrentPage;
                // The clip, which SetPaperSizes has just set to the full paper, is saved here and
                // restored after pagination and header and footer rendering, so PrintPage starts
                // from it whatever those steps changed.
                AlveTra.Rectangle oldclip = ((OSXGraphics)eventArgs.Graphics).Clip;
                ComputeNewPages();
                // The header image reads txtTempLeft, txtTempCenter and txtTempRight right after
                // UpdateFields is given the header RTF, and the footer does the same with the
                // footer RTF. Each UpdateFields call therefore has to stay directly before the
                // image it feeds.
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Header_RTF_Left, _report.PageSettings.ViewData.Header_RTF_Center, _report.PageSettings.ViewData.Header_RTF_Right);
                // A zero header height skips the image and leaves Hdr_Image as it was; the image
                // width comes from the margin bounds set by SetPaperSizes.
                if (_report.PageSettings.HeaderHeight != 0)
                {
                    _report.PageSettings.Hdr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.HeaderHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }
                _report.PageSettings.UpdateFields(_report.PageSettings.mFile, _report.PageSettings.ViewData.Footer_RTF_Left, _report.PageSettings.ViewData.Footer_RTF_Center, _report.PageSettings.ViewData.Footer_RTF_Right);
                // Same rule for the footer: a zero height leaves Ftr_Image unchanged.
                if (_report.PageSettings.FooterHeight != 0)
                {
                    _report.PageSettings.Ftr_Image = _nevronImageHelper.DrawTextViewsContentOnImage((int)eventArgs.MarginBounds.Width, _report.PageSettings.FooterHeight, _report.PageSettings.txtTempLeft.Rtf, _report.PageSettings.txtTempCenter.Rtf, _report.PageSettings.txtTempRight.Rtf, RtfPosition.All);
                }

                ((OSXGraphics)eventArgs.Graphics).SetClip(oldclip, CombineMode.Replace);

                // If the print panel's first accessory controller is a ViewAccessoryController, it
                // is asked to refresh the preview once this page's settings are in place.
                if (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers().Length > 0 && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] != null && NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] is ViewAccessoryController)
                {
                    (NSPrintOperation.CurrentOperation.PrintPanel.AccessoryControllers()[0] as ViewAccessoryController).ChangeSettingToRefreshPreview();
                }
            }
            // Without a print operation the report draws nothing.
            if (NSPrintOperation.CurrentOperation == null)
            {
                return;
            }
            eventArgs.Graphics.Clear(Color.White);   // Necessary to clear since graphics object is stateful.
            // PrintPage takes a 0-based page index; e.g. AppKit page 3 is drawn as report page 2.
            _report.PrintPage(eventArgs, ((int)NSPrintOperation.CurrentOperation.CurrentPage) - 1);
        }

        
        /// <summary>
        /// Prepares eventArgs for the current paper: zeroes the print margins, derives margin and
        /// page bounds, and builds a new full-page graphics surface. Needs a current
        /// NSPrintOperation.
        /// </summary>
        private void SetPaperSizes ()
        {           

            NSPrintOperation.CurrentOperation.PrintInfo.LeftMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.RightMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.TopMargin = new nfloat(0);
            NSPrintOperation.CurrentOperation.PrintInfo.BottomMargin = new nfloat(0);

            CGSize docsize = NSPrintOperation.CurrentOperation.PrintInfo.PaperSize;
            Margins mgdImageableBounds = _report.PageSettings.PrinterSettings.DefaultPageSettings.Margins;
            // The report's margins are shifted by the imageable area's origin and then clamped at
            // zero; e.g. a 36-point left margin with an imageable X of 18 gives 18, while an
            // imageable X of 50 gives -14, clamped to 0.
            int left = mgdImageableBounds.Left - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.X;
            int top = mgdImageableBounds.Top - (int)NSPrintOperation.CurrentOperation.PrintInfo.ImageablePageBounds.Y;

            if (left < 0)
            {
                left = 0;
            }

            if (top < 0)
            {
                top = 0;
            }
            // Width and height subtract the unshifted margins from the paper size; e.g. 612-point
            // wide paper with 36-point left and right margins gives 540, whatever the clamped
            // offset.
            eventArgs.MarginBounds = new Rectangle(left, top, (int)docsize.Width - mgdImageableBounds.Left - mgdImageableBounds.Right,
                (int)docsize.Height - mgdImageableBounds.Top - mgdImageableBounds.Bottom);
            eventArgs.PageBounds = new Rectangle(0, 0, (int)docsize.Width, (int)docsize.Height);
            // A new graphics object replaces the previous one on each call, so the surface matches
            // the current paper; clip, visible clip and clip bounds all start at the full page.
            eventArgs.Graphics = new OSXGraphics(new CGRect(0, 0, (int)docsize.Width, (int)docsize.Height));
            ((OSXGraphics)eventArgs.Graphics).UseSetClip = true;
            eventArgs.Graphics.Clip = new Rectangle(0, 0, (int)docsize.Width, (int)docsize.Height);
            eventArgs.Graphics.VisibleClipBounds = new Rectangle(0, 0, (int)docsize.Width, (int)docsize.Height);
            eventArgs.Graphics.ClipBounds = new Rectangle(0, 0, (int)docsize.Width, (int)docsize.Height);
            // The paper name and truncated size go to both the event args' and the report's page
            // settings.
            eventArgs.PageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
            _report.PageSettings.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize(NSPrintOperation.CurrentOperation.PrintInfo.PaperName, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Width, (int)NSPrintOperation.CurrentOperation.PrintInfo.PaperSize.Height);
        }

        /// <summary>
        /// Repaginates the report inside the current margin bounds and takes the page count from
        /// the number of entries in the report's page info list, which may be zero.
        /// </summary>
        private void ComputeNewPages()
        {
            _report.PrintStart(new AlveTra.Rectangle(eventArgs.MarginBounds.X,
                                                                    eventArgs.MarginBounds.Y,
                                                                    eventArgs.MarginBounds.Width,
                                                                    eventArgs.MarginBounds.Height));
            _numberOfPages = _report.Computations.PagesInfo.Count;
        }

        /// <summary>
        /// Writes the report grid as XML into the stream: a Title element with the project title
        /// and name, then a Content element with one element per grid row, named row0, row1 and so
        /// on. Cell elements are named after their column headers. Task and resource rows also get
        /// predecessor, successor, schedule and notes children.
        /// </summary>
        public override void ExportXML(MemoryStream stream)
        {
            // paperName is used here as a scratch string for column and element names, not only
            // paper names.
            string paperName=string.Empty;
            int col,row, counter;
            ArrayList cols=new ArrayList();
            ArrayList RelType=new ArrayList();
            string tempStr="";

                    // Skeleton with empty Title and Content elements that the rest of the method
                    // fills.
                    tempStr +=
            "<root>" +
                "<Title />" +
                "<Content />" +
            "</root>";

            XmlNode ndTtl, ndConent, ndRow, ndLocal, ndChild, ndTemp;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(tempStr);

            ndTtl = doc.SelectSingleNode("//root/Title");

            ndLocal = doc.CreateElement("Project_title");
            // Title text joins the definition name, KeyAsOf and the current date, separated by
            // single spaces.
            ndLocal.InnerText = _report.Definition.Name + " " + _report.KeyAsOf + " "+_report.GetMPPCurrentDate();
            ndTtl.AppendChild(ndLocal);

            ndLocal = doc.CreateElement("Project_name");
            ndLocal.InnerText = _report.mGrid.mFile.ProjectHeader.ProjectTab;
            ndTtl.AppendChild(ndLocal);


            if (cols.Count > 0)
            {
                cols.Clear();
            }

            // Column names are built once: an empty header becomes Indicators, and spaces become
            // underscores so the text can serve as an element name; e.g. Start Date becomes
            // Start_Date.
            for (int i = 0; i < _report.mGrid.TColumns.Count; i++)
            {
                if (_report.mGrid.TColumns[i].ToString() == "")
                {
                    cols.Add("Indicators");
                }
                else
                {
                    paperName=_report.mGrid.TColumns[i].ToString();
                    paperName = paperName.Replace(" ", "_");
                    cols.Add(paperName);
                }
            }

            ndConent = doc.SelectSingleNode("//root/Content");
            row = -1;

            foreach (RRow trow in _report.mGrid.TRows)
            {
                row++;

                // Row elements are numbered from 0 in grid order.
                ndRow = doc.CreateElement("row" + row.ToString());
                ndConent.AppendChild(ndRow);
                col = 0;
                // Each cell takes the column name at its own position; col counts cells within the
                // row and restarts at 0 for each row.
                foreach (RCell cell in trow.Cells)
                {
                    paperName = cols[col].ToString();
                    // A leading percent sign turns every % into Percent, otherwise into percent;
                    // e.g. % Complete becomes Percent_Complete, and Work_% becomes Work_percent.
                    if (paperName.StartsWith("%"))
                    {
                        paperName = paperName.Replace("%", "Percent");
                    }
                    else
                    {
                        paperName = paperName.Replace("%", "percent");
                    }

                    // An empty column name falls back to the cell's position as the element name;
                    // e.g. column 2 gives 2.
                    if (paperName == null || paperName == "")
                    {
                        paperName = col.ToString();
                    }
                    ndLocal = null;

                    ndLocal = doc.CreateElement(paperName);
                    // The cell text becomes the element's content; setting InnerText escapes
                    // markup characters.
                    paperName = cell.Text;
                    ndLocal.InnerText = paperName;
                    ndRow.AppendChild(ndLocal);
                    col++;
                }

                // Only rows tagged with a task or a resource get extra children; untagged rows and
                // other tags carry their cells alone.
                if (trow.Tag != null)
                {
                    if (trow.Tag is ValdeTra.Mpp.Task)
                    {
                        if (trow._RepPredecessors != null && trow._RepPredecessors.Count > 0)
                        {
                            RelType.Clear();
                            counter = 0;

                            // Child element names come from the collection's own labels, with
                            // spaces made underscores. Each relation adds a Predecessor_n element,
                            // numbered from 0, holding ID, name, type and lag children in that
                            // order.
                            RelType.Add(trow._RepPredecessors.sID.Replace(" ", "_"));
                            RelType.Add(trow._RepPredecessors.sName.Replace(" ", "_"));
                            RelType.Add(trow._RepPredecessors.sType.Replace(" ", "_"));
                            RelType.Add(trow._RepPredecessors.sLag.Replace(" ", "_"));

                            foreach (RepRelation adv in trow._RepPredecessors)
                            {
                                ndChild = doc.CreateElement("Predecessor_" + counter.ToString());
                                ndRow.AppendChild(ndChild);

                                ndTemp = doc.CreateElement(RelType[0].ToString());
                                ndTemp.InnerText = adv.sID;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[1].ToString());
                                ndTemp.InnerText = adv.sName;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[2].ToString());
                                ndTemp.InnerText = adv.sType;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[3].ToString());
                                ndTemp.InnerText = adv.sLag;
                                ndChild.AppendChild(ndTemp);
                                counter++;
                            }
                        }
                        // Successors use the same layout as predecessors under Successor_n
                        // elements; RelType and the counter are reset first so predecessor labels
                        // are not reused.
                        if (trow._RepSuccessors != null && trow._RepSuccessors.Count > 0)
                        {
                            RelType.Clear();
                            counter = 0;

                            paperName = trow._RepSuccessors.sID.Replace(" ", "_");
                            RelType.Add(paperName);

                            paperName = trow._RepSuccessors.sName.Replace(" ", "_");
                            RelType.Add(paperName);

                            paperName = trow._RepSuccessors.sType.Replace(" ", "_");
                            RelType.Add(paperName);

                            paperName = trow._RepSuccessors.sLag.Replace(" ", "_");
                            RelType.Add(paperName);

                            foreach (RepRelation adv in trow._RepSuccessors)
                            {

                                ndChild = doc.CreateElement("Successor_" + counter.ToString());
                                ndRow.AppendChild(ndChild);

                                paperName = RelType[0].ToString();
                                ndTemp = doc.CreateElement(paperName);
                                ndTemp.InnerText = adv.sID;
                                ndChild.AppendChild(ndTemp);

                                paperName = RelType[1].ToString();
                                ndTemp = doc.CreateElement(paperName);
                                ndTemp.InnerText = adv.sName;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = null;
                                paperName = RelType[2].ToString();
                                ndTemp = doc.CreateElement(paperName);
                                ndTemp.InnerText = adv.sType;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = null;
                                paperName = RelType[3].ToString();
                                ndTemp = doc.CreateElement(paperName);
                                ndTemp.InnerText = adv.sLag;
                                ndChild.AppendChild(ndTemp);
                                counter++;
                            }
                        }
                        // Schedules use six labels, ID, name, units, work, start and finish, in
                        // Schedule_n elements; RelType is cleared first so indices 0 to 5 match
                        // this layout.
                        if (trow._RepSchedules != null && trow._RepSchedules.Count > 0)
                        {
                            RelType.Clear();
                            counter = 0;

                            RelType.Add(trow._RepSchedules.sID.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sName.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sUnits.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sWork.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sStart.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sFinish.Replace(" ", "_"));

                            foreach (RepSchedule adv in trow._RepSchedules)
                            {
                                ndChild = doc.CreateElement("Schedule_" + counter.ToString());
                                ndRow.AppendChild(ndChild);

                                ndTemp = doc.CreateElement(RelType[0].ToString());
                                ndTemp.InnerText = adv.sID;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[1].ToString());
                                ndTemp.InnerText = adv.sName;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[2].ToString());
                                ndTemp.InnerText = adv.sUnits;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[3].ToString());
                                ndTemp.InnerText = adv.sWork;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[4].ToString());
                                ndTemp.InnerText = adv.sStart;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[5].ToString());
                                ndTemp.InnerText = adv.sFinish;
                                ndChild.AppendChild(ndTemp);
                                counter++;
                            }
                        }
                        // Non-empty notes go into a Notes element with a single Text child.
                        if (trow._Notes != null && trow._Notes.Length > 0)
                        {
                            ndChild = doc.CreateElement("Notes");
                            ndRow.AppendChild(ndChild);

                            ndTemp = doc.CreateElement("Text");
                            ndTemp.InnerText = trow._Notes;
                            ndChild.AppendChild(ndTemp);
                        }
                    }
                    else if (trow.Tag is Resource)
                    {
                        // Resource rows add only schedules and notes, laid out the same way as for
                        // tasks.
                        if (trow._RepSchedules != null && trow._RepSchedules.Count > 0)
                        {
                            RelType.Clear();
                            counter = 0;

                            RelType.Add(trow._RepSchedules.sID.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sName.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sUnits.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sWork.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sStart.Replace(" ", "_"));
                            RelType.Add(trow._RepSchedules.sFinish.Replace(" ", "_"));

                            foreach (RepSchedule adv in trow._RepSchedules)
                            {

                                ndChild = doc.CreateElement("Schedule_" + counter.ToString());
                                ndRow.AppendChild(ndChild);

                                ndTemp = doc.CreateElement(RelType[0].ToString());
                                ndTemp.InnerText = adv.sID;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[1].ToString());
                                ndTemp.InnerText = adv.sName;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[2].ToString());
                                ndTemp.InnerText = adv.sUnits;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[3].ToString());
                                ndTemp.InnerText = adv.sWork;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[4].ToString());
                                ndTemp.InnerText = adv.sStart;
                                ndChild.AppendChild(ndTemp);

                                ndTemp = doc.CreateElement(RelType[5].ToString());
                                ndTemp.InnerText = adv.sFinish;
                                ndChild.AppendChild(ndTemp);
                                counter++;
                            }
                        }

                        if (trow._Notes != null && trow._Notes.Length > 0)
                        {
                            ndChild = doc.CreateElement("Notes");
                            ndRow.AppendChild(ndChild);

                            ndTemp = doc.CreateElement("Text");
                            ndTemp.InnerText = trow._Notes;
                            ndChild.AppendChild(ndTemp);
                        }
                    }
                }
            }
            // An XmlTextWriter with Encoding.Unicode writes UTF-16 text into the caller's stream;
            // the writer is not disposed here, so the stream is left open.
            var xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
            doc.Save(xmlTextWriter);            
        }
    }
}
