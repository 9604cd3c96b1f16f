/*
 * Renders printable pieces of a project: paginated notes for tasks or resources, a Gantt legend of
 * bar styles, and a network-diagram legend of node shapes. PrintNotes is stateful. It keeps the
 * wrapped lines of the note in progress and a resume index in instance fields, and it removes
 * finished notes from the caller's list. The caller therefore calls it once per page with the same
 * instance and list until it returns false. The two legend methods are static and take their
 * layout from the view's AdvancedPrintSettings. They swallow any exception, so a failed legend
 * leaves the page partly drawn instead of aborting the print.
 */
using System;
using static AlveTra.Common.DrawShape;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using Global = AlveTra.Global;

namespace AlveTra
{
    /// <summary>
    /// Print Manager
    /// </summary>
    public class PrintUtility
    {
        private bool Legend;
        /// <summary>
        /// Resume point shared across PrintNotes calls. A value of -1 means the header of notes[0]
        /// has not been drawn yet. Any other value is the index in lines of the next body line to
        /// draw. It is public, so a caller starting a new print job with the same instance must set
        /// it back to -1.
        /// </summary>
        public int startLine = -1;
        private bool printNotes;
        public enum PrintType
        {
            Print,
            PrintPreview
        }

        public enum PrintDirection
        {
            Horizontal,
            Vertical
        }

        private string ErrPagesH =
            "The current project is to large to fit on specified number of horizontal pages.\n\nPrinter scaling is set to 10 percent and will print your project at 10\npercent of normal size.";
        private string ErrPagesV =
            "The current project is to large to fit on specified number of vertical pages.\n\nPrinter scaling is set to 10 percent and will print your project at 10\npercent of normal size.";
        private string ErrPages =
            "The current project is to large to fit on specified number of pages.\n\nPrinter scaling is set to 10 percent and will print your project at 10\npercent of normal size.";

        private PrintType mPrintType = PrintType.Print;
        private int FromPage = 1;
        private int ToPage = 1000;
        private int mNodeHeight = 0;
        private int mScrollBarHeight = 0;
        private int mScrollBarWidth = 0;

        private int mSeparatorX = 0;

        private int mPageNumber = 0;
        private int tasktd = 0;
        private int mTasksPrinted = 0;
        private int mTasksPrintedBefore = 0;
        private Point GanttZoomFactor = new Point(100, 100);
        private Point GanttZoomFactorForTasksView = new Point(100, 100);
        private int GanttTotalWidth = 0;

        private ArrayList notes;
        /// <summary>
        /// Body text of the note currently being printed, split into chunks of at most 128
        /// characters. It is rebuilt each time a new note's header is drawn, and it stays valid
        /// across calls while startLine is not -1.
        /// </summary>
        private string[] lines;
        private Point mLastPrintPosition;
        private readonly bool _hppMode;

        public string mTitle = "";
        private PrintDirection mCurrentDir;
        private DateTime mDate;

        private int GanttStartColumnIndex;
        private DateTime GanttDateFrom;
        private DateTime GanttDateTo;

        // Class references
        public Panel mPanel;

        /// <summary>
        /// Creates a new print utility instance
        /// </summary>
        /// <param name="hppMode">True if it is HPP</param>
        public PrintUtility(bool hppMode)
        {
            _hppMode = hppMode;
        }

        //! The following code outputs the notes or resource information in HPP.
        /// <summary>
        /// Gerneric function to print the notes 
        /// </summary>
        /// <param name="g">Instance of the Graphics, which holds the device context</param>
        /// <param name="rectangle">Rectangle which is to used to print the notes</param>
        /// <param name="notes">ArrayList of the all the notes(Can be Task, Resource, Assignment type objects)</param>
        /// <returns>bool true for printing all the requested pages</returns>
        public bool PrintNotes(Graphics g, RectangleF rectangle, ArrayList notes)
        {
            // Returns true while notes remain, which signals that another page is needed.
            return PrintNotes(g, rectangle, notes, 100);
        }

        /// <summary>
        /// Prints as many note lines as fit in the rectangle. It starts 10 units in from the
        /// top-left and advances 15 units per line. Each note gets a header row, with its ID
        /// right-aligned in a 30-wide box and its name 40 units in, followed by its body lines
        /// indented by the same 40. The RTF notes are turned into plain lines by loading them into
        /// a RichTextBox and reading its Lines. If the page fills up mid-note, startLine and lines
        /// hold the position, so the next call continues with that note's remaining body lines.
        /// </summary>
        public bool PrintNotes(Graphics g, RectangleF rectangle, ArrayList notes, int Zoom)
        {
            object oTask;
            bool oIsTask = true;
            var rtb = new RichTextBox();
            float x, y;
            y = rectangle.Y + 10;
            x = rectangle.X + 10;
            var lineHeight = 15;
            // Rows available on the page, including the header row. For example, a height of 100
            // gives (100 - 15) / 15 = 85 / 15 = 5 rows after integer truncation.
            var lineCount = (int)(rectangle.Height - lineHeight) / lineHeight;
            PseudoDrawing.Font f = new PseudoDrawing.Font("Arial", 8);
            PseudoDrawing.StringFormat sf = new PseudoDrawing.StringFormat();
            sf.Alignment = PseudoDrawing.StringAlignment.Far;

            // The type of the first entry decides how every entry is read, so the list must hold
            // only Task objects or only Resource objects. A mixed list fails on the cast.
            if (notes.Count > 0)
                oIsTask = notes[0] is Task;

            while (notes.Count > 0)
            {
                // The header has not been drawn for the front note, so this branch draws it and
                // builds that note's lines.
                if (startLine == -1)
                {
                    oTask = notes[0];
                    if (oIsTask)
                    {
                        var data = (Task)oTask;
                        // Tasks show their VisibleID, while resources show their ID.
                        g.DrawString(data.VisibleID.ToString(), f, PseudoDrawing.Brushes.Black, new Rectangle(x, y, 30, lineHeight), sf);
                        g.DrawString(data.Name, f, PseudoDrawing.Brushes.Black, x + 40, y);
                        rtb.Rtf = data.Notes;
                    }
                    else
                    {
                        var data = (Resource)oTask;
                        g.DrawString(data.ID.ToString(), f, PseudoDrawing.Brushes.Black, new Rectangle(x, y, 30, lineHeight), sf);
                        g.DrawString(data.Name, f, PseudoDrawing.Brushes.Black, x + 40, y);
                        rtb.Rtf = data.Notes;
                    }
                    var str = rtb.Lines;
                    var l = new ArrayList();
                    for (var i = 0; i < str.Length; i++)
                    {
                        var k = 0;
                        // Long lines are cut into 128-character pieces. For example, a
                        // 300-character line gives pieces of 128, 128 and 44. A line of exactly
                        // 128 gives one piece, because the check is strictly greater. An empty
                        // line still adds one empty piece, so blank lines in the note keep their
                        // vertical space.
                        while (str[i].Length > k + 128)
                        {
                            l.Add(str[i].Substring(k, 128));
                            k += 128;
                        }

                        l.Add(str[i].Substring(k, str[i].Length - k));
                    }

                    lines = new string[l.Count];
                    for (var i = 0; i < l.Count; i++)
                        lines[i] = (string)l[i];
                    // The header has used one row. If that row filled the page, the break leaves
                    // startLine at 0, so the next call skips the header and starts with the first
                    // body line.
                    startLine = 0;
                    y += lineHeight;
                    lineCount--;
                    if (lineCount == 0) break;
                }

                // Draws from the saved resume point. startLine advances with each drawn line, so a
                // page break inside the loop records exactly where to continue.
                for (var i = startLine; i < lines.Length; i++)
                {
                    g.DrawString(lines[i], f, PseudoDrawing.Brushes.Black, x + 40, y);
                    y += lineHeight;
                    lineCount--;
                    startLine++;
                    if (lineCount == 0) break;
                }

                // The note is complete. The index is reset so the next note gets a header, and the
                // note is removed from the caller's list. A note with no body lines is removed
                // right after its header.
                if (startLine == lines.Length)
                {
                    startLine = -1;
                    notes.RemoveAt(0);
                }

                // The page is full, so the method stops, leaving any partly printed note and its
                // resume point in place.
                if (lineCount == 0) break;
            }

            return notes.Count > 0;
        }

        //! Gantt Legend
        /// <summary>
        /// Generic function to draw the gantt chart bars at the particular location on the Graphics instance
        /// </summary>
        /// <param name="g">Instance of the Graphics, which holds the device context for drawing</param> 
        /// <param name="view">Current ViewData</param>
        /// <param name="mBarStyle">Current Bar Style which is to be rendered</param>
        /// <param name="x">X coordinate of the bar</param>
        /// <param name="y">Y coordinate of the bar</param>
        private static void DrawGanttLegendBar(Graphics g, ViewData view, BarStyleGanttChart mBarStyle, float x, float y)
        {
            // Plain 2D legend bar. With rectRight left at -1, the bar is never shifted to fit a
            // right edge.
            DrawGanttLegendBar(g, view, mBarStyle, x, y, false);
        }

        /// <summary>
        /// Draws one legend cell. The style name is drawn at (x, y), and the bar is vertically
        /// centred in the cell and placed LabelMaxWidth + InnerCellSpacing to the right of x. If
        /// the bar's right end would pass rectRight, it is moved left by the overflow plus 2 *
        /// scale. For example, x = 500, LabelMaxWidth = 80, InnerCellSpacing = 10 and BarWidth = 40
        /// give a right end of 630. With rectRight = 620 and scale 1, adj = 12, so the bar spans
        /// 578 to 618. The label itself is not moved.
        /// </summary>
        private static void DrawGanttLegendBar(Graphics g, ViewData view, BarStyleGanttChart mBarStyle, float x, float y, bool is3D, float rectRight = -1f)
        {
            var print = (AdvancedPrintSettings)view.AdvancedPrintSettings;
            // FitToZoom.Y is a percentage, so 100 gives a scale of 1.
            var scale = print.FitToZoom.Y / 100f;
            var labelFont = print.BarLabelsFont;
            var adj = 0f; // adjust outside region
            g.DrawString(mBarStyle.Style_Name, labelFont, new SolidBrush(print.BarLabelsColor), x, y);
            // Centres the bar within the cell height. For example, CellHeight 20 and BarHeight 10
            // move it down 5.
            y += (print.CellHeight - print.BarHeight) / 2f;
            if (x + print.LabelMaxWidth + print.InnerCellSpacing + print.BarWidth > rectRight && rectRight != -1)
            {
                adj = x + print.LabelMaxWidth + print.InnerCellSpacing + print.BarWidth - rectRight + 2 * scale;
            }
            if (is3D)
            {
                ScreenGantt.BarS3D(g,
                                   mBarStyle.Start_Shape, mBarStyle.Start_Type, mBarStyle.Start_Color,
                                   mBarStyle.Middle_Shape, mBarStyle.Middle_Pattern, mBarStyle.Middle_Color,
                                   mBarStyle.End_Shape, mBarStyle.End_Type, mBarStyle.End_Color,
                                   0, print.BarWidth,
                                   new PointF(x + print.LabelMaxWidth + print.InnerCellSpacing - adj, y),
                                   print.BarHeight, null, false, print.BarWidth, false, mBarStyle.Color_RGB,
                                   print.FitToZoom);
            }
            else
            {
                ScreenGantt.BarS(g,
                                 mBarStyle.Start_Shape, mBarStyle.Start_Type, mBarStyle.Start_Color,
                                 mBarStyle.Middle_Shape, mBarStyle.Middle_Pattern, mBarStyle.Middle_Color,
                                 mBarStyle.End_Shape, mBarStyle.End_Type, mBarStyle.End_Color,
                                 0, print.BarWidth,
                                 new PointF(x + print.LabelMaxWidth + print.InnerCellSpacing - adj, y),
                                 print.BarHeight, null, false, print.BarWidth, false, mBarStyle.Color_RGB,
                                 print.FitToZoom);
            }
        }

        /// <summary>
        /// Genric function to draw the Gantt Legend on the Graphics instance
        /// </summary>
        /// <param name="g">Instance of the Graphics, which holds the device context</param>
        /// <param name="rect">Rect context for the printing the Gantt Legend</param>
        /// <param name="view">Current ViewData</param>
        public static void DrawGanttLegend(Graphics g, RectangleF rect, ViewData view, bool hppMode)
        {
            // Draws flat (non-3D) bars.
            DrawGanttLegend(g, rect, view, false, hppMode);
        }

        /// <summary>
        /// An optional logo column of LegendWidthInPixels is drawn at the left, followed by a
        /// vertical separator. Named bar styles then fill a grid column by column: rows 1 to
        /// RowsCount go down the first column, then placement moves to the next column. The right
        /// edge of rect is passed to each bar so it is kept within the legend.
        /// </summary>
        public static void DrawGanttLegend(Graphics g, RectangleF rect, ViewData view, bool is3D, bool hppMode)
        {
            try
            {
                var print = (AdvancedPrintSettings)view.AdvancedPrintSettings;
                var iLegendWidth = print.LegendWidthInPixels;         /* logo */
                var scale = print.FitToZoom.Y / 100f;
                if (iLegendWidth > 0)
                {
                    if (print.Lgd_Image != null)
                    {
                        // When running on Windows and the logo column is narrower than the legend
                        // is tall, the logo is drawn as a square of iLegendWidth. Otherwise it is
                        // stretched to the full legend height.
                        g.DrawImage(print.Lgd_Image,
                                   new RectangleF(rect.Left, rect.Top,
                                                 iLegendWidth,
                                                  Global.Platform == Platform.Windows && iLegendWidth < rect.Height ?
                                                      iLegendWidth :          // for .NET save the logo's ratio
                                                      rect.Height));
                    }
                    // The separator's pen width follows the print scale, so it thickens with zoom.
                    g.DrawLine(new Pen(Color.Black, scale),
                                     rect.Left + iLegendWidth, rect.Top,
                                     rect.Left + iLegendWidth, rect.Bottom);
                }
                var row = 1;
                var col = 1;
                foreach (BarStyleGanttChart bs in view.BarStyles)
                {
                    // Styles with an empty name, or a name starting with '*', get no legend entry.
                    // The empty check comes first, so reading the first character is always in
                    // range.
                    if (bs.Style_Name == "" || bs.Style_Name[0] == '*')
                        continue;
                    // Column position. For example, iLegendWidth 100, rect.X 0, HSpacing 10,
                    // CellWidth 150 and col 2 give 100 + 0 + 2 * 10 + 1 * 150 = 270.
                    var curX = iLegendWidth + rect.X + col * print.HSpacing + (col - 1) * print.CellWidth;
                    // Row position, starting 10 below the top. For example, row 3 with CellHeight
                    // 20 and VSpacing 5 gives rect.Top + 10 + 40 + 10 = rect.Top + 60.
                    var curY = rect.Top + 10 + (row - 1) * print.CellHeight + (row - 1) * print.VSpacing;
                    // The first cell that would start at or below the bottom ends the whole loop,
                    // so no later style is drawn, not even in a further column. RowsCount must fit
                    // the legend height for every style to appear.
                    if (curY >= rect.Bottom)
                        break;
                    DrawGanttLegendBar(g, view, bs, curX, curY, is3D, rect.Right);
                    row++;
                    // After RowsCount rows, placement wraps to the top of the next column.
                    if (row > print.RowsCount)
                    {
                        row = 1;
                        col++;
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Generic function to draw the Network Diagram Legend on the Graphics instance
        /// </summary>
        /// <param name="g">Instance of the Graphics which holds the device context</param>
        /// <param name="rect">Recteangle context for the legend</param>
        /// <param name="view">Current ViewData</param>
        public static void DrawNetworkLegend(Graphics g, RectangleF rect, ViewData view, bool hppMode)
        {
            // Draws a fixed legend of network-diagram node shapes in up to three columns of five
            // entries, 25 units apart. Each entry is a localized label from view.mFile.Lang
            // followed by a sample shape 80 units to its right, w4 wide and 18 high (25 - 4 - 3).
            // Red outlines mark critical variants and blue outlines mark normal ones. The second
            // and third columns are drawn only if they fit inside rect.
            try
            {
                // Width of one legend column. For example, a width of 800 gives 800 / 4 - 20 =
                // 180. The first column of entries starts one such width plus 10 in from the left
                // edge.
                float w = rect.Width / 4 - 20;  //left column width
                Pen sh1 = new Pen(Color.Black);
                SolidBrush sh2 = new SolidBrush(Color.Black);

                Font font = new Font("Arial", 7);
                g.DrawRectangle(Pens.Black, rect);
                var print = (AdvancedPrintSettings)view.AdvancedPrintSettings;
                print.MeasureTextHeight(view);
                // The image is stretched over the whole legend and drawn before the entries, so
                // the entries paint over it.
                if (print.Lgd_Image != null)
                    g.DrawImage(print.Lgd_Image, new Rectangle(rect.Left, rect.Top + 1, rect.Width, rect.Height));

                float x2 = w;
                PointF pos = new PointF(x2 + rect.X + 10, rect.Top + 4);
                int step = 25;
                float w2 = w;
                int w3 = 80;
                // Sample-shape width: the column width minus the 80 reserved for the label, capped
                // at 50. For example, w = 180 gives 100, which is capped to 50.
                float w4 = w2 - w3;
                int gap = 4;
                if (w4 > 50) w4 = 50;
                g.DrawString(view.mFile.Lang.ValueForKey("TASK_CRITICAL"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2);
                sh1.Color = Color.Red;
                sh1.Width = 1;
                // Critical tasks are drawn as an unfilled red rectangle.
                g.DrawRectangle(sh1, pos.X + w3, pos.Y + 3, w4, step - gap - 3);

                g.DrawString(view.mFile.Lang.ValueForKey("kNonCritical"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + step);
                sh2.Color = Color.LightCyan;
                sh1.Color = Color.Blue;
                sh1.Width = 1;
                g.FillRectangle(sh2, pos.X + w3, pos.Y + 3 + step, w4, step - gap - 3);
                g.DrawRectangle(sh1, pos.X + w3, pos.Y + 3 + step, w4, step - gap - 3);

                g.DrawString(view.mFile.Lang.ValueForKey("kCriticalMilestone"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 2 * step);
                sh1.Color = Color.Red;
                sh1.Width = 1;
                // Milestone sample: a hexagon spanning pos.X + w3 to pos.X + w3 + w4. Its left and
                // right points stick out 7 units, and they sit at half the shape height, (25 - 4 -
                // 3) / 2 = 9, computed with integer division.
                PointF[] p = new PointF[6];
                p[0].X = pos.X + w3 + 7;
                p[0].Y = pos.Y + 3 + 2 * step;
                p[1].X = p[0].X - 7;
                p[1].Y = p[0].Y + (step - gap - 3) / 2;
                p[2].X = p[1].X + 7;
                p[2].Y = p[1].Y + (step - gap - 3) / 2;
                p[3].X = p[2].X + w4 - 14;
                p[3].Y = p[2].Y;
                p[4].X = p[3].X + 7;
                p[4].Y = p[3].Y - (step - gap - 3) / 2;
                p[5].X = p[4].X - 7;
                p[5].Y = p[4].Y - (step - gap - 3) / 2;
                g.DrawPolygon(sh1, p);

                g.DrawString(view.mFile.Lang.ValueForKey("TASK_MILESTONE"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 3 * step);
                sh2.Color = Color.LightCyan;
                sh1.Color = Color.Blue;
                sh1.Width = 1;
                p = new PointF[6];
                p[0].X = pos.X + w3 + 7;
                p[0].Y = pos.Y + 3 + 3 * step;
                p[1].X = p[0].X - 7;
                p[1].Y = p[0].Y + (step - gap - 3) / 2;
                p[2].X = p[1].X + 7;
                p[2].Y = p[1].Y + (step - gap - 3) / 2;
                p[3].X = p[2].X + w4 - 14;
                p[3].Y = p[2].Y;
                p[4].X = p[3].X + 7;
                p[4].Y = p[3].Y - (step - gap - 3) / 2;
                p[5].X = p[4].X - 7;
                p[5].Y = p[4].Y - (step - gap - 3) / 2;
                g.FillPolygon(sh2, p);
                g.DrawPolygon(sh1, p);

                g.DrawString(view.mFile.Lang.ValueForKey("kHighlightedCritical"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 4 * step);
                sh2.Color = Color.Yellow;
                sh1.Color = Color.Red;
                sh1.Width = 1;
                g.FillRectangle(sh2, pos.X + w3, pos.Y + 3 + 4 * step, w4, step - gap - 3);
                g.DrawRectangle(sh1, pos.X + w3, pos.Y + 3 + 4 * step, w4, step - gap - 3);

                // Moves to the next column: one column width plus 24 units of spacing.
                pos.X += x2 + gap * 6;

                // The column is drawn only if its start plus one column width lies left of the
                // legend's right edge. For example, rect.X 0, width 800 and x2 180 give a
                // second-column start of 190 + 204 = 394, and 394 + 180 < 800, so it is drawn.
                if (pos.X + x2 < rect.Width + rect.X)
                {
                    g.DrawString(view.mFile.Lang.ValueForKey("kCriticalSummary"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2);
                    sh1.Color = Color.Red;
                    sh1.Width = 1;
                    // Summary-style samples are slanted four-sided shapes. The top edge runs from
                    // w3 + 7 to w3 + w4 and the bottom edge from w3 to w3 + w4 - 7, so the shape
                    // leans right.
                    p = new PointF[4];
                    p[0].X = pos.X + w3 + 7;
                    p[0].Y = pos.Y + 3;
                    p[1].X = p[0].X - 7;
                    p[1].Y = p[0].Y + (step - gap - 3);
                    p[2].X = p[1].X + w4 - 7;
                    p[2].Y = p[1].Y;
                    p[3].X = p[2].X + 7;
                    p[3].Y = p[2].Y - (step - gap - 3);
                    g.DrawPolygon(sh1, p);

                    g.DrawString(view.mFile.Lang.ValueForKey("TASK_SUMMARY"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + step);
                    sh2.Color = Color.LightCyan;
                    sh1.Color = Color.Blue;
                    sh1.Width = 1;
                    p = new PointF[4];
                    p[0].X = pos.X + w3 + 7;
                    p[0].Y = pos.Y + 3 + step;
                    p[1].X = p[0].X - 7;
                    p[1].Y = p[0].Y + (step - gap - 3);
                    p[2].X = p[1].X + w4 - 7;
                    p[2].Y = p[1].Y;
                    p[3].X = p[2].X + 7;
                    p[3].Y = p[2].Y - (step - gap - 3);
                    g.FillPolygon(sh2, p);
                    g.DrawPolygon(sh1, p);

                    g.DrawString(view.mFile.Lang.ValueForKey("kCriticalInserted"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 2 * step);
                    sh2.Color = Color.LightGray;
                    sh1.Color = Color.Red;
                    sh1.Width = 1;
                    p = new PointF[4];
                    p[0].X = pos.X + w3 + 7;
                    p[0].Y = pos.Y + 3 + 2 * step;
                    p[1].X = p[0].X - 7;
                    p[1].Y = p[0].Y + (step - gap - 3);
                    p[2].X = p[1].X + w4 - 7;
                    p[2].Y = p[1].Y;
                    p[3].X = p[2].X + 7;
                    p[3].Y = p[2].Y - (step - gap - 3);
                    g.FillPolygon(sh2, p);
                    g.DrawPolygon(sh1, p);

                    g.DrawString(view.mFile.Lang.ValueForKey("kInserted"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 3 * step);
                    sh2.Color = Color.LightGray;
                    sh1.Color = Color.Blue;
                    sh1.Width = 1;
                    p = new PointF[4];
                    p[0].X = pos.X + w3 + 7;
                    p[0].Y = pos.Y + 3 + 3 * step;
                    p[1].X = p[0].X - 7;
                    p[1].Y = p[0].Y + (step - gap - 3);
                    p[2].X = p[1].X + w4 - 7;
                    p[2].Y = p[1].Y;
                    p[3].X = p[2].X + 7;
                    p[3].Y = p[2].Y - (step - gap - 3);
                    g.FillPolygon(sh2, p);
                    g.DrawPolygon(sh1, p);

                    g.DrawString(view.mFile.Lang.ValueForKey("kFRMRep_ProjectSummary"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 4 * step);
                    sh2.Color = Color.LightCyan;
                    sh1.Color = Color.Blue;
                    sh1.Width = 1;
                    p = new PointF[4];
                    p[0].X = pos.X + w3 + 7;
                    p[0].Y = pos.Y + 3 + 4 * step;
                    p[1].X = p[0].X - 7;
                    p[1].Y = p[0].Y + (step - gap - 3);
                    p[2].X = p[1].X + w4 - 7;
                    p[2].Y = p[1].Y;
                    p[3].X = p[2].X + 7;
                    p[3].Y = p[2].Y - (step - gap - 3);
                    g.FillPolygon(sh2, p);
                    g.DrawPolygon(sh1, p);

                    // The third column uses the same spacing and fit test as the second. It is
                    // only reached when the second column fitted.
                    pos.X += x2 + gap * 6;
                    if (pos.X + x2 < rect.Width + rect.X)
                    {
                        g.DrawString(view.mFile.Lang.ValueForKey("kCriticalMarked"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2);
                        sh1.Color = Color.Red;
                        sh1.Width = 1;
                        // Marked-task sample: the milestone hexagon with each side point flattened
                        // into a 6-unit vertical edge. Each slanted edge spans 9 - 3 = 6 units of
                        // height.
                        p = new PointF[8];
                        p[0].X = pos.X + w3 + 7;
                        p[0].Y = pos.Y + 3;
                        p[1].X = p[0].X - 7;
                        p[1].Y = p[0].Y + (step - gap - 3) / 2 - 3;
                        p[2].X = p[1].X;
                        p[2].Y = p[1].Y + 6;
                        p[3].X = p[2].X + 7;
                        p[3].Y = p[2].Y + (step - gap - 3) / 2 - 3;
                        p[4].X = p[3].X + w4 - 14;
                        p[4].Y = p[3].Y;
                        p[5].X = p[4].X + 7;
                        p[5].Y = p[4].Y - (step - gap - 3) / 2 + 3;
                        p[6].X = p[5].X;
                        p[6].Y = p[5].Y - 6;
                        p[7].X = p[6].X - 7;
                        p[7].Y = p[6].Y - (step - gap - 3) / 2 + 3;
                        g.DrawPolygon(sh1, p);

                        g.DrawString(view.mFile.Lang.ValueForKey("TASK_MARKED"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + step);
                        sh2.Color = Color.LightCyan;
                        sh1.Color = Color.Blue;
                        sh1.Width = 1;
                        p = new PointF[8];
                        p[0].X = pos.X + w3 + 7;
                        p[0].Y = pos.Y + 3 + step;
                        p[1].X = p[0].X - 7;
                        p[1].Y = p[0].Y + (step - gap - 3) / 2 - 3;
                        p[2].X = p[1].X;
                        p[2].Y = p[1].Y + 6;
                        p[3].X = p[2].X + 7;
                        p[3].Y = p[2].Y + (step - gap - 3) / 2 - 3;
                        p[4].X = p[3].X + w4 - 14;
                        p[4].Y = p[3].Y;
                        p[5].X = p[4].X + 7;
                        p[5].Y = p[4].Y - (step - gap - 3) / 2 + 3;
                        p[6].X = p[5].X;
                        p[6].Y = p[5].Y - 6;
                        p[7].X = p[6].X - 7;
                        p[7].Y = p[6].Y - (step - gap - 3) / 2 + 3;
                        g.FillPolygon(sh2, p);
                        g.DrawPolygon(sh1, p);

                        g.DrawString(view.mFile.Lang.ValueForKey("kCriticalExternal"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 2 * step);
                        sh2.Color = Color.LightGray;
                        sh1.Color = Color.Brown;
                        sh1.Width = 1;
                        // External-task sample: a rectangle w4 by 18 whose four corners are cut
                        // off by 3 units, giving an octagon.
                        p = new PointF[8];
                        p[0].X = pos.X + w3 + 3;
                        p[0].Y = pos.Y + 3 + 2 * step;
                        p[1].X = p[0].X - 3;
                        p[1].Y = p[0].Y + 3;
                        p[2].X = p[1].X;
                        p[2].Y = p[1].Y + (step - gap - 3) - 6;
                        p[3].X = p[2].X + 3;
                        p[3].Y = p[2].Y + 3;
                        p[4].X = p[3].X + w4 - 6;
                        p[4].Y = p[3].Y;
                        p[5].X = p[4].X + 3;
                        p[5].Y = p[4].Y - 3;
                        p[6].X = p[5].X;
                        p[6].Y = p[5].Y - (step - gap - 3) + 6;
                        p[7].X = p[6].X - 3;
                        p[7].Y = p[6].Y - 3;
                        g.FillPolygon(sh2, p);
                        g.DrawPolygon(sh1, p);

                        g.DrawString(view.mFile.Lang.ValueForKey("TASK_EXTERNAL_TASK"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 3 * step);
                        sh2.Color = Color.LightGray;
                        sh1.Color = Color.Blue;
                        sh1.Width = 1;
                        p = new PointF[8];
                        p[0].X = pos.X + w3 + 3;
                        p[0].Y = pos.Y + 3 + 3 * step;
                        p[1].X = p[0].X - 3;
                        p[1].Y = p[0].Y + 3;
                        p[2].X = p[1].X;
                        p[2].Y = p[1].Y + (step - gap - 3) - 6;
                        p[3].X = p[2].X + 3;
                        p[3].Y = p[2].Y + 3;
                        p[4].X = p[3].X + w4 - 6;
                        p[4].Y = p[3].Y;
                        p[5].X = p[4].X + 3;
                        p[5].Y = p[4].Y - 3;
                        p[6].X = p[5].X;
                        p[6].Y = p[5].Y - (step - gap - 3) + 6;
                        p[7].X = p[6].X - 3;
                        p[7].Y = p[6].Y - 3;
                        g.FillPolygon(sh2, p);
                        g.DrawPolygon(sh1, p);

                        g.DrawString(view.mFile.Lang.ValueForKey("kHighlightedNoncritical"), font, PseudoDrawing.Brushes.Black, pos.X, pos.Y + 2 + 4 * step);
                        sh2.Color = Color.Yellow;
                        sh1.Color = Color.Blue;
                        sh1.Width = 1;
                        g.FillRectangle(sh2, pos.X + w3, pos.Y + 3 + 4 * step, w4, step - gap - 3);
                        g.DrawRectangle(sh1, pos.X + w3, pos.Y + 3 + 4 * step, w4, step - gap - 3);
                    }
                }
                // Only the font is released here. If an exception is thrown earlier, this line is
                // skipped.
                font.Dispose();
            }
            catch (Exception)
            { }
        }
    }
}
