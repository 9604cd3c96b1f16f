namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// A new base calendar under the name: Monday to Friday with the default hours.
        /// </summary>
        public MPXCalendar AddBaseCalendar(string name)
        {
            MPXCalendar calendar = addDefaultBaseCalendar();
            calendar.Name = name;
            return calendar;
        }

        /// <summary>
        /// A new base calendar under the name with the days, hours, exceptions and work weeks of
        /// source; later changes to either leave the other as it is.
        /// </summary>
        public MPXCalendar AddCopyOfBaseCalendar(MPXCalendar source, string name)
        {
            MPXCalendar calendar = addBaseCalendar();
            int uniqueID = calendar.UniqueID;
            int id = calendar.ID;
            calendar.CloneFromCalendar(source);
            calendar.RestoreExceptions(source.CloneExceptions());
            calendar.RestoreWorkWeeks(source.CloneWorkWeeks());
            calendar.UniqueID = uniqueID;
            calendar.ID = id;
            calendar.Name = name;
            return calendar;
        }
    }
}
