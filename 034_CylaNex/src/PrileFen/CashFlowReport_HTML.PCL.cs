/*
 * Renders the filled cash-flow grid as one HTML document split into page-sized tables.
 * AsHtmlPackage first works out how many week columns and rows fit the given pixel size
 * (MakeCalculations). It then cuts Items × HItems into rectangular page ranges (SetPages) and
 * writes each range as a table through DrawPage, DrawTimescale and DrawItem. Short pages are
 * padded with blank rows so that every table has the same row count. The page fields are shared
 * state rebuilt on each AsHtmlPackage call, so these methods depend on that call order.
 */
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using CylaNex;
using PrileFen;
using System.Collections.Generic;
using System.Text;

namespace PrileFen
{
    public partial class CashFlowReport
    {
        #region "HTMLReports"
        /// <summary>
        /// Counts the tables written in the current run; zero selects the first table's fixed top
        /// margin.
        /// </summary>
        private int _pageIndex;
        /// <summary>
        /// Rows per table, including the timescale header row, as counted by MakeCalculations.
        /// </summary>
        private int _rowsOnPage;
        private int _columnsOnPage;

        public float TaskHeight { get; set; }

        /// <summary>
        /// Width reserved for the task-name column when counting how many week columns fit.
        /// </summary>
        public float TaskWidth { get; set; }

        public iOSDevice iOSDevice { get; set; } = iOSDevice.Pad;

        /// <summary>
        /// Horizontal padding, in pixels, written into the td style.
        /// </summary>
        int cellPadding = 10;
        float _padding = 29F;

        /// <summary>
        /// Page ranges from SetPages, ordered across the columns first, then down.
        /// </summary>
        List<PageInfo> _pagesInfo = new List<PageInfo>();

        public override ReportAsHtmlPackage AsHtmlPackage(MPPSize pageContentSizeInPixels)
        {
            var ret = new ReportAsHtmlPackage();
            // getRowsBounds returns the bottom coordinate of every table row as one comma-joined
            // string, so the host can read row positions after layout.
            StringBuilder sb = new StringBuilder(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">
<html lang=""en"" xml:lang=""en"" xmlns=""http://www.w3.org/1999/xhtml"">
    <head>
        <title></title>
        <meta content=""text/html;charset=utf-8"" http-equiv=""Content-Type""/>
        <script type=""text/javascript"">
            var getRowsBounds = function (){
                var ret = [];
                var rows = document.getElementsByTagName('tr');
                for (var row = 0; row < rows.length; row++){
                    ret.push(rows[row].getBoundingClientRect().bottom);
                }
                return ret.join();
            }
        </script>
        <style type=""text/css"">
            td{
                white-space: pre;
                padding: 0 " + cellPadding + @"px;
                font-size: 13px;
            }
        </style>
    </head>
    <body style='margin: 0; padding: 0;'>");

            // SetPages divides by the counts MakeCalculations sets, so this order is required.
            MakeCalculations(pageContentSizeInPixels);
            SetPages();

            _pageIndex = 0;
            // Reset so each call starts from the same margin; phones start at 32.
            _padding = 29F;
            if (iOSDevice == iOSDevice.Phone)
            {
                _padding = 32;
            }

            for (int i = 0; i < _pagesInfo.Count; i++)
            {
                DrawPage(sb, i, pageContentSizeInPixels);
            }
            sb.Append("</body></html>");

            ret.contentHtml = sb.ToString();
            return ret;
        }

        public void DrawPage(StringBuilder sb, int pageNumber, MPPSize pageContentSizeInPixels)
        {

            // Each range holds inclusive start and end indexes: the columns index into HItems, the
            // rows into Items.
            int itemStartDate = _pagesInfo[pageNumber].GridColumnsIndexes[0];
            int itemFinishDate = _pagesInfo[pageNumber].GridColumnsIndexes[1];
            int itemStart = _pagesInfo[pageNumber].GridRowsIndexes[0];
            int itemFinish = _pagesInfo[pageNumber].GridRowsIndexes[1];

            // _pageIndex is reset on each call. The first table gets a 20px top margin and later
            // ones get the shrinking _padding.
            if (_pageIndex == 0)
            {
                sb.Append("<table style = 'margin-left: 5px; margin-top: 20px; border-collapse:collapse; table-layout:fixed; min-width: "
                                + (pageContentSizeInPixels.Width - 13) + "px;' >");
            }
            else
            {
                sb.Append("<table style ='margin-left: 5px; margin-top: " + _padding + "px; border-collapse:collapse; table-layout:fixed; min-width: "
                                + (pageContentSizeInPixels.Width - 13) + "px;' >");
            }
            _pageIndex++;

            // The decrement happens after each use, so on a pad the tables get margins of 20,
            // 28.8, 28.6 and so on.
            _padding = _padding - 0.2F;

            DrawTimescale(itemStartDate, itemFinishDate, itemFinish - itemStart + 2, sb);

            for (int i = itemStart; i <= itemFinish; i++)
            {
                sb.Append("<tr>");
                if (i == itemStart)
                {
                    DrawItem(Items[i], itemStartDate, itemFinishDate, sb, false, true, false);
                }
                else if (i == itemFinish && (_rowsOnPage - (itemFinish - itemStart + 2)) == 0)
                {
                    DrawItem(Items[i], itemStartDate, itemFinishDate, sb, false, false, true);
                }
                else
                {
                    DrawItem(Items[i], itemStartDate, itemFinishDate, sb, false, false, false);
                }
                sb.Append("</tr>");
            }

            // Example: with _rowsOnPage 16 and 5 data rows, 16 − 6 gives 10 blank rows, so the
            // table reaches 16 rows.
            for (int i = 0; i < _rowsOnPage - (itemFinish - itemStart + 2); i++)
            {
                sb.Append("<tr>");
                if (i == (_rowsOnPage - (itemFinish - itemStart + 2) - 1))
                {
                    DrawItem("    ", itemStartDate, itemFinishDate, sb, true, false, true);
                }
                else
                {
                    DrawItem("    ", itemStartDate, itemFinishDate, sb, true, false, false);
                }
                sb.Append("</tr>");
            }
            sb.Append("</table>");
        }

        /// <summary>
        /// Writes a name cell and then one cell per column in the range. item is read as a CFItem
        /// only when isEmptyRow is false.
        /// </summary>
        public void DrawItem(object item, int itemStartDate, int itemFinishDate, StringBuilder sb, bool isEmptyRow, bool isFirstRowOnPage, bool isLastRowOnPage)
        {
            string startPadding = "";

            if (!isEmptyRow)
            {
                startPadding = ((CFItem)item).name;
            }

            if (!isEmptyRow)
            {
                if (((CFItem)item).task == null)
                {
                    sb.Append("<td style='border: 1px solid black;'>" + HtmlText(startPadding) + "</td>");
                }
                else
                {
                    sb.Append("<td style='border: 1px solid black;'>" + HtmlText(startPadding) + "</td>");
                }
                MPPCost cost = new MPPCost(ParentFile, 0);
                if (!((CFItem)item).hidden)
                {

                    for (int i = itemStartDate; i <= itemFinishDate; i++)
                    {
                        decimal val = ((CFItem)item).values[i];
                        cost.Cost = val;
                        if (((CFItem)item).task == null)
                        {
                            // Zero and negative amounts leave the cell empty.
                            if (val > 0)
                            {
                                sb.Append("<td style='border: 1px solid black;;'>" + HtmlText(cost.ToString()) + "</td>");
                            }
                            else
                            {
                                sb.Append("<td style='border: 1px solid black;'></td>");
                            }
                        }
                        else
                        {
                            if (val > 0)
                            {
                                sb.Append("<td style='border: 1px solid black;;'>" + HtmlText(cost.ToString()) + "</td>");
                            }
                            else
                            {
                                sb.Append("<td style='border: 1px solid black;'></td>");
                            }
                        }
                    }
                }
                else
                {
                    // Summary rows show only their name, with blank cells across the range.
                    for (int i = itemStartDate; i <= itemFinishDate; i++)
                    {
                        sb.Append("<td style='border: 1px solid black;'></td>");
                    }
                }
            }
            if (isEmptyRow)
            {
                // Blank rows get a fixed height so filler rows match the data rows; phones use
                // 16.7px.
                float taskHeight = 17f;

                if (iOSDevice == iOSDevice.Phone)
                {
                    taskHeight = 16.7F;
                }

                sb.Append("<td style='height: " + taskHeight + "px; border: none'></td>");

                for (int i = itemStartDate; i <= itemFinishDate; i++)
                {
                    sb.Append("<td style='height: " + taskHeight + "px; border: none'></td>");
                }
            }
        }

        public void DrawTimescale(int itemStartDate, int itemFinishDate, int itemsCount, StringBuilder sb)
        {
            // Empty corner cell above the task-name column.
            sb.Append("<tr><td style='border: none'></td>");

            for (int i = itemStartDate; i <= itemFinishDate; i++)
            {
                sb.Append("<td style='border: 1px solid black'>" + HtmlText(((CFHItem)HItems[i]).name) + "</td>");
            }
            sb.Append("</tr>");
        }

        /// <summary>
        /// Replaces &amp; first so the entities added by the later replacements are not escaped a
        /// second time; null or empty text comes back unchanged.
        /// </summary>
        private static string HtmlText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;")
                       .Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// The column count is the width left after TaskWidth, divided by 100px cells. Rows are
        /// counted in device row heights after a 45px header allowance. For example, 300px of
        /// height on a pad holds 16 rows, since 45 + 15 * 16.9 is about 298.5. _rowsOnPage is
        /// recounted on each call.
        /// </summary>
        private void MakeCalculations(MPPSize pageContentSizeInPixels)
        {
            int cellWidth = 100;
            
            // If the width is smaller than TaskWidth + 100, this gives zero, so at least one
            // column is kept for SetPages.
            _columnsOnPage = (int)((pageContentSizeInPixels.Width - this.TaskWidth) / cellWidth);
            if (_columnsOnPage < 1)
            {
                _columnsOnPage = 1;
            }

            float height = 16.9F;
            if (iOSDevice == iOSDevice.Phone)
            {
                height = 16.7F;
            }
            
            float counter = 45;
            _rowsOnPage = 0;

            while (counter < pageContentSizeInPixels.Height)
            {
                counter = counter + height;
                _rowsOnPage++;
            }
        }

        private void SetPages()
        {

            // One row of each table is the timescale header, leaving this many for Items; it must
            // be at least 1 for the divisions below.
            int rowsOnHTMLPage = _rowsOnPage - 1;
            _pagesInfo.Clear();

            // Ceiling divisions. Example: 12 columns at 5 per page give 3 pages across ([0,4],
            // [5,9], [10,11]). 40 items at 15 rows give 3 pages down ([0,14], [15,29], [30,39]),
            // so 9 pages in all. Empty Items gives no pages.
            int pagesInWidth = HItems.Count / _columnsOnPage + ((HItems.Count % _columnsOnPage) == 0 ? 0 : 1);
            int pagesInHeight = (Items.Count) / rowsOnHTMLPage + (((Items.Count % rowsOnHTMLPage) == 0) ? 0 : 1);

            for (int i = 0; i < pagesInHeight; i++)
            {
                for (int j = 0; j < pagesInWidth; j++)
                {
                    var pageInfo = new PageInfo();
                    // One-based, numbered left to right within each band of rows.
                    pageInfo.PageIndex = pagesInWidth * i + j + 1;
                    pageInfo.ColumnIndex = j + 1;
                    pageInfo.GridColumnsIndexes = new List<int>();
                    pageInfo.GridColumnsIndexes.Add(j * _columnsOnPage);

                    // The last band is clamped to the final column index.
                    if (((j + 1) * _columnsOnPage) > HItems.Count)
                    {
                        pageInfo.GridColumnsIndexes.Add(HItems.Count - 1);
                    }
                    else
                    {
                        pageInfo.GridColumnsIndexes.Add((j + 1) * _columnsOnPage - 1);
                    }

                    pageInfo.GridRowsIndexes = new List<int>();
                    pageInfo.GridRowsIndexes.Add(i * (rowsOnHTMLPage));

                    if ((i + 1) * (rowsOnHTMLPage) > Items.Count)
                    {
                        pageInfo.GridRowsIndexes.Add(Items.Count - 1);
                    }
                    else
                    {
                        pageInfo.GridRowsIndexes.Add((i + 1) * (rowsOnHTMLPage) - 1);
                    }
                    _pagesInfo.Add(pageInfo);
                }
            }
        }
        #endregion
    }
}
