/*
 * Builds and caches, for each time interval, a table that maps every task and resource assignment
 * on the screen to its usage duration in that interval. GetColumn looks the interval up by its
 * start date in ColumnsCache and calls CreateColumn only on a miss, so each column is built once
 * and then reused. GetDuration is the per-cell lookup built on top of that cache. CreateColumn
 * rolls assignment and unassigned-task durations up through each task's parent chain in the active
 * view. Dispose clears every cached column and then the cache itself.
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Screens;


namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    public class TUCachedColumns : IDisposable
    {
        public MPPFile mFile;
        protected ScreenControl Screen;
      
        public TUCachedColumns(MPPFile mFile, ScreenControl _Screen)
        {
            this.mFile = mFile;
            Screen = _Screen;
        }

        /// <summary>
        /// The key is the interval start alone, so a second request with the same start but a
        /// different finish gets the column that was built for the first finish.
        /// </summary>
        public SortedList ColumnsCache = new SortedList();

        public Hashtable GetColumn(DateTime start, DateTime finish)
        {   
	
	        // A missing start returns null here, which is the signal to build and store a new
	        // column.
	        Hashtable column=(Hashtable)ColumnsCache[start];
	        if (column==null) 
	        {
		        column=CreateColumn(start, finish);
		        ColumnsCache[start]=column;
	        }
	        return column;
        }

        /// <summary>
        /// Every task in Screen.AllTasks first gets a zero entry. Each assignment then gets its own
        /// entry, and work durations are added to its task and to that task's ancestors. The keys
        /// mix Task and ResourceAssignment objects in one table.
        /// </summary>
        public virtual Hashtable CreateColumn(DateTime start, DateTime finish)
        {
            
            Hashtable column = new Hashtable();
            foreach (Task tarea in Screen.AllTasks)
            {
                column.Add(tarea, new MPXDuration((int)0, 1));
                if (!tarea.Unassigned)
                {
                    foreach (ResourceAssignment ass in tarea.ResourceAssignments)
                    {
                        if (ass != null && ass.Task == tarea && ass.Resource != null)
                        {
                            MPXDuration dur;
                            dur = ass.TPDList.GetDurationForInterval(start, finish, false);
                            //----MATERIAL----
                            if (ass.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                                dur.ResourceMaterialLabel = " ";
                            // The duration is scaled by peak units. For example, 8 hours in the
                            // interval at peak units 0.5 is stored as 4 hours.
                            dur.Duration *= (double)ass.AssignmentPeakUnits;
                            column.Add(ass, dur);
                            // Only work resources feed task rows. The walk starts at tarea itself,
                            // so the task's own row also receives the sum.
                            if (ass.Resource != null && ass.Resource.IsWork())    //task duration field should be accurate. It is not summed up task usage value
                            {                                       //because of rounding errors
                                Task t = tarea;
                                while (t != null)
                                {
                                    // An ancestor not reached yet gets a zero entry first, so the
                                    // cast and add below always find a value.
                                    if (!column.Contains(t))
                                    {
                                        column.Add(t, new MPXDuration(0, 1));
                                    }
                                    // A task whose IsActive flag differs from the assignment's
                                    // task keeps its entry but receives nothing. The walk still
                                    // climbs past it to higher parents.
                                    if (!t.IsActive == ass.Task.IsActive)
                                    {
                                        // Parents are looked up by the active view's name, so the
                                        // roll-up follows that view's hierarchy. A null parent
                                        // ends the loop.
                                        t = (Task)t.ParentItem[AlveTra.Global.app.activeView.View.Name];
                                        continue;
                                    }
                                    MPXDuration fd = (MPXDuration)column[t];
                                    fd.Duration += dur.Duration;
                                    // Type is overwritten by each added duration, so the last
                                    // contribution decides it.
                                    fd.Type = dur.Type;

                                    
                                    t = (Task)t.ParentItem[AlveTra.Global.app.activeView.View.Name];
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An unassigned task uses its own timephased data. That duration is added onto
                    // the entry already present for it, or stored as a new entry if there is none.
                    MPXDuration dur = tarea.TPDList.GetDurationForInterval(start, finish, false);
                    if (!column.Contains(tarea))
                        column.Add(tarea, dur);
                    else
                    {
                        MPXDuration fd = (MPXDuration)column[tarea];
                        fd.Duration += dur.Duration;
                        fd.Type = dur.Type;
                    }
                    // The walk starts at the parent because tarea was already credited just above.
                    Task t = (Task)tarea.ParentItem[AlveTra.Global.app.activeView.View.Name];
                    while (t != null)
                    {
                        if (!column.Contains(t))
                        {
                            column.Add(t, new MPXDuration(0, 1));
                        }
                        if (!t.IsActive == tarea.IsActive)
                        {
                            t = (Task)t.ParentItem[AlveTra.Global.app.activeView.View.Name];
                            continue;
                        }
                        MPXDuration fd = (MPXDuration)column[t];
                        fd.Duration += dur.Duration;
                        fd.Type = dur.Type;
                        t = (Task)t.ParentItem[AlveTra.Global.app.activeView.View.Name];
                    }
                }
            }

            return column;
        }

        public MPXDuration GetDuration(object TaskOrAssignment, DateTime start, DateTime finish)
        {   
	        // Goes through the cache, so the first call for a given start builds the whole column
	        // for every task and assignment.
	        return (MPXDuration)GetColumn(start, finish)[TaskOrAssignment];
        }

        public void Dispose()
        {
            // Each column is cleared before the cache is, which empties the tables even if other
            // code still holds references to them.
            foreach (Hashtable ht in ColumnsCache.Values)
            {
                ht.Clear();
            }
            ColumnsCache.Clear();
        }
    }
}
