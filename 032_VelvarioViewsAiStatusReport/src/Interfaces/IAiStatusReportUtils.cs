/*
 * Declares two host queries: the editor flag and the user's email.
 */
namespace Velvario.Views.AiStatusReport.Interfaces
{
    public interface IAiStatusReportUtils
    {
        bool IsEditor();

        string GetCurrentUserEmail();
    }
}
