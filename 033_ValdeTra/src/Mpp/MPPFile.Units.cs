namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Re-expresses the tasks' durations and the tasks', resources' and assignments' work in
        /// the units the options now name; elapsed and percent durations keep theirs. When the
        /// hours per day, week or month changed, every value is worked out again from its stored
        /// length, so 16 hours read 2 days on an 8 hour day and 4 days on a 4 hour day.
        /// </summary>
        public void UpdateUnits(bool durationChanged, bool workChanged, bool workingDayChanged)
        {
            if (!durationChanged && !workChanged && !workingDayChanged)
                return;
            foreach (Task task in AllTasks)
            {
                if (durationChanged || workingDayChanged)
                {
                    UpdateUnits(task.Duration, workingDayChanged);
                    UpdateUnits(task.ActualDuration, workingDayChanged);
                    UpdateUnits(task.RemainingDuration, workingDayChanged);
                    UpdateUnits(task.BaselineDuration, workingDayChanged);
                }
                if (workChanged || workingDayChanged)
                {
                    UpdateUnits(task.Work, workingDayChanged);
                    UpdateUnits(task.ActualWork, workingDayChanged);
                    UpdateUnits(task.RemainingWork, workingDayChanged);
                    UpdateUnits(task.BaselineWork, workingDayChanged);
                }
            }
            if (!workChanged && !workingDayChanged)
                return;
            foreach (Resource resource in AllResources)
            {
                UpdateUnits(resource.Work, workingDayChanged);
                UpdateUnits(resource.ActualWork, workingDayChanged);
                UpdateUnits(resource.RemainingWork, workingDayChanged);
                UpdateUnits(resource.BaselineWork, workingDayChanged);
            }
            foreach (ResourceAssignment assignment in AllResourceAssignments)
            {
                UpdateUnits(assignment.Work, workingDayChanged);
                UpdateUnits(assignment.ActualWork, workingDayChanged);
                UpdateUnits(assignment.RemainingWork, workingDayChanged);
                UpdateUnits(assignment.BaselineWork, workingDayChanged);
            }
        }

        private static void UpdateUnits(MPPDuration duration, bool recompute)
        {
            if (duration == null || duration.IsElapsed() || duration.Type == TimeUnitsEnum.PERCENT)
                return;
            duration.UpdateUnits();
            if (recompute)
                duration.Update();
        }

        private static void UpdateUnits(MPPWork work, bool recompute)
        {
            if (work == null)
                return;
            work.UpdateUnits();
            if (recompute)
                work.Update();
        }
    }
}
