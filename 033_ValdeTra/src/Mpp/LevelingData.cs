/*
 * Levels resources by delaying tasks so that resource assignments fit within the remaining
 * availability. The constructor saves each task's current leveling delay and clears per-run flags
 * and availability. Process then fixes the tasks that must not move, adding their load to resource
 * availability. After that it takes the remaining tasks one at a time, constrained tasks first and
 * otherwise tasks whose predecessors are done, and pushes each past predecessor and resource
 * conflicts. Each task's delay, minus its saved delay, goes to Result. ApplyLeveling or
 * RestoreLeveling then writes the changes back to the tasks or undoes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Extensions;

namespace ValdeTra.Mpp
{
  public class LevelingData
    {
        public LevelingResult Result;
        public LevelingOptions Options;
        private List<Task> tasks;
        private List<Resource> resources;
        /// <summary>
        /// Each task's leveling delay at construction time; zero where the task has no delay
        /// object.
        /// </summary>
        private Dictionary<Task, TimeSpan> store;
        /// <summary>
        /// Project finish at construction, the baseline for the finish shift reported by SetFinish.
        /// </summary>
        private DateTime storeFinish;
        /// <summary>
        /// Resources keyed by name; ToDictionary throws if two resources share a name.
        /// </summary>
        private Dictionary<string, Resource> resMap;

        /// <summary>
        /// Explicitly requested resources take priority. Otherwise the resources are taken from the
        /// requested tasks' assignments.
        /// </summary>
        public LevelingData(LevelingOptions options, ValdeTra.Support.Collections.ArrayList alltasks, DateTime finish)
        {
            Result = new LevelingResult();

            this.Options = options;

            resources =  options.RequestedResources.Count>0? 
                options.RequestedResources.ToList() : this.GetResources(options.RequestedTasks);

            tasks = alltasks.Cast<Task>().Where(t => !(t.IsSubprojectTask)).ToList();

            this.resMap = resources.ToDictionary(r => r.Name,r => r);

            StoreLeveling(finish);
            Reset();
        }

        /// <summary>
        /// Clears processed and fixed flags and gives every resource an empty availability list, so
        /// a run starts with no load booked.
        /// </summary>
        private void Reset()
        {
            foreach (Task t in this.tasks)
            {
                t.LevelingProcessed = false;
                t.LevelingFixed = false;
            }
            foreach (Resource r in this.resources)
            {
                r.LevelingAvailability = new List<IntervalItem>();
            }
        }

        /// <summary>
        /// Seeds LevelingStart and LevelingFinish from the scheduled dates; the leveling steps read
        /// and move these dates.
        /// </summary>
        public void Update()
        {
            foreach (Task t in this.tasks)
            {
                t.LevelingStart = t.Start.Date;
                t.LevelingFinish = t.Finish.Date;
            }
        }

        /// <summary>
        /// Which delays are cleared follows the group: all tasks, the tasks assigned to the
        /// selected resources, or the selected tasks.
        /// </summary>
        public void ClearLeveling()
        {
            List<Task> cleanTasks = this.tasks;

            if (this.Options.Group == LevelingOptions.LevelingGroup.SelectedResources)
                cleanTasks = this.GetTasks(this.resources);

            if (this.Options.Group == LevelingOptions.LevelingGroup.SelectedTasks)
                cleanTasks = this.Options.RequestedTasks.ToList();

            foreach (Task t in cleanTasks)
                t.ClearLevelingDelay();
        }
        
        private void StoreLeveling(DateTime finish)
        {
            this.storeFinish = finish;

            this.store = new Dictionary<Task, TimeSpan>();
          
            foreach (Task t in this.tasks)
            {
                this.store.Add(t, (t.LevelingDelay == null) ? TimeSpan.Zero : t.LevelingDelay.Span());
            }

            this.Result.SetStore(this.store);
        }

        public void SetFinish(DateTime finish)
        {
            // The reported shift is measured against the finish saved at construction.
            this.Result.SetFinish(finish, finish - this.storeFinish);
        }

        /// <summary>
        /// Puts back the saved delays. Tasks that have no delay object now are skipped.
        /// </summary>
        public void RestoreLeveling()
        {
            foreach (KeyValuePair<Task, TimeSpan> t in this.store)
                if (t.Key.LevelingDelay != null) t.Key.LevelingDelay.SetSpan(t.Value);
        }
        
        public void ApplyLeveling()
        {
            // Result items hold changes relative to the stored delays, not absolute delays.
            // A task without a delay object gets a zero one first, so every result is applied.
            foreach (KeyValuePair<Task, TimeSpan> t in this.Result.GetItems())
            {
                // The result holds a change relative to the saved delay. A task with a stored
                // delay of 2 days and a new delay of 3 days gets a change of 1 day.
                if (t.Key.LevelingDelay == null) t.Key.ClearLevelingDelay();
                t.Key.LevelingDelay.Change(t.Value);
            }
        }

        /// <summary>
        /// Fixed tasks are booked first so their load is in the availability before any movable
        /// task is placed. Each pass of the loop then places one task.
        /// </summary>
        public void Process()
        {
            Preprocess();

            int taskCount = tasks.Count;

            for (int i = 0; i < taskCount; i++)
            {
                // This can return null when no remaining task has all predecessors processed;
                // the loop then stops.
                Task currentTask = GetNextTask();
                if (currentTask == null)
                    break;
                TimeSpan newDelay = ProcessTask(currentTask);
                // The task's new delay minus its saved delay is what the result holds and
                // ApplyLeveling applies.
                Result.AddItem(currentTask, newDelay - store[currentTask]);
            }

            // By now tasks holds only the leveled tasks, because Preprocess removed the fixed
            // ones. An empty list yields DateTime.MinValue for both dates.
            DateTime finish = tasks.Select(t => t.Finish.Date).DefaultIfEmpty().Max();
            DateTime finishLeveling = tasks.Select(t => t.LevelingFinish).DefaultIfEmpty().Max();
            Result.SetFinish(finishLeveling, finishLeveling.Subtract(finish));
        }

        private Resource GetResource(ResourceAssignment ra)
        {
            // Assignments without a resource or name, or whose resource is not among the leveled
            // ones, yield null and are ignored by callers.
            string res = ra?.Resource?.Name ?? string.Empty;
            return !string.IsNullOrEmpty(res) && this.resMap.ContainsKey(res) ? this.resMap[res] : null;
        }

        private List<ResourceAssignment> GetAssignments(Task task)
        {
            //Ignore Material type and resources no in the list
            return task.ResourceAssignments.Cast<ResourceAssignment>().Where(ra => ra.Resource != null && ra.Resource.IsWork() && this.resMap.ContainsKey(ra.Resource.Name)).Select(ra => this.GetAssignment(ra)).ToList();
        }

        /// <summary>
        /// Fixed tasks are those outside the requested set, plus requested ones with a
        /// must-start-on or must-finish-on constraint, progress above zero or manual scheduling.
        /// Each is booked at zero delay and taken out of the list.
        /// </summary>
        private void Preprocess()
        {
            tasks = tasks.Where(t => !t.IsNull && !t.IsSummary && !t.IsSubproject).ToList();

            List<Task> requestedTasks = (this.Options.Group == LevelingOptions.LevelingGroup.SelectedResources) ? this.GetTasks(Options.RequestedResources) : Options.RequestedTasks;

            List<Task> fixedTasks = tasks.Except(requestedTasks).Concat(requestedTasks.Where(t => t.ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON || t.ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON || t.PercentComplete.Percent > 0 || t.IsManual)).ToList();

            foreach (Task t in fixedTasks)
            {
                t.LevelingFixed = true;

                this.ProcessTask(t);

                tasks.Remove(t);
            }
        }

        /// <summary>
        /// Tasks with a start-no-later-than or finish-no-later-than constraint are taken first,
        /// whatever their predecessors. After them comes the first task whose predecessors are all
        /// handled.
        /// </summary>
        private Task GetNextTask()
        {
            IEnumerable<Task> unprocessedTasks = tasks.Where(t => !t.LevelingProcessed);

            Task nextTask = unprocessedTasks.Where(t => t.ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN || t.ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN).FirstOrDefault();

            if (nextTask == null)
                nextTask = unprocessedTasks.Where(t => IsAllowed(t)).FirstOrDefault();

            return nextTask;
        }

        /// <summary>
        /// The delay is computed before the assignments are fetched, so the booked intervals use
        /// the task's final leveling dates.
        /// </summary>
        private TimeSpan ProcessTask(Task task)
        {
            TimeSpan delay = GetDelay(task);

            task.LevelingProcessed = true;

            List<ResourceAssignment> assignments = this.GetAssignments(task);

            foreach (ResourceAssignment ra in assignments)
            {
                Resource res = GetResource(ra);

                if (res != null)
                {
                    AddIntervals(res, ra);
                    UpdateAvailability(res);
                }
            }

            return delay;
        }


        /// <summary>
        /// The returned delay counts only the resource-driven shift. Any predecessor-driven move is
        /// already in LevelingStart when it is measured.
        /// </summary>
        private TimeSpan GetDelay(Task task)
        {
            TimeSpan delay = TimeSpan.Zero;

            if (task.LevelingFixed)
                return delay;

            SetLevelingStartFinish(task);

            List<ResourceAssignment> assignments = GetAssignments(task);

            if (assignments.Count == 0)
                return delay;


            // Fixed-point search: each pass takes the latest start proposed by any assignment from
            // the previous candidate, and the loop stops when a pass no longer moves it.
            DateTime prevStart = DateTime.MinValue;
            DateTime newStart = task.LevelingStart;

            while (newStart != prevStart)
            {
                prevStart = newStart;
                newStart = assignments.Max(ra => ProposedStart(ra, prevStart));
            }


            if (task.LevelingStart < newStart)
            {
                DateTime computedFinish = DateTime.MinValue;
                this.SetComputedDates(task, ref newStart, ref computedFinish);

                delay = newStart.Subtract(task.LevelingStart);

                task.LevelingStart = newStart;
                task.LevelingFinish = computedFinish;
            }

            return delay;
        }

        /// <summary>
        /// Fills in the finish from the start via the task calendar when none is given, then clamps
        /// to the task's constraint. A start-no-later-than constraint caps the start. A
        /// finish-no-later-than constraint caps the finish, and the start is then found by stepping
        /// back the duration.
        /// </summary>
        private void SetComputedDates(Task task, ref DateTime computedStart, ref DateTime computedFinish)
        {
            MPXCalendar cal = task.GetCalendar(false, false);
            // MppValue is divided by 10 to give minutes, so 4800 becomes 480 minutes, which is 8
            // hours.
            TimeSpan dur = TimeSpan.FromMinutes(task.Duration.MppValue / 10d);

            if (computedFinish == DateTime.MinValue)
                computedFinish = task.getDate(cal, computedStart, dur, false, true);

            if (task.ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN && computedStart > task.ConstraintDate.Date)
            {
                computedStart = task.ConstraintDate.Date;
                computedFinish = task.getDate(cal, computedStart, dur, false, true);
            }


            if (task.ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN && computedFinish > task.ConstraintDate.Date)
            {
                computedFinish = task.ConstraintDate.Date;
                computedStart = task.getDate(cal, computedFinish, dur.Negate(), false, true);
            }
        }

        /// <summary>
        /// Moves the task's leveling dates later when a predecessor's leveling dates imply a later
        /// start, applying the link type and lag. Elapsed lag is added as plain time; other lag is
        /// counted on the task calendar.
        /// </summary>
        private void SetLevelingStartFinish(Task task)
        {
            IEnumerable<MPPRelation> preds = task.Predecessors.GetListAsRelation().Cast<MPPRelation>();

            MPXCalendar cal = task.GetCalendar(false, false);
            TimeSpan dur = TimeSpan.FromMinutes(task.Duration.MppValue / 10d);

            DateTime computedStart = DateTime.MinValue;
            DateTime computedFinish = DateTime.MinValue;
            DateTime newStart = task.LevelingStart;
            DateTime newFinish = task.LevelingFinish;

            foreach (MPPRelation pred in preds)
            {
                Task pt = pred.RelTask;

                if (pt.IsSummary) continue;

                DateTime predStart = pt.LevelingStart;
                DateTime predFinish = pt.LevelingFinish;

                // A predecessor whose leveling finish still equals its scheduled finish has not
                // been moved, so its link needs no change.
                if (pt.Finish.Date == predFinish) continue;

                switch (pred.Type)
                {
                    case RelationEnum.FINISH_START:


                        if (pred.Duration.IsElapsed())
                            computedStart = predFinish + TimeSpan.FromMinutes(pred.Duration.MppValue / 10d);

                        else
                        {
                            //hay que buscar el comienzo de la tarea secesora en cuento se cumpla la pred.
                            computedStart = task.getDate(cal, predFinish, TimeSpan.FromMinutes(pred.Duration.MppValue / 10d), false, false);
                            if (task.Duration.MppValue != 0)
                            {
                                computedStart = cal.getStart(computedStart);
                            }
                        }

                        computedFinish = task.getDate(cal, computedStart, dur, false, true);

                        break;

                    case RelationEnum.START_START:

                        if (pred.Duration.IsElapsed())
                            computedStart = predStart + TimeSpan.FromMinutes(pred.Duration.MppValue / 10d);
                        else
                        {
                            //hay que buscar el comienzo de la tarea secesora en cuento se cumpla la pred.
                            computedStart = cal.getStart(
                                                task.getDate(cal, predStart,
                                                      TimeSpan.FromMinutes(pred.Duration.MppValue / 10d), false, true)
                                            );
                        }

                        computedFinish = task.getDate(cal, computedStart, dur, false, true);


                        break;

                    case RelationEnum.START_FINISH:
                        if (pred.Duration.IsElapsed())
                            computedFinish = predStart + TimeSpan.FromMinutes(pred.Duration.MppValue / 10d);
                        else
                            computedFinish = task.getDate(cal, predStart, TimeSpan.FromMinutes(pred.Duration.MppValue / 10d), false, true);

                        //hay que buscar el comienzo de la tarea secesora en cuento se cumpla la pred.

                        computedStart = task.getDate(cal, computedFinish, dur.Negate(), false, true);

                        break;

                    case RelationEnum.FINISH_FINISH:

                        if (pred.Duration.IsElapsed())
                            computedFinish = predFinish + TimeSpan.FromMinutes(pred.Duration.MppValue / 10d);
                        else
                            computedFinish = task.getDate(cal, predFinish, TimeSpan.FromMinutes(pred.Duration.MppValue / 10d), false, true);

                        //hay que buscar el comienzo de la tarea secesora en cuento se cumpla la pred.
                        computedStart = task.getDate(cal, computedFinish, dur.Negate(), false, true);
                        computedFinish = task.getDate(cal, computedStart, dur, false, true);

                        // A finish-to-finish result that ends before the current finish sets the
                        // start to MinValue, so the comparison below never adopts it.
                        if (computedFinish < newFinish)
                        {
                            computedStart = DateTime.MinValue;
                        }

                        break;

                    default:
                        break;
                }

                // Only a later start is adopted. The start and finish are then clamped to
                // constraints before being stored.
                if (newStart < computedStart)
                {
                    newStart = computedStart;

                    this.SetComputedDates(task, ref computedStart, ref computedFinish);

                    task.LevelingStart = computedStart;
                    task.LevelingFinish = computedFinish;
                }
            }
        }

        private bool IsAllowed(Task task)
        {
            // A task with no predecessors is always allowed, since All holds on an empty sequence.
            return task.Predecessors.GetListAsRelation().Cast<MPPRelation>().Select(r => r.RelTask).All(t => t.LevelingProcessed || t.IsSummary);
        }
        
        /// <summary>
        /// Finds the earliest start, on or after fromDate, at which this assignment fits the
        /// resource's booked availability.
        /// </summary>
        private DateTime ProposedStart(ResourceAssignment ra, DateTime fromDate)
        {
            Resource r = this.GetResource(ra);

            if (r == null)
                return fromDate;

            Task t = ra.Task;

            MPXCalendar cal = t.GetCalendar(false, false);

            DateTime computedStart = cal.getNextWorkingDate(fromDate);

            List<IntervalItem> periods = ra.Resource.LevelingAvailability;

            decimal maxUnits = ra.Resource.MaxUnits.Percent;
            decimal assignmentUnits = ra.Units.Percent;

            // With nothing booked yet, or units that are zero or above the resource maximum, the
            // next working date is returned unchanged.
            if (periods.Count == 0)
                return computedStart;

            if (assignmentUnits == 0 || assignmentUnits > maxUnits)
                return computedStart;


            TimeSpan dur = TimeSpan.FromMinutes(t.Duration.MppValue / 10d);

            // The first and last items are read as the span of booked load, so the periods are
            // taken in date order.
            DateTime availStart = periods.Select(a => a.DateValue).First();
            DateTime availFinish = periods.Select(a => a.DateValue).Last();

            DateTime computedFinish = t.getDate(cal, computedStart, dur, false, true);

            // A task window that misses the booked span entirely needs no shift.
            if (computedFinish <= availStart || computedStart >= availFinish)
                return computedStart;

            // Spare capacity as a fraction: a maximum of 100% with a 50% assignment gives 0.5, so
            // a period peaking at 0.7 conflicts and one at 0.4 fits.
            double frac = (double)((maxUnits - assignmentUnits) / 100.0m);

            DateTime start = availStart;

            bool closedBefore = false;
            foreach (IntervalItem period in periods)
            {
                if (period.Type == IntervalItemTypes.Start)
                {
                    start = period.DateValue;

                    if (computedFinish < start)
                        break;

                    if (closedBefore && computedFinish <= start)
                        break;
                }
                else
                {
                    closedBefore = false;

                    DateTime finish = period.DateValue;

                    if (computedStart >= finish)
                        continue;

                    if (period.PeakValue <= frac)
                    {
                        if (computedFinish <= finish)
                            break;

                        closedBefore = true;
                    }
                    else
                    {
                        // On a conflict the start moves to the period's end (through cal.getStart)
                        // and the finish is recomputed, and later periods are checked against the
                        // new window.
                        computedStart = cal.getStart(finish);
                        computedFinish = t.getDate(cal, computedStart, dur, false, true);
                    }
                }
            }


            return computedStart;
        }

        internal void AddIntervals(Resource res, ResourceAssignment ra)
        {
            // Adds the resource's intervals for each time-phased work entry of the assignment to
            // the resource's availability.
            foreach (TPD tpd in ra.TPDList)
                res.LevelingAvailability.AddRange(res.getInterval(tpd));
        }

        internal void UpdateAvailability(Resource res)
        {
            // Raw intervals are appended by AddIntervals, and processIntervals is then run over
            // the whole list.
            res.processIntervals(res.LevelingAvailability);
        }

        private List<Task> GetTasks(List<Resource> resources)
        {
            // The leveled resources are summary resources, so tasks are taken from the assignments
            // of their children. Duplicates are removed.
            IEnumerable<Task> assignedTasks = resources.SelectMany(r => r.Children).SelectMany(r => r.ResourceAssignments).Cast<ResourceAssignment>().Select(ra => ra?.Task).Where(t => t != null).Distinct();

            return assignedTasks.Where(t => !t.IsSummary && !t.IsNull && !t.IsSubproject).ToList();
        }

        private List<Resource> GetResources(List<Task> tasks)
        {
            IEnumerable<Resource> assignedResources = tasks.SelectMany(t => t.ResourceAssignments).Cast<ResourceAssignment>().Select(ra => ra?.Resource?.GetPublicResource());

            // Keeps public work resources that are summaries, once each.
            return assignedResources.Where(r => r != null && r.IsSummary && r.IsWork()).Distinct().ToList();
        }

        internal ResourceAssignment GetAssignment(ResourceAssignment ra)
        {
            ResourceAssignment newRa = new ResourceAssignment(ra.ParentFile, ra.Task, ra.Resource.GetPublicResource());
            // Units go from percent to a fraction here, so 50% becomes 0.5 for the peak units, and
            // they are restored to percent for Units.
            decimal units = ra.Units.Percent/100m;

            newRa.SetCalendar();
            newRa.Start = new MPPDate(ra.ParentFile, ra.Task.LevelingStart);
            newRa.Finish = new MPPDate(ra.ParentFile, ra.Task.LevelingFinish);
            newRa.Units = new MPPPercent(ra.ParentFile, units * 100m);
            newRa.AssignmentPeakUnits = units;
            newRa.TPDList = new AssignmentTPDCollection(newRa);
            newRa.SetWork();

            return newRa;
        }
    }
}
