using ValdeTra;

namespace ValdeTra.Mpp
{

    using System;


    /// <summary>
    /// This class represents a recurring task condition
    /// </summary>
    public class RecurringTask : MPXRecord
    {
        /// <summary>
        /// Name
        /// </summary>
        private string _name = "";

        /// <summary>
        /// Calendar Name
        /// </summary>
        private string _calendarName = "None";
        /// <summary>
        /// Id Field
        /// </summary>
        private const int ID_Renamed_Field = 0;

        /// <summary>
        /// StartDate Field
        /// </summary>
        private const int START_DATE = 1;

        /// <summary>
        /// FinishDate Field
        /// </summary>
        private const int FINISH_DATE = 2;

        /// <summary>
        /// Duration Field
        /// </summary>
        private const int DURATION = 3;

        /// <summary>
        /// DurationType Field
        /// </summary>
        private const int DURATION_TYPE = 4;

        /// <summary>
        /// NumberOfOccurances Field
        /// </summary>
        private const int NO_OF_OCCURANCES = 5;

        /// <summary>
        /// RecurrnaceType Field
        /// </summary>
        private const int RECURRANCE_TYPE = 6;

        /// <summary>
        /// NotSureIndex Field
        /// </summary>
        private const int NOT_SURE_INDEX = 7;

        /// <summary>
        /// LengthRadioIndex Field
        /// </summary>
        private const int LENGTH_RADIO_INDEX = 8;

        /// <summary>
        /// DailyBoxRadioIndex Field
        /// </summary>
        private const int DAILY_BOX_RADIO_INDEX = 9;

        /// <summary>
        /// WeeklyBoxDayOfWeekIndex Field
        /// </summary>
        private const int WEEKLY_BOX_DAY_OF_WEEK_INDEX = 10;

        /// <summary>
        /// MonthlyBoxRadioIndex Field
        /// </summary>

        private const int MONTHLY_BOX_RADIO_INDEX = 11;

        /// <summary>
        /// YearlyBoxRadioIndex
        /// </summary>
        private const int YEARLY_BOX_RADIO_INDEX = 12;


        /// <summary>
        /// DayComboIndex
        /// </summary>
        private const int DAILY_BOX_COMBO_INDEX = 13;

        /// <summary>
        /// WeeklyBoxComboIndex Field
        /// </summary>
        private const int WEEKLY_BOX_COMBO_INDEX = 14;

        /// <summary>
        /// MonthlyBoxFirstLastComboIndex Field
        /// </summary>
        private const int MONTHLY_BOX_FIRSTLAST_COMBO_INDEX = 15;

        /// <summary>
        /// MonthlyBoxDayComboIndex
        /// </summary>
        private const int MONTHLY_BOX_DAY_COMBO_INDEX = 16;

        /// <summary>
        /// MonthlyBoxBottomRadioFrequencyComboIndex
        /// </summary>
        private const int MONTHLY_BOX_BOTTOM_RADIO_FREQUENCY_COMBO_INDEX = 17;

        /// <summary>
        /// MonthlyBoxDayIndex
        /// </summary>
        private const int MONTHLY_BOX_DAY_INDEX = 18;

        /// <summary>
        /// MonthlyBoxTopRadioFrequencyComboIndex
        /// </summary>
        private const int MONTHLY_BOX_TOP_RADIO_FREQUENCY_COMBO_INDEX = 19;

        /// <summary>
        /// FirstLastComboIndexYearlyBox
        /// </summary>
        private const int FIRSTLAST_COMBO_INDEX_YEARLY_BOX = 20;

        /// <summary>
        /// DayComboIndexYearlyBox
        /// </summary>
        private const int DAY_COMBO_INDEX_YEARLY_BOX = 21;


        /// <summary>
        /// MonthComboIndexYearlyBox
        /// </summary>
        private const int MONTH_COMBO_INDEX_YEARLY_BOX = 22;

        /// <summary>
        /// YearlyBoxDate 
        /// </summary>
        private const int YEARLY_BOX_DATE = 23;

        /// <summary>
        /// Maximum number of fields 
        /// </summary>
        private const int MAX_FIELDS = 24;

        /// <summary>
        /// Record number
        /// </summary>
        internal new const int RECORD_NUMBER = 72;

        /// <summary>
        /// Gets method for RecurringTask Id 
        /// </summary>
        /// <returns>string containing RecurringTask Id </returns>
        /// <summary>
        /// Sets method for RecurringTask Id 
        /// </summary>
        /// <param name="val"> RecurringTask Id value </param>
        internal virtual string ID
        {
            // Every property except Name and CalendarName is kept in the base field container
            // under one of the index constants above. Those constants run from 0 to 23 and must
            // stay below MAX_FIELDS, which is the size handed to the base constructor. A string
            // slot that holds null reads back as null here, because casting null to string does
            // not throw.
            get
            {
                return (string)get(ID_Renamed_Field);
            }
            set
            {
                // The same constant serves as the record position in the constructor. Renumbering
                // a field therefore changes both where it is read from and where it is stored.
                put(ID_Renamed_Field, value);
            }
        }


        /// <summary>
        /// Gets method for RecurringTask Name
        /// </summary>
        /// <returns>string containing RecurringTask Name</returns>
        /// <summary>
        /// Sets method for RecurringTask Name
        /// </summary>
        /// <param name="val"> RecurringTask Name value </param>
        public virtual string Name
        {
            get
            {
                // Name and CalendarName live in plain fields rather than in the container, so the
                // record constructor never loads them. A new instance starts with an empty name
                // and the calendar name "None".
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets method for RecurringTask CalendarsName 
        /// </summary>
        /// <returns>string containing RecurringTask CalendarsName </returns>
        /// <summary>
        /// Sets method for RecurringTask CalendarsName 
        /// </summary>
        /// <param name="val"> RecurringTask Calendar Name </param>
        public virtual string CalendarName
        {
            get
            {
                // The setter does no null check, so assigning null replaces the "None" default.
                return _calendarName;
            }
            set
            {
                _calendarName = value;
            }
        }

        /// <summary>
        /// Gets method for StartDate 
        /// </summary>
        /// <returns> Date containing StartDate </returns>
        /// <summary>
        /// Sets method for StartDate 
        /// </summary>
        /// <param name="val"> date value  </param>
        public virtual DateTime StartDate
        {
            get
            {
                // Dates are stored through putDate instead of put. This getter unboxes straight to
                // DateTime, so reading works only while the slot holds a boxed DateTime; a null
                // slot makes the cast throw NullReferenceException.
                return (DateTime)get(START_DATE);
            }
            set
            {
                // StartDate, FinishDate and YearlyBoxDate are the only fields written with
                // putDate, so keep the three in step if date storage changes.
                putDate(START_DATE, value);
            }
        }

        /// <summary>
        /// Gets method for FinishDate 
        /// </summary>
        /// <returns> Date containing FinishDate </returns>
        /// <summary>
        /// Sets method for FinishDate 
        /// </summary>
        /// <param name="val">  date value  </param>
        public virtual DateTime FinishDate
        {
            get
            {
                // These properties do not compare StartDate with FinishDate, so either can be set
                // to any value independently of the other.
                return (DateTime)get(FINISH_DATE);
            }
            set
            {
                putDate(FINISH_DATE, value);
            }
        }



        /// <summary>
        /// Gets method for Duration 
        /// </summary>
        /// <returns>int containing Duration </returns>
        /// <summary>
        /// Sets method for Duration 
        /// </summary>
        /// <param name="val"> duration value  </param>
        public virtual int Duration
        {
            get
            {
                // Unboxing to int requires the slot to hold exactly a boxed int. A boxed long or
                // short throws InvalidCastException, and null throws NullReferenceException. The
                // setter and the constructor only ever store int values here.
                return (int)get(DURATION);
            }
            set
            {
                put(DURATION, value);
            }
        }

        /// <summary>
        /// Gets method for DurationType 
        /// </summary>
        /// <returns>string containing DurationType </returns>
        /// <summary>
        /// Sets method for DurationType 
        /// </summary>
        /// <param name="val"> duration type value  </param>
        public virtual string DurationType
        {
            get
            {
                // The duration unit is kept as text, separate from the numeric Duration. The two
                // are read and written independently, and nothing here keeps them consistent.
                return (string)get(DURATION_TYPE);
            }
            set
            {
                put(DURATION_TYPE, value);
            }
        }

        /// <summary>
        /// Gets method for Number Of Occurrences 
        /// </summary>
        /// <returns>int containing Number Of Occurrences </returns>
        /// <summary>
        /// Sets method for Number Of Occurrences 
        /// </summary>
        /// <param name="val">  number of occurrences value  </param>
        public virtual int NumberOfOccurrences
        {
            get
            {
                return (int)get(NO_OF_OCCURANCES);
            }
            set
            {
                put(NO_OF_OCCURANCES, value);
            }
        }

        /// <summary>
        /// Gets method for Recurrance Type
        /// </summary>
        /// <returns>int containing RecurrnaceType </returns>
        /// <summary>
        /// Sets method for Recurrance Type
        /// </summary>
        /// <param name="val"> recurrance type value  </param>
        public virtual int RecurranceType
        {
            get
            {
                // The PERIOD_* constants at the end of the class take the values 1, 4, 8 and 16.
                // This property holds a plain int and does not check that the value is one of
                // them.
                return (int)get(RECURRANCE_TYPE);
            }
            set
            {
                put(RECURRANCE_TYPE, value);
            }
        }


        /// <summary>
        /// Gets method for LengthRadioIndex
        /// </summary>
        /// <returns>int containing LengthRadioIndex</returns>
        /// <summary>
        /// Sets method for LengthRadioIndex
        /// </summary>
        /// <param name="val"> LengthRadioIndex </param>
        public virtual int LengthRadioIndex
        {
            get
            {
                return (int)get(LENGTH_RADIO_INDEX);
            }
            set
            {
                put(LENGTH_RADIO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for DailyBoxRadioIndex
        /// </summary>
        /// <returns>int containing DailyBoxRadioIndex</returns>
        /// <summary>
        /// Sets method for DailyBoxRadioIndex
        /// </summary>
        /// <param name="val"> DailyBoxRadioIndex </param>
        public virtual int DailyBoxRadioIndex
        {
            get
            {
                return (int)get(DAILY_BOX_RADIO_INDEX);
            }
            set
            {
                put(DAILY_BOX_RADIO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for WeeklyBoxDayOfWeekIndex
        /// </summary>
        /// <returns>string containing WeeklyBoxDayOfWeekIndex</returns>
        /// <summary>
        /// Sets method for WeeklyBoxDayOfWeekIndex
        /// </summary>
        /// <param name="val"> WeeklyBoxDayOfWeekIndex </param>
        public virtual string WeeklyBoxDayOfWeekIndex
        {
            get
            {
                // Unlike the other index fields this one is text. The SUNDAY to SATURDAY constants
                // (0 to 6) are ints, so they cannot be assigned here without a conversion.
                return (string)get(WEEKLY_BOX_DAY_OF_WEEK_INDEX);
            }
            set
            {
                put(WEEKLY_BOX_DAY_OF_WEEK_INDEX, value);
            }
        }


        /// <summary>
        /// Gets method for MonthlyBoxRadioIndex
        /// </summary>
        /// <returns>int containing MonthlyBoxRadioIndex</returns>
        /// <summary>
        /// Sets method for MonthlyBoxRadioIndex
        /// </summary>
        /// <param name="val"> MonthlyBoxRadioIndex </param> 
        public virtual int MonthlyBoxRadioIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_RADIO_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_RADIO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for YearlyBoxRadioIndex
        /// </summary>
        /// <returns>int containing YearlyBoxRadioIndex</returns>
        /// <summary>
        /// Sets method for YearlyBoxRadioIndex
        /// </summary>
        /// <param name="val"> YearlyBoxRadioIndex </param>
        public virtual int YearlyBoxRadioIndex
        {
            get
            {
                return (int)get(YEARLY_BOX_RADIO_INDEX);
            }
            set
            {
                put(YEARLY_BOX_RADIO_INDEX, value);
            }
        }


        /// <summary>
        /// Gets method for Day Combo Index
        /// </summary>
        /// <returns>int containing Day Combo Index</returns>
        /// <summary>
        /// Sets method for Day Combo Index
        /// </summary>
        /// <param name="val">  Day Combo Index  </param>
        public virtual int DailyBoxComboIndex
        {
            get
            {
                return (int)get(DAILY_BOX_COMBO_INDEX);
            }
            set
            {
                put(DAILY_BOX_COMBO_INDEX, value);
            }
        }


        /// <summary>
        /// Gets method for WeeklyBoxComboIndex 
        /// </summary>
        /// <returns>int containing WeeklyBoxComboIndex </returns>
        /// <summary>
        /// Sets method for WeeklyBoxComboIndex 
        /// </summary>
        /// <param name="val">  WeeklyBoxComboIndex  </param>
        public virtual int WeeklyBoxComboIndex
        {
            get
            {
                return (int)get(WEEKLY_BOX_COMBO_INDEX);
            }
            set
            {
                put(WEEKLY_BOX_COMBO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for MonthlyBoxFirstLastComboIndex 
        /// </summary>
        /// <returns>int containing MonthlyBoxFirstLastComboIndex </returns>
        /// <summary>
        /// Sets method for MonthlyBoxFirstLastComboIndex 
        /// </summary>
        /// <param name="val">   MonthlyBoxFirstLastComboIndex  </param>
        public virtual int MonthlyBoxFirstLastComboIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_FIRSTLAST_COMBO_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_FIRSTLAST_COMBO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for MonthlyBoxDayComboIndex 
        /// </summary>
        /// <returns>int containing MonthlyBoxDayComboIndex </returns>
        /// <summary>
        /// Sets method for MonthlyBoxDayComboIndex 
        /// </summary>
        /// <param name="val">  MonthlyBoxDayComboIndex  </param>
        public virtual int MonthlyBoxDayComboIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_DAY_COMBO_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_DAY_COMBO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for MonthlyBoxBottomRadioFrequencyComboIndex 
        /// </summary>
        /// <returns>int containing MonthlyBoxBottomRadioFrequencyComboIndex </returns>
        /// <summary>
        /// Sets method for MonthlyBoxBottomRadioFrequencyComboIndex 
        /// </summary>
        /// <param name="val">  MonthlyBoxBottomRadioFrequencyComboIndex  </param>
        public virtual int MonthlyBoxBottomRadioFrequencyComboIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_BOTTOM_RADIO_FREQUENCY_COMBO_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_BOTTOM_RADIO_FREQUENCY_COMBO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for MonthlyBoxDayIndex 
        /// </summary>
        /// <returns>int containing DayIndex </returns>
        /// <summary>
        /// Sets method for MonthlyBoxDayIndex 
        /// </summary>
        /// <param name="val"> MonthlyBoxDayIndex   </param>
        public virtual int MonthlyBoxDayIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_DAY_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_DAY_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for MonthlyBoxTopRadioFrequencyComboIndex 
        /// </summary>
        /// <returns>int containing MonthlyBoxTopRadioFrequencyComboIndex </returns>
        /// <summary>
        /// Sets method for MonthlyBoxTopRadioFrequencyComboIndex 
        /// </summary>
        /// <param name="val">  MonthlyBoxTopRadioFrequencyComboIndex  </param>
        public virtual int MonthlyBoxTopRadioFrequencyComboIndex
        {
            get
            {
                return (int)get(MONTHLY_BOX_TOP_RADIO_FREQUENCY_COMBO_INDEX);
            }
            set
            {
                put(MONTHLY_BOX_TOP_RADIO_FREQUENCY_COMBO_INDEX, value);
            }
        }

        /// <summary>
        /// Gets method for YearlyBoxFirstLastComboIndex 
        /// </summary>
        /// <returns>int containing YearlyBoxFirstLastComboIndex </returns>
        /// <summary>
        /// Sets method for YearlyBoxFirstLastComboIndex 
        /// </summary>
        /// <param name="val">  YearlyBoxFirstLastComboIndex  </param>
        public virtual int YearlyBoxFirstLastComboIndex
        {
            get
            {
                // FIRST to FOURTH are 1 to 4 and LAST is 5, so a value of 5 means last, not fifth.
                return (int)get(FIRSTLAST_COMBO_INDEX_YEARLY_BOX);
            }
            set
            {
                put(FIRSTLAST_COMBO_INDEX_YEARLY_BOX, value);
            }
        }


        /// <summary>
        /// Gets method for DayComboIndexYearlyBox
        /// </summary>
        /// <returns>int containing Day Combo Index Yearly Box</returns>
        /// <summary>
        /// Sets method for DayComboIndexYearlyBox
        /// </summary>
        /// <param name="val"> DayComboIndexYearlyBox </param>
		public virtual int YearlyBoxDayComboIndex
        {
            get
            {
                return (int)get(DAY_COMBO_INDEX_YEARLY_BOX);
            }
            set
            {
                put(DAY_COMBO_INDEX_YEARLY_BOX, value);
            }
        }

        /// <summary>
        /// Gets method for YearlyBoxMonthComboIndex 
        /// </summary>
        /// <returns>int containing YearlyBoxMonthComboIndex </returns>
        /// <summary>
        /// Sets method for YearlyBoxMonthComboIndex 
        /// </summary>
        /// <param name="val">  YearlyBoxMonthComboIndex  </param>
        public virtual int YearlyBoxMonthComboIndex
        {
            get
            {
                // The month constants are one-based, from 1 (JANUARY) to 12 (DECEMBER), while the
                // weekday constants start at 0 for SUNDAY.
                return (int)get(MONTH_COMBO_INDEX_YEARLY_BOX);
            }
            set
            {
                put(MONTH_COMBO_INDEX_YEARLY_BOX, value);
            }
        }

        /// <summary>
        /// Gets method for YearlyBoxDate
        /// </summary>
        /// <returns>YearlyBoxDate</returns>
        /// <summary>
        /// Sets method for YearlyBoxDate
        /// </summary>
        /// <param name="val"> YearlyBoxDate </param>
        public virtual DateTime YearlyBoxDate
        {
            get
            {
                return (DateTime)get(YEARLY_BOX_DATE);
            }
            set
            {
                putDate(YEARLY_BOX_DATE, value);
            }
        }

        /// <summary>
        /// Gets method for Not Sure index
        /// </summary>
        /// <returns>int containing Not Sure index</returns>
        /// <summary>
        /// Sets method for Not Sure index
        /// </summary>
        /// <param name="val"> Not Sure index </param>
        internal virtual int NotSureIndex
        {
            get
            {
                // Position 7 lies between RECURRANCE_TYPE and LENGTH_RADIO_INDEX. Positions come
                // from the constants, not from the order of the assignments in the constructor, so
                // reordering those assignments moves no data.
                return (int)get(NOT_SURE_INDEX);
            }
            set
            {
                put(NOT_SURE_INDEX, value);
            }
        }


        /// <summary>Builds up the object form the associated file </summary>
        /// <param name="file"> Mpp File </param>
        public RecurringTask(MPPFile file) : this(file, Record.EMPTY_RECORD)
        {
        }

        /// <summary>Builds up the object form the associated file
        /// </summary>
        /// <param name="file"> Mpp File
        /// </param>
        /// <param name="record"> bits of the file in the form of a record
        /// </param>
        internal RecurringTask(MPPFile file, Record record) : base(file, MAX_FIELDS)
        {
            // Each field is loaded through its property setter, so the values pass through the
            // same put and putDate calls as later edits. The public constructor passes
            // Record.EMPTY_RECORD, so a task built that way holds whatever the record getters
            // yield for an empty record.
            ID = record.getString(ID_Renamed_Field);
            StartDate = record.getDate(START_DATE);
            FinishDate = record.getDate(FINISH_DATE);
            // Assigning getInteger to an int property means the slot always ends up with a boxed
            // int, which is what the int getters unbox.
            Duration = record.getInteger(DURATION);
            DurationType = record.getString(DURATION_TYPE);
            NumberOfOccurrences = record.getInteger(NO_OF_OCCURANCES);
            RecurranceType = record.getInteger(RECURRANCE_TYPE);
            NotSureIndex = record.getInteger(NOT_SURE_INDEX);
            LengthRadioIndex = record.getInteger(LENGTH_RADIO_INDEX);
            DailyBoxRadioIndex = record.getInteger(DAILY_BOX_RADIO_INDEX);
            // This field is read with getString, unlike its neighbours. Switching it to getInteger
            // would also require changing the property type.
            WeeklyBoxDayOfWeekIndex = record.getString(WEEKLY_BOX_DAY_OF_WEEK_INDEX);
            MonthlyBoxRadioIndex = record.getInteger(MONTHLY_BOX_RADIO_INDEX);
            YearlyBoxRadioIndex = record.getInteger(YEARLY_BOX_RADIO_INDEX);
            DailyBoxComboIndex = record.getInteger(DAILY_BOX_COMBO_INDEX);
            WeeklyBoxComboIndex = record.getInteger(WEEKLY_BOX_COMBO_INDEX);
            MonthlyBoxFirstLastComboIndex = record.getInteger(MONTHLY_BOX_FIRSTLAST_COMBO_INDEX);
            MonthlyBoxDayComboIndex = record.getInteger(MONTHLY_BOX_DAY_COMBO_INDEX);
            MonthlyBoxBottomRadioFrequencyComboIndex = record.getInteger(MONTHLY_BOX_BOTTOM_RADIO_FREQUENCY_COMBO_INDEX);
            MonthlyBoxDayIndex = record.getInteger(MONTHLY_BOX_DAY_INDEX);
            MonthlyBoxTopRadioFrequencyComboIndex = record.getInteger(MONTHLY_BOX_TOP_RADIO_FREQUENCY_COMBO_INDEX);
            YearlyBoxFirstLastComboIndex = record.getInteger(FIRSTLAST_COMBO_INDEX_YEARLY_BOX);
            YearlyBoxDayComboIndex = record.getInteger(DAY_COMBO_INDEX_YEARLY_BOX);
            YearlyBoxMonthComboIndex = record.getInteger(MONTH_COMBO_INDEX_YEARLY_BOX);
            // YEARLY_BOX_DATE (23) is the last slot. A new field would need index 24, with
            // MAX_FIELDS raised to 25.
            YearlyBoxDate = record.getDate(YEARLY_BOX_DATE);
        }


        /// <returns>string representation</returns>
        public override string ToString()
        {
            // RECORD_NUMBER is declared with new, hiding the base constant, so this passes 72
            // rather than the value the base class defines.
            return toString(RECORD_NUMBER);
        }

        //////  TASK recurrance flags

        /// <summary>
        /// PERIOD_DAILY
        /// </summary>
        internal static readonly int PERIOD_DAILY = 1;

        /// <summary>
        /// PERIOD_WEEKLY
        /// </summary>
        internal static readonly int PERIOD_WEEKLY = 4;

        /// <summary>
        /// PERIOD_MONTHLY
        /// </summary>
        internal static readonly int PERIOD_MONTHLY = 8;

        /// <summary>
        /// PERIOD_YEARLY
        /// </summary>
        internal static readonly int PERIOD_YEARLY = 16;

        /// <summary>
        /// SUNDAY
        /// </summary>
        internal static readonly int SUNDAY = 0;

        /// <summary>
        /// MONDAY
        /// </summary>
        internal static readonly int MONDAY = 1;

        /// <summary>
        /// TUESDAY
        /// </summary>
        internal static readonly int TUESDAY = 2;

        /// <summary>
        /// WEDNESDAY
        /// </summary>
        internal static readonly int WEDNESDAY = 3;

        /// <summary>
        /// THURSDAY
        /// </summary>
        internal static readonly int THURSDAY = 4;

        /// <summary>
        /// FRIDAY
        /// </summary>
        internal static readonly int FRIDAY = 5;

        /// <summary>
        /// SATURDAY
        /// </summary>
        internal static readonly int SATURDAY = 6;

        /// <summary>
        /// JANUARY
        /// </summary>
        internal static readonly int JANUARY = 1;

        /// <summary>
        /// FEBUARY
        /// </summary>
        internal static readonly int FEBUARY = 2;

        /// <summary>
        /// MARCH
        /// </summary>
        internal static readonly int MARCH = 3;

        /// <summary>
        /// APRIL
        /// </summary>
        internal static readonly int APRIL = 4;

        /// <summary>
        /// MAY
        /// </summary>
        internal static readonly int MAY = 5;

        /// <summary>
        /// JUNE
        /// </summary>
        internal static readonly int JUNE = 6;

        /// <summary>
        /// JULY
        /// </summary>
        internal static readonly int JULY = 7;

        /// <summary>
        /// AUGUST
        /// </summary>
        internal static readonly int AUGUST = 8;

        /// <summary>
        /// SEPTEMBER
        /// </summary>
        internal static readonly int SEPTEMBER = 9;

        /// <summary>
        /// OCTOBER
        /// </summary>
        internal static readonly int OCTOBER = 10;

        /// <summary>
        /// NOVEMBER
        /// </summary>
        internal static readonly int NOVEMBER = 11;

        /// <summary>
        /// DECEMBER
        /// </summary>
        internal static readonly int DECEMBER = 12;

        /// <summary>
        /// DIAlOG INDEX_TYPE_EVERY
        /// </summary>
        internal static readonly int INDEX_TYPE_EVERY = 1;

        /// <summary>
        /// INDEX_EVERY_OTHER
        /// </summary>
        internal static readonly int INDEX_EVERY_OTHER = 2;

        /// <summary>
        /// INDEX_EVERY_3RD
        /// </summary>
        internal static readonly int INDEX_EVERY_3RD = 3;

        /// <summary>
        /// INDEX_EVERY_4TH
        /// </summary>
        internal static readonly int INDEX_EVERY_4TH = 4;

        /// <summary>
        /// INDEX_EVERY_5TH
        /// </summary>
        internal static readonly int INDEX_EVERY_5TH = 5;

        /// <summary>
        /// INDEX_EVERY_6TH
        /// </summary>
        internal static readonly int INDEX_EVERY_6TH = 6;

        /// <summary>
        /// INDEX_EVERY_7TH
        /// </summary>
        internal static readonly int INDEX_EVERY_7TH = 7;

        /// <summary>
        /// INDEX_EVERY_8TH
        /// </summary>
        internal static readonly int INDEX_EVERY_8TH = 8;

        /// <summary>
        /// INDEX_EVERY_9TH
        /// </summary>
        internal static readonly int INDEX_EVERY_9TH = 9;

        /// <summary>
        /// INDEX_EVERY_10TH
        /// </summary>
        internal static readonly int INDEX_EVERY_10TH = 10;

        /// <summary>
        /// INDEX_EVERY_11TH
        /// </summary>
        internal static readonly int INDEX_EVERY_11TH = 11;

        /// <summary>
        /// INDEX_EVERY_12TH
        /// </summary>
        internal static readonly int INDEX_EVERY_12TH = 12;

        /// <summary>
        /// FIRST
        /// </summary>
        internal static readonly int FIRST = 1;

        /// <summary>
        /// SECOND
        /// </summary>
        internal static readonly int SECOND = 2;

        /// <summary>
        /// THIRD
        /// </summary>
        internal static readonly int THIRD = 3;

        /// <summary>
        /// FOURTH
        /// </summary>
        internal static readonly int FOURTH = 4;

        /// <summary>
        /// LAST
        /// </summary>
        internal static readonly int LAST = 5;

    }
}
