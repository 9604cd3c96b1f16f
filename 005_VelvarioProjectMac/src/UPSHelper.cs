/*
 * Holds the signed-in account's email and token plus the last subscription reply in a singleton
 * created on first access, and turns them into licence, trial, team, division and plan answers for
 * the rest of the app. Credentials and the reply are kept as JSON in user defaults:
 * RefreshInformationFromStorage reads them back during construction, and
 * SignInAndRefreshSubscription, RefreshSubscriptionFromServer and SignOut rewrite or remove them.
 * Assigning SubscriptionResponse recomputes SubscriptionValidate and Divisions, and most query
 * methods only read that cached object. The sign-in, refresh, trial and team-member methods call
 * the portal clients built in the constructor and then call RefreshUI, which repaints registered
 * IRefreshableUPS listeners and the current document on the main queue. A refresh can end in
 * SignOut, which reopens the sign-in dialog, so these flows can nest inside one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AppKit;
using CoreFoundation;
using Foundation;
using JetBrains.Annotations;
using PrinoZa;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac;
using Velvario.ProjectMac.CustomViews.BottomPopupAd;
using Velvario.ProjectMac.CustomViews.ChatWithErixAd;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.TeamScheduling;
using Newtonsoft.Json;
using SolroTro;
using SolroTro.Models;
using SolroTro.Models.Share;
using SolroTro.src;
using SolroTro.src.Errors;
using SolroTro.src.Models;
using SolroTro.src.Models.Share;
using UPSWebSite.Api.Models;
using Task = System.Threading.Tasks.Task;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Account helper that also acts as the app's AbstractUserInformationProvider, exposing email,
    /// token, tracking id and platform through the overrides further down.
    /// </summary>
    public class UPSHelper : AbstractUserInformationProvider
    {
        /// <summary>
        /// User-defaults key for the JSON of the signed-in EmailToken; it is written on sign-in,
        /// read at construction and removed on sign-out.
        /// </summary>
        public const string KEY_EMAIL_TOKEN = "UPS_EmailToken_JSON";
        /// <summary>
        /// User-defaults key for the JSON of the last subscription reply, so licence checks can run
        /// from cache before the portal answers.
        /// </summary>
        public const string KEY_SUBSCRIPTION_RESPONSE = "UPS_SubscriptionResponse_JSON";
        /// <summary>
        /// User-defaults key handed to the global template settings as their load/save slot;
        /// SignOut removes it together with the account data.
        /// </summary>
        public const string KEY_GLOBAL_SETTINGS = "UPS_GlobalSettings_JSON";

        /// <summary>
        /// Portal clients built once in the constructor from ApiUpsUrl; changing the URL afterwards
        /// does not reach them.
        /// </summary>
        private SubscriptionClient subscriptionClient;
        private AccountClient accountClient;
        private ShareClient shareClient;

        #region Singleton

        private static UPSHelper _instance;

        /// <summary>
        /// The first read creates the helper, and the constructor loads the cached account, so the
        /// first value returned already reflects the last stored sign-in.
        /// </summary>
        public static UPSHelper Instance => _instance ?? (_instance = new UPSHelper());

        #endregion

        /// <summary>
        /// Gets its credentials through the GetAuthEmail/GetAuthToken callbacks set in
        /// RefreshInformationFromStorage rather than per request.
        /// </summary>
        public readonly DivisionsClient DivisionsClient;

        public readonly TeamClient TeamClient;
        public readonly GlobalClient GlobalClient;
        public readonly KitsLandingPagesClient KitsLandingPagesClient;
        private MasterSubprojectsClient masterSubprojectsClient;
        /// <summary>
        /// Tracking calls use a 30-second timeout, set when the client is built in the constructor.
        /// </summary>
        private readonly SolroTro.src.TrackingClient trackingClient;

        public SolroTro.src.TrackingClient TrackingClient => trackingClient;


        /// <summary>
        /// Screens registered through AddRefreshable; RefreshUI calls each one on the main queue.
        /// An entry stays until RemoveRefreshable takes it out.
        /// </summary>
        private List<IRefreshableUPS> _refreshableList = new List<IRefreshableUPS>();
        /// <summary>
        /// Static defaults computed when the type is first used; when beta services are on, the
        /// constructor replaces all three with beta endpoints before any client is built from them.
        /// </summary>
        public static string ApiUpsUrl = TgfUrls.Ups("https://portal.example/ups/api/");
        public static string AccountUpsUrl = TgfUrls.Ups("https://portal.example/ups/Account");
        public static string BaseUrl = TgfUrls.Ups("https://portal.example/ups");


        /// <summary>
        /// Starts as an empty array, and the SubscriptionResponse setter falls back to an empty
        /// array, so "no divisions" is normally an empty array rather than null.
        /// </summary>
        public DivisionInformation[] Divisions { get; private set; } = new DivisionInformation[0];

        [CanBeNull]
        private SolroTro.SubscriptionResponse subscriptionResponse;

        /// <summary>
        /// Backing field of SubscriptionValidate: true when the reply last assigned was an active,
        /// unexpired team, editor or viewer subscription.
        /// </summary>
        private bool subscriptionValidate;

        /// <summary>
        /// Order matters: the beta URLs are swapped in first, then the URL helpers are initialised,
        /// then every client is created from the final ApiUpsUrl, and only then is the cache read,
        /// because RefreshInformationFromStorage wires callbacks into DivisionsClient and
        /// trackingClient.
        /// </summary>
        UPSHelper()
        {
            if (AppDelegate.UseBetaServices)
            {
                ApiUpsUrl = "https://portal.example/upsbeta/api/";
                AccountUpsUrl = "https://portal.example/upsbeta/Account";
                BaseUrl = "https://portal.example/upsbeta";
            }
            TgfUrls.Initialize(AppDelegate.UseBetaServices);
            Utils.Initalize(AppDelegate.UseBetaServices);
            subscriptionClient = new SubscriptionClient(ApiUpsUrl);
            masterSubprojectsClient = new MasterSubprojectsClient(ApiUpsUrl);
            accountClient = new AccountClient(ApiUpsUrl);
            shareClient = new ShareClient(ApiUpsUrl);

            DivisionsClient = new DivisionsClient(ApiUpsUrl);
            TeamClient = new TeamClient(ApiUpsUrl);
            GlobalClient = new GlobalClient(ApiUpsUrl);
            // This client is given the beta flag rather than a base URL.
            KitsLandingPagesClient = new KitsLandingPagesClient(AppDelegate.UseBetaServices);
            trackingClient = new SolroTro.src.TrackingClient(ApiUpsUrl, TimeSpan.FromSeconds(30));

            RefreshInformationFromStorage();
        }

        /// <summary>
        /// Reloads credentials and subscription from user defaults, each in its own try, so a
        /// corrupt token entry does not stop the subscription from loading or the other way round;
        /// an unreadable entry leaves its value null.
        /// </summary>
        public void RefreshInformationFromStorage()
        {
            try
            {
                // Cleared first so a missing or unparsable entry ends up signed out instead of
                // keeping the previous token.
                EmailToken = null;
                string emailToken = NSUserDefaults.StandardUserDefaults.StringForKey(KEY_EMAIL_TOKEN);
                if (emailToken != null)
                    EmailToken = JsonConvert.DeserializeObject<EmailToken>(emailToken);
            }
            catch (Exception)
            {
            }

            try
            {
                // Assigning null here also resets SubscriptionValidate and Divisions through the
                // setter before the stored JSON is parsed.
                SubscriptionResponse = null;
                var subscriptionResponseJson = NSUserDefaults.StandardUserDefaults.StringForKey(KEY_SUBSCRIPTION_RESPONSE);
                if (subscriptionResponseJson != null)
                    SubscriptionResponse = JsonConvert.DeserializeObject<SolroTro.SubscriptionResponse>(subscriptionResponseJson);

                // A cached team (PMO) reply without a role is discarded, so the app starts with no
                // subscription until the next server refresh.
                if (SubscriptionResponse?.SubscriptionType == "PMO" && SubscriptionResponse.Role == null)
                    SubscriptionResponse = null;

            }
            catch (Exception)
            {
            }

            // Called after both values are reloaded, so the drive consumer receives whatever token
            // was just read.
            SetCredentialsToDrive365CloudConsumer();

            // The lambdas read Instance when they are called, so later sign-ins and sign-outs are
            // seen without rewiring; they are reassigned on every reload.
            DivisionsClient.GetAuthEmail = () => Instance.Email;
            DivisionsClient.GetAuthToken = () => Instance.Token;
            trackingClient.GetAuthEmail = () => Instance.Email;
            trackingClient.GetAuthToken = () => Instance.Token;
            // The tracking id comes from AccountTrackingManager at call time, so an id updated
            // after sign-in is used by later tracking requests.
            trackingClient.GetTrackingId = () => AccountTrackingManager.Instance.AccountTrackingId;
            trackingClient.Platform = GetPlatform();
        }

        /// <summary>
        /// Passes the account credentials to the drive365 cloud consumer only when the token
        /// object, email and token are all present; otherwise the consumer keeps the credentials it
        /// already had.
        /// </summary>
        void SetCredentialsToDrive365CloudConsumer()
        {
            if (EmailToken != null && EmailToken.Email != null && EmailToken.Token != null)
            {
                // The cast requires the "drive365" entry of AppDelegate.clouds to be a
                // Drive365Consumer.
                var drive365Consumer = (Drive365Consumer)AppDelegate.clouds["drive365"];
                drive365Consumer.Credentials = new Drive365Consumer.Drive365Credentials { Email = EmailToken.Email, Token = EmailToken.Token };
            }
        }

        /// <summary>
        /// Opens the account page in the browser: a signed-in user goes through SignIn with their
        /// email and a returnUrl back to the Account page, anyone else lands on the plain account
        /// URL.
        /// </summary>
        public void ShowAccountInformation()
        {
            if (IsLoggedIn())
            {
                // The returnUrl is percent-encoded (%2F is '/') and points at /ups/Account; the
                // beta branch points at /upsbeta/Account so it matches the beta BaseUrl.
                var queryString = "&returnUrl=%2Fups%2FAccount"; //auto login
                if (AppDelegate.UseBetaServices)
                {
                    queryString = "&returnUrl=%2Fupsbeta%2FAccount"; //auto login
                }
                MacUtils.OpenUrl(BaseUrl + "/Account/SignIn?email=" + Email + queryString + "&createAccount=true");
            }
            else
                MacUtils.OpenUrl(AccountUpsUrl);
        }

        #region Members

        /// <summary>
        /// Null means signed out; IsLoggedIn, Email and Token are all derived from it.
        /// </summary>
        [CanBeNull]
        public EmailToken EmailToken { get; private set; }

        [CanBeNull]
        public string Email => EmailToken?.Email;

        [CanBeNull]
        public string Token => EmailToken?.Token;

        /// <summary>
        /// Only checks that a token is stored; whether the token is still accepted shows up only
        /// when the portal is called.
        /// </summary>
        public bool IsLoggedIn()
        {
            return EmailToken != null;
        }

        /// <summary>
        /// Overrides of the provider base class, each forwarding to the members of this helper.
        /// </summary>
        public override Guid TrackingId => AccountTrackingManager.Instance.AccountTrackingId;

        public override bool UserIsLoggedIn => IsLoggedIn();

        public override string UpsEmail => Email;

        public override string UpsToken => Token;

        public override string Platform => GetPlatform();

        /// <summary>
        /// Renew buttons appear only for a signed-in admin whose subscription is not from a store,
        /// not a trial, does not renew automatically and finishes within 60 days.
        /// </summary>
        public bool ShouldShowRenewButtons()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }
            if (IsTrialNotStarted())
            {
                return false;
            }
            return IsAdmin() &&
                !IsSubscriptionFromStore() &&
                !SubscriptionResponse.IsTrial &&
                !SubscriptionResponse.IsAutoRenewEnabled &&
                (SubscriptionResponse.FinishDate - DateTime.Now)?.TotalDays < 60;
        }

        /// <summary>
        /// Billing tab needs a signed-in admin whose reply reports a billing profile; no cached
        /// reply means no tab.
        /// </summary>
        public bool ShouldShowBillingTab()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }
            return IsLoggedIn() && IsAdmin() && SubscriptionResponse.HasBillingProfile;
        }

        /// <summary>
        /// Signed out or without a reply this is false, even if an old reply would have said
        /// otherwise.
        /// </summary>
        public bool IsAutoRenewEnabled()
        {
            if (!IsLoggedIn())
                return false;

            if (SubscriptionResponse == null)
                return false;

            return SubscriptionResponse.IsAutoRenewEnabled;
        }

        /// <summary>
        /// Same guard as IsAutoRenewEnabled: both helpers answer false when signed out, whatever a
        /// cached reply contains.
        /// </summary>
        public bool IsTrialNotStarted()
        {
            if (!IsLoggedIn())
                return false;

            if (SubscriptionResponse == null)
                return false;

            return SubscriptionResponse.IsTrialNotStarted;
        }

        /// <summary>
        /// Each assignment, null included, recomputes SubscriptionValidate and Divisions; changing
        /// properties of the stored object afterwards, as RefreshTeamMembers does, does not
        /// recompute them.
        /// </summary>
        [CanBeNull]
        public SolroTro.SubscriptionResponse SubscriptionResponse
        {
            get => subscriptionResponse;
            set
            {
                subscriptionResponse = value;
                // Editor and viewer validity are both accepted whichever app is running, so this
                // flag can be true for a subscription that IsSubscriptionValid rejects, e.g. a
                // viewer subscription in the Project Plan app.
                SubscriptionValidate = IsTeamSubscriptionValid() || IsEditorSubscriptionValid() || IsAdvViewerSubscriptionValid();
                Divisions = subscriptionResponse?.Divisions ?? new DivisionInformation[0];
            }
        }
        /// <summary>
        /// The public setter lets other code override the computed value until SubscriptionResponse
        /// is assigned again.
        /// </summary>
        public bool SubscriptionValidate { get => subscriptionValidate; set => subscriptionValidate = value; }

        /// <summary>
        /// Fetches the subscription again and copies only the drive folder id into the cached
        /// reply; the rest of the reply and the stored JSON stay as they were, and errors are
        /// swallowed.
        /// </summary>
        public void RefreshDrive365OrganizationFolderId()
        {
            if (IsLoggedIn())
            {
                try
                {
                    var response = subscriptionClient.GetSubscriptionInfo(new SubscriptionRequest { Email = Email, Token = Token });
                    SubscriptionResponse.Drive365OrganizationFolderId = response.Drive365OrganizationFolderId;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shared sign-in/sign-up flow: optional licence-key confirmation, tracked dialog, then
        /// sign-in, document update and follow-up dialogs chosen by the new subscription.
        /// </summary>
        private void SignInSignUp(bool signIn = true, bool signUpTrial = true, bool showSkip = false)
        {
            // With a valid purchased complete-editor licence and enforcement off, the user must
            // confirm before the account dialog opens; the warning text comes from the
            // kLicense_SignedInWithKeyWarning key.
            if (AppDelegate.IsLicenseCompleteEditorPurchaseValid() && !AppDelegate.SubscriptionEnforcement)
            {
                var openTitle = AppDelegate.lang.ValueForKey(signIn ? "kUPS_SignIn" : "kUPS_SignUp");

                var alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Informational,
                    MessageText = AppDelegate.lang.ValueForKey("kDoYouWantTo") + openTitle + " ?",
                    InformativeText = AppDelegate.lang.ValueForKeyNewLine("kLicense_SignedInWithKeyWarning"),
                };
                alert.AddButton(openTitle);
                alert.AddButton(AppDelegate.lang.ValueForKey("kLicense_Cancel"));

                var result = alert.RunModal();

                // Buttons return codes in the order they were added, starting at AppKit's
                // first-button value 1000, so 1001 is the second button.
                if (result == 1001)  // Cancel
                    return;
            }

            // Open and close events are tracked around the dialog so sign-in and sign-up can be
            // told apart.
            if (signIn)
                HTrack.TrackEvent(HTrack.Events.HPM_SignIn_Open);
            else
                HTrack.TrackEvent(HTrack.Events.HPM_SignUp_Open);

            // Sign-in shows the plain dialog with all flags off; sign-up forwards its trial and
            // skip flags.
            var result2 = signIn
                ? SignInDialog.ShowSignInDialog(false, false, false)
                : SignInDialog.ShowSignInDialog(true, signUpTrial, showSkip);

            if (signIn)
                HTrack.TrackEvent(HTrack.Events.HPM_SignIn_Close);
            else
                HTrack.TrackEvent(HTrack.Events.HPM_SignUp_Close);

            // Only a dialog that returned both email and token counts as a sign-in; otherwise
            // nothing below runs and the account state is untouched.
            if (result2.Email != null && result2.Token != null)
            {
                // The refresh inside may sign out again (wrong app, no subscription), which is why
                // Email is checked once more below.
                SignInAndRefreshSubscription(result2.Email, result2.Token, true);

                if (Email != null)
                {
                    // Update open documents.
                    foreach (MyDocument document in ((MyDocumentController)MyDocumentController.SharedDocumentController).Documents)
                    {
                        // Writes the new email as the user name into the activity history of every
                        // open project that has a file loaded.
                        if (document.mppFile != null)
                            document.mppFile.UserActivityHistory.UserName = Email;
                    }
                    // Team subscribers may get the survey, accounts whose trial has not started
                    // are offered a trial, and everyone else gets trial-almost-over or expiry
                    // alerts when due.
                    if (IsTeamSubscriptionValid())
                    {
                        if (ShouldShowSurvey() && !AppDelegate.Enterprise)
                        {
                            var surveyDlg = new SurveyDialog();
                            surveyDlg.showDialog();
                            var welcomeSurvey = new WelcomeSurvey();
                            welcomeSurvey.showDialog();
                            if (welcomeSurvey.SurveyOpenWasSelected)
                                ((AppDelegate)NSApplication.SharedApplication.Delegate).OpenExistingProjectSurvey();
                        }
                    }
                    else if (IsTrialNotStarted())
                    {
                        // The trigger event records whether the trial offer came from sign-in or
                        // sign-up.
                        var eventTriggerType = signIn ? HTrack.Events.HPU_SignIn : HTrack.Events.HPU_SignUp;
                        ((AppDelegate)NSApplication.SharedApplication.Delegate).ShowOptionsForStartTrialDialog(eventTriggerType);
                    }
                    else
                    {
                        AppDelegate.Instance.ShowTrialAlmostOverOrSubscriptionExpiredIfNeeded();
                    }
                }

                // Runs after any dialog that returned credentials, even if the refresh above
                // signed the user out again.
                AppDelegate.RemoveDrive365RecentFolders();
            }
        }

        /// <summary>
        /// Checks in order: signed in, expired status, then trial or an active Standard/Business
        /// plan; returns true whenever it opened a dialog so callers can stop the blocked action. A
        /// signed-in user on an active, non-trial viewer (PVU) subscription fails the last check
        /// and gets WhyUpgrade.
        /// </summary>
        public bool ShowEnforcementDialog()
        {
            if (!IsLoggedIn())
            {
                SignIn();

                return true;
            }

            // Reads the server's status string, not FinishDate, so a past FinishDate with status
            // "Active" does not land here.
            if (IsExpired())
            {
                if (IsInTrial())
                {
                    TrialOverEnforcement.ShowDialog();
                    return true;
                }

                SubscriptionExpiredEnforcement.ShowDialog();
                return true;
            }

            if (!IsInTrial() && !IsActiveStandardPlan() && !IsActiveBusinessPlan())
            {
                WhyUpgradeEnforcement.ShowDialog();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Exchanges the account email and token for a sign-in token from the portal; returns null
        /// when signed out, on a non-success status or on any error, which is tracked.
        /// </summary>
        public async Task<string> GetSignInTokenRequest()
        {
            // These locals shadow the properties of the same names and read the same singleton.
            var Email = UPSHelper.Instance.Email;
            var Token = UPSHelper.Instance.Token;

            if (Email != null)
            {
                try
                {
                    var httpClient = new HttpClient();
                    var request = new WhyUpgradeSignInRequest
                    {
                        Email = Email,
                        Token = Token
                    };

                    var jsonRequest = JsonConvert.SerializeObject(request);
                    var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
                    var response = await httpClient.PostAsync(TgfUrls.Portal.WhyUpgradeSignIn, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        // The body is a JSON string, so deserialising removes the quotes: a body
                        // of "abc" in quotes becomes abc.
                        var signInToken = JsonConvert.DeserializeObject<string>(responseContent);
                        return signInToken;
                    }
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Posts a trial tracking event and ignores the response; only exceptions are tracked.
        /// </summary>
        public async Task MakeTrackApiRequest(string trialGuid, string eventType, string triggerEvent)
        {
            try
            {
                var httpClient = new HttpClient();
                var request = new AddTrackTrialEventRequest
                {
                    Guid = trialGuid,
                    RefApp = AppDelegate.IsProjectPlan ? "HPM" : "PVM",
                    EventType = eventType,
                    EventTriggerType = triggerEvent
                };

                var jsonRequest = JsonConvert.SerializeObject(request);
                var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
                await httpClient.PostAsync(TgfUrls.Portal.AddTrackTrialEvent, content);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Blocking check: waits on the calling thread for the portal's yes/no with a 5-second
        /// timeout; a failure, timeout or non-success reply all mean no survey.
        /// </summary>
        public bool ShouldShowSurvey()
        {
            try
            {
                using (var httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    var request = new SurveyRequest
                    {
                        Email = Email,
                        Token = Token
                    };

                    var jsonRequest = JsonConvert.SerializeObject(request);
                    var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");
                    // Result blocks until the request completes or the timeout cancels it.
                    var response = httpClient.PostAsync(TgfUrls.Portal.ShouldShowSurvey, content).Result;

                    if (response.IsSuccessStatusCode)
                    {
                        // The body is a JSON boolean, e.g. true or false.
                        var show = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                        return show;
                    }

                    return false;
                }
            }
            catch (TaskCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// The application and channel the account service knows this build by, e.g. "HPM_STORE".
        /// </summary>
        public static string GetPlatform()
        {
            return (AppDelegate.IsProjectPlan ? "HPM" : "PVM") + (AppDelegate.InStore ? "_STORE" : "");
        }

        /// <summary>
        /// Asks the portal whether the welcome survey is due and, when it is, shows it; choosing to
        /// open a project there opens one.
        /// </summary>
        public void ShowSurveyIfNeed()
        {
            // The checks run in this order so the portal request inside ShouldShowSurvey is made
            // only for signed-in, non-enterprise users.
            if (!IsLoggedIn() || AppDelegate.Enterprise || !ShouldShowSurvey())
                return;
            var surveyDlg = new SurveyDialog();
            surveyDlg.showDialog();
            // With the onboarding experience on, its welcome dialog asks for the first action.
            if (AppDelegate.IsOnboardingExperienceOn)
            {
                Dialogs.Onboarding.ObWelcomeToProjectDialog.ShowObWelcomeToProjectDialog();
                return;
            }
            var welcomeSurvey = new WelcomeSurvey();
            welcomeSurvey.showDialog();
            if (welcomeSurvey.SurveyOpenWasSelected)
                AppDelegate.Instance.OpenExistingProjectSurvey();
        }

        /// <summary>
        /// Records the user's first action (Open, New, Close) with the portal in the background;
        /// failures are only tracked.
        /// </summary>
        public void SaveFirstActionNoWait(string firstAction)
        {
            // Built before Task.Run, so the request carries the email and token current at the
            // call even if the user signs out before it is sent.
            var request = new SurveyRequest { Email = Email, Token = Token, FirstAction = firstAction };
            Task.Run(async () =>
            {
                try
                {
                    using (var httpClient = new HttpClient())
                    {
                        var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                        await httpClient.PostAsync(TgfUrls.Portal.WelcomeSurvey, content);
                    }
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Shows Manage Plan; a plan the user went on to change is read again from the server.
        /// </summary>
        public void HandleManagePlan()
        {
            var dialog = new ManagePlanDialog();
            dialog.showDialog();
            if (dialog.PlanWasChanged)
                RefreshSubscriptionFromServer();
        }

        /// <summary>
        /// A plan bought on the web sites has run out: the store cannot renew it, so the trial-over
        /// or subscription-expired dialog is shown.
        /// </summary>
        public void ShowSitesExpiredDialog()
        {
            if (IsInTrial())
                TrialOverEnforcement.ShowDialog();
            else
                SubscriptionExpiredEnforcement.ShowDialog();
        }

        /// <summary>
        /// Once a store sign-in or purchase has ended the enforcement flow, the licence, menus and
        /// screens follow the new subscription.
        /// </summary>
        public void SetupStoreAppAfterEnforcementFlow(bool showSurvey)
        {
            // Order: licence, then menus, then the queued repaint of listeners, then the optional
            // survey.
            AppDelegate.Instance.SetLicense();
            AppDelegate.SetMenuItems(true);
            RefreshUI();
            if (showSurvey)
                ShowSurveyIfNeed();
        }

        /// <summary>
        /// After the store sign-in or sign-up page returned the account: signs in, and when the
        /// account holds no valid subscription offers the store trial/purchase for the chosen plan.
        /// </summary>
        public void SignInSignUpStorePostProcessing(string email, string token, bool isBusinessSelected, bool showMessagesInStore, bool treatNoActiveSubscription)
        {
            // The refresh may sign out (wrong app, no subscription), so sign-in is checked again
            // before going on.
            SignInAndRefreshSubscription(email, token, showMessagesInStore, treatNoActiveSubscription);
            if (!IsLoggedIn())
                return;
            if (IsSubscriptionValid())
            {
                // A valid subscription for this app needs no store offer; the app is reconfigured
                // and the survey may follow.
                SetupStoreAppAfterEnforcementFlow(true);
                return;
            }
            // Signed in but without a valid subscription for this app: offer the store trial or
            // purchase for the selected plan.
            StartOrBuyToManageProject.ShowStoreStartTrialToManageProjectsDialog(isBusinessSelected, isFromInitialEnforcement: true);
        }

        public void SignIn()
        {
            SignInSignUp();
        }

        /// <summary>
        /// signIn false with the default signUpTrial true: the sign-up dialog with a trial.
        /// </summary>
        public void SignUpTrial()
        {
            SignInSignUp(false);
        }

        public void SignUp(bool showSkipThisStep = false)
        {
            // signUpTrial false: a plain sign-up, with a skip button when asked for.
            SignInSignUp(false, false, showSkipThisStep);
        }

        // Returns true ok if a new subscription was added from the store, or if no update is needed.
        //      In other words, false means that a new subscription from the store should be used.
        public bool AddStoreSubscriptionToUps()
        {
            // First case, an account subscription not taken from a store (FromStore "NONE" in any
            // case): the locally saved store receipt is sent to the account and the add result is
            // returned.
            if (SubscriptionResponse != null && SubscriptionResponse.FromStore != null && SubscriptionResponse.FromStore.ToUpperInvariant() == "NONE")
            {
                // Without a saved receipt nothing is tried and the method falls through to return
                // false.
                var latestReceipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
                if (latestReceipt != null)
                {
                    var receipt = AppDelegate.Decrypt(latestReceipt);

                    var result = false;
                    try
                    {
                        result = AddAppleSubscriptionToUps(receipt);
                        // Arguments: no store messages, show errors, and do not sign out for a
                        // "None" subscription; if this refresh throws, the add counts as failed
                        // too.
                        RefreshSubscriptionFromServer(false, true, false);
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                    if (!result)
                    {
                        // if we are in a team, don't show this, coz we can have the buy dialog show up in startup, and this won't be needed
                        if (!SubscriptionResponse.IsInAnOrganization)
                            ErrorHandler.ShowMessage(
                                "There was a problem adding subscription in Universal Platform Subscription. If this happens again, please contact us at contact@support.example .",
                                NSAlertStyle.Informational);
                    }

                    return result;
                }
            }
            else if (SubscriptionResponse != null && SubscriptionResponse.FromStore != null && SubscriptionResponse.FromStore.ToUpperInvariant() != "NONE")
            {
                // Second case, a store-backed subscription: the account's current subscription is
                // read from the portal by user id to see whether this store transaction is still
                // the latest one.
                var userInfo = Utils.GetJsonContentOfUrl<SolroTro.SubscriptionResponse>(TgfUrls.Portal.Subscription + "/" + SubscriptionResponse.IdUser);

                // check if this is the latest fromStore subscription on UPS
                bool isLastestUpsSubsctiption = false;
                // A missing transaction id on either side counts as not the latest, so the method
                // returns false without sending anything.
                if(userInfo != null && userInfo.TransactionId !=null && SubscriptionResponse.TransactionId != null)
                    isLastestUpsSubsctiption = SubscriptionResponse.TransactionId.Equals(userInfo.TransactionId);

                if (!isLastestUpsSubsctiption)
                {
                    // mark that "Apple updates will not override subscription made in user's organization."
                    return false;
                }

                try
                {
                    // The receipt is resent only when the subscription is not valid, or is below
                    // what the app's mode needs: a Standard team plan in business mode, or a
                    // viewer subscription in editor mode.
                    if (!IsSubscriptionValid() || ((IsActiveStandardPlan() && AppDelegate.BusinessSubscriptionMode) ||
                        (Instance.IsAdvViewerSubscriptionValid() && AppDelegate.Instance.SubscriptionMode == SubscriptionMode.Editor)))
                    {
                        // check if there still an ungrace period
                        var latestReceipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
                        if (latestReceipt != null)
                        {
                            var receipt = AppDelegate.Decrypt(latestReceipt);

                            // The "mpp+" entry is decrypted and split on spaces; its second token
                            // is read as milliseconds after the Unix epoch, giving the last store
                            // expiry.
                            var latestExpiredReceiptDate = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
                            if (latestExpiredReceiptDate != null)
                            {
                                latestExpiredReceiptDate = AppDelegate.Decrypt(latestExpiredReceiptDate);
                                var latestExpiredDateSplit = latestExpiredReceiptDate.Split(' ');
                                DateTime expirationDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                expirationDate = expirationDate.AddMilliseconds(double.Parse(latestExpiredDateSplit[1]));
                                // Only a store period that has not ended on the local clock
                                // triggers the update, followed by a refresh that does sign out
                                // for a "None" subscription.
                                if (expirationDate.ToLocalTime() > DateTime.Now)
                                {
                                    Instance.UpdateStoreSubscriptionToUps(receipt);
                                    RefreshSubscriptionFromServer(false, true, true);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // noOp
                }
            }

            // Reached for a null reply, a missing receipt in the first case and every path of the
            // second case, so the second case always reports false.
            return false;
        }

        /// <summary>
        /// Stores and persists the new credentials, passes them to the drive consumer, then
        /// refreshes the subscription, whose checks may show messages and sign out again.
        /// </summary>
        public void SignInAndRefreshSubscription(string email, string token, bool showMessagesInStore = true, bool treatNoActiveSubscription = true)
        {
            EmailToken = new EmailToken
            {
                Email = email,
                Token = token,
            };
            // Must follow the EmailToken assignment because LogAccountTrackingId skips signed-out
            // users; it logs the current local id against the new account, while the task below
            // fetches the account's own id and hands it to AccountTrackingManager.
            LogAccountTrackingId();
            Task.Run(async () =>
            {
                var newAccountTrackingId = await trackingClient.GetAccountTrackingIdAsync(email, token);
                AccountTrackingManager.Instance.OnSignIn(newAccountTrackingId);
            });
            // Persisted so the next start signs in from user defaults without the dialog.
            NSUserDefaults.StandardUserDefaults.SetString(JsonConvert.SerializeObject(EmailToken), KEY_EMAIL_TOKEN);

            SetCredentialsToDrive365CloudConsumer();

            RefreshSubscriptionFromServer(showMessagesInStore, true, treatNoActiveSubscription);

            // The backstage account page is refreshed directly, in addition to the RefreshUI call
            // made inside the refresh.
            MyDocument.CurrentDocument?.BackStage?.RefreshAccountInformation();

            // With enforcement on, a sign-in that leaves no usable plan immediately shows the
            // matching enforcement dialog.
            if (AppDelegate.SubscriptionEnforcement)
                ShowEnforcementDialog();
        }

        public void AddRefreshable(IRefreshableUPS refreshable)
        {
            // Duplicates are kept, so a listener added twice is refreshed twice.
            _refreshableList.Add(refreshable);
        }

        public void RemoveRefreshable(IRefreshableUPS refreshable)
        {
            // Removes only the first matching entry.
            _refreshableList.Remove(refreshable);
        }

        /// <summary>
        /// Saves, clears every piece of account state in memory and in user defaults, updates
        /// licence and screens, then reopens the sign-in dialog.
        /// </summary>
        public void SignOut()
        {
            // AllowLastSave is raised only around the save prompt so the current document can
            // still be saved before the account is gone.
            AppDelegate.AllowLastSave = true;
            MyDocument.CurrentDocument?.SaveDialogBeforeEnforcement();
            AppDelegate.AllowLastSave = false;

            TeamWorkSchedule.Instance.ClearData();
            TeamSchedulingAppInterop.RefreshScreen();

            // From here IsLoggedIn is false for every call that follows.
            NSUserDefaults.StandardUserDefaults.RemoveObject(KEY_EMAIL_TOKEN);
            EmailToken = null;

            var appDelegate = ((AppDelegate)NSApplication.SharedApplication.Delegate);
            // The online-users connection is closed only when an exclusive-mode connection was
            // sent.
            if (AppDelegate.ExclusiveModeConnectionWasSent)
                appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequestsAndDisconnect();

            ((Drive365Consumer)AppDelegate.clouds["drive365"]).SignOut();
            NSUserDefaults.StandardUserDefaults.RemoveObject(KEY_SUBSCRIPTION_RESPONSE);
            NSUserDefaults.StandardUserDefaults.RemoveObject(KEY_GLOBAL_SETTINGS);
            // Assigning null through the property also resets SubscriptionValidate to false and
            // Divisions to empty.
            SubscriptionResponse = null;
            // Flushes the removals to disk before the licence is recomputed.
            NSUserDefaults.StandardUserDefaults.Synchronize();
            // Licence and screens are refreshed only when the application delegate is an
            // AppDelegate.
            if ((AppKit.NSApplication.SharedApplication.Delegate as AppDelegate) != null)
            {
                (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).SetLicense();
                RefreshUI();
            }
            AccountTrackingManager.Instance.OnSignOut();

            // Ends by reopening the sign-in dialog; a sign-in there runs
            // SignInAndRefreshSubscription, so SignOut and sign-in can nest.
            SignInSignUp();
        }

        /// <summary>
        /// Queued asynchronously on the main queue, so callers return before anything is repainted
        /// and listeners see the state as it is when the block runs.
        /// </summary>
        public void RefreshUI()
        {
            DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                foreach (IRefreshableUPS r in _refreshableList)
                {
                    // Each listener has its own try, so one failing listener is tracked and the
                    // rest still refresh.
                    try
                    {
                        if (r != null)
                            r.RefreshUIUPS();
                    }
                    catch (Exception ex)
                    {
                        Tracking.TrackError(ex);
                    }
                }
                try
                {
                    MyDocument.CurrentDocument?.UpdateBackstageAccountPageUI(false);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }

                try
                {
                    var document = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
                    if (document != null)
                    {
                        // A document showing the team members planner is switched back to its
                        // default view before its screen is redrawn.
                        if (Global.app.activeView is AlveTra.PMO.TeamMembersPlanner.STeamMembersPlanner && document.mppFile != null)
                            document.SwitchToView(document.mppFile.DefaultViewName);
                        document.RefreshScreen();
                    }
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }

                try
                {
                    // Ads and ribbon sizing are refreshed last, in one shared try.
                    BottomPopupAdManager.Instance.Refresh();
                    ChatWithErixAdManager.Instance.Refresh();
                    MyDocument.CurrentDocument?.Ribbon.AdjustRibbonTabsSizeOnWindowResize(MyDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Fetches the account's tracking id off the main thread and applies it on the main thread;
        /// failures are tracked and leave the current id in place.
        /// </summary>
        public Task RefreshAccountTrackingId()
        {
            return Task.Run(async () =>
            {
                try
                {
                    // For a signed-out user GetAccountTrackingId returns a fresh random Guid,
                    // which is then applied.
                    var newAccountTrackingId = await GetAccountTrackingId();
                    AppDelegate.Instance.InvokeOnMainThread(() =>
                    {
                        AccountTrackingManager.Instance.OnApplicationRefreshAccountTrackingId(newAccountTrackingId);
                    });
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Reads the subscription from the portal, caches and persists it, rejects subscriptions
        /// meant for the other app or empty ones by signing out, recomputes the licence and
        /// repaints.
        /// </summary>
        public RefreshSubscriptionViewModel RefreshSubscriptionFromServer(bool showMessagesInStore = true, bool showErrorMessage = true, bool treatNoActiveSubscription = true, bool refreshTeamMembers = true)
        {
            var refreshResult = new RefreshSubscriptionViewModel();
            var appDelegate = (AppDelegate)NSApplication.SharedApplication.Delegate;
            try
            {
                // The 7 is passed to GetSubscriptionInfo as given.
                var response = subscriptionClient.GetSubscriptionInfo(new SubscriptionRequest { Email = Email, Token = Token }, 7);
                // A null reply keeps the cached subscription when one exists; only when nothing is
                // cached is the user signed out.
                if (response == null)
                {
                    refreshResult.RefreshWasSuccessful = false;
                    if (SubscriptionResponse == null)
                        SignOut();
                    return refreshResult;
                }

                // The setter recomputes SubscriptionValidate and Divisions before anything below
                // reads them.
                SubscriptionResponse = response;

                string subscriptionResponseJson = JsonConvert.SerializeObject(SubscriptionResponse);
                NSUserDefaults.StandardUserDefaults.SetString(subscriptionResponseJson, KEY_SUBSCRIPTION_RESPONSE);

                // Team scheduling is active only for a signed-in Business team outside enterprise
                // builds.
                TeamWorkSchedule.Active = Instance.IsLoggedIn() && Instance.IsTeamTypeBusiness() && !AppDelegate.Enterprise;
                if (refreshTeamMembers)
                {
                    TeamWorkSchedule.Instance.OnUpsInfoChanged();
                }

                // Wrong-app check. In the viewer app, a valid editor or team subscription, or an
                // expired Standard/Business one, belongs to Project Plan; in Project Plan a viewer
                // (PVU) subscription does not fit; a viewer account whose trial has not started is
                // also refused. E.g. the viewer app with an active PMO reply signs out here.
                if ((!AppDelegate.IsProjectPlan && (IsEditorSubscriptionValid() || IsTeamSubscriptionValid() || ((IsSubscriptionExpired() || IsTrialExpired()) && IsProjectPlanSubscription())))
                    || (AppDelegate.IsProjectPlan && IsAdvViewerSubscription()) || (AppDelegate.IsProjectViewer && IsTrialNotStarted()))
                {
                    string subprojectName = AppDelegate.IsProjectPlan ? "Project Viewer 365" : "Project Plan 365";
                    ErrorHandler.ShowMessage("This account contains a subscription only valid for " + subprojectName + " and it can't be used for " + AppDelegate.ApplicationName + ".\nPlease install " + subprojectName + " application and try again.", NSAlertStyle.Informational);

                    SignOut();
                    refreshResult.RefreshWasSuccessful = false;
                    refreshResult.ErrorMessageWasAlreadyDisplayed = true;
                }

                // Accounts whose trial has not started are exempt from the "None" sign-out, so
                // they can still start one.
                if (!IsTrialNotStarted())
                {
                    // The "None" sign-out applies only when treatNoActiveSubscription is set;
                    // store flows pass false to keep the user signed in.
                    if (SubscriptionResponse != null && SubscriptionResponse.SubscriptionType == "None" && treatNoActiveSubscription)
                    {
                        ErrorHandler.ShowMessage("You have no subscription assigned. Please sign in again in application to start a free trial!", NSAlertStyle.Informational);
                        SignOut();
                        refreshResult.RefreshWasSuccessful = false;
                        refreshResult.ErrorMessageWasAlreadyDisplayed = true;
                    }
                }

                // Skipped after either sign-out above, since IsLoggedIn is then false.
                if (Instance.IsLoggedIn())
                {
                    // The previous mode is kept so the viewer branch can tell whether SetLicense
                    // changed it.
                    LicenseModeEnum lastLicenseMode = AppDelegate.LicenseMode;

                    (AppKit.NSApplication.SharedApplication.Delegate as AppDelegate).SetLicense();

                    if (AppDelegate.IsProjectViewer)
                    {
                        if (lastLicenseMode != AppDelegate.LicenseMode)
                        {
                            // Moves between READONLY and EDIT are ignored; any other change, e.g.
                            // ADV to READONLY, makes every document re-check its mode.
                            if (!((lastLicenseMode == LicenseModeEnum.READONLY || lastLicenseMode == LicenseModeEnum.EDIT) &&
                                (AppDelegate.LicenseMode == LicenseModeEnum.READONLY || AppDelegate.LicenseMode == LicenseModeEnum.EDIT)))
                            {
                                // this action will show enforcement dialogs if needed
                                // ignore the above cases where the license change from editor to readonly or vise versa and read-only to editor or vise versa
                                appDelegate.ChangeModeForEachDocument();
                            }
                        }

                        // A valid subscription, or a trial still waiting to start, turns MPP+ on
                        // in the viewer.
                        if (IsSubscriptionValid() || IsTrialNotStarted())
                            AppDelegate.EnableMppPlus();
                    }
                }

                RefreshUI();

                // Tracking receives the licence picture computed after the refresh, including a
                // sign-out that may have happened above.
                Tracking.SetLicenseInfo(IsLoggedIn(), AppDelegate.GetRole(), AppDelegate.GetPlan(), !IsLoggedIn() && AppDelegate.IsLicenseCompleteEditorPurchaseValid(),
                        false, IsTeamOwner(), IsInTrial(), IsTrialExpired(), IsSubscriptionExpired(), IsFreeReadOnly(), GetIndustry());

                Tracking.TrackEvent(Tracking.TrackedEvents.TGF_SignIn);

            }
            catch (Exception)
            {
                // With showErrorMessage false a failure is silent and the result is returned
                // unchanged.
                if (showErrorMessage)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_AccessSubscriptionProblem") + " " + AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
                    refreshResult.RefreshWasSuccessful = false;
                    refreshResult.ErrorMessageWasAlreadyDisplayed = true;
                }
            }

            return refreshResult;
        }

        public bool IsSubscriptionFromStore()
        {
            // Any FromStore value other than "NONE" (compared in upper case) counts as a store
            // subscription; null does not.
            return SubscriptionResponse != null && SubscriptionResponse.FromStore != null && subscriptionResponse.FromStore.ToUpperInvariant() != "NONE";
        }
        /// <summary>
        /// Picks restore messages by the previous reply: none, or type "None", gets the first-time
        /// messages; otherwise the restore notice, plus a restart prompt when the type changed and
        /// the new one is not a valid team plan.
        /// </summary>
        private void ShowMessages(SolroTro.SubscriptionResponse lastSubscriptionResponse)
        {
            if (lastSubscriptionResponse == null)
            {
                ShowMesssagesFirstTime();
            }
            else
            {
                if (lastSubscriptionResponse.SubscriptionType == "None")
                {
                    ShowMesssagesFirstTime();
                }
                else
                {
                ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKey("kUPS_Restore"), GetSubscriptionName()), NSAlertStyle.Informational);

                if (lastSubscriptionResponse.SubscriptionType != SubscriptionResponse.SubscriptionType && !IsTeamSubscriptionValid())
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kSubscription_MAC_RestartTheApp"), NSAlertStyle.Informational);
                }
            }


        }

        /// <summary>
        /// The restart prompt follows the restore notice only for a valid editor (HPU)
        /// subscription.
        /// </summary>
        private void ShowMesssagesFirstTime()
        {
            ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKey("kUPS_Restore"), GetSubscriptionName()), NSAlertStyle.Informational);
            if (IsEditorSubscriptionValid())
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kSubscription_MAC_RestartTheApp"), NSAlertStyle.Informational);
        }

        /// <summary>
        /// Display name built from SubscriptionType and IsTrial; unknown types and no reply give an
        /// empty string.
        /// </summary>
        public string GetSubscriptionName()
        {
            if (SubscriptionResponse == null)
            {
                return "";
            }
            switch (SubscriptionResponse.SubscriptionType)
            {
                case "HPU":
                    return SubscriptionResponse.IsTrial ? "Standard Editor Universal Platform Trial Subscription" : "Standard Editor Universal Platform Subscription";
                case "PVU":
                    return SubscriptionResponse.IsTrial ? "Advanced Viewer Universal Platform Trial Subscription" : "Advanced Viewer Universal Platform Subscription";
                case "PMO":
                    if (SubscriptionResponse.TeamType != null)
                    {
                        // e.g. TeamType "Standard" on a trial gives "Standard Trial Subscription";
                        // a null TeamType falls back to the Business wording.
                        return SubscriptionResponse.TeamType + (SubscriptionResponse.IsTrial ? " Trial " : " ") + "Subscription";
                    }
                    else
                    {
                        return SubscriptionResponse.IsTrial ? "Business Trial Subscription" : "Business Subscription";
                    }
                default:
                    return "";
            }
        }

        public string GetLicenseName()
        {
            // Maps the app's current licence mode, not the subscription, to a label; unmapped
            // modes give an empty string.
            switch (AppDelegate.LicenseMode)
            {
                case LicenseModeEnum.ADV:
                    return "Viewer";
                case LicenseModeEnum.TASKUPDATE:
                    return "Collaborator";
                case LicenseModeEnum.EDIT:
                    return "Editor";
                case LicenseModeEnum.READONLY:
                    return "Read Only";
                default:
                    return string.Empty;
            }
        }

        public bool IsExpired()
        {
            return SubscriptionResponse != null && SubscriptionResponse.SubscriptionStatus == "Expired";
        }

        /// <summary>
        /// Project Plan accepts a valid team (PMO) or editor (HPU) subscription; the viewer app
        /// accepts a valid team or viewer (PVU) one.
        /// </summary>
        public bool IsSubscriptionValid()
        {
            if (AppDelegate.IsProjectPlan && (IsTeamSubscriptionValid() || IsEditorSubscriptionValid()))
            {
                return true;
            }
            if(!AppDelegate.IsProjectPlan && (IsTeamSubscriptionValid() || IsAdvViewerSubscriptionValid()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every missing level (signed out, no reply, no details, empty industry) gives an empty
        /// string rather than null.
        /// </summary>
        public string GetIndustry()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (SubscriptionResponse.AccountDetails == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(SubscriptionResponse.AccountDetails.Industry))
            {
                return string.Empty;
            }

            return SubscriptionResponse.AccountDetails.Industry;
        }

        public bool IsTeamOwner()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }
            return SubscriptionResponse.IsTeamOwner;
        }

        /// <summary>
        /// True only for a reply whose TeamType is exactly "Business"; no status or date is
        /// checked.
        /// </summary>
        public bool IsTeamTypeBusiness()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.TeamType != "Business")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A team type of Business or Standard marks a Project Plan subscription whatever its
        /// status or dates.
        /// </summary>
        public bool IsProjectPlanSubscription()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.TeamType != "Business" && SubscriptionResponse.TeamType != "Standard")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses FinishDate against the clock rather than the server status; with a null FinishDate
        /// the lifted comparison is false, so the trial does not count as expired.
        /// </summary>
        public bool IsTrialExpired()
        {
            if (IsLoggedIn() && IsInTrial())
            {
                if (SubscriptionResponse.FinishDate < DateTime.Now)
                {
                    return true; // ok, early exit
                }

                // all else is good
                return false;
            }

            return false;
        }

        public bool IsSubscriptionExpired()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }
            // Same date rule as IsTrialExpired, for non-trial subscriptions only, so at most one
            // of the two is true.
            if (IsLoggedIn() && !IsInTrial())
            {
                if (SubscriptionResponse.FinishDate < DateTime.Now)
                {
                    return true; // ok, early exit
                }

                // all else is good
                return false;
            }

            return false;
        }

        public bool IsFreeReadOnly()
        {
            // Free read-only means no account at all while the licence mode is READONLY.
            return !IsLoggedIn() && AppDelegate.LicenseMode == LicenseModeEnum.READONLY;
        }

        public bool IsInTrial()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            return SubscriptionResponse.IsTrial;
        }

        public bool IsReadOnly()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.Role == null)
            {
                return false;
            }

            // The role is compared in upper case, so "Read Only" and "read only" both match.
            return SubscriptionResponse.Role.ToUpperInvariant() == "READ ONLY";
        }

        public bool IsEditor()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.Role == null)
            {
                return false;
            }

            return SubscriptionResponse.Role.ToUpperInvariant() == "EDITOR";
        }

        public int GetQtyPurchased()
        {
            // All three quantities read 0 when signed out or with no cached reply, which the seat
            // checks in AddNewTeamMember and UpdateTeamMember treat as no seat left.
            if (!IsLoggedIn())
            {
                return 0;
            }

            if (SubscriptionResponse == null)
            {
                return 0;
            }

            return SubscriptionResponse.QtyPurchased;
        }

        public int GetQtyAssigned()
        {
            if (!IsLoggedIn())
            {
                return 0;
            }

            if (SubscriptionResponse == null)
            {
                return 0;
            }

            return SubscriptionResponse.QtyAssigned;
        }

        public int GetQtyAvailable()
        {
            if (!IsLoggedIn())
            {
                return 0;
            }

            if (SubscriptionResponse == null)
            {
                return 0;
            }

            return SubscriptionResponse.QtyAvailable;
        }

        public bool IsAdmin()
        {
            if (!IsLoggedIn())
            {
                return false;
            }

            if (SubscriptionResponse == null)
            {
                return false;
            }

            return SubscriptionResponse.IsAdmin;
        }

        public string GetRole()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (SubscriptionResponse.Role == null)
            {
                return string.Empty;
            }

            return SubscriptionResponse.Role;
        }

        public string GetTeamType()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            // A trial that has not started reports "No Subscription" before TeamType is even
            // looked at.
            if (IsTrialNotStarted())
            {
                return "No Subscription";
            }

            if (SubscriptionResponse.TeamType == null)
            {
                return string.Empty;
            }

            return SubscriptionResponse.TeamType;
        }

        public string GetStartDate()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (!SubscriptionResponse.StartDate.HasValue)
            {
                return "None";
            }

            // Two-digit day, full month name and four-digit year, with the month name from the
            // current culture.
            return SubscriptionResponse.StartDate.Value.ToString("dd MMMM yyyy");
        }

        public string GetEndDate()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (!SubscriptionResponse.FinishDate.HasValue)
            {
                return "None";
            }

            return SubscriptionResponse.FinishDate.Value.ToString("dd MMMM yyyy");
        }

        /// <summary>
        /// Remaining time as text: empty when signed out, without a finish date or with auto-renew
        /// on, "expired" at zero or below.
        /// </summary>
        public string GetRemainingDays()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (!SubscriptionResponse.FinishDate.HasValue)
            {
                return string.Empty;
            }

            if (IsAutoRenewEnabled())
            {
                return string.Empty;
            }

            // TotalDays can be fractional because FinishDate keeps its time while Today is
            // midnight: a finish at noon today gives 0.5 and "0.5 days left".
            double days = (SubscriptionResponse.FinishDate.Value - DateTime.Today).TotalDays;
            if (days <= 0)
            {
                return "expired";
            }

            return days.ToString() + " days left";
        }

        #endregion Members

        #region Divisions

        /// <summary>
        /// A division is found by name ignoring case; an unknown name is refused even for admins.
        /// </summary>
        public bool CanAccessDivision(string divisionName)
        {
            var division = Divisions.FirstOrDefault(d => d.Name.Equals(divisionName, StringComparison.CurrentCultureIgnoreCase));
            if (division == null)
            {
                return false;
            }

            // Admins reach every existing division; other users need their own email among its
            // members, compared ignoring case.
            return IsAdmin() || division.Members.Any(m => m.Email.Equals(EmailToken.Email, StringComparison.CurrentCultureIgnoreCase));
        }

        public async Task FetchDivisions()
        {
            if (!IsLoggedIn())
            {
                return;
            }

            // Set directly, so it lasts only until SubscriptionResponse is next assigned, which
            // resets Divisions from that reply.
            Divisions = await DivisionsClient.GetDivisionsForTeamAsync();
        }

        #endregion Divisions

        public ShareClient GetShareClient()
        {
            return shareClient;
        }

        public bool ShareView(string emails, string message, string viewType, string viewName, string drive365FileId, string projectName, string appCode)
        {
            // Sends the signed-in email and token with the share request.
            return shareClient.ShareView(Email, Token, emails, message, viewType, viewName, drive365FileId, projectName, appCode);
        }

        /// <summary>
        /// Shows the trial-over or subscription-expired dialog for an expired status and returns
        /// true so the caller stops; otherwise false.
        /// </summary>
        public bool ShouldShowTrialDialogs()
        {
            if (Instance.IsExpired())
            {
                if (SubscriptionResponse != null)
                {
                    if (SubscriptionResponse.IsTrial)
                        AppDelegate.Instance.ShowTrialOverDialog();
                    else
                        AppDelegate.Instance.ShowSubscriptionExpiredDialog();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a copy of the cached member list, or null when there is no reply or no list.
        /// </summary>
        public SolroTro.SubscriptionResponse.TeamMember[] TeamMembers
        {
            get {
                if (SubscriptionResponse == null)
                {
                    return null;
                }
                if (SubscriptionResponse.TeamMembers == null)
                {
                    return null;
                }
                return SubscriptionResponse.TeamMembers.ToArray();
            }

        }

        /// <summary>
        /// Starts empty, so the first read of TeamMembersInfo with any team members triggers a
        /// fetch.
        /// </summary>
        SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo[] m_TeamMemberInfo = new SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo[0];

        public SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo[]  TeamMembersInfo
        {
            get
            {
                // Fetches synchronously whenever the count differs from the cache: three members
                // against an empty cache fetches, while a swapped member with the count unchanged
                // keeps the old data.
                if (TeamMembers != null && TeamMembers.Length != m_TeamMemberInfo.Length)
                {
                    // fetch members information.
                    SolroTro.Models.GetTeamMembersInfoResponse response = TeamClient.GetTeam(new GetTeamMembersInfoRequest { Email = Instance.Email, Token = Instance.Token });
                    TeamMembersInfo = response.Members;
                }
                return m_TeamMemberInfo;
            }

            private set
            {
                m_TeamMemberInfo = value;
            }
        }

        /// <summary>
        /// Async counterpart of the lazy fetch: replaces the cache unconditionally when signed in.
        /// </summary>
        public async Task FetchTeamMembersInfo()
        {
            if (!IsLoggedIn())
            {
                return;
            }

            // fetch members information.
            var response = await TeamClient.GetTeamAsync(new GetTeamMembersInfoRequest { Email = Instance.Email, Token = Instance.Token });
            TeamMembersInfo = response.Members;
        }

        #region Add, Remove, Update Team Members

        /// <summary>
        /// Turns a portal error into display text: only messages flagged as language keys and
        /// present in the dictionary are translated; plain text or a missing error gives an empty
        /// string.
        /// </summary>
        public static string GetMessage(SolroTro.src.Errors.UpsApiException exception)
        {
            try
            {
                if (exception == null || exception.Error == null)
                {
                    return "";
                }
                var upsApiErrorResponse = exception.Error;
                var message = "";
                string value;
                if (upsApiErrorResponse.IsLangKey && !string.IsNullOrEmpty(upsApiErrorResponse.Message) &&
                    Global.lang.HPVDictionary.TryGetValue(upsApiErrorResponse.Message, out value))
                {
                    message = Global.lang.ValueForKey(upsApiErrorResponse.Message);

                    // ErrorDetails fill the {0}, {1} placeholders of the translated text; a format
                    // that needs more values than given throws and ends as "Server Error".
                    if (upsApiErrorResponse.ErrorDetails != null && upsApiErrorResponse.ErrorDetails.Length > 0)
                        message = string.Format(message, upsApiErrorResponse.ErrorDetails);
                }

                return message;
            }
            catch (Exception)
            {
                return "Server Error";
            }
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Validates a new member against the caller's rights and free seats, adds them through the
        /// portal, and refreshes the cached team on success; every refusal shows a message and
        /// returns null.
        /// </summary>
        public static SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo AddNewTeamMember(SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo info, bool fromShare = false, string recipients = "")
        {
            var ups = Instance;

            if(!IsValidEmail(info.Email))
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_InvalidEmailAddress"), NSAlertStyle.Informational);
                return null;
            }

            // Non-admins may only add read-only members.
            if (!ups.IsAdmin())
            {
                if (info.Role != GetTeamMembersInfoResponse.Roles.ReadOnly)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_AssignEditorError1"), NSAlertStyle.Informational);
                    return null;
                }
            }

            // Outside a running trial, adding an Editor needs at least one free seat; read-only
            // members never need one.
            if (!ups.IsInTrial() || ups.IsTrialExpired())
            {
                if (ups.GetQtyAvailable() <= 0 && info.Role == GetTeamMembersInfoResponse.Roles.Editor)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_NoSubscriptionAvailable"), NSAlertStyle.Informational);
                    return null;
                }
            }
            try
            {
                var result = ups.TeamClient.AddNewTeamMember(new AddMemberRequest { Email = Instance.Email, Token = Instance.Token, EmailRecipients = recipients, MemberInfo = info,  FromShare = fromShare });
                if (result != null)
                {
                    // A successful add refreshes the cached team so seat counts and lists stay
                    // current.
                    ups.RefreshTeamMembers();
                }
                return result;
            }
            catch (UpsApiException ex)
            {
                ErrorHandler.ShowMessage(GetMessage(ex), NSAlertStyle.Informational);
            }

            return null;
        }

        /// <summary>
        /// Reads TeamMembersInfo, so this may fetch the team first; null when no owner is listed.
        /// </summary>
        public SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo GetTeamOwner()
        {
            return TeamMembersInfo.FirstOrDefault(tm => tm.IsTeamOwner);
        }

        /// <summary>
        /// Admins only, and never themselves or the team owner; email comparisons here are exact,
        /// unlike the case-insensitive ones in UpdateTeamMember.
        /// </summary>
        public static void RemoveTeamMember(string email)
        {
            var ups = Instance;

            if (!ups.IsAdmin())
            {
                ErrorHandler.ShowMessage(Global.app.Lang.ValueForKey("kDivisions_OnlyAdminMsg1"), NSAlertStyle.Informational);
                return;
            }
            if (email == Instance.Email)
            {
                ErrorHandler.ShowMessage(Global.app.Lang.ValueForKey("kUps_CantDeleteYourself"), NSAlertStyle.Informational);
                return;
            }

            var teamOwner = ups.GetTeamOwner();
            if (email == teamOwner.Email)
            {
                ErrorHandler.ShowMessage(Global.app.Lang.ValueForKey("kUps_CantDeleteTeamOwner"), NSAlertStyle.Informational);
                return;
            }

            try
            {
                // Unlike add and update, no RefreshTeamMembers follows this call.
                ups.TeamClient.RemoveTeamMember(new RemoveTeamMemberRequest { Email = Instance.Email, Token = Instance.Token, MemberEmail = email });
            }
            catch (UpsApiException ex)
            {
                ErrorHandler.ShowMessage(GetMessage(ex), NSAlertStyle.Informational);
            }
        }

        /// <summary>
        /// Checks sign-in, required fields and email form, then compares the change with the stored
        /// member to enforce admin, role and seat rules before sending it.
        /// </summary>
        public static SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo UpdateTeamMember(SolroTro.Models.GetTeamMembersInfoResponse.TeamMemberInfo info)
        {
            var ups = Instance;

            bool isAdmin=false;
            if (ups.IsLoggedIn())
            {
                isAdmin = ups.IsAdmin();
            }
            else
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_MustBeLoggedIn"), NSAlertStyle.Informational);
                return null;
            }
            

            if (string.IsNullOrEmpty(info.Email))
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("TgfDlg_AddNewMember_EmailAddressReqMsg"), NSAlertStyle.Informational);
                return null;
            }

            if (string.IsNullOrEmpty(info.Name))
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("TgfDlg_AddNewMember_NameReqMsg"), NSAlertStyle.Informational);
                return null;
            }

            if (!IsValidEmail(info.Email))
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_InvalidEmailAddress"), NSAlertStyle.Informational);
                return null;
            }
            // The stored entry is found ignoring case in TeamMembersInfo, which may fetch from the
            // server; the rules below compare against it.
            var originalMemberInfo = ups.TeamMembersInfo.FirstOrDefault(m => m.Email.Equals(info.Email, StringComparison.CurrentCultureIgnoreCase));

            #region validate admin
            // Changing the admin flag needs an admin or the team owner, and nobody may change
            // their own flag.
            if (originalMemberInfo.IsAdmin != info.IsAdmin)
            {
                if (!(isAdmin))
                {
                    if (!ups.IsTeamOwner())
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"), NSAlertStyle.Informational);
                        return null;
                    }
                }

                if (info.Email.Equals(Instance.Email, StringComparison.CurrentCultureIgnoreCase))
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_CantChangeAdminYourself"), NSAlertStyle.Informational);
                    return null;
                }
            }
            #endregion

            // A non-admin may change a member's role only to ReadOnly.
            if (!isAdmin)
            {
                if (info.Role != originalMemberInfo.Role)
                {
                    // only care when promoting from Read-Only to Editor, i.e.:
                    // We don't care when changing a member from Editor to ReadOnly, ok.
                    if (info.Role != GetTeamMembersInfoResponse.Roles.ReadOnly)
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_AssignEditorError1"), NSAlertStyle.Informational);
                        return null;
                    }
                }
            }

            // Promotion to Editor outside a running trial needs a free seat, as in
            // AddNewTeamMember.
            if (info.Role != originalMemberInfo.Role)
            {
                // if not in trial, or if showTrialOver or showSubscriptionExpired
                if (!ups.IsInTrial() || ups.IsTrialExpired())
                {
                    // only need to care when promoting from Read-Only to Editor
                    // i.e.:
                    //  No need to check available editor subscriptions when becoming Read-Only
                    if (info.Role == GetTeamMembersInfoResponse.Roles.Editor)
                    {
                        if (ups.GetQtyAvailable() <= 0)
                        {
                            ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUps_NoSubscriptionAvailable"), NSAlertStyle.Informational);
                            return null;
                        }
                    }
                }
            }

            try
            {
                var result = ups.TeamClient.UpdateTeamMember(new UpdateTeamMemberRequest
                {
                    Email = Instance.Email,
                    Token = Instance.Token,
                    TeamMemberInfo = info
                });
                if (result != null)
                {
                    // A successful update refreshes the cached team, which may in turn refresh the
                    // whole subscription if the caller's own role changed.
                    ups.RefreshTeamMembers();
                }
                return result;
            }
            catch (UpsApiException ex)
            {
                ErrorHandler.ShowMessage(GetMessage(ex), NSAlertStyle.Informational);
            }

            return null;
        }

        #endregion Add, Remove, Update Team Members

        #region Purchase

        /// <summary>
        /// Purchased means a valid subscription for this app that is neither a trial nor marked
        /// expired.
        /// </summary>
        public bool IsPurchased()
        {
            if (IsInTrial())
            {
                return false;
            }

            return IsSubscriptionValid() && !IsExpired();
        }

        /// <summary>
        /// Four checks: type HPU, status "Active", and a FinishDate not in the past; a null
        /// FinishDate passes the date check.
        /// </summary>
        public bool IsEditorSubscriptionValid()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "HPU")
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }

            if (SubscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Type only: an expired or inactive viewer subscription still counts here, unlike
        /// IsAdvViewerSubscriptionValid.
        /// </summary>
        public bool IsAdvViewerSubscription()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "PVU")
            {
                return false;
            }

            return true;
        }

        public bool IsAdvViewerSubscriptionValid()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "PVU")
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }

            if (SubscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same checks as the editor variant for a team (PMO) subscription; the Business and
        /// Standard variants below add a TeamType test.
        /// </summary>
        public bool IsTeamSubscriptionValid()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "PMO")
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }

            if (SubscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }

            return true;
        }

        public bool IsActiveBusinessPlan()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "PMO")
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }

            if (SubscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }

            if (subscriptionResponse.TeamType != "Business")
            {
                return false;
            }

            return true;
        }

        public bool IsActiveStandardPlan()
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionType != "PMO")
            {
                return false;
            }

            if (SubscriptionResponse.SubscriptionStatus != "Active")
            {
                return false;
            }

            if (SubscriptionResponse.FinishDate < DateTime.Now)
            {
                return false;
            }

            if (SubscriptionResponse.TeamType != "Standard")
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Organisation name from the cached reply; empty when signed out or with no reply.
        /// </summary>
        public string TeamName
        {
            get
            {
                if (!IsLoggedIn())
                {
                    return "";
                }

                if (SubscriptionResponse == null)
                {
                    return "";
                }

                return SubscriptionResponse.OrganizationName;
            }
        }

        /// <summary>
        /// No member list counts as alone, as does a list of one.
        /// </summary>
        public bool IsAloneInTeam()
        {
            var teamMembers = TeamMembers;
            if (teamMembers == null)
            {
                return true;
            }

            return teamMembers.Length <= 1;
        }

        /// <summary>
        /// Purchase is handed to the application delegate's direct-purchase dialog, tagged with
        /// where it was opened.
        /// </summary>
        public void Purchase(DirectPurchaseOpenedFrom openLocation = DirectPurchaseOpenedFrom.Other)
        {
            ((AppDelegate)NSApplication.SharedApplication.Delegate).ShowDirectPurchaseDialog(openLocation);
        }

        public void StartTrialCompleteEditor()
        {
            StartTrial("HPU");
        }

        public void StartTrialAdvViewer()
        {
            StartTrial("PVU");
        }

        /// <summary>
        /// Starts an HPU or PVU trial on the portal; without credentials it opens sign-in instead,
        /// and success refreshes the subscription.
        /// </summary>
        private void StartTrial(string product)
        {
            if (Email != null && Token != null)
            {
                try
                {
                    StartTrialResponse response = accountClient.StartTrial(new StartTrialRequest
                    {
                        Email = Email,
                        Token = Token,
                        Product = product
                    });

                    // Each reply status gets its own message; a status outside these three shows
                    // nothing.
                    if (response.Status == StartTrialStatus.TrialAlreadyStarted)
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_TrialAlreadyStarted"), NSAlertStyle.Informational);
                    }
                    else if (response.Status == StartTrialStatus.Error)
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_StartTrialProblem"), NSAlertStyle.Informational);
                    }
                    else if (response.Status == StartTrialStatus.Ok)
                    {
                        // Any product other than PVU is named as the editor trial.
                        var trialSubscriptionText = product == "PVU" ? "Advanced Viewer Universal Platform Trial Subscription" : "Standard Editor Universal Platform Trial Subscription";
                        ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKey("kUPS_TrialSuccesfullyStarted"), trialSubscriptionText), NSAlertStyle.Informational);
                        RefreshSubscriptionFromServer();
                    }
                }
                catch (Exception)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_StartTrialProblem") + " " + AppDelegate.lang.ValueForKey("kUPS_PleaseCheckInternet"), NSAlertStyle.Informational);
                }
            }
            else
            {
                SignIn();
            }
        }

        /// <summary>
        /// The referral is built the same way as GetPlatform, e.g. PVM_STORE for the store viewer
        /// build.
        /// </summary>
        public SignUpResponse SignUp(string email, string password, bool sendMails)
        {
            return accountClient.SignUp(new SignUpRequest
            {
                Email = email,
                Password = password,
                ApplicationReferral = (AppDelegate.IsProjectPlan ? "HPM" : "PVM") + (AppDelegate.InStore ? "_STORE" : ""),
                SendMails = sendMails,
            });
        }

        /// <summary>
        /// Sends the store receipt for the signed-in account, tagged as coming from the Mac app.
        /// </summary>
        public bool AddAppleSubscriptionToUps(string receipt)
        {
            return subscriptionClient.AddStoreSubscription(new AddStoreSubscriptionRequest
            {
                Email = Email,
                Token = Token,
                From = "MAC",
                Receipt = receipt,
            });
        }

        public bool UpdateStoreSubscriptionToUps(string receipt)
        {
            var request = new UpdateStoreSubscriptionRequest
            {
                Email = Email,
                Token = Token,
                From = "MAC",
                Receipt = receipt,
            };
            // Update only if the new store subscription's final date is greater than the the previous one.
            // That can be checked in the Server.
            // If it is lower, server throws an exception.
            return subscriptionClient.UpdateStoreSubscription(request);
        }

        /// <summary>
        /// Creates the organisation's drive folder with the drive consumer's credentials rather
        /// than EmailToken, stores its id in the cached reply and returns it; any failure shows a
        /// message and returns null.
        /// </summary>
        public string UPSCreateAndAssignDrive365OrganizationFolder()
        {
            var credentials = ((Drive365Consumer)AppDelegate.clouds["drive365"]).Credentials;

            if (credentials.Email != null && credentials.Token != null)
            {
                // OrganizationId is nullable; only a present id is cast to int and sent.
                if (SubscriptionResponse.OrganizationId != null)
                {
                    try
                    {
                        var response = accountClient.CreateAndAssignDrive365OrganizationFolder(new CreateDrive365FolderRequest
                        {
                            Email = credentials.Email,
                            Token = credentials.Token,
                            OrganizationID = (int)SubscriptionResponse.OrganizationId,
                        });
                        if (response == null || response.Status == CreateDrive365FolderStatus.Error)
                        {
                            ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_Drive365CreationError"), NSAlertStyle.Informational);
                        }
                        else if (response.Status == CreateDrive365FolderStatus.Ok)
                        {
                            SubscriptionResponse.Drive365OrganizationFolderId = response.Drive365FolderId;
                            return response.Drive365FolderId;
                        }
                    }
                    catch (Exception)
                    {
                        ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kUPS_Drive365CreationError"), NSAlertStyle.Informational);
                    }
                }
            }

            return null;
        }

        #endregion Purchase

        /// <summary>
        /// Matches the name exactly, case included.
        /// </summary>
        public bool IsTeamMember(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return false;
            if (subscriptionResponse == null)
            {
                return false;
            }

            var teamMemberList = SubscriptionResponse.TeamMembers;
            if (teamMemberList == null)
            {
                return false;
            }

            return teamMemberList.Any(tm => tm.Name == resourceName);
        }

        /// <summary>
        /// Matches the email ignoring case with invariant rules.
        /// </summary>
        public bool IsTeamMemberByEmail(string emailAddress)
        {
            if (SubscriptionResponse == null)
            {
                return false;
            }
            if (SubscriptionResponse.TeamMembers == null)
            {
                return false;
            }
            return SubscriptionResponse.TeamMembers
                .Any(teamMember => teamMember.Email.Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Decides membership for a project resource by email; when several resources share that
        /// email it uses names, then the lowest ID, so only one of them counts as the member.
        /// </summary>
        public bool IsTeamMember(Resource resource)
        {
            if (resource == null || string.IsNullOrEmpty(resource.EmailAddress))
            {
                return false;
            }

            if (SubscriptionResponse == null)
            {
                return false;
            }

            var teamMemberList = SubscriptionResponse.TeamMembers;
            if (teamMemberList == null)
            {
                return false;
            }

            // The list includes the resource itself, so a count of 1 means the email is unique in
            // the file.
            var duplicateEmails = resource.ParentFile.GetAllResources()
                   .Where(r => ((Resource)r).EmailAddress?.Equals(resource.EmailAddress, StringComparison.CurrentCultureIgnoreCase) ?? false);

            if (duplicateEmails.Count() == 1)
            {
                // With a unique email the test is an exact, case-sensitive email match.
                return SubscriptionResponse.TeamMembers.Any(teamMember => teamMember.Email == resource.EmailAddress);
            }
            else
            {
                var matchingTeamMember = teamMemberList.FirstOrDefault(tm => tm.Email.Equals(resource.EmailAddress, StringComparison.CurrentCultureIgnoreCase));

                if (matchingTeamMember == null)
                    return false;

                // Another resource with this email that carries the member's name takes the
                // membership, so this one does not.
                if (duplicateEmails.Any(r => ((Resource)r).Name.Equals(matchingTeamMember.Name) && !matchingTeamMember.Name.Equals(resource.Name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return false;
                }
                else if (teamMemberList.Any(teamMember => teamMember.Name.Equals(resource.Name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return true;
                }
                else
                {
                    // No name matches: the lowest-ID resource with the email wins. Resources with
                    // IDs 3 and 5 sharing a member's email, neither named like any member, make
                    // only ID 3 the member.
                    var firstAppearanceResource = duplicateEmails.OrderBy(r => ((Resource)r).ID).FirstOrDefault(r => ((Resource)r).EmailAddress.Equals(resource.EmailAddress, StringComparison.CurrentCultureIgnoreCase));

                    if (firstAppearanceResource == null)
                        return false;

                    if (((Resource)firstAppearanceResource).ID == resource.ID)
                        return true;

                    return false;
                }
            }
        }

        /// <summary>
        /// Emails are compared after lowering both sides; null when there is no reply, no list or
        /// no match.
        /// </summary>
        public string GetTeamMemberNameByEmail(string email)
        {
            if (subscriptionResponse == null)
            {
                return null;
            }
   
            if (subscriptionResponse.TeamMembers == null)
            {
                return null;
            }

            return SubscriptionResponse.TeamMembers.FirstOrDefault(tm => tm.Email.ToLower() == email.ToLower())?.Name;
        }

        public string GetName()
        {
            if (!IsLoggedIn())
            {
                return string.Empty;
            }

            if (SubscriptionResponse == null)
            {
                return string.Empty;
            }

            if (SubscriptionResponse.TeamMembers == null)
            {
                return string.Empty;
            }

            // Exact email match against the signed-in email; no match gives an empty string.
            var member = SubscriptionResponse.TeamMembers.FirstOrDefault(teamMember => teamMember.Email == Email);

            if (member != null)
            {
                return member.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Re-reads the subscription and updates the cached member list in place; a changed role
        /// triggers a full refresh and, with a drive file open, closes every document.
        /// </summary>
        public void RefreshTeamMembers()
        {
            if (IsLoggedIn())
            {
                try
                {
                    var response = subscriptionClient.GetSubscriptionInfo(new SubscriptionRequest { Email = Email, Token = Token });
                    // Changed in place, so SubscriptionValidate and Divisions are not recomputed
                    // here.
                    SubscriptionResponse.TeamMembers = response.TeamMembers;
                    if (SubscriptionResponse.QtyAssigned != response.QtyAssigned
                        || SubscriptionResponse.QtyAvailable != response.QtyAvailable
                        || SubscriptionResponse.QtyPurchased != response.QtyPurchased
                        )
                    {
                        // Only QtyPurchased is copied when any of the three quantities differ.
                        SubscriptionResponse.QtyPurchased = response.QtyPurchased;
                    }
                    if (SubscriptionResponse.Role != response.Role)
                    {
                        RefreshSubscriptionFromServer();
                        if (((AppDelegate)NSApplication.SharedApplication.Delegate).IsDrive365FileIsOpened())
                        {
                            ErrorHandler.ShowMessage("Team Role changed. Please re-open your project file!", NSAlertStyle.Informational);
                            ((AppDelegate)NSApplication.SharedApplication.Delegate).CloseAllDocuments();
                        }

                    }

                    // Team scheduling is told about the new member information on every successful
                    // refresh.
                    TeamWorkSchedule.Instance.OnUpsInfoChanged();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// For each new member with a same-named resource in the open file, copies the cached
        /// member's email onto that resource; any change notifies team scheduling, then the
        /// document is redrawn.
        /// </summary>
        public void UpdateNewTeamMembersProjectInfo(SolroTro.SubscriptionResponse.TeamMember[] newTeamMembers, MyDocument myDocument)
        {
            if (Global.app.mFile == null)
                return;

            var currentTeamMembers = Instance.TeamMembers;
            // Nothing happens without cached team members, even if new members were passed.
            if (currentTeamMembers != null && currentTeamMembers.Length > 0)
            {
                bool changedResourceInformation = false;

                foreach (var teamMember in newTeamMembers)
                {
                    var mppResource = (Resource)Global.app.mFile.GetAllResources().FirstOrDefault(r => ((Resource)r).Name == teamMember.Name);
                    if (mppResource != null)
                    {
                        var matchingMember = currentTeamMembers.FirstOrDefault(tm => tm.Name == teamMember.Name);
                        if (matchingMember != null)
                        {
                            if (mppResource.EmailAddress != matchingMember.Email)
                            {
                                changedResourceInformation = true;
                            }

                            mppResource.SetField(ResourceField.EmailAddress, matchingMember.Email);
                        }
                        else
                        {
                            matchingMember = currentTeamMembers.FirstOrDefault(tm => tm.Name == teamMember.Name);
                            if (matchingMember != null)
                            {
                                if (mppResource.Name != matchingMember.Name)
                                {
                                    changedResourceInformation = true;
                                }

                                mppResource.SetField(ResourceField.Name, matchingMember.Name);
                            }
                        }
                    }
                }

                if (changedResourceInformation)
                    TeamWorkSchedule.Instance.OnLocalProjectChanged();

                myDocument.RefreshScreen();
            }
        }

        /// <summary>
        /// Renames work resources to match team members found by email, using the member's email as
        /// the name when the member name is empty, then redraws the current document.
        /// </summary>
        public void SyncTeamMemberResourceNames()
        {
            var teamMembers = TeamMembers;

            if (teamMembers == null || teamMembers.Length == 0)
                return;
            if (Global.app.mFile == null)
                return;

            //Using a Dictionary to speed up search
            Dictionary<string, Resource> ResourceWithEmail =
            Global.app.mFile.GetAllResources()
                        .Select(r => (Resource)r)
                        .Where(res => res != null && res.Type.ResourceType == MPPResourceTypeEnum.WORK && !string.IsNullOrEmpty(res.EmailAddress))
                        .GroupBy(res => res.EmailAddress)  // Group by EmailAddress to avoid duplicates
                        .Select(g => g.First()) // for duplicates select the first occurrence
                        .ToDictionary(res => res.EmailAddress, res => res);

            foreach (var teamMember in teamMembers)
            {
                Resource resource = null;
                ResourceWithEmail.TryGetValue(teamMember.Email, out resource);
                if (resource != null)
                {
                    string nameToSet = String.IsNullOrEmpty(teamMember.Name) ? teamMember.Email : teamMember.Name;
                    if (resource.Name != nameToSet)
                        resource.SetField(ResourceField.Name, nameToSet);
                }
            }

            if (MyDocument.CurrentDocument != null)
                MyDocument.CurrentDocument.RefreshScreen();
        }

        /// <summary>
        /// Sends the extra business details for the signed-in account.
        /// </summary>
        public void SetMoreDetails(string businessName, string businessSize, string projectManagementExp)
        {
            accountClient.SetMoreDetails(new SetMoreDetailsRequest()
            {
                Email = Email,
                Token = Token,
                BusinessName = businessName,
                BusinessSize = businessSize,
                ProjectManagementExp = projectManagementExp
            });
        }

        #region Kits

        public bool Share(string shareAs, System.IO.MemoryStream memoryStream, string emails, string projectName, string projectlink, string message, string appCode)
        {
            // ToArray copies the whole stream content whatever its Position, and the bytes are
            // sent as Base64.
            return shareClient.Share(new SolroTro.Models.Share.ShareRequest
            {
                Email = Email,
                Token = Token,
                ShareAs = shareAs,
                Base64FileContent = memoryStream == null ? null : Convert.ToBase64String(memoryStream.ToArray()),
                ToEmails = emails,
                ProjectName = projectName,
                ProjectLink = projectlink,
                Message = message,
                AppCode = appCode,
            });
        }

        public SharedFileInfoModel GetSharedFileInfo(string externalId)
        {
            return shareClient.GetSharedFileInfo(externalId, Email, Token);
        }

        /// <summary>
        /// Share links are built from BaseUrl, so a beta build gets beta links.
        /// </summary>
        public string GetShareLinkBaseUrl()
        {
            return BaseUrl + "/" + shareClient.GetOpenShareUrlPath();
        }

        #endregion

        #region Plans

        public void StartBusinessTrialFromStandardTrial()
        {
            accountClient.StartBusinessTrialFromStandardTrial(new StartBusinessTrialFromStandardTrialRequest()
            {
                Email = Email,
                Token = Token
            });
        }

        public void StartBusinessTrial()
        {
            accountClient.StartBusinessTrial(new BusinessTrialRequest()
            {
                Email = Email,
                Token = Token,
            });
        }

        /// <summary>
        /// The trial length comes from AppDelegate.TrialDaysValue.
        /// </summary>
        public void StartBusinessTrialWithDays()
        {
            accountClient.StartBusinessTrialWithDays(new BusinessTrialRequest()
            {
                Email = Email,
                Token = Token,
            }, AppDelegate.TrialDaysValue);
        }

        public void CancelBusinessTrial()
        {
            accountClient.CancelBusinessTrial(new BusinessTrialRequest()
            {
                Email = Email,
                Token = Token,
            });
        }

        public bool WasBussinessSubscriptionStartedWhileStandardPurchased()
        {
            if (!IsLoggedIn())
            {
                return false;
            }

            if (SubscriptionResponse == null)
            {
                return false;
            }

            // A stored false is returned as false, and no value also gives false.
            if (SubscriptionResponse.BussinesTrialWhilePurchased != null)
                return SubscriptionResponse.BussinesTrialWhilePurchased.Value;
            return false;
        }

        public bool UserAlreadyHadBusinessTrial()
        {
            if (!IsLoggedIn())
            {
                return false;
            }

            if (SubscriptionResponse == null)
            {
                return false;
            }

            // True whenever the flag holds any value, true or false.
            return SubscriptionResponse.BussinesTrialWhilePurchased != null;
        }


        #endregion Plans

        #region Login

        /// <summary>
        /// Returns true at once when signed in; otherwise opens the get-started flow and returns
        /// false unless its callback ran before returning.
        /// </summary>
        public bool ShowLogIn(HTrack.Events triggerEvent, bool requiresEditor = false)
        {
            // Automatically assume that once we're signed, the user signed up or signed in
            //  this flow is introduced when the user wants to click Join Team Members or Ask Subscription of editors
            var ret = true;
            if (!IsLoggedIn())
            {
                ret = false;
                ShowGetStartedDialog(triggerEvent, () =>
                {
                    ret = true;
                }, requiresEditor);
            }
            return ret;
        }

        public void ShowGetStartedDialog(HTrack.Events triggerEvent, Action onSignedIn = null, bool requiresEditor = false)
        {
            // A read-only member doing an editor task: an Editor role or team owner with no valid
            // subscription sees the trial-over or expired dialog; everyone else in this branch
            // sees the editors-only feature dialog.
            if(requiresEditor && IsLoggedIn() && IsReadOnly()){ 
                // Automatically assume that once we're signed, the user signed up or signed in
                //  this flow is introduced when the user wants to click Join Team Members or Ask Subscription of editors
                if (SubscriptionResponse != null)
                {
                    if (SubscriptionResponse.Role == "Editor"
                    || SubscriptionResponse.IsTeamOwner)
                    {
                        if (!IsSubscriptionValid())
                        {
                            if (SubscriptionResponse.IsTrial)
                                AppDelegate.Instance.ShowTrialOverDialog();
                            else
                                AppDelegate.Instance.ShowSubscriptionExpiredDialog();

                            return;
                        }
                    }
                    
                }
                AppDelegate.Instance.ShowFeatureForEditorsDialog();
            }
            else
            {
                // Otherwise enforcement builds show the enforcement dialog and the rest show the
                // why-upgrade dialog for the trigger.
                if (AppDelegate.SubscriptionEnforcement)
                    Instance.ShowEnforcementDialog();
                else
                    AppDelegate.ShowWhyUpgradeDialog(triggerEvent);
            }
        }

        #endregion Login

        /// <summary>
        /// Read from the global template settings on every access.
        /// </summary>
        public TemplateOptions GlobalSettings => Velvario.GlobalTemplate.Standard.Global.GetSettings();

        /// <summary>
        /// Must call after account changed, environment changed
        /// </summary>
        /// <param name="refresh"></param>
        public void InitGlobalSettings(bool refresh = true)
        {
            // Passes the team name plus load/save delegates backed by the KEY_GLOBAL_SETTINGS
            // entry; the save delegate reports whether Synchronize succeeded.
            Velvario.GlobalTemplate.Standard.Global.Init(Instance.GlobalClient, Instance.TeamName,
                        () => NSUserDefaults.StandardUserDefaults.StringForKey(KEY_GLOBAL_SETTINGS),
                        data =>
                        {
                            NSUserDefaults.StandardUserDefaults.SetString(data, KEY_GLOBAL_SETTINGS);
                            return NSUserDefaults.StandardUserDefaults.Synchronize();
                        });
            // The refresh is started without being awaited, so this returns before new settings
            // arrive.
            if (refresh)
                RefreshGlobalSettingsAsync();
        }
        /// <summary>
        /// Blocking refresh with the current credentials; the default timeout of 0 is passed
        /// through as given.
        /// </summary>
        public bool RefreshGlobalSettings(int timeOutInSeconds = 0)
        {
            return Velvario.GlobalTemplate.Standard.Global.RefreshSettings(Instance.Email, Instance.Token, timeOutInSeconds);
        }
        public async Task<bool> RefreshGlobalSettingsAsync(int timeOutInSeconds = 0)
        {
            return await Velvario.GlobalTemplate.Standard.Global.RefreshSettingsAsync(Instance.Email, Instance.Token, timeOutInSeconds);
        }
        public async Task SaveGlobalSettingsAsync(SolroTro.Models.TemplateOptions.ResourceOptions options = null)
        {
            // Save first, then read back, so the local copy matches what the server stored.
            await Velvario.GlobalTemplate.Standard.Global.SetSettingsAsync(Instance.Email, Instance.Token, options);
            await Velvario.GlobalTemplate.Standard.Global.RefreshSettingsAsync(Instance.Email, Instance.Token);
        }

        public void ApplyGlobalSettings(MPPFile file)
        {
            // A missing key reads as false, so settings are applied only after the user has turned
            // them on.
            if (!NSUserDefaults.StandardUserDefaults.BoolForKey("GlobalSettingsEnabledByUser"))
                return;

            Velvario.GlobalTemplate.Standard.Global.ApplySettings(file);
        }

        #region Business

        /// <summary>
        /// Portal errors show an alert with the translated message and count as not in another
        /// team; other exceptions propagate.
        /// </summary>
        public static bool IsUserInAnotherTeam(string email)
        {
            try
            {
                return Instance.TeamClient.IsUserInAnotherTeam(new SolroTro.src.Models.Members.CanBeInvitedRequest
                {
                    InvitedUserEmail = email,
                    InvitingUserEmail = Instance.Email
                });
            }
            catch (SolroTro.src.Errors.UpsApiException ex)
            {
                new NSAlert
                {
                    MessageText = GetMessage(ex)
                }.RunModal();
                return false;
            }
        }


        /// <summary>
        /// Sends the invitation from the signed-in account; portal errors show an alert and return
        /// false.
        /// </summary>
        public static bool SendTeamInvitation(string email)
        {
            try
            {
                return Instance.TeamClient.SendTeamInvitation(new SolroTro.src.Models.Members.SendTeamInvitationRequest
                {
                    InvitingUserEmail = Instance.Email,
                    Token = Instance.Token,
                    InvitedUserEmail = email,
                });
            }
            catch (SolroTro.src.Errors.UpsApiException ex)
            {
                new NSAlert
                {
                    MessageText = GetMessage(ex)
                }.RunModal();
            }

            return false;
        }


        #endregion


        #region Files

        /// <summary>
        /// Requires a signed-in account: EmailToken is read without a check.
        /// </summary>
        public List<SolroTro.src.Models.Subprojects.SubprojectInfoResponse> GetSubprojectsInfo(List<string> subprojectsGuids)
        {
            var request = new SolroTro.src.Models.Subprojects.GetSubprojectsInfoRequest
            {
                Email = EmailToken.Email,
                Token = EmailToken.Token,
                SubprojectGuids = subprojectsGuids,
            };
            return masterSubprojectsClient.GetSubprojectsInfo(request);
        }

        /// <summary>
        /// Saves the master/subproject links for the signed-in account; also requires EmailToken.
        /// </summary>
        public void SaveSubprojectInfo(string masterGuid, List<string> subprojectsGuids)
        {
            var request = new SolroTro.src.Models.Subprojects.SaveSubprojectsInfoRequest
            {
                Email = EmailToken.Email,
                Token = EmailToken.Token,
                MasterProjectGuid = masterGuid,
                SubprojectGuids = subprojectsGuids,
            };
            masterSubprojectsClient.SaveSubscriptionInfo(request);
        }

        /// <summary>
        /// Asks the portal which subprojects changed after lastUpdateTime.
        /// </summary>
        public async Task<List<SolroTro.src.Models.Subprojects.SubprojectsRefresh>> GetShouldRefreshSubprojects(
            List<string> subprojectsGuids, DateTime lastUpdateTime)
        {
            var request = new SolroTro.src.Models.Subprojects.SubprojectRefreshRequest
            {
                Email = EmailToken.Email,
                Token = EmailToken.Token,
                LastUpdateRequestTime = lastUpdateTime,
                SubprojectGuids = subprojectsGuids,
            };
            return await masterSubprojectsClient.ShouldRefreshSubprojects(request);
        }

        #endregion Files

        /// <summary>
        /// Signed in with credentials: the server's id, or the current local id if the call fails.
        /// Otherwise a new random Guid on each call.
        /// </summary>
        public async Task<Guid> GetAccountTrackingId()
        {
            if (IsLoggedIn() && !String.IsNullOrEmpty(Email) && !String.IsNullOrEmpty(Token))
            {
                try
                {
                    var accountTrackingId = await trackingClient.GetAccountTrackingIdAsync(Email, Token);
                    return accountTrackingId;
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                    return AccountTrackingManager.Instance.AccountTrackingId;
                }
            }
            return Guid.NewGuid();
        }

        public void LogAccountTrackingId()
        {
            if (!IsLoggedIn())
                return;
            var userTrackingId = AccountTrackingManager.Instance.AccountTrackingId;
            LogAccountTrackingId(userTrackingId);
        }

        /// <summary>
        /// Email and token are copied before Task.Run, so the log carries the account current at
        /// the call even after a sign-out.
        /// </summary>
        public void LogAccountTrackingId(Guid userTrackingId)
        {
            if (!IsLoggedIn())
                return;
            string userEmail = Email;
            string userToken = Token;
            Task.Run(async () =>
            {
                try
                {
                    await trackingClient.LogAccountTrackingIdAsync(userEmail, userToken, userTrackingId);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Trial length as reported by the account client.
        /// </summary>
        public int GetTrialDays()
        {
            return accountClient.GetTrialDays();
        }

        /// <summary>
        /// Sets or replaces one query parameter and returns the rebuilt URL; with the query
        /// a=1&amp;b=x, key a and value 2 give a=2&amp;b=x, and values are URL-encoded when the
        /// query is written back.
        /// </summary>
        public static string AddQueryParameter(string url, string key, string value)
        {
            UriBuilder uri = new UriBuilder(url);
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            query[key] = value;
            uri.Query = query.ToString();
            return uri.ToString();
        }
    }
}
