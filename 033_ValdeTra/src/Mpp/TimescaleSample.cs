/*
 * Holds one timescale label choice: an ID and the example text shown for it. The text is either
 * given directly, or built by rendering consecutive values of the unit through
 * MPPDatePattern.GetTimescaleText and adding an ellipsis and suffix words.
 */
using ValdeTra.Support.Collections;
using System;
using System.Resources;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// ToString returns Text, so a sample shows as its example text wherever it is converted to a
    /// string.
    /// </summary>
    public class TimescaleSample
    {
        internal String Text;
        public int ID;

        public TimescaleSample(MPPDatePattern mDatePattern, int mID, String mText, int mCount, bool mFromStart, bool mFromEnd, bool mDayOfYear, DateTime mDate, DateTime mStart, DateTime mFinish, UnitsTypes mUnitType, int mRealCount)
        {
            Init(mDatePattern, mID, mText, mCount, mFromStart, mFromEnd, mDayOfYear, mDate, mStart, mFinish, mUnitType, mRealCount);
        }

        /// <summary>
        /// Uses the rendered count as the real count, so the ellipsis appears exactly when more
        /// than one value is rendered.
        /// </summary>
        public TimescaleSample(MPPDatePattern mDatePattern, int mID, String mText, int mCount, bool mFromStart, bool mFromEnd, bool mDayOfYear, DateTime mDate, DateTime mStart, DateTime mFinish, UnitsTypes mUnitType)
        {
            Init(mDatePattern, mID, mText, mCount, mFromStart, mFromEnd, mDayOfYear, mDate, mStart, mFinish, mUnitType, mCount);
        }

        /// <summary>
        /// Text given by the caller is kept as is, and every other argument is ignored. Otherwise
        /// the first value is rendered at mDate, then mCount - 1 more, each one unit later, joined
        /// by ', '. Example: Hours, count 3, from start gives v0, v1, v2, ', ...', a space, then
        /// FromStart.
        /// </summary>
        internal void Init(MPPDatePattern mDatePattern, int mID, String mText, int mCount, bool mFromStart, bool mFromEnd, bool mDayOfYear, DateTime mDate, DateTime mStart, DateTime mFinish, UnitsTypes mUnitType, int mRealCount)
        {
            ID = mID;
            Text = mText;
            if (mText == null)
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder();
                result.Append(mDatePattern.GetTimescaleText(ID, mDate, mStart, mFinish));
                // mDate is a DateTime value, so advancing it here does not change the caller's
                // variable.
                for (int i = 1; i < mCount; i++)
                {
                    result.Append(", ");
                    // A unit not listed leaves mDate unchanged, so the same value is repeated.
                    switch (mUnitType)
                    {
                        case UnitsTypes.Minutes: mDate = mDate.AddMinutes(1); break;
                        case UnitsTypes.Hours: mDate = mDate.AddHours(1); break;
                        case UnitsTypes.Days: mDate = mDate.AddDays(1); break;
                        case UnitsTypes.Weeks: mDate = mDate.AddDays(7); break;
                        case UnitsTypes.ThirdsOfMonths: mDate = mDate.AddDays(1 + 9); break;
                        case UnitsTypes.Months: mDate = mDate.AddMonths(1); break;
                        case UnitsTypes.Quarters: mDate = mDate.AddMonths(3); break;
                        case UnitsTypes.HalfYears: mDate = mDate.AddMonths(6); break;
                        case UnitsTypes.Years: mDate = mDate.AddYears(1); break;
                    }
                    result.Append(mDatePattern.GetTimescaleText(ID, mDate, mStart, mFinish));
                }
                if (mRealCount > 1) result.Append(", ...");
                if (mFromStart)
                {
                    result.Append(" ");
                    result.Append(mDatePattern.FromStart);
                }
                if (mFromEnd)
                {
                    result.Append(" ");
                    result.Append(mDatePattern.FromEnd);
                }
                // Suffixes are added in a fixed order, FromStart, then FromEnd, then DayOfYear,
                // each after one space.
                if (mDayOfYear)
                {
                    result.Append(" ");
                    result.Append(mDatePattern.DayOfYear);
                }
                Text = result.ToString();
            }
        }

        public override String ToString()
        {
            return Text;
        }
    }
}
