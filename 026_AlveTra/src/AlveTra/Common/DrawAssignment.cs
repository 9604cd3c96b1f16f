namespace AlveTra.Common
{
    using System;

    using AlveTra.PseudoDrawing;

    using ValdeTra.Mpp;


    using ValdeTra.Support.Collections;

    public class DrawAssignment
    {
        /// <summary>
        /// Tells whether a bar style of type mType applies to the assignment. Type 3 never matches.
        /// Type 2 needs non-zero actual work. Type 4 fails when ExternalTask is present but false.
        /// Type 6 needs a task mode that is not auto-scheduled. Type 7 fails for any non-auto mode,
        /// so a missing mode passes. Type 5 fails when the task starts, or has a non-empty stop, on
        /// or after the status date. Any other type matches.
        /// </summary>
        public static bool CheckStyleTeamPlanner(ResourceAssignment ra, long mType)
        {
            bool result = true;
            // When the header has no status date (MinValue), today is used for the type 5 test.
            DateTime mStatusDate = ra.ParentFile.ProjectHeader.StatusDate != DateTime.MinValue ? ra.ParentFile.ProjectHeader.StatusDate : DateTime.Today;
            if (mType == 3)
                result = false;
            if (mType == 2)
                if (ra.ActualWork == null || ra.ActualWork.Work == 0)
                    result = false;
            if (mType == 4)
                if (ra.Task.ExternalTask != null && !ra.Task.ExternalTask.Bool)
                    result = false;
            if (mType == 6)
                if (ra.Task.TaskMode == null || ra.Task.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED)
                    result = false;
            if (mType == 7)
                if (ra.Task.TaskMode != null && ra.Task.TaskMode.TaskMode != MPPTaskModeEnum.AUTO_SCHEDULED)
                    result = false;
            if (mType == 5)
                if (ra.Task.Start != null && ra.Task.Stop != null)
                    if (ra.Task.Start.Date >= mStatusDate || (ra.Task.Stop.Date != DateTime.MinValue && ra.Task.Stop.Date >= mStatusDate))
                        result = false;

            return result;
        }

        /// <summary>
        /// Converts a start and finish date into pixel offsets. Each offset is the number of days
        /// from the date of the file's earliest start, times mStep, the pixel width of a day. For
        /// example, with mStep 20, a start 2 days in at exactly the default start time gives 40. A
        /// finish that day at or after the default end hour rounds up to day 3, which gives 60, and
        /// the end is then trimmed to 59.
        /// </summary>
        private static bool SetDrawStartFinish(ResourceAssignment ra, out double mStart, out double mFinish, DateTime StartDate, DateTime FinishDate, float mStep, ViewData mView)
        {
            mStart = double.NaN;
            mFinish = double.NaN;
            DateTime refDate = ra.ParentFile.EarliestStart.Date;
            // Only for timescales of days or longer
            if (!(mView.Timescale.BottomTier.Units < UnitsTypes.Days))
            {
                // Here we have to do weird stuff because The Task object has no Setting info.
                // But the Assignment object does.
                // In essense the draw needs to round down the timespan to whole days IF the
                // task end date starts on 12 am Task or ends on the work day end on ANY day
                if (StartDate.Hour < ra.ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour ||
                    (StartDate.Hour == ra.ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour &&
                     StartDate.Minute == ra.ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Minute &&
                     StartDate.Second == ra.ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Second))
                    StartDate = StartDate.Date;
                // Only the hour is compared, so 17:30 with an end hour of 17 also rolls over to
                // the next midnight.
                if (!(FinishDate.Hour < ra.ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Hour))
                    FinishDate = FinishDate.Date.AddDays(1);

            }
            // Both offsets are fractional days from midnight of the earliest start, so a 12:00
            // start one day later gives 1.5.
            mStart = (StartDate - refDate).TotalDays;
            mFinish = (FinishDate - refDate).TotalDays;

            if (!double.IsNaN(mStart))
                mStart = mStart * mStep;
            if (!double.IsNaN(mFinish))
            {
                mFinish = (mFinish * mStep);
                // The right edge is pulled in one pixel only when the bar is wider than one pixel
                // past its start.
                if (mFinish > (mStart + 1))
                    mFinish = mFinish - 1;
            }

            return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
        }

        public static void DrawBar(ResourceAssignment ra, Graphics g, MPPFile mFile, bool isPrinting, ViewData mView, SizeF mSize, PointF mOffset, int mDatePattern, int mRow, bool mShowDeadline, float mUnitSize, bool mDrawText, bool is3D, Point zoom)
        {
            if (mView == null || mView.ScreenType != ScreenTypes.TeamPlanner)
                return;

            // The number of rolled-up assignment rows for the resource, or 1 without a resource.
            // It sets the height of the over-allocation band and tells which row is the last.
            int mLocalResCount = ra.Resource != null ? ra.Resource.GetPublicResource().RollupAssignments.Rows : 1;
            double mSta, mFin;
            BarStyleTeamPlanner mBar = null, mBarTwo = null;
            ArrayList mBars = mView.BarStyles;
            // The per-view format is looked up by view name, and the result may be null.
            Format mFmt = (Format)ra.Task.Styles[mView.Name];

            // Draw TeamPlanner bars for this task assignment
            if (mView.ScreenType == ScreenTypes.TeamPlanner)
            {
                if (mFmt != null && mFmt.HasBarStyles)
                {
                    // Format-specific bars are only single-column bars
                    mBar = (BarStyleTeamPlanner)mFmt.BarStyles[0];
                    Color mBarColor = Color.FromArgb(mBar.Fill_Color);
                    // Each channel is darkened by 20 and clamped at 0, so (100, 10, 200) becomes
                    // (80, 0, 180).
                    Color mBarTwoColor = Color.FromArgb(mBarColor.R < 20 ? 0 : mBarColor.R - 20, mBarColor.G < 20 ? 0 : mBarColor.G - 20, mBarColor.B < 20 ? 0 : mBarColor.B - 20);
                    mBarTwo = new BarStyleTeamPlannerEx(mBarTwoColor.ToArgb(), mBar.Border_Color);
                }
                else
                {
                    foreach (BarStyleTeamPlanner b in mBars)
                    {
                        if (b.Bar_Type == 3)
                        {
                            // Draw over allocation areas if in first row
                            foreach (TPD mTpd in ra.TPDList)
                            {
                                // Drawn only from row 0, with the height multiplied by the row
                                // count so one band covers every row of the resource.
                                if (mRow == 0 && mTpd.Overallocated)
                                {
                                    // Make sure start date is correct.
                                    SetDrawStartFinish(ra, out mSta, out mFin, mTpd.Start.Date, mTpd.Finish.Date.AddDays(1), mSize.Width, mView);
                                    // The finish was passed as the day after the period, so the
                                    // last over-allocated day is covered.
                                    DrawShape.ScreenTeamPlanner.Bar(g, b.Fill_Color, 255, (float)mSta, (float)mFin, mOffset, mSize.Height * mLocalResCount, mSize.Width, ra.Task.Name,
                                        false, false, false, false, zoom);
                                }
                            }
                        }
                        else if (CheckStyleTeamPlanner(ra, b.Bar_Type))
                        {
                            // A later matching style overwrites an earlier one, so the last match
                            // in the list wins. Type 2 fills the second bar and every other type
                            // fills the main bar.
                            if (b.Bar_Type != 2)
                                mBar = b;
                            else
                                mBarTwo = b;
                        }
                    }
                }

                // Draw Assignment bars
                if (mBar != null)
                {
                    // The extents and offset are stored on the assignment as integers, so
                    // fractional pixels are dropped.
                    SetDrawStartFinish(ra, out mSta, out mFin, ra.Start.Date, ra.Finish.Date, mSize.Width, mView);
                    ra.DrawStart = (int)mSta;
                    ra.DrawFinish = (int)mFin;
                    ra.DrawOffset = ConvertMPP.MPPPoint(new Point((int)mOffset.X, (int)mOffset.Y));
                    ra.DrawHeight = (int)mSize.Height;
                    // The two row flags mark the first and the last of the resource's rows.
                    DrawShape.ScreenTeamPlanner.Bar(g, mBar.Fill_Color, mBar.Border_Color, (float)mSta, (float)mFin, mOffset, mSize.Height, mSize.Width, ra.Task.Name,
                        mRow == 0, mRow == mLocalResCount - 1, true, false, zoom);
                }

                if (mBarTwo != null)
                {
                    // The second bar runs from the assignment start to DrawResumeDate, and it is
                    // drawn only when its finish offset comes out positive.
                    SetDrawStartFinish(ra, out mSta, out mFin, ra.Start.Date, ra.DrawResumeDate, mSize.Width, mView);
                    if (mFin > 0) DrawShape.ScreenTeamPlanner.Bar(g, mBarTwo.Fill_Color, mBarTwo.Border_Color, (float)mSta, (float)mFin, mOffset, mSize.Height, mSize.Width, ra.Task.Name,
                        mRow == 0, mRow == mLocalResCount - 1, true, false, zoom);
                }

                if (mBar != null)
                {
                    // The same extents are drawn again with the last two flags swapped, so the
                    // progress line lands on top of the second bar.
                    SetDrawStartFinish(ra, out mSta, out mFin, ra.Start.Date, ra.Finish.Date, mSize.Width, mView);
                    // Draw actual work progress line
                    DrawShape.ScreenTeamPlanner.Bar(g, mBar.Fill_Color, mBar.Border_Color, (float)mSta, (float)mFin, mOffset, mSize.Height, mSize.Width, ra.Task.Name,
                        mRow == 0, mRow == mLocalResCount - 1, false, true, zoom);
                }

            }
        }
    }
}
