namespace ValdeTra.Mpp
{
    /// <summary>
    /// Holds the MS Project application default options.
    /// </summary>
    public class Options
    {
        /// <summary>
        /// The "Schedule" options group.
        ///   (It contains the "default" task mode and "new tasks" start date time)
        /// </summary>
        private OptionsSchedule _schedule;
        /// <summary>
        /// The "Edit" options group.
        ///  (It contains some of the Application Time Units)
        /// </summary>
        private OptionsEdit _edit;
        /// <summary>
        /// The "Schedule" options group.
        ///   (It contains the "default" task mode and "new tasks" start date time)
        /// </summary>
        public OptionsSchedule Schedule
        {
            get
            {
                return _schedule;
            }
        }

        /// <summary>
        /// The "Edit" options group.
        ///  (It contains some of the Application Time Units)
        /// </summary>
        public OptionsEdit Edit
        {
            get
            {
                return _edit;
            }
        }

        /// <summary>
        /// External constructor. 
        /// </summary>
        /// <param name="os">Schedule options</param>
        /// <param name="oe">Edit options</param>
        public Options(OptionsSchedule os, OptionsEdit oe)
        {
            // The two groups are stored as given and handed back unchanged by Schedule and Edit,
            // so a null passed here is what those properties return.
            _schedule = os;
            _edit = oe;
        }

        /// <summary>
        /// It receives the binary proj file containig the options settings.
        /// </summary>
        /// <param name="data">The project binary data</param>
        public Options(byte[] data)
        {
            // Each group scans the whole array for its own keys and keeps its defaults where a key
            // is absent. Neither depends on the other, so the order of these two lines does not
            // matter.
            _schedule = new OptionsSchedule(data);
            _edit = new OptionsEdit(data);
            Parse(data);
        }
        private void Parse(byte[] data) { }
    }


}
