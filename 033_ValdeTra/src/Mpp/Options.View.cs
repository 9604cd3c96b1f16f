/*
 * Builds the table of date display formats used by the view options. Each format is a DateFormat
 * stored in Patterns under a numeric ID, while OrderList and OrderListHPS map list positions to
 * those IDs. A constructor first reads the current culture's day/month/year order (SetOrder), then
 * fills the table (SetPatterns or SetPatternData); the first constructor also appends two formats
 * for each distinct short-date pattern found in a fixed set of cultures. GetDate turns a DateTime
 * and an ID into text: it builds IDs 18 and 19 as week numbers itself and passes every other ID to
 * DateFormat.ToString, which joins a date pattern with a short time pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp {
    /// <summary>
    /// One instance holds one format table. Patterns must be filled before any Get method runs, and
    /// both constructors do this before they return.
    /// </summary>
    public class OptionsViewDate {
        // OPTIONS > VIEW
        // Style tab
        // DATES GROUP
        #region "Variables"

        public bool UserFormat;

        // Index of the dates pattern - GUI Default
        public int Default;

        // List of the dates patterns
        public SortedList Patterns;

        // List of the dates order labels
        public SortedList OrderList;
        /// <summary>
        /// Same value type as OrderList, but SetPatterns adds only twelve of its built-in IDs here.
        /// IDs 2, 3, 6, 10, 11, 14, 15, 18 and 19 appear only in OrderList.
        /// </summary>
        public SortedList OrderListHPS;

        Lang mLang;
        /// <summary>
        /// Date order code from 0 to 5, as listed on Order. The pattern switches in SetPatterns
        /// read it, so SetOrder must run first.
        /// </summary>
        int _Order;
        /// <summary>
        /// Set by SetPatterns and by SetPatternData, then overwritten at the start of every GetDate
        /// call, so Separator reports the value from the latest of these.
        /// </summary>
        string dSep;
        /// <summary>
        /// "MM" or "M", depending on whether the current culture's short date pattern contains
        /// "MM"; dDay works the same way with "dd" and "d". Only SetPatterns sets them.
        /// </summary>
        string dMo;
        string dDay;

        /// <summary>
        /// Changes the OrderList keys of every ID and the pattern text of many IDs, so a Japanese
        /// list shows the same IDs in a different order.
        /// </summary>
        bool IsJp;
        /// <summary>
        /// The first constructor creates CInfoEn and CInfoJp only for Japanese and never creates
        /// CInfoEnGB. The second constructor creates all three.
        /// </summary>
        CultureInfo CInfoEn;
        CultureInfo CInfoJp;
        CultureInfo CInfoEnGB;

        /// <summary>
        /// Text returned for dates whose year is at either end of the DateTime range. It is read
        /// from the language dictionary at construction.
        /// </summary>
        string NotAvail;

        /// <summary>
        /// GetDate and GetDefaultDate take their own file argument, which hides this field inside
        /// them, so setting File does not affect their week calculations.
        /// </summary>
        MPPFile mFile;

        #endregion

        #region "Properties"

        /// <summary>
        /// Date/Time Order
        /// MDY: 0 / DMY: 1 / DYM: 2 / MYD: 3 / YMD: 4 / YDM: 5
        /// </summary>
        /// <value>Integer value of the date/time order</value>
        public int Order {
            get {
                return _Order;
            }
        }

        /// <summary>
        /// Date separator
        /// </summary>
        /// <value>Values of the Dates Separator of .MPP file</value>
        /// <remarks>It can be one of three values: "." or "/" or "-"</remarks>
        public string Separator {
            get {
                return dSep;
            }
        }

        /// <summary>
        /// Returns a clone, so a caller can change the result without touching the culture it came
        /// from; the clone is writable even when the source is read-only.
        /// </summary>
        public System.Globalization.DateTimeFormatInfo format {
            get {
                System.Globalization.DateTimeFormatInfo toReturn;
                if (UserFormat == false) {
                    toReturn = (System.Globalization.DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                } else {
                    // Default is 1 after GetPattern() has moved it from 0, which selects en-US,
                    // the culture of ID 1 ("M/d/yyyy"). Any other value gives en-GB.
                    if (Default == 1) {
                        toReturn = (System.Globalization.DateTimeFormatInfo)CInfoEn.DateTimeFormat.Clone();
                    } else {
                        toReturn = (System.Globalization.DateTimeFormatInfo)CInfoEnGB.DateTimeFormat.Clone();
                    }
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Stored only. The formatting methods in this class use their file parameter, not this
        /// property.
        /// </summary>
        public MPPFile File {
            get {
                return mFile;
            }
            set {
                mFile = value;
            }
        }

        #endregion

        /// <summary>
        /// ID used by GetShortDate. It reads Patterns[1] directly, without the fallback that
        /// GetDate applies to unknown IDs.
        /// </summary>
        private int ShortID = 1;

        /// <summary>
        /// Cultures scanned by GetFormats. Their short date patterns are the source of the extra
        /// formats that SetFixedPatterns appends.
        /// </summary>
        private List<string> cultures = new List<string> { "zh-CN", "cs-CZ", "nl-NL", "en-US", "fr-FR", "de-DE", "it-IT", "ja-JP", "ro-RO", "ru-RU", "es-ES", "sv-SE" };

        #region Controles atypiques sur certains formats de date regionaux

        /// <summary>
        /// DateTime.MinValue marks "not built yet"; DateTemplate replaces it on first read, and the
        /// value never changes after that.
        /// </summary>
        private DateTime mDateTemplate = DateTime.MinValue;

        /// <summary>
        /// A date with digits used in the controls that are too wide
        /// </summary>
        public DateTime DateTemplate {
            get
            {
                // The template date is 29 January 2020 at 14:33, a Wednesday.
                if (mDateTemplate == DateTime.MinValue)
                {
                    mDateTemplate = new DateTime(2020, 01, 29, 14, 33, 00);
                }
                return mDateTemplate;
            }
        }

        /// <summary>
        /// Appends the GetFormats results after the built-in IDs. It needs non-empty lists, because
        /// Enumerable.Max throws on an empty sequence, so it can only run after SetPatterns.
        /// </summary>
        void SetFixedPatterns()
        {
            List<DateFormat> fixedFormats = GetFormats();

            // add them at the end of the lists
            // Patterns
            int i = Enumerable.Max(Patterns.Keys.Cast<int>());
            // The highest built-in ID is 20, so the first appended format gets ID 21 and OrderList
            // key 21. For OrderListHPS the highest key is 17 for non-Japanese and 16 for Japanese,
            // so that list continues from 18 or 17.
            int j = Enumerable.Max(OrderList.Keys.Cast<int>());
            int k = Enumerable.Max(OrderListHPS.Keys.Cast<int>());

            foreach (DateFormat df in fixedFormats) {
                // i is incremented before both OrderList and OrderListHPS receive it, so all three
                // lists refer to the same new ID.
                Patterns.Add(++i, df);
                OrderList.Add(++j, i);
                OrderListHPS.Add(++k, i);
            }
        }

        /// <summary>
        /// Returns two entries for each distinct ShortDatePattern in the cultures list: one without
        /// a time and one with the culture's short time appended. The entries keep the order of
        /// that list.
        /// </summary>
        private List<DateFormat> GetFormats()
        {
            var toReturn = new List<DateFormat>();
            var found = new SortedSet<string>();

            foreach (string culture in cultures) {
                // The DateFormat keeps this culture, so month and day names and the time pattern
                // come from that culture, not the current one.
                CultureInfo cInfo = new CultureInfo(culture);
                string patternToTest = cInfo.DateTimeFormat.ShortDatePattern;

                // When two cultures share a short date pattern, only the first one in the list
                // adds entries.
                if (!found.Contains(patternToTest)) {
                    found.Add(patternToTest);

                    toReturn.Add(
                                 new DateFormat() {
                                     Pattern = patternToTest,
                                     CInfo = cInfo,
                                     HasTime = false
                                 }
                                );

                    // Same pattern and culture as the entry above, but with HasTime set, so the
                    // culture's short time pattern follows the date.
                    toReturn.Add(
                                 new DateFormat() {
                                     Pattern = patternToTest,
                                     CInfo = cInfo,
                                     HasTime = true
                                 }
                                );
                }
            }

            return toReturn;
        }

        #endregion


        #region "Constructors"
        /// <summary>
        /// Culture-driven setup. UserFormat stays false. The order of steps matters: SetOrder
        /// supplies _Order to SetPatterns, and SetPatterns must fill the lists before
        /// SetFixedPatterns reads their maximum keys.
        /// </summary>
        public OptionsViewDate(Lang lang) {
            mLang = lang;
            IsJp = lang.CultureName == "ja-JP";
            if (IsJp) {
                CInfoEn = new CultureInfo("en-US");
                CInfoJp = new CultureInfo("ja-JP");
                // Uses the first optional calendar of ja-JP for this copy only. IDs 5 and 10
                // format with CInfoJp and use the era specifier "gg".
                CInfoJp.DateTimeFormat.Calendar = CInfoJp.OptionalCalendars[0];
            }

            Default = 0;

            // Looked up once per instance, and returned by GetDate and DateFormat.ToString for
            // out-of-range years.
            NotAvail = mLang.HPVDictionary["kDate_NotAvailable"].ToString();

            // set _order
            SetOrder();

            // set patterns
            SetPatterns();

            // Only this constructor appends the per-culture formats. The second constructor never
            // calls SetFixedPatterns.
            SetFixedPatterns();
        }

        /// <summary>
        /// Setup with a user-format choice. All three helper cultures are created whatever the
        /// language, because format may need en-GB and SetPatterns may need en-US or ja-JP.
        /// </summary>
        public OptionsViewDate(Lang lang, bool userFormat) {
            mLang = lang;
            UserFormat = userFormat;

            IsJp = lang.CultureName == "ja-JP";
            CInfoEn = new CultureInfo("en-US");
            CInfoEnGB = new CultureInfo("en-GB");
            CInfoJp = new CultureInfo("ja-JP");
            CInfoJp.DateTimeFormat.Calendar = CInfoJp.OptionalCalendars[0];

            Default = 0;

            NotAvail = mLang.HPVDictionary["kDate_NotAvailable"].ToString();

            // set _order
            SetOrder();

            // Set patterns
            SetPatternData();
        }

        /// <summary>
        /// With UserFormat it replaces the culture-driven table with a fixed two-entry table;
        /// otherwise it builds the full table through SetPatterns.
        /// </summary>
        void SetPatternData() {
            if (UserFormat == true) {
                Patterns = new SortedList();
                OrderList = new SortedList();
                OrderListHPS = new SortedList();

                //3.2 Order and Separator of dates.
                //3.2.1 Dates can use either slashes or dashes as month/day/year or day/month/year separators.
                dSep = "/";

                //dum variables
                DateFormat df;
                int count, key;
                // Two passes give IDs 1 and 2, each stored under the same key in OrderList and
                // OrderListHPS. There is no ID 0 in this mode.
                for (int i = 0; i < 2; i++) {
                    count = 1 + i;
                    df = new DateFormat();
                    Patterns.Add(count, df);

                    key = 1 + i;
                    OrderList.Add(key, count);
                    OrderListHPS.Add(key, count);

                    // We pass the culture only if needed.
                    df.CInfo = CInfoEn;

                    // Pass 0 gives "M/d/yyyy" and pass 1 gives "d/M/yyyy". Both use en-US and have
                    // no time part.
                    switch (i) {
                        case 0:
                            df.Pattern = "M" + dSep + "d" + dSep + "yyyy";
                            break;
                        case 1:
                            df.Pattern = "d" + dSep + "M" + dSep + "yyyy";
                            break;
                    }
                    df.HasTime = false;
                }
            } else {
                // In this branch the table has no appended per-culture formats, because this
                // constructor never calls SetFixedPatterns.
                SetPatterns();
            }
        }

        /// <summary>
        /// Builds built-in IDs 0 to 17, then 20, 18 and 19. OrderList keys run from 0 to 20 with
        /// each used once for either IsJp value, while OrderListHPS takes only a subset. Each ID
        /// reads the stored _Order, dSep, dMo and dDay.
        /// </summary>
        void SetPatterns()
        {
            Patterns = new SortedList();
            OrderList = new SortedList();
            OrderListHPS = new SortedList();

            // The separator comes from the current culture through MPPDatePattern, not from the
            // application culture that formats the dates.
            dSep = MPPDatePattern.GetDateSeparator(CultureInfo.CurrentCulture.DateTimeFormat);

            //dum variables
            dDay = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Contains("dd") ? "dd" : "d";
            // For a current short date pattern of "M/d/yyyy", dMo is "M" and dDay is "d". For
            // "dd/MM/yyyy" they are "MM" and "dd".
            dMo = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.Contains("MM") ? "MM" : "M";

            DateFormat df;
            int count = 0;
            df = new DateFormat();
            Patterns.Add(count, df);

            // The key is the position of this ID in the option list: ID 0 is first for
            // non-Japanese and sixteenth (key 15) for Japanese.
            int key = IsJp ? 15 : 0;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            // With order 0, "M" and "d" and a "/" separator, ID 0 becomes "M/d/yy". The time added
            // because HasTime is set then gives "1/29/20 2:33 PM" for DateTemplate under en-US.
            switch (_Order) {
                case 0:
                    df.Pattern = dMo + dSep + dDay + dSep + "yy";
                    break;
                case 1:
                    df.Pattern = dDay + dSep + dMo + dSep + "yy";
                    break;
                case 2:
                    df.Pattern = dDay + dSep + "yy" + dSep + dMo;
                    break;
                case 3:
                    df.Pattern = dMo + dSep + "yy" + dSep + dDay;
                    break;
                case 4:
                    df.Pattern = "yy" + dSep + dMo + dSep + dDay;
                    break;
                case 5:
                    df.Pattern = "yy" + dSep + dDay + dSep + dMo;
                    break;
            }
            df.HasTime = true;





            // ID 1 has the same numeric date as ID 0 but no time. GetShortDate always uses it.
            count = 1;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 12 : 1;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            switch (_Order) {
                case 0:
                    df.Pattern = dMo + dSep + dDay + dSep + "yy";
                    break;
                case 1:
                    df.Pattern = dDay + dSep + dMo + dSep + "yy";
                    break;
                case 2:
                    df.Pattern = dDay + dSep + "yy" + dSep + dMo;
                    break;
                case 3:
                    df.Pattern = dMo + dSep + "yy" + dSep + dDay;
                    break;
                case 4:
                    df.Pattern = "yy" + dSep + dMo + dSep + dDay;
                    break;
                case 5:
                    df.Pattern = "yy" + dSep + dDay + dSep + dMo;
                    break;
            }
            df.HasTime = false;





            // ID 2 uses the full month name and four-digit year and adds the time. It is added to
            // OrderList only.
            count = 2;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 17 : 3;
            OrderList.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            // The Japanese table uses only dDay here, with no month or year.
            if (IsJp) {
                df.Pattern = dDay;
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "MMMM dd, yyyy";
                        break;
                    case 1:
                        df.Pattern = "dd MMMM, yyyy";
                        break;
                    case 2:
                        df.Pattern = "dd, yyyy MMMM";
                        break;
                    case 3:
                        df.Pattern = "MMMM, yyyy dd";
                        break;
                    case 4:
                        df.Pattern = "yyyy MMMM dd";
                        break;
                    case 5:
                        df.Pattern = "yyyy dd MMMM";
                        break;
                }
            }

            df.HasTime = true;





            // Same as ID 2 but without time. It is also absent from OrderListHPS.
            count = 3;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 11 : 4;
            OrderList.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                df.Pattern = dDay;
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "MMMM dd, yyyy";
                        break;
                    case 1:
                        df.Pattern = "dd MMMM, yyyy";
                        break;
                    case 2:
                        df.Pattern = "dd, yyyy MMMM";
                        break;
                    case 3:
                        df.Pattern = "MMMM, yyyy dd";
                        break;
                    case 4:
                        df.Pattern = "yyyy MMMM dd";
                        break;
                    case 5:
                        df.Pattern = "yyyy dd MMMM";
                        break;
                }
            }
            df.HasTime = false;





            // Month and day only; orders 0, 3 and 4 put the month first. The Japanese variant
            // quotes its suffix as a literal, so the formatter copies it unchanged.
            count = 4;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 8 : 5;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "MMMMd'日'";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "d'日'MMMM";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "MMM dd";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "dd MMM";
                        break;
                }
            }
            df.HasTime = true;





            // The backtick is not a format specifier, so .NET copies it as is. With order 0 and
            // en-US, DateTemplate gives "Jan 29 `20".
            count = 5;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 10 : 6;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            // Only Japanese uses CInfoJp here, which carries the calendar set in the constructor
            // for the "gg" era pattern.
            df.CInfo = IsJp ? CInfoJp : mLang.ApplicationCulture;

            if (IsJp) {
                df.Pattern = "gg y'年'M'月'd'日'";
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "MMM dd `yy";
                        break;
                    case 1:
                        df.Pattern = "dd MMM `yy";
                        break;
                    case 2:
                        df.Pattern = "dd `yy MMM";
                        break;
                    case 3:
                        df.Pattern = "MMM `yy dd";
                        break;
                    case 4:
                        df.Pattern = "`yy MMM dd";
                        break;
                    case 5:
                        df.Pattern = "`yy dd MMM";
                        break;
                }
            }
            df.HasTime = false;




            // Like ID 4 but with the full month name and no time. It is added to OrderList only.
            count = 6;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 4 : 7;
            OrderList.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "MMMMd'日'";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "d'日'MMMM";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "MMMM dd";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "dd MMMM";
                        break;
                }
            }
            df.HasTime = false;




            // Abbreviated month and day, without time, in both lists.
            count = 7;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 5 : 8;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            // Japanese ID 7 forces en-US, so its month names are English.
            df.CInfo = IsJp ? CInfoEn : mLang.ApplicationCulture;

            switch (_Order) {
                case 0:
                case 3:
                case 4:
                    df.Pattern = "MMM dd";
                    break;
                case 1:
                case 2:
                case 5:
                    df.Pattern = "dd MMM";
                    break;
            }
            df.HasTime = false;




            // Numeric date with the weekday abbreviation "ddd", placed first for non-Japanese and
            // in parentheses after the date for Japanese. This ID also adds the time.
            count = 8;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 16 : 9;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                        df.Pattern = dMo + dSep + dDay + dSep + "yy (ddd)";
                        break;
                    case 1:
                        df.Pattern = dDay + dSep + dMo + dSep + "yy (ddd)";
                        break;
                    case 2:
                        df.Pattern = dDay + dSep + "yy" + dSep + dMo + " (ddd)";
                        break;
                    case 3:
                        df.Pattern = dMo + dSep + "yy" + dSep + dDay + " (ddd)";
                        break;
                    case 4:
                        df.Pattern = "yy" + dSep + dMo + dSep + dDay + " (ddd)";
                        break;
                    case 5:
                        df.Pattern = "yy" + dSep + dDay + dSep + dMo + " (ddd)";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "ddd " + dMo + dSep + dDay + dSep + "yy";
                        break;
                    case 1:
                        df.Pattern = "ddd " + dDay + dSep + dMo + dSep + "yy";
                        break;
                    case 2:
                        df.Pattern = "ddd " + dDay + dSep + "yy" + dSep + dMo;
                        break;
                    case 3:
                        df.Pattern = "ddd " + dMo + dSep + "yy" + dSep + dDay;
                        break;
                    case 4:
                        df.Pattern = "ddd yy" + dSep + dMo + dSep + dDay;
                        break;
                    case 5:
                        df.Pattern = "ddd yy" + dSep + dDay + dSep + dMo;
                        break;
                }
            }
            df.HasTime = true;





            // Same patterns as ID 8 but without time.
            count = 9;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 14 : 10;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                        df.Pattern = dMo + dSep + dDay + dSep + "yy (ddd)";
                        break;
                    case 1:
                        df.Pattern = dDay + dSep + dMo + dSep + "yy (ddd)";
                        break;
                    case 2:
                        df.Pattern = dDay + dSep + "yy" + dSep + dMo + " (ddd)";
                        break;
                    case 3:
                        df.Pattern = dMo + dSep + "yy" + dSep + dDay + " (ddd)";
                        break;
                    case 4:
                        df.Pattern = "yy" + dSep + dMo + dSep + dDay + " (ddd)";
                        break;
                    case 5:
                        df.Pattern = "yy" + dSep + dDay + dSep + dMo + " (ddd)";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "ddd " + dMo + dSep + dDay + dSep + "yy";
                        break;
                    case 1:
                        df.Pattern = "ddd " + dDay + dSep + dMo + dSep + "yy";
                        break;
                    case 2:
                        df.Pattern = "ddd " + dDay + dSep + "yy" + dSep + dMo;
                        break;
                    case 3:
                        df.Pattern = "ddd " + dMo + dSep + "yy" + dSep + dDay;
                        break;
                    case 4:
                        df.Pattern = "ddd yy" + dSep + dMo + dSep + dDay;
                        break;
                    case 5:
                        df.Pattern = "ddd yy" + dSep + dDay + dSep + dMo;
                        break;
                }
            }
            df.HasTime = false;




            // For non-Japanese, the day field follows dDay, so with order 1 and "d" the pattern is
            // "ddd d MMM, `yy". It is added to OrderList only.
            count = 10;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 18 : 11;
            OrderList.Add(key, count);

            df.CInfo = IsJp ? CInfoJp : mLang.ApplicationCulture;

            if (IsJp) {
                df.Pattern = "gg y'年'M'月'd'日' dddd";
            } else {
                switch (_Order) {
                    case 0:
                        df.Pattern = "ddd MMM " + dDay + ", `yy";
                        break;
                    case 1:
                        df.Pattern = "ddd " + dDay + " MMM, `yy";
                        break;
                    case 2:
                        df.Pattern = "ddd " + dDay + ", `yy MMM";
                        break;
                    case 3:
                        df.Pattern = "ddd MMM, `yy " + dDay;
                        break;
                    case 4:
                        df.Pattern = "ddd, `yy MMM " + dDay;
                        break;
                    case 5:
                        df.Pattern = "ddd, `yy " + dDay + " MMM";
                        break;
                }
            }
            df.HasTime = false;




            // Weekday only: the full name for Japanese and the abbreviation otherwise, followed by
            // the time.
            count = 11;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 2 : 12;
            OrderList.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                df.Pattern = "dddd";
            } else {
                df.Pattern = "ddd";
            }
            df.HasTime = true;




            // Numeric month and day with no year. Orders 0, 3 and 4 put the month first.
            count = 12;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 6 : 16;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            switch (_Order) {
                case 0:
                case 3:
                case 4:
                    df.Pattern = dMo + dSep + dDay;
                    break;
                case 1:
                case 2:
                case 5:
                    df.Pattern = dDay + dSep + dMo;
                    break;
            }
            df.HasTime = false;




            // Two-digit day of the month only. For Japanese it is the first entry (key 0).
            count = 13;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 0 : 17;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            df.Pattern = "dd";
            df.HasTime = false;




            // The pattern is empty and HasTime is true, so ToString and FullPattern produce the
            // short time alone, with no leading space.
            count = 14;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 3 : 18;
            OrderList.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            df.Pattern = "";
            df.HasTime = true;




            // Abbreviated month, day and weekday. For Japanese, CInfoEn is used, so the month and
            // weekday names are English.
            count = 15;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 9 : 13;
            OrderList.Add(key, count);

            df.CInfo = IsJp ? CInfoEn : mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "MMM " + dDay + " ddd";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = dDay + " MMM ddd";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "ddd MMM " + dDay;
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "ddd " + dDay + " MMM";
                        break;
                }
            }
            df.HasTime = false;




            // Numeric month and day with the weekday: the weekday comes first for non-Japanese and
            // in parentheses after the date for Japanese.
            count = 16;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 7 : 14;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = dMo + dSep + dDay + " (ddd)";
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = dDay + dSep + dMo + " (ddd)";
                        break;
                }
            } else {
                switch (_Order) {
                    case 0:
                    case 3:
                    case 4:
                        df.Pattern = "ddd " + dMo + dSep + dDay;
                        break;
                    case 1:
                    case 2:
                    case 5:
                        df.Pattern = "ddd " + dDay + dSep + dMo;
                        break;
                }
            }
            df.HasTime = false;




            // Weekday and day of month. The Japanese form puts the weekday in parentheses after
            // the day.
            count = 17;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = IsJp ? 1 : 15;
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            if (IsJp) {
                df.Pattern = "d (ddd)";
            } else {
                df.Pattern = "ddd " + dDay;
            }
            df.HasTime = false;




            // ID 20 is added before IDs 18 and 19. Its numeric date uses a four-digit year and it
            // sits at OrderList key 2 for non-Japanese.
            count = 20;
            df = new DateFormat();
            Patterns.Add(count, df);

            key = (IsJp ? 13 : 2);
            OrderList.Add(key, count);
            OrderListHPS.Add(key, count);

            df.CInfo = mLang.ApplicationCulture;

            switch (_Order) {
                case 0:
                    df.Pattern = dMo + dSep + dDay + dSep + "yyyy";
                    break;
                case 1:
                    df.Pattern = dDay + dSep + dMo + dSep + "yyyy";
                    break;
                case 2:
                    df.Pattern = dDay + dSep + "yyyy" + dSep + dMo;
                    break;
                case 3:
                    df.Pattern = dMo + dSep + "yyyy" + dSep + dDay;
                    break;
                case 4:
                    df.Pattern = "yyyy" + dSep + dMo + dSep + dDay;
                    break;
                case 5:
                    df.Pattern = "yyyy" + dSep + dDay + dSep + dMo;
                    break;
            }
            df.HasTime = false;





            // ID 18 has no pattern; GetDate builds its text as a week number and day number. Its
            // key is 19 for both languages.
            count = 18;
            key = 19;
            df = new DateFormat();
            Patterns.Add(count, df);
            OrderList.Add(key, count);



            // ID 19 has no pattern either; GetDate adds the year and time to the week form. It is
            // added to OrderList only, at key 20.
            count = 19;
            key = 20;
            df = new DateFormat();
            Patterns.Add(count, df);

            OrderList.Add(key, count);
        }

        #endregion
        #region "Public methods"

        /// <summary>
        /// Returns the pattern text of Default, as built by DateFormat.ToString(). Note that it
        /// writes 1 back into Default when UserFormat is set and Default is 0.
        /// </summary>
        public string GetPattern() {
            if (UserFormat == true && Default == 0) Default = 1;

            return Patterns[Default].ToString();
        }

        /// <summary>
        /// No fallback: the ID must exist in Patterns.
        /// </summary>
        public string GetPattern(int mID) {
            return Patterns[mID].ToString();
        }

        /// <summary>
        /// Formats mDate with the format of mID. The mFile argument only sets the first day of the
        /// week for IDs 18 and 19; when it is null, Sunday is used.
        /// </summary>
        public string GetDate(DateTime mDate, int mID, MPPFile mFile) {
            var toReturn = "";

            // The separator is read again from the current culture on every call, so IDs 18 and 19
            // follow a culture change made after construction.
            dSep = MPPDatePattern.GetDateSeparator(CultureInfo.CurrentCulture.DateTimeFormat);

            // Unknown IDs fall back to Default, or to 1 in user-format mode where ID 0 does not
            // exist.
            if (!Patterns.Contains(mID)) mID = (UserFormat == true && Default == 0) ? 1 : Default;

            // Years 1 and 9999 are excluded, so DateTime.MinValue and DateTime.MaxValue, and any
            // date in those years, give NotAvail.
            if (mDate.Year > DateTime.MinValue.Year && mDate.Year < DateTime.MaxValue.Year) {
                // Week form using FirstFourDayWeek. For DateTemplate with no file and a Gregorian
                // calendar, the week is 5 and the day is 4, so the result is the upper-cased label
                // followed by "5/4" when the separator is "/".
                if (mID == 18) {
                    string wPattern = mLang.HPVDictionary["kDate_0_Wk"].ToString().ToUpper();

                    Calendar cal = mLang.FileCulture.Calendar;
                    int weekNumber;
                    if (mFile != null) {
                        // WeekStartDay is used as a DayOfWeek number, where 0 is Sunday.
                        weekNumber = cal.GetWeekOfYear(mDate, CalendarWeekRule.FirstFourDayWeek, (DayOfWeek)mFile.ProjectHeader.WeekStartDay);
                    } else {
                        weekNumber = cal.GetWeekOfYear(mDate, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Sunday);
                    }

                    string strDay;

                    if (mFile != null) {
                        // Day number 1 to 7 counted from the week start. With Monday (1) as the
                        // start, a Sunday gives (0 - 1 + 7) % 7 + 1 = 7 and a Wednesday gives 3.
                        // Adding 7 keeps the left operand of % non-negative.
                        strDay = ((((int)cal.GetDayOfWeek(mDate) - mFile.ProjectHeader.WeekStartDay + 7) % 7) + 1).ToString();
                    } else {
                        strDay = ((((int)cal.GetDayOfWeek(mDate)) % 7) + 1).ToString();
                    }
                    toReturn = wPattern + string.Format("{0}" + dSep + "{1}", weekNumber, strDay);
                } else if (mID == 19) {
                    // Same as ID 18 but with FirstFullWeek, and with the two-digit year and the
                    // short time appended. DateTemplate with no file gives week 4, day 4, "20" and
                    // the time.
                    string wPattern = mLang.HPVDictionary["kDate_0_Wk"].ToString().ToUpper();

                    Calendar cal = mLang.FileCulture.Calendar;
                    int weekNumber;

                    if (mFile != null) {
                        weekNumber = cal.GetWeekOfYear(mDate, CalendarWeekRule.FirstFullWeek, (DayOfWeek)mFile.ProjectHeader.WeekStartDay);
                    } else {
                        weekNumber = cal.GetWeekOfYear(mDate, CalendarWeekRule.FirstFullWeek, DayOfWeek.Sunday);
                    }

                    string strDay;
                    if (mFile != null) {
                        strDay = (((int)cal.GetDayOfWeek(mDate) - mFile.ProjectHeader.WeekStartDay + 7) % 7 + 1).ToString();
                    } else {
                        strDay = (((int)cal.GetDayOfWeek(mDate)) % 7 + 1).ToString();
                    }

                    // The time and the week calendar come from FileCulture, not from the
                    // application culture used by the other IDs.
                    string strTime = mDate.ToString(mLang.FileCulture.DateTimeFormat.ShortTimePattern);
                    string yy = mDate.ToString("yy");

                    // Result shape: label, week, separator, day, separator, year, a space, then
                    // the time.
                    toReturn = wPattern + string.Format("{0}" + dSep + "{1}" + dSep + "{2} {3}", weekNumber, strDay, yy, strTime);
                } else
                    toReturn = ((DateFormat)Patterns[mID]).ToString(mDate, ref NotAvail);
            } else
                toReturn = NotAvail;

            return toReturn;
        }

        /// <summary>
        /// Same as GetDate with Default as the ID, so the user-format fallback to ID 1 also applies
        /// here.
        /// </summary>
        public string GetDefaultDate(DateTime mDate, MPPFile mFile) {
            var toReturn = GetDate(mDate, Default, mFile);
            return toReturn;
        }

        /// <summary>
        /// Always ID 1 without a range check on the ID. Out-of-range years still give NotAvail
        /// through DateFormat.ToString.
        /// </summary>
        public string GetShortDate(DateTime mDate) {
            var toReturn = "";

            toReturn = ((DateFormat)Patterns[ShortID]).ToString(mDate, ref NotAvail);
            return toReturn;
        }

        /// <summary>
        /// index is a position in OrderList, read with GetByIndex. The built-in keys run from 0 to
        /// 20, so positions 0 to 20 cover every built-in ID in both languages; for example,
        /// non-Japanese key 2 maps to ID 20.
        /// </summary>
        public int GetID(int index) {
            return (int)OrderList.GetByIndex(index);
        }

        /// <summary>
        /// Gets ID If index is computed exactly as in HPS
        /// </summary>
        public int GetIDHPS(int index) {
            // OrderListHPS holds fewer entries than OrderList, so the same position can give a
            // different ID here.
            return (int)OrderListHPS.GetByIndex(index);
        }
        #endregion
        #region "Private methods"
        /// <summary>
        /// Converts the letter code from GetDateOrder into _Order. Any other string, which
        /// GetDateOrder does not produce, gives 0 (MDY).
        /// </summary>
        void SetOrder() {
            string dOrder = GetDateOrder();
            switch (dOrder) {
                case "MDY":
                    _Order = 0;
                    break;
                case "DMY":
                    _Order = 1;
                    break;
                case "DYM":
                    _Order = 2;
                    break;
                case "MYD":
                    _Order = 3;
                    break;
                case "YMD":
                    _Order = 4;
                    break;
                case "YDM":
                    _Order = 5;
                    break;
                default:
                    _Order = 0;
                    break;
            }
        }

        /// <summary>
        /// Finds the order of day, month and year in the current culture's pattern. If any of the
        /// three letters is missing, it returns "MDY".
        /// </summary>
        string GetDateOrder() {
            string W = "MDY";

            string wDateFormat = null;

            // The short pattern is used only if it contains a year; otherwise the long pattern is
            // read.
            if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.IndexOf("y") >= 0) {
                wDateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            } else {
                wDateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
            }

            if (wDateFormat != null) {
                int pD = wDateFormat.IndexOf("d");
                int pM = wDateFormat.IndexOf("M");
                int pY = wDateFormat.IndexOf("y");

                // The three positions are always different, because they are first matches of
                // different letters, so the Add calls below never get duplicate keys.
                if (pD >= 0 && pM >= 0 && pY >= 0) {
                    W = "";

                    // Keys are character positions. For "d/M/yyyy" they are 0, 2 and 4, and the
                    // loop builds "DMY".
                    SortedList wOrder = new SortedList();
                    wOrder.Add(pD, "D");
                    wOrder.Add(pM, "M");
                    wOrder.Add(pY, "Y");

                    foreach (string wChar in wOrder.Values) {
                        W += wChar;
                    }
                }
            }

            return W;
        }
        #endregion
    }


    /// <summary>
    /// Describes a date/time format option
    /// </summary>
    public class DateFormat {
        /// <summary>
        /// Custom .NET date format text. It is empty for the time-only ID 14 and null for IDs 18
        /// and 19, whose text GetDate builds.
        /// </summary>
        public string Pattern;
        /// <summary>
        /// When true, every string form appends the short time pattern of CInfo, or of the current
        /// culture when CInfo is null.
        /// </summary>
        public bool HasTime;

        // Ability to specify a second CInfo, Time part usually needs CurrentUICulture,
        // whereas we want to force some dates in other formats
        internal CultureInfo CInfo;

        /// <summary>
        /// Null when there is no time part. The CInfo == null branch means the null-conditional in
        /// the last branch never gets a null CInfo.
        /// </summary>
        public string TimePattern {
            get {
                if (!HasTime) {
                    return null;
                } else if (CInfo == null) {
                    return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                } else {
                    // look for ShortTimePattern except where specified (see Options.View.Date - item Patterns(0) )
                    return CInfo?.DateTimeFormat.ShortTimePattern;
                }
            }
        }


        /// <summary>
        /// Pattern and time joined by one space. With no time it returns Pattern unchanged, so IDs
        /// 18 and 19 give null here.
        /// </summary>
        public string FullPattern {
            get {
                if (HasTime) {

                    if (string.IsNullOrEmpty(Pattern)) {
                        return TimePattern;
                    } else
                        return Pattern + " " + TimePattern;
                } else
                    return Pattern;
            }
        }

        /// <summary>
        /// Only code in this assembly can create instances; the fields are then set one by one.
        /// </summary>
        internal DateFormat() {
        }


        /// <summary>
        /// Like FullPattern, but a null Pattern becomes an empty string, so IDs 18 and 19 give ""
        /// instead of null.
        /// </summary>
        public override string ToString() {
            string wDate = "";

            wDate = wDate + Pattern;
            if (this.HasTime) {
                if (wDate != string.Empty) {
                    wDate = wDate + " ";
                }
                wDate += (CInfo != null ? CInfo.DateTimeFormat.ShortTimePattern : CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }

            return wDate;
        }


        /// <summary>
        /// The date part is formatted with CInfo when set (the current culture otherwise), and CInfo
        /// also picks the time pattern.
        /// Out-of-range years return mNotAvailable, as in GetDate.
        /// </summary>
        internal string ToString(DateTime mDate, ref string mNotAvailable) {
            string wDate = "";

            if (mDate.Year > DateTime.MinValue.Year && mDate.Year < DateTime.MaxValue.Year) {
                if (Pattern != string.Empty) {
                    // The date part is rendered here with CInfo or the current culture, so month
                    // and day names follow that culture.
                    wDate = mDate.ToString(Pattern, CInfo ?? CultureInfo.CurrentCulture);
                }
                if (HasTime) {
                    if (Pattern != string.Empty) {
                        wDate = wDate + " ";
                    }

                    // The time pattern comes from CInfo, but this call passes no provider, so the
                    // time text itself is rendered with the current culture.
                    wDate += mDate.ToString(CInfo != null ? CInfo.DateTimeFormat.ShortTimePattern : CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
            } else
                wDate = mNotAvailable;

            return wDate;
        }
    }
}
