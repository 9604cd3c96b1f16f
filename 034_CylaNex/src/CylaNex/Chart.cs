/*
 * Draws a line chart with a title, a numeric Y axis, labelled X positions, one line per series,
 * and a legend. SetXAxis and SetSeries must both be called before Draw, which reads m_LabelsOnX
 * and m_Series directly. Draw chooses a round Y step through GetSuitableMultiple, Floor and
 * Ceiling, and maps values to pixels with one scale shared by the gridlines and the series. Every
 * X label and data point is placed by the rank of its OrderId among the axis labels. GetLabels
 * thins out overlapping X labels, and DrawLegend fills a clipped area below the plot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class Chart
    {
        public string Title = "Chart Title";
        /// <summary>
        /// Width and Height give the whole drawing area, and LegendHeight is taken from the bottom
        /// of it for the legend.
        /// </summary>
        public float Width = 300;
        public float Height = 300;
        public float LegendHeight = 50;
        /// <summary>
        /// Target number of Y intervals; the actual count can differ after rounding to a step.
        /// </summary>
        public int NumberOfValuesOnY = 5;
        internal bool m_Debug = false;
        /// <summary>
        /// Matters only when the largest absolute value is below NumberOfValuesOnY, where the step
        /// becomes 1 instead of 0.1.
        /// </summary>
        public bool WholeNumbersOnly;
        /// <summary>
        /// Turns a Y value into its axis label text; the constructor defaults it to ToString.
        /// </summary>
        public Func<float, string> FormatYValue;

        private readonly Font LabelsFont = new Font("Arial", 7, FontStyle.Bold);
        private readonly Font LegendFont = new Font("Arial", 8);

        private ChartLabel[] m_LabelsOnX;
        private ChartSeries[] m_Series;

        public Chart()
        {
            FormatYValue = (val) => val.ToString();
        }

        /// <summary>
        /// Sorting by OrderId lets GetLabels treat the first and last entries as the ends of the
        /// axis.
        /// </summary>
        public void SetXAxis(ChartLabel[] xLabels)
        {
            m_LabelsOnX = xLabels.OrderBy(label => label.OrderId).ToArray();
        }

        public void SetSeries(ChartSeries[] series)
        {
            m_Series = series;
        }

        /// <summary>
        /// Width of the widest X label in the labels font; Draw widens it by 25% for spacing. Max
        /// throws on an empty sequence, so at least one label is needed.
        /// </summary>
        private float GetMaxLabelWidth(Graphics g)
        {
            return m_LabelsOnX.Select(label => g.MeasureString(label.Text, LabelsFont).Width).Max();
        }

        /// <summary>
        /// Chooses which X labels to draw without overlap. The first and last labels are always
        /// kept. A middle label is kept only if its box clears the first, the last and the most
        /// recently kept box; each box is 1.5 label widths wide and starts half a width left of its
        /// position. Boxes sit at stepX times the rank, one step left of where Draw puts labels,
        /// which shifts every box alike and leaves the tests unchanged.
        /// </summary>
        private ChartLabel[] GetLabels(Graphics g, float stepX, float labelWidth)
        {
            List<ChartLabel> lst = new List<ChartLabel>();

            // With zero or one label there is nothing to thin out.
            if (m_LabelsOnX.Length < 2)
            {
                return m_LabelsOnX;
            }

            ChartLabel firstLabel = m_LabelsOnX.First();
            ChartLabel lastLabel = m_LabelsOnX.Last();

            var fr = new RectangleF( -labelWidth / 2, 0, labelWidth + labelWidth / 2, 10);
            // A label's slot is the number of labels with a smaller OrderId, so labels with equal
            // OrderIds share a slot.
            var lr = new RectangleF(stepX * m_LabelsOnX.Count(l => l.OrderId < lastLabel.OrderId) - labelWidth / 2, 0, labelWidth + labelWidth / 2, 10);

            lst.Add(firstLabel);
            lst.Add(lastLabel);
            var preLblR = fr;

            for (int i = 1; i < m_LabelsOnX.Length - 1; i++)
            {
                ChartLabel label = m_LabelsOnX[i];

                var curLblR = new RectangleF(stepX * m_LabelsOnX.Count(l => l.OrderId < label.OrderId) - labelWidth / 2, 0, labelWidth + labelWidth / 2, 10);

                if (!curLblR.IntersectsWith(fr) && !curLblR.IntersectsWith(lr) && !curLblR.IntersectsWith(preLblR))
                {
                    lst.Add(label);
                    preLblR = curLblR;
                }
            }

            // First and last were added ahead of the middle labels, so the result is sorted again.
            return lst.OrderBy(label => label.OrderId).ToArray();
        }

        #region Computing

        /// <summary>
        /// Floor and Ceiling round to a multiple: Floor(37, 10) is 30 and Ceiling(37, 10) is 40.
        /// </summary>
        private static float Floor(float val, float multipleOf)
        {
            return (float)Math.Floor(val / multipleOf) * multipleOf;
        }

        private static float Ceiling(float val, float multipleOf)
        {
            return (float)Math.Ceiling(val / multipleOf) * multipleOf;
        }

        /// <summary>
        /// Picks the Y step unit from the largest absolute value. Values below the interval count
        /// use 0.1 or 1, and values below 5 times the count use 1. Otherwise it tries 5, 10, 50,
        /// 100, 500 and so on, and returns the largest that still gives at least numberOfIntervals
        /// steps. With val 230 and 5 intervals, 5 and 10 pass (46 and 23 steps), 50 gives 4.6, and
        /// 10 is returned.
        /// </summary>
        private float GetSuitableMultiple(float val, int numberOfIntervals)
        {
            if (val < numberOfIntervals)
            {
                return WholeNumbersOnly ? 1 : 0.1f;
            }

            if (val < 5 * numberOfIntervals)
            {
                return 1;
            }

            var lst = new[] {5, 10};

            int last = 5;
            for (int i = 0; i < val / 10; i++)
            {
                foreach (int j in lst)
                {
                    int cur = j * (int) Math.Pow(10, i);

                    if (val / cur >= numberOfIntervals)
                    {
                        last = cur;
                    }
                    else
                    {
                        return last;
                    }
                }
            }
            return 5;
        }
        #endregion
        
        public void Draw(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (m_Debug)
            {
                graphics.DrawRectangle(Pens.Red, 0, 0, Width, Height);
                graphics.DrawString("Debug Mode", new Font("Arial", 8), Brushes.Red, 0 , 0);
            }
            var points = m_Series.Select(s=>s.Data).ToArray();

            // Every series needs at least one point, because Min and Max throw on an empty
            // sequence.
            float min          = points.Select(dataPoints => dataPoints.Min(dataPoint => dataPoint.Y)).Min();
            float max          = points.Select(dataPoints => dataPoints.Max(dataPoint => dataPoint.Y)).Max();
            // The unit comes from the larger magnitude, so data that is only negative also gets a
            // fitting step.
            float suitableMultiple = GetSuitableMultiple(Math.Max(Math.Abs(max), Math.Abs(min)), NumberOfValuesOnY);

            min = Floor(min, suitableMultiple);
            max = Ceiling(max, suitableMultiple);

            // A flat range, such as all zeros, would have no height. Max is raised to max(min, 0)
            // plus 10 units per interval, so all zeros with five intervals give 0 to 50.
            if (min == max)
            {
                max = Math.Max(min, 0) + 10 * NumberOfValuesOnY;
            }

            // Whichever bound has the longer text sets the Y label width, which is then kept
            // between 50 and 100.
            float largestValue = min.ToString().Length > max.ToString().Length ? min : max;
            float labelWidth = Math.Min(Math.Max(graphics.MeasureString(FormatYValue(largestValue) + "X", LabelsFont).Width, 50), 100);

            float leftMargin = 10 + labelWidth;
            float topMargin = 25;
            float bottomMargin = 35;
            float rightMargin = 50;

            float gWidth = Width - leftMargin - topMargin;
            float gHeight = Height - rightMargin - bottomMargin - LegendHeight;

            graphics.DrawString(Title, new Font("Arial", 18), Brushes.Black, 0, 0);
            graphics.Save();
            graphics.TranslateTransform(leftMargin, bottomMargin);

            float y0 = 0;
            float y1 = gHeight;
            // Worked case: min 0, max 230, unit 10 and 5 intervals give stepY = Ceiling(46, 10) =
            // 50, then max = Ceiling(230, 50) = 250.
            float stepY = Ceiling((max - min) / NumberOfValuesOnY, suitableMultiple);
            max = Ceiling(max, (int)Math.Ceiling(stepY));
            int maxInt = (int)max;
            int minInt = (int)Math.Floor(min);
            var intervals = new List<float>();
            intervals.Add(minInt);
            // With those numbers stepCount is 250 / 50 + 1 = 6, giving the values 0, 50 through
            // 250.
            int stepCount = (int)((maxInt - minInt) / stepY) + 1;
            for (int i = 0; i < stepCount; i++)
            {
                float valueCurrent = min + i * stepY;
                // avoid a -1 in the axis

                if (i == 0)
                {
                    // The first step value is added only when one step below it is still positive;
                    // minInt is already in the list either way.
                    if ((valueCurrent - stepY) > 0)
                        intervals.Add(valueCurrent);
                }
                else
                {
                    intervals.Add(valueCurrent);
                }
            }
            intervals.Add(0); // make sure we get a 0 value on the y scale, important because we deliberately draw it bigger later
            // Duplicates from minInt, the first step and the added 0 collapse, and descending
            // order runs from the top of the plot down.
            intervals = intervals.Distinct().OrderByDescending(v => v).ToList();

            float scale = 0;
            // When the integer range is zero, scale stays 0 and every value maps to the top line.
            if ((maxInt - minInt) > 0)
            {
                scale = (y1 - y0) / (Math.Abs(maxInt - minInt));
            }
            for (int i = 0; i < intervals.Count; i++)
            {
                float val = intervals[i];
                // Y grows downward, so maxInt maps to 0 and minInt to gHeight; with 0 to 250 over
                // 200 pixels, 50 lands at (250 - 50) * 0.8 = 160.
                float valueY = (maxInt - intervals[i]) * scale;

                Pen p = null;

               
                var format = new StringFormat();
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Center;

                if (val == 0)
                {
                    // draw a zero line
                    p = new Pen(Color.Black, 2);
                    

                }
                else
                {
                    p = new Pen(Color.LightGray, 1);
                    
                }
                // Moving the line up by half its pen width makes a thick line sit just above its
                // value position.
                graphics.DrawLine(p, 0, valueY - p.Width / 2, gWidth, valueY - p.Width / 2);
                // The label box sits 5 units left of the plot and is centred on the gridline;
                // format aligns the text to the right.
                var r = new Rectangle(-labelWidth - 5, valueY - LabelsFont.Height / 2, labelWidth, LabelsFont.Height);

                if (m_Debug)
                {
                    graphics.DrawRectangles(Pens.Red, new[] {r});
                }

                graphics.DrawString(FormatYValue(intervals[i]), LabelsFont, Brushes.Black, r, format);
            }

            // One extra step is spread over the width, so the label with rank k sits at stepX * (k
            // + 1), leaving a free step at each end.
            float stepX = gWidth / (m_LabelsOnX.Length + 1);
            
            if (m_Debug)
            {
                for (int i = 0; i < m_LabelsOnX.Length + 2; i++)
                {
                    graphics.DrawLine(Pens.Blue, stepX * i, 0, stepX * i, gHeight);
                }
            }

            float maxLabelWidth = GetMaxLabelWidth(graphics) * 1.25f;
            ChartLabel[] labelsToDraw = GetLabels(graphics, stepX, maxLabelWidth);

            for (int i = 0; i < labelsToDraw.Length; i++)
            {
                ChartLabel label = labelsToDraw[i];
                string txt = label.Text;
                // Rank among all axis labels, not only the drawn ones, so thinned-out labels keep
                // their slots.
                int number = m_LabelsOnX.Count(l => l.OrderId < label.OrderId);

                graphics.Save();
                graphics.TranslateTransform(stepX * (number + 1), gHeight + 5);
                // A 1.5-wide tick that straddles the bottom edge of the plot.
                graphics.FillRectangle(Brushes.Black, 0, -7.5f, 1.5f, 5);
                var f = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center};
                graphics.DrawString(txt, LabelsFont, Brushes.Black, new RectangleF(-maxLabelWidth / 2, 0, maxLabelWidth, LabelsFont.Height), f);

                if (m_Debug)
                {
                    graphics.DrawRectangles(Pens.Red, new[] { new Rectangle(-maxLabelWidth / 2, 0, maxLabelWidth, LabelsFont.Height) });
                }
                graphics.Restore();
            }

            // Draw series
            for (int j = 0; j < m_Series.Length; j++)
            {
                ChartSeries s = m_Series[j];
                var pts = new PointF[s.Data.Length];

                // A single point cannot form a line, so it is drawn as a 3 by 3 dot.
                if (s.Data.Length == 1)
                {
                    ChartSeries.DataPoint p = s.Data[0];
                    // Uses the same mapping as the gridlines, raised by 1 unit.
                    float y = (maxInt - p.Y) * scale - 1;

                    graphics.FillEllipse(new SolidBrush(s.Color), (int)(stepX * (m_LabelsOnX.Count(label=>label.OrderId<p.Label.OrderId)+1)),(int)y, 3, 3);
                }
                else if (s.Data.Length > 1)
                {
                    // Points are joined in the order of Data, not re-sorted by x.
                    for (int i = 0; i < s.Data.Length; i++)
                    {
                        ChartSeries.DataPoint p = s.Data[i];
                        float y = (maxInt - p.Y) * scale - 1;

                        pts[i] = new PointF(stepX * (m_LabelsOnX.Count(label=>label.OrderId<p.Label.OrderId)+1), y);
                    }
                    graphics.DrawLines(new Pen(s.Color, 2) { DashStyle = s.Style }, pts);
                }
            }

            graphics.Save();
            // The legend starts below the X labels: the label font height, plus 5 for the label
            // offset and 10 more as a gap.
            graphics.TranslateTransform(0, (int)(gHeight + LabelsFont.Height + 5 + 10));
            // The clip limits the legend to the plot width and LegendHeight; DrawLegend reads this
            // area through ClipBounds.
            graphics.Clip = new Rectangle(0, 0, (int)gWidth, (int)LegendHeight);
            DrawLegend(graphics);
            graphics.Restore();
            graphics.Restore();
        }

        /// <summary>
        /// Stacks one entry per series: a 25-unit sample line in the series colour and dash style,
        /// then the name 10 units to its right. Each entry moves the transform down by the font
        /// height plus 5, and the Restore calls in Draw follow this.
        /// </summary>
        private void DrawLegend(Graphics g)
        {
            if (m_Debug)
            {
                g.DrawRectangles(Pens.Red, new[] { new Rectangle(0, 0, g.ClipBounds.Width - 1, g.ClipBounds.Height - 1) });
            }

            float lineLength = 25;
            float gapLineToText = 10;

            foreach (ChartSeries s in m_Series)
            {
                using (Pen p = new Pen(s.Color, 2.5f))
                {
                    p.DashStyle = s.Style;
                    float height = LegendFont.Height / 2f;

                    g.DrawLine(p, 0, height, lineLength, height);
                }

                g.DrawString(s.Name, LegendFont, Brushes.Black, (int)(lineLength + gapLineToText), 0);
                g.TranslateTransform(0, LegendFont.Height + 5);
            }
        }
    }
}
