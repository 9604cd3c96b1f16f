/*
 * Keeps a list of colored legend items and paints them below a title band, laying them out in
 * columns. Adding or clearing items, or setting Width or Height, marks the layout stale. The next
 * Draw then recomputes every item's position before handing each one to ViewLegendRenderer.
 * Columns fill top-down and share one width, taken from the widest title.
 */
using AlveTra.PMO.Legend.Renderers;
using AlveTra.PseudoDrawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlveTra.PMO.Legend
{
  public class ViewLegendControl
  {
    private int m_Width = 0;
    public int Width
    {
      get { return m_Width; }
      set
      {
        m_Width = value;
        OnResize();
      }
    }

    private int m_Height = 0;
    public int Height
    {
      get { return m_Height; }
      set
      {
        m_Height = value;
        OnResize();
      }
    }

    /// <summary>
    /// Starts true so the first Draw always builds ItemsMetrics.
    /// </summary>
    private bool m_MustPerformLayout = true;

    public readonly List<LegendItem> Items = new List<LegendItem>();
    private readonly List<LegendItemMetrics> ItemsMetrics = new List<LegendItemMetrics>();

    public Color BackgroundColor;

    public const int TitleHeight = 32;
    public const int ItemWidth = 20;
    public const int ItemHeight = 20;
    public const int ItemBorderWidth = 1; // per side
    public const int HorizontalPadding = 8; // per side
    public const int VerticalPadding = 4 ; // per item
    public const int MaxColumnWidth = 300;

    public ViewLegendControl()
    {
    }

    public class LegendItem
    {
      public string Title;
      public Color Color;
      public Color BorderColor = Color.Black;
    }

    public class LegendItemMetrics
    {
      public int X;
      public int Y;
      public int Width;
      public int Height;
      public LegendItem Item;
    }

    private void OnResize()
    {
      m_MustPerformLayout = true;
    }

    public void AddItem(string title, Color color, Color borderColor = null)
    {
      // A null border color becomes a mid gray rather than the black default of LegendItem.
      Items.Add(new LegendItem() { Title = title, Color = color, BorderColor = borderColor ?? Color.FromArgb(159, 159, 159)});
      m_MustPerformLayout = true;
    }

    public void ClearItems()
    {
      Items.Clear();
      m_MustPerformLayout = true;
    }

    private void PerformLayout(Graphics graphics)
    {
      ItemsMetrics.Clear();
      // DefaultIfEmpty lets Max return 0 instead of throwing when there are no items.
      var textWidth = (int)Math.Ceiling(Items.Select(item => graphics.MeasureString(item.Title, new Font("Arial", 11)).Width).DefaultIfEmpty(0f).Max());
      // A 70-pixel title gives a column width of 70 + 20 + 2 + 4 = 96.
      textWidth += ItemWidth + 2 * ItemBorderWidth + VerticalPadding;

      var x = HorizontalPadding;
      var y = TitleHeight;
      var width = Math.Min(textWidth, MaxColumnWidth);
      var height = ItemHeight + 2 * ItemBorderWidth; 

      foreach (var item in Items)
      {
        var metrics = new LegendItemMetrics()
        {
          X = x,
          Y = y,
          Width = width,
          Height = height,
          Item = item,
        };

        ItemsMetrics.Add(metrics);

        y += VerticalPadding;
        y += height;

        // With Height 100, the first item sits at y=32 and the second at y=58. The check 84 + 22 =
        // 106 exceeds 100, so the third item starts a new column.
        if (y + height > Height)
        {
          // Moves to the next column one column width plus 8 pixels to the right.
          x += width + HorizontalPadding;
          y = TitleHeight;
        }
      }

      m_MustPerformLayout = false;
    }

    public void Draw(Graphics graphics)
    {
      // Layout runs only when the state is stale, so repeated draws reuse the cached metrics.
      if (m_MustPerformLayout)
      {
        PerformLayout(graphics);
      }

      ViewLegendRenderer.DrawLegendHeader(graphics, this);
      graphics.Save();
      // This shift adds to each metrics X, which already starts at 8, so the first column is drawn
      // at 16.
      graphics.TranslateTransform(HorizontalPadding, 0);

      foreach (var itemMetrics in ItemsMetrics)
      {
        graphics.Save();
        // Each item is drawn with its own origin, and that origin is restored before the next
        // item.
        graphics.TranslateTransform(itemMetrics.X, itemMetrics.Y);
        ViewLegendRenderer.DrawLegendItem(graphics, itemMetrics);
        graphics.Restore();
      }

      graphics.Restore();
    }
  }
}
