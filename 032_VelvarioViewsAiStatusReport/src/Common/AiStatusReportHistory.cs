/*
 * Keeps a project's saved AI status reports in the MPP file's own report store. It converts field
 * by field between the page's AiSavedReport and the stored AiStatusReportEntry, where Title maps
 * to Name. Every operation goes through Entries, which creates the store on first use and then
 * works on the list GetReports returns. Saving matches on Id to replace or append, while rename
 * and content edits look the entry up and stamp LastModifiedAt. SetMppFile points all later calls
 * at another file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.support.AiStatusReport;
using Velvario.Views.AiStatusReport.Models;
using StoredHistory = ValdeTra.support.AiStatusReport.AiStatusReportHistory;

namespace Velvario.Views.AiStatusReport.Common
{
    /// <summary>
    /// The reports saved with a project, read from and written to the file's own report history,
    /// so they are saved with the file.
    /// </summary>
    public sealed class AiStatusReportHistory
    {
        /// <summary>
        /// May be null. Only GetSavedReports checks for that; every other member reaches Entries
        /// and throws.
        /// </summary>
        MPPFile _file;

        public AiStatusReportHistory(MPPFile file)
        {
            _file = file;
        }

        public void SetMppFile(MPPFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Throws when no file is set.
        /// </summary>
        List<AiStatusReportEntry> Entries
        {
            get
            {
                // The store is created lazily and bound to this file, so even a plain read such as
                // GetSavedReports leaves a store attached to a file that had none.
                if (_file.AiStatusReportHistory == null)
                {
                    _file.AiStatusReportHistory = new StoredHistory(_file);
                }
                return _file.AiStatusReportHistory.GetReports();
            }
        }

        public IEnumerable<AiSavedReport> GetSavedReports()
        {
            if (_file == null)
            {
                return Enumerable.Empty<AiSavedReport>();
            }
            // ToList copies the converted reports at call time, so later saves do not change a
            // result already returned.
            return Entries.Select(ToSavedReport).ToList();
        }

        /// <summary>
        /// A report with the id of one already saved replaces it.
        /// </summary>
        public AiSavedReport SaveReport(AiSavedReport report)
        {
            var entries = Entries;
            var entry = new AiStatusReportEntry
            {
                Id = report.Id,
                Name = report.Title,
                Content = report.Content,
                CreatedAt = report.CreatedAt,
                LastModifiedAt = report.LastModifiedAt,
                Period = report.Period,
                CustomFrom = report.CustomFrom,
                CustomTo = report.CustomTo,
                Sections = report.Sections,
                Length = report.Length,
                AdditionalInstructions = report.AdditionalInstructions,
                Owner = report.Owner
            };
            // Ids compare with string equality, which is ordinal and case-sensitive. Saving id
            // "r1" twice leaves one entry holding the second save's fields.
            var index = entries.FindIndex(e => e.Id == report.Id);
            if (index >= 0)
            {
                entries[index] = entry;
            }
            else
            {
                entries.Add(entry);
            }
            // Returns a new AiSavedReport built from the stored entry, not the object passed in.
            return ToSavedReport(entry);
        }

        public void DeleteReport(string id)
        {
            // Removes every entry with that id. An unknown id removes nothing and does not throw.
            Entries.RemoveAll(e => e.Id == id);
        }

        public void RenameReport(string id, string newName)
        {
            var entry = Find(id);
            entry.Name = newName;
            // Only rename and content edits stamp the time here; SaveReport keeps whatever
            // LastModifiedAt the caller supplied.
            entry.LastModifiedAt = Now();
        }

        public void UpdateReportContent(string id, string content)
        {
            var entry = Find(id);
            entry.Content = content;
            entry.LastModifiedAt = Now();
        }

        AiStatusReportEntry Find(string id)
        {
            // If duplicate ids were stored, only the first match is edited.
            var entry = Entries.FirstOrDefault(e => e.Id == id);
            if (entry == null)
            {
                throw new KeyNotFoundException("No saved report " + id);
            }
            return entry;
        }

        static string Now()
        {
            // Local time to the minute on a 24-hour clock, with no seconds or time zone.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        static AiSavedReport ToSavedReport(AiStatusReportEntry entry)
        {
            return new AiSavedReport
            {
                Id = entry.Id,
                Title = entry.Name,
                Content = entry.Content,
                CreatedAt = entry.CreatedAt,
                LastModifiedAt = entry.LastModifiedAt,
                Period = entry.Period,
                CustomFrom = entry.CustomFrom,
                CustomTo = entry.CustomTo,
                Sections = entry.Sections,
                Length = entry.Length,
                AdditionalInstructions = entry.AdditionalInstructions,
                Owner = entry.Owner
            };
        }
    }
}
