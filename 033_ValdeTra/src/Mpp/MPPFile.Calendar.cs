using System;
using System.Collections.Generic;
using System.IO;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// The tasks as iCalendar events, one a task from its start to its finish. reminder is the
        /// alarm's offset from the start, TimeSpan.MinValue for none. A named calendar carries the
        /// project's name. An event is called after its task, or after the project when task names
        /// are left out; notes and resource names go in its description.
        /// </summary>
        public Stream GetCalendarStream(List<Task> tasks, TimeSpan reminder, bool namedCalendar, bool includeName, bool includeNotes, bool includeResources)
        {
            var calendar = new Velvario.ICal.Standard.Calendar();
            if (namedCalendar)
                calendar.SetName(Project);

            foreach (Task task in tasks)
            {
                if (task.Start == null || task.Finish == null)
                    continue;

                var description = new List<string>();
                if (includeNotes && !string.IsNullOrEmpty(task.NotesText))
                    description.Add(task.NotesText.Trim());
                if (includeResources && task.ResourceNames != null && task.ResourceNames.ToString() != "")
                    description.Add(task.ResourceNames.ToString());

                // The serializer writes line breaks inside a value as the two characters \n.
                calendar.AddEvent(includeName ? task.Name : Project, task.Start.Date, task.Finish.Date, reminder,
                    string.Join("\n", description));
            }
            return calendar.Serialize();
        }
    }
}
