using System;
using System.Collections.Generic;
using System.Linq;
using Velvario.CommonAppLogic.Useful;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;


namespace Velvario.CommonAppLogic
{
    /// <summary>
    /// methods to generate a view model for the timescale view
    /// this class generates non visual representation for the selected timescale in the view
    /// the returned view model could be used by top tier, middle tier and bottom tier
    /// </summary>
    public class TimescaleViewModel : IViewModel
    {
        /// <summary>
        /// generate view model for the view tiers
        /// </summary>
        /// <param name="mppFile">the  mppfile containing date</param>
        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            // Uses the timescale of the active view, so the result matches the stored view
            // settings rather than any custom set.
            return generateViewModelPackageForTimescale(mppFile, mppFile.ActiveViewData.Timescale);
        }

        /// <summary>
        /// takes a date and known the selected timescale it returns the adequstate offset
        /// </summary>
        /// <param name="dateStatus"> a date wich is a factor of {year,month,week,day,hour}</param>
        /// <param name="mppFile">used mppfile</param>
        /// <param name="timescale">the selected timescale</param>
        /// <returns> the offset of the date from the start of the timescale</returns>
        public static float getOffsetForDate(DateTime dateStatus, MPPFile mppFile, Timescale timescale)
        {
            // Offsets are measured from the corrected earliest start, the same origin the tier
            // labels use, so dates and cells line up.
            DateTime startDate;
            startDate = Utils.CorrectStartDate(mppFile.EarliestStart, mppFile.ActiveViewData.Timescale);

            float unitSize;
            // When the bottom tier is hidden the middle tier defines one cell, matching the cell
            // used for the labels.
            Timescale.Tier usedTier = mppFile.ActiveViewData.Timescale.BottomTier;
            if (!mppFile.ActiveViewData.Timescale.ShowBottomTier)
                usedTier = mppFile.ActiveViewData.Timescale.MiddleTier;
            // make exceptions for usage screens
            if ((mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE_USAGE) || (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK_USAGE)) //Screen 14 and 15 are for task usage and resource usage
                unitSize = 50 * timescale.Size / 100;
            else
                unitSize = Utils.GetUnitSize(timescale, mppFile.DatePattern, 100);

            // One cell spans Count units of the used tier, for example 1 week or 2 days, and its
            // tick length is the divisor below.
            DateTime endTime = Utils.AddUnit(startDate, usedTier.Units, usedTier.Count);

            //ticks since the start scaled to the unit size
            return ((dateStatus - startDate).Ticks * unitSize) / (endTime - startDate).Ticks;
        }

        /// <summary>
        /// Inverse of getOffsetForDate; the returned date is rounded down to the whole hour.
        /// </summary>
        public static DateTime getDateForOfset(float offset, MPPFile mppFile, Timescale timescale)
        {
            Timescale.Tier usedTier = mppFile.ActiveViewData.Timescale.BottomTier;
            if (!mppFile.ActiveViewData.Timescale.ShowBottomTier)
                usedTier = mppFile.ActiveViewData.Timescale.MiddleTier;

            DateTime start = Utils.CorrectStartDate(mppFile.EarliestStart, mppFile.ActiveViewData.Timescale);

            // The step is the width of one day in view units, so the offset divided by it gives
            // the number of days to add.
            float oneCellUnit = Utils.GetStep(mppFile.ActiveViewData.Timescale, mppFile.DatePattern, usedTier.Units, mppFile.ActiveViewData.Timescale.Size, usedTier.Count, usedTier.Units == mppFile.ActiveViewData.Timescale.MiddleTier.Units && usedTier.Count == mppFile.ActiveViewData.Timescale.MiddleTier.Count, 100);//one day
            start = start.AddDays(offset / oneCellUnit);
            // Drops minutes and seconds so that nearby offsets map to the same hour.
            start = new DateTime(start.Year, start.Month, start.Day, start.Hour, 0, 0);
            return start;
        }

        /// <summary>
        /// generates a view model for a custom set of the timescale properties
        /// </summary>
        /// <param name="mppFile"> the file</param>
        /// <param name="tiers"> the tiers</param>
        /// <param name="topU">the top tier units</param>
        /// <param name="topC"> the top tier count</param>
        /// <param name="middleU"> the middle tier units</param>
        /// <param name="middleC"> the middle tier count</param>
        /// <param name="bottomU"> the bottom tier units</param>
        /// <param name="bottomC"> the bottom tier count</param>
        /// <param name="size"> the size of the timescale units</param>
        /// <returns> the view model</returns>
        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile, int tiers, UnitsTypes topU, int topC, UnitsTypes middleU, int middleC, UnitsTypes bottomU, int bottomC, int size)
        {
            // Starts from the default timescale; negative or zero arguments keep the default for
            // that property.
            Timescale timescale = new Timescale();

            // A tier's units and count are applied only when that many tiers are shown, so hidden
            // tiers keep their defaults.
            if (tiers > 0) timescale.Show = tiers;
            if (size > 0) timescale.Size = size;
            if (tiers > 1)
            {
                if (middleU >= 0)
                    timescale.MiddleTier.Units = middleU;
                if (middleC >= 0)
                    timescale.MiddleTier.Count = middleC;
            }
            if (tiers > 0)
            {
                if (bottomU >= 0)
                    timescale.BottomTier.Units = bottomU;
                if (bottomC >= 0)
                    timescale.BottomTier.Count = bottomC;
            }
            if (tiers > 2)
            {
                if (topU >= 0)
                    timescale.TopTier.Units = topU;
                if (topC >= 0)
                    timescale.TopTier.Count = topC;
            }

            // Repair runs before the labels are chosen, because the labels depend on the final
            // units of each tier.
            timescale.Repair();
            timescale.BottomTier.Label = mppFile.DatePattern.GetTimescaleDefaultID(1, timescale.BottomTier.Units);
            timescale.MiddleTier.Label = mppFile.DatePattern.GetTimescaleDefaultID(2, timescale.MiddleTier.Units);
            timescale.TopTier.Label = mppFile.DatePattern.GetTimescaleDefaultID(3, timescale.TopTier.Units);

            return generateViewModelPackageForTimescale(mppFile, timescale);
        }

        /// <summary>
        /// Fills the label lists for each shown tier until the running offset reaches width, so
        /// width must be set first.
        /// </summary>
        private IViewModelPackage generateViewModelPackageForTimescale(MPPFile mppFile, Timescale timescale)
        {

            // The value -1 marks width as not yet set; without a width the label loops below would
            // have no bound.
            if (width == -1)
            {
                throw new ArgumentException("set the  width propery first");
            }

            Timescale.Tier usedTier = mppFile.ActiveViewData.Timescale.BottomTier;
            if (!(mppFile.ActiveViewData.Timescale.ShowBottomTier))
                usedTier = mppFile.ActiveViewData.Timescale.MiddleTier;

            TimescaleViewModelPackage viewModel = new TimescaleViewModelPackage();
            viewModel.tiers = timescale.Show;

            DateTime startDate;

            startDate = Utils.CorrectStartDate(mppFile.EarliestStart, mppFile.ActiveViewData.Timescale);

            float unitSize;
            // make exceptions for usage screens
            if ((mppFile.ActiveViewData.ScreenType == ScreenTypes.RESOURCE_USAGE) || (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK_USAGE)) //Screen 14 and 15 are for task usage and resource usage
                unitSize = 50 * timescale.Size / 100;
            else
                unitSize = Utils.GetUnitSize(timescale, mppFile.DatePattern, 100);

            DateTime endTime = Utils.AddUnit(startDate, usedTier.Units, usedTier.Count);
            // Tick length of one bottom-level cell; every other tier is scaled against it.
            long listUnitSize = endTime.Ticks - startDate.Ticks;

            if (timescale.Show > 2)
            {
                DateTime start = startDate;
                float step = 0;
                DateTime endTime1 = Utils.AddUnit(start, timescale.TopTier.Units, timescale.TopTier.Count);
                long topUnitSize = endTime1.Ticks - start.Ticks;
                // Tick division is done in floating point, so a tier that is not a whole number
                // of cells keeps its fraction. For example, a top-tier week over day cells
                // gives 7 times unitSize.
                step = (float)topUnitSize / (float)listUnitSize * unitSize;

                // The first label starts at the first tier boundary after the chart start. The
                // offset is the gap before it, which may be a partial cell.
                start = Utils.SetStartCount(startDate, timescale.TopTier.Units, timescale.MiddleYearStartMonth, timescale.WeekStart, timescale.TopTier.Count);
                start = Utils.AddUnit(start, timescale.TopTier.Units, timescale.TopTier.Count);

                // This division is in floating point, so a partial cell is kept in the gap.
                float offset = (float)(start.Ticks - startDate.Ticks) / (float)listUnitSize * unitSize;

                viewModel.topTierOffset = offset;
                viewModel.topTierCells = new List<string>();
                viewModel.topStep = step;
                // Emits one label per tier unit until the row is filled; a step of 0 would never
                // end this loop.
                while (offset < width)
                {
                    String label = mppFile.DatePattern.GetTimescaleText(timescale.TopTier.Label, start, mppFile.EarliestStart, mppFile.ProjectHeader.FinishDate);
                    viewModel.topTierCells.Add(label);
                    offset += step;
                    endTime1 = Utils.AddUnit(start, timescale.TopTier.Units, timescale.TopTier.Count);
                    start = endTime1;
                }
            }

            if (timescale.Show > 1)
            {
                DateTime start = startDate;
                float step = 0;
                DateTime endTime1 = Utils.AddUnit(start, timescale.MiddleTier.Units, timescale.MiddleTier.Count);
                long middleUnitSize = endTime1.Ticks - start.Ticks;
                step = (float)middleUnitSize / (float)listUnitSize * unitSize;

                start = Utils.SetStartCount(startDate, timescale.MiddleTier.Units, timescale.MiddleYearStartMonth, timescale.WeekStart, timescale.MiddleTier.Count);
                start = Utils.AddUnit(start, timescale.MiddleTier.Units, timescale.MiddleTier.Count);

                float offset = (float)(start.Ticks - startDate.Ticks) / (float)listUnitSize * unitSize;
                viewModel.middleTierOffset = offset;
                viewModel.middleTierCells = new List<string>();
                viewModel.middleStep = step;
                while (offset < width)
                {
                    String label = mppFile.DatePattern.GetTimescaleText(timescale.MiddleTier.Label, start, mppFile.EarliestStart, mppFile.ProjectHeader.FinishDate);
                    viewModel.middleTierCells.Add(label);
                    offset += step;
                    endTime1 = Utils.AddUnit(start, timescale.MiddleTier.Units, timescale.MiddleTier.Count);
                    start = endTime1;
                }
            }

            // Bottom labels start exactly at the chart start with no offset, and each one is one
            // cell wide.
            if (timescale.Show > 0)
            {
                DateTime start;
                start = startDate;
                float offset = 0;
                viewModel.bottomTierCells = new List<string>();
                viewModel.bottomStep = unitSize;
                while (offset < width)
                {
                    String label = mppFile.DatePattern.GetTimescaleText(usedTier.Label, start, mppFile.EarliestStart, mppFile.ProjectHeader.FinishDate);

                    viewModel.bottomTierCells.Add(label);
                    offset += unitSize;
                    start = Utils.AddUnit(start, usedTier.Units, usedTier.Count);
                }
            }
            return viewModel;
        }



        /// <summary>
        /// Set by the caller before generating; the usage chart sets it to columnCount times step.
        /// </summary>
        public int width = -1;
    }

    public class TimescaleViewModelPackage : IViewModelPackage
    {
        public int tiers;

        public float topStep = 0;
        public float middleStep = 0;
        public float bottomStep = 0;

        public List<string> topTierCells;
        public List<string> middleTierCells;
        public List<string> bottomTierCells;

        public float topTierOffset = 0;
        public float middleTierOffset = 0;
    }
}
