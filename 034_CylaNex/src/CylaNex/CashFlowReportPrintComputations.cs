/*
 * Lays out a cash flow report for printing by splitting its grid of item rows and date columns
 * into pages. The constructor stores the report, zoom percentages, settings and usable page size.
 * Compute must run once before any property is read, because it fills m_ItemHeight, m_TasksWidth,
 * m_NumberOfColumns and PagesInfo. Compute measures a row height, shortens item names that do not
 * fit, and takes the widest name as the name column width. It then works out how many rows and
 * date columns fit on a page and records one PageInfoSimpleReport per page, row by row.
 */
using System;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class CashFlowReportPrintComputations : IDisposable
    {
        /// <summary>
        /// Number of pages across the date columns. It stays 0 until Compute runs, which makes
        /// NumberOfRows report 0.
        /// </summary>
        private int m_NumberOfColumns = 0;
        /// <summary>
        /// Unscaled width of one date column; Compute scales it by Zoom.X percent.
        /// </summary>
        private int m_DateColumnWidth = 75;

        private int m_TasksWidth;
        private int m_ItemHeight;

        public AdvancedPrintSettings m_AdvancedPrintSettings;
        /// <summary>
        /// Zoom X and Y are percentages, so 100 means unscaled.
        /// </summary>
        public Point Zoom;
        public SizeF PageSize;
        public CashFlowReport SReport;
        /// <summary>
        /// Compute appends to this list and never clears it, so each call adds a full set of pages.
        /// </summary>
        public ArrayList PagesInfo = new ArrayList();

        public CashFlowReportPrintComputations(CashFlowReport _Report, Point _Zoom, AdvancedPrintSettings _AdvancedPrintSettings, SizeF _UsefulPageSize)
        {
            PageSize = _UsefulPageSize;
            SReport = _Report;
            Zoom = _Zoom;
            m_AdvancedPrintSettings = _AdvancedPrintSettings;
            // Windows gets narrower date columns, 55 units instead of 75.
            if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
                m_DateColumnWidth = 55;
        }

        public void Compute()
        {
            Graphics Graph;
            float Width;
            float Height;

            Graph = Measurement.Graphics;

            new StringFormat(StringFormatFlags.NoWrap);

                #region Ручной расчет высоты

            // Row height is the font height plus 6 units of padding, scaled by Zoom.Y; a font 14
            // high at 150% gives (14 + 6) * 1.5 = 30.
            Height = Graph.MeasureHeightFloat(SReport.fReportFont, true) + 6;
                Height = Height * Zoom.Y / 100f;
                m_ItemHeight = (int)Height;

                #endregion

                #region Ручной расчет ширины

                Width = 0;
                using (StringFormat f = new StringFormat()) {
                    f.Trimming = StringTrimming.EllipsisCharacter;
                    foreach (CashFlowReport.CFItem item in SReport.Items) {
                        float Task;
                        int CodepointsFitted;
                        int LinesFilled;

                        // Measures the name inside a box that leaves room for three date columns,
                        // and reports how many characters fit.
                        Task = Graph.MeasureString(item.name, SReport.fReportFont, new SizeF(PageSize.Width - m_DateColumnWidth * 3, m_ItemHeight),
                                f, out CodepointsFitted, out LinesFilled).Width;
                        // A name longer than 4 characters that did not fit is cut to four fewer
                        // than fitted and gets "..."; with 30 of 40 fitted, 26 are kept. This
                        // writes back to item.name on the report, so later drawing sees the
                        // shortened text.
                        if (CodepointsFitted < item.name.Length && !string.IsNullOrEmpty(item.name) && item.name.Length > 4) {
                            item.name = item.name.Substring(0, Math.Max(0, CodepointsFitted - 4)) + "...";
                            Task = Graph.MeasureString(item.name, SReport.fReportFont).Width;
                        }
                        if (Task > Width) {
                            Width = Task;
                        }
                    }
                }
                #endregion

            #region Расчет по страницам

                // The cast applies to Width before scaling, so the fraction is dropped first:
                // 120.7 at Zoom.X 150 gives 120 * 150 / 100 = 180.
                m_TasksWidth = (int)Width * Zoom.X / 100;
                // Rows per page is the zoomed page height divided by the zoomed row height.
                int RowCount = (int)((PageSize.Height * Zoom.Y) / (m_ItemHeight * 100));
                // On Windows, if less than one zoomed date column is left beside the name column,
                // the name column is narrowed by one date column width.
                if (AlveTra.Global.Platform == Platform.Windows && (PageSize.Width * Zoom.X / 100f - m_TasksWidth) < m_DateColumnWidth * Zoom.X / 100)
                    m_TasksWidth -= m_DateColumnWidth * Zoom.X / 100;
                // Date columns per page are the width left after the name column divided by the
                // zoomed column width.
                int AColumnCount = (int)((PageSize.Width * Zoom.X / 100f) - m_TasksWidth) / (m_DateColumnWidth * Zoom.X / 100);
                // Ceiling division: 10 date columns with 4 per page give 3 page columns.
                int NumberOfColumns = SReport.HItems.Count / AColumnCount + (SReport.HItems.Count % AColumnCount == 0 ? 0 : 1);
                // Each page holds RowCount - 1 items, one fewer than fit, and the number of page
                // rows is rounded up the same way.
                int NumberOfRows = SReport.Items.Count / (RowCount - 1) + (SReport.Items.Count % (RowCount - 1) == 0 ? 0 : 1);
                for (int i = 0; i < NumberOfRows; i++) {
                    for (int j = 0; j < NumberOfColumns; j++) {
                        var p = new PageInfoSimpleReport();
                        // Pages are numbered from 1, row by row; with 3 page columns, page row 1,
                        // column 2 gets 3 * 1 + 2 + 1 = 6.
                        p.PageIndex = NumberOfColumns * i + j + 1;
                        p.ColumnIndex = j + 1;
                        p.GridColumnsIndexes = new ArrayList();
                        // GridColumnsIndexes holds the first and last date column index, both
                        // inclusive, with the last clamped to the final column: with 10 columns
                        // and 4 per page, the third page column spans 8 to 9.
                        p.GridColumnsIndexes.Add(j * AColumnCount);
                        if ((j + 1) * AColumnCount > SReport.HItems.Count) {
                            p.GridColumnsIndexes.Add(SReport.HItems.Count - 1);
                        } else {
                            p.GridColumnsIndexes.Add((j + 1) * AColumnCount - 1);
                        }
                        p.GridRowsIndexes = new ArrayList();
                        // GridRowsIndexes likewise holds the inclusive first and last item index,
                        // clamped to the last item.
                        p.GridRowsIndexes.Add(i * (RowCount - 1));
                        if ((i + 1) * (RowCount - 1) > SReport.Items.Count) {
                            p.GridRowsIndexes.Add(SReport.Items.Count - 1);
                        } else {
                            p.GridRowsIndexes.Add((i + 1) * (RowCount - 1) - 1);
                        }
                        PagesInfo.Add(p);
                    }
                }

                m_NumberOfColumns = NumberOfColumns;

            #endregion

            Graph.Dispose();
        }

        #region Выхаод в свойства
        public int NumberOfPages {
            get { return PagesInfo.Count; }
        }

        public int DateColumnWidth {
            get { return m_DateColumnWidth; }
        }

        public int ItemHeight {
            get { return m_ItemHeight; }
        }

        public int TasksWidth {
            get { return m_TasksWidth; }
        }

        /// <summary>
        /// Ceiling division of the page count by the page columns. Every page row holds all page
        /// columns, so this equals the row count Compute used.
        /// </summary>
        public int NumberOfRows {
            get { return m_NumberOfColumns == 0 ? 0 :
                    ((PagesInfo.Count % m_NumberOfColumns == 0 ? 0 : 1) + (PagesInfo.Count) / m_NumberOfColumns); }
        }

        public int NumberOfColumns {
            get { return m_NumberOfColumns; }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
