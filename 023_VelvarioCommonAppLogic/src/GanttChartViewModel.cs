/*
 * Turns an MPP file's active view into drawing data for a Gantt chart: bars for the non-hidden
 * tasks in leftGridTasks, links between them, merged non-working bands, vertical separators and a
 * timescale package. Bars are built first because their right edges and right-hand text set the
 * chart width. That width then bounds how many timescale cells are scanned for non-working time
 * and where separators stop, and it is handed to the timescale view model last. Cell size comes
 * from the bottom timescale tier, or from the middle tier when the bottom one is hidden.
 */
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Velvario.CommonAppLogic
{
    public class GanttChartViewModel : IViewModel
    {
        /// <summary>
        /// When true, each visible task gets one GanttBarViewModelPackage in package.bars; when
        /// false, one GanttBarsViewModelPackage in package.allBars, whose first bar is used for
        /// width and links.
        /// </summary>
        public bool OnlyOneBar
        {
            get; set;
        }  = true;

        public TimescaleViewModel timescaleViewModel;
        private MPPFile mppFile;

        /// <summary>
        /// Must be set before GenerateViewModelPackage or it throws; bar indices follow this list's
        /// order.
        /// </summary>
        public List<Task> leftGridTasks;

        public ITextMeasureProvider textMeasureProvider;
        /// <summary>
        /// Lower bound in pixels for the chart width; bars can only extend it.
        /// </summary>
        public int minWidth;

        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            // Both inputs are checked before any state changes, so a failed call leaves the
            // mppFile field untouched.
            if (leftGridTasks == null)
            {
                throw new ArgumentException("set the  leftGridTasks propery first");
            }
            if (textMeasureProvider == null)
            {
                throw new ArgumentException("set the textMeasureProvider property first - this is necessary for including the text attached to the right of bars when determining the with of the gantt and timescale");
            }
            this.mppFile = mppFile;
            GanttChartViewModelPackage package = new GanttChartViewModelPackage();

            // first let's take care of the Timescale, and the vertical lines that it might dictate
            Timescale.Tier tier = mppFile.ActiveViewData.Timescale.BottomTier;
            if (!mppFile.ActiveViewData.Timescale.ShowBottomTier)
            {
                tier = mppFile.ActiveViewData.Timescale.MiddleTier;
            }
            float tierWidth = CommonAppLogic.Useful.Utils.GetStep(mppFile.ActiveViewData.Timescale, mppFile.DatePattern, tier.Units, mppFile.ActiveViewData.Timescale.Size, tier.Count, mppFile.ActiveViewData.Timescale.Same, 100);
            // ganttStart is the corrected left edge of the chart, while firstTask keeps the raw
            // earliest start; both go to every bar constructor.
            DateTime ganttStart = CommonAppLogic.Useful.Utils.CorrectStartDate(mppFile.EarliestStart, mppFile.ActiveViewData.Timescale);
            DateTime firstTask = mppFile.EarliestStart;

            // Maps each visible task to its index in whichever of bars or allBars this call fills;
            // the link pass finds bars through it and skips successors missing from it.
            Dictionary<Task, int> barMap = new Dictionary<Task, int>();
            int dynWidth = minWidth;

            // workingHours holds information about how much (as a fraction of the time interval) of the task can be worked, in any given day of the week, based purely on calendar
            Dictionary<MPXCalendar, Tuple<double, double>> workingHours = new Dictionary<MPXCalendar, Tuple<double, double>>();

            // build the bars
            foreach (Task item in leftGridTasks)
            {
                if (!item.IsHidden)
                {
                    // These seeds for the min/max search reach the bar unchanged with minute
                    // units, or when the calendar has no day with a non-zero flag.
                    double dayMinWorkingHours = 1, dayMaxWorkingHours = 0;
                    if (tier.Units != UnitsTypes.minutes)
                    {
                        MPXCalendar cal = item.GetCalendar(false, false);
                        // Results are cached per calendar, so tasks sharing a calendar scan the
                        // week once per call.
                        if (workingHours.ContainsKey(cal))
                        {
                            dayMinWorkingHours = workingHours[cal].Item1;
                            dayMaxWorkingHours = workingHours[cal].Item2;
                        }
                        else
                        {
                            // Days are scanned 1 to 7 while Days is indexed 0 to 6; only days with
                            // a non-zero flag count.
                            for (int i = 1; i <= 7; ++i)
                            {
                                if (cal.Days[i - 1] != 0)
                                {
                                    MPXCalendarHours cs = cal.getCalendarHours(i);
                                    dayMinWorkingHours = Math.Min(((double)cs.GetMinValue().Hour) / 24, dayMinWorkingHours);
                                    // Hours become a fraction of a day, and the date part of the
                                    // latest end adds whole days. Example: hours 08:00 to 17:00
                                    // give min 8/24 ≈ 0.33 and max 17/24 ≈ 0.71; an end on day 2
                                    // adds 1, pushing max above 1.
                                    dayMaxWorkingHours = Math.Max(((double)cs.GetMaxValue().Hour) / 24 + cs.GetMaxValue().Day - 1, dayMaxWorkingHours);
                                }
                            }
                            workingHours[cal] = new Tuple<double, double>(dayMinWorkingHours, dayMaxWorkingHours);
                        }
                    }

                    GanttChartViewModelPackage.GanttBarViewModelPackage oneBarPackage = null;
                    if (OnlyOneBar)
                    {
                        GanttChartViewModelPackage.GanttBarViewModelPackage gbvm = new GanttChartViewModelPackage.GanttBarViewModelPackage(item, tierWidth, ganttStart, firstTask, dayMinWorkingHours, dayMaxWorkingHours);
                        // The index is read before Add, so it equals the new bar's position in
                        // bars.
                        barMap[item] = package.bars.Count;
                        package.bars.Add(gbvm);
                        oneBarPackage = gbvm;
                    }
                    else
                    {
                        GanttChartViewModelPackage.GanttBarsViewModelPackage gbvm = new GanttChartViewModelPackage.GanttBarsViewModelPackage(item, tierWidth, ganttStart, firstTask, dayMinWorkingHours, dayMaxWorkingHours);
                        barMap[item] = package.allBars.Count;
                        package.allBars.Add(gbvm);
                        // A multi-bar task with no bars is still mapped but adds nothing to width
                        // and gets no links.
                        if (gbvm.Bars.Count > 0)
                        {
                            oneBarPackage = gbvm.Bars[0];
                        }
                    }
                    if (oneBarPackage != null)
                    {
                        // Bar right edge plus a 10-pixel margin, then right-hand text plus another
                        // 10. Example: offset 120, width 40 and text 55 wide give 120+40+10+55+10
                        // = 235.
                        int measuredWidth = oneBarPackage.offset + oneBarPackage.width + 10;
                        if (!string.IsNullOrWhiteSpace(oneBarPackage.textBarRight))
                        {
                            measuredWidth += textMeasureProvider.measureText(oneBarPackage.textBarRight, null).Width + 10;
                        }
                        if (measuredWidth > dynWidth)
                        {
                            dynWidth = measuredWidth;
                        }
                    }
                }
            }

            package.width = dynWidth;

            // build the links
            foreach (Task task in barMap.Keys)
            {
                // A link needs both its source and its target shown with a bar, and the target
                // must be in barMap.
                if (task != null && !task.IsNull && task.Successors != null && !task.IsHidden && !task.HideBar)
                {
                    foreach (object rel in task.Successors)
                    {
                        MPPRelation relation = (MPPRelation)rel;
                        if (!relation.RelTask.IsNull
                            && !relation.RelTask.IsHidden
                            && !relation.RelTask.HideBar
                            && barMap.ContainsKey(relation.RelTask))
                        {
                            // Only the list this call filled is non-empty, so with OnlyOneBar
                            // unchanged during the call each relation yields at most one link;
                            // colour is looked up by active view name, defaulting to black.
                            if (package.bars.Count > 0)
                            {
                                package.links.Add(new GanttChartViewModelPackage.GanttLinkViewModelPackage()
                                {
                                    first = package.bars[barMap[task]],
                                    last = package.bars[barMap[relation.RelTask]],
                                    linkType = relation.Type,
                                    color = task.LinkColor.GetValueOrDefault(mppFile.ActiveViewData.Name, MPPColor.Black)
                                });
                            }
                            // In multi-bar mode links join each task's first bar and are skipped
                            // when either task has none.
                            if (package.allBars.Count > 0 && package.allBars[barMap[task]].Bars.Count > 0 && package.allBars[barMap[relation.RelTask]].Bars.Count > 0)
                            {
                                package.links.Add(new GanttChartViewModelPackage.GanttLinkViewModelPackage()
                                {
                                    first = package.allBars[barMap[task]].Bars[0],
                                    last = package.allBars[barMap[relation.RelTask]].Bars[0],
                                    linkType = relation.Type,
                                    color = task.LinkColor.GetValueOrDefault(mppFile.ActiveViewData.Name, MPPColor.Black)
                                });
                            }
                        }
                    }
                }
            }


            package.backgroundPackage = new GanttChartViewModelPackage.GanttBackgroundViewModelPackage();

            // build background
            Timescale currTimescale = mppFile.ActiveViewData.Timescale;

            package.backgroundPackage.pattern = currTimescale.Pattern;
            package.backgroundPackage.color = currTimescale.Color;
            
            // calc nonworking intervals
            float unitSize = CommonAppLogic.Useful.Utils.GetUnitSize(currTimescale, mppFile.DatePattern, 100);
            DateTime ganttStartPlusTierUnits = CommonAppLogic.Useful.Utils.AddUnit(ganttStart, tier.Units, tier.Count);
            // Tick length of one tier cell, used later to turn date differences into pixels.
            long ganttUnitLength = ganttStartPlusTierUnits.Ticks - ganttStart.Ticks;
            int runningNonWorkingOffset = 0;
            DateTime unitStart = ganttStart;
            DateTime unitEnd = ganttStart;
            bool HasBackgroundNonWorkingRepresentation = CommonAppLogic.Useful.Utils.HasBackgroundNonWorkingRepresentation(currTimescale);
            // cellWidth truncates unitSize to whole pixels and must be at least 1, or the division
            // below throws. Cells cover the width plus one: width 1000 and cell 30 give 1000/30+1
            // = 34 cells.
            int cellWidth = (int)unitSize;
            int unitsNo = dynWidth / cellWidth + 1;
            MPXCalendar timescaleCal = mppFile.getCalendarByUniqueID(currTimescale.Calendar);
            MPPRect previous = new MPPRect();
            for (int i = 0; i < unitsNo; i++)
            {
                // When Draw is 2 or more no bands are built, but the offset still advances.
                if (currTimescale.Draw < 2)
                {
                    unitStart = unitEnd;
                    unitEnd = CommonAppLogic.Useful.Utils.AddUnit(unitStart, tier.Units, tier.Count);
                    MPPRect nonworkingRect = new MPPRect();
                    if (timescaleCal != null)
                    {
                        // there is a calendar condition on the timescale, and we only mark the intervals that are explicitly definined as non-working in the calendar per se, not in addition to the weekly days
                        if (!timescaleCal.isWorkingRange(unitStart, unitEnd))
                        {
                            // Each band starts one pixel left of its cell and is one pixel wider,
                            // so neighbouring bands overlap and merge below.
                            nonworkingRect = new MPPRect(runningNonWorkingOffset - 1, 0, cellWidth + 1, 100);
                        }
                    }
                    else
                    {
                        // if there is no explicit calendar setting we compute the timescale on Sat and Sun, treat it as "sunday-saturday"
                        if (HasBackgroundNonWorkingRepresentation)
                        {
                            // let's model the same algorithm in the embedded task editor
                            if (unitStart.DayOfWeek == DayOfWeek.Saturday || unitStart.DayOfWeek == DayOfWeek.Sunday)
                            {
                                // if its a weekend then it a fortori not a working day
                                nonworkingRect = new MPPRect(runningNonWorkingOffset - 1, 0, cellWidth + 1, 100);
                            }
                            else if (tier.Units == UnitsTypes.minutes)
                            {
                                // this is only valid for the timescale range of a day no bigger than that - however this method is much better that what is shown on the Gantt chart right now
                                MPXCalendarHours calHours = mppFile.GetProjectCalendar().getCalHours(unitStart);
                                // A minute cell is non-working when its start lies in none of the
                                // three interval types of the project calendar for that day.
                                if (!calHours.IntervalContains(unitStart, IntervalType.type_1)
                                    && !calHours.IntervalContains(unitStart, IntervalType.type_2)
                                    && !calHours.IntervalContains(unitStart, IntervalType.type_3))
                                {
                                    nonworkingRect = new MPPRect(runningNonWorkingOffset - 1, 0, cellWidth + 1, 100);
                                }
                            }
                        }
                    }
                    // A band touching or overlapping the open band extends it; otherwise the open
                    // band is emitted as (left, right) and the new one opens. Example with
                    // 30-pixel cells: cells at 150 and 180 give bands 149–180 and 179–210, merged
                    // into 149–210.
                    if (!(nonworkingRect.Width == 0))
                    {
                        // in the next scenario we have two adjacent nonworking intervals, we need to merge them in one rectangle
                        if (previous.Width > 0 && previous.Right >= nonworkingRect.Left)
                        {
                            previous = new MPPRect(previous.Location, new MPPSize(nonworkingRect.Right - previous.Left, previous.Height));
                        }
                        else
                        {
                            if (previous.Width > 0)
                            {
                                package.backgroundPackage.nonworkingIntervalsOffsets.Add(new Tuple<int, int>(previous.Left, previous.Right));
                            }
                            previous = nonworkingRect;
                        }
                    }
                }

                // Advancing every cell, band or not, keeps bands aligned to cell positions.
                runningNonWorkingOffset += cellWidth;
            }
            // Emits the band still open when the scan ends.
            if (previous.Width > 0)
            {
                package.backgroundPackage.nonworkingIntervalsOffsets.Add(new Tuple<int, int>(previous.Left, previous.Right));
            }

            // calc the vertical lines
            DateTime ganttStart2 = ganttStart;
            Timescale.Tier scaleTier = currTimescale.MiddleTier;
            if (!currTimescale.ShowBottomTier)
            {
                // With the bottom tier hidden, separators follow one step of the next unit value
                // after the tier's units.
                scaleTier = new Timescale.Tier() { Units = tier.Units + 1, Count = 1 };
            }

            // The step is one tier cell's pixels scaled by how many tier spans fit in a scale
            // step, divided by the scale count. Example: daily tier count 1, cellWidth 30, weekly
            // scale count 1 give 30 × 7 / 1 = 210.
            float all = cellWidth * tier.Count;

            long unit_all_length = CommonAppLogic.Useful.Utils.AddUnit(ganttStart2, tier.Units, tier.Count).Ticks - ganttStart2.Ticks;
            DateTime set = ganttStart;
            DateTime addBS = CommonAppLogic.Useful.Utils.AddUnit(set, scaleTier.Units, scaleTier.Count);
            float dynWidthStep = 0;
            long unit_length = addBS.Ticks - set.Ticks;

            // unit_length / unit_all_length is taken in floats, so a fractional ratio is kept.
            dynWidthStep = all * ((float)unit_length / unit_all_length) / scaleTier.Count;
            // if strange or inconsistent timescale specifications fail to compute the increment (such as seminonths per month or quaterdays per year), we revert to trivial division
            if (dynWidthStep == 0)
            {
                // The fallback uses the unrounded unitSize and ganttUnitLength rather than
                // cellWidth.
                dynWidthStep = (float)unit_length / (float)ganttUnitLength * unitSize;
            }

            // draw vertical lines

            set = CommonAppLogic.Useful.Utils.SetStartCount(ganttStart, scaleTier.Units, currTimescale.MiddleYearStartMonth, currTimescale.WeekStart, scaleTier.Count);
            // SetStartCount's result moved on by one scale step is the date of the first
            // separator.
            set = CommonAppLogic.Useful.Utils.AddUnit(set, scaleTier.Units, scaleTier.Count);


            // This division is taken in floats, so a partial tier step counts toward the first
            // offset.
            float offset1 = (float)(set.Ticks - ganttStart.Ticks) / ganttUnitLength * unitSize;
            // Distance from ganttStart in tier cells times unitSize; e.g. two days after start
            // with a daily tier of count 1 and unitSize 30 gives 60.
            float offset = (float)offset1;


            // Separators are evenly spaced by dynWidthStep from the first, truncated to int, and
            // stop before dynWidth.
            while (offset < dynWidth)
            {
                addBS = CommonAppLogic.Useful.Utils.AddUnit(set, scaleTier.Units, 1);
                package.backgroundPackage.verticalSeparatorsOffsets.Add((int)offset);
                offset += dynWidthStep;

                set = addBS;
            }

            // now will draw the timescale
            timescaleViewModel.width = dynWidth;
            
            package.timescalePackage = timescaleViewModel.GenerateViewModelPackage(mppFile) as TimescaleViewModelPackage;
            return package;
        }
    }
}
