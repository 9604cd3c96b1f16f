/*
 * Builds a printable report of line charts from a project file and splits those charts into pages
 * for printing. The constructor sets up the page settings, then samples each requested timephased
 * field once per day between the start and finish dates to make each chart's X axis and series.
 * PrintStart resets and recomputes the page list, and then PrintPage draws one PageLayout, which
 * places the optional top section and its charts at the vertical offsets that ComputePages chose.
 * Reading NumberOfPages also rebuilds the page list. The Chart objects are shared by all layouts
 * and get resized each time pages are computed.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.PseudoDrawing;
using Platform = AlveTra.Platform;

namespace CylaNex
{
    public class VisualReport : ReportBase, IPrintable
    {
        private readonly DateTime m_StartDate;
        private readonly DateTime m_FinishDate;
        /// <summary>
        /// Built once in the constructor; ComputePages overwrites each chart's Width, and on some
        /// platforms its Height, every time it runs.
        /// </summary>
        private Chart[] m_Charts;
        private readonly TopSection m_TopSection;
        /// <summary>
        /// ComputePages only appends to this list, so every caller clears it first with
        /// ResetPagesCounters to avoid duplicate pages.
        /// </summary>
        private readonly List<PageLayout> m_Pages = new List<PageLayout>();

        public VisualReport(MPPFile mpp, string reportName, AdvancedPrintSettings _APS, ChartInfo[] chartsInfo, DateTime startDate, DateTime finishDate, TopSection topSection = null)
            : base(mpp)
        {
            
            //Initialisation
            ParentFile = mpp;
            m_TopSection = topSection;
            ReportType = ReportTypesEnum.rtSimple;
            ReportDest = ReportDestinationEnum.rdWeb;
            ReportImg = ReportImageEnum.riSimpleOneLev;
            Name = reportName;
            var mView = new ViewData();

            mView.mFile = _APS.mFile;
            mView.Header_RTF_Left = "";
            mView.Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date] \\par &[Project Title] \\par &[Manager] \\par\\par}";
            mView.Header_RTF_Right = "";
            mView.Footer_RTF_Left = "";
            mView.Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page] \\par}";
            mView.Footer_RTF_Right = "";
            PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.DEFAULT, mView);
            PageSettings.ReportName = Name;
            PageSettings.ViewName = Name;
            PageSettings.HasBorder = true;
            PageSettings.HasTimescale = false;
            PageSettings.HasPrintButton = true;
            PageSettings.HasPrintPreviewButton = true;
            PageSettings.HasScaling = true;
            PageSettings.HasScalingFitInto = false;
            PageSettings.Borders = BordersType.EveryPage;
            // Test first if we're before the Print
            if (PageSettings.GetPrinterSettings() != null)
                PageSettings.GetPrinterSettings().DefaultPageSettings.Landscape = true;
            mView.AdvancedPrintSettings = PageSettings;
            ReportClassType = ClassType.ReportClass;
            // Printer settings can be missing at construction, so AvailablePageSize may stay unset
            // until PrintStart passes in the printable area.
            if (PageSettings.GetPrinterSettings() != null)
                AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
            m_StartDate = startDate;
            m_FinishDate = finishDate;
            m_Charts = new Chart[chartsInfo.Length];
            for (int i = 0; i < m_Charts.Length; i++)
            {
                ChartInfo chartInfo = chartsInfo[i];
                var chart = new Chart
                {
                    m_Debug = false,
                    Title = chartInfo.Title,
                    WholeNumbersOnly = chartInfo.WholeNumbersOnly,
                    Width = 300f,
                    Height = 300f,
                    LegendHeight = 50f,
                    NumberOfValuesOnY = 5,
                    FormatYValue = chartInfo.FormatYValue,
                };
                m_Charts[i] = chart;
                var chartLabels = new List<ChartLabel>();
                // One point list per dataset field; Dictionary.Add throws if a chart lists the
                // same TaskTimephasedField twice.
                var seriesData = new Dictionary<TaskTimephasedFields, List<ChartSeries.DataPoint>>();
                foreach (ChartInfo.DatasetInfo datasetInfo in chartInfo.Datasets)
                {
                    seriesData.Add(datasetInfo.TaskTimephasedField, new List<ChartSeries.DataPoint>());
                }
                // Steps one day at a time at 23:59:59, from the start day to the finish day
                // inclusive, so a three-day range gives three labels and three points per series,
                // each covering that whole day.
                for (DateTime d = m_StartDate.Date.AddHours(23).AddMinutes(59).AddSeconds(59); d <= m_FinishDate.Date.AddHours(23).AddMinutes(59).AddSeconds(59); d = d.AddDays(1))
                {
                    string label = ParentFile.OptionsViewDate.GetShortDate(d);
                    var chartLabel = new ChartLabel(
                        orderId: ToUnixTimeStamp(d),
                        text: label
                        );
                    chartLabels.Add(chartLabel);
                    foreach (ChartInfo.DatasetInfo datasetInfo in chartInfo.Datasets)
                    {
                        // Each value is taken from m_StartDate up to the end of day d, so the
                        // series holds a running total rather than per-day amounts.
                        seriesData[datasetInfo.TaskTimephasedField].Add(new ChartSeries.DataPoint(chartLabel, mpp.ProjectTask.GetTimephasedFloatValue(datasetInfo.TaskTimephasedField, m_StartDate, d)));
                    }
                }
                var series = new List<ChartSeries>();
                foreach (ChartInfo.DatasetInfo datasetInfo in chartInfo.Datasets)
                {
                    var chartSeries = new ChartSeries
                    {
                        Color = datasetInfo.Color,
                        Name = ParentFile.Lang.GetTaskTimephasedFieldTitle(datasetInfo.TaskTimephasedField),
                        Data = seriesData[datasetInfo.TaskTimephasedField].ToArray()
                    };
                    series.Add(chartSeries);
                }
                chart.SetXAxis(chartLabels.ToArray());
                chart.SetSeries(series.ToArray());
            }
        }

        /// <summary>
        /// Takes the printable area from the print engine, lets the page settings adjust it by
        /// reference, and then rebuilds the pages for that size before any PrintPage call.
        /// </summary>
        public void PrintStart(RectangleF UsefullPageSize)
        {
            AvailablePageSize = UsefullPageSize.Size;
            ResetPagesCounters();
            PageSettings.PrintStart(ref AvailablePageSize);
            ComputePages();
            PageSettings.ReportName = Name;
        }

        public void PrintEnd()
        {
            ResetPagesCounters();
        }

        public void PrintPage(PrintPageEventArgs e, int index)
        {
            PageSettings.PrintPage(ref e, this, index);
            // Clipping to the margins keeps the charts from drawing over the header, footer and
            // border space.
            e.Graphics.SetClip(e.MarginBounds);
            // The index refers to m_Pages, so ComputePages must already have run for the current
            // page size.
            m_Pages[index].Draw(e, PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings));
        }

        public bool IsPageBlank(int index)
        {
            return false;
        }

        public void SetPageIsBlank(int index)
        {}

        public void ResetPagesCounters()
        {
            m_Pages.Clear();
        }

        public bool PrintBlankPages
        {
            get
            {
                return false;
            }
        }

        public bool HasDataToPrint
        {
            get
            {
                // Reports data only when the project has more than one task.
                return ParentFile.AllTasks.Count > 1;
            }
        }

        public int NumberOfPages
        {
            get
            {
                // Reading this rebuilds the layouts from scratch and mutates the chart sizes as a
                // side effect.
                ResetPagesCounters();
                ComputePages();
                return m_Pages.Count;
            }
        }

        public int NumberOfRows
        {
            get
            {
                return 1;
            }
        }

        public int NumberOfColumns
        {
            get
            {
                return 1;
            }
        }

        AlveTra.PageSettings IPrintable.PageSettings
        {
            get
            {
                return PageSettings.GetPrinterSettings().DefaultPageSettings;
            }
        }

        /// <summary>
        /// Lays the charts out top to bottom and opens a new page when the next one does not fit.
        /// For example, with a page height of 700 and a 50-high top section, the first offset is
        /// 70; a 300-high chart fits, since 700 - 70 - 300 &gt;= 0. On the Windows branch its
        /// height then becomes 700 - 100 - 70 = 530 and the offset moves to 600, so the next chart
        /// moves to a new page at offset 10.
        /// </summary>
        public void ComputePages()
        {
            float y = AvailablePageSize.Height;
            float yOffset = 10.0f; // start 10 pixels below the top margin
            if (m_TopSection != null)
                yOffset += m_TopSection.Height + 10.0f;
            var pageLayout = new PageLayout();
            // Only the first page gets the top section; later pages start at offset 10 with charts
            // only.
            pageLayout.SetTopSection(m_TopSection);
            m_Pages.Add(pageLayout);
            for (int i = 0; i < m_Charts.Length; i++)
            {
                var chart = m_Charts[i];
                chart.Width = AvailablePageSize.Width;
                if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
                {
                    if(chart.Height == 0)
                        chart.Height = 300;
                }
                // The fit test uses the chart's height before the Windows branch below resizes it.
                if ((y - yOffset - chart.Height) < 0)
                {
                    pageLayout = new PageLayout();
                    m_Pages.Add(pageLayout);
                    yOffset = 10;
                }
                if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
                {
                    // Stretches the chart to fill the page down to 100 units above the bottom.
                    chart.Height = AvailablePageSize.Height - 100 - yOffset;
                }
                pageLayout.AddChart(chart, yOffset);
                yOffset += chart.Height;
            }
        }

        private static int ToUnixTimeStamp(DateTime dtime)
        {
            // Counts seconds from the epoch expressed in local time, so the key follows local
            // wall-clock time; it is truncated to int.
            var ts = dtime - new DateTime(1970, 1, 1).ToLocalTime();
            return (int) ts.TotalSeconds;
        }

        public class ChartInfo
        {
            public string Title;
            public bool WholeNumbersOnly;
            public DatasetInfo[] Datasets = new DatasetInfo[0];
            /// <summary>
            /// Called to turn each Y-axis value into its label; the default uses the float's own
            /// ToString.
            /// </summary>
            public Func<float, string> FormatYValue = v => v.ToString();

            public class DatasetInfo
            {
                public readonly TaskTimephasedFields TaskTimephasedField;
                public readonly Color Color;

                public DatasetInfo(TaskTimephasedFields taskTimephasedField, Color color)
                {
                    TaskTimephasedField = taskTimephasedField;
                    Color = color;
                }
            }
        }

        /// <summary>
        /// Holds what goes on one printed page: the optional top section and each chart with its
        /// vertical offset from the top margin.
        /// </summary>
        public class PageLayout
        {
            private TopSection m_TopSection;
            public void SetTopSection(TopSection topSection)
            {
                m_TopSection = topSection;
            }

            public void AddChart(Chart chart, float yOffset)
            {
                m_ChartsDrawInfo.Add(new ChartDrawInfo {Chart = chart, YOffset = yOffset});
            }

            public void Draw(PrintPageEventArgs e, RectangleF UsefullPageSize)
            {
                Graphics graphics = e.Graphics;
                if (m_TopSection != null)
                {
                    graphics.Save();
                    graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);
                        // The top section is drawn 10 units below the top margin, which matches
                        // the 10 that ComputePages reserves above it.
                        graphics.TranslateTransform(0, 10);
                        m_TopSection.Draw(graphics);
                    graphics.Restore();
                }
                foreach (ChartDrawInfo chartDrawInfo in m_ChartsDrawInfo)
                {
                    graphics.Save();
                    graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);
                        // Charts are placed at the margin origin plus the offset that ComputePages
                        // chose for them.
                        graphics.TranslateTransform(0.0f, chartDrawInfo.YOffset);
                        chartDrawInfo.Chart.Draw(graphics);
                    graphics.Restore();
                }
            }

            public class ChartDrawInfo
            {
                public Chart Chart;
                public float YOffset;
            }

            private readonly List<ChartDrawInfo> m_ChartsDrawInfo = new List<ChartDrawInfo>();
        }
    }
}
