/*
 * Declares the host's store of saved reports: list, save, delete, rename and replace content, with
 * every call after saving taking the report's id string.
 */
using System.Collections.Generic;
using Velvario.Views.AiStatusReport.Models;

namespace Velvario.Views.AiStatusReport.Interfaces
{
    /// <summary>
    /// The reports saved with the open project.
    /// </summary>
    public interface IAiStatusReportHistory
    {
        IEnumerable<AiSavedReport> GetSavedReports();

        AiSavedReport SaveReport(AiSavedReport report);

        void DeleteReport(string id);

        void RenameReport(string id, string newName);

        void UpdateReportContent(string id, string content);
    }
}
