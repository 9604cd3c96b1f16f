/*
 * Holds one amount of work in two forms: a raw double in thousandths of a minute, and a decimal in
 * the unit the file's schedule options choose. Most constructors fill one form and derive the
 * other, scaling a decimal up through SetMPPWork or dividing a raw value down through GetMPPWork;
 * one takes both as given. Both helpers first refresh the day, week and month scales from the
 * file's default settings. ChangeUnits, UpdateUnits and Update keep the raw value and re-derive
 * the decimal, while CorrectMPPValue and the Work setter keep the decimal and re-derive the raw
 * value. The ToString overloads render the decimal with a language label, a material label or an
 * XML duration, and the operators add or subtract raw values.
 */
using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Nearly every member needs a non-null parent file, because the unit and the day, week and
    /// month lengths all come from that file's options and default settings.
    /// </summary>
    public class MPPWork : MPPField
    {
        private decimal m_work = 0;         // true decimal pwork representation
        /// <summary>
        /// Unit that m_work is expressed in. SetMPPWork and GetMPPWork pick their scale from it, so
        /// changing it without recomputing one of the two values leaves them out of step.
        /// </summary>
        private TimeUnitsEnum m_type;
        private MPPFile m_file;
        private double m_mppvalue;          // store the MPP actual value to keep decimals correct
        /// <summary>
        /// Setting Work keeps the new decimal as it is and rescales the raw value from it in the
        /// current unit, so 1.5 in hours gives 90000.
        /// </summary>
        public decimal Work
        {
            set {
                m_work = value;
                m_mppvalue = SetMPPWork(m_work);
            }
            get { return m_work; }
        }
        public MPPFile ParentFile
        {
            get { return m_file; }
        }
        public TimeUnitsEnum Type
        {
            get { return m_type; }
        }
        /// <summary>
        /// Raw value divided by 1000 and multiplied by 10, so 60000 (one hour) reads as 600.
        /// MppValueRaw returns the stored figure unchanged.
        /// </summary>
        public double MppValue
        {
            get { return ((m_mppvalue / 1000) * 10); }
        }
        public double MppValueRaw
        {
            get { return m_mppvalue; }
        }
        /// <summary>
        /// Minutes and hours have fixed scales. The day, week and month fields below are only
        /// defaults, because SetMPPWork, GetMPPWork and CorrectMPPValue overwrite them from the
        /// file's settings on every call.
        /// </summary>
        public const decimal WORK_MINUTES = 1000;                       // one minute in decimals
        public const decimal WORK_HOURS = 60000;                        // one hour in decimals
        /// <summary>
        /// Upper bound on raw values. The double constructor resets anything above it to zero, and
        /// the string constructor records whether its result stays within it.
        /// </summary>
        private double m_max = 15372286728000;
        /// <summary>
        /// Set to the resource's material label plus a space when a material resource is passed in.
        /// Once it is non-empty, it replaces the unit word in every text form.
        /// </summary>
        public string ResourceMaterialLabel = "";
        public decimal WORK_DAYS = 480000;                        // one day in decimals
        public decimal WORK_WEEKS = 2400000;                      // one week in decimals
        public decimal WORK_MONTHS = 9600000;                     // one month in decimals
        /// <summary>
        /// Copies the raw value of another work and re-derives the decimal in this file's unit, so
        /// the copy can show a different number if the two files use different units or day
        /// lengths. A null source gives zero.
        /// </summary>
        public MPPWork(MPPFile _file, MPPWork _work)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            if (_work == null) {
                m_work = GetMPPWork(decimal.Zero);
                m_mppvalue = (double)0;
            }
            else {
                m_work = GetMPPWork((decimal)_work.m_mppvalue);
                m_mppvalue = _work.m_mppvalue;
            }
        }
        public MPPWork(MPPFile _file, System.TimeSpan _work)
        {
            m_file = _file;
            m_type = _file.Options.Schedule.WorkTypeUnits;
            // TotalMinutes times 1000 is rounded to a whole raw value, so 1 hour 30 minutes gives
            // 90000, and the decimal then follows in the file's unit.
            m_mppvalue = Math.Round(_work.TotalMinutes * 1000);
            m_work = GetMPPWork((decimal)m_mppvalue);
        }
        /// <summary>
        /// A plain number is read as being in the file's own unit. Otherwise a unit suffix is found
        /// and stripped, the rest is parsed in that unit to get the raw value, and the decimal is
        /// then re-expressed in the file's unit.
        /// </summary>
        public MPPWork(MPPFile _file, string _work)
        {
            m_file = _file;
            decimal result;
            if (decimal.TryParse(_work, out result)) {
                m_file = _file;
                m_type = m_file.Options.Schedule.WorkTypeUnits;
                m_work = result;
                m_mppvalue = SetMPPWork(m_work);
            }
            else {
                // Tries the language's label forms 2, 1 and 0 in turn. Within each form the plural
                // key is tested before the singular, so a plural label is stripped whole even when
                // the singular text is part of it.
                for (int i = 2; i >= 0; i += -1) {
                    if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mins"))) {
                        m_type = TimeUnitsEnum.MINUTES;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mins"), "");
                        // decimal.Parse throws a FormatException if anything other than a number
                        // is left once the label is removed.
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Min"))) {
                        m_type = TimeUnitsEnum.MINUTES;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Min"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Hrs"))) {
                        m_type = TimeUnitsEnum.HOURS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Hrs"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Hr"))) {
                        m_type = TimeUnitsEnum.HOURS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Hr"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Wks"))) {
                        m_type = TimeUnitsEnum.WEEKS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Wks"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Wk"))) {
                        m_type = TimeUnitsEnum.WEEKS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Wk"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mons"))) {
                        m_type = TimeUnitsEnum.MONTHS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mons"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mon"))) {
                        m_type = TimeUnitsEnum.MONTHS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Mon"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Yrs"))) {
                        m_type = TimeUnitsEnum.YEARS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Yrs"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Yr"))) {
                        m_type = TimeUnitsEnum.YEARS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Yr"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Days"))) {
                        m_type = TimeUnitsEnum.DAYS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Days"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.Contains(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Day"))) {
                        m_type = TimeUnitsEnum.DAYS;
                        _work = _work.Replace(_file.Lang.ValueForKey("kDate_" + Convert.ToString(i) + "_Day"), "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }

                    // The one-letter H, D and W suffixes are checked inside the first pass, after
                    // form 2's labels, so a text ending in one of them never reaches forms 1 and
                    // 0. Replace drops every such letter from the upper-cased text; for example
                    // "8h" becomes "8" in hours, which is a raw 480000.
                    if (_work.ToUpper().EndsWith("H")) {
                        m_type = TimeUnitsEnum.HOURS;
                        _work = _work.ToUpper().Replace("H", "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.ToUpper().EndsWith("D")) {
                        m_type = TimeUnitsEnum.DAYS;
                        _work = _work.ToUpper().Replace("D", "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                    else if (_work.ToUpper().EndsWith("W")) {
                        m_type = TimeUnitsEnum.WEEKS;
                        _work = _work.ToUpper().Replace("W", "");
                        m_work = decimal.Parse(_work);
                        m_mppvalue = (double)SetMPPWork(m_work);
                        break;
                    }
                }
                // Whatever unit the text named, the decimal is finally given in the file's unit:
                // "8h" in a file working in 8-hour days becomes 1. If no suffix matched, the raw
                // value is still 0 here and the result is zero.
                m_type = m_file.Options.Schedule.WorkTypeUnits;
                m_work = GetMPPWork((decimal)m_mppvalue);
            }
            // Records whether the raw value fits under m_max. No other member of this class sets
            // the flag.
            inrange = (m_mppvalue <= m_max);
        }
        /// <summary>
        /// Round-trips the input: the raw value is rounded to a whole number and the decimal is
        /// read back from it, so 1.0000001 hours becomes 60000 raw and exactly 1.
        /// </summary>
        public MPPWork(MPPFile _file, decimal _work)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            m_mppvalue = (double)SetMPPWork(_work);
            m_work = GetMPPWork((decimal)m_mppvalue);
        }
        /// <summary>
        /// Takes the raw value, the decimal and the unit as given, without checking that they
        /// agree.
        /// </summary>
        public MPPWork(MPPFile _file, double _mppwork, decimal _work, TimeUnitsEnum _type)
        {
            m_file = _file;
            m_type = _type;
            m_work = _work;
            m_mppvalue = _mppwork;
        }
        /// <summary>
        /// Keeps the decimal as given and derives the raw value in the file's unit. A material
        /// resource only adds its label and leaves the unit unchanged.
        /// </summary>
        public MPPWork(MPPFile _file, decimal _work, Resource res)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            m_work = _work;
            if (res != null && res.Type != null) {
                if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL) {
                    ResourceMaterialLabel = res.MaterialLabel + " ";
                }
            }
            m_mppvalue = (double)SetMPPWork(m_work);
        }
        /// <summary>
        /// NaN or a value above m_max becomes zero before both forms are set. Negative values pass
        /// through unchanged.
        /// </summary>
        public MPPWork(MPPFile _file, double _mpp9work)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            if (Double.IsNaN(_mpp9work) || _mpp9work > m_max)
                _mpp9work = 0;
            m_work = GetMPPWork((decimal)_mpp9work);
            m_mppvalue = _mpp9work;
        }
        /// <summary>
        /// Values above 600000000000 or below zero become zero. A material resource also switches
        /// the unit to hours, so its decimal is the raw value divided by 60000.
        /// </summary>
        public MPPWork(MPPFile _file, double _mpp9work, Resource res)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;
            if (_mpp9work > 600000000000 || _mpp9work < 0)
                _mpp9work = 0;
            if (res != null && res.Type != null) {
                if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL) {
                    ResourceMaterialLabel = res.MaterialLabel + " ";
                    m_type = TimeUnitsEnum.HOURS;
                }
            }

            m_work = GetMPPWork((decimal)_mpp9work);
            m_mppvalue = _mpp9work;
        }
        /// <summary>
        /// Takes the raw value from a long with no range check and derives the decimal in the
        /// file's unit.
        /// </summary>
        public MPPWork(MPPFile _file, long _mpp8work)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;

            m_work = GetMPPWork((decimal)_mpp8work);
            m_mppvalue = _mpp8work;
        }
        /// <summary>
        /// Same as the long constructor above, except that a material resource adds its label. The
        /// unit stays the file's unit here.
        /// </summary>
        public MPPWork(MPPFile _file, long _mpp8work, Resource res)
        {
            m_file = _file;
            m_type = m_file.Options.Schedule.WorkTypeUnits;

            m_work = GetMPPWork((decimal)_mpp8work);
            if (res != null && res.Type != null) {
                if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL) {
                    ResourceMaterialLabel = res.MaterialLabel + " ";
                }
            }
            m_mppvalue = _mpp8work;
        }
        //convert to mpp Special work storage.
        private double SetMPPWork(decimal _mppvalue)
        {
            // Days use the file's hours per day times 60000, weeks use its hours per week times
            // 60000, months use its days per month times one day, and years use twelve months. A
            // setting of zero or less falls back to 8 hours, 40 hours or 20 days. With 8-hour
            // days, 2.5 days gives 2.5 × 480000 = 1200000.
            decimal res = 0;
            float dayhrs = m_file.DefaultSettings.DefaultHoursInDay;
            float weekhrs = m_file.DefaultSettings.DefaultHoursInWeek;
            float monthdays = m_file.DefaultSettings.DefaultDaysPerMonth;
            // conversions based on m_file.DefaultSettings
            WORK_DAYS = dayhrs > 0 ? ((decimal)dayhrs) * 60000 : 480000;                        // one day in decimals
            WORK_WEEKS = weekhrs > 0 ? ((decimal)weekhrs) * 60000 : 2400000;                      // one week in decimals
            WORK_MONTHS = monthdays > 0 ? ((decimal)monthdays) * WORK_DAYS : (20) * WORK_DAYS;                     // one month in decimals
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    res = _mppvalue * 1000;
                    break;
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    res = _mppvalue * 60000;
                    break;
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    res = _mppvalue * WORK_DAYS;
                    break;
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    res = _mppvalue * WORK_WEEKS;
                    break;
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    res = _mppvalue * WORK_MONTHS;
                    break;
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    res = _mppvalue * WORK_MONTHS * 12;
                    break;
            }
            // Math.Round rounds half-way values to the even neighbour by default, so a product of
            // 0.5 becomes 0 and 1.5 becomes 2.
            return Math.Round((double)res);
        }
        //decode work-area
        private decimal GetMPPWork(decimal _mppvalue)
        {
            // Reverse of SetMPPWork: divides the raw value by the scale for m_type, with no
            // rounding. With 8-hour days, 1200000 gives 2.5 days, and 100 gives 0.1 minutes.
            float dayhrs = m_file.DefaultSettings.DefaultHoursInDay;
            float weekhrs = m_file.DefaultSettings.DefaultHoursInWeek;
            float monthdays = m_file.DefaultSettings.DefaultDaysPerMonth;
            // conversions based on m_file.DefaultSettings
            WORK_DAYS = dayhrs > 0 ? ((decimal)dayhrs) * 60000 : 480000;                        // one day in decimals
            WORK_WEEKS = weekhrs > 0 ? ((decimal)weekhrs) * 60000 : 2400000;                      // one week in decimals
            WORK_MONTHS = monthdays > 0 ? ((decimal)monthdays) * WORK_DAYS : (20) * WORK_DAYS;                     // one month in decimals

            decimal res = 0;
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    res = (_mppvalue / 1000);

                    break;
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    res = (_mppvalue / 60000);

                    break;
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    res = _mppvalue / WORK_DAYS;
                    break;
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    res = _mppvalue / WORK_WEEKS;
                    break;
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    res = _mppvalue / WORK_MONTHS;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Switches to the given unit but keeps the decimal, rescaling the raw value from it
        /// without rounding; ChangeUnits does the reverse. With m_work at 2 and the unit set to
        /// hours, the raw value becomes 120000.
        /// </summary>
        public void CorrectMPPValue(TimeUnitsEnum _type)
        {
            float dayhrs = m_file.DefaultSettings.DefaultHoursInDay;
            float weekhrs = m_file.DefaultSettings.DefaultHoursInWeek;
            float monthdays = m_file.DefaultSettings.DefaultDaysPerMonth;
            // conversions based on m_file.DefaultSettings
            WORK_DAYS = dayhrs > 0 ? ((decimal)dayhrs) * 60000 : 480000;                        // one day in decimals
            WORK_WEEKS = weekhrs > 0 ? ((decimal)weekhrs) * 60000 : 2400000;                      // one week in decimals
            WORK_MONTHS = monthdays > 0 ? ((decimal)monthdays) * WORK_DAYS : (20) * WORK_DAYS;                     // one month in decimals

            m_type = _type;
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    m_mppvalue = (double)(m_work * 1000);
                    break;
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    m_mppvalue = (double)(m_work * 60000);
                    break;
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    m_mppvalue = (double)(m_work * WORK_DAYS);
                    break;
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    m_mppvalue = (double)(m_work * WORK_WEEKS);
                    break;
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    m_mppvalue = (double)(m_work * WORK_MONTHS);
                    break;
            }
        }
        public override string ToString()
        {
            // Returns an empty string when there is no parent file. A material label wins over the
            // unit word. Otherwise the file's language supplies the label, and without a language
            // the fixed English words are used. TimeUnits_AddSpaceBeforeLabel decides whether a
            // space separates number and label.
            string res = "";
            if (m_file == null)
                return "";
            if (ResourceMaterialLabel.Length > 0) {
                string spaceStr = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                res = (GetWorkAsString() + spaceStr + ResourceMaterialLabel).Trim();
            }
            else {
                if (m_file.Lang != null) {
                    string spaceStr = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                    res = (GetWorkAsString() + spaceStr + GetTypeAsString(m_file.Lang)).Trim();
                }
                else {
                    string spaceStr = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                    res = (GetWorkAsString() + spaceStr + GetTypeAsString()).Trim();
                }
            }
            // Removes trailing spaces left behind, for example when the label part is empty.
            return res.TrimEnd(" ".ToCharArray());
        }
        public string ToString(Lang lang)
        {
            // Works like the parameterless ToString but with the given language. On the unit
            // branch there is no outer Trim, so only trailing spaces are removed.
            if (lang == null || m_file == null)
                return "";
            string spaceStr = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
            string result;
            if (ResourceMaterialLabel.Length > 0) {
                result = (GetWorkAsString() + spaceStr + ResourceMaterialLabel).Trim();
            }
            else
                result = GetWorkAsString() + spaceStr + GetTypeAsString(lang);
            return result.TrimEnd(" ".ToCharArray());
        }
        public string ToStringShort(Lang lang)
        {
            // Joins number and label with no space and always uses label form 0, whatever the edit
            // options say.
            if (lang == null || m_file == null)
                return "";

            String result = GetWorkAsString() + GetTypeAsString(lang, 0);
            return result.TrimEnd(" ".ToCharArray());
        }
        private string GetTypeAsString()
        {
            // English fallback. The singular is used only when the decimal equals 1, so 1.0 gives
            // "hr" and 1.5 gives "hrs". Days and any unit without its own case fall to the default
            // branch.
            if (ResourceMaterialLabel != "")
                return ResourceMaterialLabel.Trim();
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    if (m_work == 1)
                        return "min";
                    return "mins";

                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    if (m_work == 1)
                        return "hr";
                    return "hrs";
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    if (m_work == 1)
                        return "wk";
                    return "wks";
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    if (m_work == 1)
                        return "mon";
                    return "mons";

                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    if (m_work == 1)
                        return "yr";
                    return "yrs";
                default:
                    if (m_work == 1)
                        return "day";
                    return "days";
            }
        }
        private string GetTypeAsString(Lang lang)
        {
            // Builds the language key from the edit option's form number for that unit family plus
            // a singular or plural suffix, such as "kDate_" + the hours form + "_Hrs". The string
            // constructor matches these same keys.
            if (ResourceMaterialLabel != "")
                return ResourceMaterialLabel.Trim();
            if (lang == null || m_file == null)
                return "";
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes.ToString() + "_Min");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes.ToString() + "_Mins");

                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours.ToString() + "_Hr");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours.ToString() + "_Hrs");
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wk");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wks");
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months.ToString() + "_Mon");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months.ToString() + "_Mons");

                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years.ToString() + "_Yr");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years.ToString() + "_Yrs");
                default:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days.ToString() + "_Day");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days.ToString() + "_Days");
            }
        }
        private string GetTypeAsString(Lang lang, int formType)
        {
            // Same as the overload above except that the form number is passed in, and the
            // material label is returned untrimmed.
            if (ResourceMaterialLabel != "")
                return ResourceMaterialLabel;
            if (lang == null || m_file == null)
                return "";
            switch (m_type) {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Min");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Mins");

                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Hr");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Hrs");
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Wk");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Wks");
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Mon");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Mons");

                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Yr");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Yrs");
                default:
                    if (m_work == 1)
                        return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Day");
                    return lang.ValueForKey("kDate_" + Convert.ToString(formType) + "_Days");
            }
        }
        public string GetWorkAsString()
        {
            // Formats the decimal with the file's CurrencyFormat through MPPUtility.FormatNumber,
            // so m_file must be set.
            return MPPUtility.FormatNumber(m_work, m_file.CurrencyFormat);
        }
        public string ToString(string XMLString)
        {
            // Produces an XML duration only for "PT" and "VAR"; any other argument returns an
            // empty string. Only hour and day units are converted, and seconds are always written
            // as 0.
            int tot_sec = 0, hours = tot_sec, mins = tot_sec;
            decimal work;
            string res = "";
            if (XMLString == "PT") {
                switch (m_file.Options.Schedule.WorkTypeUnits) {
                    case TimeUnitsEnum.HOURS:
                        // For 7.5 hours this gives 7 and 30, so "PT7H30M0S". Days are first
                        // multiplied by the hours per day, so 1.5 days of 8 hours gives
                        // "PT12H0M0S". Other units give "PT0H0M0S".
                        hours = (int)m_work;
                        mins = (int)(60 * (m_work - hours));
                        break;
                    case TimeUnitsEnum.DAYS:
                        work = this.m_work * System.Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay);
                        hours = (int)work;
                        mins = (int)(60 * (work - hours));
                        break;
                }
                res = "PT" + Convert.ToString(hours) + "H" + Convert.ToString(mins) + "M" + Convert.ToString(tot_sec) + "S";
            }
            else if (XMLString == "VAR") {
                switch (m_file.Options.Schedule.WorkTypeUnits) {
                    case TimeUnitsEnum.HOURS:
                        // VAR writes minutes followed by "000", matching the raw
                        // thousandths-of-a-minute scale: an m_work of 2 in hours gives 120
                        // minutes, written as 120 then 000.
                        work = this.m_work * 60;
                        break;
                    case TimeUnitsEnum.DAYS:
                        work = this.m_work * System.Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay) * 60;
                        break;
                    default:
                        work = 0;
                        break;
                }

                res = work.ToString() + "000";
            }

            return res;
        }
        public static MPPWork operator +(MPPWork _mppwork1, MPPWork _mppwork2)
        {
            // Adds the raw values and builds the result through the double constructor, so it
            // takes the first operand's file and the file's unit, and a sum above m_max becomes
            // zero.
            return new MPPWork(_mppwork1.ParentFile, _mppwork1.m_mppvalue + _mppwork2.m_mppvalue);
        }
        public static MPPWork operator -(MPPWork _mppwork1, MPPWork _mppwork2)
        {
            // Returns null when either side is null. Otherwise it subtracts raw values the same
            // way as addition, and a negative difference is kept.
            if (_mppwork1 == null || _mppwork2 == null)
                return null;
            return new MPPWork(_mppwork1.ParentFile, _mppwork1.m_mppvalue - _mppwork2.m_mppvalue);
        }
        public void ChangeUnits(TimeUnitsEnum newUnits)
        {
            // Keeps the raw value and re-expresses the decimal in the new unit, so 60000 raw reads
            // as 1 in hours or 60 in minutes. Nothing happens if the unit is already the same.
            if (m_type != newUnits) {
                m_type = newUnits;
                m_work = GetMPPWork((decimal)m_mppvalue);
            }
        }
        public void UpdateUnits()
        {
            // Brings the unit back in line with the file's schedule setting, for example after
            // that setting has changed.
            ChangeUnits(m_file.Options.Schedule.WorkTypeUnits);
        }

        /// <summary>
        /// Works m_work out again from the raw value, for a change of the hours per day, week or month.
        /// </summary>
        public void Update()
        {
            // Unlike ChangeUnits, this runs even when the unit is unchanged. GetMPPWork refreshes
            // the day, week and month scales before dividing.
            m_work = GetMPPWork((decimal)m_mppvalue);
        }
        public TimeSpan Span()
        {
            // Reads the raw value as thousandths of a minute, so 90000 gives 1 hour 30 minutes.
            return TimeSpan.FromMinutes(m_mppvalue / 1000);
        }
    }
}
