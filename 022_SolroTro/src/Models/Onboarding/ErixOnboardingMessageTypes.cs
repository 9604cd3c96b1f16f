/*
 * String message types for onboarding messaging: the app being loaded, the start, completion and
 * error of generation, and a request type and a result type for each of the documentation and
 * template pickers.
 */
namespace SolroTro.src.Models.Onboarding
{
    public static class ErixOnboardingMessageTypes
    {
        public const string AppLoaded = "app_loaded";
        public const string GenerationStarted = "generation_started";
        public const string GenerationCompleted = "generation_completed";
        public const string GenerationError = "generation_error";
        public const string ProjectDocumentationPickerRequested = "project_documentation_picker_requested";
        public const string ProjectTemplatePickerRequested = "project_template_picker_requested";
        public const string ProjectDocumentationPickerResult = "project_documentation_picker_result";
        public const string ProjectTemplatePickerResult = "project_template_picker_result";
    }
}
