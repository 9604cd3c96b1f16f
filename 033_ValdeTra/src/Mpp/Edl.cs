using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Reads the CEdl Var2Data stream on construction and rewrites it at once, so the scroll dates
    /// and visible rows always match the current file; SetData then writes the result back.
    /// </summary>
    internal class Edl : KeyValueBlock
    {
        private const int SCROLL_START = 641728554;
        private const int SCROLL_END = 641728555;
        private const int SCROLL_POSITION = 641728557;
        private const int VISIBLE_ITEMS = 641728565;

        private MPPFile @file;
        private List<int> visible_items = new List<int>();

        public Edl(MPPFile mpp)
        {
            @file = mpp;
            GetData();
        }

        /// <summary>
        /// CEDL data
        /// Stored in CEdl -> Var2Data
        /// </summary>
        private void GetData()
        {
            string dn = "CEdl";
            string name = "Var2Data";
            byte[] data = @file.GetDocumentEntry(2, dn, name);

            GetOldData(data);
            UpdateData();
        }


        /// <summary>
        /// Order matters: VarMeta records the length of the Var2Data just written, so it must come
        /// last.
        /// </summary>
        internal void SetData()
        {
            AddEdlFixedData();

            AddEdlVar2Data();

            // after the var2 data is written, VarMeta needs updated to be the size of the new var2 data
            AddEdlVarMeta();
        }

        private void UpdateData()
        {
            // get the dates once, since they are constant for all items
            DateTime scroll_start = GetDate(SCROLL_START);
            DateTime scroll_end = GetDate(SCROLL_END);
            DateTime scroll_position = GetDate(SCROLL_POSITION);

            // move days by the difference
            TimeSpan date_diff = @file.ProjectHeader.StartDate.Date.Subtract(scroll_position.Date.AddDays(-3));

            // rewrite the date blocks to match up with the new MPP
            SetDate(SCROLL_START, scroll_start, date_diff);
            SetDate(SCROLL_END, scroll_end, date_diff);
            SetDate(SCROLL_POSITION, scroll_position, date_diff);

            UpdateVisbleItems();

            // New ids replace the old id block, four bytes each, so the key holds only the
            // current visible rows.
            byte[] new_ids = new byte[visible_items.Count * 4];
            int pos = 0;
            foreach (int id in visible_items)
            {
                MPPUtility.setInt(new_ids, pos, id);
                pos += 4;
            }
            SetKey(VISIBLE_ITEMS, new_ids);

            // now rewrite the entire new structure
            SetNewData();
        }

        private DateTime GetDate(int id)
        {
            return MPPUtility.getAvailDate(GetKey(id), 0);
        }
        private void SetDate(int id, DateTime date, TimeSpan date_diff)
        {
            // the date takes the first 4 bytes
            byte[] data = new byte[4];
            MPPUtility.setAvailDate(data, 0, date.Add(date_diff));
            SetKey(id, data);
        }
        private void UpdateVisbleItems()
        {
            visible_items.Clear();

            // Assignment rows are listed under their owner only in the two usage views.
            bool apply_to_resource = @file.defaultView.ScreenType == ScreenTypes.TASK_USAGE || @file.defaultView.ScreenType == ScreenTypes.RESOURCE_USAGE;

            if (@file.defaultView.ItemsType == ClassType.TASK)
            {
                List<Task> items_out = @file.defaultView.GetVisibleTasks();
                foreach (Task t in items_out)
                {
                    visible_items.Add(t.UniqueID);

                    // visibility is heirarchical
                    if (apply_to_resource)
                    {
                        foreach (ResourceAssignment ra in t.ResourceAssignments)
                            visible_items.Add(ra.AssignmentUniqueID);
                    }
                }
            }
            else
            {
                if (apply_to_resource)
                {
                    if (@file.AllResourceAssignments.Any(ra => ((ResourceAssignment)ra).Resource == null))
                        visible_items.Add(-65535);

                    // need the unassigned tasks as well
                    if (!@file.UnassignedCollapsed)
                    {
                        foreach (ResourceAssignment ra in @file.AllResourceAssignments)
                            if (ra.Resource == null)
                                visible_items.Add(ra.AssignmentUniqueID);
                    }
                }

                List<Resource> items_out = @file.defaultView.GetVisibleResources();
                foreach (Resource r in items_out)
                {
                    visible_items.Add(r.UniqueID);

                    // do not process if collapsed
                    if (apply_to_resource && !r.CollapsedInResourceUsage)
                    {
                        foreach (ResourceAssignment ra in r.ResourceAssignments)
                            visible_items.Add(ra.AssignmentUniqueID);
                    }
                }
            }
        }
        internal void AddEdlVar2Data()
        {
            string dn = "CEdl";
            string name = "Var2Data";
            @file.SetDocumentEntry(2, dn, name, new_data);
        }
        internal void AddEdlFixedData()
        {
            string dn = "CEdl";
            string name = "FixedData";
            byte[] data = @file.GetDocumentEntry(2, dn, name);
            // offset 128 is a single byte - the filter id which is usually 0

            int access_id = 0;
            // When several filters share the default name, the last match wins; with no match the
            // byte stays 0.
            if (@file.DefaultFilterName != string.Empty)
            {
                foreach (Filter filter in @file.formatFile.Filters)
                {
                    if (@file.DefaultFilterName == filter.Name)
                        access_id = filter.ID;
                }
            }

            // The id is cast to a byte, so only ids 0 to 255 keep their value.
            MPPUtility.setByte(data, 128, (byte)access_id);
            @file.SetDocumentEntry(2, dn, name, data);
        }
        internal void AddEdlVarMeta()
        {
            string dn = "CEdl";
            string name = "VarMeta";

            byte[] data = @file.GetDocumentEntry(2, dn, name);
            // Offset 20 of VarMeta holds the Var2Data length and must equal new_data.Length.
            MPPUtility.setInt(data, 20, new_data.Length);
            @file.SetDocumentEntry(2, dn, name, data);
        }
    }
}
