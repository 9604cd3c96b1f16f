/*
 * Lays a visual table report out onto printed pages. The title and charts are placed first,
 * flowing left to right and then down. The grid's rows and columns are then cut into page rows and
 * column groups that fit the usable page size. Compute fills PagesInfo, where each page lists the
 * visual elements to draw and their offsets, and each grid page also carries its row and column
 * indexes. Along the way Compute changes the report itself: it moves chart rectangles, narrows
 * over-wide columns, sets each row's extra height and inserts split rows into the grid. The page
 * and row counts are meaningful only after Compute has run.
 */
using AlveTra;
using AlveTra.PseudoDrawing;
using CylaNex;
using PrileFen.Reports.NewVisualReports.VisualElements;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PrileFen.Reports.NewVisualReports
{
  public class VisualReportPrintComputations : IDisposable
  {
    /// <summary>
    /// Compute clears this list, fills it with the chart pages, and then replaces it with a new
    /// list. A reference taken before Compute therefore does not see the final pages.
    /// </summary>
    public List<PageInfoVisualTableReport> PagesInfo = new List<PageInfoVisualTableReport>();
    /// <summary>
    /// Zoom is in percent. Only Zoom.Y is used, to scale the grid header height.
    /// </summary>
    public AlveTra.PseudoDrawing.Point Zoom;
    public AlveTra.PseudoDrawing.SizeF PageSize;
    public VisualTableReport Report;
    /// <summary>
    /// Holds the number of column groups from the last Compute, or 0 before Compute runs or when
    /// the grid has no rows.
    /// </summary>
    int m_NumberOfColumns = 0;
    public VisualReportPrintComputations(VisualTableReport _Report, AlveTra.PseudoDrawing.Point _Zoom, AlveTra.AdvancedPrintSettings _AdvancedPrintSettings, AlveTra.PseudoDrawing.SizeF _UsefulPageSize)
    {
      PageSize = _UsefulPageSize;
      Report = _Report;
      Zoom = _Zoom;
    }

    /// <summary>
    /// The layout runs in passes: title and charts first, then grouping of grid columns, then row
    /// paging with extra info heights. After that, chart pages are renumbered with blank
    /// neighbours, grid pages are built for each page row and column group, and pages with no
    /// elements are dropped.
    /// </summary>
    public void Compute()
    {
      AlveTra.PseudoDrawing.Graphics tGraphics = Measurement.Graphics;
      RGridControl tGrid = Report.mGrid;
      // The header height scaled by zoom is reserved at the top of every grid page. For example, a
      // header of 20 at zoom 150 gives 30.
      float tRowHeight = tGrid.TColumns.Height * Zoom.Y / 100f;
      float tWidthSum = 0;

      // tTempColumns holds the column indexes of the current column group, and tTempPageMax
      // collects those groups. tTempRows holds the row indexes of the current page row, and
      // tTempRows1 collects one such list for each grid page row.
      ArrayList tTempColumns, tTempRows, tTempRows1, tTempPageMax;
      tTempColumns = new ArrayList();
      tTempRows = new ArrayList();
      tTempRows1 = new ArrayList();
      tTempPageMax = new ArrayList();

      int tI, tX, tY, tWidth;
      int tHorizontalPages = 0;
      // tColumnPages counts the page rows closed so far. tInitialPages is the number of those page
      // rows that come before the grid's first page row.
      int tColumnPages = 0;
      int tInitialPages = 0;

      PageInfoVisualTableReport tPageInfo;
      PagesInfo.Clear();
      tPageInfo = new PageInfoVisualTableReport();
      float tHeightSum, tWidthSum1;
      tWidthSum1 = 0;
      tHeightSum = 0;
      float tTemp = 0;
      if (Report.m_Title != null)
      {
        // The title takes the top of the first page, with 10 units of gap below it before the
        // charts.
        tHeightSum += Report.m_Title.Rectangle.Height + 10;
        tPageInfo.VisualElements.Add(new PageInfoVisualTableReport.VisualElementInfo(Report.m_Title, AlveTra.PseudoDrawing.PointF.Empty));
      }

      foreach (var chart in Report.m_Charts)
      {
        // Resetting the rectangle to the origin makes the following Offset an absolute placement,
        // so running Compute again does not move charts twice.
        chart.Rectangle.X = 0;
        chart.Rectangle.Y = 0;
        // Charts flow left to right and wrap to a new line when the next one would pass the page
        // width. tTemp tracks the lowest bottom reached so far on the page, and that becomes the
        // next line's top.
        if (tWidthSum1 + chart.Rectangle.Width <= PageSize.Width)
        {
          chart.Rectangle.Offset(tWidthSum1, tHeightSum);
          tWidthSum1 += chart.Rectangle.Width;
          tTemp = Math.Max(tTemp, chart.Rectangle.Bottom);
        }
        else
        {
          tWidthSum1 = 0;
          tHeightSum = tTemp;
          // Starts a new page when the wrapped chart would pass the bottom of this one.
          if (tHeightSum + chart.Rectangle.Height >= (PageSize.Height))
          {
            // PageIndex holds the 0-based page row here; the horizontal split pass below
            // renumbers it once the number of horizontal pages is known.
            tPageInfo.PageIndex = tColumnPages;
            tPageInfo.ColumnIndex = 1;
            PagesInfo.Add(tPageInfo);
            tColumnPages++;

            tPageInfo = new PageInfoVisualTableReport();
            tHeightSum = 0;
          }
          chart.Rectangle.Offset(tWidthSum1, tHeightSum);
          tWidthSum1 += chart.Rectangle.Width;
          // This is a plain assignment rather than Max because the wrapped chart is the first one
          // on its new line.
          tTemp = chart.Rectangle.Bottom;
        }

        // The draw offset is the chart's location after placement, taken before any page-closing
        // adjustment below.
        PageInfoVisualTableReport.VisualElementInfo tVisualElementInfo = new PageInfoVisualTableReport.VisualElementInfo(chart, chart.Rectangle.Location);

        tPageInfo.VisualElements.Add(tVisualElementInfo);
        // A page holding a chart that leaves less than 400 units below it is closed right after
        // that chart, and the next chart starts at the top left of a new page.
        if (tHeightSum + 400 >= (PageSize.Height))
        {
          tPageInfo.PageIndex = tColumnPages;
          tPageInfo.ColumnIndex = 1;

          // On iOS, the chart that closes the page is moved to sit 10 units below the title
          // height. Both its rectangle and its draw offset are changed.
          if (AlveTra.Global.Platform == AlveTra.Platform.IOS)
          {
            ((ChartElement)tVisualElementInfo.VisualElement).Rectangle = new AlveTra.Rectangle(0F, Report.m_Title.Rectangle.Height + 10, chart.Width, chart.Height);
            tVisualElementInfo.DrawOffset = new AlveTra.PseudoDrawing.PointF(0F, Report.m_Title.Rectangle.Height + 10);
          }
          PagesInfo.Add(tPageInfo);
          tColumnPages++;

          tPageInfo = new PageInfoVisualTableReport();
          tWidthSum1 = 0;
          tHeightSum = 0;
          tTemp = 0;
        }
      }
      // Without a grid, or when the grid opens a new page below, this number is raised to the
      // count of page rows used by the non-grid content.
      tInitialPages = tColumnPages;

      if (tPageInfo != null)
      {
        // The grid's top is 10 units below the lowest element already on the pending page. For
        // example, a chart at Y 0 with height 300 gives 310.
        tHeightSum = tPageInfo.VisualElements.Count == 0 ? 0 : tPageInfo.VisualElements.Select(el => el.DrawOffset.Y + el.VisualElement.Rectangle.Height).Max() + 10;
        // Leave the grid to start on a fresh page when under 100 units remain. With no grid rows
        // the page is closed as it stands, as no grid page takes it over.
        if (tHeightSum + 100 > (PageSize.Height) || tGrid.ItemsCount == 0)
        {
          tPageInfo.PageIndex = tColumnPages;
          tPageInfo.ColumnIndex = 1;
          PagesInfo.Add(tPageInfo);
          tColumnPages++;

          tPageInfo = new PageInfoVisualTableReport();
          tHeightSum = 0;
          // The grid then starts on a clean page row, so its first page gets no top offset beyond
          // the header.
          tInitialPages = tColumnPages;
        }
      }

      if (tGrid.ItemsCount > 0)
      {

        float tGWidth = 0;
        // Columns are packed greedily into groups no wider than the page. For example, widths 200,
        // 200 and 200 on a page 500 wide give the groups {0,1} and {2}, so tHorizontalPages
        // becomes 2.
        for (tI = 0; tI < tGrid.TColumns.Count; tI++)
        {
          if (tGrid.TColumns[tI].Width > PageSize.Width)
          {
            // A column wider than the page is narrowed to 5 units less than the page width, so
            // every group holds at least one column and fits the page.
            tGrid.TColumns[tI].Width = PageSize.Width - 5;
          }
          tWidthSum += tGrid.TColumns[tI].Width;
          if (tGWidth + tGrid.TColumns[tI].Width > PageSize.Width)
          {
            tHorizontalPages++;
            tGWidth = tGrid.TColumns[tI].Width;
            tTempPageMax.Add(tTempColumns);
            tTempColumns = new ArrayList();
            tTempColumns.Add(tI);
          }
          else
          {
            tGWidth += tGrid.TColumns[tI].Width;
            tTempColumns.Add(tI);
          }
        }
        tHorizontalPages++;
        tTempPageMax.Add(tTempColumns);
        StringFormat tSf = new StringFormat(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);

        Font tFont = new Font("Arial", 8);
        Font tFontExtra = new Font("Arial", 7);
        // tHeightMax is the height of one line of 7-point text, measured on sample glyphs that
        // reach high and low, plus 2. Each relation, schedule line and notes heading adds this
        // much.
        float tHeightMax = tGraphics.MeasureString("ifgpqyYjJxW", tFontExtra, 1000, tSf).Height + 2;
        float tHeight = tRowHeight;
        tTempRows.Clear();

        for (tI = 0; tI < tGrid.TRows.Count; tI++)
        {
          RRow tRow = tGrid.TRows[tI];
          // The extra height is rebuilt from scratch on each pass, so earlier runs do not
          // accumulate.
          tRow.ExtraInfoHeight = 0;
          if (tRow.Tag != null)
          {
            if (tRow.Tag is ValdeTra.Mpp.Task)
            {
              var tTask = (ValdeTra.Mpp.Task)tRow.Tag;
              // Each enabled, non-empty relation list needs its entry count plus one line. Only
              // the longer of the two lists is counted. For example, 3 predecessors and 1
              // successor give 4 and 2, which at tHeightMax 12 adds 48.
              tX = Report.Details.TaskPredecessors && tTask.Predecessors != null && tTask.Predecessors.Count > 0 ? tTask.Predecessors.Count + 1 : 0;
              tY = Report.Details.TaskSuccessors && tTask.Successors != null && tTask.Successors.Count > 0 ? tTask.Successors.Count + 1 : 0;
              tWidth = Math.Max(tY, tX);

              if (tX > 0)
              {
                tRow._RepPredecessors = new RepRelationsList(tRow, true);
                for (int x = 0; x < tTask.Predecessors.Count; x++)
                {
                  tRow._RepPredecessors.Add(new RepRelation(tRow, tTask.Predecessors[x]));
                }
              }
              if (tY > 0)
              {
                tRow._RepSuccessors = new RepRelationsList(tRow, false);
                for (int x = 0; x < tTask.Successors.Count; x++)
                {
                  tRow._RepSuccessors.Add(new RepRelation(tRow, tTask.Successors[x]));
                }
              }
              tRow.ExtraInfoHeight += (int)(tWidth * tHeightMax);


              if (Report.Details.AssignmentsSchedule && tTask.ResourceAssignments != null && tTask.ResourceAssignments.Count > 0)
              {
                // Schedules need one line per assignment plus one more line, even though
                // assignments without a resource add no entry.
                tRow.ExtraInfoHeight += (int)((tTask.ResourceAssignments.Count + 1) * tHeightMax);
                tRow._RepSchedules = new RepSchedulesList(tRow, true);
                String[] tSubs = new String[7];
                for (int x = 0; x < tTask.ResourceAssignments.Count; x++)
                {
                  var tResAss = (ResourceAssignment)tTask.ResourceAssignments[x];
                  if (tResAss.Resource != null)
                  {
                    tSubs[0] = tResAss.Resource.ID.ToString();
                    tSubs[1] = tResAss.ResourceName;
                    tSubs[2] = tResAss.Units.ToString();
                    tSubs[3] = tResAss.Work.ToString(CylaNex.Global.lang);
                    tSubs[4] = tResAss.Delay != null ? tResAss.Delay.ToString(CylaNex.Global.lang) : "";
                    tSubs[5] = tResAss.Start.ToString(tRow.ParentGrid.DatePattern);
                    tSubs[6] = tResAss.Finish.ToString(tRow.ParentGrid.DatePattern);
                    tRow._RepSchedules.Add(new RepSchedule(tRow, tSubs));
                  }
                }
              }


              if (Report.Details.TaskNotes && tTask.Notes != null && tTask.NotesText != "")
              {
                var tRightMargin = 50;
                // Notes are measured with word wrap at the page width minus a 50-unit right
                // margin. One line of tHeightMax is added on top of the measured height.
                int tSizeY = (int)tGraphics.MeasureString(tTask.NotesText, tFontExtra, (int)PageSize.Width - tRightMargin, tSf).Height;
                tRow.ExtraInfoHeight += (int)(tHeightMax + tSizeY);
                tRow._Notes = tTask.NotesText;
              }
            }
            else if (tRow.Tag is Resource)
            {
              Resource tRes = (Resource)tRow.Tag;
              if (Report.Details.AssignmentsSchedule && tRes.ResourceAssignments != null && tRes.ResourceAssignments.Count > 0)
              {
                // For resource rows, each schedule line names the task, using its visible ID and
                // task name, instead of the resource.
                tRow.ExtraInfoHeight += (int)((tRes.ResourceAssignments.Count + 1) * tHeightMax);
                tRow._RepSchedules = new RepSchedulesList(tRow, false);
                string[] tSubs = new string[7];
                for (int x = 0; x < tRes.ResourceAssignments.Count; x++)
                {
                  var tResAss = (ResourceAssignment)tRes.ResourceAssignments[x];
                  var tTask = tResAss.Task;
                  tSubs[0] = tResAss.Task.VisibleID.ToString();
                  tSubs[1] = tResAss.TaskName;
                  tSubs[2] = tResAss.Units.ToString();
                  tSubs[3] = tResAss.Work.ToString(CylaNex.Global.lang);
                  tSubs[4] = tResAss.Delay != null ? tResAss.Delay.ToString(CylaNex.Global.lang) : "";
                  tSubs[5] = tResAss.Start.ToString(tRow.ParentGrid.DatePattern);
                  tSubs[6] = tResAss.Finish.ToString(tRow.ParentGrid.DatePattern);
                  tRow._RepSchedules.Add(new RepSchedule(tRow, tSubs));
                }
              }
              // Resource notes are also controlled by the TaskNotes detail setting.
              if (Report.Details.TaskNotes && tRes.Notes != null && tRes.NotesText != "")
              {
                var tRightMargin = 50;
                int tSizeY = (int)tGraphics.MeasureString(tRes.NotesText, tFontExtra, (int)PageSize.Width - tRightMargin, tSf).Height;
                tRow.ExtraInfoHeight += (int)(tHeightMax + tSizeY);
                tRow._Notes = tRes.NotesText;
              }
            }
          }
          // Only the first grid page row shares its page with the title and charts, so only that
          // page row loses tHeightSum of its height. The grid element's Y is set to match.
          float tHMax = PageSize.Height;
          if (tColumnPages == tInitialPages)
          {
            tHMax -= tHeightSum;
            Report.m_Grid.Rectangle.Y = tHeightSum;
          }
          if (tHeight + tRow.Height + tRow.ExtraInfoHeight > tHMax)
          {
            // The current page row is closed only if it already holds a row below the header.
            // Otherwise, its empty index list is discarded below.
            if (tHeight > tRowHeight)
            {
              tColumnPages++;
              tTempRows1.Add(tTempRows);
            }
            // A row too tall for a whole page is split. Continuation rows filled from the front of
            // its relation and schedule lists are inserted before it, each on its own page row,
            // until the remainder fits. A pass that can move nothing ends the loop, and the rest
            // of the row takes a page row of its own.
            while (tRowHeight + tRow.Height + tRow.ExtraInfoHeight >= tHMax)
            {
              RRow tRow1 = new RRow(tRow.ParentGrid, tRow.Tag, tGrid.TColumns.GetList(), tRow.Parent, tRow.Tag2);
              while (tRow._RepPredecessors.Count > 0 && tRowHeight + tRow1.Height + tRow1.ExtraInfoHeight < tHMax - tRowHeight)
              {
                tRow1._RepPredecessors.Add(tRow._RepPredecessors.GetAt(0));
                tRow._RepPredecessors.RemoveAt(0);
                tRow1.ExtraInfoHeight += (int)tHeightMax;
                tRow.ExtraInfoHeight -= (int)tHeightMax;
              }
              while (tRow._RepSuccessors.Count > 0 && tRowHeight + tRow1.Height + tRow1.ExtraInfoHeight < tHMax - tRowHeight)
              {
                tRow1._RepSuccessors.Add(tRow._RepSuccessors.GetAt(0));
                tRow._RepSuccessors.RemoveAt(0);
                tRow1.ExtraInfoHeight += (int)tHeightMax;
                tRow.ExtraInfoHeight -= (int)tHeightMax;
              }
              while (tRow._RepSchedules.Count > 0 && tRowHeight + tRow1.Height + tRow1.ExtraInfoHeight < tHMax - tRowHeight)
              {
                tRow1._RepSchedules.Add(tRow._RepSchedules.GetAt(0));
                tRow._RepSchedules.RemoveAt(0);
                tRow1.ExtraInfoHeight += (int)tHeightMax;
                tRow.ExtraInfoHeight -= (int)tHeightMax;
              }
              if (tRow1.ExtraInfoHeight == 0)
                break;
              // The piece is inserted in front of the original row, and tI moves past it, so tI
              // still points at the original row. Each piece is recorded as a page row of its own.
              tGrid.TRows.InsertAt(tI, tRow1);
              tTempRows = new ArrayList();
              tTempRows.Add(tI);
              tColumnPages++;
              tTempRows1.Add(tTempRows);
              tI++;
            }

            // A new page row starts with the header height plus this row.
            tHeight = tRowHeight + tRow.Height + tRow.ExtraInfoHeight;
            tTempRows = new ArrayList();
            tTempRows.Add(tI);
          }
          else
          {
            tHeight += tRow.Height + tRow.ExtraInfoHeight;
            tTempRows.Add(tI);
          }
        }
        // This closes the final page row, which always holds at least the last row's index.
        tColumnPages++;
        tTempRows1.Add(tTempRows);
      }

      // Do horizontal Splits
      List<PageInfoVisualTableReport> tTempPagesInfo = new List<PageInfoVisualTableReport>();
      foreach (var tempPageInfo in PagesInfo)
      {
        var index = tempPageInfo.PageIndex;
        // Chart page rows are renumbered so that each page row spans tHorizontalPages consecutive
        // page numbers, with the content page in column 1. For example, with 2 column groups, page
        // row 1 becomes page 3, and a blank page 4 follows it.
        tempPageInfo.PageIndex = tHorizontalPages * index + 1;
        tTempPagesInfo.Add(tempPageInfo);
        for (int horizontalIndex = 1; horizontalIndex < tHorizontalPages; horizontalIndex++)
        {
          tTempPagesInfo.Add(new PageInfoVisualTableReport()
          {
            PageIndex = tHorizontalPages * index + horizontalIndex + 1,
            ColumnIndex = horizontalIndex + 1,
            IsBlank = true
          });
        }
      }
      PagesInfo = tTempPagesInfo;

      // This builds one page for each grid page row and each column group. The numbers continue
      // the same scheme, where a page's number is tHorizontalPages times its page row, plus its
      // column, plus 1.
      for (tI = tInitialPages; tI < tColumnPages; tI++)
      {
        for (tX = 0; tX < tHorizontalPages; tX++)
        {
          // The first grid page reuses the pending page when one is left, so it keeps any charts
          // that share its page. Later grid pages start empty.
          if (tPageInfo == null)
            tPageInfo = new PageInfoVisualTableReport();
          tPageInfo.PageIndex = tHorizontalPages * tI + tX + 1;
          tPageInfo.ColumnIndex = tX + 1;
          tPageInfo.GridColumnsIndexes = (ArrayList)tTempPageMax[tX];
          // The grid's page rows are stored from index 0, so the page row number is shifted back
          // by tInitialPages.
          tPageInfo.GridRowsIndexes = (ArrayList)tTempRows1[tI - tInitialPages];
          // One grid element is shared by every grid page. What differs from page to page is the
          // row and column index lists, not the element.
          Report.m_Grid.Rectangle.Width = PageSize.Width;
          Report.m_Grid.Rectangle.Height = PageSize.Height;
          AlveTra.PseudoDrawing.PointF currentPoint = AlveTra.PseudoDrawing.PointF.Empty;
          if (tI == tInitialPages)
          {
            // Only the first grid page row is offset down below the content placed above it.
            currentPoint = new AlveTra.PseudoDrawing.PointF(0, tHeightSum);
          }
          tPageInfo.VisualElements.Add(new PageInfoVisualTableReport.VisualElementInfo(Report.m_Grid, currentPoint));

          PagesInfo.Add(tPageInfo);
          tPageInfo = null;
        }
      }

      for (int i = 0; i < PagesInfo.Count; i++)
      {
        PageInfoVisualTableReport tempPageInfo = PagesInfo[i];
        // Every page without elements is removed here, including the blank pages added beside the
        // chart pages. Decrementing i keeps the loop from skipping the page that moves into the
        // freed slot.
        if (tempPageInfo.VisualElements.Count == 0)
        {
          PagesInfo.Remove(tempPageInfo);
          i--;
        }
      }

      m_NumberOfColumns = tHorizontalPages;
    }

    public int NumberOfPages
    {
      get { return PagesInfo.Count; }
    }

    public int NumberOfRows
    {
      get
      {
        if (m_NumberOfColumns == 0)
          return 0;
        // This rounds up the number of pages divided by the number of columns. For example, 5
        // pages in 2 columns give 2 full rows plus 1, which is 3.
        return (PagesInfo.Count % m_NumberOfColumns == 0 ? 0 : 1) + PagesInfo.Count / m_NumberOfColumns;
      }
    }

    public int NumberOfColumns
    {
      get
      {
        return m_NumberOfColumns;
      }
    }

    public void Dispose()
    {

    }
  }
}
