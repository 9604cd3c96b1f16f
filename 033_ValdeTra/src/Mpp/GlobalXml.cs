/*
 * Holds the calendars, filters, groups, tables, views and custom reports taken from an MPPFile.
 * The constructor starts with empty collections and Empty set to true. Init then fills them from a
 * file, can reset their IDs, and widens columns in the resource usage view. Calendars, groups,
 * tables and views are the file's own collection references. Filters and reports are new lists, so
 * changes to those lists stay here.
 */
using System.Linq;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using System.IO;
using ValdeTra.src.mpp;
using System.Collections.Generic;
using ValdeTra;

namespace ValdeTra.Mpp
{
    public class GlobalXml
    {
        private readonly SortedList _List;
        private ArrayList _Calendars;
        private ArrayList _Filters;
        private ArrayList _Groups;
        private ArrayList _Tables;
        private Dictionary<string, ViewData> _Views;
        private List<Report> _CustomReports;

        /// <summary>
        /// Stays true until Init has taken data from a file.
        /// </summary>
        public bool Empty;

        public ArrayList Calendars => _Calendars;
        public ArrayList Filters => _Filters;
        public ArrayList Groups => _Groups;
        public ArrayList Tables => _Tables;
        public Dictionary<string, ViewData> Views => _Views;
        public List<Report> CustomReports => _CustomReports;

        /// <summary>
		/// Create all the new object filters/tables data.
		/// </summary>
		public GlobalXml()
        {
            _Calendars = new ArrayList();
            _Filters = new ArrayList();
            _Groups = new ArrayList();
            _Tables = new ArrayList();
            _Views = new Dictionary<string, ViewData>();
            _CustomReports = new List<Report>();

            Empty = true;
        }

        public void Init(MPPFile file, bool resetIds = true)
        {
            _Calendars = file.BaseCalendars;
            // Each element is cast to Filter, so an element of another type throws here.
            _Filters = new ArrayList(file.Filters.Where(f => !((Filter)f).ToRemove).ToList()); // leave out filters marked for removal
            _Groups = file.Groups;
            _Tables = file.Tables;
            _Views = file.Views;
            _CustomReports = file.CustomReports.ToList();
            Empty = false;

            // IDs are reset before the width pass, which only touches Column widths.
            if (resetIds)
                SetIDS();

            SetWidthForResourceNameColumnInResourceUsage(_Views, file);
        }

        /// <summary>
        /// Places the held collections on a new MPPFile. The reports are copied into that file's
        /// own CustomReports list rather than replacing it.
        /// </summary>
        public void Save(Stream stream)
        {
            MPPFile file = new MPPFile();
            file.BaseCalendars = _Calendars;
            file.Filters = _Filters;
            file.Groups = _Groups;
            file.Tables = _Tables;
            file.Views = _Views;

            file.CustomReports.Clear();
            file.CustomReports.AddRange(_CustomReports);
        }

        public void SetWidthForResourceNameColumnInResourceUsage(Dictionary<string, ViewData> views, MPPFile file)
        {
            foreach (var view in views)
            {
                // A view is matched by comparing its dictionary key with the text the file's
                // language dictionary gives for "kView_Resource_Usage".
                if (view.Key.Equals(file.Lang.HPVDictionary["kView_Resource_Usage"].ToString()))
                {
                    ViewData viewData = view.Value;

                    Table table = viewData.Table;
                    if(table != null)
                    {
                        foreach (Column col in table.Columns)
                        {
                            // Only columns whose FieldType is 1 are set to width 32. All other
                            // columns keep their width.
                            if (col.FieldType == 1)
                                col.Width = 32;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Sets the ID of every view, table, group, filter and report to -1. Calendars also get ID
        /// -1, plus a UniqueID counted up from 1000 in list order. For example, three calendars get
        /// 1000, 1001 and 1002.
        /// </summary>
        private void SetIDS()
        {
            int calenderId = 1000;
            foreach (ViewData view in Views.Values)
            {
                view.ID = -1;
            }

            foreach (MPXCalendar cale in Calendars)
            {
                cale.ID = -1;
                cale.UniqueID = calenderId;
                calenderId++;
            }

            foreach (Table table in Tables)
            {
                table.ID = -1;
            }

            foreach (Group group in Groups)
            {
                group.ID = -1;
            }

            foreach (Filter filter in Filters)
            {
                filter.ID = -1;
            }

            foreach (Report report in CustomReports)
            {
                report.Id = -1;
            }
        }

    }
}
