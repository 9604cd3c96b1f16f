namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// A new base calendar under the name: Monday to Friday with the default hours. Like the
        /// calendars a file holds, it is among the file's calendars as well as its base calendars.
        /// </summary>
        public MPXCalendar AddBaseCalendar(string name)
        {
            MPXCalendar calendar = addDefaultBaseCalendar();
            calendar.Name = name;
            Calendars.Add(calendar);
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
            Calendars.Add(calendar);
            return calendar;
        }
    }
}
