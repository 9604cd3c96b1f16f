/*
 * Base for reports over an MPP file. It holds the table, filter, grid, page settings and RTF
 * header and footer templates, and resolves tables and filters by name. Export routes to a virtual
 * method per format according to the file extension; subclasses override these together with the
 * matching Can flags. The constructor reads localized message keys from the file it receives but
 * does not store it, so ParentFile must be assigned before name lookups, dates, exports or the
 * suggested file name are used. PNG export drives any subclass that also implements IPrintable,
 * page by page.
 */
using System;
using System.IO;
using System.Linq;

using AlveTra;
using AlveTra.PseudoDrawing;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

using ValdeTra.Support;

namespace CylaNex
{
	/// <summary>
	/// Summary description for ReportBase.
	/// </summary>
	public class ReportBase
	{
		public bool CanBeCustomized ;
		public Sort Sort;
		public Table mTable;
		public Filter mFilter;
        public RGridControl mGrid;
        public AdvancedPrintSettings PageSettings;
        public String Header_RTF_Center;
        public String Footer_RTF_Center;
        public string Header_RTF_Left = "";
        public string Header_RTF_Right = "";
        public string Footer_RTF_Left = "";
        public string Footer_RTF_Right = "";
        public int iColsCount = -1;

        private ReportTypesEnum mReportType;
        private ReportDestinationEnum mReportDest;
        private ReportImageEnum mReportImg;
        public SizeF AvailablePageSize;
        private ClassType m_ReportClassType;

        private ValdeTra.Mpp.MPPFile mFile;
        private string mReportName;

        public string KeyMessageSucces;
        public string KeyMessageSuccesTitle;
        public string KeyAsOf;

        /// <summary>
        /// The file is used here only for its language; mFile stays null until ParentFile is set.
        /// </summary>
        public ReportBase(ValdeTra.Mpp.MPPFile mMPPFile)
        {
            // Defaults to 800 by 500 until a caller or subclass replaces it.
            AvailablePageSize = new SizeF(800, 500);
            KeyMessageSucces = mMPPFile.Lang.ValueForKey("kReportMessageSucces");
            KeyMessageSuccesTitle = mMPPFile.Lang.ValueForKey("kReportMessageSuccesTitle");
            KeyAsOf = mMPPFile.Lang.ValueForKey("kReports_AsOf");
            // Centered RTF templates for the header and footer. The &[...] tokens are placeholder
            // text that nothing in this class replaces.
            Header_RTF_Center =
                "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\gener" +
                "ator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date]\\par&[Project Ti" +
                "tle]\\par&[Manager]\\par\\par}";
            Footer_RTF_Center =
                "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\gener" +
                "ator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page]\\par}";
        }

        #region Properties

        public virtual ReportTypesEnum ReportType
        {
            get { return mReportType; }
            set { mReportType = value; }
        }

        public virtual ReportDestinationEnum ReportDest
        {
            get { return mReportDest; }
            set { mReportDest = value; }
        }

        public virtual ReportImageEnum ReportImg
        {
            get { return mReportImg; }
            set { mReportImg = value; }
        }

        public ClassType ReportClassType
        {
            get { return m_ReportClassType; }
            set { m_ReportClassType = value; }
        }

        public virtual string Name
        {
            get { return mReportName; }
            set { mReportName = value; }
        }

        public virtual MPPFile ParentFile
        {
            get { return mFile; }
            set { mFile = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Scans only the file's own filters; unlike tables, the global template is not searched.
        /// The first exact, case-sensitive name match wins, and null means none. It reads mFile, so
        /// ParentFile must be set first.
        /// </summary>
        public Filter GetFilterByName(string sFilterName)
        {
            Filter mFilter = null;
		
            foreach(Filter mItem in mFile.Filters)
            {
                if((mItem!=null)&&(mItem.Name==sFilterName))
                {
                    mFilter = mItem;
                    break;
                }
            }
            return mFilter;
        }

        /// <summary>
        /// The file's tables or filters, then those of its global template.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> WithGlobal<T>(MPPFile file, Func<MPPFile, ArrayList> items) =>
            items(file).Cast<T>().Concat(file.Global == null ? Enumerable.Empty<T>() : items(file.Global).Cast<T>());

        public Table GetTableByName(string sTableName, bool bResourceFlag)
        {
            Table mTable = null;

            // This name is built on demand instead of looked up. Each call creates a fresh table
            // whose third column is bound to the risk field, so the table needs at least three
            // columns.
            if (sTableName == "Risk Report Table")
            {
                Table table = new Table(sTableName, false, ParentFile.Lang);
                table.AutoAdjust = true;
                ((Column)table.Columns[2]).FieldType = ParentFile.RiskManagement.RiskFieldId;
                return table;
            }

            // Both the name and the resource flag must match, so a task table and a resource table
            // may share a name. A standard table the file lacks is the global template's.
            foreach (Table mItem in WithGlobal<Table>(ParentFile, f => f.Tables))
            {
                // The file's tables are enumerated before the global ones. When both define the
                // same name and flag, the file's own table is returned; the result is null if
                // neither has it.
                if (mItem.Name == sTableName && mItem.ResourceFlag == bResourceFlag)
                {
                    mTable = mItem;
                    break;
                }
            }
            return mTable;
        }

        public virtual void ReadReport(string RepName)
        {
        }

        /// <summary>
        /// Preview the report
        /// </summary>
        public virtual void PrintPreview()
        {
        }

        /// <summary>
        /// Print the report
        /// </summary>
        public virtual void Print()
        {
        }

        public string GetMPPCurrentDate()
        {
            // Formats the current time using the file's view-date option.
            return mFile.OptionsViewDate.GetDefaultDate(DateTime.Now, mFile);
        }

        /// <summary>
        /// Export the report to the filename specified. the filename extension must be specified,
        /// and should be supported.
        /// </summary>
        /// <param name="FileName">Full path and file extension (must be .pdf, .doc, .csv, .xml, .png)</param>
        public virtual void Export(string FileName, Stream stream)
        {
            // Each test is independent and ignores case, and the extension must end the name. For
            // example, report.PDF matches because ".pdf" is found at index 6, which equals 10 - 4.
            // A name ending in .pdf.bak or .docx matches nothing, and the call then does nothing.
            // The stream is passed only to CSV export.
            if (FileName.ToLower().LastIndexOf(".pdf") == FileName.Length - ".pdf".Length)
                ExportPDF(FileName);
            if (FileName.ToLower().LastIndexOf(".csv") == FileName.Length - ".csv".Length)
                ExportCSV(stream);
            if (FileName.ToLower().LastIndexOf(".xml") == FileName.Length - ".xml".Length)
                ExportXML(FileName);
            if (FileName.ToLower().LastIndexOf(".doc") == FileName.Length - ".doc".Length)
                ExportRTF(FileName);
            if (FileName.ToLower().LastIndexOf(".png") == FileName.Length - ".png".Length)
                ExportPNG(FileName);
        }

        public string CommaInternational
        {
            // Follows the current culture, so the separator can differ by machine, for example a
            // semicolon where the comma is the decimal mark.
            get { return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator; }
        }

        /// <summary>
        /// Export itself does not consult the Can flags, so a subclass that implements a format
        /// should override both the flag and the export method.
        /// </summary>
        public virtual bool CanExportPDF { get { return true; } }

        public virtual void ExportPDF(String FileName)
        {

        }

        public virtual bool CanExportCSV { get { return false; } }

        public virtual void ExportCSV(Stream stream)
        {

        }

        public virtual bool CanExportXML { get { return false; } }

        public virtual void ExportXML(String FileName)
        {

        }

        public virtual bool CanExportRTF { get { return false; } }

        public virtual void ExportRTF(String FileName)
        {

        }

        /// <summary>
        /// PNG support comes from implementing IPrintable rather than from an override.
        /// </summary>
        public virtual bool CanExportPNG { get { return this is IPrintable; } }

        public virtual void ExportPNG(String FileName)
        {
            if (!(this is IPrintable)) return;

            IPrintable ip = this as IPrintable;

            String fn = FileName.Substring(0, FileName.LastIndexOf("."));
            // One bitmap, sized to the page bounds and truncated to whole pixels, is reused for
            // every page.
            Bitmap page = new Bitmap((int)ip.PageSettings.Bounds.Width, (int)ip.PageSettings.Bounds.Height);
            Graphics g = Measurement.Graphics.FromImage(page);

            RectangleF rectContentArea = PrintEngine.GetUsefulAreaOfThePage(ip.PageSettings);

            // PrintStart and the counter reset must come before NumberOfPages is read, and
            // PrintEnd comes after the loop.
            ip.PrintStart(rectContentArea);
            ip.ResetPagesCounters();
            int numPages = ip.NumberOfPages;

            for (int i = 0; i < numPages; i++)
            {
                PrintPageEventArgs ppea = new PrintPageEventArgs(g, rectContentArea, ip.PageSettings.Bounds, ip.PageSettings, LegendType.Center);
                // Equivalent to PrintBlankPages || !IsPageBlank(i): blank pages are skipped unless
                // PrintBlankPages is on. The surface is cleared to white before each page is
                // drawn.
                if (ip.PrintBlankPages || !ip.PrintBlankPages && !ip.IsPageBlank(i))
                {
                    g.Clear(Color.White);

                    ip.PrintPage(ppea, i);
                }
            }

            ip.PrintEnd();

            // The Graphics drawing on the bitmap is released before the bitmap itself.
            g.Dispose();
            page.Dispose();
        }

        public virtual string ExportSuggestedFileName
        {
            // For example, a project path ending in Build.mpp and a report named Costs give "Build
            // - Costs".
            get { return Path.GetFileNameWithoutExtension(ParentFile.ProjectPath) + " - " + this.Name; }
        }
        #endregion
    }
}
