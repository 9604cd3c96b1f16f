/*
 * Turns a ReportBase into an AppKit view that can be printed or exported. Two static factories
 * test the report's runtime type in the same fixed order and build the matching concrete renderer.
 * GetReportForExport passes only the report. DispatchReportRenderer also builds an NSPrintInfo set
 * up for that kind of report and sizes the view's frame to the paper. Subclasses write XML through
 * ExportXML and lay out content inside the area from getPrintRect. The CanExport properties are
 * virtual, so each subclass can turn a format off.
 */
using System;
using System.IO;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

using CylaNex;
using PrileFen.Reports.NewVisualReports;

namespace Velvario.ProjectMac
{
    public abstract class ReportRenderer : NSView
    {
        /// <summary>
        /// Set by both constructors; every subclass reads its report data through this field.
        /// </summary>
        public ReportBase report;
        /// <summary>
        /// Set only by the three-argument constructor and stays null after the report-only one, so
        /// getPrintRect then has only the current print operation's info to use.
        /// </summary>
        public NSPrintInfo printInfo;

        /// <summary>
        /// Each subclass writes its report's XML form into the given stream.
        /// </summary>
        public abstract void ExportXML(MemoryStream stream);

        #region Constructors

        // Called when created from unmanaged code
        public ReportRenderer(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// The first matching type test wins, so if one listed report type derived from another,
        /// the earlier test would claim it; moving a test changes which renderer is built. The
        /// renderer gets no print info and its frame is the base NSView default.
        /// </summary>
        public static ReportRenderer GetReportForExport(ReportBase report)
          {
            if (report is SimpleReport)
            {
                return new SimpleReportRenderer(report);
            }
            if (report is SummaryReport)
            {
                return new SummaryReportRenderer(report);
            }
            if (report is UsageReport)
            {
                return new UsageReportRenderer(report);
            }
            if (report is CashFlowReport)
            {
                return new CashFlowReportRenderer(report);
            }
            if (report is WhoDoesWhatWhenReport)
            {
                return new WhoDoesWhatWhenReportRenderer(report);
            }
            if (report is CylaNex.WorkingDays)
            {
                return new WorkingDaysReportRenderer(report);
            }
            if (report is CylaNex.VisualReport)
            {
                return new VisualReportRenderer(report);
            }
            if (report is PrileFen.Reports.NewVisualReports.VisualTableReport)
            {
                return new VisualTableReportRenderer(report);
            }
			if (report is CylaNex.ProjectStatusReport) {
				return new ProjectStatusReportRender(report);
			}

			// Unlisted report types give null, so callers must check the result before using it.
			return null;
        }

        /// <summary>
        /// Uses the same type order as GetReportForExport. Each branch takes a fresh PrintInfo from
        /// a print operation on a throwaway view, then sets orientation, centring and pagination
        /// for that report kind. SimpleReport fits to the page. The other branches clip. Summary,
        /// Usage, CashFlow, WhoDoesWhatWhen and WorkingDays are portrait; SimpleReport, Visual,
        /// VisualTable and ProjectStatus are landscape.
        /// </summary>
        public static ReportRenderer DispatchReportRenderer(ReportBase report)
        {
            if (report is SimpleReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                // Adds the grid's column header height to the top margin to leave room above the
                // body, e.g. a margin of 72 with a header of 20 becomes 92.
                pi.TopMargin += (nfloat)report.mGrid.TColumns.Height;
                pi.Orientation = NSPrintingOrientation.Landscape;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                // Fit shrinks the content to the page size instead of splitting it across pages as
                // Clip does.
                pi.HorizontalPagination = NSPrintingPaginationMode.Fit;
                pi.VerticalPagination = NSPrintingPaginationMode.Fit;
                // Every branch takes its scaling from the same document-wide value, so changing it
                // affects every report kind.
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                // The frame starts at the origin and spans the whole paper size; margins are not
                // subtracted here, since getPrintRect handles them.
                return new SimpleReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is SummaryReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Portrait;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                // Clip pagination splits content that is too large across pages instead of
                // shrinking it.
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new SummaryReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is UsageReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Portrait;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new UsageReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is CashFlowReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Portrait;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new CashFlowReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is WhoDoesWhatWhenReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Portrait;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new WhoDoesWhatWhenReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is CylaNex.WorkingDays)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Portrait;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new WorkingDaysReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is CylaNex.VisualReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Landscape;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new VisualReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }
            if (report is PrileFen.Reports.NewVisualReports.VisualTableReport)
            {
                var pi = NSPrintOperation.FromView(new NSView()).PrintInfo;
                pi.Orientation = NSPrintingOrientation.Landscape;
                pi.HorizontallyCentered = false;
                pi.VerticallyCentered = false;
                pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
                pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
                return new VisualTableReportRenderer(report, pi, new CGRect(0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
            }

			if (report is CylaNex.ProjectStatusReport) {
				var pi = NSPrintOperation.FromView (new NSView ()).PrintInfo;
				pi.Orientation = NSPrintingOrientation.Landscape;
				pi.HorizontallyCentered = false;
				pi.VerticallyCentered = false;
				pi.HorizontalPagination = NSPrintingPaginationMode.Clip;
				pi.VerticalPagination = NSPrintingPaginationMode.Clip;
                pi.ScalingFactor = (nfloat)MyDocument.printScalingFactor;
				return new ProjectStatusReportRender (report, pi, new CGRect (0, 0, pi.PaperSize.Width, pi.PaperSize.Height));
			}

			// Report types not listed above give null here too.
			return null;
        }

        /// <summary>
        /// The rectangle becomes the NSView frame, and the print info is kept for getPrintRect.
        /// </summary>
        public ReportRenderer(ReportBase report, NSPrintInfo printInfo, CGRect rect) : base(rect)
        {
            this.report = report;
            this.printInfo = printInfo;
        }

        /// <summary>
        /// Used by GetReportForExport; printInfo is left unset.
        /// </summary>
        public ReportRenderer(ReportBase report)
        {
            this.report = report;
        }

        #endregion

        //Measures the size of a string
        private CGSize measureText(string text)
        {
            // Empty or whitespace-only text measures as zero width and height without creating a
            // view.
            if (String.IsNullOrWhiteSpace(text)) return new CGSize();
            // Starts with a huge frame so the text never wraps, then lets SizeToFit shrink the
            // view to the text's natural size.
            var textView = new NSTextView(new CGRect(0,0, float.MaxValue, float.MaxValue));
            textView.HorizontallyResizable = true;
            textView.VerticallyResizable = true;
            textView.Value = text;
            textView.SizeToFit();
            return textView.Frame.Size;
        }

        /// <summary>
        /// Returns the printable area in unscaled view coordinates. The margins set the origin, and
        /// the paper minus the margins sets the size; both are divided by the scaling factor. E.g.
        /// paper 612×792, all margins 72 and scale 0.5 give origin (144,144) and size 936×1296.
        /// </summary>
        protected CGRect getPrintRect()
        {

            var info = printInfo;
            // While printing, the active operation's settings override the stored printInfo, so
            // any page setup the user changed in the print panel is used.
            if (NSPrintOperation.CurrentOperation != null)
            {
                info = NSPrintOperation.CurrentOperation.PrintInfo;
            }
            var printRect = new CGRect(
                new CGPoint(info.LeftMargin / info.ScalingFactor, info.TopMargin  / info.ScalingFactor),
                new CGSize(
                    info.PaperSize.Width - info.LeftMargin - info.RightMargin, 
                    info.PaperSize.Height - info.BottomMargin - info.TopMargin
                )
            );
            // Dividing by the scale enlarges the area when output is shrunk, so more content fits
            // on each page.
            printRect.Width /= info.ScalingFactor;
            printRect.Height /= info.ScalingFactor;
            return printRect;
        }

        /// <summary>
        /// Defaults to true; subclasses override this to hide PDF export for their report.
        /// </summary>
        public virtual bool CanExportPDF
        {
            get { return true; }    
        }

        /// <summary>
        /// Defaults to true; subclasses override this to turn CSV export off.
        /// </summary>
        public virtual bool CanExportCSV
        {
            get { return true; }
        }

        /// <summary>
        /// Defaults to true; a subclass that overrides this to false still has to implement
        /// ExportXML, since it is abstract.
        /// </summary>
        public virtual bool CanExportXML
        {
            get { return true; }
        }
    }
}
