namespace Velvario.Views.AiStatusReport.Models
{
    /// <summary>
    /// Where the view loads its page from: the app's embedded copy, or a local development server.
    /// </summary>
    public enum AiStatusReportDebugMode
    {
        None,
        LocalDevServer
    }
}
