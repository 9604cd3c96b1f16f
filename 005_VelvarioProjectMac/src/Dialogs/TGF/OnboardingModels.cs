/*
 * Holds plain data carriers. `OnboardingBridgeModel` supplies the question, version and answer
 * fields that answer analytics read, and `OnboardingRequestModel` is serialized as JSON for portal
 * onboarding requests.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class OnboardingBridgeModel
    {
        public string Type { get; set; }

        public string Url { get; set; }

        public string AnswerKey { get; set; }

        public string QuestionKey { get; set; }

        public int QuestionVersion { get; set; }
    }

    public class OnboardingRequestModel
    {
        public string Email { get; set; }

        public string Token { get; set; }

        public string Mode { get; set; }
    }
}
