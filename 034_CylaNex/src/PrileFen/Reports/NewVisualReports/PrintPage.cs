/*
 * Holds per-page layout data that the print computation fills in: page and column position, zoom,
 * a blank flag, and, for table report pages, the visual elements with their draw offsets plus the
 * grid row and column indexes that page shows.
 */
using System;
using AlveTra.PseudoDrawing;
using PrileFen.Reports.NewVisualReports.VisualElements;
using System.Collections.Generic;

namespace PrileFen.Reports.NewVisualReports
{
  public abstract class PageInfoBase
  {
    public int PageIndex;
    public int ColumnIndex;
    /// <summary>
    /// Zoom is in percent. The default of 100 on both axes means no scaling.
    /// </summary>
    public AlveTra.PseudoDrawing.Point Zoom = new AlveTra.PseudoDrawing.Point(100, 100);
    bool m_IsBlank = false;

    public virtual bool IsBlank
    {
      get { return m_IsBlank; }
      set { m_IsBlank = value; }
    }

    public override string ToString()
    {
      return PageIndex.ToString() + "\n" + Zoom.ToString() + "\n";
    }
  }

  public class PageInfoVisualTableReport : PageInfoBase, IDisposable
  {
    public readonly List<VisualElementInfo> VisualElements = new List<VisualElementInfo>();

    public global::ValdeTra.Support.Collections.ArrayList GridRowsIndexes = new global::ValdeTra.Support.Collections.ArrayList();

    public int LastRowIndex
    {
      get
      {
        // Casts the last stored entry to int, so GridRowsIndexes must hold at least one boxed int
        // before this is read.
        return (int)GridRowsIndexes[GridRowsIndexes.Count - 1];
      }
    }

    public global::ValdeTra.Support.Collections.ArrayList GridColumnsIndexes = new global::ValdeTra.Support.Collections.ArrayList();

    public int LastColumnIndex
    {
      get
      {
        return (int)GridColumnsIndexes[GridColumnsIndexes.Count - 1];
      }
    }

    public void Dispose()
    {

    }

    public class VisualElementInfo
    {
      public VisualElement VisualElement;
      /// <summary>
      /// This is the position at which the element is drawn on its page.
      /// </summary>
      public PointF DrawOffset;

      public VisualElementInfo(VisualElement visualElement, PointF drawOffset)
      {
        VisualElement = visualElement;
        DrawOffset = drawOffset;
      }
    }
  }
}
