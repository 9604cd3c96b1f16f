namespace Velvario.ProjectMac.Dialogs.TGF
{
    using System;
    using Newtonsoft.Json;
    using SolroTro.src;

    /// <summary>
    /// The onboarding questions of the portal. The page posts each step to the "onboarding"
    /// message handler as an OnboardingBridgeModel: an answer names the chosen OnboardingMode,
    /// NEXT_STEP goes on to the page in Url, START_TRIAL hands over to the store dialog.
    /// </summary>
    public class OnboardingDialog : HtmlDialogHostWK
    {
        public const string MessageHandlerName = "onboarding";

        public OnboardingDialog() : base(TgfUrls.Portal.Onboarding + "?" + FromAppParam)
        {
            SetAuthCookies = true;
            Size = new CoreGraphics.CGSize(800, 600);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            GetWebView().Configuration.UserContentController.AddScriptMessageHandler(new OnboardingScriptMessageHandler(this), MessageHandlerName);
        }

        internal void OnBridgeMessageReceived(string json)
        {
            var message = JsonConvert.DeserializeObject<OnboardingBridgeModel>(json);
            if (message == null)
            {
                return;
            }

            OnboardingMode mode;
            if (Enum.TryParse(message.AnswerKey, true, out mode))
            {
                OnboardingHelper.SelectedMode = mode;
            }
            OnboardingHelper.TrackOnboardingDialogAnswer(message, FromAppParam, OnboardingHelper.SelectedMode);

            if (message.Type == OnboardingHelper.Constants.NextStep && !string.IsNullOrEmpty(message.Url))
            {
                Url = message.Url;
                NavigateToUrl();
            }
            else if (message.Type == OnboardingHelper.Constants.StartTrial)
            {
                Close();
                StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog(fromOnboarding: true);
            }
        }
    }
}
