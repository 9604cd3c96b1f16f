/*
 * Builds one time column of the resource usage cache as a Hashtable, looked up by the row's own
 * object. Each resource that is not null gets one entry per assignment, holding that assignment's
 * duration over the interval scaled by its peak units. The resource itself gets an entry for the
 * total, flagged when any assignment or the resource's own time-phased data is overallocated. Each
 * unassigned task gets its own entry, and those entries are summed under the string key
 * "Unassigned".
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Screens;
using Velvario.HPV_Solo.Screens.Task_Usage;

namespace Velvario.HPV_Solo.Screens.Resource_Usage
{
    /// <summary>
    /// The resource usage column cache: each assignment's value, summed per resource, and the
    /// tasks without assignments summed under the "Unassigned" key.
    /// </summary>
    public class RUCachedColumns : TUCachedColumns
    {
        public RUCachedColumns(MPPFile mFile, ScreenControl _Screen) : base(mFile, _Screen)
        {
        }

        public override Hashtable CreateColumn(DateTime start, DateTime finish)
        {
            Hashtable column = new Hashtable();
            foreach (Resource res in mFile.AllResources)
            {
                if (res.IsNull)
                    continue;
                MPXDuration total = new MPXDuration(0, 1);
                total.Overallocated = false;
                if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                    total.ResourceMaterialLabel = " ";
                foreach (ResourceAssignment ass in res.ResourceAssignments)
                {
                    MPXDuration dur = ass.TPDList.GetDurationForInterval(start, finish, false);
                    if (ass.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                        dur.ResourceMaterialLabel = " ";
                    // Scaling by peak units: a duration of 8 at peak units 0.5 stores 4, and the
                    // resource total grows by 4.
                    dur.Duration *= (double)ass.AssignmentPeakUnits;
                    column.Add(ass, dur);
                    total.Duration += dur.Duration;
                    // The total takes the type of the last assignment read; with no assignments it
                    // keeps what its constructor set.
                    total.Type = dur.Type;
                    if (dur.Overallocated)
                        total.Overallocated = true;
                }
                // With no overallocated assignment the resource's own time-phased data decides.
                if (!total.Overallocated)
                    total.Overallocated = res.TPDList.GetIntervalOverallocation(start, finish);
                // Hashtable.Add throws on a key that is already present, so if a resource comes up
                // twice, the first total stays.
                if (!column.Contains(res))
                    column.Add(res, total);
            }
            MPXDuration unassigned = new MPXDuration(0, 0);
            column.Add("Unassigned", unassigned);
            foreach (Task t in mFile.AllTasks)
            {
                if (t.Unassigned)
                {
                    MPXDuration dur = t.TPDList.GetDurationForInterval(start, finish, false);
                    column.Add(t, dur);
                    unassigned.Duration += dur.Duration;
                    unassigned.Type = dur.Type;
                }
            }
            return column;
        }
    }
}
