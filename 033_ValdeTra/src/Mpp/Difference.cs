/*
 * Records one change found between a local task and its counterpart in another project file, and
 * applies it on request. An ExternalLink creates these through its AddDifference methods, and each
 * difference keeps a reference back to that link, whose LocalTask, ExternalTask, LinkedTask and
 * Type it reads when accepted. AcceptDifference switches on the difference type. It copies
 * relations or lag into the local file, moves dates through ChangeTaskDate, which cascades over
 * successors and child tasks, or copies the name. IsAccepted starts false and turns true once the
 * change is applied, and the link uses it to stop applying further changes.
 */
using System;

namespace ValdeTra.Mpp
{
    public class Difference
    {
        private Task localTask;
        private Task externalTask;
        private String propertyName;
        /// <summary>
        /// The link that created this difference. AcceptDifference reads its LinkedTask, LocalTask,
        /// ExternalTask and Type, and for CreateExternal it also writes its Relation.
        /// </summary>
        private ExternalLink parent;
        /// <summary>
        /// Value taken from the external side. As ExternalLink creates them, it is the external
        /// property value for Name, Start and Finish, an MPPDuration lag for Lag, and null for
        /// CreateExternal and FileNotFound.
        /// </summary>
        private Object propertyValue;
        private Boolean isAccepted;
        /// <summary>
        /// Decides both the display text and what AcceptDifference does.
        /// </summary>
        private DifferenceType type;
        /// <summary>
        /// Looks the type up from the property name in ExternalLink.TaskPropertiesToCompare, so the
        /// name must be one of its keys (Name, Start and Finish as its static constructor fills
        /// it). Any other name makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public Difference(Task localTask, Task externalTask, String propertyName, ExternalLink parent, Object propertyValue)
        {
            Init(localTask, externalTask, parent, propertyValue);
            this.propertyName = propertyName;
            this.type = ExternalLink.TaskPropertiesToCompare[propertyName];
        }

        /// <summary>
        /// Used for differences that are not tied to a task property, such as lag, a missing
        /// relation or a missing file. propertyName stays null here.
        /// </summary>
        public Difference(Task localTask, Task externalTask, ExternalLink parent, DifferenceType type, Object propertyValue)
        {
            Init(localTask, externalTask, parent, propertyValue);
            this.type = type;
        }
        /// <summary>
        /// Shared by both constructors, so every new difference starts unaccepted.
        /// </summary>
        private void Init(Task localTask, Task externalTask, ExternalLink parent, Object propertyValue)
        {
            this.localTask = localTask;
            this.externalTask = externalTask;
            this.parent = parent;
            this.propertyValue = propertyValue;
            this.isAccepted = false;
        }

        public Task LocalTask
        {
            get { return localTask; }
        }
        public Task ExternalTask
        {
            get { return externalTask; }
        }

        public String PropertyName
        {
            get { return propertyName; }
        }

        public String TextToDisplay
        {
            get
            {
                // Lag and the default branch read propertyValue, so they need a non-null value.
                // CreateExternal and FileNotFound are created with null and never touch it. For a
                // Start difference the text is "Start to " followed by the external date's own
                // ToString.
                switch (type)
                {
                    case DifferenceType.CreateExternal: return "Create External";
                    case DifferenceType.FileNotFound: return "File Not Found";
                    case DifferenceType.Lag: return "Lag to " + ((MPPDuration)propertyValue).ToString(1);
                    default: return propertyName + " to " + propertyValue.ToString();
                }
            }
        }

        public Boolean IsAccepted
        {
            get { return isAccepted; }
        }

        public DifferenceType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Applies the change to the local file according to type. A type with no case in the
        /// switch leaves the difference unaccepted. Start and finish changes can be refused by
        /// ChangeTaskDate, while the other handled types are marked accepted once their steps have
        /// run.
        /// </summary>
        public void AcceptDifference()
        {
            Task relatedTask;
            Task currentTask;
            Task remoteTask;
            DateTime lastFinishDate;
            switch (type)
            {
                case DifferenceType.CreateExternal:
                    relatedTask = parent.LinkedTask;
                    currentTask = parent.LocalTask;
                    remoteTask = parent.ExternalTask;
                    // Finds the external task's successor relations whose other end is the copy of
                    // the linked task, matched by ExternalTask_UID against the linked task's
                    // UniqueID. Each match adds a pair of new relations in the linked task's file,
                    // one on each task, so both sides of the link agree. Lag and relation type are
                    // copied from the external relation.
                    foreach (MPPRelation rel in remoteTask.Successors)
                        if (rel.RelTask.ExternalTask_UID == relatedTask.UniqueID)
                        {
                            currentTask.Successors.add(CreateNewRelation(rel, relatedTask.ParentFile, relatedTask));
                            relatedTask.Predecessors.add(CreateNewRelation(rel, relatedTask.ParentFile,currentTask));
                            // The matched external relation becomes the link's Relation, which
                            // ExternalLink.LinkingType shows. If several relations match, the last
                            // one wins.
                            parent.Relation = rel;
                        }
                    // Same as above for the predecessor direction, with the two new relations
                    // placed on the opposite lists.
                    foreach (MPPRelation rel in remoteTask.Predecessors)
                        if (rel.RelTask.ExternalTask_UID == relatedTask.UniqueID)
                        {
                            currentTask.Predecessors.add(CreateNewRelation(rel, relatedTask.ParentFile, relatedTask));
                            relatedTask.Successors.add(CreateNewRelation(rel, relatedTask.ParentFile, currentTask));
                            parent.Relation = rel;
                        }
                    isAccepted = true;
                    break;
                case DifferenceType.Lag:
                    // A successor link means the local task sits among the linked task's
                    // successors. The lag is written on that relation and on the mirror relation
                    // in the local task's predecessors. The first side is matched by UniqueID, the
                    // second by ID. The as cast yields null if propertyValue is not an
                    // MPPDuration, and that null is what gets stored.
                    if (parent.Type == LinkType.Successor)
                    {
                        if (parent.LinkedTask.Successors != null && parent.LinkedTask.Successors.Count > 0)
                        {
                            foreach (MPPRelation rel in parent.LinkedTask.Successors)
                                if (rel.RelTask.UniqueID == localTask.UniqueID)
                                    rel.Duration = propertyValue as MPPDuration;
                        }
                        if (localTask.Predecessors != null && localTask.Predecessors.Count > 0)
                        {
                            foreach (MPPRelation rel in localTask.Predecessors)
                                if (rel.RelTask.ID == parent.LinkedTask.ID)
                                    rel.Duration = propertyValue as MPPDuration;
                        }
                    }
                    // Mirrors the successor block with Successors and Predecessors swapped.
                    if (parent.Type == LinkType.Predecessor)
                    {
                        if (parent.LinkedTask.Predecessors != null && parent.LinkedTask.Predecessors.Count > 0)
                        {
                            foreach (MPPRelation rel in parent.LinkedTask.Predecessors)
                                if (rel.RelTask.UniqueID == localTask.UniqueID)
                                    rel.Duration = propertyValue as MPPDuration;
                        }
                        if (localTask.Successors != null && localTask.Successors.Count > 0)
                        {
                            foreach (MPPRelation rel in localTask.Successors)
                                if (rel.RelTask.ID == parent.LinkedTask.ID)
                                    rel.Duration = propertyValue as MPPDuration;
                        }
                    }
                    // Lag is marked accepted even when no matching relation was found on either
                    // side.
                    isAccepted = true;
                    break;
                case DifferenceType.StartDate:
                    

                        // The current finish is passed unchanged, so only the start moves. Metrics
                        // are recomputed even when the change was refused.
                        isAccepted = ChangeTaskDate(localTask, (MPPDate)propertyValue, localTask.Finish);
                        localTask.ParentFile.SetMetrics();
                        break;
                case DifferenceType.FinishDate:
                        //необходимо временно расширить полный проект для того, 
                        //чтобы любая суб и суб-суб задача могла получить сдвиг
                    localTask.ParentFile.ProjectHeader.FinishDate += new TimeSpan(100000, 0, 0, 0);

                    // The start is passed unchanged, so only the finish moves. Here metrics are
                    // recomputed only when the change was applied.
                    isAccepted = ChangeTaskDate(localTask, localTask.Start, (MPPDate)propertyValue);
                    if (isAccepted)
                            localTask.ParentFile.SetMetrics();

                    // Recomputes the project finish as the latest finish date over all tasks,
                    // starting from the local task's own finish. This replaces the widened header
                    // value whether or not the change was accepted. Example: tasks finishing on
                    // the 10th, 12th and 15th give a header finish of the 15th.
                    lastFinishDate = localTask.Finish.Date;
                    foreach (Task task in localTask.ParentFile.AllTasks)
                        if (task.Finish.Date > lastFinishDate) lastFinishDate = task.Finish.Date;
                    localTask.ParentFile.ProjectHeader.FinishDate = lastFinishDate;

                    break;
                case DifferenceType.Name:
                    // Copies the name straight from the external task rather than from
                    // propertyValue.
                    localTask.Name = externalTask.Name;
                    isAccepted = true;
                    break;
                case DifferenceType.FileNotFound:
                   // A missing external file is handled by setting the local task's VisibleID to
                   // -1, and the difference counts as accepted.
                   localTask.VisibleID = -1;
                   isAccepted = true;
                   break;
            }
        }

        /// <summary>
        /// Builds a relation in the given file that points at RelTask, with lag and type copied
        /// from oldRelation. No other fields of the old relation are carried over.
        /// </summary>
        private MPPRelation CreateNewRelation(MPPRelation oldRelation, MPPFile mppFile, Task RelTask) 
        {
            MPPRelation rel = new MPPRelation(mppFile);
            rel.RelTask = RelTask;
            rel.Duration = oldRelation.Duration;
            rel.Type = oldRelation.Type;
            return rel;
        }

        /// <summary>
        /// Sets the task dates and then moves its successors and child tasks, calling itself on
        /// each. It returns false without changing anything if the task's constraint or any
        /// finish-to-start predecessor finishing after the new start would be broken. Refusals lower in the chain
        /// are ignored.
        /// </summary>
        private Boolean ChangeTaskDate(Task task, MPPDate newStartDate, MPPDate newFinishDate)
        {
            Boolean isAccepted = false;

            ///если дата начала выпала на конец дня, то сдвигаем ее на начало следующего рабочего дня
            MPXCalendar cal = GetTaskCalendar(task);
            // The test is GetMinutesTillDayEnd returning zero. The adjustment is made on
            // newStartDate before the constraint and predecessor checks, so they judge the shifted
            // start.
            if (cal.GetMinutesTillDayEnd(newStartDate.Date) == 0) 
                    newStartDate.Date = cal.getNextWorkingDate(newStartDate.Date);

            // проверяем, что тип ограничения не нарушается
            switch (task.ConstraintType.Type)
            {
                case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                    isAccepted = newFinishDate.Date >= task.ConstraintDate.Date;
                    break;
                case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                    isAccepted = newFinishDate.Date <= task.ConstraintDate.Date;
                    break;
                case ConstraintTypeEnum.MUST_FINISH_ON:
                    isAccepted = newFinishDate.Date == task.ConstraintDate.Date;
                    break;
                case ConstraintTypeEnum.MUST_START_ON:
                    isAccepted = newStartDate.Date == task.ConstraintDate.Date;
                    break;
                case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                    isAccepted = newStartDate.Date >= task.ConstraintDate.Date;
                    break;
                case ConstraintTypeEnum.START_NO_LATER_THAN:
                    isAccepted = newStartDate.Date <= task.ConstraintDate.Date;
                    break;
                default: isAccepted = true; break;
            }
            //проверяем, что после сдвига окончание любой из предшествующих задач со связью окончание-начало
            //не будет позже, чем дата начала текущей задачи
            foreach (MPPRelation rel in task.Predecessors)
            {
                // Only finish-to-start predecessors are checked, and a predecessor finishing
                // exactly at the new start is allowed. One late predecessor refuses the change
                // even if the constraint passed. Example: a predecessor finishing at 17:00 on day
                // 5 allows a new start at 08:00 on day 6 but refuses 12:00 on day 5.
                if (rel.Type == RelationEnum.FINISH_START && rel.RelTask.Finish.Date > newStartDate.Date)
                    isAccepted = false;
            }

            if (isAccepted)
            {
                //сохраняем новые даты начала и окончания
                task.Start = newStartDate;
                task.Finish = newFinishDate;
                //проходим по всем последующим задачам и корректируем их даты
                foreach (MPPRelation rel in task.Successors)
                {
                    switch (rel.Type)
                    {
                        case RelationEnum.FINISH_START:
                            // Finish-to-start successors are always re-placed. Their start is this
                            // task's new finish plus the lag in this task's calendar, and their
                            // finish keeps their own duration in their own calendar, so they can
                            // move earlier as well as later.
                            MPPDate relNewStartDate = GetDate(task, newFinishDate, rel.Duration);
                            MPPDate relNewFinishDate = GetDate(rel.RelTask, relNewStartDate, rel.RelTask.Duration);
                            ChangeTaskDate(rel.RelTask, relNewStartDate, relNewFinishDate);
                            break;
                        // Start-to-start, finish-to-finish and start-to-finish successors are only
                        // pushed later. The recursive call happens only when the computed date
                        // lies after the successor's current one.
                        case RelationEnum.START_START:
                            relNewStartDate = GetDate(task, newStartDate,rel.Duration);
                            if (relNewStartDate.Date > rel.RelTask.Start.Date)
                            {
                                relNewFinishDate = GetDate(rel.RelTask, relNewStartDate, rel.RelTask.Duration);
                                ChangeTaskDate(rel.RelTask, relNewStartDate, relNewFinishDate);
                            }
                            break;
                        case RelationEnum.FINISH_FINISH:
                            relNewFinishDate = GetDate(task, newFinishDate,rel.Duration);
                            if (relNewFinishDate.Date > rel.RelTask.Finish.Date)
                            {
                                // Measures the gap between the successor's current finish and its
                                // required finish in the successor's calendar, then moves its
                                // start forward by that amount so its length is kept. Example: a
                                // finish that must move one working day later also moves the start
                                // one working day later.
                                MPPDuration testDuratation = new MPPDuration(task.ParentFile, rel.RelTask.Finish, relNewFinishDate, GetTaskCalendar(rel.RelTask), 3);
                                MPPDate relNewStartDateDate = GetDate(rel.RelTask, rel.RelTask.Start, (Int32)testDuratation.Duration);
                                ChangeTaskDate(rel.RelTask, relNewStartDateDate, relNewFinishDate);
                            }
                            break;

                        case RelationEnum.START_FINISH:
                            // Start-to-finish takes this task's new start plus the lag as the
                            // successor's required finish, then shifts the successor the same way
                            // as finish-to-finish.
                            relNewFinishDate = GetDate(task, newStartDate,rel.Duration);
                            if (relNewFinishDate.Date > rel.RelTask.Finish.Date)
                            {
                                MPPDuration testDuratation = new MPPDuration(task.ParentFile, rel.RelTask.Finish, relNewFinishDate, GetTaskCalendar(rel.RelTask), 3);
                                MPPDate relNewStartDateDate = GetDate(rel.RelTask, rel.RelTask.Start, (Int32)testDuratation.Duration);
                                ChangeTaskDate(rel.RelTask, relNewStartDateDate, relNewFinishDate);
                            }
                            break;
                    }
                }
            //проходим по дочерним задачам и корректируем их даты, если они выходят за пределы текущей задачи
            foreach (Task childTask in task.ChildTasks)
            {
                // Child tasks that now start before their parent are moved to start with it and
                // keep their duration. Children already starting inside are left alone, and
                // children ending after the parent's finish are not checked.
                if (childTask.Start.Date < task.Start.Date)  
                {
                    MPPDate childNewFinishDate = GetDate(childTask, task.Start, childTask.Duration);
                    ChangeTaskDate(childTask, task.Start, childNewFinishDate);
                }
            }
            return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Chooses the calendar in this order: the task's own calendar; then, only when the task
        /// has resource IDs, the calendar of the last assignment that has a resource; then the
        /// project calendar. If that last resource has no calendar, the project calendar is used
        /// even when an earlier resource had one. Tasks flagged IsNull go straight to the project
        /// calendar.
        /// </summary>
        private MPXCalendar GetTaskCalendar(Task task)
        { 
            MPXCalendar cal = null;
                if (!task.IsNull)
                {
                if (task.TaskCalendar != null)
                        cal = task.TaskCalendar;
                        else if (task.ResourceUniqueIDs != null && task.ResourceUniqueIDs != string.Empty)
                        {
                            foreach (ResourceAssignment ra in task.ResourceAssignments)
                            {
                                if (ra.Resource == null)
                                {
                                    continue;
                                }
                                cal = ra.Resource.ResourceCalendar;
                            }
                }
            }
            if (cal == null)
                cal = task.m_parentfile.GetProjectCalendar();
            return cal;
        }

        /// <summary>
        /// Offsets date by the given minutes using the task's calendar and wraps the result as a
        /// date of the task's file.
        /// </summary>
        private MPPDate GetDate(Task task, MPPDate date, Int32 minutes)
        {
            MPXCalendar cal = GetTaskCalendar(task);
            DateTime newDate = cal.GetDate(date, minutes);
            return new MPPDate(task.ParentFile, newDate);
        }

        private MPPDate GetDate(Task task, MPPDate date, MPPDuration Lag)
        {
            MPXCalendar cal = GetTaskCalendar(task);
            // The lag's MppValue is cast to Int32 and divided by 10 before it goes to the
            // calendar. Example: 4800 becomes 480, and because integer division drops the
            // remainder, 4805 also gives 480.
            DateTime newDate = cal.GetDate(date, (Int32)Lag.MppValue / 10);
            return new MPPDate(task.ParentFile, newDate);
        }


        /// <summary>
        /// When both arguments are non-null and of the same runtime type, the inner value of arg2
        /// is copied into arg1 for booking type, earned value method, number, date, percent and
        /// bool wrappers, and arg1 is returned. For every other type, and for null or mismatched
        /// arguments, arg1 comes back unchanged.
        /// </summary>
        private Object CopyMPPTypes(Object arg1, Object arg2)
        {
            if (arg1 != null && arg2 != null && arg1.GetType() == arg2.GetType())
            {
                if (arg1 is MPPBookingType && arg1 is MPPBookingType)
                {
                    MPPBookingType val1 = (MPPBookingType)arg1;
                    MPPBookingType val2 = (MPPBookingType)arg2;
                    val1.BookingType = val2.BookingType;
                    return val1;
                }
                if (arg1 is MPPConstraintType && arg1 is MPPConstraintType)
                {
                    MPPConstraintType val1 = (MPPConstraintType)arg1;
                    MPPConstraintType val2 = (MPPConstraintType)arg2;
                    return val1;
                }
                if (arg1 is MPPEarnedValueMethod && arg1 is MPPEarnedValueMethod)
                {
                    MPPEarnedValueMethod val1 = (MPPEarnedValueMethod)arg1;
                    MPPEarnedValueMethod val2 = (MPPEarnedValueMethod)arg2;
                    val1.EarnedValueMethod = val2.EarnedValueMethod;
                    return val1;
                }
                if (arg1 is MPPAccrueType && arg1 is MPPAccrueType)
                {
                    MPPAccrueType val1 = (MPPAccrueType)arg1;
                    MPPAccrueType val2 = (MPPAccrueType)arg2;
                    return val1;
                }
                if (arg1 is MPPTextList && arg1 is MPPTextList)
                {
                    return arg1;
                }
                if (arg1 is MPPNumber && arg1 is MPPNumber)
                {
                    MPPNumber val1 = (MPPNumber)arg1;
                    MPPNumber val2 = (MPPNumber)arg2;
                    val1.Number = val2.Number;
                    return val1;
                }
                if (arg1 is MPPDurationVariance && arg1 is MPPDurationVariance)
                {
                    return arg1;
                }
                if (arg1 is MPPDate && arg1 is MPPDate)
                {
                    MPPDate val1 = (MPPDate)arg1;
                    MPPDate val2 = (MPPDate)arg2;
                    val1.Date = val2.Date;
                    return val1;
                }
                if (arg1 is MPPPercent && arg1 is MPPPercent)
                {
                    MPPPercent val1 = (MPPPercent)arg1;
                    MPPPercent val2 = (MPPPercent)arg2;
                    val1.Percent = val2.Percent;
                    return val1;
                }
                if (arg1 is MPXCalendar && arg1 is MPXCalendar)
                {
                    return arg1;
                }
                if (arg1 is MPPDuration && arg1 is MPPDuration)
                {
                    MPPDuration val1 = (MPPDuration)arg1;
                    MPPDuration val2 = (MPPDuration)arg2;
                    return val1;
                }
                if (arg1 is MPPTaskType && arg1 is MPPTaskType)
                {
                    MPPTaskType val1 = (MPPTaskType)arg1;
                    MPPTaskType val2 = (MPPTaskType)arg2;
                    return val1;
                }
                if (arg1 is int && arg1 is int)
                {
                    int val1 = (int)arg1;
                    int val2 = (int)arg2;
                    return val1;
                }
                if (arg1 is MPPBool && arg1 is MPPBool)
                {
                    MPPBool val1 = (MPPBool)arg1;
                    MPPBool val2 = (MPPBool)arg2;
                    val1.Bool = val2.Bool;
                    return val1;
                }
                if (arg1 is MPPCost && arg1 is MPPCost)
                {
                    MPPCost val1 = (MPPCost)arg1;
                    MPPCost val2 = (MPPCost)arg2;
                    return val1;
                }
                if (arg1 is String && arg1 is String)
                {
                    String val1 = (String)arg1;
                    String val2 = (String)arg2;
                    return val1;
                }
                if (arg1 is MPPRelationList && arg1 is MPPRelationList)
                {
                    return arg1;
                }
                if (arg1 is MPPWork && arg1 is MPPWork)
                {
                    return arg1;
                }
            }
            return arg1;
        }
    }
}
