/*
 * Implements IPrintable with a fixed grid of 32 by 32 page positions, each page drawn as its
 * margin rectangle filled with labelled boxes. The remaining members are empty or return
 * constants.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class IPrintableTest : IPrintable
    {
        #region IPrintable Members


        public void PrintStart(Rectangle UsefullPageSize)
        {

        }

        public void PrintEnd()
        {

        }

        public void PrintPage(PrintPageEventArgs e, int index)
        {
            // Clipping to the margins keeps the boxes from being drawn past the right and bottom
            // edges.
            e.Graphics.DrawRectangle(Pens.Black, e.MarginBounds);
            e.Graphics.SetClip(e.MarginBounds);
            
            Font f = new Font("Arial", 8);

            int width = 100;
            int height = 17;
            // Boxes of 100 by 17 are placed at steps of twice their size, leaving a box-sized gap
            // between neighbours. Each label shows the page index and the box's left x.
            for (float x = e.MarginBounds.Left; x < e.MarginBounds.Right; x += 2*width)
                for (float z = e.MarginBounds.Top; z < e.MarginBounds.Bottom; z += 2 * height)
                {
                    RectangleF r = new RectangleF(x, z, width, height);
                    e.Graphics.DrawString("test " + index + " - " + x.ToString(), f, Brushes.Black, r, new StringFormat(), 0, false);
                    e.Graphics.DrawRectangle(Pens.Gray, r);
                }

            // The margin rectangle's bounds are written in red near its top-left corner.
            e.Graphics.DrawString(e.MarginBounds.ToString(), f, Brushes.Red, e.MarginBounds.X + 10, e.MarginBounds.Y + 10);
        }

        public bool IsPageBlank(int index)
        {
            return false;
        }

        public void SetPageIsBlank(int index)
        {
        }

        public bool PrintBlankPages
        {
            get { return true; }
        }

        public bool HasDataToPrint
        {
            get { return true; }
        }

        public void ResetPagesCounters()
        {
        }

        #endregion


        #region IPrintable Members


        public void PrintStart(RectangleF UsefullPageSize)
        {
        }

        public int NumberOfPages
        {
            // One fewer than the 32 by 32 grid: 1023 pages.
            get { return NumberOfRows* NumberOfColumns - 1; }
        }

        public int NumberOfRows
        {
            get
            {
                return 32; ;
            }
        }

        public int NumberOfColumns
        {
            get
            {
                return 32;
            }
        }
        public PageSettings PageSettings
        {
            get
            {
                // A new PrinterSettings is created on each read, so this returns the default
                // printer's default page settings.
                return new PrinterSettings().DefaultPageSettings;
            }
        }


        #endregion


        #region IPrintable Members


        public string Name
        {
            get { return "Testing engine"; }
        }

        #endregion
    }
}
