using ValdeTra.src.support.TaskStatusMethod;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Position in the status table of the column that shows how far a task got: percent
        /// complete, or the max cost field under the deadline and max cost method.
        /// </summary>
        private const int STATUS_TABLE_PROGRESS_COLUMN = 7;

        /// <summary>
        /// The name of the file's status table (the one the task status method keeps the id of),
        /// or the language's name for a status table when the file has none yet.
        /// </summary>
        public string GetStatusTableName()
        {
            Table table = GetStatusTable();
            return table != null ? table.Name : Lang.ValueForKey("kStatus_Table");
        }

        private Table GetStatusTable()
        {
            int id = ProjectTaskStatusMethod.StatusTableId;
            if (id == -1) return null;
            foreach (Table table in m_tables)
            {
                if (!table.ResourceFlag && table.ID == id) return table;
            }
            return null;
        }

        /// <summary>
        /// (Re)builds the status table under the name with the columns of the task status method in
        /// force, in place of a table of that name, and keeps its id with the method.
        /// </summary>
        public void InitStatusTable(string name, bool resourceFlag)
        {
            Table table = new Table(name, resourceFlag, Lang);
            if (table.Columns.Count > STATUS_TABLE_PROGRESS_COLUMN)
            {
                ((Column)table.Columns[STATUS_TABLE_PROGRESS_COLUMN]).FieldType = ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod
                    ? ProjectTaskStatusMethod.MaxCostCustomFieldId
                    : Column.TASK_PERCENT_COMPLETE;
            }

            int id = -1;
            int maxId = 0;
            foreach (Table t in m_tables)
            {
                if (t.ResourceFlag != resourceFlag) continue;
                if (t.Name == name) id = t.ID;
                if (t.ID > maxId) maxId = t.ID;
            }
            table.ID = id != -1 ? id : maxId + 1;
            addTable(table);

            if (!resourceFlag)
            {
                ProjectTaskStatusMethod.SetTaskStatusMethod(new TaskStatusMethodModel
                {
                    TaskStatusMethodType = ProjectTaskStatusMethod.TaskStatusMethodType,
                    MaxCostFieldId = ProjectTaskStatusMethod.MaxCostFieldId,
                    StatusTableId = table.ID
                });
            }
        }
    }
}
