using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Scheduler Options Content
    /// </summary>
    public class OptionsSchedule
    {
        /// <summary>
        /// Default duration units
        /// </summary>
        internal const int DEFAULT_DURATION_UNITS = 7;
        /// <summary>
        /// Default work units
        /// </summary>
        internal const int DEFAULT_WORK_UNITS = 2;

        /// <summary>
        /// Duration properties key
        /// </summary>
        private const long DurationKey = 0x202400015L;//8627683349

        /// <summary>
        /// Work properties key
        /// </summary>
        private const long WorkKey = 0x202400016L;//8627683350

        /// <summary>
        /// "new tasks" start date time        
        ///  </summary>
        internal Int32 NewTasksStart;
        /// <summary>
        /// Duration time unit
        /// </summary>
        public TimeUnitsEnum DurationTypeUnits;
        /// <summary>
        /// Work time unit
        /// </summary>
        public TimeUnitsEnum WorkTypeUnits;
        /// <summary>
        /// Default task mode ( 0 = manually, 1 = automatic)
        /// </summary>
        internal Int32 TaskType;


        /// <summary>
        /// Constructor (to be used for an mpp reading process)
        /// </summary>
        /// <param name="data">props content</param>
        internal OptionsSchedule(byte[] data)
        {
            // Defaults are set before Parse because Parse only overwrites a unit whose key is
            // found. Otherwise the units would keep whatever the defaults give them.
            NewTasksStart = 0;
            DurationTypeUnits = MPPUtility.getDurationUnits(DEFAULT_DURATION_UNITS);
            WorkTypeUnits = MPPUtility.getWorkUnits(DEFAULT_WORK_UNITS);
            TaskType = 0;
            Parse(data);
        }

        /// <summary>
        /// Constructor (to be used for an mpp writing process)
        /// </summary>
        /// <param name="work_units">Work Unit</param>
        /// <param name="duration_units">Duration Unit</param>
        public OptionsSchedule(TimeUnitsEnum work_units, TimeUnitsEnum duration_units)
        {
            // NewTasksStart and TaskType are not assigned here, so they keep the field default of
            // 0.
            DurationTypeUnits = duration_units;
            WorkTypeUnits = work_units;
        }

        /// <summary>
        /// Search the data for a key.
        /// </summary>
        /// <param name="data">Begining of the stream</param>
        /// <param name="key">Key to search for</param>
        /// <returns>Start index of the key</returns>
        private int SearchKey(byte[] data, long key)
        {
            int ret_val_offset = -1;
            long read_val;

            // The scan moves one byte at a time from offset 0, so a key matches at any alignment
            // and the first match wins. An array of 8 bytes or fewer runs no iterations and gives
            // -1. A null array throws.
            for (int offset = 0; offset < data.Length - 8; offset++)
            {
                read_val = MPPUtility.getLong(data, offset);
                if (read_val == key)
                {
                    // With the key found at offset 100, the value byte is read at 108.
                    ret_val_offset = offset + 8;//the value is placed at the next byte after 
                                                //the key of 8 bytes.
                    break;
                }
            }
            return ret_val_offset;
        }

        /// <summary>
        /// Parse the properties data
        /// </summary>
        /// <param name="data">properties block data</param>
        private void Parse(byte[] data)
        {
            //duration type unit
            int key_offset = SearchKey(data, DurationKey);
            // Only the single byte after the key is used as the unit code. A result of -1 keeps
            // the default set in the constructor.
            if (key_offset != -1)
                DurationTypeUnits = MPPUtility.getDurationUnits(MPPUtility.getByte(data, key_offset));

            //work type unit
            key_offset = SearchKey(data, WorkKey);
            if (key_offset != -1)
                WorkTypeUnits = MPPUtility.getWorkUnits(MPPUtility.getByte(data, key_offset));
        }
    }
}
