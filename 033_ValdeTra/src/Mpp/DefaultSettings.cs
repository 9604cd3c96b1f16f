/*
 * Holds the project's calendar conversions and the starting values of new tasks and resources. The
 * public fields are read and written directly, and the private ones are reached only through the
 * write-only set properties below.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// The project's calendar conversions and the defaults given to new tasks and resources.
    /// </summary>
    public class DefaultSettings
    {
        /// <summary>
        /// Starts at 8 hours a day, 40 a week and 20 days a month; changing one leaves the others
        /// unchanged.
        /// </summary>
        public float DefaultHoursInDay = 8.0f;
        public float DefaultHoursInWeek = 40.0f;
        public float DefaultDaysPerMonth = 20.0f;
        public MPPTaskTypeEnum DefaultTaskType = MPPTaskTypeEnum.FIXED_UNITS;
        public MPPTaskModeEnum DefaultTaskMode = MPPTaskModeEnum.AUTO_SCHEDULED;

        private TimeUnitsEnum m_defaultDurationUnits = TimeUnitsEnum.DAYS;
        /// <summary>
        /// Work units are kept as an int cast from TimeUnitsEnum, while duration units keep the
        /// enum type.
        /// </summary>
        private int m_defaultWorkUnits = (int)TimeUnitsEnum.HOURS;
        private MPXRate m_defaultStandardRate = new MPXRate(0, (int)TimeUnitsEnum.HOURS);
        private MPXRate m_defaultOvertimeRate = new MPXRate(0, (int)TimeUnitsEnum.HOURS);
        private bool m_splitInProgressTasks = true;
        private bool m_updatingTaskStatusUpdatesResourceStatus = true;

        /// <summary>
        /// Each setter assigns with no check.
        /// </summary>
        public float setDefaultHoursInDay { set { DefaultHoursInDay = value; } }
        public float setDefaultHoursInWeek { set { DefaultHoursInWeek = value; } }
        public float setDefaultDaysPerMonth { set { DefaultDaysPerMonth = value; } }
        public TimeUnitsEnum setDefaultDurationUnits { set { m_defaultDurationUnits = value; } }
        public int setDefaultWorkUnits { set { m_defaultWorkUnits = value; } }
        public MPXRate setDefaultStandardRate { set { m_defaultStandardRate = value; } }
        public MPXRate setDefaultOvertimeRate { set { m_defaultOvertimeRate = value; } }
        public bool setSplitInProgressTasks { set { m_splitInProgressTasks = value; } }
        public bool setUpdatingTaskStatusUpdatesResourceStatus { set { m_updatingTaskStatusUpdatesResourceStatus = value; } }
    }
}
