using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The default start and finish times of a working day, as dates whose time of day counts.
    /// </summary>
    public class DateTimeSettings
    {
        public DateTime DefaultStartTimeAsDate = new DateTime(1, 1, 1, 8, 0, 0);
        public DateTime DefaultEndTimeAsDate = new DateTime(1, 1, 1, 17, 0, 0);

        public DateTime setDefaultStartTime { set { DefaultStartTimeAsDate = value; } }
        public DateTime setDefaultEndTime { set { DefaultEndTimeAsDate = value; } }
    }
}
