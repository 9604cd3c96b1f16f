using System;
using System.Collections.Generic;
using System.Linq;
using CylaNex.SharedModels.Models.ReportDefinition;
using ValdeTra.src.mpp;

namespace ValdeTra.src.support.Collections
{
    /// <summary>
    /// The visual reports of a project, in the order they were added; each is known by its Guid
    /// and shown by its title.
    /// </summary>
    public class ReportsCollection : List<ReportDefinition>
    {
        internal static ReportsCollection Build(ReportsMppData mppData)
        {
            ReportsCollection reports = new ReportsCollection();
            if (mppData.Reports != null)
            {
                reports.AddRange(mppData.Reports.Where(r => r != null));
            }
            return reports;
        }

        public ReportDefinition GetReport(Guid guid)
        {
            return this.FirstOrDefault(r => r.Guid == guid);
        }

        /// <summary>
        /// Adds the report, or puts it in the place of the one with the same Guid.
        /// </summary>
        public void AddReport(ReportDefinition report)
        {
            int index = FindIndex(r => r.Guid == report.Guid);
            if (index >= 0)
                this[index] = report;
            else
                Add(report);
        }

        public void RemoveReport(Guid guid)
        {
            RemoveAll(r => r.Guid == guid);
        }

        public bool Exists(string title)
        {
            return this.Any(r => r.Title == title);
        }
    }
}
