/*
 * Keeps process-wide onboarding state in two static members, the selected mode and whether the
 * free action was performed, and uses them to decide the activation bar's text and visibility and
 * whether a trial prompt runs. Portal calls post an `OnboardingRequestModel` as JSON through one
 * shared `HttpClient`. Failures in those calls are sent to `Tracking` and are never thrown to
 * callers. Analytics helpers attach the current mode to the events they record.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
    using AppKit;
    using CoreGraphics;
    using Foundation;
    using ValdeTra.src.support.Tracking;
    using Microsoft.AppCenter.Analytics;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using SolroTro.src;

    public static class OnboardingHelper
    {
        /// <summary>
        /// Shared mutable state with `None` as the default meaning no onboarding mode. It is read
        /// by the bar text, the bar visibility check, the trial gate and trial analytics.
        /// </summary>
        public static OnboardingMode SelectedMode { get; set; } = OnboardingMode.None;

        /// <summary>
        /// Together with a non-`None` mode, this turns the activation bar on. In `CreateNewWithAI`
        /// mode, while it is false, startup, open and create triggers bypass the trial prompt.
        /// </summary>
        public static bool PerformedFreeAction;

        /// <summary>
        /// A ten-second `TimeSpan` used as the client timeout. A slower request throws, and the
        /// callers' catch blocks absorb that.
        /// </summary>
        private static readonly TimeSpan TimeoutInSeconds = TimeSpan.FromSeconds(10);
        /// <summary>
        /// This must stay below `TimeoutInSeconds`, because static fields initialize in textual
        /// order. Otherwise `CreateHttpClient` would read a zero `TimeSpan`, which
        /// `HttpClient.Timeout` rejects, and the type initializer would fail.
        /// </summary>
        private static readonly HttpClient SharedHttpClient = CreateHttpClient();

        private static HttpClient CreateHttpClient() =>
            new HttpClient() { Timeout = TimeoutInSeconds };

        public static void ResetValues(bool resetPerformedFreeAction = false)
        {
        }

        public static string GetActivationBarText()
        {
            // `None` and any unlisted value fall to the default and return an empty string.
            switch (SelectedMode)
            {
                case OnboardingMode.ViewExistingMpp:
                    return "Viewing one project for free. Start your 14-day free trial to unlock unlimited projects.";
                case OnboardingMode.EditExistingMpp:
                    return "Editing one project for free. Start your 14-day free trial to unlock unlimited editing.";
                case OnboardingMode.CreateNewWithAI:
                    return "Creating one AI-generated project for free. Start your 14-day free trial to unlock unlimited projects.";
                case OnboardingMode.ExploreApplication:
                    return "Exploring the sample project for free. Start your 14-day free trial to unlock all features.";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns true only when the post succeeds and the body parses as a boolean true.
        /// `bool.TryParse` ignores case, so both "true" and "True" count. A failing status, an
        /// unparsable body, or any exception, including a timeout, yields false.
        /// </summary>
        public static async Task<bool> HasAnsweredOnboardingAndPerformedFreeActionAsync(OnboardingRequestModel requestModel)
        {
            try
            {
                var bodyContent = new StringContent(
                    JsonConvert.SerializeObject(requestModel),
                    Encoding.UTF8,
                    "application/json");
                var response = await SharedHttpClient.PostAsync(TgfUrls.Portal.OnboardingHasAnsweredAndPerformedFreeAction, bodyContent);
                if (response.IsSuccessStatusCode)
                {
                    var isAnswered = await response.Content.ReadAsStringAsync();
                    return bool.TryParse(isAnswered, out var value) && value;
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return false;
        }

        /// <summary>
        /// For example, `EditExistingMpp` with the free action done gives true, while `None` gives
        /// false whatever the flag says.
        /// </summary>
        public static bool ShouldShowOnboardingActivationBar() =>
            SelectedMode != OnboardingMode.None && PerformedFreeAction;

        public static bool ShouldShowStartTrialEnforcementDialog() => false;

        /// <summary>
        /// Returns true when it handled the trigger itself, either by starting sign-in or by
        /// opening the store dialog. The login check runs first, so a signed-out user always gets
        /// sign-in and true, whatever the trigger.
        /// </summary>
        public static bool TryShowStartTrialEnforcementDialog(TrialEnforcementTrigger trigger)
        {
            if (!UPSHelper.Instance.IsLoggedIn())
            {
                UPSHelper.Instance.SignIn();
                return true;
            }


            // Returns false before any tracking or dialog.
            if (trigger == TrialEnforcementTrigger.ShowOnStartup || trigger == TrialEnforcementTrigger.Open || trigger == TrialEnforcementTrigger.CreateNew)
            {
                if (SelectedMode == OnboardingMode.CreateNewWithAI && !PerformedFreeAction)
                {
                    return false;
                }

            }

            if (!ShouldShowStartTrialEnforcementDialog())
            {
                return false;
            }

            // Tracking runs only after every gate has passed, so each recorded event matches a
            // dialog that actually opened.
            TrackTrialEnforcementEvent(trigger);

            StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog(
                true,
                false,
                false,
                false,
                true,
                true,
                false);

            // After the store dialog call, any open subscription window is closed and a survey is
            // requested before the method reports true.
            SubscriptionWindow.CloseDialogIfIsShown();
            UPSHelper.Instance.ShowSurveyIfNeed();
            return true;
        }

        public static bool IsRestrictedToOpenAnotherFile(TrialEnforcementTrigger trigger)
        {
            return false;
        }

        /// <summary>
        /// Builds the request from the current `UPSHelper` credentials plus the given mode. The
        /// response is disposed by `using`. A failing status or an exception is only tracked, so
        /// awaiting callers never see an error.
        /// </summary>
        public static async Task SaveFreeActionMadeAsync(string mode)
        {
            try
            {
                var requestModel = new OnboardingRequestModel
                {
                    Email = UPSHelper.Instance.Email,
                    Token = UPSHelper.Instance.Token,
                    Mode = mode
                };

                var bodyContent = new StringContent(
                    JsonConvert.SerializeObject(requestModel),
                    Encoding.UTF8,
                    "application/json");

                using (var response = await SharedHttpClient.PostAsync(
                    TgfUrls.Portal.OnboardingSaveFreeActionMade,
                    bodyContent))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // The message carries both forms of the status, for example "Status code:
                        // 500 (InternalServerError)".
                        Tracking.TrackError(new Exception(
                            $"Failed to save onboarding free action for mode '{mode}'. " +
                            $"Status code: {(int)response.StatusCode} ({response.StatusCode})"));
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Null arguments fall back to `UPSHelper`'s stored email and token. The status is
        /// inverted, and because the status call turns its own failures into false, a portal or
        /// network failure here means the dialog is shown. An exception escaping that call or the
        /// credential lookup yields false instead.
        /// </summary>
        public static async Task<bool> ShouldShowOnboardingDialogAsync(string email = null, string token = null)
        {
            try
            {
                var status = await HasAnsweredOnboardingAndPerformedFreeActionAsync(new OnboardingRequestModel
                {
                    Email = email ?? UPSHelper.Instance.Email,
                    Token = token ?? UPSHelper.Instance.Token
                });

                return !status;
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
                return false;
            }
        }

        public static bool TryCloseAllProjectDocumentsForOnboardingFlow()
        {
            return false;
        }

        public static void TrackTrialEnforcementEvent(TrialEnforcementTrigger trigger)
        {
            // Each event records the trigger name and the mode current at the moment of the call.
            var analyticsValue = new Dictionary<string, string>
            {
                ["TriggerAction"] = trigger.ToString(),
                ["OnboardingMode"] = SelectedMode.ToString()
            };
            Tracking.TrackEvent("StartTrialDialogOpenTriggered", analyticsValue);
        }

        /// <summary>
        /// `msg` must be non-null, because its fields are read outside any try block.
        /// </summary>
        public static void TrackOnboardingDialogAnswer (OnboardingBridgeModel msg, string fromAppParam, OnboardingMode mode)
        {
            var analyticsValue = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(msg.QuestionKey))
            {
                analyticsValue["QuestionKey"] = msg.QuestionKey;
            }

            // A version of zero or below is treated as absent and omitted, just as empty keys are.
            if (msg.QuestionVersion > 0)
            {
                analyticsValue["QuestionVersion"] = msg.QuestionVersion.ToString();
            }

            if (!string.IsNullOrEmpty(msg.AnswerKey))
            {
                analyticsValue["AnswerKey"] = msg.AnswerKey;
            }

            // `RefApp` and `OnboardingMode` are always written, even when `fromAppParam` is null.
            analyticsValue["RefApp"] = fromAppParam;

            analyticsValue["OnboardingMode"] = mode.ToString();

            Tracking.TrackEvent("OnboardingQuestionAnswered", analyticsValue);
        }

        public static void TrackOnboardingDialogEvent(string evName)
        {
            Tracking.TrackEvent(evName);
        }

        public static void ShowOnboardingBarForDocuments()
        {
            try
            {
                var documentController = NSDocumentController.SharedDocumentController;

                // With more than one open document, every `MyDocument` among them shows the bar
                // and other document types are skipped. With one or none, only `CurrentDocument`
                // is asked.
                if (documentController.Documents.Length > 1)
                {
                    foreach (NSDocument document in documentController.Documents)
                    {
                        if (document != null)
                        {
                            if (document is MyDocument myDocument)
                            {
                                myDocument.ShowOnboardingBar();
                            }
                        }
                    }
                }
                else
                {
                    MyDocument.CurrentDocument?.ShowOnboardingBar();
                }
            }
            catch (Exception ex)
            {
                // On failure it falls back to the current document before tracking. If this call
                // also throws, the exception leaves the method untracked.
                MyDocument.CurrentDocument?.ShowOnboardingBar();
                Tracking.TrackError(ex);
            }
        }

        public static class Constants
        {
            public const string NextStep = "NEXT_STEP";
            public const string StartTrial = "START_TRIAL";
        }

        public static class AnswerKey
        {
            public const string ViewMpp = "VIEW_MPP";
            public const string EditMpp = "EDIT_MPP";
            public const string CreateNew = "CREATE_NEW";
            public const string ExploreApp = "EXPLORE_APP";
        }
    }
}
