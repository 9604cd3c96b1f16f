using System;
namespace ValdeTra.Mpp
{
	
	
	/// <summary> Holds a duration or an amount of work together with its time unit.
	/// It converts raw Microsoft Project values into durations, converts
	/// durations between time units and to and from <code>TimeSpan</code> objects,
	/// and renders them as text.
	/// 
	/// </summary>
	public class MPXDuration
	{
		/// <summary> Retrieves the physical value of the duration as stored in MPP
		/// 
		/// </summary>
		internal virtual double MPPValue
		{
			// Only the constructors that take an MPP value set this. Every other instance reports
			// 0.
			get
			{
				return m_mppvalue;
			}
			
		}
		/// <summary> Retrieves the duration in days.  Note that if the duration
		/// is stored in months or years, this value is less accurate.
		/// 
		/// </summary>
		public virtual double Duration
		{
			get
			{
				return m_duration;
			}
			set
			{
				m_duration = value;
			}
			
		}
		/// <summary> Retrieves the duration in its native units.  Note that if the units're
		/// months or years this duration is less accurate.
		/// 
		/// </summary>
		public virtual int Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
			
		}

		/// <summary>
		/// A plain flag carried with the duration. No conversion, arithmetic or copy reads or
		/// passes it on.
		/// </summary>
		public bool Overallocated
		{
			get
			{
				return m_Overallocation;
			}
			
			set
			{
				m_Overallocation = value;
			}
		}
        
		
		private double m_mppvalue;
		private double m_duration;
		private int m_type;
		private bool m_Overallocation;
		
		/// <summary>
		/// Divisors for stored work values. Each one is the one above times 60, 8, 5 and 4, so a
		/// stored value counts thousandths of a minute. Example: 960000 stored in days gives 960000
		/// / 480000 = 2.
		/// </summary>
		private const double WORK_MINUTES = 1000;
		private const double WORK_HOURS = 60000;
		private const double WORK_DAYS = 480000;
		private const double WORK_WEEKS = 2400000;
		private const double WORK_MONTHS = 9600000;
		
		/// <summary>
		/// Calendar factors used for durations and conversions: a 24-hour day, a 7-day week, a
		/// 28-day month and a 365-day year.
		/// </summary>
		private const double MINUTES_PER_DAY = 1440;
		private const double HOURS_PER_DAY = 24;
		private const double DAYS_PER_WEEK = 7;
		private const double DAYS_PER_MONTH = 28;
		private const double DAYS_PER_YEAR = 365;

		/// <summary>
		/// Unit codes accepted in every switch alongside the TimeUnits constants. The two sets must
		/// not share a value, or the shared case labels will not compile.
		/// </summary>
		private const int MSProjectMinutes = 7;
		private const int MSProjectHours = 8;
		private const int MSProjectDays = 9;
		private const int MSProjectWeeks = 10;
		private const int MSProjectMonths = 11;
		private const int MSProjectYears = 12;
		
		public string ResourceMaterialLabel = "";
		/// <summary> Constructor which clones other durations.
		/// 
		/// </summary>
		/// <param name="duration">the duration which is to be copied.
		/// 
		/// </param>
        /// <seealso cref="Type">
		/// </seealso>
        /// <seealso cref="Duration">
		/// </seealso>
		public MPXDuration(MPXDuration duration)
		{
			// Only the amount and the unit are copied. The MPP value, the overallocation flag and
			// the material label keep their defaults. A null argument throws
			// NullReferenceException.
			m_duration = duration.m_duration;
			m_type = duration.m_type;
		}

		/// <summary> Constructor which sets the duration in double based formats.</summary>
		/// <param name="duration">The duration in double
		/// </param>
		/// <param name="type">type of duration measured as one of the duration fields of the
		/// TimeUnits class
		/// </param>
		public MPXDuration(double duration, int type)
		{
			m_duration = duration;
			m_type = type;
		}
		
		/// <summary> Constructor which sets the duration in integer based formats.</summary>
		/// <param name="duration">The duration in whole numbers
		/// </param>
		/// <param name="type">type of duration measured as one of the duration fields of the
		/// TimeUnits class
		/// </param>
		public MPXDuration(int duration, int type)
		{
			m_duration = duration;
			m_type = type;
		}
		
		/// <summary> Constructor of an MPXDuration object
		/// 
		/// </summary>
		/// <param name="_type">MPXDurations object can be measured in units found in TimeUnits
		/// </param>
		/// <param name="_mppvalue">MPXduration objects are stored as MPP values
		/// </param>
		/// <param name="_DurationType">whether the value is work or a duration
		/// </param>
        public MPXDuration(int _type, double _mppvalue, DurationType _DurationType)
        {
            m_mppvalue = _mppvalue;
            m_type = _type;
            
            // The raw value becomes the amount through either the work divisors or the calendar
            // divisors, chosen by DurationType. A unit that matches no case gives an amount of 0.
            if (_DurationType == DurationType.Work)
                m_duration = GetMPPWork(_mppvalue, _type);
            else
                m_duration = GetMPPDuration(_mppvalue, _type);
        }

		/// <summary>
		/// Stores all three values as given, with no conversion, so the caller must keep amount,
		/// unit and MPP value consistent.
		/// </summary>
		public MPXDuration(double _dur, int _type, double _mppvalue)
		{
			m_duration = _dur;
			m_mppvalue = _mppvalue;
			m_type = _type;
		}
		
		/// <summary> Constructs an MPXDuration from a duration amount and a time unit,
		/// appending the unit only when the amount does not already end with one.
		/// </summary>
		/// <param name="mFile">The MPPFile instance to which this duration belongs
		/// </param>
		/// <param name="dur">The Duration amount
		/// </param>
		/// <param name="dunit">The Duration Time Unit
		/// </param>
        /// <seealso cref="MPPFile">
		/// </seealso>
		/// <seealso cref="TimeUnit">
		/// </seealso>
		public MPXDuration(MPPFile mFile, System.String dur, System.String dunit)
		{
			// An amount ending in a digit has no unit yet, so dunit is appended after a space.
			// Otherwise the unit inside dur is used and dunit is ignored. An empty dur throws
			// IndexOutOfRangeException here.
			if (System.Char.IsDigit(dur[dur.Length - 1]))
				MPXDurationConstructor(mFile, dur + " " + dunit);
			else
				MPXDurationConstructor(mFile, dur);
		}
		
		/// <summary> generic MPXDuration constructor - uses dynamic units</summary>
		/// <param name="mFile">instance file</param>
		/// <param name="dur">duration including its time unit</param>
        /// <seealso cref="MPPFile">
		/// </seealso>
		/// <seealso cref="TimeUnit">
		/// </seealso>
		public MPXDuration(MPPFile mFile, System.String dur)
		{
			MPXDurationConstructor(mFile, dur);
		}
		
		/// <summary> Parses the amount and the time unit of a duration string.
		/// 
		/// </summary>
		/// <param name="mFile">current MPPFile for which durations are being computed
		/// </param>
		/// <param name="dur">string containing duration
		/// </param>
        /// <seealso cref="MPPFile">
		/// </seealso>
        public void MPXDurationConstructor(MPPFile mFile, System.String dur)
        {
            // Scans back to the last digit, and everything after it is the unit. Example: "5.5
            // days" gives amount "5.5" and unit " days", and "12h" gives "12" and "h".
            int i = dur.Length - 1;
            while (i > 0 && !System.Char.IsDigit(dur[i]))
            {
                i--;
            }
            if (i == - 1)
            {
                throw new MPXException(mFile.Lang.ValueForKeyNewLine("kException_InvalidDuration") + " " + dur);
            }
            i++;
            // Double.Parse uses the current culture, so the decimal separator must match it. Text
            // with no parsable number throws FormatException.
            m_duration = System.Double.Parse(dur.Substring(0, (i) - (0)));
            m_type = TimeUnit.parse(mFile, dur.Substring(i));
        }
		
		
		/// <summary>
		/// Turns a stored work value into the amount in its own unit. Years have no case here and,
		/// like unknown units, give 0.
		/// </summary>
		private double GetMPPWork(double _mppvalue, int _type)
		{
			double retval = 0;
			
			switch (_type)
			{
				
				case TimeUnits.MINUTES: 
				case MSProjectMinutes:  // minutes 
					retval = _mppvalue / WORK_MINUTES;
					break;
				
				case TimeUnits.HOURS: 
				case MSProjectHours:  // hours
					retval = _mppvalue / WORK_HOURS;
					break;
				
				case TimeUnits.DAYS: 
				case MSProjectDays:  // days 
					retval = _mppvalue / WORK_DAYS;
					break;
				
				case TimeUnits.WEEKS: 
				case MSProjectWeeks:  // weeks
					retval = _mppvalue / WORK_WEEKS;
					break;
				
				case TimeUnits.MONTHS: 
				case MSProjectMonths:  // months
					retval = _mppvalue / WORK_MONTHS;
					break;
			}
			return retval;
		}
		/// <summary>
		/// Turns a stored duration value into the amount in its own unit using the calendar
		/// factors. Example: 48 in hours gives 48 / 24 = 2.
		/// </summary>
		private double GetMPPDuration(double _mppvalue, int _type)
		{
			double retval = 0;
			
			switch (_type)
			{
				
				case TimeUnits.MINUTES: 
				case MSProjectMinutes:  // minutes 
					retval = _mppvalue / MINUTES_PER_DAY;
					break;
				
				case TimeUnits.HOURS: 
				case MSProjectHours:  // hours
					retval = _mppvalue / HOURS_PER_DAY;
					break;
				
				case TimeUnits.DAYS: 
				case MSProjectDays:  // days  -- MS Project stores days as the same units as hours
					retval = _mppvalue / HOURS_PER_DAY;
					break;
				case MSProjectWeeks:  // weeks
				case TimeUnits.WEEKS: 
					retval = _mppvalue / 7;
					break;
				
				case TimeUnits.MONTHS: 
				case MSProjectMonths:  // months
					retval = _mppvalue / DAYS_PER_MONTH;
					break;
				
				case TimeUnits.YEARS: 
				case MSProjectYears:  // years
					retval = _mppvalue / DAYS_PER_YEAR;
					break;
			}
			return retval;
		}
		
		/// <summary> Retrieves the duration converted into the requested unit.</summary>
		/// <param name="type">unit of the MPXDuration requested
		/// </param>
		/// <returns>  The duration
		/// </returns>
		internal virtual double getDuration(int type)
		{
			// Reads from a converted instance when the unit differs, so this instance keeps its
			// own amount and unit.
			MPXDuration mp = new MPXDuration(convertUnits(type));
			return mp.m_duration;
		}

		/// <summary> Renders the duration followed by its unit.
		/// 
		/// </summary>
		public override System.String ToString()
		{
			try
			{
				System.String str = "";
				System.String frmt = "";
				// Fractional amounts print with two decimals and whole ones with none: 2.5 gives
				// "2.50 days" and 3 gives "3 days". Formatting follows the current culture.
				if (m_duration - System.Math.Floor(m_duration) > 0)
					frmt = "0.00";
				else
					frmt = "0";
				str = m_duration.ToString(frmt) + " " + getTypeAsString();
				return str;
			}
			catch (System.Exception e)
			{
				throw new System.Exception("MPXDuration.ToString: " + e.Message);
			}
		}


		/// <summary> Same function as ToString but to be used internally to display localised type
		/// </summary>
		/// <param name="lang">object to display locale
		/// </param>
		/// <param name="file">file whose time unit options are used
		/// </param>
		/// <returns>
		/// </returns>
		public System.String ToString(Lang lang, MPPFile file)
		{
			// Any failure, a null lang included, is rethrown as a plain Exception holding only the
			// message text, and the inner stack trace is not kept.
			try
			{
				System.String str = "";

				if (lang == null)
					throw new System.Exception("lang is null");

				System.String frmt = "";
				if (m_duration - System.Math.Floor(m_duration) > 0)
					frmt = "0.00";
				else
					frmt = "0";
				if (lang == null)
					str = m_duration.ToString(frmt) + " " + getTypeAsString();
				else
					str = m_duration.ToString(frmt) + " " + getTypeAsString(lang, file);
				return str;
			}
			catch (System.Exception e)
			{
				throw new System.Exception("MPXDuration.ToString(lang): " + e.Message);
			}
		}
		
		/// <summary> Converts this instance of the MPXDuration  to  a base duration.</summary>
		/// <param name="type">type of units to which this duration will be converted
		/// </param>
		/// <returns> An  MPXDuration instance in the specified units
		/// </returns>
		internal MPXDuration convertUnits(int type)
		{
			// Days are the pivot. The first switch brings the amount to days and the second brings
			// it to the target unit, while days and unknown units pass through unchanged. Example:
			// 90 minutes to hours is 90 / 1440 = 0.0625 days, times 24 = 1.5.
			MPXDuration mp;
			if (type == m_type)
			{
				// When the unit already matches, this same instance is returned rather than a
				// copy.
				mp = this;
			}
			else
			{
				double duration = m_duration;
				switch (m_type)
				{
					
					case TimeUnits.MINUTES: 
					case MSProjectMinutes: 
						duration /= MINUTES_PER_DAY;
						break;
					
					case TimeUnits.HOURS: 
					case MSProjectHours: 
						duration /= HOURS_PER_DAY;
						break;
					
					case TimeUnits.WEEKS: 
					case MSProjectWeeks: 
						duration *= 7;
						break;
					
					case TimeUnits.MONTHS: 
					case MSProjectMonths: 
						duration *= DAYS_PER_MONTH;
						break;
					
					case TimeUnits.YEARS: 
					case MSProjectYears: 
						duration *= DAYS_PER_YEAR;
						break;
				}
				
				switch (type)
				{
					
					case TimeUnits.MINUTES: 
					case MSProjectMinutes: 
						duration *= MINUTES_PER_DAY;
						break;
					
					case TimeUnits.HOURS: 
					case MSProjectHours: 
						duration *= HOURS_PER_DAY;
						break;
					
					case TimeUnits.WEEKS: 
					case MSProjectWeeks: 
						duration /= 7;
						break;
					
					case TimeUnits.MONTHS: 
					case MSProjectMonths: 
						duration /= DAYS_PER_MONTH;
						break;
					
					case TimeUnits.YEARS: 
					case MSProjectYears: 
						duration /= DAYS_PER_YEAR;
						break;
				}
				mp = new MPXDuration(duration, type);
			}
			return mp;
		}
		
		/// <summary> Converts the internal representation of this duration into the 
		/// specified time unit.
		/// 
		/// </summary>
		/// <param name="type">
		/// value  must  be one of the following:
		/// <ul>
		/// <li>TimeUnit.DAYS</li>
		/// <li>TimeUnit.HOURS</li>
		/// <li>TimeUnit.MINUTES</li>
		/// <li>TimeUnit.WEEKS</li>
		/// <li>TimeUnit.MONTHS</li>
		/// <li>TimeUnit.YEARS</li>
		/// </ul></param>
        public void convertToUnits(int type)
        {
            // The same arithmetic as convertUnits, but it overwrites this instance. Example: 2
            // weeks converted to days becomes 14 days.
            if (type != this.m_type)
            {
                double dur = m_duration;
                switch (this.m_type)
                {
                    case TimeUnits.MINUTES:
                    case MSProjectMinutes:  // minutes 
                        dur /= MINUTES_PER_DAY;
                        break;

                    case TimeUnits.HOURS:
                    case MSProjectHours:  // hours
                        dur /= HOURS_PER_DAY;
                        break;

                    case TimeUnits.DAYS:
                    case MSProjectDays:  // MS Project stores days as the same units as hours
                        break;

                
                    case TimeUnits.WEEKS:
                    case MSProjectWeeks:  // weeks
                       dur *= 7;
                        break;

                    case TimeUnits.MONTHS:
                    case MSProjectMonths:  // months
                        dur *= DAYS_PER_MONTH;
                        break;

                    case TimeUnits.YEARS:
                    case MSProjectYears:  // years
                        dur *= DAYS_PER_YEAR;
                        break;
                }
                switch (type)
                {

                    case TimeUnits.MINUTES:
                    case MSProjectMinutes:  // minutes 
                        dur *= MINUTES_PER_DAY;
                        break;

                    case TimeUnits.HOURS:
                    case MSProjectHours:  // hours
                        dur *= HOURS_PER_DAY;
                        break;

                    case TimeUnits.DAYS:
                    case MSProjectDays:  // MS Project stores days as the same units as hours
                        break;

                    case TimeUnits.WEEKS:
                    case MSProjectWeeks:  // weeks
                        dur /= 7;
                        break;

                    case TimeUnits.MONTHS:
                    case MSProjectMonths:  // months
                        dur /= DAYS_PER_MONTH;
                        break;

                    case TimeUnits.YEARS:
                    case MSProjectYears:  // years
                        dur /= DAYS_PER_YEAR;
                        break;
                }
                this.m_duration = dur;
                this.m_type = type;
            }
        }
		
		/// <summary> Converts the internal representation of this duration into the 
		/// specified time unit.
		/// 
		/// </summary>
		/// <param name="type">value  must  be one of the duration fields of the TimeUnits class
		///  </param>
		/// <param name="unitsPerDay">a value indicating the working day for this duration
		/// if the MPXDuration is in days
		/// </param>
		public void convertToUnits(int type, double unitsPerDay)
		{
			// Unlike the one-argument overload, the source unit plays no part. The amount is
			// divided by unitsPerDay to give days, then scaled by the 24-hour-day factors.
			// Example: 960 with unitsPerDay 480 becomes 2 days, or 48 hours. A unitsPerDay of 0
			// gives infinity or NaN.
			if (type != m_type)
			{
				double dur = m_duration;
				dur /= unitsPerDay;
				switch (type)
				{
					
					case TimeUnits.MINUTES: 
					case MSProjectMinutes:  // minutes 
						dur *= MINUTES_PER_DAY;
						break;
					
					case TimeUnits.HOURS: 
					case MSProjectHours:  // hours
						dur *= HOURS_PER_DAY;
						break;
					
					case TimeUnits.DAYS:
					case MSProjectDays:  // MS Project stores days as the same units as hours
						dur *= 1;
						break;
					
					case TimeUnits.WEEKS:
					case MSProjectWeeks:  // weeks
						dur /= DAYS_PER_WEEK;
						break;
					
					case TimeUnits.MONTHS:
					case MSProjectMonths:  // months
						dur /= DAYS_PER_MONTH;
						break;
					
					case TimeUnits.YEARS:
					case MSProjectYears:  // years
						dur /= DAYS_PER_YEAR;
						break;
				}
                
				m_duration = dur;
				m_type = type;
			}
		}
		
		/// <summary> Stringifies the type code into its proper desription</summary>
        /// <returns>Textual description of the type of MPXDuration</returns>
        internal System.String getTypeAsString()
        {
            //A resource material label replaces the time unit
            if (ResourceMaterialLabel != "")
                return ResourceMaterialLabel;

            // The singular form is used only when the amount is exactly 1, so 0, 1.5 and negative
            // amounts take the plural. Unknown units read as days.
            switch (m_type)
            {

                case TimeUnits.MINUTES:  // minutes
                case MSProjectMinutes: 
                    if (m_duration == 1)
                        return "min";
                    return "mins";

                case TimeUnits.HOURS:  // hours
                case MSProjectHours: 
                    if (m_duration == 1)
                        return "hr";
                    return "hrs";

                case TimeUnits.DAYS:  // days
                case MSProjectDays: 
                    if (m_duration == 1)
                        return "day";
                    return "days";

                case TimeUnits.WEEKS:  // weeks
                case MSProjectWeeks: 
                    if (m_duration == 1)
                        return "wk";
                    return "wks";

                case TimeUnits.MONTHS:  // months
                case MSProjectMonths: 
                    if (m_duration == 1)
                        return "mon";
                    return "mons";

                case TimeUnits.YEARS:  // years
                case MSProjectYears: 
                    if (m_duration == 1)
                        return "yr";
                    return "yrs";

                default:
                    if (m_duration == 1)
                        return "day";
                    return "days";

            }
        }
		
		internal System.String getTypeAsString(Lang lang, MPPFile file)
		{
			try
			{
				//A resource material label replaces the time unit
				if (ResourceMaterialLabel != "")
					return ResourceMaterialLabel;

				// Keys are built from the file's label option for each unit, e.g. "kDate_" +
				// TimeUnits_Hours + "_Hrs". A null lang or file throws and is rewrapped below.
				switch (m_type)
				{
					
					case TimeUnits.MINUTES:  // minutes
					case MSProjectMinutes: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Minutes.ToString() + "_Min");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Minutes.ToString() + "_Mins");
					
					case TimeUnits.HOURS:  // hours
					case MSProjectHours: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Hours.ToString() + "_Hr");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Hours.ToString() + "_Hrs");
					
					case TimeUnits.WEEKS:  // weeks
					case MSProjectWeeks: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wk");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wks");
					
					case TimeUnits.MONTHS:  // months
					case MSProjectMonths: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Months.ToString() + "_Mon");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Months.ToString() + "_Mons");
					
					case TimeUnits.YEARS:  // years
					case MSProjectYears: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Years.ToString() + "_Yr");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Years.ToString() + "_Yrs");

					//Days and any unknown unit are shown as days
					case TimeUnits.DAYS : default: 
						if (m_duration == 1)
							return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Days.ToString() + "_Day");
						return lang.ValueForKey("kDate_" + file.Options.Edit.TimeUnits_Days.ToString() + "_Days");
					}
			}
			catch (System.Exception e)
			{
				throw new System.Exception("MPXDuration.getTypeAsString(Lang lang): " + e.Message);
			}
		}
		
		
		public static MPXDuration operator + (MPXDuration dur1, MPXDuration dur2)
		{
			// Both operands are brought to minutes before adding, so the result is always in
			// minutes and the operands stay unchanged. Example: 1 hr + 30 mins gives 90 mins. A
			// null operand throws NullReferenceException.
			dur1 = dur1.convertUnits(TimeUnits.MINUTES);
			dur2 = dur2.convertUnits(TimeUnits.MINUTES);
			MPXDuration result = new MPXDuration(dur1.Duration + dur2.Duration, TimeUnits.MINUTES);
			return result;
		}
		public static MPXDuration operator -(MPXDuration dur1, MPXDuration dur2)
		{
			// Works the same way as addition, and the result may be negative.
			dur1 = dur1.convertUnits(TimeUnits.MINUTES);
			dur2 = dur2.convertUnits(TimeUnits.MINUTES);
			MPXDuration result = new MPXDuration(dur1.Duration - dur2.Duration, TimeUnits.MINUTES);
			return result;
		}

		public static implicit operator TimeSpan(MPXDuration dur)
		{
			// One minute is 60 s × 10,000,000 ticks = 600,000,000 ticks, written here as 100000 *
			// 6000. The cast drops fractional ticks. Example: 1.5 hrs is 90 minutes, which is
			// 54,000,000,000 ticks.
			TimeSpan ts = new TimeSpan((long) (dur.getDuration(TimeUnits.MINUTES) * 100000 * 6000));
			return ts;
		}

		public static implicit operator MPXDuration(TimeSpan t)
		{
			// The result is always in minutes whatever the span, so 2 hours becomes 120 mins.
			MPXDuration mpx = new MPXDuration(t.TotalMinutes, TimeUnits.MINUTES);
			return mpx;
		}
    }
}
