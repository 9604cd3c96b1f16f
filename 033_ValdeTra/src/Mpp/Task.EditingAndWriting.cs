/*
 * Turns text typed into a task's field into a change of the task, and writes the task out as
 * binary records. SetField compares the text with what GetTaskFieldText shows now, refuses
 * read-only fields and registers the edit for undo. SetFieldValue then either calls a dedicated
 * setter or parses the text into the field's type with ParseFieldValue and stores it through
 * MPPFields. Links, assignments, splits and per-view text styles are edited on the task's own
 * lists, and both ends of a link are kept in step. SetData appends the fixed records and
 * GetVarValues the variable ones, while GetTimephasedFloatValue spreads work, cost and counts over
 * a date window using the task's leaf subtasks and its working calendar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Editing a task field by its field id, the task's links, children, assignments, splits and
    /// styles, and its time-phased values.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Field editing

        /// <summary>
        /// Sets a field from its text, with everything the edit moves along (dates, work, links,
        /// outline, assignments). validate asks before a date is moved onto non-working time;
        /// canCalculateProject schedules the project afterwards; the edit is registered for undo
        /// under bulkOperationGuid. The same text again is ignored unless forceSet. Returns true
        /// when the task changed.
        /// </summary>
        public bool SetField(int field, string value, bool validate = true, bool canCalculateProject = true, Guid? bulkOperationGuid = null, bool incrementID = true, bool forceReadOnly = false, bool forceSet = false)
        {
            // A blank row becomes a task when a field is entered in it.
            if (m_isnull)
            {
                // The blank state is cleared before any check below, so it is gone even when the
                // edit is then refused.
                SetNull(false);
            }
            // A null text is taken as clearing the field, so the comparison and the setters below
            // only ever see a string.
            if (value == null)
            {
                value = string.Empty;
            }
            Lang lang = ParentFile.Lang;
            // Text identical to the field's current display (pattern 0, in the file's language)
            // counts as no change. forceSet skips this test, so the setter runs even for the same
            // text.
            if (!forceSet && GetTaskFieldText(field, 0, lang) == value)
            {
                return false;
            }
            // Scheduler-computed fields listed in IsReadOnlyField are refused unless forceReadOnly
            // is set.
            if (!forceReadOnly && IsReadOnlyField(field))
            {
                return false;
            }
            DateTime date;
            // Only a start or finish that parses is checked here. CheckDate gets true for a start
            // and false for a finish, and a refusal drops the edit before anything is registered.
            // Text that does not parse passes on, and SetFieldValue then returns false.
            if (validate && (field == Column.TASK_START || field == Column.TASK_FINISH) && ParseDate(value, out date, field == Column.TASK_FINISH)
                && !CheckDate(date, field == Column.TASK_START))
            {
                return false;
            }
            // The undo entry is registered before SetFieldValue touches the task, whether or not
            // the set then succeeds. An outline-level change gets its own action type and every
            // other field a cell action, grouped by bulkOperationGuid.
            ParentFile.undoManager.RegisterAction(field == Column.TASK_OUTLINE_LEVEL ? UndoRedo.ActionType.TaskOutlineLevel : UndoRedo.ActionType.Cell, this, ClassType.TASK, field, bulkOperationGuid);

            bool ok = SetFieldValue(field, value);
            if (ok)
            {
                // A failed set leaves the update flag and the schedule alone. A successful one
                // raises the flag when the flag exists.
                if (m_UpdateNeeded != null) m_UpdateNeeded.Bool = true;
                // With canCalculateProject false the project is not rescheduled here, and the
                // caller has to do it.
                if (canCalculateProject)
                {
                    ParentFile.CalculateProject();
                }
            }
            return ok;
        }

        /// <summary>
        /// Fields the scheduler works out; they are only written with forceReadOnly.
        /// </summary>
        private static bool IsReadOnlyField(int field)
        {
            // Any field id not listed here, unknown ones included, is writable.
            switch (field)
            {
                case Column.TASK_ID:
                case Column.TASK_UNIQUE_ID:
                case Column.TASK_EARLY_START:
                case Column.TASK_EARLY_FINISH:
                case Column.TASK_LATE_START:
                case Column.TASK_LATE_FINISH:
                case Column.TASK_COST_VARIANCE:
                case Column.TASK_BCWP:
                case Column.TASK_BCWS:
                case Column.TASK_SV:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Passes a field's text to its setter and returns false when the text can't be taken. The
        /// fields listed in the switch carry side effects; any other field goes through
        /// ParseFieldValue and MPPFields according to its type.
        /// </summary>
        private bool SetFieldValue(int field, string value)
        {
            DateTime date;
            switch (field)
            {
                // Name and notes are taken as typed, empty text included, so they never fail.
                case Column.TASK_NAME:
                    Name = value;
                    return true;
                case Column.TASK_NOTES:
                    Notes = value;
                    return true;
                case Column.TASK_DURATION:
                    return SetFieldDuration(value);
                case Column.TASK_WORK:
                    return SetFieldWork(value);
                case Column.TASK_PERCENT_COMPLETE:
                    return SetFieldPercentComplete(value);
                case Column.TASK_ACTUAL_DURATION:
                    return SetFieldActualDuration(value);
                case Column.TASK_ACTUAL_START:
                    return SetFieldActualStart(value);
                case Column.TASK_ACTUAL_FINISH:
                    return SetFieldActualFinish(value);
                case Column.TASK_ACTUAL_WORK:
                    return SetFieldActualWork(value);
                case Column.TASK_START:
                    // The date is read as a start, so a bare day gets the beginning of its working
                    // day.
                    if (!ParseDate(value, out date, false)) return false;
                    m_Start.Date = date;
                    // A manual task drops its typed start text, which GetTaskFieldText would
                    // otherwise show in place of the date.
                    if (IsManual)
                    {
                        m_ManualStartText = null;
                    }
                    else
                    {
                        // An auto-scheduled task typed onto a start keeps it as "start no earlier than".
                        m_ConstraintType = new MPPConstraintType(ParentFile, ConstraintTypeEnum.START_NO_EARLIER_THAN);
                        m_ConstraintDate = new MPPDate(ParentFile, date);
                    }
                    // The finish, the assignments and the metrics are reworked from the new start,
                    // in that order.
                    SetFinish(false);
                    SetAssignments();
                    SetMetrics(false, true);
                    return true;
                case Column.TASK_FINISH:
                    // The date is read as a finish, so a bare day ends at the close of its working
                    // day. A finish before the current start is refused.
                    if (!ParseDate(value, out date, true)) return false;
                    if (date < m_Start.Date) return false;
                    m_Finish.Date = date;
                    if (IsManual) m_ManualFinishText = null;
                    // The duration is derived from the new finish, and the task becomes a
                    // milestone exactly when that duration is zero, e.g. when the finish typed
                    // equals the start.
                    SetDuration();
                    m_Milestone.Bool = m_Duration.MppValue == 0;
                    SetAssignments();
                    SetMetrics(false, true);
                    return true;
                case Column.TASK_CONSTRAINT_DATE:
                    // Setting the constraint date alone leaves the constraint type as it is.
                    if (!ParseDate(value, out date, false)) return false;
                    m_ConstraintDate = new MPPDate(ParentFile, date);
                    return true;
                case Column.TASK_CONSTRAINT_TYPE:
                    m_ConstraintType = new MPPConstraintType(ParentFile, value);
                    return true;
                case Column.TASK_OUTLINE_LEVEL:
                    return SetFieldOutlineLevel(value);
                case Column.TASK_PREDECESSORS:
                    return SetFieldRelations(value, true);
                case Column.TASK_SUCCESSORS:
                    return SetFieldRelations(value, false);
                case Column.TASK_RESOURCE_NAMES:
                    return SetFieldResourceNames(value);
                case Column.TASK_TASK_CALENDAR:
                    // An empty name gives no calendar and clears the task calendar, while a name
                    // with no matching base calendar is refused. The cached calendar is dropped so
                    // later lookups use the new one.
                    MPXCalendar cal = ParentFile.getBaseCalendar(value);
                    if (cal == null && value.Length > 0) return false;
                    TaskCalendar = cal;
                    InvalidateCachedTaskCalendar();
                    return true;
            }
            // Any other field is typed by MPPFields. Text fields, and fields with no known type,
            // take the string as it is; for any other type a parse that yields null refuses the
            // edit.
            Type type = MPPFields.GetType(field, ClassType.TASK);
            object typed = ParseFieldValue(type, value);
            if (typed == null && type != null && type != typeof(string))
            {
                return false;
            }
            MPPFields.SetTaskPropertyValue(field, this, typed);
            return true;
        }

        /// <summary>
        /// The value of a field of the given type from its text; null when the text does not fit.
        /// </summary>
        private object ParseFieldValue(Type type, string value)
        {
            MPPFile file = ParentFile;
            if (type == null || type == typeof(string)) return value;
            if (type == typeof(MPPDate))
            {
                DateTime date;
                // Empty text or NA, in any case, clears a date to DateTime.MinValue, which
                // GetTaskFieldText shows as NA again.
                if (value.Length == 0 || value.ToUpperInvariant() == "NA") return new MPPDate(file, DateTime.MinValue);
                return ParseDate(value, out date, false) ? new MPPDate(file, date) : null;
            }
            if (type == typeof(MPPBool))
            {
                bool b;
                // true or false, in any case, parse directly. Otherwise 1, or the language's yes
                // word compared ignoring case, gives true, and anything else, empty text included,
                // gives false.
                if (bool.TryParse(value, out b)) return new MPPBool(file, b);
                return new MPPBool(file, value == "1" || value.Equals(file.Lang.ValueForKey("kYes"), StringComparison.OrdinalIgnoreCase));
            }
            // A plain bool accepts only true or false; other text gives null and so a refusal.
            if (type == typeof(bool)) return bool.TryParse(value, out bool flag) ? flag : (object)null;
            // Cost, work, duration, task type, mode and constraint type are built from the text by
            // their own constructors, which can't return null, so these fields are not refused
            // here.
            if (type == typeof(MPPCost)) return new MPPCost(file, value);
            if (type == typeof(MPPWork)) return new MPPWork(file, value);
            if (type == typeof(MPPDuration)) return new MPPDuration(file, value);
            // A trailing percent sign is dropped, e.g. "75%" goes in as "75".
            if (type == typeof(MPPPercent)) return new MPPPercent(file, value.Trim().TrimEnd('%'));
            if (type == typeof(MPPNumber))
            {
                decimal d;
                // Numbers are read in the current culture with any number style, so a sign,
                // thousands separators or a currency symbol are accepted.
                return decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? new MPPNumber(file, d) : null;
            }
            if (type == typeof(int) || type == typeof(short) || type == typeof(decimal) || type == typeof(double))
            {
                decimal d;
                if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return null;
                // The parsed decimal is converted to the field's own type. Convert rounds to int
                // or short to the nearest value, halves to even, so 2.5 gives 2 and 2.7 gives 3; a
                // value outside the type's range throws.
                return Convert.ChangeType(d, type);
            }
            if (type == typeof(MPPTaskType)) return new MPPTaskType(file, value);
            if (type == typeof(MPPTaskMode)) return new MPPTaskMode(file, value);
            if (type == typeof(MPPConstraintType)) return new MPPConstraintType(file, value);
            // A type not listed gives null, which SetFieldValue takes as a refusal.
            return null;
        }

        /// <summary>
        /// Clamps the typed level to between 1 and one below the nearest non-blank row above, and
        /// moves the task's subtree by the same step. It then rebuilds the structure and recomputes
        /// the summary flags. Returns false for a non-number and for an unchanged level.
        /// </summary>
        private bool SetFieldOutlineLevel(string value)
        {
            int level;
            if (!int.TryParse(value, out level)) return false;
            // A level below 1 is raised to 1, e.g. 0 or -3 gives 1.
            level = Math.Max(1, level);
            // A task can go at most one level below the task above it, the nearest row above that is not blank.
            int index = ParentFile.AllTasks.IndexOf(this);
            // The search covers the rows above this one but leaves out the first row of the list.
            // When no row is found, the maximum is 1.
            Task above = ParentFile.AllTasks.Cast<Task>().Take(index).Skip(1).LastOrDefault(t => !t.IsNull);
            int max = above == null ? 1 : above.OutlineLevel + 1;
            // E.g. when the row above is at level 2 the maximum is 3, so typing 5 gives 3.
            level = Math.Min(level, max);
            // A value clamped back to the current level counts as no change.
            if (level == OutlineLevel) return false;
            // Its subtasks, the rows below it at deeper levels, move with it; blank rows among them are no task.
            for (int i = index + 1; i < ParentFile.AllTasks.Count && (((Task)ParentFile.AllTasks[i]).IsNull || ((Task)ParentFile.AllTasks[i]).OutlineLevel > OutlineLevel); i++)
            {
                Task child = (Task)ParentFile.AllTasks[i];
                if (child.IsNull) continue;
                // Each subtask shifts by the same step, which is read before the task's own level
                // is set below. E.g. when the task goes from 2 to 3, a subtask at 3 goes to 4 and
                // one at 4 goes to 5.
                child.OutlineLevel = child.OutlineLevelOriginal = child.OutlineLevel + level - OutlineLevel;
            }
            // Both the level and the original level are written, so the saved record, which stores
            // OutlineLevelOriginal, agrees with the new level.
            OutlineLevel = OutlineLevelOriginal = level;
            ParentFile.updateStructure();
            // After the structure is rebuilt, every non-blank task with a non-zero ID is a summary
            // exactly when it has child tasks.
            foreach (Task t in ParentFile.AllTasks)
            {
                if (t.ID != 0 && !t.IsNull)
                {
                    t.m_Summary.Bool = t.ChildTasks.Count() > 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces the predecessor (or successor) links of the task by those in the text, e.g.
        /// "3FS+2d;5SS", keeping the other side of every link in step.
        /// </summary>
        private bool SetFieldRelations(string value, bool predecessors)
        {
            // The whole text is parsed and checked before anything is touched. A link to an
            // unknown task, to the task itself, or one that would close a cycle leaves all links
            // as they were.
            MPPRelationList list = new MPPRelationList(ParentFile, value);
            foreach (MPPRelation rel in list)
            {
                if (rel.RelTask == null || rel.RelTask == this) return false;
                // The cycle check gets the predecessor first and the successor second, in both
                // directions.
                if (predecessors ? ParentFile.CheckForCicles(rel.RelTask, this) : ParentFile.CheckForCicles(this, rel.RelTask))
                    return false;
            }
            MPPRelationList own = predecessors ? m_Predecessors : m_Successors;
            // A copy of the list is walked because links are removed from the list itself. The
            // mirror of each old link on the other task is removed too.
            foreach (MPPRelation rel in own.Cast<MPPRelation>().ToList())
            {
                Task other = rel.RelTask;
                MPPRelationList back = predecessors ? other.m_Successors : other.m_Predecessors;
                MPPRelation counterpart = back.RelationForTask(this);
                if (counterpart != null) back.remove(counterpart);
                own.remove(rel);
            }
            foreach (MPPRelation rel in list)
            {
                // The lag goes through ConvertPercent with the duration of the link's predecessor.
                // That is the related task for predecessors and this task for successors.
                rel.Duration.ConvertPercent((predecessors ? rel.RelTask : this).Duration);
                // addPredecessor and addSuccessor return an existing link for the same task, so
                // the type and lag are set on it either way. The mirror link on the other task
                // gets the same type and lag.
                MPPRelation added = predecessors ? addPredecessor(rel.RelTask, ParentFile) : addSuccessor(rel.RelTask, ParentFile);
                added.Type = rel.Type;
                added.Duration = rel.Duration;
                MPPRelation other = predecessors ? rel.RelTask.addSuccessor(this, ParentFile) : rel.RelTask.addPredecessor(this, ParentFile);
                other.Type = rel.Type;
                other.Duration = rel.Duration;
            }
            return true;
        }

        /// <summary>
        /// Assigns the resources named in the text, e.g. "Ann;Bob[50%]", creating the ones the
        /// project lacks, and removes the other assignments.
        /// </summary>
        private bool SetFieldResourceNames(string value)
        {
            // Each entry pairs a resource with its units, where -1 means no units were given.
            List<KeyValuePair<Resource, decimal>> wanted = new List<KeyValuePair<Resource, decimal>>();
            // Splits on semicolons and commas outside brackets. The lookahead rejects a separator
            // that is followed by a closing bracket before any opening one, so "Ann;Bob[1,5]"
            // gives "Ann" and "Bob[1,5]".
            foreach (string part in Regex.Split(value, @"[;,](?![^\[\]]*\])"))
            {
                string name = part.Trim();
                decimal units = -1.0M;
                int open = name.IndexOf('[');
                // Units are taken from a bracket at the end of the name: "[50%]" gives 0.5 and
                // "[2]" gives 2, while text that does not parse keeps -1. The name is whatever
                // comes before the bracket.
                if (open >= 0 && name.EndsWith("]"))
                {
                    string u = name.Substring(open + 1, name.Length - open - 2).Trim();
                    decimal d;
                    bool percent = u.EndsWith("%");
                    if (decimal.TryParse(u.TrimEnd('%'), NumberStyles.Any, CultureInfo.CurrentCulture, out d))
                        units = percent ? d / 100M : d;
                    name = name.Substring(0, open).Trim();
                }
                // Empty parts, e.g. from "Ann;;Bob", are skipped.
                if (name.Length == 0) continue;
                // Names are matched exactly, case-sensitively, against non-blank resources, and an
                // unknown name creates a resource. A name given twice is listed twice.
                Resource res = ParentFile.AllResources.Cast<Resource>().FirstOrDefault(r => !r.IsNull && r.Name == name) ?? CreateResource(name, true, null);
                wanted.Add(new KeyValuePair<Resource, decimal>(res, units));
            }
            // Assignments to resources no longer named are removed; assignments without a resource
            // stay for now.
            foreach (ResourceAssignment ra in m_assignments.Cast<ResourceAssignment>().ToList())
            {
                if (ra.Resource != null && !wanted.Any(w => w.Key == ra.Resource)) ra.Remove();
            }
            // With no names left, the task keeps an assignment without a resource, or gets one
            // when it has none. It returns before the calendar cache, work and cost are touched.
            if (wanted.Count == 0)
            {
                if (!m_assignments.Cast<ResourceAssignment>().Any()) CreateAssignment(null);
                m_ResourceNames = new MPPTextList(ParentFile, m_assignments);
                return true;
            }
            // Once resources are named, the assignments without a resource are dropped.
            foreach (ResourceAssignment ra in m_assignments.Cast<ResourceAssignment>().Where(a => a.Resource == null).ToList())
            {
                ra.Remove();
            }
            foreach (KeyValuePair<Resource, decimal> w in wanted)
            {
                // A new name gets an assignment with the given units, -1 passed through as is. An
                // existing assignment changes only when units were given and the resource is not a
                // cost resource: the units are stored as a percentage (0.5 as 50), and then work
                // and cost are recomputed.
                ResourceAssignment existing = m_assignments.Cast<ResourceAssignment>().FirstOrDefault(a => a.Resource == w.Key);
                if (existing == null)
                {
                    CreateAssignment(w.Key, w.Value);
                }
                else if (w.Value != -1.0M && !w.Key.IsCost())
                {
                    existing.Units = new MPPPercent(ParentFile, w.Value * 100M);
                    existing.AssignmentPeakUnits = w.Value;
                    existing.SetWork();
                    existing.SetCost();
                }
            }
            // The resource names are rebuilt from the assignments as they now stand. The cached
            // calendar is then dropped and the task's work and cost are worked out again.
            m_ResourceNames = new MPPTextList(ParentFile, m_assignments);
            InvalidateCachedTaskCalendar();
            SetWorkCost();
            return true;
        }

        /// <summary>
        /// Reads a date typed in any of the file's date formats or the culture's. A finish without
        /// a time gets the end of the working day, a start its beginning.
        /// </summary>
        internal bool ParseDate(string value, out DateTime date, bool isFinish)
        {
            // date is MinValue whenever false is returned, empty text included.
            date = DateTime.MinValue;
            if (String.IsNullOrEmpty(value)) return false;
            // The current culture is tried first, then the invariant culture with round-trip kind,
            // so an ISO text that carries a time zone keeps its kind.
            if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                && !DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
            {
                return false;
            }
            // A time of day comes from the calendar only when the text has no colon, so "00:00"
            // stays midnight. A bare day gets the working-day bounds only when it is a working
            // date with hours; otherwise it stays at midnight.
            if (date.TimeOfDay == TimeSpan.Zero && !value.Contains(":"))
            {
                MPXCalendar cal = GetCalendar();
                MPXCalendarHours hours = cal.getCalHours(date);
                if (hours != null && cal.isWorkingDate(date))
                {
                    // A finish takes the end of the last interval that has a length, e.g. ToTime2
                    // when the day has two intervals. A start always takes FromTime1.
                    DateTime t = isFinish ? (hours.Interval3 > 0.0 ? hours.ToTime3 : hours.Interval2 > 0.0 ? hours.ToTime2 : hours.ToTime1) : hours.FromTime1;
                    date = date.Date.Add(t.TimeOfDay);
                }
            }
            return true;
        }

        /// <summary>
        /// The text a field of the task shows: dates in the given pattern, everything else in the
        /// language's form. Fields that are not set give "".
        /// </summary>
        public string GetTaskFieldText(int fieldid, int mPattern, Lang mLang)
        {
            // IDs, outline level, links and the calendar are shown from the task's own fields; a
            // negative ID shows as empty text.
            if (fieldid == Column.TASK_ID) return ID >= 0 ? ID.ToString() : "";
            if (fieldid == Column.TASK_UNIQUE_ID) return UniqueID.ToString();
            if (fieldid == Column.TASK_OUTLINE_LEVEL) return OutlineLevel.ToString();
            if (fieldid == Column.TASK_PREDECESSORS) return m_Predecessors != null ? m_Predecessors.ToString() : "";
            if (fieldid == Column.TASK_SUCCESSORS) return m_Successors != null ? m_Successors.ToString() : "";
            // A manual task shows the text typed for its duration, start or finish for as long as
            // that text is set.
            if (fieldid == Column.TASK_DURATION && IsManual && !String.IsNullOrEmpty(m_ManualDurationText)) return m_ManualDurationText;
            if (fieldid == Column.TASK_START && IsManual && !String.IsNullOrEmpty(m_ManualStartText)) return m_ManualStartText;
            if (fieldid == Column.TASK_FINISH && IsManual && !String.IsNullOrEmpty(m_ManualFinishText)) return m_ManualFinishText;
            if (fieldid == Column.TASK_TASK_CALENDAR) return m_TaskCalendar != null ? m_TaskCalendar.Name : "";
            object value;
            // A getter that hits a null inside the task gives empty text instead of an exception.
            try
            {
                value = MPPFields.GetTaskPropertyValue(fieldid, this);
            }
            catch (NullReferenceException)
            {
                return "";
            }
            if (value == null) return "";
            if (value is MPPDate)
            {
                DateTime d = ((MPPDate)value).Date;
                // MinValue and MaxValue mean no date. They show as the language's NA word, or as
                // NA when there is no language or no word.
                if (d == DateTime.MinValue || d == DateTime.MaxValue) return mLang != null ? mLang.ValueForKey("kNA") ?? "NA" : "NA";
                return ((MPPDate)value).ToString(mPattern);
            }
            // Plain DateTime values ignore the pattern and use the current culture. Work and
            // duration are formatted in the language, and everything else by ToString.
            if (value is DateTime) return ((DateTime)value).ToString(CultureInfo.CurrentCulture);
            if (value is MPPWork) return ((MPPWork)value).ToString(mLang);
            if (value is MPPDuration) return ((MPPDuration)value).ToString(mLang);
                        return value.ToString();
        }

        #endregion

        #region Links, children and assignments

        /// <summary>
        /// Returns the existing link when the predecessor is already linked, so a repeated call
        /// adds no duplicate. Only this side is written; SetFieldRelations adds the mirror
        /// successor itself.
        /// </summary>
        public MPPRelation addPredecessor(Task predecessor, MPPFile file)
        {
            MPPRelation rel = m_Predecessors.RelationForTask(predecessor);
            if (rel != null) return rel;
            // A new link records this task as its parent and the other task as its related task.
            rel = new MPPRelation(file);
            rel.RelTask = predecessor;
            rel.ParentTask = this;
            m_Predecessors.add(rel);
            return rel;
        }

        /// <summary>
        /// Same as addPredecessor for the successor list: an existing link is returned and only
        /// this side is written.
        /// </summary>
        public MPPRelation addSuccessor(Task successor, MPPFile file)
        {
            MPPRelation rel = m_Successors.RelationForTask(successor);
            if (rel != null) return rel;
            rel = new MPPRelation(file);
            rel.RelTask = successor;
            rel.ParentTask = this;
            m_Successors.add(rel);
            return rel;
        }

        /// <summary>
        /// The child is re-parented even when it is already listed, and it is not removed from a
        /// previous parent's list.
        /// </summary>
        public void addChildTask(Task child)
        {
            if (!m_children.Contains(child))
            {
                m_children.Add(child);
            }
            child.m_parent = this;
        }

        /// <summary>
        /// Only this task's list is cleared; the children keep their parent reference.
        /// </summary>
        internal void clearChildTasks()
        {
            m_children.Clear();
        }

        public ResourceAssignment addResourceAssignment()
        {
            // Creates an assignment that has no resource.
            return addResourceAssignment((Resource)null);
        }

        /// <summary>
        /// The assignment goes into both the task's list and the file's list of all assignments,
        /// and it gets a new empty time-phased list. Without a resource, its resource unique ID is
        /// -1.
        /// </summary>
        public ResourceAssignment addResourceAssignment(Resource resource)
        {
            ResourceAssignment ra = new ResourceAssignment(ParentFile, this, resource);
            ra.ResourceUniqueID = resource != null ? resource.UniqueID : -1;
            ra.TPDList = new AssignmentTPDCollection(ra);
            m_assignments.Add(ra);
            ParentFile.AllResourceAssignments.Add(ra);
            InvalidateCachedTaskCalendar();
            return ra;
        }

        /// <summary>
        /// The splits as working-time offsets from the start, start and end of each in turn.
        /// </summary>
        public List<TimeSpan> GetSplitsArray()
        {
            // Two entries per split, so three splits give six spans.
            List<TimeSpan> list = new List<TimeSpan>();
            foreach (Split s in m_splits)
            {
                list.Add(s.fromStart);
                list.Add(s.toFinish);
            }
            return list;
        }

        public void SetSplitsArray(List<TimeSpan> splits)
        {
            // Clearing comes first, so null or an empty list removes every split.
            m_splits.Clear();
            if (splits == null) return;
            // Entries are taken in pairs and a trailing odd entry is ignored, e.g. five entries
            // make two splits.
            for (int i = 0; i + 1 < splits.Count; i += 2)
            {
                m_splits.Add(new Split(splits[i], splits[i + 1]));
            }
            // The splits are sorted and the finish is reworked for the new pauses.
            m_splits.Sort();
            SetFinish(false);
        }

        /// <summary>
        /// Splits the task at the date: the work stops there for the span and goes on after it,
        /// so the rest of the task, its later splits included, moves out by the span. A task that
        /// can't be split, a date outside its bar or inside a split changes nothing. Returns true
        /// when the task was split.
        /// </summary>
        public bool SplitAt(DateTime date, TimeSpan span)
        {
            // Both ends of the bar are excluded, as is a span that isn't positive.
            if (!canSplit || span <= TimeSpan.Zero || date <= m_Start.Date || date >= m_Finish.Date)
            {
                return false;
            }
            MPXCalendar cal = GetCalendar();
            // Offsets count the working time from the start with the earlier splits included.
            TimeSpan from = cal.getTimeSpan(m_Start.Date, date);
            // A date at zero working time after the start, or one on or inside an existing pause,
            // is refused.
            if (from <= TimeSpan.Zero || m_splits.Any(s => s.fromStart <= from && from <= s.toFinish))
            {
                return false;
            }
            // The undo entry is registered only once the split is known to go ahead.
            ParentFile.undoManager.RegisterAction(UndoRedo.ActionType.TaskSplit, this, ClassType.TASK);
            for (int i = 0; i < m_splits.Count; i++)
            {
                // Pauses that start after the cut move out by the span. E.g. with a cut at 10h and
                // a span of 4h, a pause at 16h to 18h becomes 20h to 22h, and the new pause is 10h
                // to 14h.
                if (m_splits[i].fromStart > from)
                {
                    m_splits[i] = new Split(m_splits[i].fromStart + span, m_splits[i].toFinish + span);
                }
            }
            m_splits.Add(new Split(from, from + span));
            m_splits.Sort();
            // The finish is reworked before the project is scheduled.
            SetFinish(false);
            ParentFile.CalculateProject();

            // The bars are drawn from the pauses as dates.
            cal = GetCalendar();
            m_Splits.Clear();
            foreach (Split split in m_splits)
            {
                m_Splits.Add(cal.getDate(m_Start.Date, split.fromStart));
                m_Splits.Add(cal.getDate(m_Start.Date, split.toFinish));
            }
            // The bar's metrics are recomputed from the new pauses.
            ParentFile.SetMetricsForTask(this);
            return true;
        }

        /// <summary>
        /// Takes the splits read, the start and end of each pause in turn in Splits, as the
        /// working-time offsets from the start that the scheduler keeps.
        /// </summary>
        internal void SetSplitsFromDates()
        {
            // A start and at least one full pair of dates are needed; a trailing odd date is
            // ignored.
            if (m_Splits == null || m_Splits.Count < 2 || m_Start == null)
            {
                return;
            }
            MPXCalendar cal = GetCalendar();
            m_splits.Clear();
            for (int i = 0; i + 1 < m_Splits.Count; i += 2)
            {
                // Each date becomes the working time between the start and that date on the task's
                // calendar.
                m_splits.Add(new Split(cal.getTimeSpan(m_Start.Date, (DateTime)m_Splits[i]), cal.getTimeSpan(m_Start.Date, (DateTime)m_Splits[i + 1])));
            }
            m_splits.Sort();
        }

        #endregion

        #region Styles

        /// <summary>
        /// Looks up the view's format by the view's name. It takes the style for the field, or else
        /// the one under 65535, the default field value, which covers the whole row. A missing or
        /// cleared style on a highlighted non-blank task falls back to a copy of the view's first
        /// text style. Otherwise an empty style is returned, never null.
        /// </summary>
        public TextStyleEx GetTextStyle(ViewData view, int field = 65535)
        {
            TextStyleEx ts = null;
            Format f = Styles.Contains(view.Name) ? (Format)Styles[view.Name] : null;
            if (f != null && f.HasTextStyles)
            {
                if (f.TextStyles.ContainsKey(field)) ts = (TextStyleEx)f.TextStyles[field];
                else if (f.TextStyles.ContainsKey(65535)) ts = (TextStyleEx)f.TextStyles[65535];
            }
            if ((ts == null || ts.Cleared) && !IsNull && m_Highlighted != null && m_Highlighted.Contains(view.Name) && view.TextStyles[0] != null)
            {
                ts = new TextStyleEx(view.TextStyles[0]);
            }
            return ts ?? new TextStyleEx();
        }

        public void SetTextStyle(ViewData view, TextStyleEx style, int field = 65535)
        {
            // The view's format is created when missing, so the style is stored under the view's
            // name.
            StyleFormat(view).SetTextStyle(style, field);
        }

        public void ClearFormatting(ViewData view, int field = 65535)
        {
            // As with SetTextStyle, a format is created for a view that has none, even just to
            // clear it.
            StyleFormat(view).ClearFormatting(field);
        }

        private Format StyleFormat(ViewData view)
        {
            if (Styles.Contains(view.Name)) return (Format)Styles[view.Name];
            Format format = new Format();
            Styles.Add(view.Name, format);
            return format;
        }

        #endregion

        #region Writing

        /// <summary>
        /// Appends the task's fixed records under TBkndTask in the 2010 layout the MPP14 reader
        /// reads back; the variable values follow in TaskVar. The summary task (unique ID 0) comes
        /// first and takes the place of the one in the template.
        /// </summary>
        internal void SetData()
        {
            // Four separate entries each get one item for this task: the flags, the fixed data,
            // the second flags and the second data.
            AddTaskFixedMeta();
            AddTaskFixedData();
            AddTaskFixed2Meta();
            AddTaskFixed2Data();
        }

        /// <summary>
        /// Sizes of the task's data records, added to each meta header's running total.
        /// </summary>
        private const int TASK_FIXED_SIZE = 264;
        private const int TASK_FIXED2_SIZE = 48;

        private byte[] GetTaskBlock(string name, bool meta)
        {
            // Any task other than the summary appends to the entry already held in the document.
            // The summary task, unique ID 0, starts each entry fresh: an empty data block, and a
            // meta block made of the old header's first 16 bytes with the item count at 8 and the
            // size total at 12 set to 0.
            byte[] old = ParentFile.GetDocumentEntry(1, "TBkndTask", name);
            if (m_UniqueID != 0) return old;
            if (!meta) return new byte[0];
            byte[] header = new byte[16];
            Buffer.BlockCopy(old, 0, header, 0, 16);
            MPPUtility.setInt(header, 8, 0);
            MPPUtility.setInt(header, 12, 0);
            return header;
        }

        private void AddMetaItem(string name, byte[] item, int dataSize)
        {
            // The meta header keeps an item count at 8 and a running size at 12. The new item's
            // offset at 4 is the total so far, and then both values grow. E.g. after three tasks
            // of 264 bytes the header reads 3 and 792; the fourth task gets offset 792 and leaves
            // 4 and 1056.
            byte[] meta = GetTaskBlock(name, true);
            int offset = MPPUtility.getInt(meta, 12);
            MPPUtility.IntAdd(meta, 8, 1);
            MPPUtility.IntAdd(meta, 12, dataSize);
            MPPUtility.setInt(item, 4, offset);
            ParentFile.SetDocumentEntry(1, "TBkndTask", name, meta, item);
        }

        internal void AddTaskFixedMeta()
        {
            // The template item is cloned, so its bytes stay unchanged for the next task.
            byte[] item = (byte[])ParentFile.Items["Task_FixedMeta"].Clone();
            if (m_isnull)
            {
                // A blank row writes only the null marker at byte 0 and no flags.
                item[0] = (byte)FLAGS.NULL;
            }
            else
            {
                // Each flag bit is set or cleared from its value, and a missing value clears it.
                MPPUtility.setFlag(item, 8, 0x40, Critical != null && Critical.Bool);
                MPPUtility.setFlag(item, 8, 0x20, Milestone != null && Milestone.Bool);
                MPPUtility.setFlag(item, 9, 0x40, Marked != null && Marked.Bool);
                MPPUtility.setFlag(item, 10, 0x80, HideBar != null && HideBar.Bool);
                MPPUtility.setFlag(item, 10, 0x08, Rollup != null && Rollup.Bool);
                MPPUtility.setFlag(item, 10, 0x02, IgnoreResourceCalendar != null && IgnoreResourceCalendar.Bool);
                MPPUtility.setFlag(item, 11, 0x10, EffortDriven != null && EffortDriven.Bool);
                MPPUtility.setFlag(item, 12, 0x02, Collapsed);
                MPPUtility.setFlag(item, 13, 0x04, LevelAssignments != null && LevelAssignments.Bool);
                MPPUtility.setFlag(item, 13, 0x02, LevelingCanSplit != null && LevelingCanSplit.Bool);
                // Flag1 and Flag2 are the two high bits of byte 35, Flag3 to Flag20 run on from bit 0
                // of byte 36.
                MPPBool[] flags = { Flag1, Flag2, Flag3, Flag4, Flag5, Flag6, Flag7, Flag8, Flag9, Flag10,
                    Flag11, Flag12, Flag13, Flag14, Flag15, Flag16, Flag17, Flag18, Flag19, Flag20 };
                for (int i = 0; i < flags.Length; i++)
                {
                    // The bits run from bit 6 on: Flag1 (i 0) is byte 35 mask 0x40, Flag2 is byte
                    // 35 mask 0x80, Flag3 (i 2) is byte 36 mask 0x01, and Flag20 (i 19) is bit 25,
                    // byte 38 mask 0x02.
                    int bit = i + 6;
                    MPPUtility.setFlag(item, 35 + bit / 8, 1 << (bit % 8), flags[i] != null && flags[i].Bool);
                }
            }
            AddMetaItem("FixedMeta", item, TASK_FIXED_SIZE);
        }

        internal void AddTaskFixedData()
        {
            // The template is cloned, and the unique ID and ID are written for blank rows too.
            byte[] data = (byte[])ParentFile.Items["Task_FixedData"].Clone();
            MPPUtility.setInt(data, 0, m_UniqueID);
            MPPUtility.setInt(data, 4, m_ID);
            if (m_isnull)
            {
                // A blank row is ordered by the key at 8, where other tasks keep their early finish.
                MPPUtility.setDouble(data, 8, m_ID);
            }
            else
            {
                // The units carry the estimated flag the reader takes from them. Start, finish and
                // duration of an auto-scheduled task are its scheduled ones; a manual task keeps those apart.
                int units = (Duration != null ? Duration.TypeAsInt : 7) | (Estimated != null && Estimated.Bool ? 0x20 : 0);
                // E.g. a duration of type 7 marked estimated is stored as 0x27, and a task with no
                // duration gets type 7. A manual task writes its scheduled duration when it has
                // one.
                MPPDuration scheduled = IsManual && ScheduledDuration != null ? ScheduledDuration : Duration;
                // The actual duration goes at 48 and the rest of the duration, duration minus
                // actual, at 52. E.g. 40 and 16 give 24 in MppValue units.
                int actual = ActualDuration != null ? (int)ActualDuration.MppValue : 0;
                // Missing early or late dates fall back to the task's finish or start.
                MPPUtility.setTimestamp(data, 8, (EarlyFinish ?? Finish).Date);
                MPPUtility.setTimestamp(data, 12, (LateStart ?? Start).Date);
                MPPUtility.setTimestamp(data, 16, Stop != null ? Stop.Date : DateTime.MinValue);
                MPPUtility.setTimestamp(data, 20, Resume != null ? Resume.Date : DateTime.MinValue);
                MPPUtility.setInt(data, 24, FreeSlack != null ? (int)FreeSlack.MppValue : 0);
                MPPUtility.setShort(data, 40, OutlineLevelOriginal);
                MPPUtility.setInt(data, 42, scheduled != null ? (int)scheduled.MppValue : 0);
                MPPUtility.setShort(data, 46, units);
                MPPUtility.setInt(data, 48, actual);
                MPPUtility.setInt(data, 52, (Duration != null ? (int)Duration.MppValue : 0) - actual);
                MPPUtility.setShort(data, 56, ConstraintType != null ? (int)ConstraintType.Type : 0);
                MPPUtility.setInt(data, 58, LevelingDelay != null ? (int)LevelingDelay.MppValue : 0);
                MPPUtility.setShort(data, 62, LevelingDelay != null ? LevelingDelay.TypeAsInt : 0);
                MPPUtility.setTimestamp(data, 64, (IsManual && ScheduledStart != null ? ScheduledStart : Start).Date);
                MPPUtility.setTimestamp(data, 68, (IsManual && ScheduledFinish != null ? ScheduledFinish : Finish).Date);
                MPPUtility.setTimestamp(data, 72, ActualStart != null ? ActualStart.Date : DateTime.MinValue);
                MPPUtility.setTimestamp(data, 76, ActualFinish != null ? ActualFinish.Date : DateTime.MinValue);
                MPPUtility.setTimestamp(data, 80, ConstraintDate != null ? ConstraintDate.Date : DateTime.MinValue);
                MPPUtility.setShort(data, 88, Priority);
                // Percentages are rounded to whole numbers, halves to even: 32.5 gives 32 and 33.5
                // gives 34.
                MPPUtility.setShort(data, 90, PercentComplete != null ? (int)Math.Round(PercentComplete.Percent) : 0);
                MPPUtility.setShort(data, 92, PercentWorkComplete != null ? (int)Math.Round(PercentWorkComplete.Percent) : 0);
                MPPUtility.setShort(data, 94, Type != null ? (int)Type.TaskType : 0);
                MPPUtility.setShort(data, 96, FixedCostAccrual != null ? (int)FixedCostAccrual.Type : 0);
                MPPUtility.setTimestamp(data, 98, Created != null ? Created.Date : DateTime.MinValue);
                MPPUtility.setTimestamp(data, 106, (EarlyStart ?? Start).Date);
                MPPUtility.setTimestamp(data, 110, (LateFinish ?? Finish).Date);
                // A task with no task calendar is written as -1.
                MPPUtility.setInt(data, 118, TaskCalendar != null ? TaskCalendar.UniqueID : -1);
                MPPUtility.setTimestamp(data, 122, Deadline != null ? Deadline.Date : DateTime.MinValue);
                // Work values are written from their raw values and costs times 100, e.g. 12.34 as
                // 1234.
                MPPUtility.setDouble(data, 126, Work != null ? Work.MppValueRaw : 0);
                MPPUtility.setDouble(data, 134, ActualWork != null ? ActualWork.MppValueRaw : 0);
                MPPUtility.setDouble(data, 142, RemainingWork != null ? RemainingWork.MppValueRaw : 0);
                MPPUtility.setDouble(data, 150, Cost != null ? (double)Cost.Cost * 100.0 : 0);
                MPPUtility.setDouble(data, 158, FixedCost != null ? (double)FixedCost.Cost * 100.0 : 0);
                MPPUtility.setDouble(data, 166, ActualCost != null ? (double)ActualCost.Cost * 100.0 : 0);
                MPPUtility.setDouble(data, 174, RemainingCost != null ? (double)RemainingCost.Cost * 100.0 : 0);
            }
            ParentFile.SetDocumentEntry(1, "TBkndTask", "FixedData", GetTaskBlock("FixedData", false), data);
        }

        internal void AddTaskFixed2Meta()
        {
            // A blank row keeps the template item unchanged.
            byte[] item = (byte[])ParentFile.Items["Task_Fixed2Meta"].Clone();
            if (!m_isnull)
            {
                // A task with no Active value is written as active, and only a manually scheduled
                // mode sets the mode bit.
                MPPUtility.setFlag(item, 8, 0x04, Active == null || Active.Bool);
                MPPUtility.setFlag(item, 8, 0x08, TaskMode != null && TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED);
                MPPUtility.setFlag(item, 9, 0x40, Agile != null && Agile.Bool);
            }
            AddMetaItem("Fixed2Meta", item, TASK_FIXED2_SIZE);
        }

        internal void AddTaskFixed2Data()
        {
            byte[] data = (byte[])ParentFile.Items["Task_Fixed2Data"].Clone();
            MPPUtility.setGuid(data, 0, GUID);
            // Tasks are read back in the order of this key, the ID as a double; the summary task keeps 0.
            MPPUtility.setDouble(data, 16, m_ID);
            ParentFile.SetDocumentEntry(1, "TBkndTask", "Fixed2Data", GetTaskBlock("Fixed2Data", false), data);
        }

        internal byte[] getData(int fieldId)
        {
            // Serializes the field's current value through the file, the same call AddVarValue
            // uses.
            return ParentFile.getData(MPPFields.GetTaskPropertyValue(fieldId, this), false);
        }

        /// <summary>
        /// The variable-length values of the task, one for each var field that has data.
        /// </summary>
        internal List<VarValue> GetVarValues()
        {
            List<VarValue> values = new List<VarValue>();
            // Blank rows, and a missing list of fields, write no variable values.
            if (m_isnull || varFields == null) return values;
            foreach (int field in varFields)
            {
                byte[] data = getData(field);
                // Fields that serialize to nothing are left out.
                if (data != null && data.Length > 0)
                {
                    values.Add(new VarValue { value = data, id = m_UniqueID, field = field });
                }
            }
            // The notes (RTF text), the baseline duration's units and the baselines 1-10 go under
            // the keys the reader reads them from.
            AddVarValue(values, TASK_RTF_NOTES, string.IsNullOrEmpty(Notes) ? null : ParentFile.getData(Notes, false));
            // The baseline duration's unit type is written as a short.
            if (BaselineDuration != null) AddVarValue(values, 179, (short)BaselineDuration.TypeAsInt);
            for (int n = 0; n < baselineVarKeys.Length; n++)
            {
                // The columns of a baseline's start, finish and duration run in threes.
                MPPDate start = (MPPDate)MPPFields.GetTaskPropertyValue(Column.TASK_BASELINE1_START + 3 * n, this);
                MPPDuration duration = (MPPDuration)MPPFields.GetTaskPropertyValue(Column.TASK_BASELINE1_DURATION + 3 * n, this);
                // A baseline without a start date or a duration is skipped entirely. E.g. baseline
                // 3 (n 2) reads the columns 6 past BASELINE1_START and BASELINE1_DURATION and
                // writes keys 504, 505, 509 and 510.
                if (start == null || start.Date == DateTime.MinValue || duration == null) continue;
                AddVarValue(values, baselineVarKeys[n], start);
                AddVarValue(values, baselineVarKeys[n] + 1, MPPFields.GetTaskPropertyValue(Column.TASK_BASELINE1_FINISH + 3 * n, this));
                AddVarValue(values, baselineVarKeys[n] + 5, duration);
                AddVarValue(values, baselineVarKeys[n] + 6, (short)duration.TypeAsInt);
            }
            // An outline code goes, under the key after its column, as the unique ID of its value in
            // the file's lookup table (added there when the table lacks it), as getArrayIndex reads it.
            for (int field = Column.TASK_OUTLINE_CODE1; field <= Column.TASK_OUTLINE_CODE10; field += 2)
            {
                string code = (string)MPPFields.GetTaskPropertyValue(field, this);
                if (string.IsNullOrEmpty(code)) continue;
                // Only the lookup id at offset 2 varies; the first two bytes are fixed and the
                // rest stay 0.
                byte[] data = new byte[26];
                data[0] = 1;
                data[1] = 7;
                // A value not yet in the lookup table is added, so writing can grow the file's
                // outline code table.
                MPPUtility.setInt(data, 2, (ParentFile.Outline_Code.GetDefByValue(field, code) ?? ParentFile.Outline_Code.AddLookupValue(field, code)).Item);
                AddVarValue(values, field + 1, data);
            }
            return values;
        }

        /// <summary>
        /// The keys the reader reads the start of baselines 1 to 10 from; the finish, duration and
        /// duration units follow at +1, +5 and +6.
        /// </summary>
        private static readonly int[] baselineVarKeys = { 482, 493, 504, 515, 526, 544, 555, 566, 577, 588 };

        private void AddVarValue(List<VarValue> values, int key, object value)
        {
            // Serializes the value and adds it under key for this task; null or empty bytes add
            // nothing.
            byte[] data = ParentFile.getData(value, false);
            if (data != null && data.Length > 0)
            {
                values.Add(new VarValue { value = data, id = m_UniqueID, field = key });
            }
        }

        #endregion

        #region Time-phased values

        static Task()
        {
            // The variable values the 2010 reader reads back under their own field ids, sorted.
            Regex varField = new Regex(@"^TASK_(NAME|CONTACT|(TEXT|START|FINISH|COST|DATE)[0-9]+|NUMBER([16-9]|1[0-9]|20)|BASELINE[0-9]*_(COST|WORK)|BASELINE_(START|FINISH|DURATION))$");
            // Collects the public int constants of Column whose names match, removes repeated
            // values and sorts them. E.g. TASK_TEXT5 and TASK_NUMBER7 match but TASK_NUMBER3 does
            // not, since the pattern admits only NUMBER1, 6 to 9, 10 to 19 and 20.
            varFields = typeof(Column).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(int) && varField.IsMatch(f.Name))
                .Select(f => (int)f.GetRawConstantValue()).Distinct().OrderBy(f => f).ToList();
            // Each time-phased field maps to a function of the task, the window start s and the
            // window end f. Windowed values cover [s, f). The cumulative ones start at
            // DateTime.MinValue and so sum everything up to f, and the remaining cumulative ones
            // subtract that sum from the total.
            m_TimephasedFloatValues = new Dictionary<TaskTimephasedFields, GetTimephasedFloatValueDelegate>
            {
                { TaskTimephasedFields.Work, (t, s, f) => (float)t.WorkBetween(s, f, false) },
                { TaskTimephasedFields.ActualWork, (t, s, f) => (float)t.WorkBetween(s, f, true) },
                { TaskTimephasedFields.RemainingWork, (t, s, f) => (float)(t.WorkBetween(s, f, false) - t.WorkBetween(s, f, true)) },
                { TaskTimephasedFields.BaselineWork, (t, s, f) => (float)t.BaselineBetween(s, f, false) },
                { TaskTimephasedFields.BaselineRemainingWork, (t, s, f) => (float)Math.Max(0, t.BaselineBetween(s, f, false) - t.WorkBetween(s, f, true)) },
                { TaskTimephasedFields.RemainingCumulativeWork, (t, s, f) => (float)(t.WorkHours() - t.WorkBetween(DateTime.MinValue, f, false)) },
                { TaskTimephasedFields.RemainingCumulativeActualWork, (t, s, f) => (float)(t.WorkHours() - t.WorkBetween(DateTime.MinValue, f, true)) },
                { TaskTimephasedFields.BaselineRemainingCumulativeWork, (t, s, f) => (float)(t.BaselineHours(false) - t.BaselineBetween(DateTime.MinValue, f, false)) },
                { TaskTimephasedFields.ActualTasks, (t, s, f) => t.CountLeaves(l => l.ActualFinish.Date != DateTime.MinValue && l.ActualFinish.Date >= s && l.ActualFinish.Date < f) },
                { TaskTimephasedFields.RemainingTasks, (t, s, f) => t.CountLeaves(l => l.ActualFinish.Date == DateTime.MinValue || l.ActualFinish.Date >= f) },
                { TaskTimephasedFields.RemainingActualTasks, (t, s, f) => t.CountLeaves(l => l.ActualFinish.Date == DateTime.MinValue && l.Finish.Date < f) },
                { TaskTimephasedFields.BaselineRemainingTasks, (t, s, f) => t.CountLeaves(l => l.hasBaseline && l.BaselineFinish.Date >= f) },
                { TaskTimephasedFields.ActualCost, (t, s, f) => (float)t.CostBetween(s, f, true) },
                { TaskTimephasedFields.BaselineCost, (t, s, f) => (float)t.BaselineBetween(s, f, true) },
                { TaskTimephasedFields.ACWP, (t, s, f) => (float)t.CostBetween(DateTime.MinValue, f, true) },
                { TaskTimephasedFields.BCWP, (t, s, f) => (float)t.EarnedTo(f) },
                { TaskTimephasedFields.BCWS, (t, s, f) => (float)t.BaselineBetween(DateTime.MinValue, f, true) },
                { TaskTimephasedFields.CV, (t, s, f) => (float)(t.EarnedTo(f) - t.CostBetween(DateTime.MinValue, f, true)) },
                { TaskTimephasedFields.SV, (t, s, f) => (float)(t.EarnedTo(f) - t.BaselineBetween(DateTime.MinValue, f, true)) },
                { TaskTimephasedFields.SPI, (t, s, f) => Ratio(t.EarnedTo(f), t.BaselineBetween(DateTime.MinValue, f, true)) },
                { TaskTimephasedFields.CPI, (t, s, f) => Ratio(t.EarnedTo(f), t.CostBetween(DateTime.MinValue, f, true)) },
                { TaskTimephasedFields.ACWPCost, (t, s, f) => (float)t.CostBetween(s, f, true) },
                { TaskTimephasedFields.BCWPCost, (t, s, f) => (float)(t.EarnedTo(f) - t.EarnedTo(s)) },
                { TaskTimephasedFields.BCWSCost, (t, s, f) => (float)t.BaselineBetween(s, f, true) },
                { TaskTimephasedFields.CVCost, (t, s, f) => (float)((t.EarnedTo(f) - t.EarnedTo(s)) - t.CostBetween(s, f, true)) },
                { TaskTimephasedFields.SVCost, (t, s, f) => (float)((t.EarnedTo(f) - t.EarnedTo(s)) - t.BaselineBetween(s, f, true)) },
            };
        }

        /// <summary>
        /// The value of a time-phased field of the task over [start, finish): work in hours, cost
        /// in currency, tasks as a count, indices as ratios.
        /// </summary>
        public float GetTimephasedFloatValue(TaskTimephasedFields field, DateTime start, DateTime finish)
        {
            GetTimephasedFloatValueDelegate getter;
            // A field with no entry in the table gives 0.
            return m_TimephasedFloatValues.TryGetValue(field, out getter) ? getter(this, start, finish) : 0f;
        }

        private static float Ratio(double a, double b)
        {
            // A zero divisor gives 0 instead of infinity or NaN, e.g. SPI before any baseline cost
            // is scheduled.
            return b != 0 ? (float)(a / b) : 0f;
        }

        private IEnumerable<Task> Leaves()
        {
            // Recurses down to tasks that are not summaries. A blank row adds none, and a
            // non-summary task is its own only leaf.
            if (m_isnull) return Enumerable.Empty<Task>();
            if (!Summary.Bool) return new[] { this };
            return ChildTasks.Cast<Task>().SelectMany(c => c.Leaves());
        }

        private float CountLeaves(Func<Task, bool> predicate)
        {
            return Leaves().Count(predicate);
        }

        private double WorkHours()
        {
            // The total work of the leaves, in hours.
            return Leaves().Sum(l => l.Work.Span().TotalHours);
        }

        private double BaselineHours(bool cost)
        {
            // Missing baseline values count as 0. The result is currency for cost and hours
            // otherwise.
            return Leaves().Sum(l => cost ? (double)(l.BaselineCost != null ? l.BaselineCost.Cost : 0m) : (l.BaselineWork != null ? l.BaselineWork.Span().TotalHours : 0));
        }

        /// <summary>
        /// The share of [from, to) of a leaf's working span from start to finish, 0 to 1.
        /// </summary>
        private double Share(DateTime spanStart, DateTime spanFinish, DateTime from, DateTime to)
        {
            // A span with no start or no length counts as a point: 1 when its start lies in [from,
            // to), otherwise 0, so a milestone inside the window counts in full.
            if (spanStart == DateTime.MinValue || spanFinish <= spanStart)
            {
                return spanStart != DateTime.MinValue && spanStart >= from && spanStart < to ? 1 : 0;
            }
            // The window is clipped to the span, and no overlap gives 0.
            DateTime a = from > spanStart ? from : spanStart;
            DateTime b = to < spanFinish ? to : spanFinish;
            if (b <= a) return 0;
            MPXCalendar cal = GetCalendar();
            // The share is the working time of the overlap over the working time of the span, on
            // this leaf's calendar. E.g. a span of 16 working hours with 8 of them in the window
            // gives 0.5, so 40 hours of work puts 20 in that window.
            double total = cal.getTimeSpan(spanStart, spanFinish).Ticks;
            return total > 0 ? cal.getTimeSpan(a, b).Ticks / total : 0;
        }

        private double WorkBetween(DateTime from, DateTime to, bool actual)
        {
            double sum = 0;
            foreach (Task l in Leaves())
            {
                double hours = l.Work.Span().TotalHours;
                if (actual)
                {
                    // Actual work runs from the start through the complete-through date.
                    DateTime through = l.PercentComplete.Percent >= 100m ? l.Finish.Date : l.CompleteThrough;
                    // A leaf with no progress, or with no complete-through date, adds no actual
                    // work.
                    if (l.PercentComplete.Percent <= 0m || through == DateTime.MinValue) continue;
                    sum += l.ActualWork.Span().TotalHours * l.Share(l.Start.Date, through, from, to);
                }
                else
                {
                    sum += hours * l.Share(l.Start.Date, l.Finish.Date, from, to);
                }
            }
            return sum;
        }

        private double CostBetween(DateTime from, DateTime to, bool actual)
        {
            double sum = 0;
            foreach (Task l in Leaves())
            {
                if (actual)
                {
                    DateTime through = l.PercentComplete.Percent >= 100m ? l.Finish.Date : l.CompleteThrough;
                    // As with work, actual cost is spread from the start through the
                    // complete-through date, and leaves without progress add none.
                    if (l.PercentComplete.Percent <= 0m || through == DateTime.MinValue) continue;
                    sum += (double)l.ActualCost.Cost * l.Share(l.Start.Date, through, from, to);
                }
                else
                {
                    sum += (double)l.Cost.Cost * l.Share(l.Start.Date, l.Finish.Date, from, to);
                }
            }
            return sum;
        }

        private double BaselineBetween(DateTime from, DateTime to, bool cost)
        {
            double sum = 0;
            foreach (Task l in Leaves())
            {
                // Leaves without a baseline are skipped, and the baseline is spread over the
                // baseline dates, not the current ones.
                if (!l.hasBaseline) continue;
                double total = cost ? (double)(l.BaselineCost != null ? l.BaselineCost.Cost : 0m) : (l.BaselineWork != null ? l.BaselineWork.Span().TotalHours : 0);
                sum += total * l.Share(l.BaselineStart.Date, l.BaselineFinish.Date, from, to);
            }
            return sum;
        }

        /// <summary>
        /// Baseline cost earned by the progress made up to the date.
        /// </summary>
        private double EarnedTo(DateTime to)
        {
            double sum = 0;
            foreach (Task l in Leaves())
            {
                // Only baselined leaves with progress earn anything.
                if (!l.hasBaseline || l.PercentComplete.Percent <= 0m) continue;
                DateTime through = l.PercentComplete.Percent >= 100m ? l.Finish.Date : l.CompleteThrough;
                // With no complete-through date the progress counts in full; otherwise only the
                // part of start to complete-through that falls before to counts. E.g. a baseline
                // cost of 1000, 50% complete, with half of that span before to, gives 1000 x 0.5 x
                // 0.5 = 250.
                double done = through == DateTime.MinValue ? 1 : l.Share(l.Start.Date, through, DateTime.MinValue, to);
                sum += (double)(l.BaselineCost != null ? l.BaselineCost.Cost : 0m) * (double)l.PercentComplete.Percent / 100 * done;
            }
            return sum;
        }

        #endregion
    }
}
