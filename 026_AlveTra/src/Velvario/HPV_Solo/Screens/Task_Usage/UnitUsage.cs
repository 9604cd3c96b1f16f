/*
 * Keeps the date anchor and unit indexes that time-scale the task usage grid. ChangeDate moves
 * hDate forward or back by a number of bottom-tier units, and Zoom only holds a reference to one
 * UnitUsage.
 */
using System;
using ValdeTra.Mpp;
using AlveTra.Screens;
using ValdeTra.Support.Collections;


namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    public class UnitUsage
    {
        internal DateTime hDate;
        /// <summary>
        /// Index 3 selects days in ChangeDate. 2 is weeks, 1 is months and 0 is years.
        /// </summary>
        private int m_bottomUnitsIndex = 3;
        private int m_topUnitsIndex = 2;
        internal int height;
        internal int width;
        MPPFile mFile;
        private bool nonWorkingEnabled;
        int m_sizeIndex = 0;

        /// <summary>
        /// Example: with bottomUnitsIndex 2 and step -2, hDate moves back 14 days. A result outside
        /// the DateTime range throws, the exception is swallowed, and hDate stays unchanged.
        /// </summary>
        public void ChangeDate(int step)   //adds (substract) zoom size
    	{   
		    try
            {
                if (step == 0) return;
                // bottomUnitsIndex returns m_bottomUnitsIndex, which is set only by its
                // initializer, so the shown code always steps in days.
                switch (bottomUnitsIndex)
                {
                    case 3:   //minutesPerDay:
                        hDate = hDate.AddDays((double)step);
                        break;
                    case 2:   //minutesPerWeek:
                        hDate = hDate.AddDays((double)(step * 7));
                        break;
                    case 1:   //minutesPerMonth:
                        hDate = hDate.AddMonths(step);
                        break;
                    case 0:   //minutesPerYear:
                        hDate = hDate.AddYears(step);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                //ignore
            }
    	}

        public UnitUsage(MPPFile mFile, DateTime startDate, bool nonWorkingEnabled)
        {
            this.mFile = mFile;
            // A default DateTime, with 0 ticks, is replaced by the current time.
            if (startDate.Ticks == 0)
		        startDate = DateTime.Now;
	    
	        // Building from Ticks leaves the new value with an unspecified Kind.
	        hDate = new DateTime(startDate.Ticks);
	        this.nonWorkingEnabled = nonWorkingEnabled;
            
        }

        public int bottomUnitsIndex
        {
            get {
                return m_bottomUnitsIndex;
            }
            set {
            }
        }

        public int topUnitsIndex
        {
            get
            {
                return m_topUnitsIndex;
            }
            set
            {
            }
        }

        public int sizeIndex{
            get {
                return m_sizeIndex;
            }
            set {
                m_sizeIndex = value;
            }
        }
    }

    /// <summary>
    /// Holds the UnitUsage whose dates and unit indexes it works from.
    /// </summary>
    public class Zoom
    {
        private UnitUsage unit;
        
        public Zoom(UnitUsage unit)
        {
            this.unit = unit;
        }
    }
}
