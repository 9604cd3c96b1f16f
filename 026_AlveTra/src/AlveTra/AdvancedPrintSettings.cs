/*
 * Holds the print and page-setup state for one project view and draws the header, footer and
 * legend around the printed content. The constructor checks the view, and for view settings
 * ConstructView chooses which options apply to the screen type. It then copies margins,
 * orientation, scaling and column choices from the view data. Header, footer and legend texts pass
 * through UpdateFields, which swaps &[...] placeholders for project, page and first-task values,
 * before DrawHF or DrawLegend draws them. MeasureLegend sizes the bar-style legend grid from the
 * page width, PrintStart clamps the header and footer heights, and PrintPage draws both bands and
 * returns a smaller content rectangle.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class AdvancedPrintSettings
    {
        /// <summary>
        /// Only SettingType.View makes the constructor call ConstructView and makes SetName use the
        /// view name; every other value gets the localized report label.
        /// </summary>
        public SettingType Type;	//how we were called
        /// <summary>
        /// Created in ConstructView when still null, because SetMargins and the landscape flag
        /// write through it; an object built with the parameterless constructor needs it assigned
        /// before SetMargins or GetMargins.
        /// </summary>
        public PrinterSettings PrinterSettings;

        private PrinterSettings PrinterSettingsClone;
        /// <summary>
        /// Value-type printer record; SetMargins writes its Margin member directly, which changes
        /// the stored copy because Printer is a field, not a property.
        /// </summary>
        public PrinterS Printer;
        public PrinterS PrinterClone;

        /// <summary>
        /// ConstructView switches both print buttons on; the parameterless constructor leaves them
        /// false.
        /// </summary>
        public bool HasPrintButton;
        public bool HasPrintPreviewButton;

        /// <summary>
        /// Taken from the view in the constructor; shortcut titles in UpdateFields are looked up
        /// against this file, while the fixed header values come from the file passed to that
        /// method.
        /// </summary>
        public ValdeTra.Mpp.MPPFile mFile;
        public ValdeTra.Mpp.ViewData ViewData;
        public string Name;

        public AdvancedPrintSettings() { }
        /// <summary>
        /// Throws a plain Exception on a null view or a view without a file, before any state is
        /// set. mFile and ViewData must be stored before ConstructView runs, because it reads both.
        /// </summary>
        public AdvancedPrintSettings(SettingType SType, ValdeTra.Mpp.ScreenTypes mSType, ValdeTra.Mpp.ViewData View)
        {
            if (View == null) throw (new Exception("AdvancedPrintSettings: View is null"));
            if (View.mFile == null) throw (new Exception("AdvancedPrintSettings: View.mFile is null"));
            this.mFile = View.mFile;
            this.ViewData = View;
            this.Type = SType;
            // Only the View case does extra setup; any other type keeps the field defaults for
            // flags, scaling and legend, and PrinterSettings stays null.
            switch (Type)
            {
                case SettingType.View: ConstructView(mSType); break;
            }

            CLFields = (ValdeTra.Support.Collections.ArrayList)mFile.TaskFields.Clone();

            // The label colour and legend width always come from the view, but the font replaces
            // the Arial 8 default only when the view has one.
            this.BarLabelsColor = Common.ConvertMPP.Color(View.LegendBarLabelsColor);
            if (View.LegendBarLabelsFont != null) this.PrintLegendFont = Common.ConvertMPP.Font(View.LegendBarLabelsFont);
            this.PrintLegendWidth = View.LegendWidth;
        }

        /// <summary>
        /// Sets the Has* option flags for the given screen type, then loads the current choices
        /// from ViewData. HasView, the print buttons and the border flag are set to true first, so
        /// the CalItemDetailed case can turn HasView off again. Screen types without a case keep
        /// the flags they already had.
        /// </summary>
        public void ConstructView(ValdeTra.Mpp.ScreenTypes mSType)
        {
            this.HasView = true;

            this.HasPrintButton = true;
            this.HasPrintPreviewButton = true;
            this.HasBorder = true;

            if (mFile == null) throw (new Exception("AdvancedPrintSettings.ConstructView: mFile is null"));

            switch (mSType)
            {
                case ValdeTra.Mpp.ScreenTypes.CalItemDetailed:
                    HasScaling = false;
                    HasScalingFitInto = false;
                    HasPageNumber = false;
                    HasTimescale = false;
                    HasTR = false;
                    HasNotes = true;
                    HasLegend = false;
                    HasView = false;
                    HasViewCalendar = true;
                    this.PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    break;
                case ValdeTra.Mpp.ScreenTypes.GANTT_CHART:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = true;
                    HasNotes = true;
                    HasLegend = true;
                    HasColumns = true;
                    HasAllColumns = true;

                    // A view with no legend still gets one here: the Gantt chart falls back to
                    // layout plus text, and the network diagram case below falls back to text
                    // only. Any other legend type from the view is kept.
                    PrintLegend = ViewData.LegendType != ValdeTra.Mpp.LegendType.NoLegend ? ViewData.LegendType : ValdeTra.Mpp.LegendType.LayoutAndText;
                    PrintColumnsCount = 3;
                    TRName = "Tasks";
                    break;
                case ValdeTra.Mpp.ScreenTypes.NETWORK_DIAGRAM:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = false;
                    HasTR = false;
                    HasNotes = true;
                    HasLegend = true;
                    HasColumns = false;
                    HasAllColumns = false;

                    PrintLegend = ViewData.LegendType != ValdeTra.Mpp.LegendType.NoLegend ? ViewData.LegendType : ValdeTra.Mpp.LegendType.TextOnly;
                    break;
                case ValdeTra.Mpp.ScreenTypes.Calendar:
                    HasScaling = true;
                    HasScalingFitInto = false;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = false;
                    HasNotes = false;
                    HasLegend = false;
                    HasColumns = false;
                    HasAllColumns = false;
                    break;
                case ValdeTra.Mpp.ScreenTypes.TASK_USAGE:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = false;
                    HasTR = true;
                    HasNotes = true;
                    HasLegend = false;
                    HasColumns = true;
                    HasAllColumns = false;

                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    PrintColumnsCount = 1;
                    TRName = "Resources";
                    break;
                case ValdeTra.Mpp.ScreenTypes.teamPlanner:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = false;
                    HasNotes = true;
                    HasLegend = false;
                    HasColumns = true;
                    HasAllColumns = true;
                    this.PrintBlankPages = true;

                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    PrintColumnsCount = 3;
                    break;
                case ValdeTra.Mpp.ScreenTypes.RESOURCE_USAGE:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = false;
                    HasTR = true;
                    HasNotes = true;
                    HasLegend = false;
                    HasColumns = true;
                    HasAllColumns = false;

                    PrintColumnsCount = 1;
                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    TRName = "Tasks";
                    break;
                case ValdeTra.Mpp.ScreenTypes.TVTeamPlanner:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = false;
                    HasNotes = true;
                    HasLegend = false;
                    HasColumns = true;
                    HasAllColumns = true;

                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    PrintColumnsCount = 3;
                    break;
                case ValdeTra.Mpp.ScreenTypes.trackingGantt:
                    HasScaling = true;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = false;
                    HasNotes = true;
                    HasLegend = false;
                    HasColumns = true;
                    HasAllColumns = true;

                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    PrintColumnsCount = 3;
                    break;
                case ValdeTra.Mpp.ScreenTypes.bordersSheet:
                    HasScaling = false;
                    HasPageNumber = true;
                    HasTimescale = true;
                    HasTR = false;
                    HasNotes = false;
                    HasLegend = false;
                    HasColumns = false;
                    HasAllColumns = false;

                    PrintLegend = ValdeTra.Mpp.LegendType.LayoutOnly;
                    PrintColumnsCount = 3;
                    break;
            }

            // ViewName feeds the View placeholder in UpdateFields and the name chosen by SetName.
            this.ViewName = this.ViewData.Name;
            // The margins and orientation below are set on the printer settings themselves.
            if (this.PrinterSettings == null)
                this.PrinterSettings = new PrinterSettings();
            // 60 on every side; SetMargins stores one copy in the page settings and another in the
            // Printer record.
            SetMargins(new Margins(60, 60, 60, 60));

            this.PrinterSettings.DefaultPageSettings.Landscape = ViewData.IsLandscape;
            this.AdjustTo = ViewData.AdjustTo;
            // A view that is not marked as scaled-to-adjust prints in Fit mode, so Scale and
            // BarLabelsFont then use FitToZoom instead of AdjustTo.
            Scaling = ViewData.IsScaledToAdjust ? ScalingType.Adjust : ScalingType.Fit;
            // Width is the number of pages wide and height the number of pages tall, for example 2
            // by 1 for a chart spread over two pages across.
            FitTo = new Size(ViewData.FitToXPagesWide, ViewData.FitByYTall);
            Borders = ViewData.BordersAroundEveryPage ? BordersType.EveryPage : BordersType.None;

            // These four lines overwrite what the screen-type switch set, so the PrintColumnsCount
            // of 3 or 1 and the team planner's PrintBlankPages last only if ViewData holds the
            // same values.
            this.PrintColumnsCount = ViewData.PrintFirstXColumns;
            this.PrintColumns = ViewData.PrintFirstColumns;
            this.PrintAllColumns = ViewData.PrintAllSheetColumns;
            this.PrintBlankPages = ViewData.PrintBlankPages;

            this.PrintNotes = ViewData.PrintNotes;
        } //init Report

        
        /// <summary>
        /// Views are named after ViewName; any other setting type uses the kFRMReports entry of the
        /// file's language dictionary, which needs mFile to be set.
        /// </summary>
        public void SetName()
        {
            switch (Type)
            {
                case SettingType.View: Name = ViewName; break;
                default: Name = mFile.Lang.HPVDictionary["kFRMReports"].ToString(); break;
            }
        }


        //Printing Specific Settings

        //other
        public ScalingType Scaling = ScalingType.Default;
        /// <summary>
        /// With EveryPage, PrintPage outlines the margin box and both the header and footer bands
        /// in silver.
        /// </summary>
        public BordersType Borders = BordersType.EveryPage;
        /// <summary>
        /// Percentage used when Scaling is Adjust; 100 leaves sizes unchanged.
        /// </summary>
        public int AdjustTo = 100;
        public Size FitTo = new Size(1, 1);
        /// <summary>
        /// PrintPage numbers pages from here, so page index 0 prints as FirstPageNumber.
        /// </summary>
        public int FirstPageNumber = 1;
        /// <summary>
        /// Vertical gap between legend rows, scaled on the Y axis; MeasureLegend adds RowsCount - 1
        /// of these.
        /// </summary>
        private int _VSpacing = 6; public int VSpacing { get { return Scale(_VSpacing, false); } }
        /// <summary>
        /// The backing fields of HSpacing, BarWidth, BarHeight and InnerCellSpacing are static and
        /// shared by every instance. Setting BarWidth or BarHeight, as MeasureLegend does for a
        /// crowded Gantt legend, therefore changes them for all settings objects.
        /// </summary>
        private static int _HSpacing = 15; public int HSpacing { get { return Scale(_HSpacing); } }
        /// <summary>
        /// Getters return scaled values while setters store raw ones, so a value read back differs
        /// whenever scaling is not 100 percent: with AdjustTo 50, setting 95 reads back as 47.
        /// </summary>
        private static int _BarWidth = 95; public int BarWidth { get { return Scale(_BarWidth); } set { _BarWidth = value; } }
        private static int _BarHeight = 20; public int BarHeight { get { return Scale(_BarHeight, false); } set { _BarHeight = value; } }
        private static int _InnerCellSpacing = 5; public int InnerCellSpacing { get { return Scale(_InnerCellSpacing); } }
        /// <summary>
        /// MeasureLegend only raises _LabelMaxWidth and _CellHeight to fit the widest and tallest
        /// bar style name; it never lowers them.
        /// </summary>
        private int _LabelMaxWidth = 95; public int LabelMaxWidth { get { return Scale(_LabelMaxWidth); } set { _LabelMaxWidth = value; } }
        private int _CellHeight = 20; public int CellHeight { get { return Scale(_CellHeight, false); } set { _CellHeight = value; } }
        /// <summary>
        /// MeasureTextHeight stores the raw height of the tallest text block here; the getter
        /// scales it vertically.
        /// </summary>
        private int _PrintLegendTextHeight = 30; public int PrintLegendTextHeight { get { return Scale(_PrintLegendTextHeight, false); } set { _PrintLegendTextHeight = value; } }
        /// <summary>
        /// RowsCount, ColumnsCount and CellWidth are written by MeasureLegend and describe the
        /// legend grid it measured.
        /// </summary>
        public int RowsCount;
        public int ColumnsCount = 3;
        public int CellWidth;

        /// <summary>
        /// ConstructView sets these per screen type; the code shown here writes the Has* flags but
        /// never reads them.
        /// </summary>
        public bool HasScaling = true;
        public bool HasScalingFitInto = true;
        public bool HasPageNumber = true;
        public bool HasBorder = true;
        public bool HasView = true;
        public bool HasViewCalendar = false;

        public bool HasLegend = true;
        /// <summary>
        /// Multiplied by 96 in LegendWidthInPixels. GetLegendHeight resets it to 2 when legend text
        /// is missing, and MeasureLegend drops it to 1 for a crowded Gantt legend.
        /// </summary>
        public double PrintLegendWidth = 2;
        public ValdeTra.Mpp.LegendType PrintLegend = ValdeTra.Mpp.LegendType.LayoutAndText;
        /// <summary>
        /// Zoom percentages for Fit scaling: X scales horizontal sizes, and Y scales vertical sizes
        /// and the bar label font.
        /// </summary>
        public Point FitToZoom = new Point(100, 100);
        public Color BarLabelsColor = Color.Black;
        /// <summary>
        /// Unscaled base label font; BarLabelsFont returns a scaled copy of it.
        /// </summary>
        public Font PrintLegendFont = new Font("Arial", 8);

        public bool PrintNotes = false;

        public bool PrintColumns = false;
        public int PrintColumnsCount = 3;
        public bool PrintAllColumns = false;
        public bool PrintBlankPages = true;

        public bool HasNotes = true;
        public bool HasColumns = true;
        public bool HasAllColumns = true;

        public bool PrintTitle = true;

        public bool ShowAdditional = true;
        public AdditionalType ShowAdditionalType = AdditionalType.AfterEveryPage;
        public int PrintMonthsPerPage = 1;

        public bool PrintLeftColumnOfPagesOnly = false;

        public bool HasTimescale = true;
        /// <summary>
        /// TRStart and TRFinish bound an inclusive range, so the defaults 0 and 10000 give a
        /// TRCount of 10001.
        /// </summary>
        public TRType TR = TRType.All;
        public string TRName = "";
        public int TRStart = 0;
        public int TRFinish = 10000;
        public bool HasTR = true;

        //Calculation Memory
        private double cachedLegendWidth = -1;
        /// <summary>
        /// GetLegendHeight compares these with the current inputs before it returns
        /// cachedLegendHeight, which starts at 100.
        /// </summary>
        private PseudoDrawing.Font cachedLegendFont = null;
        private string cachedLeftRTFText = "", cachedRightRTFText = "", cachedCenterRTFText = "";
        private int cachedPageWidth = -1;
        private int cachedPageAdjust = 100;
        private Size cachedPageFit = new Size(1, 1);
        private int cachedLegendHeight = 100;

        /// <summary>
        /// In Adjust and Fit modes this builds a new Font on each read, scaling the size by
        /// AdjustTo or by FitToZoom.Y: 8 pt at AdjustTo 150 gives 12 pt. Other modes return
        /// PrintLegendFont itself, and the setter replaces that unscaled base font.
        /// </summary>
        public Font BarLabelsFont //memorycache
        {
            get
            {
                switch (Scaling)
                {
                    case ScalingType.Adjust: 
                        float adfontSize = this.PrintLegendFont.Size;
                        adfontSize *= this.AdjustTo / 100f;
                        return new Font(PrintLegendFont.FontFamily, adfontSize, PrintLegendFont.Style);
                    case ScalingType.Fit:
                        float fofontSize = this.PrintLegendFont.Size;
                        fofontSize *= this.FitToZoom.Y / 100f;
                        return new Font(PrintLegendFont.FontFamily, fofontSize, PrintLegendFont.Style);
                    default: return PrintLegendFont;
                }
            }
            set { PrintLegendFont = value; }
        }

        private int Scale(int value)
        { return Scale(value, true); }
        /// <summary>
        /// Uses integer arithmetic, multiplying first and then dividing by 100, so results are
        /// truncated: 15 at AdjustTo 80 gives 12, and 6 at FitToZoom.Y 90 gives 540 / 100 = 5.
        /// Adjust ignores the axis, Fit picks X or Y from isHorizontal, and the one-argument
        /// overload assumes horizontal.
        /// </summary>
        private int Scale(int value, bool isHorizontal)
        {
            switch (Scaling)
            {
                case ScalingType.Adjust: return value * this.AdjustTo / 100;
                case ScalingType.Fit: return isHorizontal ? value * this.FitToZoom.X / 100 : value * this.FitToZoom.Y / 100;
                default: return value;
            }
        }

        /// <summary>
        /// Returns the legend height for a page width. It calls MeasureLegend again unless the
        /// legend width, page width, scaling, font and all three legend texts match the stored
        /// values. PageHeight and screen are passed on, so a Gantt legend that would leave less
        /// than 100 units of the page can be squeezed.
        /// </summary>
        public int GetLegendHeight(float PageWidth, float PageHeight = 0, ValdeTra.Mpp.ScreenTypes screen = (ValdeTra.Mpp.ScreenTypes)(-1))
        {
            // If any of the three legend texts is missing, all three are reset together: centre
            // and right become empty, and left becomes a default Arial block with the Project
            // Title and Date placeholders. The width goes back to 2 and labels to black. The texts
            // are written into ViewData, so the view itself changes.
            if ((ViewData.Legend_RTF_Center == null || ViewData.Legend_RTF_Right == null) || ViewData.Legend_RTF_Left == null)
            {
                ViewData.Legend_RTF_Center = "";
                ViewData.Legend_RTF_Right = "";
                ViewData.Legend_RTF_Left = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs16 Project: &[Project Title]\\par\r\nDate: &[Date]\\par\r\n}\r\n";
                this.PrintLegendWidth = 2;
                this.BarLabelsColor = Color.Black;
            }
            if ((cachedLegendWidth == PrintLegendWidth) &&
                (cachedPageWidth == PageWidth) &&
                (cachedPageAdjust == this.AdjustTo) &&
                (cachedPageFit == this.FitTo) &&
                (cachedLegendFont.Equals(this.BarLabelsFont)) &&
                (cachedLeftRTFText.Equals(ViewData.Legend_RTF_Left)) &&
                (cachedCenterRTFText.Equals(ViewData.Legend_RTF_Center)) &&
                (cachedRightRTFText.Equals(ViewData.Legend_RTF_Right)))
                return cachedLegendHeight;
            else
                return (cachedLegendHeight = MeasureLegend((ValdeTra.Mpp.ViewData)ViewData, (float)PageWidth, PageHeight, screen));
        }

        /// <summary>
        /// Multiplies PrintLegendWidth by 96 and, in Adjust mode only, by AdjustTo percent: a width
        /// of 2 gives 192, or 96 at AdjustTo 50. Fit mode is not scaled here. MeasureLegend
        /// reserves this truncated width beside the bar-style grid.
        /// </summary>
        public int LegendWidthInPixels
        {
            get
            {


                switch (this.Scaling)
                {
                    case ScalingType.Adjust: return (int)(this.PrintLegendWidth * 96 * this.AdjustTo / 100);
                    default: return (int)(this.PrintLegendWidth * 96);
                }
            }
        }


        /// <summary>
        /// Inclusive count: TRStart 5 and TRFinish 9 give 5.
        /// </summary>
        public int TRCount { get { return TRFinish - TRStart + 1; } }

        /// <summary>
        /// PrintPage sets Total_Pages and Current_Page, and the Page and Pages placeholders read
        /// them.
        /// </summary>
        public int Total_Pages { get; set; }

        public int Current_Page { get; set; }

        //Print Layout Stuff
        private int MAX_HEADER_FOOTER_HEIGHT = 200;
        /// <summary>
        /// PrintPage draws the header and footer images when they exist. When DrawHF gets no
        /// Graphics, it creates the matching Graphics from the image on first use and reuses it
        /// after that.
        /// </summary>
        public PseudoDrawing.Graphics Hdr_Graphics = null;
        public PseudoDrawing.Graphics Ftr_Graphics = null;
        public PseudoDrawing.Graphics Lgd_Graphics = null;
        public PseudoDrawing.Image Hdr_Image = null;
        public PseudoDrawing.Image Ftr_Image = null;
        public PseudoDrawing.Image Lgd_Image = null;

        /// <summary>
        /// The constructor replaces this with a Clone() of the file's task fields.
        /// </summary>
        public ValdeTra.Support.Collections.ArrayList CLFields = new ValdeTra.Support.Collections.ArrayList();

        /// <summary>
        /// Height of the band reserved at the top and bottom of each page. PrintStart resets either
        /// one to 50 when it does not fit, and PrintPage draws in the bands and removes them from
        /// the content area.
        /// </summary>
        public int HeaderHeight = 50;
        public int FooterHeight = 50;

        //Preprint Settings
        public RichTextBox txtTempLeft = new RichTextBox();
        /// <summary>
        /// The three boxes are shared scratch space: DrawHF, DrawLegend and UpdateFields(file, ...)
        /// all overwrite them, so after a call they hold that call's resolved text.
        /// </summary>
        public RichTextBox txtTempCenter = new RichTextBox();
        public RichTextBox txtTempRight = new RichTextBox();

        /// <summary>
        /// Display labels for the header and footer fields; this array has 21 entries, while
        /// _GeneralKeys below has 22 and ends with AsOf.
        /// </summary>
        public string[] _GeneralValues = new string[]{"Page Number", "Total Page Count", "Project Title", "Company Name", "Manager Name", 
													 "Project Start Date", "Project Finish Date", "Project Current Date", "Project Status Date", 
													 "View Name", "Report Name", "Filter Name", "Group Name", "File Name", "File Name and Path",
													 "Last Saved Date", "System Date", "System Time", "Subject", "Author", "Keyword"};
        /// <summary>
        /// Placeholder names that UpdateFields looks for as &amp;[Key]. The brackets are part of
        /// the match, so &amp;[Date] is not found inside &amp;[Start Date], and &amp;[File] is not
        /// found inside &amp;[File Name and Path].
        /// </summary>
        public string[] _GeneralKeys = new string[]{"Page", "Pages", "Project Title", "Company", "Manager", "Start Date",
													"Finish Date", "Current Date", "Status Date", "View", "Report", "Filter", "Group name",
													"File", "File Name and Path", "Saved Date", "Date", "Time", "Subject", "Author", "Keyword", "AsOf"};

        public string ViewName = "";
        public string ReportName = "";

        //end preprint settings

        //Printer stuff
        public PrinterSettings GetPrinterSettings() { return this.PrinterSettings; }
        /// <summary>
        /// Holds a printer name, margins and a native settings handle. Because it is a struct, each
        /// copy has its own fields, so Printer and PrinterClone change independently.
        /// </summary>
        public struct PrinterS : IDisposable
        {
            private IntPtr _Settings;
            public Margins Margin;
            private string _Name;

            public IntPtr Settings
            {
                get { return _Settings; }
                // Assigning zero calls FreeSettingsMemory and clears the handle. A non-zero value
                // is stored only while no handle is held, so the first handle stays until it is
                // cleared, and replacing a handle takes an IntPtr.Zero assignment first.
                set
                {
                    if (value == IntPtr.Zero)
                    {
                        if (_Settings != IntPtr.Zero)
                            FreeSettingsMemory();
                        _Settings = value;
                    }
                    else
                    {
                        if (_Settings == IntPtr.Zero)
                        {
                            _Settings = value;
                        }
                    }
                }
            }

            public void FreeSettingsMemory()
            {

            }

            public string Name
            {
                get { return _Name; }
                // A different name clears the handle, so the next non-zero handle is accepted;
                // assigning the same name keeps the handle.
                set
                {
                    if (_Name != value)
                        Settings = IntPtr.Zero;
                    _Name = value;
                }
            }

            /// <summary>
            /// Clears the handle through the Settings setter.
            /// </summary>
            public void Dispose()
            {
                Settings = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Draws the three header or footer parts onto g, or onto the stored header or footer image
        /// when g is null. Nothing is drawn without a Graphics or when all three texts are empty.
        /// Each text is loaded as RTF, with RTF that fails to load replaced by an empty box, and
        /// its placeholders are resolved through UpdateFields before it is formatted into an area
        /// 500 high.
        /// </summary>
        public void DrawHF(PseudoDrawing.Graphics g, ValdeTra.Mpp.MPPFile file, string _left, string _center, string _right, int _width, int _height, bool IsHeader)
        {
            int SpaceBetweenParts = 500;	//where to start next section
            // The else belongs to the IsHeader check, not to g == null, so a null g takes the
            // header or footer image depending on IsHeader.
            if (g == null)
                if (IsHeader)
                {
                    if (Hdr_Image != null)
                    {
                        if (Hdr_Graphics == null)
                            Hdr_Graphics = Measurement.Graphics.FromImage(Hdr_Image);
                        g = Hdr_Graphics;
                    }
                }
                else
                {
                    if (Ftr_Image != null)
                    {
                        if (Ftr_Graphics == null)
                            Ftr_Graphics = Measurement.Graphics.FromImage(Ftr_Image);
                        g = Ftr_Graphics;
                    }
                }
            if (g == null) return;
            if (_left == "" && _center == "" && _right == "") return;

            // The cached Graphics is reused for every call, so wiping it white first stops the
            // previous header or footer text from remaining under the new text.
            g.Clear(Color.White);	//must do..

            try //set RTF
            {
                this.txtTempLeft.Rtf = _left;
            }
            catch { this.txtTempLeft.Rtf = ""; }

            try //set RTF
            {
                this.txtTempCenter.Rtf = _center;
            }
            catch { this.txtTempCenter.Rtf = ""; }

            try //set RTF
            {
                this.txtTempRight.Rtf = _right;
            }
            catch { this.txtTempRight.Rtf = ""; }


            UpdateFields(txtTempLeft, file);
            UpdateFields(txtTempCenter, file);
            UpdateFields(txtTempRight, file);

            FormatRangeOnGraphics(g, txtTempLeft, _width, SpaceBetweenParts, false);
            FormatRangeOnGraphics(g, txtTempCenter, _width, SpaceBetweenParts, false);
            FormatRangeOnGraphics(g, txtTempRight, _width, SpaceBetweenParts, false);
        } //end draw H&F

        /// <summary>
        /// Shrinks usefullPageSize.Height in place by the header and footer bands after clamping
        /// them. Example: height 600 with header 400 and footer 300 passes both single checks but
        /// not their sum of 700, so both become 50 and 500 is left.
        /// </summary>
        public void PrintStart(ref SizeF usefullPageSize)
        {
            if (this.HeaderHeight >= usefullPageSize.Height)
            {
                this.HeaderHeight = 50;
            }
            if (this.FooterHeight >= usefullPageSize.Height)
            {
                this.FooterHeight = 50;
            }
            if (this.HeaderHeight + this.FooterHeight >= usefullPageSize.Height)
            {
                this.HeaderHeight = 50;
                this.FooterHeight = 50;
            }
            usefullPageSize.Height -= this.HeaderHeight + this.FooterHeight;
        }

        private int FormatRangeOnGraphics(PseudoDrawing.Graphics g, RichTextBox _txt, int _width, int _height, bool MeasureOnly)
        {
            return FormatRangeOnGraphics(g, _txt, _width, _height, 0, MeasureOnly);
        }
        private int FormatRangeOnGraphics(PseudoDrawing.Graphics g, RichTextBox _txt, int _width, int _height,
            int _textHeight, bool MeasureOnly)
        {
            int h = 0;

            Bitmap b = new Bitmap(_width, _height);

            return h;
        } //end FormatRangeOnGraphics

        /// <summary>
        /// Rewrites the box's RTF in place in two passes. First the fixed &amp;[Key] placeholders
        /// become page, project, date or view values. Then each remaining &amp;[Title] is looked up
        /// as a task column title and replaced by that field's text from the first task in
        /// AllTasks. Each Replace changes every occurrence, and Rtf is read again after each write.
        /// </summary>
        private void UpdateFields(RichTextBox _txt, ValdeTra.Mpp.MPPFile file)
        {
            string ifld = "";
            // This local mFile shadows the field and holds the file argument, so every fixed
            // value, including the Filter and Group name branches, comes from the passed-in file.
            ValdeTra.Mpp.MPPFile mFile = file;

            for (int i = 0; i < _GeneralKeys.Length; i++) //for each option
            {
                ifld = "&[" + _GeneralKeys[i] + "]";
                if (_txt.Rtf.IndexOf(ifld) >= 0) //if it exists
                    switch (_GeneralKeys[i])
                    {
                        case "Page": _txt.Rtf = _txt.Rtf.Replace(ifld, this.Current_Page.ToString()); break;
                        case "Pages": _txt.Rtf = _txt.Rtf.Replace(ifld, this.Total_Pages.ToString()); break;
                        case "Project Title": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.ProjectTab); break;
                        case "Company": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.Company); break;
                        case "Manager": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.Manager); break;
                        // Dates use the current culture's short date pattern "d".
                        case "Start Date": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.StartDate.ToString("d")); break;
                        case "Finish Date": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.FinishDate.ToString("d")); break;
                        case "Current Date": _txt.Rtf = _txt.Rtf.Replace(ifld, DateTime.Now.ToString("d")); break;
                        case "Status Date": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.DateStatus.ToString("d")); break;
                        case "View": _txt.Rtf = _txt.Rtf.Replace(ifld, this.ViewName); break;
                        case "Report": _txt.Rtf = _txt.Rtf.Replace(ifld, this.ReportName); break;
                        case "Filter": _txt.Rtf = _txt.Rtf.Replace(ifld, file.ActiveViewData != null ? mFile.ActiveViewData.Filter.Name : "ActiveViewData is null"); break;
                        case "Group name": _txt.Rtf = _txt.Rtf.Replace(ifld, file.ActiveViewData != null ? mFile.ActiveViewData.Group.Name : "ActiveViewData is null"); break;
                        // File name, path and saved date come from Global helpers inside try
                        // blocks, and any exception puts a not-available message in place of the
                        // value.
                        case "File":
                            try
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, Global.GetName(mFile.FileName));
                            }
                            catch
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, "File name not available");
                            }
                            break;
                        case "File Name and Path":
                            try
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, Global.GetFullName(mFile.FileName));
                            }
                            catch
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, "File path not available");
                            }
                            break;
                        case "Saved Date":
                            try
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, Global.GetLastSavedDate(mFile.FileName));
                            }
                            catch
                            {
                                _txt.Rtf = _txt.Rtf.Replace(ifld, "File save date not available");
                            }
                            break;
                        case "Date":
                            ValdeTra.Mpp.MPPDate d = new ValdeTra.Mpp.MPPDate(mFile, DateTime.Now);
                            _txt.Rtf = _txt.Rtf.Replace(ifld, d.ToString());
                            break;
                        // hh is the 12-hour clock with no AM/PM marker, so 15:05 prints as
                        // 03:05:00.
                        case "Time": _txt.Rtf = _txt.Rtf.Replace(ifld, DateTime.Now.ToString("hh:mm:ss")); break;
                        case "Subject": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.Subject); break;
                        case "Author": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.Author); break;
                        case "Keyword": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.ProjectHeader.Keywords); break;
                        case "AsOf": _txt.Rtf = _txt.Rtf.Replace(ifld, mFile.Lang.HPVDictionary["kReports_AsOf"].ToString()); break;
                    }
            }

            //ok.. now lets try to see if any field name shortcuts were used
            int Shortcutstart = _txt.Rtf.IndexOf("&[");
            // State for the shortcut scan; Shortcutstart begins at the first &[ left after the
            // fixed keys were replaced.
            int Shortcutend = 0;
            int FieldID = -1;
            string val = "";
            // Shortcut values come from the first task, or are empty strings when the file has no
            // tasks.
            ValdeTra.Mpp.Task t = (mFile.AllTasks.Count > 0) ?
                (ValdeTra.Mpp.Task)mFile.AllTasks[0] : null;

            while (Shortcutstart >= 0)	//while we still have shortcuts
            {
                // When no ] follows the &[, the search returns -1 and the loop ends.
                Shortcutend = _txt.Rtf.IndexOf("]", Shortcutstart);	//top part
                if (Shortcutend >= 0)
                {
                    ifld = _txt.Rtf.Substring(Shortcutstart + 2, Shortcutend - Shortcutstart - 2);	//we found the fields name
                    // FieldID is 0 when this settings object has no file of its own. A negative ID
                    // leaves the text unchanged, and the search goes on from the ] that was just
                    // found.
                    FieldID = (this.mFile == null) ? 0 : this.mFile.Column_Titles.GetFieldIDByTitle(ValdeTra.Mpp.ClassType.Task, ifld);	//find ID
                    if (FieldID >= 0) //valid id
                    {
                        val = (t != null) ? t.GetTaskFieldText(FieldID, this.mFile.OptionsViewDate.Default, this.mFile.Lang) : ""; //get value
                        // After a replacement the search restarts just past the inserted value:
                        // start 10 with the value "5 days" resumes at 17. The index is clamped to
                        // the last character so IndexOf never gets an index past the end.
                        _txt.Rtf = _txt.Rtf.Replace("&[" + ifld + "]", val); //Replace shortcut with value
                        // we do not set shortcutstart = ..., because we moved it back [&1] of RTF
                        Shortcutend = (Shortcutstart + val.Length + 1 < _txt.Rtf.Length) ? Shortcutstart + val.Length + 1 : _txt.Rtf.Length - 1;
                    }
                    Shortcutend = _txt.Rtf.IndexOf("&[", Shortcutend); //try to see if it exists again
                }
                Shortcutstart = Shortcutend; //in case we found/didint find a pare
            }
        } //end update fields
        /// <summary>
        /// Plain-text form of the same substitution, returning the new string. It first puts
        /// adjacent placeholders on separate lines and trims whitespace and newlines at both ends:
        /// "&amp;[Page]&amp;[Pages]" on page 3 of 10 becomes "3\n10". File and File Name and Path
        /// both insert the raw FileName, and Saved Date always inserts the not-available text.
        /// </summary>
        public string UpdateFields(String _txt, ValdeTra.Mpp.MPPFile file)
        {
            _txt = _txt.Replace("]&[", "]\n&[").Trim().Trim('\n');
            string ifld = "";
            ValdeTra.Mpp.MPPFile mFile = file;

            for (int i = 0; i < _GeneralKeys.Length; i++) //for each option
            {
                ifld = "&[" + _GeneralKeys[i] + "]";
                if (_txt.IndexOf(ifld) >= 0) //if it exists
                    switch (_GeneralKeys[i])
                    {
                        case "Page": _txt = _txt.Replace(ifld, this.Current_Page.ToString()); break;
                        case "Pages": _txt = _txt.Replace(ifld, this.Total_Pages.ToString()); break;
                        case "Project Title": _txt = _txt.Replace(ifld, mFile.ProjectHeader.ProjectTab); break;
                        case "Company": _txt = _txt.Replace(ifld, mFile.ProjectHeader.Company); break;
                        case "Manager": _txt = _txt.Replace(ifld, mFile.ProjectHeader.Manager); break;
                        case "Start Date": _txt = _txt.Replace(ifld, mFile.ProjectHeader.StartDate.ToString("d")); break;
                        case "Finish Date": _txt = _txt.Replace(ifld, mFile.ProjectHeader.FinishDate.ToString("d")); break;
                        case "Current Date": _txt = _txt.Replace(ifld, DateTime.Now.ToString("d")); break;
                        case "Status Date": _txt = _txt.Replace(ifld, mFile.ProjectHeader.DateStatus.ToString("d")); break;
                        case "View": _txt = _txt.Replace(ifld, this.ViewName); break;
                        case "Report": _txt = _txt.Replace(ifld, this.ReportName); break;
                        case "Filter": _txt = _txt.Replace(ifld, file.ActiveViewData != null ? mFile.ActiveViewData.Filter.Name : "ActiveViewData is null"); break;
                        case "Group name": _txt = _txt.Replace(ifld, file.ActiveViewData != null ? mFile.ActiveViewData.Group.Name : "ActiveViewData is null"); break;
                        case "File":
                            try
                            {
                                _txt = _txt.Replace(ifld, mFile.FileName);
                            }
                            catch
                            {
                                _txt = _txt.Replace(ifld, "File name not available");
                            }
                            break;
                        case "File Name and Path":
                            try
                            {
                                _txt = _txt.Replace(ifld, mFile.FileName);
                            }
                            catch
                            {
                                _txt = _txt.Replace(ifld, "File path not available");
                            }
                            break;
                        case "Saved Date":
                            _txt = _txt.Replace(ifld, "File save date not available");
                            break;
                        case "Date":
                            ValdeTra.Mpp.MPPDate d = new ValdeTra.Mpp.MPPDate(mFile, DateTime.Now);
                            _txt = _txt.Replace(ifld, d.ToString());
                            break;
                        case "Time": _txt = _txt.Replace(ifld, DateTime.Now.ToString("hh:mm:ss")); break;
                        case "Subject": _txt = _txt.Replace(ifld, mFile.ProjectHeader.Subject); break;
                        case "Author": _txt = _txt.Replace(ifld, mFile.ProjectHeader.Author); break;
                        case "Keyword": _txt = _txt.Replace(ifld, mFile.ProjectHeader.Keywords); break;
                        case "AsOf": _txt = _txt.Replace(ifld, mFile.Lang.HPVDictionary["kReports_AsOf"].ToString()); break;
                    }
            }

            //ok.. now lets try to see if any field name shortcuts were used
            int Shortcutstart = _txt.IndexOf("&[");
            int Shortcutend = 0;
            int FieldID = -1;
            string val = "";
            ValdeTra.Mpp.Task t = (mFile.AllTasks.Count > 0) ?
                (ValdeTra.Mpp.Task)mFile.AllTasks[0] : null;
            while (Shortcutstart >= 0)	//while we still have shortcuts
            {
                // nextStart defaults to just past the &[, so an unknown title or a missing ] moves
                // the search forward by two and does not find the same position again.
                int nextStart = Shortcutstart + 2;
                Shortcutend = _txt.IndexOf("]", Shortcutstart);	//top part
                if (Shortcutend >= 0)
                {
                    ifld = _txt.Substring(Shortcutstart + 2, Shortcutend - Shortcutstart - 2);	//we found the fields name
                    FieldID = (this.mFile == null) ? 0 : this.mFile.Column_Titles.GetFieldIDByTitle(ValdeTra.Mpp.ClassType.Task, ifld);	//find ID
                    if (FieldID >= 0) //valid id
                    {
                        val = (t != null) ? t.GetTaskFieldText(FieldID, this.mFile.OptionsViewDate.Default, this.mFile.Lang) : ""; //get value
                        _txt = _txt.Replace("&[" + ifld + "]", val); //Replace shortcut with value
                        // we do not set shortcutstart = ..., because we moved it back [&1] of RTF
                        nextStart = Shortcutstart + val.Length;
                    }
                }
                // Clamping to _txt.Length keeps the start index valid after the text got shorter;
                // at the end IndexOf returns -1 and the loop stops. After a replacement, nextStart
                // is the start plus the value length: start 4 with "Design" resumes at 10.
                Shortcutend = _txt.IndexOf("&[", nextStart < _txt.Length ? nextStart : _txt.Length); //try to see if it exists again
                Shortcutstart = Shortcutend;
            }
            return _txt;
        } //end update fields
        /// <summary>
        /// Sets _height to the tallest of the three parts as measured by MeasureRTF.
        /// </summary>
        public void MeasureHF(string _left, string _center, string _right, ref int _height)
        {
            _height = 0;
            _height = this.MeasureRTF(_left);
            _height = System.Math.Max(_height, this.MeasureRTF(_center));
            _height = System.Math.Max(_height, this.MeasureRTF(_right));
        }



        private static PseudoDrawing.Graphics _graphicsForMesurement;
        /// <summary>
        /// Shared by all instances and taken from Measurement.Graphics on first read; assigning it
        /// changes the surface MeasureRTF measures on.
        /// </summary>
        public static PseudoDrawing.Graphics GraphicsForMeasurement
        {
            get
            {
                if (_graphicsForMesurement == null) _graphicsForMesurement = Measurement.Graphics;
                return _graphicsForMesurement;
            }
            set
            {
                _graphicsForMesurement = value;
            }
        }

        /// <summary>
        /// Holds the most recent result of MeasureRTF.
        /// </summary>
        protected int h = 0;

        /// <summary>
        /// Measures only the plain text returned by RtfToText, always in Helvetica 15, so fonts and
        /// sizes inside the RTF do not change the result. Placeholders are measured as written, and
        /// the float height is truncated to int.
        /// </summary>
        protected int MeasureRTF(string _rtf)
        {
            h = 0;

            h = (int)GraphicsForMeasurement.MeasureString(ValdeTra.Mpp.MPPFile.RtfToText(_rtf), new Font("Helvetica", 15)).Height;

            return h;
        }

        private int RTFTextHeight(ValdeTra.Mpp.ViewData view, string RTFText)
        {
            RichTextBox localText = new RichTextBox();
            localText.Height = 500;
            localText.Width = 500;
            try
            {
                localText.Rtf = RTFText;
            }
            catch { localText.Rtf = ""; }
            UpdateFields(localText, view.mFile);
            localText.AppendText("\n.");
            int inNewText;
            inNewText = 30;
            return inNewText;
        }

        /// <summary>
        /// Takes the tallest of the three legend texts from RTFTextHeight and stores it, unscaled,
        /// in PrintLegendTextHeight. The assignment expression returns that raw value, not the
        /// scaled getter value.
        /// </summary>
        public int MeasureTextHeight(ValdeTra.Mpp.ViewData view)
        {
            int at1, at2, at3;
            at1 = RTFTextHeight(view, view.Legend_RTF_Left);
            at2 = RTFTextHeight(view, view.Legend_RTF_Center);
            at3 = RTFTextHeight(view, view.Legend_RTF_Right);
            return this.PrintLegendTextHeight = Math.Max(at1, Math.Max(at2, at3));
        }

        /// <summary>
        /// Sizes the bar-style legend for a page width and returns its height, which is the larger
        /// of the text height and the grid of bar styles. The exception is a crowded Gantt legend,
        /// which is squeezed to 100.
        /// </summary>
        private int MeasureLegend(ValdeTra.Mpp.ViewData view, float _width, float boundsHeight = 0, ValdeTra.Mpp.ScreenTypes screen = (ValdeTra.Mpp.ScreenTypes)(-1))
        {
            int recalcInPrevForTheSake = 100;
            // This local shadows the property of the same name; this.PrintLegendTextHeight reads
            // the scaled value that MeasureTextHeight has just stored.
            int PrintLegendTextHeight = 0;
            int localContMaxy = 0;
            MeasureTextHeight(view);
            PrintLegendTextHeight = Math.Max(PrintLegendTextHeight, this.PrintLegendTextHeight);
            int contentBSCount = 0;
            foreach (ValdeTra.Mpp.BarStyleGanttChart BS in view.BarStyles)
            {
                // Only named styles that do not start with * count toward the grid; the != "" test
                // runs first, so [0] is read only on a non-empty name.
                if (BS.Style_Name != "" && BS.Style_Name[0] != '*')
                {
                    contentBSCount += 1;
                    // Sizes are measured in the scaled BarLabelsFont but compared with the raw
                    // backing fields, and the cell height and label width can only grow here.
                    PseudoDrawing.Size sz = TextRenderer.MeasureText(Measurement.Graphics, BS.Style_Name, this.BarLabelsFont);
                    _CellHeight = Math.Max(_CellHeight, sz.Height);
                    _LabelMaxWidth = Math.Max(_LabelMaxWidth, sz.Width);
                }
            }
            this.ColumnsCount = 1;
            this.CellWidth = this.LabelMaxWidth + this.InnerCellSpacing + this.BarWidth;
            // Adds columns while one more would still fit in the width left after the legend text
            // area and a further 5 units. Example: width 1000 with a legend of 192 leaves 803; a
            // cell of 95 + 5 + 95 = 195 plus spacing 15 is 210, so 2 columns (420) and 3 (630) fit
            // but 4 (840) do not, giving 3. There is always at least one column, so the division
            // below has a non-zero divisor.
            while ((this.ColumnsCount + 1) * (this.CellWidth + this.HSpacing) < (_width - this.LegendWidthInPixels - 5))
            {
                this.ColumnsCount += 1;
            }
            localContMaxy = 0;
            // Rounds up: 7 styles in 3 columns give 2 full rows plus 1, so 3 rows.
            this.RowsCount = (contentBSCount / this.ColumnsCount) + ((contentBSCount % this.ColumnsCount) > 0 ? 1 : 0);
            // With the unscaled defaults, 3 rows give 3 * 20 + 2 * 6 + 20 = 92. With no styles
            // RowsCount is 0, the spacing term becomes negative, and the result is 14.
            localContMaxy = (this.RowsCount * CellHeight) + ((this.RowsCount - 1) * this.VSpacing) + 20; //20 = 2 * 5 (2 lines ofset) + 10 (top/bottom bound)
            PrintLegendTextHeight = System.Math.Max(PrintLegendTextHeight, localContMaxy);
            // Applies only to the Gantt chart with a known page height. If the legend would leave
            // less than 100 of that height, it switches to a fixed 7 by 3 grid with cells 100 / 7
            // + 2 = 16 high, bars 16 / 3 = 5 high and one twenty-fifth of the width long, and a
            // legend width of 1, then reports 100. BarWidth and BarHeight are set through
            // static-backed setters, so every instance sees the change.
            if (screen == ValdeTra.Mpp.ScreenTypes.GANTT_CHART && boundsHeight > 0 && PrintLegendTextHeight > boundsHeight - recalcInPrevForTheSake)
            {
                this.RowsCount = 7;
                this.ColumnsCount = 3;
                int localHeightForCell = recalcInPrevForTheSake / (this.RowsCount) + 2;
                this.BarHeight = localHeightForCell / 3;
                this.BarWidth = (int)(_width / 25);
                this.CellHeight = localHeightForCell;
                this.PrintLegendWidth = 1;
                return recalcInPrevForTheSake;
            }
            return PrintLegendTextHeight;
        } //end measure legend
        /// <summary>
        /// Loads the three texts into the shared boxes and resolves their placeholders without
        /// drawing, leaving the result in txtTempLeft, txtTempCenter and txtTempRight.
        /// </summary>
        public void UpdateFields(ValdeTra.Mpp.MPPFile file, string _left, string _center, string _right)
        {
            //update RTF boxes
            try //set RTF
            {
                this.txtTempLeft.Rtf = _left;
            }
            catch { this.txtTempLeft.Rtf = ""; }
            try //set RTF
            {
                this.txtTempCenter.Rtf = _center;
            }
            catch { this.txtTempCenter.Rtf = ""; }
            try //set RTF
            {
                this.txtTempRight.Rtf = _right;
            }
            catch { this.txtTempRight.Rtf = ""; }
            this.UpdateFields(txtTempLeft, file);
            this.UpdateFields(txtTempCenter, file);
            this.UpdateFields(txtTempRight, file);
        }

        /// <summary>
        /// Works like DrawHF but always uses the Graphics passed in and hands PrintLegendTextHeight
        /// on to formatting. Fields are resolved before the null and empty checks, so the shared
        /// boxes are updated even when nothing is drawn.
        /// </summary>
        public void DrawLegend(PseudoDrawing.Graphics g, ValdeTra.Mpp.MPPFile file, string _left, string _center, string _right, int _width, int _height)
        {
            try //set RTF
            {
                this.txtTempLeft.Rtf = _left;
            }
            catch { this.txtTempLeft.Rtf = ""; }
            try //set RTF
            {
                this.txtTempCenter.Rtf = _center;
            }
            catch { this.txtTempCenter.Rtf = ""; }
            try //set RTF
            {
                this.txtTempRight.Rtf = _right;
            }
            catch { this.txtTempRight.Rtf = ""; }

            this.UpdateFields(txtTempLeft, file);
            this.UpdateFields(txtTempCenter, file);
            this.UpdateFields(txtTempRight, file);

            if (g == null) return;
            if (_left == "" && _center == "" && _right == "") return;

            g.Clear(Color.White);   //must do..
            this.FormatRangeOnGraphics(g, txtTempLeft, _width, _height, this.PrintLegendTextHeight, false);
            this.FormatRangeOnGraphics(g, txtTempCenter, _width, _height, this.PrintLegendTextHeight, false);
            this.FormatRangeOnGraphics(g, txtTempRight, _width, _height, this.PrintLegendTextHeight, false);
        }

        /// <summary>
        /// Each target gets its own Clone() of m rather than m itself. PrinterSettings must not be
        /// null here.
        /// </summary>
        public void SetMargins(Margins m)
        {
            this.PrinterSettings.DefaultPageSettings.Margins = (Margins)m.Clone();
            this.Printer.Margin = (Margins)m.Clone();
        }
        /// <summary>
        /// Returns a Clone() of the page settings margins, not the stored object.
        /// </summary>
        public Margins GetMargins()
        {
            return (Margins)this.PrinterSettings.DefaultPageSettings.Margins.Clone();
        }

        /// <summary>
        /// Draws the frame, header and footer for one page, then replaces e through ref. The new
        /// arguments have MarginBounds covering only the area between the two bands, so the caller
        /// draws the body there.
        /// </summary>
        public void PrintPage(ref PrintPageEventArgs e, IPrintable doc, int index)
        {
            e.Graphics.SetClip(e.PageBounds);
            // Page numbers start at FirstPageNumber: index 0 with FirstPageNumber 1 is page 1.
            // Both values feed the Page and Pages placeholders.
            this.Current_Page = FirstPageNumber + index;
            Total_Pages = doc.NumberOfPages;

            if (Borders == BordersType.EveryPage)
            {
                e.Graphics.DrawRectangle(Pens.Silver, e.MarginBounds);
            }

            if (HeaderHeight > 0)
            {
                // The header image is placed one unit below the top of the margin box, and the
                // footer image one unit below the top of the footer band.
                if (Hdr_Image != null) e.Graphics.DrawImage(Hdr_Image, e.MarginBounds.Left, e.MarginBounds.Top + 1);
                if (Borders == BordersType.EveryPage)
                {
                    e.Graphics.DrawRectangle(Pens.Silver, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, HeaderHeight);
                }
            }
            if (FooterHeight > 0)
            {
                if (Ftr_Image != null) e.Graphics.DrawImage(Ftr_Image, e.MarginBounds.Left, e.MarginBounds.Bottom - FooterHeight + 1);
                if (Borders == BordersType.EveryPage)
                {
                    e.Graphics.DrawRectangle(Pens.Silver, e.MarginBounds.Left, e.MarginBounds.Bottom - FooterHeight, e.MarginBounds.Width, FooterHeight);
                }
            }

            // Example: a margin top of 60 and height of 900 with both bands at 50 give a content
            // box starting at 110 and 800 high. Page bounds, page settings and legend type are
            // passed through unchanged.
            e = new PrintPageEventArgs(e.Graphics,
                new Rectangle(e.MarginBounds.Left, e.MarginBounds.Top + HeaderHeight, e.MarginBounds.Width, e.MarginBounds.Height - HeaderHeight - FooterHeight),
                e.PageBounds, e.PageSettings, e.LegendType);
        }
    }

}
