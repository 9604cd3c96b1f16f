/*
 * Draws progress lines on a Gantt-style chart. For each visible status date, it walks the view's
 * tasks from top to bottom and draws a line at that date's x position. Where a task is started and
 * not yet finished on that date, the line jogs out to a point on the task and a marker is drawn
 * there. GetPen and SetColorTools pick the pen, marker shape and marker color depending on whether
 * a date is the current one, and GetProgressLineStart turns a task and a date into the jog point.
 * ProgressLinesDraw chooses one of four layouts from the progress-line type, then may draw a boxed
 * title at the top for each date. The tasks' ProgressLineStart geometry (TaskVisible, Top, Bottom,
 * Middle) is only read here, so it must be filled in before ProgressLinesDraw runs.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;

namespace AlveTra.Common
{
    /// <summary>
    /// Holds only static members and keeps nothing between calls, so each draw call builds its
    /// pens, brushes and formats afresh.
    /// </summary>
    public class DrawProgressLines
    {
        /// <summary>
        /// Returns the pen for the progress lines line style
        /// </summary>
        /// <param name="mColor">Pen color, MPP number</param>
        /// <param name="mShape">Pen style, MPP number</param>
        /// <param name="mColorRGB">Color numbers are dot net colors</param>
        /// <returns></returns>
        public static PseudoDrawing.Pen GetPen(int mColor, int mShape, bool mColorRGB)
        {
            // Starts transparent, but the next line replaces the color, so only shape 0 below ends
            // up with a transparent line.
            PseudoDrawing.Pen lPen = new PseudoDrawing.Pen(PseudoDrawing.Color.Transparent);
            lPen.Color = DrawShape.ScreenGantt.GetColor(mColor, mColorRGB);
            // Only 0 to 5 are mapped; any other shape number falls to default and gets a solid
            // line, the same as 1.
            switch (mShape)
            {
                case 0:
                    lPen.Color = PseudoDrawing.Color.Transparent;
                    break;
                case 1:
                    lPen.DashStyle = PseudoDrawing.DashStyle.Solid;
                    break;
                case 2:         // Dash
                    // Each pattern array lists alternating dash and gap lengths, so {18, 6} is a
                    // long dash followed by a short gap.
                    lPen.DashPattern = new float[] { 18, 6 };
                    break;
                case 3:         // Dot 
                    lPen.DashPattern = new float[] { 3, 3 };
                    break;
                case 4:         // DashDot
                    // Four entries give a dash of 9, a gap of 5, a dot of 3 and a gap of 6 before
                    // the pattern repeats.
                    lPen.DashPattern = new float[] { 9, 5, 3, 6 };
                    break;
                case 5:         // DashDotDot
                    // Six entries give one dash of 9, then two dots of 3, each piece followed by a
                    // gap of 3.
                    lPen.DashPattern = new float[] { 9, 3, 3, 3, 3, 3 };
                    break;
                default:
                    lPen.DashStyle = PseudoDrawing.DashStyle.Solid;
                    break;
            }
            return lPen;
        }

        /// <summary>
        /// Pen for the date flagged CURRENT, using its own line color and its configured line type.
        /// </summary>
        public static PseudoDrawing.Pen GetPenCurrent(ProgressLinesLineStyle line)
        {
            return GetPen(line.LineColorCurrent, (int)line.LineTypeCurrent, line.ColorRGB);
        }

        /// <summary>
        /// Pen for every non-current date. Its color is LinePointColorAllOther, and it passes shape
        /// 1, so it is always solid whatever line type is configured.
        /// </summary>
        public static PseudoDrawing.Pen GetPenOther(ProgressLinesLineStyle line)
        {
            return GetPen(line.LinePointColorAllOther, 1, line.ColorRGB);
        }

        /// <summary>
        /// sets pen, pointshape and pointcolor from mItem.Type
        /// </summary>
        /// <param name="progresslines">progresslines</param>
        /// <param name="mItem">ProgressLineDataItem</param>
        /// <param name="mPen">Pen</param>
        /// <param name="mPointShape">drawing type</param>
        /// <param name="mPointColor">color number</param>
        public static void SetColorTools(ProgressLines progresslines, ProgressLineDataItem mItem, out PseudoDrawing.Pen mPen, out int mPointShape, out int mPointColor)
        {
            // The same CURRENT test picks all three outputs, so a date gets either the full
            // current set or the full all-other set, never a mix.
            mPen = (mItem.Type == ProgressLineDataItem.ProgressLineType.CURRENT) ? GetPenCurrent(progresslines.ProgressLinesLineStyle) : GetPenOther(progresslines.ProgressLinesLineStyle);
            mPointShape = (mItem.Type == ProgressLineDataItem.ProgressLineType.CURRENT) ? progresslines.ProgressLinesLineStyle.LinePointShapeCurrent : progresslines.ProgressLinesLineStyle.LinePointShapeAllOther;
            mPointColor = (mItem.Type == ProgressLineDataItem.ProgressLineType.CURRENT) ? progresslines.ProgressLinesLineStyle.LinePointColorCurrent : progresslines.ProgressLinesLineStyle.LinePointColorAllOther;
        }

        /// <summary>
        /// Draws every visible date in ProgressLineDates in the layout chosen by ProgressLinesType.
        /// It walks mView.AllTasks in order so that each task's piece joins the one above. mWidth
        /// and mUnitSize are passed on to GetProgressLineStart, and AreaSize.Height is where each
        /// line ends at the bottom.
        /// </summary>
        public static void ProgressLinesDraw(ProgressLines progresslines, MPPFile mFile, PseudoDrawing.Graphics g, ViewData mView, PseudoDrawing.SizeF AreaSize, float mWidth, float mUnitSize, PseudoDrawing.Point zoom)
        {
            PseudoDrawing.Pen lPen;
            int mPointShape, mPointColor;
            // Both marker values scale with zoom.Y as a percent. At zoom.Y = 150 the offset is 9
            // and the size 18. The offset is always half the size, so y - lMarkerOffset lies half
            // a marker above the point.
            float lMarkerOffset = (float)(6 * zoom.Y / 100.0);
            float lMarkerSize = (float)(12 * zoom.Y / 100.0);
            // A type outside these four cases draws no lines, but the date labels below are still
            // drawn when shown.
            switch (progresslines.ProgressLinesType.Type)
            {
                case ProgressLinesType.TypeEnum.LEFT_TOP:
                    // For Each item
                    foreach (ProgressLineDataItem mItem in progresslines.ProgressLineDates.Values)
                    {
                        // Hidden dates draw nothing here and are skipped again for labels.
                        if (!mItem.Visible) continue;
                        SetColorTools(progresslines, mItem, out lPen, out mPointShape, out mPointColor);
                        // Only this layout sets the width. It follows zoom below 100 percent and
                        // is capped at 1, so zoom.Y = 50 gives 0.5 and zoom.Y = 200 gives 1.
                        lPen.Width = zoom.Y / 100.0f < 1 ? (float)(zoom.Y / 100.0f) : 1;
                        // Bottom of the last row handled. It stays 0 when no task is visible, so
                        // the closing segment then runs the full height.
                        float mY = 0;
                        // For each task job
                        foreach (Task mTask in mView.AllTasks)
                        {
                            // is the task visible for this view (filter) and to the progress lines? 
                            if (!mTask.ProgressLineStart.TaskVisible) continue;
                            // Start and finish are read for the basis chosen in
                            // ProgressLinesRelationTo, of which BASELINE_PLAN is one value.
                            MPPDate lStartDate = mTask.ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            MPPDate lFinish = mTask.ProgressLineStart.Finish(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            // The start is cut to its day, so a task starting later on the same
                            // day as the date does not count as starting after it.
                            bool lIsBefore = (DateTime.Compare(mItem.Data, lStartDate.Date.Date) < 0);
                            // A missing PercentComplete counts as not complete, so such a task is
                            // never treated as already finished.
                            bool lIs100 = mTask.PercentComplete != null && mTask.PercentComplete.Percent == 100;
                            // Finished means 100 percent and a finish day on or before the date. A
                            // task at 100 percent whose finish day is after the date still gets a
                            // jog.
                            bool lIsAfter = lIs100 && !(DateTime.Compare(lFinish.Date.Date, mItem.Data) > 0);
                            // A jog needs a Middle point and a date that lies on or after the
                            // start day and, for completed tasks, before the finish day.
                            bool lDraw = (!mTask.ProgressLineStart.Middle.IsEmpty && !(lIsBefore || lIsAfter));
                            // With the BASELINE_PLAN basis, a task without a baseline is forced to
                            // a straight piece even when lDraw is true.
                            bool l = mView.ProgressLines.ProgressLinesRelationTo.Value == ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN && !mTask.HasBaseline;
                            if (!lDraw || l)
                            {
                                #region each date normal
                                // Straight piece: a vertical at the date's x across this task's
                                // row from Top to Bottom, which keeps the line continuous through
                                // rows without a jog.
                                g.DrawLine(lPen, mItem.Left, mTask.ProgressLineStart.Top, mItem.Left, mTask.ProgressLineStart.Bottom);
                                // Recorded so that the closing segment after the loop starts at
                                // this row's bottom.
                                mY = mTask.ProgressLineStart.Bottom;
                            }
                            #endregion each date normal
                            else
                            {
                                #region each data jog
                                // Jog point: the task's Middle moved right by its progress as of
                                // this date.
                                PseudoDrawing.PointF lStart = GetProgressLineStart(mTask, mFile, mItem.Data, mView, mWidth, mUnitSize);
                                // Two segments form a V, from the row top at the date's x to the
                                // jog point and back to the row bottom.
                                g.DrawLine(lPen, mItem.Left, mTask.ProgressLineStart.Top, lStart.X, lStart.Y);
                                g.DrawLine(lPen, lStart.X, lStart.Y, mItem.Left, mTask.ProgressLineStart.Bottom);
                                mY = mTask.ProgressLineStart.Bottom;
                                // Draw Point...
                                bool isMarkerForProgress = true;
                                // Shapes 21 to 24 have their own drawing routines, and 23 and 24
                                // take no zoom. Every other value is passed to PStartEnd as the
                                // shape number.
                                if (mPointShape == 21)
                                {
                                    DrawShape.ScreenGantt.DrawShape21(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                                }
                                else if (mPointShape == 22)
                                {
                                    DrawShape.ScreenGantt.DrawShape22(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                                }
                                else if (mPointShape == 23)
                                {
                                    DrawShape.ScreenGantt.DrawShape23(lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                                }
                                else if (mPointShape == 24)
                                {
                                    DrawShape.ScreenGantt.DrawShape24(lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                                }
                                else
                                {
                                    DrawShape.ScreenGantt.PStartEnd(g, mPointShape, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom);
                                }
                                #endregion each data jog
                            }
                        }
                        // Closing segment from the last row's bottom down to the height of the
                        // drawing area.
                        g.DrawLine(lPen, mItem.Left, mY, mItem.Left, AreaSize.Height);
                    }
                    break;
                case ProgressLinesType.TypeEnum.RIGHT_TOP:
                    foreach (ProgressLineDataItem mItem in progresslines.ProgressLineDates.Values)
                    {
                        if (!mItem.Visible) continue;
                        SetColorTools(progresslines, mItem, out lPen, out mPointShape, out mPointColor);
                        // Last task that got a jog. This layout joins jog points to each other
                        // directly instead of drawing straight pieces through rows.
                        Task mLast = null;
                        // Coordinates of the last jog point, used by the closing segments after
                        // the loop.
                        float mLX = 0, mLY = 0;
                        foreach (Task mTask in mView.AllTasks)
                        {
                            bool lDraw, l;
                            // is the task visible for this view (filter) and to the progress lines? 
                            if (!mTask.ProgressLineStart.TaskVisible) continue;
                            MPPDate lStartDate = mTask.ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            MPPDate lFinish = mTask.ProgressLineStart.Finish(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            bool lIsBefore = (DateTime.Compare(mItem.Data, lStartDate.Date.Date) < 0);
                            bool lIs100 = mTask.PercentComplete != null && mTask.PercentComplete.Percent == 100;
                            bool lIsAfter = lIs100 && !(DateTime.Compare(lFinish.Date.Date, mItem.Data) > 0);
                            lDraw = (!mTask.ProgressLineStart.Middle.IsEmpty && !(lIsBefore || lIsAfter));
                            l = mView.ProgressLines.ProgressLinesRelationTo.Value == ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN && !mTask.HasBaseline;
                            // Tasks without a jog add nothing, so the line runs straight from one
                            // jog point to the next across them.
                            if (!lDraw || l) continue;
                            PseudoDrawing.PointF lStart = GetProgressLineStart(mTask, mFile, mItem.Data, mView, mWidth, mUnitSize);
                            if (mLast == null)
                            {
                                // First jog: a diagonal from the top of the area (y = 0) at the
                                // date's x to the point.
                                g.DrawLine(lPen, mItem.Left, 0, lStart.X, lStart.Y);
                                mLast = mTask;
                                mLX = lStart.X;
                                mLY = lStart.Y;
                            }
                            else
                            {
                                // Recomputes the previous jog point from the same inputs that
                                // produced mLX and mLY when that task was handled.
                                PseudoDrawing.PointF lLast = GetProgressLineStart(mLast, mFile, mItem.Data, mView, mWidth, mUnitSize);
                                if (!mTask.ProgressLineStart.Middle.IsEmpty)
                                {
                                    g.DrawLine(lPen, lLast.X, lLast.Y, lStart.X, lStart.Y);
                                    mLast = mTask;
                                    mLX = lStart.X;
                                    mLY = lStart.Y;
                                }
                            }
                            // Draw Point...
                            bool isMarkerForProgress = true;
                            // Same marker choice as in LEFT_TOP, placed at each jog point.
                            if (mPointShape == 21)
                            {
                                DrawShape.ScreenGantt.DrawShape21(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                            }
                            else if (mPointShape == 22)
                            {
                                DrawShape.ScreenGantt.DrawShape22(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                            }
                            else if (mPointShape == 23)
                            {
                                DrawShape.ScreenGantt.DrawShape23(lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                            }
                            else if (mPointShape == 24)
                            {
                                DrawShape.ScreenGantt.DrawShape24(lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                            }
                            else
                            {
                                DrawShape.ScreenGantt.PStartEnd(g, mPointShape, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom);
                            }
                        }
                        // With at least one jog, the line returns from the last point to the
                        // date's x at that task's row bottom, then drops to the area bottom.
                        if (mLast != null)
                        {
                            g.DrawLine(lPen, mLX, mLY, mItem.Left, mLast.ProgressLineStart.Bottom);
                            g.DrawLine(lPen, mItem.Left, mLast.ProgressLineStart.Bottom, mItem.Left, AreaSize.Height);
                        }
                        else
                        {
                            // No task got a jog, so one vertical spans the full height at the
                            // date's x.
                            g.DrawLine(lPen, mItem.Left, 0, mItem.Left, AreaSize.Height);
                        }
                    }
                    break;
                case ProgressLinesType.TypeEnum.LEFT_BOTTOM:
                    foreach (ProgressLineDataItem mItem in progresslines.ProgressLineDates.Values)
                    {
                        if (!mItem.Visible) continue;
                        SetColorTools(progresslines, mItem, out lPen, out mPointShape, out mPointColor);
                        // Y where the closing segment starts. It is the last row's bottom, or just
                        // below the last marker when the last visible task had a jog.
                        float mLY = 0;
                        foreach (Task mTask in mView.AllTasks)
                        {
                            bool lDraw, l;
                            // is the task visible for this view (filter) and to the progress lines? 
                            if (!mTask.ProgressLineStart.TaskVisible) continue;
                            MPPDate lStartDate = mTask.ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            MPPDate lFinish = mTask.ProgressLineStart.Finish(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            // Here the start keeps its time of day, so a date at midnight counts
                            // as before a task that starts later on that same day.
                            bool lIsBefore = (DateTime.Compare(mItem.Data, lStartDate.Date) < 0);
                            bool lIs100 = mTask.PercentComplete != null && mTask.PercentComplete.Percent == 100;
                            bool lIsAfter = lIs100 && !(DateTime.Compare(lFinish.Date.Date, mItem.Data) > 0);
                            lDraw = (!mTask.ProgressLineStart.Middle.IsEmpty && !(lIsBefore || lIsAfter));
                            l = mView.ProgressLines.ProgressLinesRelationTo.Value == ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN && !mTask.HasBaseline;
                            // Rows without a jog are drawn straight from Top to Bottom, as in
                            // LEFT_TOP.
                            if (!lDraw || l)
                            {
                                g.DrawLine(lPen, mItem.Left, mTask.ProgressLineStart.Top, mItem.Left, mTask.ProgressLineStart.Bottom);
                                mLY = mTask.ProgressLineStart.Bottom;
                            }
                            else
                            {
                                PseudoDrawing.PointF lStart = GetProgressLineStart(mTask, mFile, mItem.Data, mView, mWidth, mUnitSize);
                                // The jog leaves a gap around the point: the upper diagonal ends
                                // lMarkerOffset above it and the lower one starts lMarkerOffset
                                // below.
                                g.DrawLine(lPen, mItem.Left, mTask.ProgressLineStart.Top, lStart.X, lStart.Y - lMarkerOffset);
                                g.DrawLine(lPen, lStart.X, lStart.Y + lMarkerOffset, mItem.Left, mTask.ProgressLineStart.Bottom);
                                // A short vertical through the marker joins the two ends. At
                                // zoom.Y = 100 it is 12 long.
                                g.DrawLine(lPen, lStart.X, lStart.Y - lMarkerOffset, lStart.X, lStart.Y + lMarkerOffset);
                                // Draw Point...
                                bool isMarkerForProgress = true;
                                if (mPointShape == 21)
                                {
                                    DrawShape.ScreenGantt.DrawShape21(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                                }
                                else if (mPointShape == 22)
                                {
                                    DrawShape.ScreenGantt.DrawShape22(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                                }
                                else if (mPointShape == 23)
                                {
                                    DrawShape.ScreenGantt.DrawShape23(lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                                }
                                else if (mPointShape == 24)
                                {
                                    DrawShape.ScreenGantt.DrawShape24(lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                                }
                                else
                                {
                                    DrawShape.ScreenGantt.PStartEnd(g, mPointShape, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                        lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom);
                                }
                                // Only a jog row moves mLY below its marker; a following straight
                                // row sets it back to its own Bottom.
                                mLY = lStart.Y + lMarkerOffset;
                            }
                        }
                        // Closing vertical from mLY to the area bottom at the date's x.
                        g.DrawLine(lPen, mItem.Left, mLY, mItem.Left, AreaSize.Height);
                    }
                    break;
                case ProgressLinesType.TypeEnum.RIGHT_BOTTOM:
                    foreach (ProgressLineDataItem mItem in progresslines.ProgressLineDates.Values)
                    {
                        if (!mItem.Visible) continue;
                        SetColorTools(progresslines, mItem, out lPen, out mPointShape, out mPointColor);
                        // As in RIGHT_TOP, only rows with a jog are joined. Here the link runs
                        // from the lower end of one marker's vertical to the upper end of the
                        // next.
                        Task mLast = null;
                        float mLX = 0, mLY = 0;
                        foreach (Task mTask in mView.AllTasks)
                        {
                            bool lDraw, l;
                            // is the task visible for this view (filter) and to the progress lines? 
                            if (!mTask.ProgressLineStart.TaskVisible) continue;
                            MPPDate lStartDate = mTask.ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            MPPDate lFinish = mTask.ProgressLineStart.Finish(mView.ProgressLines.ProgressLinesRelationTo.Value);
                            bool lIsBefore = (DateTime.Compare(mItem.Data, lStartDate.Date) < 0);
                            bool lIs100 = mTask.PercentComplete != null && mTask.PercentComplete.Percent == 100;
                            bool lIsAfter = lIs100 && !(DateTime.Compare(lFinish.Date.Date, mItem.Data) > 0);
                            lDraw = (!mTask.ProgressLineStart.Middle.IsEmpty && !(lIsBefore || lIsAfter));
                            l = mView.ProgressLines.ProgressLinesRelationTo.Value == ProgressLinesRelationTo.ValueEnum.BASELINE_PLAN && !mTask.HasBaseline;
                            // Rows without a jog are skipped, as in RIGHT_TOP.
                            if (!lDraw || l) continue;
                            PseudoDrawing.PointF lStart = GetProgressLineStart(mTask, mFile, mItem.Data, mView, mWidth, mUnitSize);
                            if (mLast == null)
                            {
                                // First jog: a vertical at the date's x from the top of the area
                                // down to the level of the marker's upper end.
                                g.DrawLine(lPen, mItem.Left, 0, mItem.Left, lStart.Y - lMarkerOffset);
                                // Then a diagonal from the date's x at the task's Top to the
                                // marker's upper end.
                                g.DrawLine(lPen, mItem.Left, mTask.ProgressLineStart.Top, lStart.X, lStart.Y - lMarkerOffset);
                                // Vertical through the marker, 2 * lMarkerOffset long.
                                g.DrawLine(lPen, lStart.X, lStart.Y - lMarkerOffset, lStart.X, lStart.Y + lMarkerOffset);
                                mLast = mTask;
                                mLX = lStart.X;
                                // Tracks the lower end of the marker's vertical, where the next
                                // link or the closing segment starts.
                                mLY = lStart.Y + lMarkerOffset;
                            }
                            else
                            {
                                if (!mTask.ProgressLineStart.Middle.IsEmpty)
                                {
                                    PseudoDrawing.PointF lLast = GetProgressLineStart(mLast, mFile, mItem.Data, mView, mWidth, mUnitSize);
                                    // Links the previous marker's lower end to this marker's upper
                                    // end.
                                    g.DrawLine(lPen, lLast.X, lLast.Y + lMarkerOffset, lStart.X, lStart.Y - lMarkerOffset);
                                    g.DrawLine(lPen, lStart.X, lStart.Y - lMarkerOffset, lStart.X, lStart.Y + lMarkerOffset);
                                    mLast = mTask;
                                    mLX = lStart.X;
                                    mLY = lStart.Y + lMarkerOffset;
                                }
                            }
                            // Draw Point...
                            bool isMarkerForProgress = true;
                            if (mPointShape == 21)
                            {
                                DrawShape.ScreenGantt.DrawShape21(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                            }
                            else if (mPointShape == 22)
                            {
                                DrawShape.ScreenGantt.DrawShape22(g, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom, isMarkerForProgress);
                            }
                            else if (mPointShape == 23)
                            {
                                DrawShape.ScreenGantt.DrawShape23(lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                            }
                            else if (mPointShape == 24)
                            {
                                DrawShape.ScreenGantt.DrawShape24(lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, g, mPointColor, progresslines.ProgressLinesLineStyle.ColorRGB, isMarkerForProgress);
                            }
                            else
                            {
                                DrawShape.ScreenGantt.PStartEnd(g, mPointShape, 0, mPointColor, lStart.X, lStart.Y - lMarkerOffset,
                                    lMarkerSize, progresslines.ProgressLinesLineStyle.ColorRGB, zoom);
                            }
                        }
                        // After the loop the line runs horizontally from the last marker's lower
                        // end back to the date's x, then down to the area bottom.
                        if (mLast != null)
                        {
                            g.DrawLine(lPen, mLX, mLY, mItem.Left, mLY);
                            g.DrawLine(lPen, mItem.Left, mLY, mItem.Left, AreaSize.Height);
                        }
                        else
                        {
                            // No task got a jog, so one vertical covers the full height.
                            g.DrawLine(lPen, mItem.Left, 0, mItem.Left, AreaSize.Height);
                        }
                    }
                    break;
            }
            // Labels are drawn after the lines of all dates, so they sit over them.
            if (progresslines.ProgressLinesDateDisplay.Show)
            {
                // draw
                foreach (ProgressLineDataItem mItem in progresslines.ProgressLineDates.Values)
                {
                    if (!mItem.Visible) continue;
                    string mText = mItem.Title;
                    // Label color comes from LineColorCurrent or LineColorAllOther. The
                    // non-current pen instead takes LinePointColorAllOther.
                    int mColor = (mItem.Type == ProgressLineDataItem.ProgressLineType.CURRENT) ? progresslines.ProgressLinesLineStyle.LineColorCurrent : progresslines.ProgressLinesLineStyle.LineColorAllOther;
                    PseudoDrawing.SolidBrush mBrush = new PseudoDrawing.SolidBrush(ConvertMPP.Color(ProgressLinesLineStyle.GetColor(mColor, progresslines.ProgressLinesLineStyle.ColorRGB)));
                    // Text is measured with the same label font used to draw it, so the box below
                    // is sized to fit it.
                    PseudoDrawing.Size mSize = PseudoDrawing.TextRenderer.MeasureText(g, mText, ConvertMPP.Font(progresslines.ProgressLinesDateDisplay.Label));
                    // Box centered on the date's x. At zoom.Y = 100 with text 40 wide, x = Left -
                    // 20 - 3 and width = 40 + 6, so it spans Left - 23 to Left + 23. Its top sits
                    // zoom.Y / 100 below the area top.
                    RectangleF mRect = new RectangleF(mItem.Left - mSize.Width / 2f - (float)(3 * zoom.Y / 100.0), (float)(zoom.Y / 100.0), mSize.Width + lMarkerOffset, mSize.Height);
                    PseudoDrawing.StringFormat mFormat = new PseudoDrawing.StringFormat();
                    mFormat.Alignment = PseudoDrawing.StringAlignment.Center;
                    mFormat.LineAlignment = PseudoDrawing.StringAlignment.Center;
                    // The white fill covers the lines under the box, so the title stays readable.
                    g.FillRectangle(PseudoDrawing.Brushes.White, mRect);
                    // Border in the label color, with a width of zoom.Y / 100.
                    g.DrawRectangle(new PseudoDrawing.Pen(mBrush, (float)(zoom.Y / 100.0)), mRect);
                    // mFormat centers the text in the box both ways.
                    g.DrawString(mText, ConvertMPP.Font(progresslines.ProgressLinesDateDisplay.Label), mBrush, mRect, mFormat, 0, false);
                }
            }
        }

        /// <summary>
        /// Returns where a task's jog touches it: the task's Middle shifted right by x, at the
        /// Middle's height. mWidth scales the task's metric value into an x offset.
        /// </summary>
        public static PseudoDrawing.PointF GetProgressLineStart(Task task, MPPFile mFile, DateTime mDate, ViewData mView, float mWidth, float mUnitSize)
        {
            double x;
            // Milestones are placed by their start metric; other tasks by how far they had
            // progressed on mDate.
            if (task.Milestone.Bool)
            {
                double metricStart = task.ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value);
                double lX = metricStart * mWidth;
                // Rounds lX up to the next multiple of mUnitSize unless it already is one. lX = 25
                // with mUnitSize = 10 gives 2 + 1 = 3 units, so 30; lX = 20 stays 20. The (int)
                // cast cuts toward zero, so this rounds up only for lX of 0 or more.
                x = (float)((((int)(lX / mUnitSize)) + ((int)(lX / mUnitSize) == lX / mUnitSize ? 0 : 1)) * mUnitSize);
            }
            else
            {
                // The task's own percent-complete metric for mDate and mView, scaled by mWidth.
                x = task.GetMetricPercentCompleteForDate(mDate, mView) * mWidth;
            }
            // Only x moves; y stays on the task's Middle, so markers and diagonals meet the row at
            // its middle.
            PseudoDrawing.PointF point = new PseudoDrawing.PointF((float)(task.ProgressLineStart.Middle.X + x), task.ProgressLineStart.Middle.Y);
            return point;
        }
    }
}
