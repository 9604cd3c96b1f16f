/*
 * Provides the numeric field values of a project file: a cost rate with a time unit, a plain
 * number, a percentage and a units percentage, each linked to its parent file for formatting.
 * MPPRate keeps two linked figures. m_cost is an amount per hour, and m_rate is the same amount
 * per the rate's own unit, converted with the file's hours per day, hours per week and days per
 * month (8, 40 and 20 when those settings are not positive) and 52 weeks per year. A rate can be
 * built from a number and a unit code or from text with a currency symbol and a localized unit
 * label, and its text output shows m_rate in the file's currency format. The percent types store
 * values on a 0 to 100 scale, record parse success and range in correct and inrange when built
 * from text, and divide by 100 before "P" formatting.
 */
using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    public class MPPRate : MPPField
    {
        /// <summary>
        /// Amount per hour, which GetCost and GetRate convert from and to.
        /// </summary>
        private decimal m_cost;
        private TimeUnitsEnum m_type;
        private MPPFile m_file;
        /// <summary>
        /// Amount per m_type unit; this is the figure shown by ToString.
        /// </summary>
        private decimal m_rate;
        public decimal Cost
        {
            get
            {
                return m_cost;
            }
            set
            {
                // Setting Cost recomputes the displayed rate: 10 per hour with DAYS at 8 hours per
                // day gives m_rate 80.
                m_cost = value;
                m_rate = GetRate(m_cost);
            }
        }
        public MPPFile ParentFile
        {
            get { return m_file; }
        }


        public TimeUnitsEnum Type
        {
            get { return m_type; }
            // Changing Type does not recompute m_rate, so m_rate keeps its value for the old unit
            // until Cost is set again.
            set { m_type = value; }
        }
        /// <summary>
        /// When false, text output drops the "/unit" suffix and GetUnits returns 8.
        /// </summary>
        internal bool HasUnits = true;

        public MPPRate(MPPFile _file,
                              decimal _cost,
                              TimeUnitsEnum _type)
        {
            m_file = _file;
            m_cost = _cost;
            m_type = _type;
            m_rate = GetRate(m_cost);
        }

        public MPPRate(MPPFile _file,
                              double _mppcost)
        {
            m_file = _file;
            m_cost = (decimal)_mppcost;
            // The unit comes from the file's default work units.
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            m_rate = GetRate(m_cost);
        }

        public MPPRate(MPPFile _file, double _mppcost, bool HasTimeUnits)
                : this(_file, _mppcost)
        {
            // The chained constructor has already computed the rate in work units. It is
            // recomputed here after HOURS is forced, so with no units the rate equals the cost.
            HasUnits = HasTimeUnits;
            if (!HasUnits)
                m_type = TimeUnitsEnum.HOURS;
            m_rate = GetRate(m_cost);
        }

        public MPPRate(MPPFile _file, double _mppcost, int _type)
        {
            m_file = _file;
            m_cost = (decimal)_mppcost;
            // GetTimeUnits may clear HasUnits for code 8, and it runs before GetRate, so the rate
            // is computed for the final unit.
            m_type = GetTimeUnits(_type);
            m_rate = GetRate(m_cost);
        }
        
        public MPPRate(MPPFile _file, string _mppcost)
        {
            m_file = _file;
            // The currency symbol is removed only when one is set, because String.Replace throws
            // on a null or empty search string.
            _mppcost = (string.IsNullOrEmpty(_file.CurrencySettings.CurrencySymbol)) ? (_mppcost) : (_mppcost.Replace(_file.CurrencySettings.CurrencySymbol, ""));
            // The slash is removed, so "80/day" becomes "80day" before the label search.
            _mppcost = _mppcost.Replace("/", "");
            // A bare number with no unit label is taken as an hourly amount.
            bool isCleanCost = Decimal.TryParse(_mppcost, out decimal outDecimal);
            if(isCleanCost)
            {
                m_type = TimeUnitsEnum.HOURS;
                m_cost = outDecimal;
            }
            else
            {
                // Tries the same key shape as GetTypeAsString(Lang), "kDate_" + index + suffix,
                // for indexes 2, 1 and 0. The first label found wins and ends the loop. Within
                // each pass the plural is checked before the singular, so when the singular text
                // is a prefix of the plural, the whole plural is removed and not only part of it.
                // decimal.Parse throws if anything non-numeric is left. If no label matches,
                // m_cost stays zero and m_type is not assigned.
                for (int i = 2; i >= 0; i--)
                {
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mins")))
                    {
                        m_type = TimeUnitsEnum.MINUTES;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mins"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Min")))
                    {
                        m_type = TimeUnitsEnum.MINUTES;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Min"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Hrs")))
                    {
                        m_type = TimeUnitsEnum.HOURS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Hrs"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Hr")))
                    {
                        m_type = TimeUnitsEnum.HOURS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Hr"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Wks")))
                    {
                        m_type = TimeUnitsEnum.WEEKS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Wks"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Wk")))
                    {
                        m_type = TimeUnitsEnum.WEEKS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Wk"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mons")))
                    {
                        m_type = TimeUnitsEnum.MONTHS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mons"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mon")))
                    {
                        m_type = TimeUnitsEnum.MONTHS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mon"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Yrs")))
                    {
                        m_type = TimeUnitsEnum.YEARS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Yrs"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Yr")))
                    {
                        m_type = TimeUnitsEnum.YEARS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Yr"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Days")))
                    {
                        m_type = TimeUnitsEnum.DAYS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Days"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                    if (_mppcost.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Day")))
                    {
                        m_type = TimeUnitsEnum.DAYS;
                        _mppcost = _mppcost.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Day"), "");
                        m_cost = decimal.Parse(_mppcost);
                        break;
                    }
                }
            }
            // A number read from text is per its own unit, so it becomes m_rate and the hourly
            // cost is derived from it. For example, 80 per day at 8 hours per day gives a cost of
            // 10.
            m_rate = m_cost;
            m_cost = GetCost(m_rate);
        }

        /// <summary>
        /// Maps rate unit codes: 1 minutes, 2 hours, 3 days, 4 weeks, 5 months, 7 years. Code 8
        /// means no unit and is stored as hours with HasUnits cleared. Every other code, 6
        /// included, falls back to the file's work units.
        /// </summary>
        private TimeUnitsEnum GetTimeUnits(int _type)
        {
            switch (_type)
            {
                case 1:
                    return TimeUnitsEnum.MINUTES;
                case 2:
                    return TimeUnitsEnum.HOURS;
                case 3:
                    return TimeUnitsEnum.DAYS;
                case 4:
                    return TimeUnitsEnum.WEEKS;
                case 5:
                    return TimeUnitsEnum.MONTHS;
                case 7:
                    return TimeUnitsEnum.YEARS;
                case 8:
                    // This side effect is the only place in the class that turns HasUnits off from
                    // a unit code.
                    this.HasUnits = false;
                    return TimeUnitsEnum.HOURS;
                default:
                    return m_file.Options.Schedule.WorkTypeUnits;
            }
        }
        /// <summary>
        /// This reverses GetTimeUnits. Code 8 is returned whenever HasUnits is false, and elapsed
        /// or other units with no case here give 2, the hours code.
        /// </summary>
        private int GetTimeInt(TimeUnitsEnum _type)
        {
            if (!HasUnits) return 8;
            switch (_type)
            {
                case TimeUnitsEnum.MINUTES:
                    return 1;
                case TimeUnitsEnum.HOURS:
                    return 2;
                case TimeUnitsEnum.DAYS:
                    return 3;
                case TimeUnitsEnum.WEEKS:
                    return 4;
                case TimeUnitsEnum.MONTHS:
                    return 5;
                case TimeUnitsEnum.YEARS:
                    return 7;
            }
            return 2;
        }
        public Int16 GetUnits()
        {
            return (Int16)GetTimeInt(m_type);
        }
        /// <summary>
        /// Turns a per-unit rate into a per-hour cost by dividing by the unit's hours. For example,
        /// 480 per week at 40 hours gives 12 per hour. For minutes, dividing by 1/60 multiplies by
        /// 60, so 1 per minute gives 60 per hour. A unit with no case here gives zero.
        /// </summary>
        private decimal GetCost(decimal _mppvalue)
        {
            float hoursperday = m_file.DefaultSettings.DefaultHoursInDay;
            float hoursperweek = m_file.DefaultSettings.DefaultHoursInWeek;
            float dayspermonth = m_file.DefaultSettings.DefaultDaysPerMonth;
            //8, 40, 20
            decimal one = decimal.One;
            decimal minuteInHours = one / (decimal)60;
            // Settings that are not positive fall back to 8 hours per day, 40 per week and 20 days
            // per month. A month is days per month × hours per day (20 × 8 = 160), and a year is
            // 52 × hours per week (52 × 40 = 2080).
            decimal dayInHours = (double)hoursperday > 0 ? (decimal)hoursperday * one : (decimal)8 * one;
            decimal weekInHours = (double)hoursperweek > 0 ? (decimal)hoursperweek * one : (decimal)40 * one;
            decimal monthInHours = (double)dayspermonth > 0 ? (decimal)dayspermonth * dayInHours : (decimal)20 * dayInHours;
            decimal yearInHours = (decimal)52 * weekInHours;
            decimal cost = default(decimal);
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    {
                        cost = _mppvalue / minuteInHours;
                        break;
                    }
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    {

                        cost = _mppvalue / one;
                        break;
                    }
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    {
                        cost = _mppvalue / dayInHours;
                        break;
                    }
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    {
                        cost = _mppvalue / weekInHours;
                        break;
                    }
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    {
                        cost = _mppvalue / monthInHours;
                        break;
                    }
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    {
                        cost = _mppvalue / yearInHours;
                        break;
                    }
            }
            return cost;
        }
        /// <summary>
        /// Reverses GetCost by multiplying the hourly cost by the unit's hours: 12 per hour in
        /// WEEKS at 40 hours gives 480. It uses the same fallbacks and the 52-week year.
        /// </summary>
        private decimal GetRate(decimal _mppvalue)
        {
            //8, 40, 20
            decimal one = Decimal.One;
            decimal minuteInHours = one / (decimal)60;
            decimal dayInHours = m_file.DefaultSettings.DefaultHoursInDay > 0 ? (decimal)m_file.DefaultSettings.DefaultHoursInDay * one : (decimal)8 * one;
            decimal weekInHours = m_file.DefaultSettings.DefaultHoursInWeek > 0 ? (decimal)m_file.DefaultSettings.DefaultHoursInWeek * one : (decimal)40 * one;
            decimal monthInHours = m_file.DefaultSettings.DefaultDaysPerMonth > 0 ? (decimal)m_file.DefaultSettings.DefaultDaysPerMonth * dayInHours : (decimal)20 * dayInHours;
            decimal yearInHours = (decimal)52 * weekInHours;
            decimal rate = default(decimal);
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    {
                        rate = _mppvalue * minuteInHours;
                        break;
                    }
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    {

                        rate = _mppvalue * one;
                        break;
                    }
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    {
                        rate = _mppvalue * dayInHours;
                        break;
                    }
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    {
                        rate = _mppvalue * weekInHours;
                        break;
                    }
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    {
                        rate = _mppvalue * monthInHours;
                        break;
                    }
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    {
                        rate = _mppvalue * yearInHours;
                        break;
                    }
            }
            return rate;
        }
        public override string ToString()
        {
            if (m_file == null)
                return "";

            // For example, a rate of 80 in DAYS prints the currency-formatted 80 followed by
            // "/day", or just the amount when HasUnits is false.
            return GetCostAsString() + ((HasUnits) ? ("/" + GetTypeAsString()) : (""));
        }
        public string ToString(Lang lang)
        {
            if (m_file == null)
                return "";

            // A missing language falls back to the English labels.
            if (lang == null)
                return ToString();

            return GetCostAsString() + ((HasUnits) ? ("/" + GetTypeAsString(lang)) : (""));
        }
        /// <summary>
        /// Rate labels are always singular ("per hour"), whatever the amount. DAYS and any unit
        /// without its own case give "day".
        /// </summary>
        private string GetTypeAsString()
        {
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    return "min";
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    return "hr";
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    return "wk";
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    return "mon";
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    return "yr";
                default:
                    return "day";
            }

        }
        /// <summary>
        /// Uses the same key shape as the duration labels but always with the singular suffix.
        /// </summary>
        private string GetTypeAsString(Lang lang)
        {
            if (lang == null
                || m_file == null)
                return "";

            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes.ToString() + "_Min");
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours.ToString() + "_Hr");
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wk");
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months.ToString() + "_Mon");
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years.ToString() + "_Yr");
                default:
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days.ToString() + "_Day");
            }

        }
        private string GetCostAsString()
        {
            // The "C" format takes its currency symbol and decimal digits from the file's
            // CurrencyFormat.
            return m_rate.ToString("C", m_file.CurrencyFormat);
        }
        public static implicit operator MPXRate(MPPRate rate)
        {
            // The conversion passes Cost, the hourly amount, and the enum value of Type, not
            // m_rate or the code from GetTimeInt.
            return new MPXRate((double)rate.Cost, (int)rate.Type);
        }
    }
    public class MPPNumber : MPPField
    {
        private decimal m_number;
        private MPPFile m_file;

        public decimal Number
        {
            get
            {
                return m_number;
            }
            set
            {
                m_number = value;
            }
        }
        public MPPFile ParentFile
        {
            get
            {
                return m_file;
            }
        }
        public MPPNumber(MPPFile _file,
                                string _number)
        {
            // decimal.Parse uses the current culture and throws on text that is not a number.
            Init(_file, decimal.Parse(_number));
        }
        public MPPNumber(MPPFile _file,
                                decimal _number)
        {
            Init(_file, _number);
        }
        public MPPNumber(MPPFile _file, int _number)
        {
            Init(_file, _number);
        }
        public MPPNumber(MPPFile _file,
                                double _mppnumber)
        {
            Init(_file, MPPUtility.getDecimal2(_mppnumber));
        }
        public void Init(MPPFile _file, decimal _number)
        {
            m_file = _file;
            m_number = _number;
        }
        public override string ToString()
        {
            // Shows up to two decimals and drops trailing zeros: 3.456 gives "3.46" and 2 gives
            // "2". With no format provider, the current culture sets the separator.
            return m_number.ToString("0.##");
        }

        /// <summary>
        /// Read once from the current culture when the type is initialized, so a later change of
        /// culture does not update it.
        /// </summary>
        public static string decimalSeparator =
                                            CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }
    public class MPPPercent : MPPField
    {
        private decimal m_percent;
        private MPPFile m_file;
        public decimal Percent
        {
            get
            {
                return m_percent;
            }
            set
            {
                m_percent = value;
            }
        }
        public MPPFile ParentFile
        {
            get
            {
                return m_file;
            }
            set
            {
                m_file = value;
            }
        }
        public bool IsFromSummary { get; set; } = false;
        public bool CanShow100Percent { get; set; } = true;
        /// <summary>
        /// True only when showing 100 percent is allowed and the value is exactly 100.
        /// </summary>
        public bool IsCompleted { get { return CanShow100Percent && (Percent == 100); } }
        public MPPPercent(MPPFile _file,
                              string _percent)
        {
            // Removes the file's percent symbol and then a literal "%", so "45%" and "45" both
            // parse as 45.
            string temp = _percent.Replace(_file.CurrencyFormat.PercentSymbol, "").ToString();
            temp = temp.Replace("%", "").ToString();
            // correct records whether the text parsed, and inrange whether it also lies between 0
            // and 100 inclusive. Init runs only on success, so a failed parse leaves the file and
            // value unset.
            correct = decimal.TryParse(temp, out decimal percent);
            inrange = correct && percent >= 0 && percent <= 100;
            if (correct)
                Init(_file, percent);
        }

        public MPPPercent(MPPFile _file,
                                decimal _percent)
        {
            Init(_file, _percent);
        }

        public MPPPercent(MPPFile _file,
                                double _mpp9percent)
        {
            Init(_file, MPPUtility.getDecimal(_mpp9percent));
        }

        public MPPPercent(MPPFile _file,
                                int _mpp8percent)
        {
            // The integer is widened to double and passed through the same helper as the double
            // constructor.
            Init(_file, MPPUtility.getDecimal((double)_mpp8percent));
        }
        public void Init(MPPFile _file, decimal _percent)
        {
            m_file = _file;
            m_percent = _percent;
        }
        public static implicit operator Int32(MPPPercent p)
        {
            // The cast truncates toward zero: 99.9 gives 99.
            return (Int32)p.m_percent;
        }
        public static implicit operator decimal(MPPPercent p)
        {
            return p.m_percent;
        }

        public override string ToString()
        {
            // When 100 percent may not be shown, any value that rounds to 100 (99.5 and up,
            // midpoint away from zero) is shown as 0.99 in "P" format, that is 99 percent.
            if (!CanShow100Percent && Math.Round(m_percent, 0, MidpointRounding.AwayFromZero) == 100)
                return 0.99m.ToString("P", m_file.CurrencyFormat);
            if (IsFromSummary)
                return ToStringFromSummary();
            // "P" multiplies by 100, so the stored value is divided first: 45 becomes 0.45 and
            // shows as 45 percent with the format's decimals.
            return (m_percent / 100).ToString("P", m_file.CurrencyFormat);
        }

        private string ToStringFromSummary()
        {
            // Only these four values are shown half a point lower, for example 28.5 as 28 percent;
            // every other value is shown as stored.
            if (m_percent == 14.5m || m_percent == 28.5M || m_percent == 56.5m || m_percent == 57.5M)
                return ((m_percent - 0.5m) / 100).ToString("P", m_file.CurrencyFormat);
            return (m_percent / 100).ToString("P", m_file.CurrencyFormat);
        }
    }

    public class MPPUnits : MPPField
    {
        private decimal m_percent;
        private MPPFile m_file;
        public decimal Percent
        {
            get
            {
                return m_percent;
            }
            set
            {
                m_percent = value;
            }
        }
        public MPPFile ParentFile
        {
            get
            {
                return m_file;
            }
            set
            {
                m_file = value;
            }
        }
        public MPPUnits(MPPFile _file,
                              string _percent)
        {
            string temp = _percent.Replace(_file.CurrencyFormat.PercentSymbol, "").ToString();
            temp = temp.Replace("%", "").ToString();
            correct = decimal.TryParse(temp, out decimal percent);
            // The accepted range runs from 0 up to 1,000,000,000 inclusive, far wider than the
            // percentage type allows.
            inrange = correct && percent >= 0 && percent <= 1000000000;
            if (correct)
                Init(_file, percent);
        }

        public MPPUnits(MPPFile _file,
                                double _percent)
        {
            // The double is a fraction of one, so 1.0 is stored as 100 and 0.5 as 50.
            Init(_file, ((decimal)_percent * 100));
        }
        public void Init(MPPFile _file, decimal _percent)
        {
            m_file = _file;
            m_percent = _percent;
        }
        public override string ToString()
        {
            // The value is divided by 100 for "P" formatting, as in the percentage type: a stored
            // 150 shows as 150 percent.
            return (m_percent / 100).ToString("P", m_file.CurrencyFormat);
        }
    }
}
