using System;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// The task a view last brought into focus, for the next view to start from.
        /// </summary>
        public Task FocusedTask;

        /// <summary>
        /// The first resource of the file under the name, or null.
        /// </summary>
        public Resource getResourceByName(string name)
        {
            foreach (Resource r in m_allResources)
            {
                if (!r.IsNull && r.Name == name) return r;
            }
            return null;
        }

        /// <summary>
        /// The pauses of every split task as dates, in the task's calendar, keyed by the task's
        /// unique id.
        /// </summary>
        public MPXTaskSplits TaskSplits
        {
            get
            {
                MPXTaskSplits splits = new MPXTaskSplits();
                foreach (Task task in m_allTasks)
                {
                    if (task.IsNull || !task.hasSplit) continue;
                    MPXCalendar calendar = task.GetCalendar(true);
                    DateTime start = task.Start.Date;
                    foreach (Task.Split split in task.m_splits)
                    {
                        splits.Add(new MPXTaskSplit(task.UniqueID, calendar.getDate(start, split.fromStart), calendar.getDate(start, split.toFinish)));
                    }
                }
                return splits;
            }
        }

        /// <summary>
        /// The names of the task fields that have a title, sorted by name.
        /// </summary>
        public ArrayList TaskFields
        {
            get
            {
                ArrayList fields = new ArrayList();
                if (Column_Titles == null) return fields;
                for (int i = 0; i < Column_Titles.TASK_COLUMNS.Count; i++)
                {
                    if (ColumnTitles.TASK_COLUMNS_KEYS[i] != null)
                        fields.Add(Column_Titles.TASK_COLUMNS[i]);
                }
                fields.Sort(new NamesComparer());
                return fields;
            }
        }

        /// <summary>
        /// A new task after the last one of the project, at the level of the last one, scheduled
        /// from the project start and named like the tasks the grid inserts.
        /// </summary>
        public Task AddTaskAtEnd()
        {
            Task last = null;
            for (int i = m_allTasks.Count - 1; i >= 0 && last == null; i--)
            {
                Task t = (Task)m_allTasks[i];
                if (!t.IsNull) last = t;
            }

            Task task = new Task();
            task.ParentFile = this;
            task.UniqueID = TaskUniqueID;
            task.ID = TaskID;
            task.Created = new MPPDate(this, DateTime.Now);
            if (last == null || last.UniqueID == 0)
                task.ParentTask = last ?? ProjectTask;
            else
                task.ParentTask = last.ParentTask ?? ProjectTask;
            task.OutlineLevel = task.ParentTask != null ? task.ParentTask.OutlineLevel + 1 : 1;
            m_allTasks.Add(task);

            if (task.ParentTask != null)
            {
                task.ParentTask.ChildTasks.Add(task);
                task.ParentTask.Summary.Bool = true;
            }
            task.VisibleID = task.ID;
            task.OutlineLevelOriginal = task.OutlineLevel;
            task.InitFields(false);
            task.Schedule();
            task.SetField(Column.TASK_NAME, "<New Task>", false, false);
            return task;
        }
    }
}
