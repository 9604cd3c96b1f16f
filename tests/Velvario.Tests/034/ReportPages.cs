using System.Collections.Generic;
using System.Linq;
using AlveTra;
using AlveTra.PseudoDrawing;
using CylaNex;
using ValdeTra.Mpp;

namespace Velvario.Tests.Reports
{
    /// <summary>
    /// Opens the reports of a project and prints them as the report renderers do.
    /// </summary>
    static class ReportPages
    {
        class Picture : Image
        {
            public int Width { get; set; } = 16;
            public int Height { get; set; } = 16;
            public void Dispose() { }
        }

        static ImageList Pictures(int count) => new ImageList { Images = Enumerable.Range(0, count).Select(i => (Image)new Picture()).ToArray() };

        /// <summary>What the application sets up at launch for the reports: the measuring surface and the indicator images.</summary>
        static ReportPages()
        {
            Measurement.Graphics ??= new RecordingGraphics();
            RColumn.imageList = Pictures(1);
            RIndicators.miscellaneous = Pictures(4);
            RIndicators.goals = Pictures(2);
            RIndicators.constraint = Pictures(3);
            RIndicators.contour = Pictures(8);
            RIndicators.tasktype = Pictures(6);
            RIndicators.workgroup = Pictures(3);
        }

        /// <summary>
        /// EngineProject.Build with Bob paid $10/h, and the Entry table, All Tasks filter and No
        /// Group group a new project takes from the global template.
        /// </summary>
        public static MPPFile Project()
        {
            var f = EngineProject.Build();
            ((Resource)f.AllResources[0]).SetField(Column.RESOURCE_STANDARD_RATE, "10");
            f.Tables.Add(new Table("Entry", false, EngineProject.Lang));
            f.Filters.Add(new Filter { Name = EngineProject.Lang.ValueForKey("kFRMFilter_Filters_AllTasks"), Type = ClassType.Task });
            f.Groups.Add(new Group { Name = "No Group", Type = ClassType.Task });
            return f;
        }

        /// <summary>The document's reports, made as the document does when it opens a file.</summary>
        public static HReports Reports(MPPFile f)
        {
            var printViewData = new ViewData { mFile = f };
            var settings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.Unavailable, printViewData)
            {
                HasBorder = true, HasPageNumber = true, HasPrintButton = true, HasPrintPreviewButton = true,
                HasScalingFitInto = false, HasScaling = true
            };
            printViewData.AdvancedPrintSettings = settings;
            return new HReports(f, settings, EngineProject.Lang);
        }

        /// <summary>The texts drawn on every page of the report, trimmed, times spaced plainly, on a Letter sheet with 1 inch margins.</summary>
        public static List<string> Print(ReportBase report)
        {
            var printable = (IPrintable)report;
            var paper = new RectangleF(0, 0, 850, 1100);
            printable.PrintStart(paper);
            var printer = new PrinterSettings();
            report.PageSettings.PrinterSettings = printer;
            printable.ResetPagesCounters();

            var sheet = new Rectangle(0, 0, 850, 1100);
            var g = new RecordingGraphics { Clip = sheet, ClipBounds = sheet, VisibleClipBounds = sheet };
            var margins = new RectangleF(100, 100, 650, 900);
            var e = new PrintPageEventArgs(g, margins, paper, printer.DefaultPageSettings);
            printable.PrintStart(margins);
            int pages = printable.NumberOfPages;
            for (int i = 0; i < pages; i++)
                printable.PrintPage(e, i);
            return g.Texts.Select(t => t?.Replace('\u202f', ' ').Trim()).ToList();
        }
    }
}
