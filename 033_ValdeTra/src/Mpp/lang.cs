/*
 * Holds one language's display strings, loaded from an XML file whose Key elements become entries
 * of HPVDictionary, and answers lookups by language key with placeholder text instead of
 * exceptions when a key is absent. Static tables map built-in English view, group, table and
 * filter names to language keys. PrefetchDisplayNames opens every listed language file once and
 * fills shared per-name arrays with each language's translation. Those arrays let the static
 * Get...EnglishName methods turn a name in any prefetched language back into its English name,
 * which GetLangKey then maps to a key for the current instance's dictionary. Prefetch must run
 * before reverse lookups do more than pass names through or return defaults, and an instance must
 * load a file before its lookups find any text.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Each instance owns one loaded language, while the Internationalized...Names and
    /// InternationalizedFilterValues tables below are static, shared by every instance, and written
    /// only by PrefetchDisplayNames.
    /// </summary>
    public class Lang
    {
        /// <summary>
        /// Display name of the language, read from the LangName element on load; reset to English
        /// if a load fails.
        /// </summary>
        public string Language;
        public string ShortLanguage;
        /// <summary>
        /// Passed to the CultureInfo constructor during a load, so the file must supply a culture
        /// name that .NET recognizes.
        /// </summary>
        internal string CultureName;
        /// <summary>
        /// Source of the next load; LoadLangFile closes it after a successful parse and sets this
        /// field to null on failure.
        /// </summary>
        public System.IO.Stream XMLStream;
        /// <summary>
        /// Set true as soon as the XML parses, before the header values are read, and reset to
        /// false if any later step throws.
        /// </summary>
        internal bool LangFileLoaded;
        /// <summary>
        /// Language key to display text for this instance; a load adds or overwrites entries
        /// without clearing earlier ones, so a Key repeated in the file keeps its last value.
        /// </summary>
        public Dictionary<string, string> HPVDictionary;
        public System.Globalization.CultureInfo ApplicationCulture;
        /// <summary>
        /// Snapshot of the calling thread's culture taken during a successful load and not
        /// refreshed afterwards.
        /// </summary>
        public System.Globalization.CultureInfo CurrentCulture;
        /// <summary>
        /// Set by LoadLangFile to the same CultureInfo instance as ApplicationCulture.
        /// </summary>
        public System.Globalization.CultureInfo FileCulture;
        public int FileCultureID;
        private System.Xml.Linq.XDocument mXMLFile;
        /// <summary>
        /// Handed to the load overload by LoadLangFile(Stream); defaults to TEXT.
        /// </summary>
        internal WhatToRead m_WhatToRead = WhatToRead.TEXT;
        /// <summary>
        /// Cache for GetTgfDialogStringKeys; null means the array has not been built yet.
        /// </summary>
        private KeyValuePair<string, string>[] TgfDialogStrings = null;
        /// <summary>
        /// Cache for GetBubbleViewStringKeys; null means the array has not been built yet.
        /// </summary>
        private KeyValuePair<string, string>[] BubbleViewStrings = null;

        /// <summary>
        /// Maps each timephased field to the language key of its title, some keys in TASK_ form and
        /// some in kTaskTPD_ form; GetTaskTimephasedFieldTitle reads it forward and
        /// GetTaskTimephasedFieldIdByTitle scans it in reverse.
        /// </summary>
        static readonly IReadOnlyDictionary<TaskTimephasedFields, string> TimephasedFieldsTitles = new Dictionary<TaskTimephasedFields, string>
        {
            { TaskTimephasedFields.Work, "TASK_WORK" },
            { TaskTimephasedFields.ActualWork, "TASK_ACTUAL_WORK" },
            { TaskTimephasedFields.RemainingWork, "TASK_REMAINING_WORK" },
            { TaskTimephasedFields.BaselineWork, "TASK_BASELINE_WORK" },
            { TaskTimephasedFields.BaselineRemainingWork, "kTaskTPD_BaselineRemainingWork" },
            { TaskTimephasedFields.RemainingCumulativeWork, "kTaskTPD_RemainingCumulativeWork" },
            { TaskTimephasedFields.RemainingCumulativeActualWork, "kTaskTPD_RemainingCumulativeActualWork" },
            { TaskTimephasedFields.BaselineRemainingCumulativeWork, "kTaskTPD_BaselineRemainingCumulativeWork" },
            { TaskTimephasedFields.ActualTasks, "kTaskTPD_ActualTasks" },
            { TaskTimephasedFields.RemainingTasks, "kTaskTPD_RemainingTasks" },
            { TaskTimephasedFields.RemainingActualTasks, "kTaskTPD_RemainingActualTasks" },
            { TaskTimephasedFields.BaselineRemainingTasks, "kTaskTPD_BaselineRemainingTasks" },
            { TaskTimephasedFields.ActualCost, "TASK_ACTUAL_COST" },
            { TaskTimephasedFields.BaselineCost, "TASK_BASELINE_COST" },
            { TaskTimephasedFields.ACWP, "TASK_ACWP" },
            { TaskTimephasedFields.BCWP, "TASK_BCWP" },
            { TaskTimephasedFields.BCWS, "TASK_BCWS" },
            { TaskTimephasedFields.CV, "TASK_CV" },
            { TaskTimephasedFields.SV, "TASK_SV" },
            { TaskTimephasedFields.SPI, "TASK_SPI" },
            { TaskTimephasedFields.CPI, "TASK_CPI" },
            { TaskTimephasedFields.ACWPCost, "kTaskTPD_ACWPCost" },
            { TaskTimephasedFields.BCWPCost, "kTaskTPD_BCWPCost" },
            { TaskTimephasedFields.BCWSCost, "kTaskTPD_BCWSCost" },
            { TaskTimephasedFields.CVCost, "kTaskTPD_CVCost" },
            { TaskTimephasedFields.SVCost, "kTaskTPD_SVCost" },
        };

        public enum WhatToRead : int
        {
            TEXT,
            XML
        }

        /// <summary>
        /// Default (0) doubles as the no-match result of GetFilterValue.
        /// </summary>
        public enum FilterValueType : int
        {
            Default = 0,
            StartOfWeek,
            EndOfWeek,
            StartOfMonth,
            EndOfMonth
        }
        #region Internationalized Name Mappings
        /// <summary>
        /// Keyed by English view name; each array has one slot per entry of languages, holding that
        /// language's text, the ValueForKey placeholder if its file lacks the key, or null if the
        /// file could not be opened. Empty until PrefetchDisplayNames runs.
        /// </summary>
        private static readonly Dictionary<string, string[]> InternationalizedViewNames = new Dictionary<string, string[]>();
        /// <summary>
        /// Same layout as InternationalizedViewNames, with one array per key of
        /// InternationalizedTableMap.
        /// </summary>
        private static readonly Dictionary<string, string[]> InternationalizedTableNames = new Dictionary<string, string[]>();
        private static readonly Dictionary<string, string[]> InternationalizedFilterNames = new Dictionary<string, string[]>();
        /// <summary>
        /// Keyed by FilterValueType instead of a name; only values present in
        /// InternationalizedFilterValuesMap receive arrays.
        /// </summary>
        private static readonly Dictionary<FilterValueType, string[]> InternationalizedFilterValues = new Dictionary<FilterValueType, string[]>();
        private static readonly Dictionary<string, string[]> InternationalizedGroupNames = new Dictionary<string, string[]>();

        /// <summary>
        /// English view name to language key; its keys decide which names PrefetchDisplayNames
        /// translates and which views GetDefaultViewName treats as built in.
        /// </summary>
        private static Dictionary<string, string> InternationalizedViewMap = new Dictionary<string, string>()
        {
            {"Gantt Chart", "kView_Gantt_Chart"},
            {"Timeline", "kView_Timeline"},
            {"Resource Sheet", "kView_Resource_Sheet"},
            {"Backlog Board", "kView_Backlog_Board"},
            {"Backlog Sheet", "kView_Backlog_Sheet"},
            {"Bar Rollup", "kView_Bar_Rollup"},
            {"Calendar", "kView_Calendar"},
            {"Enhanced Calendar", "kView_EnhancedCalendar"},
            {"Current Sprint Board", "kView_Current_Sprint_Board"},
            {"Current Sprint Sheet", "kView_Current_Sprint_Sheet"},
            {"Descriptive Network Diagram", "kView_Descriptive_Network_Diagram"},
            {"Detail Gantt", "kView_Detail_Gantt"},
            {"Leveling Gantt", "kView_Leveling_Gantt"},
            {"Milestone Date Rollup", "kView_Milestone_Date_Rollup"},
            {"Milestone Rollup", "kView_Milestone_Rollup"},
            {"Multiple Baselines Gantt", "kView_Multiple_Baselines_Gantt"},
            {"Network Diagram", "kView_Network_Diagram"},
            {"Resource Allocation", "kView_Resource_Allocation"},
            {"Resource Form", "kView_Resource_Form"},
            {"Resource Graph", "kView_Resource_Graph"},
            {"Resource Name Form", "kView_Resource_Name_Form"},
            {"Resource Usage", "kView_Resource_Usage"},
            {"Sprint Board", "kView_Sprint_Board"},
            {"Sprint Planning Board", "kView_Sprint_Planning_Board"},
            {"Sprint Planning Sheet", "kView_Sprint_Planning_Sheet"},
            {"TaskBoard", "kView_Task_Board"},
            {"Agile Tasks", "kView_Agile_Tasks"},
            {"Task Details Form", "kView_Task_Details_Form"},
            {"Task Entry", "kView_Task_Entry"},
            {"Task Form", "kView_Task_Form"},
            {"Task Name Form", "kView_Task_Name_Form"},
            {"Task Sheet", "kView_Task_Sheet"},
            {"Task Usage", "kView_Task_Usage"},
            {"Team Planner", "kView_Team_Planner"},
            {"Tracking Gantt", "kView_Tracking_Gantt"}
        };

        /// <summary>
        /// Two English names share kGroup_CompleteIncomplete, so their translated arrays hold the
        /// same strings and a reverse lookup of such a string returns whichever of the two the
        /// enumeration reaches first.
        /// </summary>
        private static Dictionary<string, string> InternationalizedGroupMap = new Dictionary<string, string>()
        {
            { "No Task Group", "kGroup_NoTask" },
            { "No Resource Group", "kGroup_NoResource" },
            { "Active v. Inactive", "kGroup_ActiveInactive" },
            { "Scheduled v. Pinned", "kGroup_ScheduledPinned" },
            { "Board Status", "kGroup_BoardStatus" },
            { "Complete and Incomplete Tasks", "kGroup_CompleteIncomplete" },
            { "Constraint Type", "kGroup_ConstraintType" },
            { "Critical", "kGroup_Critical" },
            { "Duration", "kGroup_Duration" },
            { "Duration then Priority", "kGroup_DurationPriority" },
            { "Milestones", "kGroup_Milestones" },
            { "Priority", "kGroup_Priority" },
            { "Priority Keeping Outline Structure", "kGroup_PriorityOutline" },
            { "Resource", "kGroup_Resource" },
            { "Sprint", "kGroup_Sprint" },
            { "Status", "kGroup_Status" },
            { "Assigments Keeping Outline Structure", "kGroup_AssigmentsOutline" },
            { "Complete and Incomplete Resources", "kGroup_CompleteIncomplete" },
            { "Resource Group", "kGroup_ResourceGroup" },
            { "Resource Type", "kGroup_ResourceType" },
            { "Standard Rate", "kGroup_StandardRate" },
            { "Work vs. Material Resources", "kGroup_WorkMaterial" }
        };

        /// <summary>
        /// English table name to language key; GetTableDisplayName and GetDefaultTableName use
        /// membership here to treat a table as built in, and the match on the English name is
        /// exact.
        /// </summary>
        private static Dictionary<string, string> InternationalizedTableMap = new Dictionary<string, string>()
        {
            { "Entry", "kTable_Entry" },
            { "Backlog", "kTable_Backlog" },
            { "Baseline", "kTable_Baseline" },
            { "Constraint Dates", "kTable_Constraint_Dates" },
            { "Cost", "kTable_Cost" },
            { "Current Sprint", "kTable_Current_Sprint" },
            { "Delay", "kTable_Delay" },
            { "Earned Value", "kTable_Earned_Value" },
            { "Earned Value Cost Indicator", "kTable_Earned_Value_Cost_Indicator" },
            { "Earned Value Schedule Indicator", "kTable_Earned_Value_Schedule_Indicator" },
            { "Export", "kTable_Export" },
            { "Hyperlink", "kTable_Hyperlink" },
            { "Rollup Table", "kTable_Rollup_Table" },
            { "Schedule", "kTable_Schedule" },
            { "Sprint Planning", "kTable_Sprint_Planning" },
            { "Summary", "kTable_Summary" },
            { "Agile Tasks", "kTable_Agile_Tasks" },
            { "Tracking", "kTable_Tracking" },
            { "Usage", "kTable_Usage" },
            { "Variance", "kTable_Variance" },
            { "Work", "kTable_Work" },
            { "Entry - Material  Resources", "kTable_Entry_Material_Resources" },
            { "Entry - Work Resources", "kTable_Entry_Work_Resources" },
        };

        /// <summary>
        /// English filter name to language key; the names in RemovedFilters also appear here, so
        /// they are still translated and can still be reverse-looked-up.
        /// </summary>
        private static Dictionary<string, string> InternationalizedFilterMap = new Dictionary<string, string>()
        {
            { "All Tasks", "kFilter_All_Tasks" },
            { "All Resources", "kFilter_All_Resources" },
            { "Using Resource", "kFilter_Using_Resource" },
            { "Active Tasks", "kFilter_Active_Tasks" },
            { "Backlog", "kFilter_Backlog" },
            { "Completed Milestones", "kFilter_Completed_Milestones" },
            { "Completed Tasks/Assignments", "kFilter_Completed_Tasks_Assignments" },
            { "Cost Greater Than", "kFilter_Cost_Greater_Than" },
            { "Cost Overbudget", "kFilter_Cost_Overbudget" },
            { "Created After", "kFilter_Created_After" },
            { "Critical", "kFilter_Critical" },
            { "Current Sprint", "kFilter_Current_Sprint" },
            { "Current Sprint Remaining Tasks", "kFilter_Current_Sprint_Remaining_Tasks" },
            { "Date Range", "kFilter_Date_Range" },
            { "In Progress Tasks", "kFilter_In_Progress_Tasks" },
            { "Incompleted Tasks/Assignments", "kFilter_Incompleted_Tasks_Assignments" },
            { "Late Milestones", "kFilter_Late_Milestones" },
            { "Late Tasks", "kFilter_Late_Tasks" },
            { "Late/Overbudget Tasks Assigned To", "kFilter_Late_Overbudget_Tasks_Assigned_To" },
            { "Linked Fields", "kFilter_Linked_Fields" },
            { "Pinned Tasks", "kFilter_Pinned_Tasks" },
            { "Milestones", "kFilter_Milestones" },
            { "Milestones Due This Month", "kFilter_Milestones_Due_This_Month" },
            { "No Actuals", "kFilter_No_Actuals" },
            { "No Resource Assigned", "kFilter_No_Resource_Assigned" },
            { "Overallocated Tasks", "kFilter_Overallocated_Tasks" },
            { "Agile Remaining Tasks", "kFilter_Agile_Remaining_Tasks" },
            { "Resource Group", "kFilter_Resource_Group" },
            { "Select Sprint", "kFilter_Select_Sprint" },
            { "Selected Sprint", "kFilter_Selected_Sprint" },
            { "Should Start By", "kFilter_Should_Start_By" },
            { "Should Start/Finish By", "kFilter_Should_Start_Finish_By" },
            { "Slipped/Late Progress", "kFilter_Slipped_Late_Progress" },
            { "Slipping Tasks", "kFilter_Slipping_Tasks" },
            { "Sprint Planning", "kFilter_Sprint_Planning" },
            { "Summary Task with Assigned Resources", "kFilter_Summary_Task_with_Assigned_Resources" },
            { "Summary Tasks", "kFilter_Summary_Tasks" },
            { "Agile Tasks", "kFilter_Agile_Tasks" },
            { "Task Range", "kFilter_Task_Range" },
            { "Tasks Due This Week", "kFilter_Tasks_Due_This_Week" },
            { "Tasks Starting Soon", "kFilter_Tasks_Starting_Soon" },
            { "Tasks With Task Calendar", "kFilter_Tasks_With_Task_Calendar" },
            { "Tasks With Attachments", "kFilter_Tasks_With_Attachments" },
            { "Tasks With Deadlines", "kFilter_Tasks_With_Deadlines" },
            { "Tasks with Duration < 8h", "kFilter_Tasks_with_Duration_8h" },
            { "Estimated Duration", "kFilter_Estimated_Duration" },
            { "Tasks With Fixed Dates", "kFilter_Tasks_With_Fixed_Dates" },
            { "Tasks Without Dates", "kFilter_Tasks_Without_Dates" },
            { "Tasks/Assignments With Overtime", "kFilter_Tasks_Assignments_With_Overtime" },
            { "Top Level Tasks", "kFilter_Top_Level_Tasks" },
            { "Unstarted Tasks", "kFilter_Unstarted_Tasks" },
            { "Upcoming Milestones", "kFilter_Upcoming_Milestones" },
            { "Using Resource In Date Range", "kFilter_Using_Resource_In_Date_Range" },
            { "Budget Resources", "kFilter_Budget_Resources" },
            { "Group", "kFilter_Group" },
            { "In Progress Assignments", "kFilter_In_Progress_Assignments" },
            { "Non-Budget Resources", "kFilter_Non-Budget_Resources" },
            { "Overallocated Resources", "kFilter_Overallocated_Resources" },
            { "Resource Range", "kFilter_Resource_Range" },
            { "Cost Resources", "kFilter_Cost_Resources" },
            { "Material Resources", "kFilter_Material_Resources" },
            { "Work Resources", "kFilter_Work_Resources" },
            { "Resources With Attachments", "kFilter_Resources_With_Attachments" },
            { "Resources/Assignments With Overtime", "kFilter_Resources_Assignments_With_Overtime" },
            { "Slipping Assignments", "kFilter_Slipping_Assignments" },
            { "Unstarted Assignments", "kFilter_Unstarted_Assignments" },
            { "Work Complete", "kFilter_Work_Complete" },
            { "Work Incomplete", "kFilter_Work_Incomplete" },
            { "Work Overbudget", "kFilter_Work_Overbudget" }
        };

        /// <summary>
        /// English names checked by GetFilterRemove with exact, case-sensitive matching against
        /// Filter.EnglishName.
        /// </summary>
        private static readonly List<string> RemovedFilters = new List<string>
        {
            "Linked Fields",
            "Tasks With Attachments",
            "Budget Resources",
            "In Progress Assignments",
            "Non-Budget Resources",
            "Resources With Attachments",
            "Resources/Assignments With Overtime",
            "Slipping Assignments"
        };

        /// <summary>
        /// Only these three values get translation arrays, so GetFilterValue returns StartOfWeek,
        /// EndOfWeek or EndOfMonth on a match and Default otherwise.
        /// </summary>
        private static Dictionary<FilterValueType, string> InternationalizedFilterValuesMap = new Dictionary<FilterValueType, string>()
        {
            {FilterValueType.StartOfWeek, "kFilter_Value_StartOfWeek"},
            {FilterValueType.EndOfWeek, "kFilter_Value_EndOfWeek"},
            {FilterValueType.EndOfMonth, "kFilter_Value_EndOfMonth"}
        };

        /// <summary>
        /// The order fixes the column index in every translation array, and each name fills the {0}
        /// of languagePathFormat; index 3, English, is the column GetDefaultViewName and
        /// GetDefaultTableName read, so inserting a name before it would shift that column.
        /// </summary>
        private static readonly string[] languages = new string[]
        {
            "Chinese",
            "Czech",
            "Dutch",
            "English",
            "French",
            "German",
            "Italian",
            "Japanese",
            "Romanian",
            "Russian",
            "Spanish",
            "Swedish"
        };

        /// <summary>
        /// Maps lowercase control identifiers to language keys for GetDevValue and GetDevKey; two
        /// identifiers share kColorPicker_Colors and so get the same text.
        /// </summary>
        private static readonly Dictionary<string, string> LangDev = new Dictionary<string, string>
        {
            {"colorpicker_themecolorslabel", "kColorPicker_ThemeColors"},
            {"colorpicker_standardcolorslabel", "kColorPicker_StandardColors"},
            {"colorpicker_morecolors", "kColorPicker_MoreColors"},
            {"colorpickerdialog_newcolorlabel", "kColorPicker_NewColor"},
            {"colorpickerdialog_currentcolorlabel", "kColorPicker_CurrentColor"},
            {"colorpickerdialog_standardcolorslabel", "kColorPicker_Colors"},
            {"colorpickerdialog_customcolorslabel", "kColorPicker_Colors"},
            {"colorpickerdialog_greenlabel", "kColorPicker_Green"},
            {"colorpickerdialog_bluelabel", "kColorPicker_Blue"},
            {"colorpickerdialog_redlabel", "kColorPicker_Red"},
            {"colorpickerdialog_tabstandard", "kColorPicker_Standard"},
            {"colorpickerdialog_tabcustom", "kColorPicker_Custom"},
            {"colorpickerdialog_caption", "kColorPicker_Caption"},
            {"colorpickerdialog_colormodellabel", "kColorPicker_ColorModel"},
            {"colorpickerdialog_rgblabel", "kColorPicker_RGB"},
            {"colorpickerdialog_okbutton", "kOK"},
            {"colorpickerdialog_cancelbutton", "kCancel"},
            {"mdisysmenu_close", "kClose"},
        };
        #endregion

        /// <summary>
        /// Starts as English with culture name en-US and an empty dictionary; the CultureInfo
        /// fields stay null until a load succeeds, and lookups return placeholder text until then.
        /// </summary>
        public Lang()
        {
            XMLStream = null;
            LangFileLoaded = false;
            Language = "English";
            ShortLanguage = "En";
            CultureName = "en-US";
            HPVDictionary = new Dictionary<string, string>();
            mXMLFile = new System.Xml.Linq.XDocument();
        }

        /// <summary>
        /// Loads the contents of the xml file according into HPVDictionary 
        /// </summary>
        public void LoadLangFile(System.IO.Stream stream)
        {
            // The stream is stored first because the overload reads from XMLStream rather than
            // taking the stream as an argument.
            this.XMLStream = stream;
            this.LoadLangFile(m_WhatToRead);
        }

        public void LoadLangFile(WhatToRead _whattoread)
        {
            try
            {
                // Reads the whole document; malformed XML throws here and the catch resets the
                // instance.
                mXMLFile = System.Xml.Linq.XDocument.Load(XMLStream);
                LangFileLoaded = true;
                // Each header value comes from the first element with that name anywhere in the
                // document, and a missing one makes GetValue throw.
                Language = GetValue(mXMLFile, "LangName");
                ShortLanguage = GetValue(mXMLFile, "SLangName");
                CultureName = GetValue(mXMLFile, "CultureName");
                // An unrecognized culture name throws CultureNotFoundException, which also lands
                // in the catch below.
                ApplicationCulture = new System.Globalization.CultureInfo(CultureName);
                CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
                FileCulture = ApplicationCulture;

                string Key;
                string Value;
                // Each Key element's first attribute supplies the key whatever that attribute is
                // called, and the element text is the value; example: a Key element with attribute
                // id="kOK" and text OK stores kOK to OK. A Key element with no attributes throws
                // NullReferenceException.
                foreach (System.Xml.Linq.XElement e in mXMLFile.Descendants("Key"))
                {
                    Key = (e.FirstAttribute.Value);
                    Value = (e.Value);
                    HPVDictionary[Key] = Value;
                }
                // Closed only after every entry has been read, so the caller's stream cannot be
                // read again afterwards.
                XMLStream.Close();
            }
            catch (System.Exception ex)
            {
                // Restores the constructor's defaults for the fields listed, then rethrows as a
                // plain Exception whose message carries the original message, so callers lose the
                // original exception type and stack trace.
                XMLStream = null;
                LangFileLoaded = false;
                Language = "English";
                ShortLanguage = "En";
                HPVDictionary = new Dictionary<string, string>();
                mXMLFile = new System.Xml.Linq.XDocument();
                throw new System.Exception("Lang.LoadLangFile: " + ex.Message);
            }
        }

        private string GetValue(System.Xml.Linq.XDocument xdoc, string name)
        {
            // Enumerable.First throws InvalidOperationException when no element has the name,
            // which LoadLangFile's catch turns into its wrapped exception.
            return System.Linq.Enumerable.First(xdoc.Descendants(System.Xml.Linq.XName.Get(name))).Value;
        }

        /// <summary>
        /// Never throws: a missing key (KeyNotFoundException), a null key (ArgumentNullException)
        /// or a stored null all yield a placeholder naming the key, so callers receive that text
        /// instead of an error.
        /// </summary>
        public string ValueForKey(string key)
        {
            try
            {
                string value = HPVDictionary[key];

                if (value == null)
                    return "Lang.ValueForKey: no such key in xml (" + key + ")";

                return value;
            }
            catch
            {
                return "Lang.ValueForKey: no such key in xml (" + key + ")";
            }
        }

        /// <summary>
        /// Example: a value of Resource Sheet (14 characters) with maxChars 8 gives Resource..., 11
        /// characters, because the ellipsis is added beyond the limit. A missing-key placeholder is
        /// cut the same way, and a negative maxChars makes Substring throw.
        /// </summary>
        public string ValueForKey(string key, int maxChars)
        {
            string s = ValueForKey(key);
            return s.Length <= maxChars ? s : s.Substring(0, maxChars) + "...";
        }

        /// <summary>
        /// Gets the value a resource file key and replaces \\n with \n.
        /// </summary>
        /// <param name="key">A resource file key</param>
        /// <returns>Returns the value of that key</returns>
        public string ValueForKeyNewLine(string key)
        {
            string value;
            // Unlike ValueForKey, a null key is not caught here; TryGetValue throws
            // ArgumentNullException.
            if (!HPVDictionary.TryGetValue(key, out value) || value == null)
                return "Lang.ValueForKey: no such key in xml (" + key + ")";

            // Replaces the two characters backslash and n stored in the file with a real line
            // break, so stored text Line1, backslash, n, Line2 becomes two lines.
            return value.Replace("\\n", "\n");
        }

        /// <summary>
        /// Gets the value of a resource file key and makes it javascript friendly by escape characters and replacing \\n with \n.
        /// </summary>
        /// <param name="key">A resource file key</param>
        /// <returns>Returns the value of that key</returns>
        public string ValueForKeyJS(string key)
        {
            // Goes through ValueForKey, so a missing key yields an escaped placeholder rather than
            // an exception.
            string strJsString = ValueForKey(key);
            //escape single and double quotes
            strJsString = strJsString.Replace("'", "\\'").Replace("\"", "\\\"");
            //replace new lines with javascript new line
            strJsString = strJsString.Replace("\n", "\\n").Replace("\r", "\\n");
            // Carriage return and line feed are each turned into backslash n, so a CRLF pair
            // becomes two escapes; example: It's becomes It\'s.
            return strJsString;
        }

        /// <summary>
        /// Gets the title for the given task timephased field on mpp
        /// </summary>
        public string GetTaskTimephasedFieldTitle(TaskTimephasedFields field) =>
            ValueForKey(TimephasedFieldsTitles[field]);

        /// <summary>
        /// Returns the id enum to match the title
        /// </summary>
        public int GetTaskTimephasedFieldIdByTitle(string title)
        {
            // -1 is returned when no title matches.
            int defaultTimephasedFieldID = -1;
            // Translates every listed field's key through this instance's dictionary and compares
            // the text with title using exact, case-sensitive equality, returning the first
            // matching field in the dictionary's enumeration order.
            foreach (var keyValuePair in TimephasedFieldsTitles)
            {
                string s = ValueForKey(keyValuePair.Value);
                if (s == title)
                {
                    return (int)keyValuePair.Key;
                }
            }
            return defaultTimephasedFieldID;
        }

        /// <summary>
        /// Gets all the KeyValuePairs for the TGF dialogs for the current ApplicationCulture.
        /// 1. Finds all the keyValuePairs where the Key starts with "TgfDlg_"
        /// 2. Writes them to a String array
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, string>[] GetTgfDialogStringKeys()
        {
            // Cache the results...
            if (TgfDialogStrings != null)
            {
                // Once built, even as an empty array, the result is reused, so keys loaded into
                // HPVDictionary later do not appear.
                return TgfDialogStrings;
            }

            var foundKeys = new List<System.Collections.Generic.KeyValuePair<string, string>>();
            // StartsWith(string) compares using the current culture; the order of the result
            // follows HPVDictionary's enumeration.
            foreach (var keyValuePair in HPVDictionary)
                if (keyValuePair.Key.StartsWith("TgfDlg_"))
                    foundKeys.Add(new System.Collections.Generic.KeyValuePair<string, string>(keyValuePair.Key, keyValuePair.Value));

            TgfDialogStrings = foundKeys.ToArray();
            return TgfDialogStrings;
        }

        /// <summary>
        /// Gets all the KeyValuePairs for the BubbleView dialogs for the current ApplicationCulture.
        /// 1. Finds all the keyValuePairs where the Key starts with "kBubbleView_"
        /// 2. Writes them to a String array
        /// </summary>
        public System.Collections.Generic.KeyValuePair<string, string>[] GetBubbleViewStringKeys()
        {
            // Cache the results...
            if (BubbleViewStrings != null)
            {
                // Same caching rule as GetTgfDialogStringKeys: the first result, empty or not, is
                // kept.
                return BubbleViewStrings;
            }

            var foundKeys = new List<System.Collections.Generic.KeyValuePair<string, string>>();
            // The prefix test and ordering work as in GetTgfDialogStringKeys, with kBubbleView_ as
            // the prefix.
            foreach (var keyValuePair in HPVDictionary)
                if (keyValuePair.Key.StartsWith("kBubbleView_"))
                    foundKeys.Add(new System.Collections.Generic.KeyValuePair<string, string>(keyValuePair.Key, keyValuePair.Value));

            BubbleViewStrings = foundKeys.ToArray();
            return BubbleViewStrings;
        }

        #region Prefetch/Extract Internationalized Names

        /// <summary>
        /// Populates list of InternationalizedNames via opening lang.xmls
        /// </summary>
        public static void PrefetchDisplayNames(Lang lang, string languagePathFormat,
            System.Func<string, System.IO.Stream> openStream)
        {
            // Forwards to the two-argument overload, which fills the static tables shared by all
            // instances.
            PrefetchDisplayNames(languagePathFormat, openStream);
        }

        /// <summary>
        /// A language whose file cannot be opened keeps a null column; a malformed file makes
        /// LoadLangFile throw, which stops the loop and leaves later language columns null.
        /// </summary>
        public static void PrefetchDisplayNames(string languagePathFormat, System.Func<string, System.IO.Stream> openStream)
        {
            // Ensure ViewName dictionary has all keys and languages
            foreach (string viewName in InternationalizedViewMap.Keys)
                InternationalizedViewNames[viewName] = new string[languages.Length];

            // Each call allocates fresh arrays for every map key, discarding any earlier prefetch
            // results before the files are read.
            foreach (string groupName in InternationalizedGroupMap.Keys)
                InternationalizedGroupNames[groupName] = new string[languages.Length];

            foreach (string tableName in InternationalizedTableMap.Keys)
                InternationalizedTableNames[tableName] = new string[languages.Length];

            foreach (string filterName in InternationalizedFilterMap.Keys)
                InternationalizedFilterNames[filterName] = new string[languages.Length];

            foreach (FilterValueType filterValue in InternationalizedFilterValuesMap.Keys)
                InternationalizedFilterValues[filterValue] = new string[languages.Length];

            // Iterate through available languages and extract ViewNames
            for (int i = 0; i < languages.Length; i++)
            {
                System.IO.Stream languageStream;
                try
                {
                    // The language name fills {0}; example: lang/{0}.xml with i = 1 opens
                    // lang/Czech.xml. Only IOException and subclasses such as
                    // FileNotFoundException skip a language, and any other exception from
                    // openStream propagates.
                    languageStream = openStream(string.Format(languagePathFormat, languages[i]));
                }
                catch (System.IO.IOException)
                {
                    continue;
                }
                // The using disposes the stream even if LoadLangFile throws.
                using (var stream = languageStream)
                {
                    // A throwaway instance parses each file, leaving the caller's instances
                    // untouched.
                    var xmlLang = new Lang();
                    xmlLang.LoadLangFile(stream);

                    // Column i receives this language's text; a key missing from the file stores
                    // the ValueForKey placeholder, which reverse lookups later match like any
                    // other string.
                    foreach (KeyValuePair<string, string> item in InternationalizedViewMap)
                        InternationalizedViewNames[item.Key][i] = xmlLang.ValueForKey(item.Value);

                    foreach (KeyValuePair<string, string> item in InternationalizedGroupMap)
                        InternationalizedGroupNames[item.Key][i] = xmlLang.ValueForKey(item.Value);

                    foreach (KeyValuePair<string, string> item in InternationalizedTableMap)
                        InternationalizedTableNames[item.Key][i] = xmlLang.ValueForKey(item.Value);

                    foreach (KeyValuePair<string, string> item in InternationalizedFilterMap)
                        InternationalizedFilterNames[item.Key][i] = xmlLang.ValueForKey(item.Value);

                    foreach (KeyValuePair<FilterValueType, string> item in InternationalizedFilterValuesMap)
                        InternationalizedFilterValues[item.Key][i] = xmlLang.ValueForKey(item.Value);
                }
            }
        }

        /// <summary>
        /// Returns key for English name if viewName is a viewName from any language
        /// </summary>
        /// <param name="name">The xml English SpecialName</param>
        /// <param name="internationalizedNames">A dictionary of keys(English SpecialName) to a list view names from different languages</param>
        /// <returns>The english viewName of the corresponding xml view name</returns>
        private static string GetMapKey(string name, Dictionary<string, string[]> internationalizedNames)
        {
            // Example after prefetch: if column 4 (French) of the Gantt Chart array holds the
            // French file's kView_Gantt_Chart text, passing that text returns Gantt Chart.
            string mapKey = string.Empty;

            if (string.IsNullOrEmpty(name))
                return mapKey;

            // Linear search over every name's array with exact, case-sensitive matching; the first
            // array containing name wins, and null slots for unopened languages never match a
            // non-empty name.
            foreach (KeyValuePair<string, string[]> item in internationalizedNames)
            {
                if (item.Value.Contains(name))
                {
                    mapKey = item.Key;
                    break;
                }
            }

            // Before any prefetch the tables are empty, so name passes through unchanged; after
            // prefetch an unmatched name gives the empty string.
            if (internationalizedNames.Count == 0)
                mapKey = name;

            return mapKey;
        }

        private static FilterValueType GetMapKey(string name, Dictionary<FilterValueType, string[]> internationalizedValues)
        {
            // Unlike the string overload there is no pass-through: empty input, no match or an
            // unprefetched table all give Default.
            FilterValueType mapKey = FilterValueType.Default;

            if (string.IsNullOrEmpty(name))
                return mapKey;

            foreach (var item in internationalizedValues)
            {

                if (item.Value.Contains(name))
                {
                    mapKey = item.Key;
                    break;
                }
            }

            return mapKey;
        }

        private static string GetLangKey(string name, Dictionary<string, string[]> internationalizedNames,
            Dictionary<string, string> internationalizedMap)
        {
            string langKey = string.Empty;
            // Two steps: a name in any language to its English name, then the English name to a
            // language key; a name that resolves to nothing gives the empty string.
            string mapKey = GetMapKey(name, internationalizedNames);

            if (internationalizedMap.ContainsKey(mapKey))
                langKey = internationalizedMap[mapKey];

            return langKey;
        }

        /// <summary>
        /// Returns key for English name if viewName is a viewName from any language
        /// </summary>
        public static string GetViewEnglishName(string viewName)
        {
            return GetMapKey(viewName, InternationalizedViewNames);
        }

        public static string GetDefaultViewName(ViewData view)
        {
            // There is one instance where the view name can't be tied to a language right now. Specifically in a started project where
            // the user chose a language without a view having the same name when looking at the view list for the default view
            string defaultViewName = "Gantt Chart";
            // Prefers the stored EnglishName and reverse-looks-up the displayed name only when it
            // is empty; a null view throws NullReferenceException.
            string key = string.IsNullOrEmpty(view.EnglishName) ? Lang.GetViewEnglishName(view.Name) : view.EnglishName;
            // Both checks are needed: the map marks a built-in view, and a non-empty table means
            // prefetch created an array for every map key. Column 3 is English, and it returns
            // null if the English file could not be opened.
            if (InternationalizedViewMap.ContainsKey(key))
                if (InternationalizedViewNames.Count > 0)
                    defaultViewName = InternationalizedViewNames[key][3];

            return defaultViewName;
        }

        /// <summary>
        /// Returns key for English name if tableName is a tableName from any language
        /// </summary>
        public static string GetTableEnglishName(string tableName)
        {
            return GetMapKey(tableName, InternationalizedTableNames);
        }

        /// <summary>
        /// Returns key for English name if groupName is a group from any language
        /// </summary>
        public static string GetGroupEnglishName(string groupName)
        {
            return GetMapKey(groupName, InternationalizedGroupNames);
        }

        /// <summary>
        /// Returns key for English name if filterName is a filterName from any language
        /// </summary>
        public static string GetFilterEnglishName(string filterName)
        {
            return GetMapKey(filterName, InternationalizedFilterNames);
        }

        /// <summary>
        /// Returns the viewDisplay of the corresponding xml view name
        /// </summary>
        public string GetViewDisplayName(string viewName)
        {
            string viewDisplayName = string.Empty;
            // Resolves a view name in any prefetched language to this instance's text for it, so a
            // view named in Czech comes back in the loaded language; unknown names give the empty
            // string, not the input.
            string viewLangKey = GetLangKey(viewName, InternationalizedViewNames, InternationalizedViewMap);
            if (HPVDictionary.ContainsKey(viewLangKey))
                viewDisplayName = HPVDictionary[viewLangKey];

            return viewDisplayName;
        }

        /// <summary>
        /// Returns the tableDisplay of the corresponding xml table 
        /// </summary>
        public string GetTableDisplayName(Table table)
        {
            string tableDisplayName = string.Empty;

            // A null table gives the empty string.
            if (table != null)
            {
                string key = string.IsNullOrEmpty(table.EnglishName) ? Lang.GetTableEnglishName(table.Name) : table.EnglishName;

                // TryGetValue writes null into tableDisplayName when the key is missing, and the
                // next check then falls back to the table's own name, as it does for user tables
                // with no built-in English name.
                if (InternationalizedTableMap.ContainsKey(key))
                    HPVDictionary.TryGetValue(InternationalizedTableMap[key], out tableDisplayName);

                if (string.IsNullOrEmpty(tableDisplayName))
                    tableDisplayName = table.Name;
            }

            return tableDisplayName;
        }

        public static string GetDefaultTableName(Table table)
        {
            // There is one instance where the table name can't be tied to a language right now. Specifically in a started project where
            // the user chose a language without a table having the same name when looking at the table list for the default table
            string defaultTableName = "Entry";

            // A null table gives Entry.
            if (table == null)
                return defaultTableName;

            // A table with an EnglishName gets the English column (index 3) when both tables know
            // it and otherwise keeps Entry; without an EnglishName it keeps its own Name even when
            // that matches a built-in translation.
            if (!string.IsNullOrEmpty(table.EnglishName))
            {
                if (InternationalizedTableMap.ContainsKey(table.EnglishName) && InternationalizedTableNames.ContainsKey(table.EnglishName))
                    defaultTableName = InternationalizedTableNames[table.EnglishName][3];
            }
            else
            {
                // For user defined tables, we'll use the table name
                defaultTableName = table.Name;
            }

            return defaultTableName;
        }

        public static FilterValueType GetFilterValue(string filterValue)
        {
            // Example after prefetch: the English file's kFilter_Value_EndOfMonth text gives
            // EndOfMonth, and any unmatched text gives Default.
            return GetMapKey(filterValue, InternationalizedFilterValues);
        }

        /// <summary>
        /// Some filters now generate new filters. We want to remove the default ones so we don't display them.
        /// </summary>
        public static bool GetFilterRemove(Filter filter)
        {
            // A null filter throws NullReferenceException; filters without an EnglishName are
            // never removed.
            return !string.IsNullOrEmpty(filter.EnglishName) && RemovedFilters.Contains(filter.EnglishName);
        }

        #endregion

        public string GetDevValue(string key)
        {
            // Returns the empty string when key is not a listed control identifier or its mapped
            // key is absent; matching is case-sensitive, so identifiers must be lowercase as
            // listed.
            string returnValue = "";
            if (LangDev.ContainsKey(key))
            {
                // A mapped key absent from the loaded file leaves the empty result.
                HPVDictionary.TryGetValue(LangDev[key], out string langValue);
                if (langValue != null)
                    returnValue = langValue;
            }
            return returnValue;
        }

        public string GetDevKey(string key)
        {
            // Reports the mapping only, without consulting the loaded file, and returns the empty
            // string for an unlisted identifier.
            if (LangDev.ContainsKey(key))
                return LangDev[key];
            return string.Empty;
        }
    }
}
