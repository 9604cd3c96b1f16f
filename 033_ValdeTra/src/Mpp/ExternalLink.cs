/*
 * Compares a local task with its counterpart in another file and collects the changes as
 * Difference objects. Each instance joins three tasks: the local task, the linked task it is tied
 * to in the local file in the direction given by LinkType, and the external task found by the
 * local task's ExternalTask_ID. FindDifferences checks, in order, that the external task exists,
 * that the relation between the local and linked task exists, whether its lag matches the external
 * side, and whether the properties named in the shared static TaskPropertiesToCompare differ.
 * AcceptDifferences applies the list in order. RecomputeDifferences reloads the external task and
 * rebuilds the list from scratch.
 */
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ValdeTra.Mpp
{

    public class ExternalLink
    {
        private Task localTask;
        private Task externalTask;
        /// <summary>
        /// Task in the local file that the local task is linked with. For a Successor link the
        /// local task is expected among its successors, and for a Predecessor link among its
        /// predecessors.
        /// </summary>
        private Task linkedTask;
        private LinkType type;
        /// <summary>
        /// Relation shown through LinkingType. It is set by the constructor and replaced when a
        /// CreateExternal difference is accepted.
        /// </summary>
        private MPPRelation linkingType;
        private ArrayList differences = new ArrayList();
        /// <summary>
        /// Start or finish date shown for the link, chosen by direction in the constructor and
        /// again in RecomputeDifferences.
        /// </summary>
        private MPPDate date;
        private MPPPercent completed;
        /// <summary>
        /// Maps the task property names compared by reflection to the difference type each one
        /// produces. Difference's property-name constructor also looks types up here. A name added
        /// here needs a property declared directly on the local task's runtime type, and without a
        /// matching case in Difference.AcceptDifference its differences are never accepted.
        /// </summary>
        public static Dictionary<string, DifferenceType> TaskPropertiesToCompare;
        /// <summary>
        /// Format texts keyed by the same property names, each with one {0} slot for the value.
        /// </summary>
        public static Dictionary<string, string> TaskVisibleDifference;
        /// <summary>
        /// Set when a missing file, a missing relation or a differing property is found, or when
        /// accepting stops early. Lag differences alone do not set it.
        /// </summary>
        private bool hasVisibleDifferences = false;

        /// <summary>
        /// Fills both dictionaries once per process. They are public and shared by all links.
        /// </summary>
        static ExternalLink()
        {
            TaskPropertiesToCompare = new Dictionary<string, DifferenceType>();
            TaskVisibleDifference = new Dictionary<string, string>();
            TaskVisibleDifference.Add("Name", "Name to {0}");
            TaskVisibleDifference.Add("Start", "Start to {0}");
            TaskVisibleDifference.Add("Finish", "Finish to {0}");
            TaskPropertiesToCompare.Add("Name", DifferenceType.Name);
            TaskPropertiesToCompare.Add("Start", DifferenceType.StartDate);
            TaskPropertiesToCompare.Add("Finish", DifferenceType.FinishDate);

        }

        /// <summary>
        /// For a predecessor link the date comes from a finish, and for a successor link from a
        /// start. newLink picks the external task's date over the local one, and without an
        /// external task the local date is used. Completed always comes from the local task here.
        /// Any other LinkType leaves date null.
        /// </summary>
        public ExternalLink(Task linkedTask, Task localTask, Task externalTask, MPPRelation relation, LinkType type, bool newLink)
        {
            this.localTask = localTask;
            this.externalTask = externalTask;
            this.type = type;
            this.linkingType = relation;
            this.linkedTask = linkedTask;
            
            this.completed = localTask.PercentComplete;
            
            if (externalTask != null)
            {
            if (type == LinkType.Predecessor)
                date = newLink ? externalTask.Finish : localTask.Finish;
            if (type == LinkType.Successor)
                date = newLink ? externalTask.Start : localTask.Start;
            }
            else
            {
                if (type == LinkType.Predecessor)
                    date = localTask.Finish;
                if (type == LinkType.Successor)
                    date = localTask.Start;
            }
        }

        public Task LocalTask
        {
            get { return localTask; }
        }

        public Task ExternalTask
        {
            get { return externalTask; }
        }


        public Task LinkedTask
        {
            get { return linkedTask; }
        }

        public LinkType Type
        {
            get { return type; }
        }

        /// <summary>
        /// The name must be a key of TaskPropertiesToCompare, or the Difference constructor throws.
        /// </summary>
        public void AddDifference(string propertyName, Object propertyValue)
        {
            Difference diff = new Difference(this.LocalTask, this.ExternalTask, propertyName, this, propertyValue);
            differences.Add(diff);
        }

        public void AddDifference(DifferenceType type, Object propertyValue)
        {
            Difference diff = new Difference(this.LocalTask, this.ExternalTask, this, type, propertyValue);
            differences.Add(diff);
        }

       

        public ArrayList Differences
        {
            get { return differences; }
        }

        public string LinkingType 
        {
            get {
                // Returns an empty string while no relation has been set.
                if (linkingType != null)
                    return linkingType.FullTypeString;
                else
                return "";
            }
        }

        public MPPRelation Relation 
        {
            // Write-only. Difference.AcceptDifference sets it to the external relation it copied.
            set { linkingType = value; }
        }

        public MPPDate Date
        {
            get { return date; }
        }

        public MPPPercent Completed
        {
            get { return this.completed; }
        }

        public bool HasVisibleDifferences
        {
            get { return this.hasVisibleDifferences; }
        }

        public void RecomputeDifferences(MPPFile sourceFile)
        { 
            // If the ID no longer resolves, externalTask becomes null while date and completed
            // keep their previous values, and the rebuilt list holds only a FileNotFound
            // difference.
            externalTask = sourceFile.getTaskByID(localTask.ExternalTask_ID);
            if (externalTask != null )
            {
                 // This takes Start for a successor link and Finish otherwise, as the constructor
                 // does.
                 date = type == LinkType.Successor ? externalTask.Start : externalTask.Finish;
                 completed = externalTask.PercentComplete;
            }
            // The list is replaced rather than cleared, so a list obtained earlier from
            // Differences is left as it was.
            differences = new ArrayList();
            hasVisibleDifferences = false;
            FindDifferences();
        }

        public bool HasDifferences()
        {
            // Counts every difference, lag ones included. A link whose only difference is a lag
            // mismatch returns true here while HasVisibleDifferences stays false.
            if (differences == null || differences.Count == 0)
            {
                return false;
            }
            else
                return true;
        }

   

        /// <summary>
        /// Appends to the current list without clearing it, so calling it twice records each
        /// difference twice. RecomputeDifferences starts from a new list before calling it.
        /// </summary>
        public void FindDifferences()
        {
            if (externalTask == null)
            {
                hasVisibleDifferences = true;
                AddDifference(DifferenceType.FileNotFound, null);
            }
            else
            {   
                // Stays true unless the linked task already lists the local task, matched by
                // UniqueID, on the side given by type.
                Boolean notFound = true;
                if (type == LinkType.Successor)
                {
                    if (linkedTask.Successors != null && linkedTask.Successors.Count > 0)
                    {
                        foreach (MPPRelation rel in linkedTask.Successors)
                        {
                            if (rel.RelTask.UniqueID == localTask.UniqueID)
                                notFound = false;
                        }
                    }
                }
                if (type == LinkType.Predecessor)
                {
                    if (linkedTask.Predecessors != null && linkedTask.Predecessors.Count > 0)
                    {
                        foreach (MPPRelation rel in linkedTask.Predecessors)
                        {
                            if (rel.RelTask.UniqueID == localTask.UniqueID)
                                notFound = false;
                        }
                    }
                }

                // A missing relation is reported on its own. The lag and property checks run only
                // when the relation exists.
                if (notFound)
                {
                    hasVisibleDifferences = true;
                    AddDifference(DifferenceType.CreateExternal, null);
                }
                else
                {
                    if (type == LinkType.Successor)
                    {
                        // Compares the lag of the linked task's relation to the local task with
                        // that of the external task's predecessor relation whose other end has the
                        // linked task's ID. If several relations match, the last one wins, and if
                        // either side is missing no lag difference is recorded. The external lag
                        // is stored as the value to accept.
                        MPPDuration localDuration = null;
                        MPPDuration externalDuration = null;
                        if (linkedTask.Successors != null && linkedTask.Successors.Count > 0)
                        {
                            foreach (MPPRelation rel in linkedTask.Successors)
                                if (rel.RelTask.UniqueID == localTask.UniqueID)
                                    localDuration = rel.Duration;
                        }
                        if (externalTask.Predecessors != null && externalTask.Predecessors.Count > 0)
                        {
                            foreach (MPPRelation rel in externalTask.Predecessors)
                                if (rel.RelTask.ID == linkedTask.ID)
                                    externalDuration = rel.Duration;
                        }
                        if (localDuration != null && externalDuration != null)
                            if (MPPTypes.Compare(localDuration, externalDuration) != 0)
                                AddDifference(DifferenceType.Lag, externalDuration);

                    }
                    // Same comparison for a predecessor link, using the linked task's predecessors
                    // and the external task's successors.
                    if (type == LinkType.Predecessor)
                    {
                        MPPDuration localDuration = null;
                        MPPDuration externalDuration = null;
                        if (linkedTask.Predecessors != null && linkedTask.Predecessors.Count > 0)
                        {
                            foreach (MPPRelation rel in linkedTask.Predecessors)
                                if (rel.RelTask.UniqueID == localTask.UniqueID)
                                    localDuration = rel.Duration;
                        }
                        if (externalTask.Successors != null && externalTask.Successors.Count > 0)
                        {
                            foreach (MPPRelation rel in externalTask.Successors)
                                if (rel.RelTask.ID == linkedTask.ID)
                                    externalDuration = rel.Duration;
                        }
                        if (localDuration != null && externalDuration != null)
                            if (MPPTypes.Compare(localDuration, externalDuration) != 0)
                                AddDifference(DifferenceType.Lag, externalDuration);

                    }


                    // Properties are read by reflection from the local task's runtime type.
                    // GetDeclaredProperty only sees properties declared on that type itself, and
                    // names it cannot find, or that make it throw, are skipped.
                    Type taskType = localTask.GetType();
                    foreach (String name in TaskPropertiesToCompare.Keys)
                    {
                        System.Reflection.PropertyInfo property;
                        try
                        {
                            property = taskType.GetTypeInfo().GetDeclaredProperty(name); 
                            if (property == null)
                            {
                                continue;
                            }
                        }
                        catch (Exception )
                        { continue; }
                        

                        Object arg1 = property.GetValue(localTask, null);
                        // The external task is read through the PropertyInfo taken from the local
                        // task's type.
                        Object arg2 = property.GetValue(externalTask, null);

                        Boolean isNotEqual = false;
                        // Both values null counts as equal. If exactly one is null, isNotEqual is
                        // set, which makes the next condition false, so no difference is recorded
                        // in that case either. Otherwise CompareMPPTypes decides, and a mismatch
                        // stores the external value.
                        if (arg1 == null && arg2 == null)
                        { }
                        else
                        {
                            if (!isNotEqual && arg1 == null ^ arg2 == null) isNotEqual = true;
                            if (!isNotEqual && !CompareMPPTypes(arg1, arg2))
                            {
                                hasVisibleDifferences = true;
                                AddDifference(property.Name, arg2);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Applies the differences in list order and stops at the first one not accepted, leaving
        /// it and any later ones unapplied and HasVisibleDifferences true. Accepted differences
        /// stay in the list. Example: with Lag, Start and Name in that order and a refused Start,
        /// the lag is set but the name is not changed.
        /// </summary>
        public void AcceptDifferences()
        {
            hasVisibleDifferences = false;
            foreach (Difference diff in differences)
            {
                diff.AcceptDifference();
                if (!diff.IsAccepted)
                {
                    hasVisibleDifferences = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true for equal and false for different. Null on either side, or different
        /// runtime types, count as equal. Text lists, duration variances, calendars, relation lists
        /// and work always count as equal. The other listed wrapper types compare their inner
        /// value, and a same-typed value of any unlisted type counts as different.
        /// </summary>
        private bool CompareMPPTypes(Object arg1, Object arg2)
        {
            if (arg1 != null && arg2 != null && arg1.GetType() == arg2.GetType())
            {
                if (arg1 is MPPBookingType && arg1 is MPPBookingType)
                {
                    MPPBookingType val1 = (MPPBookingType)arg1;
                    MPPBookingType val2 = (MPPBookingType)arg2;
                    return val1.BookingType == val2.BookingType ;
                }
                if (arg1 is MPPConstraintType && arg1 is MPPConstraintType)
                {
                    MPPConstraintType val1 = (MPPConstraintType)arg1;
                    MPPConstraintType val2 = (MPPConstraintType)arg2;
                    return val1.Type == val2.Type;
                }
                if (arg1 is MPPEarnedValueMethod && arg1 is MPPEarnedValueMethod)
                {
                    MPPEarnedValueMethod val1 = (MPPEarnedValueMethod)arg1;
                    MPPEarnedValueMethod val2 = (MPPEarnedValueMethod)arg2;
                    return val1.EarnedValueMethod == val2.EarnedValueMethod;
                }
                if (arg1 is MPPAccrueType && arg1 is MPPAccrueType)
                {
                    MPPAccrueType val1 = (MPPAccrueType)arg1;
                    MPPAccrueType val2 = (MPPAccrueType)arg2;
                    return val1.Type == val2.Type;
                }
                if (arg1 is MPPTextList && arg1 is MPPTextList)
                {
                    return true;
                }
                if (arg1 is MPPNumber && arg1 is MPPNumber)
                {
                    MPPNumber val1 = (MPPNumber)arg1;
                    MPPNumber val2 = (MPPNumber)arg2;
                    return val1.Number == val2.Number;
                }
                if (arg1 is MPPDurationVariance && arg1 is MPPDurationVariance)
                {
                    return true;
                }
                if (arg1 is MPPDate && arg1 is MPPDate)
                {
                    MPPDate val1 = (MPPDate)arg1;
                    MPPDate val2 = (MPPDate)arg2;
                    return val1.Date == val2.Date;
                }
                if (arg1 is MPPPercent && arg1 is MPPPercent)
                {
                    MPPPercent val1 = (MPPPercent)arg1;
                    MPPPercent val2 = (MPPPercent)arg2;
                    return val1.Percent == val2.Percent;
                }
                if (arg1 is MPXCalendar && arg1 is MPXCalendar)
                {
                    return true;
                }
                if (arg1 is MPPDuration && arg1 is MPPDuration)
                {
                    MPPDuration val1 = (MPPDuration)arg1;
                    MPPDuration val2 = (MPPDuration)arg2;
                    return val1.Duration == val2.Duration;
                }
                if (arg1 is MPPTaskType && arg1 is MPPTaskType)
                {
                    MPPTaskType val1 = (MPPTaskType)arg1;
                    MPPTaskType val2 = (MPPTaskType)arg2;
                    return val1.TaskType == val2.TaskType;
                }
                if (arg1 is int && arg1 is int)
                {
                    int val1 = (int)arg1;
                    int val2 = (int)arg2;
                    return val1 == val2;
                }
                if (arg1 is MPPBool && arg1 is MPPBool)
                {
                    MPPBool val1 = (MPPBool)arg1;
                    MPPBool val2 = (MPPBool)arg2;
                    return val1.Bool == val2.Bool;
                }
                if (arg1 is MPPCost && arg1 is MPPCost)
                {
                    MPPCost val1 = (MPPCost)arg1;
                    MPPCost val2 = (MPPCost)arg2;
                    return val1.Cost == val2.Cost;
                }
                // String.Equals is ordinal and case-sensitive, so a name that differs only in
                // letter case is reported as a difference.
                if (arg1 is String && arg1 is String)
                {
                    String val1 = (String)arg1;
                    String val2 = (String)arg2;
                    return val1.Equals(val2);
                }
                if (arg1 is MPPRelationList && arg1 is MPPRelationList)
                {
                    return true;
                }
                if (arg1 is MPPWork && arg1 is MPPWork)
                {
                    return true;
                }
            }
            else
            {
                    return true;
                }
            return false;
        }

        

        
    }
}
