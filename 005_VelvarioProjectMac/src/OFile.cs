/*
 * Gives one interface for listing, adding, renaming and deleting views, calendars, filters,
 * tables, groups and custom reports, either in one project file (IsXml false, MppFile set) or in
 * the global store reached through MPPFile.Global (IsXml true). The constructor picks the mode,
 * and the members below branch on IsXml. Items added to the global store get ID -1, items added to
 * a project get ID 1 (views get the next free ID), and the listing properties use the ID to leave
 * most negative-ID entries out of a project's lists. Global-mode edits save the global store after
 * each change, and global renames and deletes also adjust the application's current project
 * (LiveMpp). Project-mode deletes of filters, tables and groups put back a matching global item
 * when one exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp;
using AlveTra;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Instances sort by Name through CompareTo, so a list of these files orders by the displayed
    /// file name.
    /// </summary>
    public class OFile : IComparable
    {
        public MPPFile MPPFile;
        /// <summary>
        /// True when the constructor received anything other than an MPPFile, including null;
        /// selects the global-store branch throughout the members below.
        /// </summary>
        public bool IsXml;
        /// <summary>
        /// Display name and sort key: "Global.Xml" in global mode, otherwise the unescaped last
        /// path segment of the project's FileName.
        /// </summary>
        public string Name;
        /// <summary>
        /// Set by the constructor when it receives an MPPFile; in global mode the constructor
        /// leaves it null and members use MPPFile.Global instead.
        /// </summary>
        public MPPFile MppFile;
        /// <summary>
        /// In project mode builds a new list of base calendars whose ID is above zero, so ID 0 and
        /// negative IDs (the ID global calendars get) are left out; for example IDs 0, 1, -1, 2
        /// yield only the calendars with 1 and 2. Global mode returns the global store's list
        /// unfiltered.
        /// </summary>
        public ArrayList Calendars
        {
            get
            {
                var res = new ArrayList();
                if (IsXml)
                {
                    res = MPPFile.Global.Calendars;
                }
                else
                {
                    foreach (MPXCalendar cal in MppFile.BaseCalendars)
                    {
                        if (cal.ID > 0)
                        {
                            res.Add(cal);
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Project mode keeps filters with an ID of zero or more, unlike Calendars, which also
        /// drops ID 0; global mode returns the global list unfiltered.
        /// </summary>
        public ArrayList Filters
        {
            get
            {
                var res = new ArrayList();
                if (IsXml)
                {
                    res = MPPFile.Global.Filters;
                }
                else
                {
                    foreach (Filter filter in MppFile.Filters)
                    {
                        if (filter.ID >= 0)
                        {
                            res.Add(filter);
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Project mode keeps groups with a non-negative ID plus any group with no rows, whatever
        /// its ID. Example: a group with ID -1 and 0 rows is kept, one with ID -1 and 2 rows is
        /// dropped.
        /// </summary>
        public ArrayList Groups
        {
            get
            {
                var res = new ArrayList();
                if (IsXml)
                {
                    res = MPPFile.Global.Groups;
                }
                else
                {
                    foreach (Group group in MppFile.Groups)
                    {
                        if (group.ID >= 0 || group.Rows.Count == 0)
                        {
                            res.Add(group);
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Same ID rule as Filters: project tables with an ID of zero or more; global mode returns
        /// the global list unfiltered.
        /// </summary>
        public ArrayList Tables
        {
            get
            {
                var res = new ArrayList();
                if (IsXml)
                {
                    res = MPPFile.Global.Tables;
                }
                else
                {
                    foreach (Table table in MppFile.Tables)
                    {
                        if (table.ID >= 0)
                        {
                            res.Add(table);
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Project mode copies views with a non-negative ID into a new dictionary; global mode
        /// returns what MPPFile.Global.Views yields, unfiltered.
        /// </summary>
        public Dictionary<string, ViewData> Views
        {
            get
            {
                var res = new Dictionary<string, ViewData>();
                if (IsXml)
                {
                    res = MPPFile.Global.Views;
                }
                else
                {
                    // Keys come from the source dictionary, so they are unique and Add below
                    // cannot hit a duplicate.
                    foreach (var view in MppFile.Views)
                    {
                        if (view.Value.ID >= 0)
                        {
                            res.Add(view.Key, view.Value);
                        }
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// No ID filtering happens here in either mode, so project mode also lists reports whose Id
        /// is negative.
        /// </summary>
        public Report[] CustomReports
        {
            get
            {
                return IsXml ? MPPFile.Global.CustomReports.ToArray() : MppFile.CustomReports.ToArray();
            }
        }

        /// <summary>
        /// Chooses the mode from the argument's runtime type. For a project, Name is the part of
        /// FileName after the last '/', percent-decoded: "/tmp/Sprint%20Plan.mpp" gives index 4 and
        /// Name "Sprint Plan.mpp". A FileName without '/' is used whole, because LastIndexOf
        /// returns -1 and the substring starts at 0.
        /// </summary>
        public OFile(Object file)
        {
            // The is-test is false for null, so a null argument also selects global mode.
            IsXml = !(file is MPPFile);
            if (IsXml)
            {
                Name = "Global.Xml";
            }
            else
            {
                MppFile = (MPPFile)file;
                int index = MppFile.FileName.LastIndexOf("/");
                string name = MppFile.FileName.Substring(index < 0 ? 0 : index + 1);
                // UnescapeDataString turns escapes such as %20 back into characters and leaves
                // text without escapes unchanged.
                Name = Uri.UnescapeDataString(name);
            }
        }
        /// <summary>
        /// True when MppFile is the application's current file (Global.app.mFile), compared with
        /// ==; RenameView uses it to decide whether a global view should be put back into this
        /// project.
        /// </summary>
        private bool IsLive
        {
            get
            {
                return MppFile == Global.app.mFile;
            }
        }

        /// <summary>
        /// The application's current project, or null when no file is current or the current file
        /// is the global one (IsGlobal); global-mode renames and deletes adjust it along with the
        /// store.
        /// </summary>
        private MPPFile LiveMpp
        {
            get
            {
                return (Global.app.mFile != null && !Global.app.mFile.IsGlobal) ? Global.app.mFile : null;
            }
        }

        /// <summary>
        /// Compares Name with the other object's ToString(), which for an OFile is its Name, using
        /// the culture-sensitive string.CompareTo. A null argument throws NullReferenceException at
        /// the ToString call.
        /// </summary>
        public int CompareTo(object obj)
        {
            return Name.CompareTo(obj.ToString());
        }

        /// <summary>
        /// Returns Name, which CompareTo relies on when the other object is an OFile.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        Stream GetGlobalStream()
        {
            return null;
        }

        #region Views
        /// <summary>
        /// Stores a clone of the given view, replacing any view with the same name. Global mode
        /// gives the clone ID -1 and saves. Project mode gives it one more than the highest ID in
        /// the project, computed before the old same-name view is removed, so replacing the view
        /// that holds the top ID still moves up: with IDs 2 and 5 and the view at 5 being replaced,
        /// the clone gets 6.
        /// </summary>
        public void AddView(ViewData oView)
        {
            var view = (ViewData)oView.Clone();
            if (IsXml)
            {
                if (MPPFile.Global.Views.ContainsKey(oView.Name))
                {
                    MPPFile.Global.Views.Remove(oView.Name);
                }
                view.ID = -1;
                MPPFile.Global.Views.Add(view.Name, view);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {

                bool bit = true;
                int nextId = 1;

                // next id after the highest one in use
                foreach (ViewData existing in MppFile.Views.Values)
                {
                    // Negative IDs never raise nextId, so an empty project, or one holding only
                    // negative-ID views, starts at 1.
                    if (nextId <= existing.ID)
                    {
                        nextId = existing.ID + 1;
                    }
                }

                // Drops the view previously stored under this name, so the project keeps one view
                // per name.
                if (MppFile.Views.ContainsKey(oView.Name))
                {
                    MppFile.Views.Remove(oView.Name);
                }


                if (bit)
                {
                    view.ID = nextId;
                    // Binding the clone to this project with SetRel and setting ScreenReconstruct
                    // are the same steps RenameView takes whenever it places a view into a
                    // project.
                    view.SetRel(MppFile);
                    view.ScreenReconstruct = true;
                    MppFile.Views.Add(view.Name, view);
                }
            }
        }

        /// <summary>
        /// Renames a view and keeps the global store, the current project and the per-task and
        /// per-resource style entries in step. Renaming to the current name returns at once. Global
        /// mode re-keys the global entry and saves; project mode re-keys the view in the project
        /// and moves its style exceptions with it.
        /// </summary>
        public void RenameView(ViewData oView, string sNewName)
        {
            if (oView.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                MPPFile.Global.Views.Remove(oView.Name);
                // If the global store already has a key sNewName, Add throws, and by then the old
                // key has already been removed.
                MPPFile.Global.Views.Add(sNewName, oView);
                // Only the current project's entry under the old name is adjusted; a project
                // without such a view is left alone.
                if (LiveMpp != null && LiveMpp.Views.ContainsKey(oView.Name))
                {
                    // A negative ID marks the project's entry as a global copy. It is re-keyed to
                    // the new name, or simply dropped when the project already has a view under
                    // the new name, so that view stays.
                    if (LiveMpp.Views[oView.Name].ID < 0)
                    {
                        if (LiveMpp.Views.ContainsKey(sNewName))
                        {
                            LiveMpp.Views.Remove(oView.Name);
                        }
                        else
                        {
                            LiveMpp.Views.Remove(oView.Name);
                            LiveMpp.Views.Add(sNewName, oView);
                        }
                    }
                    else if (!LiveMpp.Views.ContainsKey(sNewName))
                    {
                        // Here the project's view under the old name has a non-negative ID and
                        // stays. The renamed global view is added next to it under the new name
                        // when that name is free, and bound to the project.
                        LiveMpp.Views.Add(sNewName, oView);
                        oView.SetRel(LiveMpp);
                        oView.ScreenReconstruct = true;
                    }

                }
                // The name changes only after all dictionary work above, which used the old name
                // as the key.
                oView.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                // Removes the old key first. Then, if this is the open project and the global
                // store has a view under the old name, that global view is put back into the
                // project under that name, so the project again holds the global view once its own
                // copy is renamed away.
                MppFile.Views.Remove(oView.Name);
                if (IsLive && MPPFile.Global.Views.ContainsKey(oView.Name))
                {
                    var v = MPPFile.Global.Views[oView.Name];
                    MppFile.Views.Add(v.Name, v);
                    v.SetRel(MppFile);
                    v.ScreenReconstruct = true;
                }
                // A view already holding the new name in this project is dropped so the add
                // below cannot throw on a duplicate key.
                if (MppFile.Views.ContainsKey(sNewName))
                {
                    MppFile.Views.Remove(sNewName);
                }
                // Must run while oView.Name still holds the old name, since that value is the key
                // moved from.
                MoveExceptions(oView.Name, sNewName);
                oView.Name = sNewName;
                MppFile.Views.Add(oView.Name, oView);
            }
        }

        /// <summary>
        /// Global mode removes the view from the store, saves, and drops the current project's
        /// entry of that name only when its ID is negative, so a project's own view of the same
        /// name survives. Project mode removes by name and, unlike DeleteFilter, DeleteTable and
        /// DeleteGroup, puts nothing back from the global store.
        /// </summary>
        public void DeleteView(ViewData oView)
        {
            if (IsXml)
            {
                MPPFile.Global.Views.Remove(oView.Name);
                MPPFile.Global.Save(GetGlobalStream());
                if (LiveMpp != null && LiveMpp.Views.ContainsKey(oView.Name) && LiveMpp.Views[oView.Name].ID < 0)
                {
                    LiveMpp.Views.Remove(oView.Name);
                }
            }
            else
            {
                MppFile.Views.Remove(oView.Name);
            }
        }

        /// <summary>
        /// Reads the Views listing, so in project mode a name held only by a negative-ID view
        /// counts as absent.
        /// </summary>
        public bool ExistsView(string sName)
        {
            return Views.ContainsKey(sName);
        }

        /// <summary>
        /// Re-keys each task's and each resource's Styles entry from the old view name to the new
        /// one, overwriting any entry the new name already had. An entry stored as null is removed
        /// but not moved, because the null check below cannot tell it apart from a missing entry.
        /// </summary>
        private void MoveExceptions(string oldName, string newName)
        {
            object style;
            foreach (Task task in MppFile.AllTasks)
            {
                // Reset for each task so a style taken from the previous task is never carried
                // over.
                style = null;
                if (task.Styles.ContainsKey(oldName))
                {
                    style = task.Styles[oldName];
                    task.Styles.Remove(oldName);
                }
                if (style != null)
                {
                    if (task.Styles.ContainsKey(newName))
                    {
                        task.Styles[newName] = style;
                    }
                    else
                    {
                        task.Styles.Add(newName, style);
                    }
                }
            }
            foreach (Resource resource in MppFile.AllResources)
            {
                style = null;
                if (resource.Styles.ContainsKey(oldName))
                {
                    style = resource.Styles[oldName];
                    resource.Styles.Remove(oldName);
                }
                if (style != null)
                {
                    if (resource.Styles.ContainsKey(newName))
                    {
                        resource.Styles[newName] = style;
                    }
                    else
                    {
                        resource.Styles.Add(newName, style);
                    }
                }
            }
        }
        #endregion

        #region Calendar
        /// <summary>
        /// Points the passed calendar's ParentFile at the current project (null when none is open
        /// or it is global) before cloning, so the caller's own object is changed too. Then the
        /// first calendar with the same name is replaced by the clone: global mode uses ID -1 and
        /// saves, project mode uses ID 1.
        /// </summary>
        public void AddCalendar(MPXCalendar oCalendar)
        {
            oCalendar.ParentFile = LiveMpp;
            var cal = (MPXCalendar)oCalendar.Clone();
            if (IsXml)
            {
                MPXCalendar calendar = null;
                foreach (MPXCalendar cal1 in MPPFile.Global.Calendars)
                {
                    if (cal1.Name == oCalendar.Name)
                    {
                        calendar = cal1;
                        break;
                    }
                }
                // Only the first same-name calendar found is removed; any later calendar with that
                // name stays in the list.
                if (calendar != null)
                {
                    MPPFile.Global.Calendars.Remove(calendar);
                }
                cal.ID = -1;
                MPPFile.Global.Calendars.Add(cal);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                MPXCalendar calendar = null;
                foreach (MPXCalendar cal1 in MppFile.BaseCalendars)
                {
                    if (cal1.Name == oCalendar.Name)
                    {
                        calendar = cal1;
                        break;
                    }
                }
                if (calendar != null)
                {
                    MppFile.BaseCalendars.Remove(calendar);
                }
                // ID 1 is above zero, so the Calendars listing shows the new calendar.
                cal.ID = 1;
                MppFile.BaseCalendars.Add(cal);
            }
        }

        /// <summary>
        /// Global mode removes the calendar, saves, then also removes that calendar from the
        /// current project when Contains finds it there. Project mode hands deletion to
        /// DeleteBaseCalendar and, when the deleted calendar was the one named in the project
        /// header, shows a localized alert naming it and refreshes the active view.
        /// </summary>
        public void DeleteCalendar(MPXCalendar oCalendar)
        {
            if (IsXml)
            {
                MPPFile.Global.Calendars.Remove(oCalendar);
                MPPFile.Global.Save(GetGlobalStream());
                if (LiveMpp != null && LiveMpp.BaseCalendars.Contains(oCalendar))
                {
                    LiveMpp.BaseCalendars.Remove(oCalendar);

                }
            }
            else
            {
                // Computed before DeleteBaseCalendar runs, so it reflects the header as it stood;
                // the match is by calendar name through Equals.
                var wasProjectCalendar = MppFile.ProjectHeader.Calendar.Equals(oCalendar.Name);
                MppFile.DeleteBaseCalendar(oCalendar);
                if (wasProjectCalendar)
                {
                    // The localized text is passed to string.Format with the calendar name as its
                    // only argument.
                    string msg = Global.lang.HPVDictionary["kFRMOrganizer_Calendar_InUse"].ToString();
                    var nsAlert = new NSAlert { MessageText = string.Format(msg, oCalendar.Name) };
                    // RunModal blocks until the alert is dismissed; only then is the active view
                    // redrawn.
                    nsAlert.RunModal();
                    Global.app.activeView.RefreshScreen(true, false);
                }
            }


        }

        /// <summary>
        /// Renaming to the same name returns at once. Global mode first adjusts the current
        /// project: if it holds this calendar and another calendar there already has the new name,
        /// this one is taken out; if it does not hold it, it is added unless the new name is taken.
        /// Then the name changes and the store is saved. Project mode removes any calendar already
        /// called sNewName before renaming, so the project ends with one calendar of that name.
        /// </summary>
        public void RenameCalendar(MPXCalendar oCalendar, string sNewName)
        {
            if (oCalendar.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                if (LiveMpp != null)
                {
                    if (LiveMpp.BaseCalendars.Contains(oCalendar))
                    {
                        MPXCalendar calendar = null;
                        foreach (MPXCalendar cal in LiveMpp.BaseCalendars)
                        {
                            if (cal.Name == sNewName)
                            {
                                calendar = cal;
                                break;
                            }
                        }
                        if (calendar != null)
                        {
                            LiveMpp.BaseCalendars.Remove(oCalendar);
                        }
                    }
                    else
                    {
                        bool nameTaken = false;
                        foreach (MPXCalendar cal in LiveMpp.BaseCalendars)
                        {
                            if (cal.Name == sNewName)
                            {
                                nameTaken = true;
                                break;
                            }
                        }
                        if (!nameTaken) LiveMpp.BaseCalendars.Add(oCalendar);
                    }
                }
                oCalendar.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                MPXCalendar calendar = null;
                foreach (MPXCalendar cal in MppFile.BaseCalendars)
                {
                    if (cal.Name == sNewName)
                    {
                        calendar = cal;
                        break;
                    }
                }
                if (calendar != null)
                {
                    MppFile.BaseCalendars.Remove(calendar);
                }
                oCalendar.Name = sNewName;
            }
        }

        /// <summary>
        /// Reads the Calendars listing, so in project mode calendars with ID 0 or below are not
        /// found; names compare with ==, which is exact and case-sensitive.
        /// </summary>
        public bool ExistsCalendar(string sName)
        {
            bool flag = false;
            foreach (MPXCalendar cal in Calendars)
            {
                if (cal.Name == sName)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        #endregion

        #region Filters
        /// <summary>
        /// Filters are identified by name and type together, so a task filter and a resource filter
        /// may share a name. The first filter matching both is replaced by the clone, which gets ID
        /// -1 plus a save in global mode, or ID 1 in project mode.
        /// </summary>
        public void AddFilter(Filter oFilter)
        {
            var filter = (Filter)oFilter.Clone();
            if (IsXml)
            {
                Filter filter1 = null;
                foreach (Filter fil in MPPFile.Global.Filters)
                {
                    if (fil.Name == oFilter.Name && fil.Type == oFilter.Type)
                    {
                        filter1 = fil;
                        break;
                    }
                }
                if (filter1 != null)
                {
                    MPPFile.Global.Filters.Remove(filter1);
                }
                filter.ID = -1;
                MPPFile.Global.Filters.Add(filter);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Filter filter1 = null;
                foreach (Filter fil in MppFile.Filters)
                {
                    if (fil.Name == oFilter.Name && fil.Type == oFilter.Type)
                    {
                        filter1 = fil;
                        break;
                    }
                }
                if (filter1 != null)
                {
                    MppFile.Filters.Remove(filter1);
                }
                filter.ID = 1;
                MppFile.Filters.Add(filter);
            }
        }

        public void DeleteFilter(Filter oFilter)
        {
            if (IsXml)
            {
                MPPFile.Global.Filters.Remove(oFilter);
                MPPFile.Global.Save(GetGlobalStream());
                // Only a project that holds this filter, as found by Contains, loses it.
                if (LiveMpp != null && LiveMpp.Filters.Contains(oFilter))
                {
                    LiveMpp.Filters.Remove(oFilter);
                }
            }
            else
            {
                // After removal, the first global filter with the same name and type is added to
                // the project, so deleting a project filter brings back the global one of that
                // name. The global store's object itself is added, not a clone, so it keeps its
                // global ID and the Filters listing hides it when that ID is negative.
                MppFile.Filters.Remove(oFilter);
                Filter filter = null;
                foreach (Filter filter1 in MPPFile.Global.Filters)
                {
                    if (filter1.Name == oFilter.Name && filter1.Type == oFilter.Type)
                    {
                        filter = filter1;
                        break;
                    }
                }
                if (filter != null)
                {
                    MppFile.Filters.Add(filter);
                }
            }
        }

        /// <summary>
        /// Works like RenameCalendar, except a clash means the same name and the same type.
        /// </summary>
        public void RenameFilter(Filter oFilter, string sNewName)
        {
            if (oFilter.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                if (LiveMpp != null)
                {
                    if (LiveMpp.Filters.Contains(oFilter))
                    {
                        Filter filter = null;
                        foreach (Filter filter1 in LiveMpp.Filters)
                        {
                            if (filter1.Name == sNewName && filter1.Type == oFilter.Type)
                            {
                                filter = filter1;
                                break;
                            }
                        }
                        // When the new name and type are already used in the project, the renamed
                        // filter is taken out of it, leaving one filter per name and type.
                        if (filter != null)
                        {
                            LiveMpp.Filters.Remove(oFilter);
                        }
                    }
                    else
                    {
                        bool flag = false;
                        foreach (Filter filter1 in LiveMpp.Filters)
                        {
                            if (filter1.Name == sNewName && filter1.Type == oFilter.Type)
                            {
                                flag = true;
                                break;
                            }
                        }
                        // Added only when the name and type are free, so this step does not create
                        // a second filter of that name and type.
                        if (!flag)
                        {
                            LiveMpp.Filters.Add(oFilter);
                        }
                    }
                }
                oFilter.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Filter filter = null;
                foreach (Filter fil in MppFile.Filters)
                {
                    if (fil.Name == sNewName && fil.Type == oFilter.Type)
                    {
                        filter = fil;
                        break;
                    }
                }
                if (filter != null)
                {
                    MppFile.Filters.Remove(filter);
                }
                oFilter.Name = sNewName;
            }
        }

        /// <summary>
        /// bIsResource true matches only Resource-type filters; false matches every filter whose
        /// type is anything other than Resource. Reads the Filters listing, so project-mode filters
        /// with negative IDs are skipped.
        /// </summary>
        public bool ExistsFilter(string sName, bool bIsResource)
        {
            bool flag = false;
            foreach (Filter filter in Filters)
            {
                if (filter.Name == sName && (filter.Type == ClassType.Resource) == bIsResource)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        #endregion

        #region Table
        /// <summary>
        /// Tables match on name plus ResourceFlag, so a task table and a resource table can share a
        /// name; the replacement and ID rules are those of AddFilter.
        /// </summary>
        public void AddTable(Table oTable)
        {
            var table = (Table)oTable.Clone();
            if (IsXml)
            {
                Table table1 = null;
                foreach (Table tbl in MPPFile.Global.Tables)
                {
                    if (tbl.Name == oTable.Name && tbl.ResourceFlag == oTable.ResourceFlag)
                    {
                        table1 = tbl;
                        break;
                    }
                }
                if (table1 != null)
                {
                    MPPFile.Global.Tables.Remove(table1);
                }
                table.ID = -1;
                MPPFile.Global.Tables.Add(table);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Table table1 = null;
                foreach (Table tbl in MppFile.Tables)
                {
                    if (tbl.Name == oTable.Name && tbl.ResourceFlag == oTable.ResourceFlag)
                    {
                        table1 = tbl;
                        break;
                    }
                }
                if (table1 != null)
                {
                    MppFile.Tables.Remove(table1);
                }
                table.ID = 1;
                MppFile.Tables.Add(table);
            }
        }

        /// <summary>
        /// Follows DeleteFilter: project mode puts back the first global table with the same name
        /// and ResourceFlag, as the global object rather than a clone.
        /// </summary>
        public void DeleteTable(Table oTable)
        {
            if (IsXml)
            {
                MPPFile.Global.Tables.Remove(oTable);
                MPPFile.Global.Save(GetGlobalStream());
                if (LiveMpp != null && LiveMpp.Tables.Contains(oTable))
                {
                    LiveMpp.Tables.Remove(oTable);
                }
            }
            else
            {
                MppFile.Tables.Remove(oTable);
                Table table = null;
                foreach (Table table1 in MPPFile.Global.Tables)
                {
                    if (table1.Name == oTable.Name && table1.ResourceFlag == oTable.ResourceFlag)
                    {
                        table = table1;
                        break;
                    }
                }
                if (table != null)
                {
                    MppFile.Tables.Add(table);
                }
            }
        }

        /// <summary>
        /// Follows RenameFilter, with ResourceFlag in place of Type when deciding whether the new
        /// name clashes.
        /// </summary>
        public void RenameTable(Table oTable, string sNewName)
        {
            if (oTable.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                if (LiveMpp != null)
                {
                    if (LiveMpp.Tables.Contains(oTable))
                    {
                        Table table = null;
                        foreach (Table table1 in LiveMpp.Tables)
                        {
                            if (table1.Name == sNewName && table1.ResourceFlag == oTable.ResourceFlag)
                            {
                                table = table1;
                                break;
                            }
                        }
                        if (table != null)
                        {
                            LiveMpp.Tables.Remove(oTable);
                        }
                    }
                    else
                    {
                        bool flag = false;
                        foreach (Table table1 in LiveMpp.Tables)
                        {
                            if (table1.Name == sNewName && table1.ResourceFlag == oTable.ResourceFlag)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            LiveMpp.Tables.Add(oTable);
                        }
                    }
                }
                oTable.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Table table = null;
                foreach (Table table1 in MppFile.Tables)
                {
                    if (table1.Name == sNewName && table1.ResourceFlag == oTable.ResourceFlag)
                    {
                        table = table1;
                        break;
                    }
                }
                if (table != null)
                {
                    MppFile.Tables.Remove(table);
                }
                oTable.Name = sNewName;
            }
        }

        /// <summary>
        /// Compares ResourceFlag directly with bIsResource, against the Tables listing.
        /// </summary>
        public bool ExistsTable(string sName, bool bIsResource)
        {
            bool flag = false;
            foreach (Table table in Tables)
            {
                if (table.Name == sName && table.ResourceFlag == bIsResource)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        #endregion

        #region Group
        /// <summary>
        /// Groups match on name and Type; the replacement and ID rules are those of AddFilter.
        /// </summary>
        public void AddGroup(Group oGroup)
        {
            var group = (Group)oGroup.Clone();
            if (IsXml)
            {
                Group group1 = null;
                foreach (Group grp in MPPFile.Global.Groups)
                {
                    if (grp.Name == oGroup.Name && grp.Type == oGroup.Type)
                    {
                        group1 = grp;
                        break;
                    }
                }
                if (group1 != null)
                {
                    MPPFile.Global.Groups.Remove(group1);
                }
                group.ID = -1;
                MPPFile.Global.Groups.Add(group);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Group group1 = null;
                foreach (Group grp in MppFile.Groups)
                {
                    if (grp.Name == oGroup.Name && grp.Type == oGroup.Type)
                    {
                        group1 = grp;
                        break;
                    }
                }
                if (group1 != null)
                {
                    MppFile.Groups.Remove(group1);
                }
                group.ID = 1;
                MppFile.Groups.Add(group);
            }
        }

        /// <summary>
        /// Project mode puts back the first global group with the same name and Type after removal.
        /// A restored group with a negative ID and no rows still appears in the Groups listing,
        /// because that listing keeps empty groups.
        /// </summary>
        public void DeleteGroup(Group oGroup)
        {
            if (IsXml)
            {
                MPPFile.Global.Groups.Remove(oGroup);
                MPPFile.Global.Save(GetGlobalStream());
                if (LiveMpp != null && LiveMpp.Groups.Contains(oGroup))
                {
                    LiveMpp.Groups.Remove(oGroup);
                }
            }
            else
            {
                MppFile.Groups.Remove(oGroup);
                Group group = null;
                foreach (Group grp in MPPFile.Global.Groups)
                {
                    if (grp.Name == oGroup.Name && grp.Type == oGroup.Type)
                    {
                        group = grp;
                        break;
                    }
                }
                if (group != null)
                {
                    MppFile.Groups.Add(group);
                }
            }
        }

        /// <summary>
        /// Follows RenameFilter, matching clashes on name and Type.
        /// </summary>
        public void RenameGroup(Group oGroup, string sNewName)
        {
            if (oGroup.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                if (LiveMpp != null)
                {
                    if (LiveMpp.Groups.Contains(oGroup))
                    {
                        Group group = null;
                        foreach (Group grp in LiveMpp.Groups)
                        {
                            if (grp.Name == sNewName && grp.Type == oGroup.Type)
                            {
                                group = grp;
                                break;
                            }
                        }
                        if (group != null)
                        {
                            LiveMpp.Groups.Remove(oGroup);
                        }
                    }
                    else
                    {
                        bool flag = false;
                        foreach (Group grp in LiveMpp.Groups)
                        {
                            if (grp.Name == sNewName && grp.Type == oGroup.Type)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            LiveMpp.Groups.Add(oGroup);
                        }
                    }
                }
                oGroup.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Group group = null;
                foreach (Group grp in MppFile.Groups)
                {
                    if (grp.Name == sNewName && grp.Type == oGroup.Type)
                    {
                        group = grp;
                        break;
                    }
                }
                if (group != null)
                {
                    MppFile.Groups.Remove(group);
                }
                oGroup.Name = sNewName;
            }
        }

        /// <summary>
        /// Like ExistsFilter: false for bIsResource matches any non-Resource type. Reads the Groups
        /// listing, which in project mode includes empty negative-ID groups.
        /// </summary>
        public bool ExistsGroup(string sName, bool bIsResource)
        {
            bool flag = false;
            foreach (Group group in Groups)
            {
                if (group.Name == sName && (group.Type == ClassType.Resource) == bIsResource)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        #endregion

        #region CustomReport
        /// <summary>
        /// Global mode also removes the same report from the current project when Contains finds it
        /// there; project mode only removes it and puts nothing back from the global store.
        /// </summary>
        public void DeleteReport(Report oReport)
        {
            if (IsXml)
            {
                MPPFile.Global.CustomReports.Remove(oReport);
                MPPFile.Global.Save(GetGlobalStream());
                if (LiveMpp != null && LiveMpp.CustomReports.Contains(oReport))
                {
                    LiveMpp.CustomReports.Remove(oReport);
                }
            }
            else
            {
                MppFile.CustomReports.Remove(oReport);
            }
        }

        /// <summary>
        /// Unlike the other renames, global mode never adds the report to the current project; it
        /// only removes it there when the project holds it and another report already has the new
        /// name. Project mode removes any report already named sNewName, then renames.
        /// </summary>
        public void RenameReport(Report oReport, string sNewName)
        {
            if (oReport.Name == sNewName)
            {
                return;
            }
            if (IsXml)
            {
                if (LiveMpp != null && LiveMpp.CustomReports.Contains(oReport))
                {
                    Report c = null;
                    foreach (Report report in LiveMpp.CustomReports)
                    {
                        if (report.Name == sNewName)
                        {
                            c = report;
                            break;
                        }
                    }
                    if (c != null)
                    {
                        LiveMpp.CustomReports.Remove(oReport);
                    }
                }
                oReport.Name = sNewName;
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Report c = null;
                foreach (Report report in MppFile.CustomReports)
                {
                    if (report.Name == sNewName)
                    {
                        c = report;
                        break;
                    }
                }
                if (c != null)
                {
                    MppFile.CustomReports.Remove(c);
                }
                oReport.Name = sNewName;
            }
        }

        /// <summary>
        /// Matches names ignoring case by lowering both with the current culture's rules, so
        /// "Summary" and "SUMMARY" count as the same. Reads CustomReports, which applies no ID
        /// filter in either mode.
        /// </summary>
        public bool ExistsReport(string newName)
        {
            bool exists = false;
            foreach (var r in CustomReports)
            {
                if (r.Name.ToLower() == newName.ToLower())
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// Builds a new Report and fills it with CopyFrom rather than Clone. It then replaces the
        /// first report with exactly the same name, a case-sensitive match unlike ExistsReport. Id
        /// becomes -1 with a save in global mode, or 1 in project mode.
        /// </summary>
        public void AddReport(Report oReport)
        {
            var report = new Report();
            report.CopyFrom(oReport);
            if (IsXml) //if global, delete duplicate default and reassign ID = -1
            {


                Report c = null;
                foreach (Report report1 in MPPFile.Global.CustomReports)
                {
                    if (report1.Name == oReport.Name)
                    {
                        c = report1;
                        break;
                    }
                }
                if (c != null)
                {
                    MPPFile.Global.CustomReports.Remove(c);
                }
                report.Id = -1;
                MPPFile.Global.CustomReports.Add(report);
                MPPFile.Global.Save(GetGlobalStream());
            }
            else
            {
                Report c = null;
                foreach (Report report1 in MppFile.CustomReports)
                {
                    if (report1.Name == oReport.Name)
                    {
                        c = report1;
                        break;
                    }
                }
                if (c != null)
                {
                    MppFile.CustomReports.Remove(c);
                }
                report.Id = 1;
                MppFile.CustomReports.Add(report);

            }

        }
        #endregion
    }
}
