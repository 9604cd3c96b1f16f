using System;
using ValdeTra.Mpp;

namespace ValdeTra.util
{
    /// <summary>
    /// Builds the overview task of a dashboard and hands out the unique IDs of the tasks,
    /// resources and assignments merged into it, so that IDs of different projects never collide.
    /// </summary>
    public class DashboardUtility
    {
        private int m_UniqueID;
        private int m_ResourceUniqueID;
        private int m_ResAssignmentUniqueID;

        /// <summary>
        /// A summary task of the file with the given ID and unique ID, named after the project and
        /// added to its tasks. A file without a base calendar gets the default one to schedule on.
        /// </summary>
        public static Task CreateTask(MPPFile file, int id)
        {
            if (file.GetProjectCalendar() == null)
            {
                file.addDefaultBaseCalendar();
            }

            Task task = new Task();
            task.ParentFile = file;
            task.ID = task.UniqueID = id;
            task.OutlineLevel = task.OutlineLevelOriginal = 0;
            task.InitFields(false);
            task.Name = file.Project;
            task.Created = new MPPDate(file, DateTime.Now);
            task.Summary = new MPPBool(file, true);
            file.AllTasks.Add(task);
            return task;
        }

        /// <summary>
        /// Hangs child under parent, one outline level below it.
        /// </summary>
        public static void AddSubTask(Task parent, Task child)
        {
            parent.addChildTask(child);
            child.OutlineLevel = parent.OutlineLevel + 1;
            parent.Summary = new MPPBool(parent.ParentFile, true);
        }

        /// <summary>
        /// The working time from start to finish on the project calendar of the start's file, in days.
        /// </summary>
        public static MPPDuration GetDuration(MPPDate start, MPPDate finish)
        {
            MPPFile file = start.ParentFile;
            return new MPPDuration(file, start.Date, finish.Date, file.GetProjectCalendar());
        }

        public int GetNextUniqueID()
        {
            return ++m_UniqueID;
        }

        public int GetNextResourceUniqueID()
        {
            return ++m_ResourceUniqueID;
        }

        public int GetNextResAssignmentUniqueID()
        {
            return ++m_ResAssignmentUniqueID;
        }
    }
}
