/*
 * Draws a band of three project figures from the file's project task: EAC, ACWP and BCWP. The clip
 * width is split into three equal cells. Each cell gets a localized title from m_File.Lang in its
 * top-left corner, the value in a large bold font, and a light gray border. Height is set by the
 * TopSection constructor and is used as every cell's height.
 */
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class SCurveTopSection : TopSection
    {
        /// <summary>
        /// Titles use a small regular font and values a large bold one.
        /// </summary>
        private readonly Font FONT_TITLE = new Font("Arial", 10, FontStyle.Regular);
        private readonly Font FONT_VALUE = new Font("Arial", 17, FontStyle.Bold);

        public SCurveTopSection(MPPFile file, float height) : base(file, height)
        {
        }

        public override void Draw(Graphics g)
        {
            // One unit is taken off before splitting so the third cell's right border, at 3 *
            // cellWidth, stays at or inside Width - 1; a clip 301 wide gives cells 100 wide.
            int cellWidth = (g.ClipBounds.Width - 1) / 3;

            // Titles are pinned to the top-left, while values are centred both ways in their box.
            var leftAlignedFormat = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near
            };

            var centerAlignedFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

            var cell1 = new RectangleF(0, 0, cellWidth, Height);
            g.DrawString(m_File.Lang.ValueForKey("TASK_EAC"), FONT_TITLE, Brushes.Black, cell1, leftAlignedFormat);
            // On Windows the value box moves down by half a cell and keeps the full cell height,
            // so the value is centred lower than on other platforms, where the whole cell is used.
            if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
            {
                var position = new Rectangle(cell1.X, cell1.Y + cell1.Height / 2, cell1.Width, cell1.Height);
                g.DrawString(m_File.ProjectTask.EAC.ToStringNegative(), FONT_VALUE,                    
                    Brushes.Black, position, centerAlignedFormat);
            }
            else
            {
                g.DrawString(m_File.ProjectTask.EAC.ToStringNegative(), FONT_VALUE, Brushes.Black, cell1, centerAlignedFormat);
            }
            // The border is drawn after the text, on the cell's exact bounds.
            g.DrawRectangle(Pens.LightGray, cell1.X, cell1.Y, cell1.Width, cell1.Height);

            // The second cell starts one cell width in and shows ACWP the same way as the first;
            // the third shows BCWP.
            var cell2 = new RectangleF(cellWidth, 0, cellWidth, Height);
            g.DrawString(m_File.Lang.ValueForKey("TASK_ACWP"), FONT_TITLE, Brushes.Black, cell2, leftAlignedFormat);
            if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
            {
                var position = new Rectangle(cell2.X, cell2.Y + cell2.Height / 2, cell2.Width, cell2.Height);                
                g.DrawString(m_File.ProjectTask.ACWP.ToStringNegative(), FONT_VALUE,
                    Brushes.Black, position, centerAlignedFormat);
            }
            else
            {
                g.DrawString(m_File.ProjectTask.ACWP.ToStringNegative(), FONT_VALUE, Brushes.Black, cell2, centerAlignedFormat);
            }
            g.DrawRectangle(Pens.LightGray, cell2.X, cell2.Y, cell2.Width, cell2.Height);

            var cell3 = new RectangleF(cellWidth * 2, 0, cellWidth, Height);
            g.DrawString(m_File.Lang.ValueForKey("TASK_BCWP"), FONT_TITLE, Brushes.Black, cell3, leftAlignedFormat);
            if (AlveTra.Global.Platform == Platform.Windows || AlveTra.Global.Platform == Platform.Windows)
            {
                var position = new Rectangle(cell3.X, cell3.Y + cell3.Height / 2, cell3.Width, cell3.Height);                
                g.DrawString(m_File.ProjectTask.BCWP.ToStringNegative(), FONT_VALUE,
                    Brushes.Black, position, centerAlignedFormat);
            }
            else
            {
                g.DrawString(m_File.ProjectTask.BCWP.ToStringNegative(), FONT_VALUE, Brushes.Black, cell3, centerAlignedFormat);
            }
            g.DrawRectangle(Pens.LightGray, cell3.X, cell3.Y, cell3.Width, cell3.Height);
        }
    }
}
