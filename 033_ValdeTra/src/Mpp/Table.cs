/*
 * Defines a table layout: a name, display settings, flags and an ordered list of Column objects,
 * and writes that layout into an MPPFile. The constructor that takes a name fills the column list
 * from built-in presets. The choice depends on the exact name, a status prefix or a localized
 * compare prefix, and on whether the table is for tasks or resources. Serialization has a fixed
 * order. InitData seeds four "CTable" entries in group 2 once per file. Then each table's SetData
 * writes a 230-byte fixed record and a column block sized by its column count, and advances the
 * running counters in the two meta entries. mFile must be assigned before SetData runs.
 */
using System;

using ValdeTra.Support.Collections;
namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represent a Table in the MPP. It is composed by Columns.
    /// This class is used to represent tab definitions in Microsoft Project's own file format. An instance
    /// of this type is capable of creating custom tables.
    /// <p>
    /// Instances of this object are read-write.
    /// Instances can also be created using the constructor.
    /// </summary>

    public class Table :
        ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Starts at -1 from both constructors and is written in three places: offset 0 of the
        /// fixed record, offset 0 of the var-meta record and offset 4 of the column block.
        /// </summary>
        private int m_id;
        private System.String m_name;
        private bool m_resourceFlag;
        /// <summary>
        /// Order matters: each column takes the next 115-byte slot in the column block, and only
        /// the one in the first slot gets the first-column flag.
        /// </summary>
        private ArrayList m_columns;
        private bool m_showInMenu;
        /// <summary>
        /// Serialized as one byte at offset 11 of the column block, so only values 0 to 255 survive
        /// the write; the InitBlock default of 255 is the largest that fits.
        /// </summary>
        private int m_dateFormat;
        /// <summary>
        /// Serialized as one byte at offset 10 of the column block, so it has the same 0 to 255
        /// limit as the date format.
        /// </summary>
        private int m_rowHeight;
        private bool m_lockFirstColumn;
        private bool m_autoAdjust;
        /// <summary>
        /// Only Init sets this, when the name carries the localized compare prefix.
        /// </summary>
        private bool m_compare;
        /// <summary>
        /// Nothing in this class assigns it, yet each Add method reads and writes through it, so
        /// the owner must set it before calling SetData.
        /// </summary>
        internal MPPFile mFile;
        /// <summary>
        /// When not null, this is the name written to the fixed record in place of m_name.
        /// </summary>
        public String FullName;
        /// <summary>
        /// A non-empty value makes SetFixedField write the descriptor block at offsets 110 to 213;
        /// a null or empty value leaves those bytes zero.
        /// </summary>
        public String EnglishName;
        const int TABLE_KEY = 541065216;
        const int TABLE_ID = 1;
        /// <summary>
        /// These ids pick cases in SetFixedField, which handles ID, NAME, DESCRIPTOR, RESOURCE_FLAG
        /// and GUID. TABLE_COLUMN_DATA is handled only by SetVarField.
        /// </summary>
        const int TABLE_NAME = 2;
        const int TABLE_DESCRIPTOR = 9;
        const int TABLE_RESOURCE_FLAG = 4;
        const int TABLE_GUID = 5;
        const int TABLE_COLUMN_DATA = 6;

        /// <summary>
        /// Is this a compare table.
        /// </summary>
        public bool IsCompare()
        {
            // True only when the naming constructor got a non-null lang and the name starts with
            // the compare prefix; the default constructor leaves it false.
            return m_compare;
        }

        /// <summary>
        /// Gives an empty name, no columns, id -1, date format 255, row height 1 and a locked first
        /// column, all set by InitBlock.
        /// </summary>
        public Table()
        {
            InitBlock();
        }

        /// <returns> a clone of this object
        /// </returns>
        public System.Object Clone()
        {
            // The copy starts from InitBlock defaults. It then takes the id, name, resource flag
            // and the display settings listed below, and rebuilds the column list with new Column
            // objects owned by the clone.
            Table result = new Table();

            result.m_autoAdjust = m_autoAdjust;
            result.m_dateFormat = m_dateFormat;
            result.m_id = m_id;
            result.m_lockFirstColumn = m_lockFirstColumn;
            result.m_name = m_name;
            result.m_resourceFlag = m_resourceFlag;
            result.m_rowHeight = m_rowHeight;
            result.m_showInMenu = m_showInMenu;

            // A fresh list, so the clone and the original never share one ArrayList and adding a
            // column to one does not change the other.
            result.m_columns = new ArrayList();
            foreach(Column c in m_columns)
            {
                // Arguments follow the Column constructor order used throughout this class: owning
                // table, field type, width, title alignment, data alignment, title, header
                // wrapping, content wrapping.
                Column newColumn = new Column(result, c.FieldType, c.Width, c.AlignTitle, c.AlignData, c.Title, c.HeaderWrapping, c.ContentWrapping);
                result.m_columns.Add(newColumn);
            }

            return result;
        }


        /// <summary>
        /// Calls Init but never InitBlock, so date format and row height stay 0, and
        /// LockFirstColumn and ShowInMenu stay false, unless a preset in Init sets them.
        /// </summary>
        public Table(System.String mName, bool rFlag, Lang lang)
        {
            Init(mName, rFlag, lang);
        }


        /// <summary>
        /// Builds the preset layout in three stages: an exact-name switch, then a status-prefix
        /// check, then a compare-prefix check. mName must not be null, because StartsWith is called
        /// on it. A name that matches no stage leaves an empty column list.
        /// </summary>
        private void Init(System.String mName, bool rFlag, Lang lang)
        {

            m_id = - 1;
            m_name = mName;
            m_resourceFlag = rFlag;
            m_columns = new ArrayList();

            // The match is on the exact, case-sensitive string, so a name such as "entry" matches
            // no case here and adds nothing.
            switch (m_name)
            {
                case "Entry":
                    // The task variant adds 8 columns. The resource variant below adds 14 and
                    // always uses the literal title "Resource Name", whatever lang is.
                    if (!rFlag)
                    {
                        // With lang null, the task-name title falls back to the literal "Task
                        // Name"; otherwise it is the dictionary value converted with ToString.
                        string mFieldName = lang != null ? lang.HPVDictionary["kTaskFieldColumn_Name"].ToString() : "Task Name";
						m_columns.Add(new Column(this, 23, 6, 1, 2, null, true, false));
						m_columns.Add(new Column(this, 205, 6, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 14, 24, 1, 1, mFieldName, true, false));
						m_columns.Add(new Column(this, 29, 9, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 35, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 36, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 47, 14, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 49, 17, 1, 1, null, true, false));
                    }
                    else
                    {
						m_columns.Add(new Column(this, 0, 6, 1, 2, null, true, false));
						m_columns.Add(new Column(this, 86, 6, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 1, 24, 1, 1, "Resource Name", true, false));
						m_columns.Add(new Column(this, 300, 9, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 299, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 2, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 3, 14, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 4, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 6, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 7, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 18, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 19, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 5, 17, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 10, 17, 1, 1, null, true, false));
                    }
                    break;
                // Both planner presets ignore the resource flag and read two titles straight from
                // lang's dictionary, so they need a non-null lang. The first column has width 0.
                case "Team Planner":
                    m_columns.Add(new Column(this, 0, 0, 1, 2, null, true, false));
                    m_columns.Add(new Column(this, 1, 24, 1, 1, lang.HPVDictionary["kResourceFieldColumn_ResourceName"].ToString(), true, false));
                    m_columns.Add(new Column(this, 144, 36, 1, 1, lang.HPVDictionary["kTeamPlanner_UnscheduledTasks"].ToString(), true, false));
                    // Both planner tables are marked hidden from the menu, which SetMetaFields
                    // writes as a flag.
                    m_showInMenu = false;
                    break;
                case "Team Members Planner":
                    m_columns.Add(new Column(this, 0, 0, 1, 2, null, true, false));
                    m_columns.Add(new Column(this, 1, 32, 1, 1, lang.HPVDictionary["kResourceFieldColumn_ResourceName"].ToString(), true, false));
                    m_columns.Add(new Column(this, 144, 36, 1, 1, lang.HPVDictionary["kTeamPlanner_UnscheduledTasks"].ToString(), true, false));
                    m_showInMenu = false;
                    break;
                case "Task Update":
                    // Task Update, both risk presets and HPP2015 build columns only for task
                    // tables; with the resource flag set, they leave the list empty.
                    if (!rFlag)
                    {
                        string mFieldName = lang != null ? lang.HPVDictionary["kTaskFieldColumn_Name"].ToString() : "Task Name";
                        m_columns.Add(new Column(this, 23, 8, 2, 2, null, true, false));//ID
                        m_columns.Add(new Column(this, 14, 60, 1, 1, mFieldName, true, false));//TASK NAME
                        m_columns.Add(new Column(this, 32, 20, 2, 3, null, true, false));//START DATE
                        m_columns.Add(new Column(this, 49, 40, 1, 1, null, true, false));//DURATION
                        m_columns.Add(new Column(this, 94, 80, 1, 1, null, true, false));//% COMPLETE WORK
                    }
                    break;
                case "Risk Table":
                    if (!rFlag)
					{
                        string mFieldName = lang != null ? lang.HPVDictionary["kTaskFieldColumn_Name"].ToString() : "Task Name";
						m_columns.Add(new Column(this, 23, 6, 1, 2, null, true, false));
						m_columns.Add(new Column(this, 205, 6, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 14, 24, 1, 1, mFieldName, true, false));
						// A field type of -1 does not equal the 65535 marker in SetColumnData. It
						// takes the normal write path, SwitchScheduled passes it through, and it
						// is stored as the short -1.
						m_columns.Add(new Column(this, -1, 10, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 29, 9, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 35, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 36, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 47, 14, 1, 1, null, true, false));
						m_columns.Add(new Column(this, 49, 17, 1, 1, null, true, false));
						// Going through the property sets the same m_autoAdjust field that the
						// compare presets assign directly.
						AutoAdjust = true;
					}
                    break;
                case "Risk Report Table":
                    if (!rFlag)
					{
                        string mFieldName = lang != null ? lang.HPVDictionary["kTaskFieldColumn_Name"].ToString() : "Task Name";
						m_columns.Add(new Column(this, 23, 6, 1, 2, null, true, false));
						m_columns.Add(new Column(this, 205, 6, 1, 1, null, true, false));
						// This title comes from ValueForKey when lang is present and is null
						// otherwise, unlike the other titles in this preset, which use the
						// dictionary.
						m_columns.Add(new Column(this, -1, 10, 1, 1, lang != null ? lang.ValueForKey("kRiskMngRisk") : null, true, false));
						m_columns.Add(new Column(this, 14, 24, 1, 1, mFieldName, true, false));
						m_columns.Add(new Column(this, 29, 9, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 35, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 36, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 45, 12, 2, 3, null, true, false));
						m_columns.Add(new Column(this, 48, 14, 1, 1, null, true, false));
						AutoAdjust = true;
					}
                    break;
                // All six columns here use title alignment 2 and data alignment 1; SetColumnData
                // turns these into bytes 1 and 0.
                case "HPP2015":
                    if (!rFlag)
                    {
                        string mFieldName = lang != null ? lang.HPVDictionary["kTaskFieldColumn_Name"].ToString() : "Task Name";
                        m_columns.Add(new Column(this, 23, 6, 1, 2, null, true, false));
                        m_columns.Add(new Column(this, 14, 70, 1, 1, mFieldName, true, false));
                        m_columns.Add(new Column(this, 29, 15, 2, 1, null, true, false));
                        m_columns.Add(new Column(this, 35, 20, 2, 1, null, true, false));
                        m_columns.Add(new Column(this, 36, 20, 2, 1, null, true, false));
                        m_columns.Add(new Column(this, 402, 15, 2, 1, null, true, false));
                    }
                    break;
            }
            // This check runs after the switch, so its nine columns are added after any columns
            // the switch added. With lang null the prefix is the literal "Status", so a name like
            // "Status Report" gets all nine, AutoAdjust and a locked first column.
            if (m_name.StartsWith(lang == null ? "Status" : lang.ValueForKey("kStatus_Table")))
            {
                // These titles are empty strings, not null, so an empty string reaches setUnicode
                // for each of them.
                m_columns.Add(new Column(this, 23, 6, 1, 2, "", true, false));
                m_columns.Add(new Column(this, 14, 24, 1, 1, "", true, false));
                m_columns.Add(new Column(this, 29, 9, 2, 3, "", true, false));
                m_columns.Add(new Column(this, 35, 20, 2, 3, "", true, false));
                m_columns.Add(new Column(this, 36, 20, 2, 3, "", true, false));
                m_columns.Add(new Column(this, 437, 16, 1, 1, "", true, false));
                m_columns.Add(new Column(this, 5, 10, 1, 1, "", true, false));
                m_columns.Add(new Column(this, -1, 12, 1, 1, "", true, false));
                m_columns.Add(new Column(this, 543, 28, 1, 1, "", true, false));
                AutoAdjust = true;
                LockFirstColumn = true;
            }
            else if (lang != null)
                if (m_name.StartsWith(lang.ValueForKey("kCompare_Table")))
                {
                    m_compare = true;
                    // Replace removes every occurrence of the prefix, not just a leading one; the
                    // rest is compared against localized table names below. For example, with the
                    // prefix "Compare ", the name "Compare Cost" becomes "Cost".
                    String tableName = m_name.Replace(lang.ValueForKey("kCompare_Table"), "");
                    String middle = ": ";

                    // Each compare header is an item label, then ": ", then one suffix. If
                    // TASK_COST maps to "Cost" and kCompare_Current maps to "Current", the header
                    // reads "Cost: Current".
                    String current = middle + lang.ValueForKey("kCompare_Current");
                    String previous = middle + lang.ValueForKey("kCompare_Previous");
                    String diff = middle + lang.ValueForKey("kCompare_Diff");
                    String name;

                    // Each block is its own if, and all are tested. A block adds three leading
                    // columns (fields 23, 336 with a one-space title, and 14) and then one
                    // current/previous/diff triple per item. Cost has seven items, giving 3 + 7 ×
                    // 3 = 24 columns.
                    if (tableName == lang.ValueForKey("kTable_Cost"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_FIXED_COST");
                        // Every compare block uses the same field-number sequence for its triples
                        // (51, 54, 57, then 60, 63, 66, and so on). Only the header labels tell
                        // the blocks apart.
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FIXED_COST_ACCRUAL");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_COST");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_BASELINE_COST");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_COST_VARIANCE");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_COST");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_REMAINING_COST");
                        m_columns.Add(new Column(this, 325, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 326, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 327, 10, 1, 1, name + diff, true, false));
                    }
                    // Six items, so this block produces 3 + 6 × 3 = 21 columns.
                    if (tableName == lang.ValueForKey("kTable_Entry"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_TASK_MODE");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_DURATION");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_PREDECESSORS");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_RESOURCE_NAMES");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                    }
                    // Three items, so this block produces 3 + 3 × 3 = 12 columns, using only the
                    // first nine numbers of the shared field sequence.
                    if (tableName == lang.ValueForKey("kTable_Hyperlink"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_HYPERLINK");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_HYPERLINK_ADDRESS");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_HYPERLINK_SUBADDRESS");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                    }
                    // Seven items, so this block produces 24 columns, ending at field numbers 325
                    // to 327.
                    if (tableName == lang.ValueForKey("kTable_Schedule"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_TASK_MODE");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_LATE_START");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_LATE_FINISH");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FREE_SLACK");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_TOTAL_SLACK");
                        m_columns.Add(new Column(this, 325, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 326, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 327, 10, 1, 1, name + diff, true, false));
                    }
                    // Seven items, so this block produces 24 columns, the same count and field
                    // numbers as the Schedule block with different labels.
                    if (tableName == lang.ValueForKey("kTable_Summary"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_TASK_MODE");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_DURATION");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_PERCENT_COMPLETE");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_COST");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_WORK");
                        m_columns.Add(new Column(this, 325, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 326, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 327, 10, 1, 1, name + diff, true, false));
                    }
                    // Eight items, so this block produces 3 + 8 × 3 = 27 columns, and is the only
                    // block reaching fields 328 to 330. Its column block is 16 + 115 × 27 = 3121
                    // bytes.
                    if (tableName == lang.ValueForKey("kTable_Tracking"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_ACTUAL_START");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_FINISH");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_PERCENT_COMPLETE");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_PHYSICAL_PERCENT_COMPLETE");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_DURATION");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_REMAINING_DURATION");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_COST");
                        m_columns.Add(new Column(this, 325, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 326, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 327, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_WORK");
                        m_columns.Add(new Column(this, 328, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 329, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 330, 10, 1, 1, name + diff, true, false));
                    }
                    // Five items, so this block produces 3 + 5 × 3 = 18 columns.
                    if (tableName == lang.ValueForKey("kTable_Usage"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_TASK_MODE");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_WORK");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_DURATION");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                    }
                    // Seven items, so this block produces 24 columns.
                    if (tableName == lang.ValueForKey("kTable_Variance"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_TASK_MODE");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_BASELINE_START");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_BASELINE_FINISH");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_START_VARIANCE");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_FINISH_VARIANCE");
                        m_columns.Add(new Column(this, 325, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 326, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 327, 10, 1, 1, name + diff, true, false));
                    }
                    // Six items, so this block produces 21 columns.
                    if (tableName == lang.ValueForKey("kTable_Work"))
                    {
                        m_autoAdjust = true;
                        m_columns.Add(new Column(this, 23, 10, 1, 3, null, true, false));
                        m_columns.Add(new Column(this, 336, 10, 1, 1, " ", true, false));
                        m_columns.Add(new Column(this, 14, 24, 1, 1, null, true, false));

                        name = lang.ValueForKey("TASK_WORK");
                        m_columns.Add(new Column(this, 51, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 54, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 57, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_BASELINE_WORK");
                        m_columns.Add(new Column(this, 60, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 63, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 66, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_WORK_VARIANCE");
                        m_columns.Add(new Column(this, 67, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 68, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 69, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_ACTUAL_WORK");
                        m_columns.Add(new Column(this, 70, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 317, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 318, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_REMAINING_WORK");
                        m_columns.Add(new Column(this, 319, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 320, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 321, 10, 1, 1, name + diff, true, false));
                        name = lang.ValueForKey("TASK_PERCENT_WORK_COMPLETE");
                        m_columns.Add(new Column(this, 322, 10, 1, 1, name + current, true, false));
                        m_columns.Add(new Column(this, 323, 10, 1, 1, name + previous, true, false));
                        m_columns.Add(new Column(this, 324, 10, 1, 1, name + diff, true, false));
                    }
                }
        }

        /// <summary>
        /// Used only by the parameterless constructor; the named constructor sets its own subset of
        /// fields in Init.
        /// </summary>
        private void InitBlock()
        {
            m_columns = new ArrayList();
            m_id = - 1;
            m_name = "";
            m_resourceFlag = false;
            m_showInMenu = false;
            // 255 is the largest value that survives the one-byte write at offset 11 of the column
            // block.
            m_dateFormat = 255;
            m_rowHeight = 1;
            m_lockFirstColumn = true;
            m_autoAdjust = false;
        }

        /// <summary>
        /// This method retrieves the table identifier.
        /// </summary>
        virtual public int ID
        {
            // SetVarField reads this property, while the fixed and var-meta writers read m_id
            // directly; both give the same value.
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }

        }

        /// <summary>
        /// This method retrieves the date format used to display date values.
        /// </summary>
        /// Format codes are as follows:
        /// <p> 0 - MM/dd/yy
        ///  1 - dd/MM/yy
        ///  2 - yy/MM/dd
        ///  3 - MM/dd/yyyy
        ///  4 - dd/MM/yyyy
        ///  5 - yyyy/MM/dd
        ///  6 - MMM dd, yyyy
        ///  7 - dd MMM yyyy
        ///  8 - yyyy MMM dd
        ///  9 - ddd - MM/dd/yy
        ///  10 - ddd - dd/MM/yy
        ///  11 - FY ww
        ///  12 - ddd, MMM dd, yyyy
        ///  13 - ddd, dd MMM yyyy
        ///  14 - ddd, yyyy MMM dd
        ///  15 - MM/dd/yy HH:mm
        ///  16 - dd/MM/yy HH:mm
        ///  17 - yy/MM/dd HH:mm
        /// 18 - MM/dd/yyyy HH:mm
        /// 19 - dd/MM/yyyy HH:mm
        /// 20 - yyyy/MM/dd HH:mm
        /// 21 - MMM dd, yyyy HH:mm
        /// 22 - dd MMM yyyy HH:mm
        /// 23 - yyyy MMM dd HH:mm
        ///  24 - ddd - MM/dd/yy HH:mm
        ///  25 - ddd - dd/MM/yy HH:mm
        ///  26 - FY ww
        ///  27 - ddd, MMM dd, yyyy HH:mm
        ///  28 - ddd, dd MMM yyyyy HH:mm
        /// 29 - ddd, yyyy MMM dd HH:mm
        /// 30 - MM/dd/yy HH:mm:ss
        /// 31 - dd/MM/yy HH:mm:ss
        /// 32 - yy/MM/dd HH:mm:ss
        /// 33 - MM/dd/yyyy HH:mm:ss
        /// 34 - dd/MM/yyyy HH:mm:ss
        /// 35 - yyyy/MM/dd HH:mm:ss
        /// 36 - MMM dd, yyyy HH:mm:ss
        /// 37 - dd MMM yyyy HH:mm:ss
        /// 38 - yyyy MMM dd HH:mm:ss
        /// 39 - ddd - MM/dd/yy HH:mm:ss
        /// 40 - ddd - dd/MM/yy HH:mm:ss
        /// 41 - FY ww
        /// 42 - ddd, MMM dd, yyyy HH:mm:ss
        /// 43 - ddd, dd MMM yyyyy HH:mm:ss
        ///44 - ddd, yyyy MMM dd HH:mm:ss
        ///45 - h:mm AM/PM
        ///46 - h:mm:ss AM/PM
        ///47 - HH:mm
        ///48 - HH:mm:ss
        ///49 - mm:ss
        ///50 - '<'mm:ss'>'
        ///51 - '<'#h:mm'>'
        ///52 - '<'#h:mm:ss'>'
        ///53 - '<'HH:mm'>'
        ///54 - '<'HH:mm:ss'>'
        ///55 - '<'mm:ss.0'>'
        ///56-'<'mm:ss.00'>'
        ///57-'<'mm:ss.000'>'
        ///58-'<'dd/MM/yy HH:mm'>'
        ///59-'<'dd/MM/yy HH:mm:ss'>'
        ///60-'<'dd/MM/yy HH:mm:ss.0'>'
        ///61-'<'dd/MM/yy HH:mm:ss.00'>'
        ///62-'<'dd/MM/yy HH:mm:ss.000'>'
        ///63-EQ mmm yy
        ///64-EQ quarter yy
        ///65-dd/MM/yy HH:mm
        ///66-dd/MM/yy HH:mm:ss
        ///67-mm/dd/yy HH:mm
        ///68-mm/dd/yy HH:mm:ss
        ///69-yy/MM/dd HH:mm
        ///70-yy/MM/dd HH:mm:ss
        ///71-MM/dd/yy HH:mm
        virtual public int DateFormat
        {
            get
            {
                return m_dateFormat;
            }
            set
            {
                // No range check is made here. On serialization the value is cast to a byte, so
                // only the low eight bits are kept: 300 is written as 44.
                m_dateFormat = value;
            }
        }

        /// <parameter>height the row height
        /// </parameter>
        virtual public int RowHeight
        {
            set
            {
                // No range check is made here either; the value is written as a byte at offset 10
                // of the column block, with the same truncation.
                m_rowHeight = value;
            }

            get
            {
                return m_rowHeight;
            }
        }

        /// <summary>
        /// This method retrieves the name of this table.
        /// </summary>
        virtual public System.String Name
        {
            get
            {
                return m_name;
            }

            set
            {
                // Renaming does not rebuild the columns, because only Init looks at the name to
                // pick a preset.
                m_name = value;
            }

        }

        /// <summary>
        /// This method retrieves a flag indicating if this is a task table or a resource table.
        /// </summary>

        virtual public bool ResourceFlag
        {
            set
            {
                // Changing this after construction keeps the existing columns. It does change what
                // SetColumnData writes: the marker 0xc00 instead of 0xb40, and whether
                // SwitchScheduled translates field types.
                m_resourceFlag = value;
            }

            get
            {
                return m_resourceFlag;
            }

        }

        /// <returns> true if this table should be displayed in the menu
        /// </returns>
        virtual public bool ShowInMenu
        {
            set
            {
                // Written as bit 0x08 of byte 8 in the fixed-meta record, over the base value
                // 0xdf.
                m_showInMenu = value;
            }

            get
            {
                return m_showInMenu;
            }
        }

        /// <returns> true if first column is locked
        /// </returns>
        virtual public bool LockFirstColumn
        {
            set
            {
                // This setting is separate from the first-column flag in the column block;
                // SetColumnData sets that flag from the slot position, not from this value.
                m_lockFirstColumn = value;
            }

            get
            {
                return m_lockFirstColumn;
            }
        }

        /// <summary>
        /// Written as flag 2 in byte 12 of the column block header.
        /// </summary>
        virtual public bool AutoAdjust
        {
            get
            {
                return m_autoAdjust;
            }

            set
            {
                m_autoAdjust = value;
            }
        }

        /// <summary>
        /// This method retrieves an array of Column instances representing the
        /// columns in this table.
        /// </summary>
        virtual public ArrayList Columns
        {
            get
            {
                // Returns the live list, not a copy, so edits made through it change what SetData
                // writes.
                return m_columns;
            }
            set
            {
                // Replaces the list outright. It must be non-null when SetData runs, because its
                // Count sizes the column block and the var-meta total.
                m_columns = value;
            }
        }

        /// <parameter>column Column to add to the table
        /// </parameter>
        public void addColumn(Column column)
        {
            // Appends to the end, so the new column takes the last slot. Columns must be added
            // before SetData, since the record sizes come from the count at that moment.
            m_columns.Add(column);
        }

        /// <summary>
        /// This method retrieves a Column instance representing a column
        /// of interest in the MPP file.
        /// </summary>

        /// <parameter>fid Column identifier
        /// </parameter>
        /// <returns> column instance representing FID
        /// </returns>
        public Column getColumn(int mFieldID)
        {
            // A linear scan that returns the first column whose stored FieldType equals the
            // argument, or null if none does. It compares the stored value, not the
            // SwitchScheduled translation, so in a task table getColumn(35) finds the column that
            // is written to the file as 1285.
            Column fieldColumn = null;
            foreach(Column c in m_columns)
            {
                if (c.FieldType == mFieldID)
                {
                    fieldColumn = c;
                    break;
                }
            }
            return fieldColumn;
        }

        public override System.String ToString()
        {
            // Returns the internal name even when FullName is set, although SetFixedField prefers
            // FullName.
            return m_name;
        }


        public void Dispose()
        {
            // The null check makes a second Dispose call do nothing. After disposal, Columns
            // returns null.
            if (m_columns != null)
            {
                m_columns.Clear();
                m_columns = null;
            }
        }

        internal static void InitData(MPPFile file)
        {

            // Seeds the four group-2 "CTable" entries: FixedMeta is 16 bytes with a constant at
            // offset 0 and 4 at offset 4, FixedData is empty, VarMeta is 24 bytes with the same
            // constant, and Var2Data is empty. The counters at FixedMeta offsets 8 and 12 and
            // VarMeta offsets 8 and 20 start at zero. Run this once per file before any table's
            // SetData, because the Add methods read these entries back.
            String key = "CTable";
            String name = "FixedMeta";
            byte[] data = new byte[16];
            MPPUtility.setUInt(data, 0, 4208963002u);
            MPPUtility.setUInt(data, 4, 4u);
            file.SetDocumentEntry(2, key, name, data);
            //
            name = "FixedData";
            data = new byte[0];
            file.SetDocumentEntry(2, key, name, data);
            //
            name = "VarMeta";
            data = new byte[24];
            MPPUtility.setUInt(data, 0, 4208963002u);
            file.SetDocumentEntry(2, key, name, data);
            //
            name = "Var2Data";
            data = new byte[0];
            file.SetDocumentEntry(2, key, name, data);
        }

        internal void SetData()
        {
            // Each data record is added before its meta record. The meta record stores the running
            // offset read before it adds this table's size (230, or 16 + 115 × columns), so those
            // sizes must match the records actually written. Columns must not change between
            // AddTableVar2Data and AddTableVarMeta.
            AddTableFixedData();
            AddTableFixedMeta();
            AddTableVar2Data();
            AddTableVarMeta();
        }

        internal void AddTableFixedData()
        {
            byte[] fixedMeta;
            byte[] newData;
            String key = "CTable";
            String name = "FixedData";

            // The current entry content and the new 230-byte record are both passed to the
            // five-argument SetDocumentEntry. The record holds the id at 0, the name from 4, the
            // resource flag at 108, the optional descriptor from 110, and the GUID at 214 to 229.
            fixedMeta = mFile.GetDocumentEntry(2, key, name);
            newData = new byte[230];
            SetFixedFields(newData);
            mFile.SetDocumentEntry(2, key, name, fixedMeta, newData);
            }

        internal void AddTableFixedMeta()
        {
            byte[] fixedMeta;
            byte[] newData;
            String key = "CTable";
            String name = "FixedMeta";

            fixedMeta = mFile.GetDocumentEntry(2, key, name);
            newData = new byte[10];
            // The offset-12 total is copied before it is advanced. For the first table after
            // InitData it is 0, so the record gets 0 and the total becomes 230; the second table
            // gets 230 and the third 460.
            MPPUtility.setInt(newData, 4, MPPUtility.getInt(fixedMeta, 12));
            // Offset 8 counts the fixed-meta records, one per table written.
            MPPUtility.IntAdd(fixedMeta, 8, 1);
            MPPUtility.IntAdd(fixedMeta, 12, 230);
            SetMetaFields(newData);
            mFile.SetDocumentEntry(2, key, name, fixedMeta, newData);
        }

        internal void AddTableVarMeta()
        {
            byte[] fixedMeta;
            byte[] newData;
            String key = "CTable";
            String name = "VarMeta";

            fixedMeta = mFile.GetDocumentEntry(2, key, name);
            newData = new byte[12];
            // Same running-offset scheme for the column blocks. A first table with the 8-column
            // task Entry preset covers 16 + 920 = 936 bytes, so the next table's var-meta record
            // gets 936.
            MPPUtility.setInt(newData, 4, MPPUtility.getInt(fixedMeta, 20));
            MPPUtility.IntAdd(fixedMeta, 8, 1);
            MPPUtility.IntAdd(fixedMeta, 20, 16 + 115 * m_columns.Count);
            SetVarMetaFields(newData);
            mFile.SetDocumentEntry(2, key, name, fixedMeta, newData);
        }

        internal void AddTableVar2Data()
        {
            byte[] fixedMeta;
            byte[] newData;
            String key = "CTable";
            String name = "Var2Data";

            fixedMeta = mFile.GetDocumentEntry(2, key, name);
            // A 16-byte header plus one 115-byte slot per column. The 14-column resource Entry
            // preset needs 16 + 1610 = 1626 bytes.
            newData = new byte[16 + 115 * m_columns.Count];
            SetVarField(newData, TABLE_COLUMN_DATA);
            mFile.SetDocumentEntry(2, key, name, fixedMeta, newData);
        }

        internal void SetFixedFields(byte[] newData)
		{
			// All five handled fields are written. The GUID goes last, at 214, and its 16 bytes
			// end exactly at the 230-byte record size.
			SetFixedField(TABLE_ID, newData);
			SetFixedField(TABLE_NAME, newData);
			SetFixedField(TABLE_DESCRIPTOR, newData);
			SetFixedField(TABLE_RESOURCE_FLAG, newData);
			SetFixedField(TABLE_GUID, newData);
        }

        internal void SetMetaFields(byte[] newData)
		{
			// Layout of the 10-byte meta record: byte 2 is 1, offset 4 holds the running offset
			// stored by the caller before this call, and byte 8 starts from 0xdf before the
			// ShowInMenu bit is applied.
			MPPUtility.setByte(newData, 2, 1);
			MPPUtility.setByte(newData, 8, 0xdf);
			MPPUtility.setFlag(newData, 8, 8, m_showInMenu);
        }

        internal void SetVarMetaFields(byte[] newData)
		{
			// Layout of the 12-byte var-meta record: the id at 0, the running offset at 4 (filled
			// by the caller), and a constant at 8.
			MPPUtility.setInt(newData, 0, m_id);
			MPPUtility.setInt(newData, 8, 541065222);
        }

        /// <summary>
        /// Field ids with no case here, including TABLE_COLUMN_DATA, are ignored and leave the
        /// buffer unchanged.
        /// </summary>
        internal void SetFixedField(int fieldId, byte[] data)
        {
            switch (fieldId)
            {
                case TABLE_ID:
                     MPPUtility.setInt(data, 0, m_id);
                    break;
                case TABLE_NAME:
                    // ?? falls back only on null, so an empty FullName is written as it is and the
                    // internal name is not used.
                    MPPUtility.setUnicode(data, 4, FullName ?? m_name);
                    break;
                case TABLE_DESCRIPTOR:
                    if (!String.IsNullOrEmpty(EnglishName))
                    {
                        // The length value is 28 plus two bytes per character; for an English name
                        // of "Entry" (5 characters), 38 is written.
                        MPPUtility.setInt(data, 110, 28 + EnglishName.Length * 2);
                        MPPUtility.setInt(data, 114, 2);
                        MPPUtility.setInt(data, 118, 541065223);
                        MPPUtility.setInt(data, 122, 24);
                        MPPUtility.setInt(data, 126, 541065225);
                        MPPUtility.setInt(data, 130, 26);
                        MPPUtility.setUnicode(data, 136, EnglishName);
                    }
                    break;
                case TABLE_RESOURCE_FLAG:
                    // Stored as a bool at offset 108, right after the space the name uses from
                    // offset 4.
                    MPPUtility.setBool(data, 108, m_resourceFlag);
                    break;
                case TABLE_GUID:
					// A new GUID is made on every call, so calling SetData twice on one table
					// gives two records with different GUIDs.
					MPPUtility.setBytes(data, 214, System.Guid.NewGuid().ToByteArray());
                    break;
                default:
                    break;
            }
        }

        internal void SetVarField(byte[] data, int field)
        {
            switch (field)
            {
                case TABLE_COLUMN_DATA:
                    // The first int is the block length minus its own four bytes: a 9-column table
                    // has a 1051-byte block, so 1047 is written.
                    MPPUtility.setInt(data, 0, data.Length - 4);
                    MPPUtility.setInt(data, 4, ID);
                    // Stores the column count minus one: 9 columns give 8, and an empty list gives
                    // -1, stored as the short 0xFFFF.
                    MPPUtility.setShort(data, 8, (short)(Columns.Count - 1));
                    MPPUtility.setByte(data, 10, (byte)RowHeight);
                    MPPUtility.setByte(data, 11, (byte)DateFormat);
                    MPPUtility.setFlag(data, 12, 2, m_autoAdjust);
                    // Slots start at 16 and are 115 bytes apart, so they begin at 16, 131, 246 and
                    // so on, matching the size set in AddTableVar2Data.
                    int offset = 16;
                    const int skip = 115;
                    foreach (Column c in Columns)
                    {
                        SetColumnData(data, offset, c);
                        offset += skip;
                    }
                    break;
                default:
                    break;
            }
        }

        private void SetColumnData(byte[] data, int offset, Column column)
        {
            // For the 65535 marker only the field value is written, twice, and the other 111 bytes
            // of the slot stay zero.
            if (column.FieldType == 65535)
            {
                MPPUtility.setShort(data, offset, (short)column.FieldType);
                MPPUtility.setShort(data, offset + 2, (short)column.FieldType);
            }
            else
            {
                // The second short of each normal slot depends only on the table's resource flag,
                // not on the column.
                int tValue = ResourceFlag ? 0xc00 : 0xb40;
                // Only the slot at offset 16, the first column in list order, gets flag 0x80 in
                // byte 8 below.
                bool isFirstColumn = offset == 16;
                MPPUtility.setShort(data, offset, (short)SwitchScheduled(column.FieldType));
                MPPUtility.setShort(data, offset + 2, (short)tValue);
                MPPUtility.setByte(data, offset + 4, (byte)column.Width);
                // The title starts at slot byte 13 and shares the slot with the flag bytes at 5 to
                // 9 written after it; the slot has 102 bytes from 13 to its end at 115.
                MPPUtility.setUnicode(data, offset + 13, column.Title);
                // Alignment codes are remapped: 1 becomes 0, 2 becomes 1, and any other value,
                // such as the 3 used by many presets, becomes 2.
                MPPUtility.setByte(data, offset + 5, (byte)(column.AlignTitle == 1 ? 0 : (column.AlignTitle == 2 ? 1 : 2)));
                // These flags are set the same way for every normal column, whatever its settings.
                MPPUtility.setFlag(data, offset + 5, 0x10);
                MPPUtility.setFlag(data, offset + 6, 8);
                MPPUtility.setByte(data, offset + 7, (byte)(column.AlignData == 1 ? 0 : (column.AlignData == 2 ? 1 : 2)));
                MPPUtility.setFlag(data, offset + 8, 8);
                MPPUtility.setFlag(data, offset + 8, 0x80, isFirstColumn);
                // The two wrapping settings share byte 9: content wrapping is bit 2 and header
                // wrapping is bit 1.
                MPPUtility.setFlag(data, offset + 9, 2, column.ContentWrapping);
                MPPUtility.setFlag(data, offset + 9, 1, column.HeaderWrapping);
            }
        }

        /// <summary>
        /// Resource tables keep every field number. Task tables swap six fixed pairs (35/1285,
        /// 36/1286, 29/1287, 43/1299, 44/1300, 27/1301), so the mapping undoes itself: 35 becomes
        /// 1285 and 1285 becomes 35. Any number not in a pair passes through unchanged.
        /// </summary>
        private int SwitchScheduled(int field)
        {
            int result = field;
            if (m_resourceFlag) return result;
            switch (field)
            {
                case 35:
                    result = 1285;
                    break;
                case 36:
                    result = 1286;
                    break;
                case 29:
                    result = 1287;
                    break;
                case 1285:
                    result = 35;
                    break;
                case 1286:
                    result = 36;
                    break;
                case 1287:
                    result = 29;
                    break;
                case 43:
                    result = 1299;
                    break;
                case 44:
                    result = 1300;
                    break;
                case 27:
                    result = 1301;
                    break;
                case 1299:
                    result = 43;
                    break;
                case 1300:
                    result = 44;
                    break;
                case 1301:
                    result = 27;
                    break;
            }
            return result;
        }
    }
}
