using System;
using System.Collections.Generic;
using System.Drawing;
using ValdeTra.Mpp;

namespace AlveTra.Common
{
    public class DrawResource
    {
        /// <summary>
        /// Resource Drawing
        /// (Overallocation bars, schedule adjusted ect.)
        /// </summary>
        /// <param name="res">MPPPCL.Mpp.Resource (current resource to draw)</param>
        /// <param name="g">PseudoDrawing.Graphics (Pseudo graphics on memory)</param>
        /// <param name="mFile">MPPPCL.Mpp.MPPFile (mpp file loaded)</param>
        /// <param name="isPrinting"></param>
        /// <param name="mView">MPPPCL.Mpp.ViewData (current View)</param>
        /// <param name="mSize">PseudoDrawing.SizeF (size about the area drawing)</param>
        /// <param name="mOffset">PseudoDrawing.PointF (start coordinates about the difference of the scroll position of current drawing)</param>
        /// <param name="mDatePattern"> int (date patter index) MPPPCL.DatePattern.GetDatePattern(mView.WindowFormat.DatePattern)</param>
        /// <param name="mRow">int (drawing resource row, index of row)</param>
        /// <param name="mUnitSize">float (MPPPCL.Mpp.Config.CalendarUnits unit size: pixel)</param>
        /// <param name="mShowDeadline">bool (MPPPCL.Mpp.ViewData.WindowFormat.ShowDeadlines)</param>
        /// <param name="mDrawText">bool (true; draw text, 3rd party plugin needs false)</param>
        /// <param name="is3D">bool (drawing mode: 3D bars)</param>
        /// <param name="zoom">PseudoDrawing.Point (zoom: drawing rate in all length and height 100: 100% )</param>
        public static void DrawBar(Resource res, PseudoDrawing.Graphics g, MPPFile mFile, bool isPrinting, ViewData mView, PseudoDrawing.SizeF mSize,
            PseudoDrawing.PointF mOffset, int mDatePattern, int mRow, bool mShowDeadline, float mUnitSize, bool mDrawText, bool is3D, PseudoDrawing.Point zoom)
        {
            // Drawing happens only in the team planner view; a missing view or a null resource
            // draws nothing.
            if (mView == null || res.IsNull || mView.ScreenType != ScreenTypes.TeamPlanner) return;
            Format mFormat = (Format)res.Styles[mView.Name];
            ValdeTra.Support.Collections.ArrayList barstyles = mView.BarStyles;
            BarStyleTeamPlanner barstyle = null;
            if (mView.ScreenType == ScreenTypes.TeamPlanner)
            {
                if (res.IsCreatedByAGroupStyle)
                {
                    // A group row gets one bar over the whole width and the height of all its
                    // rollup rows, with a fixed fill colour.
                    DrawShape.ScreenTeamPlanner.Bar(g, 12320767, 12320767, 0, 10000, mOffset, (float)mSize.Height * res.RollupAssignments.Rows, mSize.Width, "", false, false, false, false, zoom);
                }
                else
                {
                    BarStyleTeamPlanner lStyle = (BarStyleTeamPlanner)barstyles[0];
                    DateTime start = res.ParentFile.EarliestStart.Date;

                    double s, f;
                    // Overallocation bands are drawn once, on row 0, and span the height of all
                    // the resource's rows.
                    if (mRow == 0)
                    {
                        List<TPD> lList = res.TPDList;
                        foreach (TPD lTPD in lList)
                        {
                            if (!lTPD.Overallocated) continue;
                            // An overallocated period is marked only when no unscheduled
                            // assignment overlaps it.
                            bool found = true;
                            foreach (ResourceAssignment lItem in res.RollupAssignments.Unscheduled)
                            {
                                if (lItem.Finish.Date > lTPD.Start && lItem.Start.Date < lTPD.Finish)
                                {
                                    found = false;
                                    break;
                                }
                            }
                            if (found)
                            {
                                DateTime ls = lTPD.Start.Date;
                                // The finish day is inclusive, so a one-day period from day 3 to
                                // day 3 becomes 3 to 4, one day width wide.
                                DateTime lf = lTPD.Finish.Date.AddDays(1);
                                s = (ls - start).TotalDays;
                                f = (lf - start).TotalDays;
                                if (!double.IsNaN(s)) s *= (double)mSize.Width;
                                if (!double.IsNaN(f)) f *= (double)mSize.Width;
                                DrawShape.ScreenTeamPlanner.Bar(g, lStyle.Fill_Color, 255, (float)s, (float)f, mOffset, mSize.Height * res.RollupAssignments.Rows, mSize.Width, "", false, false, false, false, zoom);

                            }
                        }
                    }

                    foreach (ResourceAssignment lItem in res.RollupAssignments.Scheduled)
                    {
                        // When the resource is collapsed, every scheduled assignment is drawn
                        // whatever its row; otherwise only the assignments on mRow are drawn.
                        if (!lItem.IsUnscheduled && (lItem.Row == mRow || res.Collapsed))
                            DrawAssignment.DrawBar(lItem, g, mFile, isPrinting, mView, mSize, mOffset, mDatePattern, mRow, mShowDeadline, mUnitSize, mDrawText, is3D, zoom);
                    }
                }
            }
        }
    }
}
