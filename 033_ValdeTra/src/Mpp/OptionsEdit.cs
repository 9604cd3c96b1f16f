using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Edit options contents.
    /// </summary>
    public class OptionsEdit
    {
        /// <summary>
        /// Default minutes unit
        /// </summary>
        public const int DEFAULT_MINUTES_UNIT = 1;
        /// <summary>
        /// Default hours unit
        /// </summary>
        public const int DEFAULT_HOURS_UNIT = 1;
        /// <summary>
        /// Default days unit
        /// </summary>
        public const int DEFAULT_DAYS_UNIT = 2;
        /// <summary>
        /// Default weeks unit
        /// </summary>
        public const int DEFAULT_WEEKS_UNIT = 1;
        /// <summary>
        /// Default months unit
        /// </summary>
        public const int DEFAULT_MONTHS_UNIT = 1;
        /// <summary>
        /// Default years unit
        /// </summary>
        public const int DEFAULT_YEARS_UNIT = 1;
        /// <summary>
        /// Default add space before label
        /// </summary>
        public const Boolean DEFAULT_ADD_SPACE = true;

        /// <summary>
        /// TU Minutes key
        /// </summary>
        private const long TU_Minutes_Key = 0x202400033L;//8627683379

        /// <summary>
        /// TU Hours key
        /// </summary>
        private const long TU_Hours_Key = 0x202400034L;//8627683380

        /// <summary>
        /// TU Days key
        /// </summary>
        private const long TU_Days_Key = 0x202400035L;//8627683381

        /// <summary>
        /// TU Weeks key
        /// </summary>
        private const long TU_Weeks_Key = 0x202400036L;//8627683382

        /// <summary>
        /// TU Months key
        /// </summary>
        private const long TU_Months_Key = 0x20240138EL;//8627688334

        /// <summary>
        /// TU Years key
        /// </summary>
        private const long TU_Years_Key = 0x202400037L;//8627683383

        /// <summary>
        /// Key for the add-space-before-label flag. Its value byte is read as false when 0 and true
        /// otherwise.
        /// </summary>
        private const long TU_AddSpace_Key = 0x202400038L;//8627683384
        /// <summary>
        /// Time unit units for minutes
        /// </summary>
        public Int32 TimeUnits_Minutes;
        /// <summary>
        /// Time unit units for hours
        /// </summary>
        public Int32 TimeUnits_Hours;
        /// <summary>
        /// Time unit units for days
        /// </summary>
        public Int32 TimeUnits_Days;
        /// <summary>
        /// Time unit units for weeks
        /// </summary>
        public Int32 TimeUnits_Weeks;
        /// <summary>
        /// Time unit units for months
        /// </summary>
        public Int32 TimeUnits_Months;
        /// <summary>
        /// Time unit units for years
        /// </summary>
        public Int32 TimeUnits_Years;
        /// <summary>
        /// Add space before label
        /// </summary>
        public Boolean TimeUnits_AddSpaceBeforeLabel;

        /// <summary>
        /// Constructor (to be used for reading / merging process)
        /// </summary>
        /// <param name="data">The properties content </param>
        internal OptionsEdit(byte[] data)
        {
            // Defaults come first so that a key missing from the data, or a value rejected by
            // Parse, still leaves a usable setting.
            TimeUnits_Minutes = DEFAULT_MINUTES_UNIT;
            TimeUnits_Hours = DEFAULT_HOURS_UNIT;
            TimeUnits_Days = DEFAULT_DAYS_UNIT;
            TimeUnits_Weeks = DEFAULT_WEEKS_UNIT;
            TimeUnits_Months = DEFAULT_MONTHS_UNIT;
            TimeUnits_Years = DEFAULT_YEARS_UNIT;
            TimeUnits_AddSpaceBeforeLabel = DEFAULT_ADD_SPACE;
            Parse(data);
        }

        /// <summary>
        /// Constructor (to be used for writing process)
        /// </summary>
        public OptionsEdit()
        {
            // Same defaults as the reading constructor. Keep the two lists in step when a default
            // changes.
            TimeUnits_Minutes = DEFAULT_MINUTES_UNIT;
            TimeUnits_Hours = DEFAULT_HOURS_UNIT;
            TimeUnits_Days = DEFAULT_DAYS_UNIT;
            TimeUnits_Weeks = DEFAULT_WEEKS_UNIT;
            TimeUnits_Months = DEFAULT_MONTHS_UNIT;
            TimeUnits_Years = DEFAULT_YEARS_UNIT;
            TimeUnits_AddSpaceBeforeLabel = DEFAULT_ADD_SPACE;
        }

        /// <summary>
        /// Search the data for a key.
        /// </summary>
        /// <param name="data">Begining of the stream</param>
        /// <param name="startOffset">The index of the first byte of the remaining data (where to search on next).</param>
        /// <param name="key">Key to search for</param>
        /// <returns>Start index of the key</returns>
        private int SearchKey(byte[] data, int startOffset, long key)
        {
            int ret_val_offset = -1;
            long read_val;

            // Searching starts at startOffset, and bytes before it are never matched. With 0x200
            // (512), a key lying at offset 100 is not found.
            for (int offset = startOffset; offset < data.Length - 8; offset++)
            {
                read_val = MPPUtility.getLong(data, offset);
                if (read_val == key)
                {
                    // A key found at offset 0x200 puts its value byte at 0x208.
                    ret_val_offset = offset + 8;//the value is placed at the next byte after 
                                                //the key of 8 bytes.
                    break;
                }
            }
            // Gives -1 when the key is absent or the array is too short to hold a key after
            // startOffset.
            return ret_val_offset;
        }

        /// <summary>
        /// Parse the data
        /// </summary>
        /// <param name="data">Props content</param>
        private void Parse(byte[] data)
        {
            int key_offset;

            // Each lookup restarts at 0x200 on its own, so the lookups may run in any order, and
            // only the first occurrence of each key is used.
            key_offset = SearchKey(data, 0x200, TU_Minutes_Key);
            if (key_offset != -1)
            {
                TimeUnits_Minutes = MPPUtility.getByte(data, key_offset);
                // Only codes 0 to 2 are kept. Anything else falls back to the default for that
                // unit, so a bad byte never leaves an unknown code in the field.
                if (TimeUnits_Minutes < 0 || TimeUnits_Minutes > 2)
                {
                    TimeUnits_Minutes = DEFAULT_MINUTES_UNIT;//set to default
                }

            }
            key_offset = SearchKey(data, 0x200, TU_Hours_Key);
            if (key_offset != -1)
            {
                TimeUnits_Hours = MPPUtility.getByte(data, key_offset);
                if (TimeUnits_Hours < 0 || TimeUnits_Hours > 2)
                {
                    TimeUnits_Hours = DEFAULT_HOURS_UNIT;//set to default
                }
            }

            key_offset = SearchKey(data, 0x200, TU_Days_Key);
            if (key_offset != -1)
            {
                TimeUnits_Days = MPPUtility.getByte(data, key_offset);
                if (TimeUnits_Days < 0 || TimeUnits_Days > 2)
                {
                    TimeUnits_Days = DEFAULT_DAYS_UNIT;//set to default
                }
            }

            key_offset = SearchKey(data, 0x200, TU_Weeks_Key);
            if (key_offset != -1)
            {
                TimeUnits_Weeks = MPPUtility.getByte(data, key_offset);
                if (TimeUnits_Weeks < 0 || TimeUnits_Weeks > 2)
                {
                    TimeUnits_Weeks = DEFAULT_WEEKS_UNIT;//set to default
                }
            }

            // The months key does not follow the run of the others. It is matched like any other
            // key, using its own constant.
            key_offset = SearchKey(data, 0x200, TU_Months_Key);
            if (key_offset != -1)
            {
                TimeUnits_Months = MPPUtility.getByte(data, key_offset);
                if (TimeUnits_Months < 0 || TimeUnits_Months > 2)
                {
                    TimeUnits_Months = DEFAULT_MONTHS_UNIT;//set to default
                }
            }

            key_offset = SearchKey(data, 0x200, TU_Years_Key);
            if (key_offset != -1)
            {
                TimeUnits_Years = MPPUtility.getByte(data, key_offset);
                if (TimeUnits_Years < 0 || TimeUnits_Years > 2)
                {
                    TimeUnits_Years = DEFAULT_YEARS_UNIT;//set to default
                }
            }

            key_offset = SearchKey(data, 0x200, TU_AddSpace_Key);
            if (key_offset != -1)
            {
                // Any non-zero byte reads as true. Saving writes back 1, so a stored 2 reads as
                // true and returns as 1.
                TimeUnits_AddSpaceBeforeLabel = (MPPUtility.getByte(data, key_offset) != 0x0);
            }
        }

        //save values in props114
        /// <summary>
        /// Save all the edit options settings in the props114 properties stream.
        /// </summary>
        /// <param name="props">The source props stream content</param>
        public void SaveInProps114(byte[] props)
        {
            // Writes in place into props, changing one byte per setting found. The length and
            // layout of the array are never changed. A key that is not present is skipped, and no
            // key or value is added.
            int key_offset = -1;

            // Values are written as they stand, without the 0 to 2 check that Parse applies. The
            // byte cast keeps only the low 8 bits, so 258 is stored as 2.
            key_offset = SearchKey(props, 0x200, TU_Minutes_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Minutes);
            }
            key_offset = SearchKey(props, 0x200, TU_Hours_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Hours);
            }
            key_offset = SearchKey(props, 0x200, TU_Days_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Days);
            }
            key_offset = SearchKey(props, 0x200, TU_Weeks_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Weeks);
            }
            key_offset = SearchKey(props, 0x200, TU_Months_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Months);
            }
            key_offset = SearchKey(props, 0x200, TU_Years_Key);
            if (key_offset != -1)
            {
                MPPUtility.setByte(props, key_offset, (byte)TimeUnits_Years);
            }
            key_offset = SearchKey(props, 0x200, TU_AddSpace_Key);
            if (key_offset != -1)
            {
                // Writes 1 for true and 0 for false. Parse reads any non-zero byte back as true.
                MPPUtility.setByte(props, key_offset, (byte)(TimeUnits_AddSpaceBeforeLabel == true ? 0x01 : 0x00));
            }
        }
    }
}
