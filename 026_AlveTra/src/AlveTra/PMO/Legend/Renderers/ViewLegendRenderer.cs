/*
 * Draws the legend's title band, and each item's bordered color swatch with its label, using the
 * layout constants from ViewLegendControl. The control moves the origin to each item before
 * calling DrawLegendItem, so item coordinates here are relative to that item's top-left corner.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra.PMO.Legend.Renderers
{
  internal static class ViewLegendRenderer
  {
    private static Font m_Font;
    private static Font Font
    {
      get
      {
        // The font is created on first use and then shared by every title and label drawn
        // afterwards.
        if (m_Font == null)
        {
          m_Font = new Font(Global.GetUiFontName(), 11, FontStyle.Regular);
        }

        return m_Font;
      }
    }

    public static void DrawLegendHeader(Graphics graphics, ViewLegendControl control)
    {
      // Falls back to "Legend" when no language table or key value is available, and centers the
      // text vertically in the 32-pixel title band.
      graphics.DrawString(Global.lang?.ValueForKey("kTeamScheduling_Legend_Title") ?? "Legend", Font, Brushes.Black, 0, 0, control.Width, ViewLegendControl.TitleHeight,
        new StringFormat() { LineAlignment = StringAlignment.Center });
    }

    public static void DrawLegendItem(Graphics graphics, ViewLegendControl.LegendItemMetrics itemMetrics)
    {
      // Draw the border.
      graphics.DrawRectangle(new Pen(itemMetrics.Item.BorderColor, 1), 0, 0, ViewLegendControl.ItemHeight + 2 * ViewLegendControl.ItemBorderWidth - 1, ViewLegendControl.ItemHeight + 2 * ViewLegendControl.ItemBorderWidth - 1);

      // Draw the colored background.
      graphics.FillRectangle(new SolidBrush(itemMetrics.Item.Color), ViewLegendControl.ItemBorderWidth, ViewLegendControl.ItemBorderWidth, ViewLegendControl.ItemWidth, ViewLegendControl.ItemHeight);

      // The label starts at 20 + 2 + 4 = 26 pixels and is centered vertically within the item's
      // 22-pixel row height.
      graphics.DrawString(itemMetrics.Item.Title, Font, Brushes.Black, ViewLegendControl.ItemWidth + 2 * ViewLegendControl.ItemBorderWidth + ViewLegendControl.VerticalPadding, 0, 100, itemMetrics.Height,
        new StringFormat() { LineAlignment = StringAlignment.Center });
    }
  }
}
