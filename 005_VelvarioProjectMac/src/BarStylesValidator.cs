/*
 * Checks text typed into a bar-style table cell, choosing the rule by column index. Column 2 must
 * hold known task type names, column 3 a row number, and columns 4 and 5 a task column title. Any
 * other column passes unchecked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValdeTra.Mpp;
using Global = Velvario.ProjectMac.GlobalMac;

namespace Velvario.ProjectMac
{
    class BarStylesValidator
    {
        /// <summary>
        /// Task types keyed by id; only the name values are used, to validate the show-for-tasks
        /// list.
        /// </summary>
        Dictionary<long, string> m_TaskTypes;
        public BarStylesValidator(Dictionary<long, string> taskTypesSet)
        {
            m_TaskTypes = taskTypesSet;
        }

        /// <summary>
        /// Columns 0, 1 and anything above 5 fall through to true, so only columns 2 to 5 can ever
        /// be rejected.
        /// </summary>
        public bool IsCellContentValid (int column, string value)
        {
            switch (column)
            {
                case 2:
                    return IsShowForTaskValid(value);
                case 3:
                    return IsRowValid(value);
                case 4:
                    return IsToOrFromValid(value);
                case 5:
                    return IsToOrFromValid(value);
            }

            return true;
        }

        /// <summary>
        /// Compares case-insensitively against every task column title.
        /// </summary>
        bool IsToOrFromValid (string value)
        {
            for(int i = 0; i < Global.Column_Titles.TASK_COLUMNS.Count; i++)
            {
                if (ColumnTitles.TASK_COLUMNS_KEYS [i] != null)
                {
                    if (value.ToLower() == Global.Column_Titles.TASK_COLUMNS [i].ToLower ())
                        return true;
                }
            }

            return false;
        }

        bool IsRowValid (string value)
        {
            int row;
            // On a failed parse row stays 0, so text such as "abc" or "" is rejected along with
            // out-of-range numbers like 5.
            Int32.TryParse(value, out row);
            if (row >= 1 && row <= 4)
                return true;

            return false;
        }

        bool IsShowForTaskValid(string value)
        {
            // For "Normal, Milestone" each part is trimmed and must equal a task type name
            // regardless of case. Empty parts from ",," or an empty string are skipped, so ""
            // passes.
            string [] names = value.Split (',');
            for (int i = 0; i < names.Length; i++)
            {
                string newValue = names [i];
                if (!string.IsNullOrEmpty (newValue))
                {
                    if (!m_TaskTypes.Any (tr => tr.Value.ToLower ().Equals (newValue.Trim ().ToLower (), StringComparison.CurrentCultureIgnoreCase)))
                        return false;
                }
            }

            return true;
        }
    }
}
