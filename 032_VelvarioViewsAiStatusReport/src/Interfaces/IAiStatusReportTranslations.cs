/*
 * Declares the host's language and its text lookup by key.
 */
namespace Velvario.Views.AiStatusReport.Interfaces
{
    public interface IAiStatusReportTranslations
    {
        string GetLanguage();

        string GetTranslationByKey(string key);
    }
}
