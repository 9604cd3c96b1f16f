using System;
using System.Collections.Generic;
using ValdeTra.Support;
using ValdeTra;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Represents a task in the .MPP
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Moves Offset.X right by the gap between the subproject's start and the main project's
        /// start, converted to pixels. For example, a subproject that starts 3 days later at 20
        /// pixels per day adds 60. Offset is unchanged when ParentFile or IsFromSubProject is null.
        /// </summary>
        internal void CorrectOffsetForSubprojects(MPPFile mpp, ref MPPPoint Offset, double pixelsperday)
        {
            if(ParentFile != null && IsFromSubProject != null)
            {
                MPPFile subProjectFile = (MPPFile)mpp.SubProjects[IsFromSubProject];
                Offset.X += Convert.ToInt32((subProjectFile.ProjectHeader.StartDate - mpp.ProjectHeader.StartDate).TotalDays * pixelsperday);
            }
        }

        /// <summary>
        /// Returns false as soon as any bit set in mType matches its condition on the task, and
        /// true if no set bit matches. For example, mType 0x18 sets both critical bits, so every
        /// task returns false. mType is a long because conditions use bits above 32, up to
        /// 0x2000000000000.
        /// </summary>
        public static bool CheckStyleGanttHide(Task mTask, long mType)
        {
            bool ret = true;
            if( ( mType & 0x8 ) == 0x8 )
                if (mTask.Critical.Bool) return false;
            if ((mType & 0x10) == 0x10)
                if (!mTask.Critical.Bool) return false;
            if( ( mType & 0x1 ) == 0x1 )
				if( !((mTask.Summary.Bool || mTask.Milestone.Bool) && !mTask.IsSubproject) || mTask.UniqueID == 0) return false;
            if( ( mType & 0x2 ) == 0x2 )
                if (mTask.Milestone.Bool && !mTask.Summary.Bool) return false;
            if( ( mType & 0x4 ) == 0x4 )
				if( (mTask.Summary.Bool || mTask.UniqueID == 0 || mTask.IsSubproject) && !(mTask.UniqueID < 0)) return false;
            if( ( mType & 0x08000000 ) == 0x08000000 )
				if( mTask.UniqueID == 0 || mTask.IsSubproject) return false;
            if ((mType & 0x10000000000) == 0x10000000000)
                if (mTask.UniqueID < 0) return false;
            if( ( mType & 0x10000000 ) == 0x10000000 )
                if (mTask.Splits.Count != 0) return false;
			if( ( mType & 0x20 ) == 0x20 )
                if (mTask.Marked.Bool) return false;
            if( ( mType & 0x20000000 ) == 0x20000000 )
            {
                if (mTask.ExternalTask.Bool) return false;
            }
            // From here, Flag1 to Flag10 map to bits 0x00010000 to 0x02000000 in order, and Flag11
            // to Flag20 continue at 0x40000000 to 0x8000000000. The splits and external-task bits
            // checked above sit between them.
            if( ( mType & 0x00010000 ) == 0x00010000 )
                if (mTask.Flag1.Bool) return false;
            if( ( mType & 0x00020000 ) == 0x00020000 )
                if (mTask.Flag2.Bool) return false;
            if( ( mType & 0x00040000 ) == 0x00040000 )
                if (mTask.Flag3.Bool) return false;
            if( ( mType & 0x00080000 ) == 0x00080000 )
                if (mTask.Flag4.Bool) return false;
            if( ( mType & 0x00100000 ) == 0x00100000 )
                if (mTask.Flag5.Bool) return false;
            if( ( mType & 0x00200000 ) == 0x00200000 )
                if (mTask.Flag6.Bool) return false;
            if( ( mType & 0x00400000 ) == 0x00400000 )
                if (mTask.Flag7.Bool) return false;
            if( ( mType & 0x00800000 ) == 0x00800000 )
                if (mTask.Flag8.Bool) return false;
            if( ( mType & 0x01000000 ) == 0x01000000 )
                if (mTask.Flag9.Bool) return false;
            if( ( mType & 0x02000000 ) == 0x02000000 )
                if (mTask.Flag10.Bool) return false;
            if( ( mType & 0x40000000 ) == 0x40000000 )
                if (mTask.Flag11.Bool) return false;
            if( ( mType & 0x80000000 ) == 0x80000000 )
                if (mTask.Flag12.Bool) return false;
            if( ( mType & 0x0100000000 ) == 0x0100000000 )
                if (mTask.Flag13.Bool) return false;
            if( ( mType & 0x0200000000 ) == 0x0200000000 )
                if (mTask.Flag14.Bool) return false;
            if( ( mType & 0x0400000000 ) == 0x0400000000 )
                if (mTask.Flag15.Bool) return false;
            if( ( mType & 0x0800000000 ) == 0x0800000000 )
                if (mTask.Flag16.Bool) return false;
            if( ( mType & 0x1000000000 ) == 0x1000000000 )
                if (mTask.Flag17.Bool) return false;
            if( ( mType & 0x2000000000 ) == 0x2000000000 )
                if (mTask.Flag18.Bool) return false;
            if( ( mType & 0x4000000000 ) == 0x4000000000 )
                if (mTask.Flag19.Bool) return false;
            if( ( mType & 0x8000000000 ) == 0x8000000000 )
                if (mTask.Flag20.Bool) return false;
            if( ( mType & 0x100000000000 ) == 0x100000000000 )
			if( mTask.TaskMode != null && mTask.TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED) return false;
            if( ( mType & 0x80000000000 ) == 0x80000000000 )
				if( mTask.IsActive) return false;
            if ((mType & 0x2000000000000) == 0x2000000000000)
                if (mTask.HasPlaceholder) return false;
            if ((mType & 0x1000000000000) == 0x1000000000000)
                if (mTask.PlaceholderDuration) return false;
            if ((mType & 0x400000000000) == 0x400000000000)
                if (mTask.PlaceholderStart) return false;
            if ((mType & 0x800000000000) == 0x800000000000)
                if (mTask.PlaceholderFinish) return false;

            return ret;
        }

        public bool HasBaseline
        {
            get
            {
                // Both baseline dates must differ from DateTime.MinValue; a task with only one of
                // them set has no baseline.
                bool bRet = (DateTime)BaselineStart != DateTime.MinValue && (DateTime)BaselineFinish != DateTime.MinValue;
                return bRet;
            }
        }

        /// <summary>
        /// The X of the progress-line point is ProgressLineStart.Middle.X plus an offset, and Y is
        /// Middle.Y. For a normal task the offset is the metric percent complete times mWidth, and
        /// a result of -1 before the task starts moves the point left by mWidth. For a milestone
        /// the offset is the metric start times mWidth, rounded up to a whole multiple of
        /// mUnitSize. For example, 45 with a unit of 20 gives 2.25, which rounds up to 3 and yields
        /// 60; exactly 40 stays 40.
        /// </summary>
        internal MPPPointF GetProgressLineStart(MPPFile mFile, DateTime mDate, ViewData mView, float mWidth, float mUnitSize)
        {
            double f;
			if( !Milestone.Bool) f = GetMetricPercentCompleteForDate(mDate, mView) * mWidth;
			else
			{
				double x = ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value) * mWidth;
				double x1 = ((int)(x / mUnitSize) + ((int)(x / mUnitSize) == (x / mUnitSize) ? 0 : 1)) * mUnitSize;
				f = (int)x1;
			}
            return new MPPPointF((float)(ProgressLineStart.Middle.X + f), ProgressLineStart.Middle.Y);
        }

        /// <summary>
        /// Counts the days from the task's start day through mDate, counting both days, and turns
        /// them into a linear percentage of the duration. That percentage is capped at the task's
        /// PercentComplete and then scaled onto the task's metric span. For example, a duration of
        /// 10 with mDate on the start day gives 1 day and 10%; if the task is 30% complete this
        /// stays 10%, and a span of 5 gives 0.5. Any exception, such as a zero duration in the
        /// decimal division, returns 0.
        /// </summary>
        public double GetMetricPercentCompleteForDate(DateTime mDate, ViewData mView)
        {
            double f = 0;
            try
            {
                MPPDate mStart = ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                MPPDuration mDuration = ProgressLineStart.Duration(mView.ProgressLines.ProgressLinesRelationTo.Value);
                // Starting at midnight means the task's time of day cannot shorten the day count.
                DateTime mTaskStart = new DateTime(mStart.Date.Year, mStart.Date.Month, mStart.Date.Day, 00, 00, 00);
                // The last representable date yields 0 here, as it has no next day; other dates
                // go on to the next-day step below.
                if(mDate.Date == DateTime.MaxValue.Date) return 0;
                // Adding a day makes mDate itself count, so mDate on the start day gives 1 and not
                // 0.
                DateTime mCurrent = mDate.Date.AddDays(1);
                int iDays = (mCurrent - mTaskStart).Days;
                // A date before the start day returns -1, not a percentage.
                if (iDays < 0) f = -1;
                else
                {
                    decimal k = (new decimal(100) / mDuration.Duration) * iDays;
                    if (PercentComplete.Percent < k) k = PercentComplete.Percent;
                    double metricStart = ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value);
                    double metricFinish = ProgressLineStart.MetricFinish(mView.ProgressLines.ProgressLinesRelationTo.Value);

                    double vRet = (metricFinish - metricStart) * ((double)k) / 100d;
                    // vRet is added to the start as days. The gap from that date to the next
                    // working date is then added, so the result moves past non-working time.
                    DateTime dt = ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value).Date.AddDays(vRet);
                    vRet += ParentFile.GetProjectCalendar().getNextWorkingDate(dt).Subtract(dt).TotalDays;
                    f = vRet;
                }
            }
            catch (Exception)
            {
            }
            return f;
        }

        /// <summary>
        /// Sets m_Standard only from bar styles on row 0, because i stays 0. The first matching
        /// style with Standard above 0 stores its value. A second matching style, a matching style
        /// with Standard of 0 or less, or a custom bar style from the task's format sets it to 0
        /// and ends the method. If no style matches, m_Standard keeps the value it already had.
        /// Both bar-text lengths are reset to -1 before the loop.
        /// </summary>
        public void SetStandard(MPPFile mFile, ViewData mView)
        {
            float zm = 100F;
            float mUnit = 100F;

            MPPPoint mOffset = new MPPPoint();
            int i = 0;
            if (mView == null) return;
            if (IsNull) return;
            if (mView.ScreenType != ScreenTypes.GANTT_CHART) return;
            if (mView.BarStyles == null) return;


            ArrayList mBarStyles = mView.BarStyles;
            TextStyle[] mTextStyles = mView.TextStyles;
            // The task's format for this view is looked up by view name and may be null; only its
            // bar styles are used.
            Format mFormat = (Format)this.Styles[mView.Name];

            #region SetStandart
            LeftBarTextLength = RightBarTextLength = -1;
            foreach (BarStyleGanttChart mLoop in mBarStyles)
            {

				if( mLoop.Style_Row != i) continue;

                if (!CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks)) continue;


				// Summaries that are collapsed are skipped when the layout both always rolls up
				// and hides rollups.
				if( mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && Summary.Bool && Collapsed)
				{
					continue;
				}

                double DrawStart, DrawFinish;
                // Styles for which SetDrawStartFinish returns false give no span and are skipped.
                if (!SetDrawStartFinish(this, out DrawStart, out DrawFinish, mLoop.Style_From, mLoop.Style_To, zm, true)) continue;

                // Bar_Type 2 styles count only when the layout shows splits.
                if (mLoop.Bar_Type == 2)
                    if (mView.GLayout.ShowSplit == false) continue;

                // The first non-null custom bar style with the same Bar_Type wins, and its
                // presence alone sets m_Standard to 0.
                BarStyleGanttChartEx mBarCustom = null;
                if( mFormat != null && mFormat.HasBarStyles)
                {
                    foreach (BarStyleGanttChartEx mLoopBarCustom in mFormat.BarStyles)
                    {
                        if (mLoopBarCustom == null) continue;
                        if (mLoopBarCustom.Bar_Type == mLoop.Bar_Type)
                        {
                            mBarCustom = mLoopBarCustom;
                            break;
                        }
                    }
                }

                TextStyle bTextLeft, bTextRight, bTextInside, bTextAbove, bTextBelow;
                bTextLeft = mTextStyles[8];
                bTextRight = mTextStyles[12];
                bTextInside = mTextStyles[9];
                bTextAbove = mTextStyles[10];
                bTextBelow = mTextStyles[11];

                if (mBarCustom != null)
                {
					m_Standard = 0;

                    return;
                }
                else
                {
                    if (mLoop.Standard > 0)
                    {
						if( m_Standard == 0)
						{
							m_Standard = mLoop.Standard;
						}
						else
						{
							m_Standard = 0;
							return;
						}
                        
                    }
                    else
                    {
						m_Standard = 0;
                        return;
                    }
                }

            } 
            #endregion
        }

        /// <summary>
        /// Uses the first style on mRow that applies to the task and whose from and to codes are 35
        /// to 35 or 35 to 36. The returned point is mOffset plus the bar start in pixels, with Y at
        /// half the bar height. Milestones start at 0, and other tasks at metric start times
        /// mWidth. It returns false with a zero point when no style matches.
        /// </summary>
        public bool GetTaskStartPoint(MPPFile mFile, ViewData mView, float mWidth, MPPPoint mOffset, int mRow, float mUnitSize, out MPPPoint mOffsetRet)
        {
            bool bRet = false;
            mOffsetRet = new MPPPoint();
			foreach (BarStyleGanttChart mLoop in mView.BarStyles)
			{
				if (mLoop.Style_Row != mRow) continue;
				if (!CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks)) continue;
				if (!(mLoop.Style_From == 35 && (mLoop.Style_To == 35 || mLoop.Style_To == 36))) continue;

				if (mView.GLayout.AlwaysRollup && mView.GLayout.HideRollup && Summary.Bool && Collapsed)
				{
					continue;
				}

				double f, fx;
                if(Milestone.Bool) f = 0;
				else
				{
                    fx = ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value);
                    f = fx * mWidth;
                }
				// With RoundBars on, a bottom tier unit value of 2 or more, and a task starting at
				// the file's default start time, X is rounded down to a whole unit. For example,
				// 45 with a unit of 20 becomes 40.
				if( mView.GLayout.RoundBars && (int)mView.Timescale.BottomTier.Units >= 2)
				{
					if( Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour && Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute) f = ((int)(f / mUnitSize)) * mUnitSize;
				}
				mOffsetRet.X = mOffset.X + (int)f;
				mOffsetRet.Y = mOffset.Y + mView.GLayout.BarHeight / 2;
				bRet = true;
				break;
			}
			return bRet;
        }

        /// <summary>
        /// Only Gantt views change anything. For each applicable style, the view's shape flags and
        /// link colour are written again, so the last style wins. Once a style ending at code 36
        /// has been used, later styles with other end codes are skipped, while later code-36 styles
        /// still overwrite the values. Styles whose show mask has bit 0x10000000 are skipped. Any
        /// exception is thrown again with the prefix "Link Color: ".
        /// </summary>
        public void SetLinksColor(MPPFile mFile, string mView)
        {

			if( IsNull ) return;

            ArrayList mBarStyles = mFile.Views[mView].BarStyles;
            Format mFormat = (Format)this.Styles[mView];

            ScreenTypes mScreenType = mFile.Views[mView].ScreenType;

            switch (mScreenType)
            {
				case ScreenTypes.GANTT_CHART:
					bool isMiddle = false;
					foreach (BarStyleGanttChart mLoop in mBarStyles)
					{
						if (CheckStyleGantt(this, mLoop.Style_ShowForTasks, mLoop.Style_HideForTasks))
						{
							BarStyleGanttChartEx mCustom = null;
							if( mFormat != null && mFormat.HasBarStyles)
							{
								foreach (BarStyleGanttChartEx mLoop2 in mFormat.BarStyles)
								{
									if (mLoop2 == null) continue;
									if (mLoop2.Bar_Type == mLoop.Bar_Type)
									{
										mCustom = mLoop2;
										break;
									}
								}
							}
							try
							{
								// The RGB setting always comes from the view's style, even when a
								// custom style supplies the colours.
								var isRGB = mLoop.Color_RGB;
                                if (!((mLoop.Style_ShowForTasks & 0x10000000) == 0x10000000))
								{
									double ShowStart, ShowFinish;
									if (!SetDrawStartFinish(this, out ShowStart, out ShowFinish, mLoop.Style_From, mLoop.Style_To, 1, true))
									{
										continue;
									}
									bool isBaseline = mLoop.Style_To == 36;
									if (isMiddle && !isBaseline) continue;
									isMiddle |= isBaseline;

									// Old entries for this view are removed first, so that the
									// LinkRow.Add below does not meet a key that is already there.
									if (LinkColor.ContainsKey(mView)) LinkColor.Remove(mView);
									if (LinkRow.Contains(mView)) LinkRow.Remove(mView);

									if (Metrics.ShapeStart.ContainsKey(mView)) Metrics.ShapeStart.Remove(mView);
									if (Metrics.ShapeMiddle.ContainsKey(mView)) Metrics.ShapeMiddle.Remove(mView);
									if (Metrics.ShapeFinish.ContainsKey(mView)) Metrics.ShapeFinish.Remove(mView);

									// A shape counts as present when its code is above 0. The
									// colour comes from the middle shape, then the end shape, then
									// the start shape, and is black when none of them is present.
									if(mCustom != null)
									{
										Metrics.ShapeStart[mView] = mCustom.Start_Shape > 0 ? 1 : 0;
										Metrics.ShapeMiddle[mView] = mCustom.Middle_Shape > 0 ? 1 : 0;
										Metrics.ShapeFinish[mView] = mCustom.End_Shape > 0 ? 1 : 0;
										if (Metrics.ShapeMiddle[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mCustom.Middle_Color, isRGB);
										}
										else if (Metrics.ShapeFinish[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mCustom.End_Color, isRGB);
										}
										else if (Metrics.ShapeStart[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mCustom.Start_Color, isRGB);
										}
										else
										{
											LinkColor[mView] = MPPColor.Black;
										}
									}
									else
									{
										Metrics.ShapeStart[mView] = mLoop.Start_Shape > 0 ? 1 : 0;
										Metrics.ShapeMiddle[mView] = mLoop.Middle_Shape > 0 ? 1 : 0;
										Metrics.ShapeFinish[mView] = mLoop.End_Shape > 0 ? 1 : 0;
										if (Metrics.ShapeMiddle[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mLoop.Middle_Color, isRGB);
										}
										else if (Metrics.ShapeFinish[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mLoop.End_Color, isRGB);
										}
										else if (Metrics.ShapeStart[mView] > 0)
										{
											LinkColor[mView] = MPPColors.GetColor(mLoop.Start_Color, isRGB);
										}
										else
										{
											LinkColor[mView] = MPPColor.Black;
										}
									}

									// LinkColor has just been set on every branch, so the style's
									// row is recorded for each style used.
									if (LinkColor.ContainsKey(mView))
									{
										LinkRow.Add(mView, mLoop.Style_Row);
									}
                                }
							}
							catch (System.Exception ex)
							{
								throw new Exception("Link Color: " + ex.Message);
							}
						}
					}
					break;
            }
        }

        /// <summary>
        /// Returns a custom generated string of the current task containing important information
        /// </summary>
        public override string ToString()
        {
            // For example, ID 5, UniqueID 12 and name Design give "[ID: 5; UniqueID: 12; Name:
            // Design".
            System.Text.StringBuilder SB = new System.Text.StringBuilder();
            SB.Append("[ID: "); SB.Append(this.ID);
            SB.Append("; UniqueID: "); SB.Append(this.UniqueID);
            SB.Append("; Name: "); SB.Append(this.Name);
            return SB.ToString();
        }


        /// <summary>
        /// A top-level task gets the file's child count plus one, then ".0"; with 3 children this
        /// is "4.0". A child takes its parent's WBS, cuts it at the last ".0", and adds "." and the
        /// parent's child count plus one. For example, parent "4.0" with 2 children gives "4.3".
        /// The counts are read as they are when the method is called.
        /// </summary>
        internal void generateWBS(Task parent)
        {
            string newwbs = "";
            if (parent == null)
            {
                newwbs = Convert.ToString(ParentFile.ChildTaskCount + 1) + ".0";
            }
            else
            {
                newwbs = parent.WBS;
                int last = newwbs.LastIndexOf(".0");
                if (last != -1)
                {
                    newwbs = newwbs.Substring(0, last);
                }
                newwbs += "." + (parent.ChildTaskCount + 1).ToString();
            }
            m_ComputedWBS = newwbs;
        }

        /// <summary>
        /// For a top-level task, level 0 gives "0". At other levels, the task counts the non-null
        /// tasks at the same level that come before its UniqueID in AllTasks and adds one. For
        /// example, two such tasks give "3", and a task not found in AllTasks counts all of them. A
        /// child counts its parent's non-null children and adds one, giving "2.3" under "2", or
        /// just "3" under "0". The outline number also becomes the WBS when no WBS was computed.
        /// </summary>
        internal void generateOutlineNumber(MPPFile file, Task parent)
        {
            string outlineNumber = "";
            if (parent == null)
            {
                outlineNumber = this.OutlineLevel.ToString();
                if (OutlineLevel > 0)
                {
                    int ct = 0;
                    for (int i = 0; i < file.AllTasks.Count; i++)
                    {
                        Task t = (Task)file.AllTasks[i];
                        if (t.OutlineLevel == this.OutlineLevel)
                        {
                            if (t.UniqueID == UniqueID) break;
                            if (t.IsNull == false) ct++;
                        }
                    }
                    ct++;
                    outlineNumber = ct.ToString();
                }
            }
            else
            {
                int ct = 0;
                for (int i = 0; i < parent.ChildTasks.Count; i++)
                {
                    if (parent.ChildTasks[i].IsNull == false) ct++;
                }
                ct++;
                if (parent.OutlineNumber == "0") outlineNumber = ct.ToString();
                else outlineNumber = parent.OutlineNumber + "." + ct.ToString();
            }
            this.OutlineNumber = outlineNumber;
            if (string.IsNullOrEmpty(m_ComputedWBS))
            {
                m_ComputedWBS = outlineNumber;
            }
        }

        /// <summary>
        /// Reports the runtime type of the field's current value, not a declared type, so a field
        /// whose value is null reports object.
        /// </summary>
        public Type GetTaskFieldType(int fieldid)
        {
            var value = MPPFields.GetTaskPropertyValue(fieldid, this);
            if (value == null) return typeof(object);
            return value.GetType();
        }
    }
}
