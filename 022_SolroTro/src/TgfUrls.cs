/*
 * Builds the addresses the app uses for the account service and its web portal from one base
 * chosen at run time. The base starts as the live address, or as the VELVARIO_UPS_URL value when
 * that variable is set. Initialize may switch the base to the fixed beta address. Because the
 * properties are computed on each read, they follow the latest Initialize call. Ups instead
 * rewrites a given live address onto the environment value and never looks at the beta choice.
 */
using System;

namespace SolroTro.src
{
    /// <summary>
    /// Addresses of the account service and its portal pages; Initialize chooses the live or the
    /// beta service.
    /// </summary>
    public static class TgfUrls
    {
        /// <summary>
        /// The account service's address (its portal pages, with its API under "/api/"): the
        /// VELVARIO_UPS_URL environment variable where it is set, so runs and tests point it at
        /// this machine; else the live address.
        /// </summary>
        static readonly string Setting = Environment.GetEnvironmentVariable("VELVARIO_UPS_URL")?.TrimEnd('/');

        /// <summary>
        /// When the environment setting is present it also becomes the live base, so
        /// Initialize(false) keeps pointing at the setting.
        /// </summary>
        static readonly string LiveBaseUrl = Setting ?? "https://www.planning-service.example/ups";
        /// <summary>
        /// This address is fixed: the environment setting never replaces it, so Initialize(true)
        /// uses it even when VELVARIO_UPS_URL is set.
        /// </summary>
        const string BetaBaseUrl = "https://www.planning-service.example/upsbeta";

        /// <summary>
        /// Until Initialize runs, every property built on this field gives the live base. The field
        /// is a single static value shared by all callers in the process.
        /// </summary>
        static string _baseUrl = LiveBaseUrl;

        /// <summary>
        /// Initialize may be called more than once; each call replaces the base. An address a
        /// caller has already read and stored keeps the base it had at that moment.
        /// </summary>
        public static void Initialize(bool isBeta)
        {
            _baseUrl = isBeta ? BetaBaseUrl : LiveBaseUrl;
        }

        /// <summary>
        /// Ends with '/' so that a relative path such as 'Trial/IsTrialStarted' can be appended
        /// without adding a separator.
        /// </summary>
        public static string UpsApiEndpoint => _baseUrl + "/api/";

        /// <summary>
        /// An address the code gives under the live account service's "/ups" path, read under the
        /// setting above where it is set.
        /// </summary>
        public static string Ups(string givenUrl) => Setting == null ? givenUrl : Setting + givenUrl.Substring(givenUrl.IndexOf("/ups") + 4);

        /// <summary>
        /// Follows the beta choice, like the portal pages, though it sits outside Portal.
        /// </summary>
        public static string EnterpriseReportsDesigner => _baseUrl + "/App/EnterpriseReportsDesigner";
        /// <summary>
        /// Fixed address: neither the environment setting nor Initialize changes it, unlike the
        /// properties built on the base.
        /// </summary>
        public static string MoreInfoBusinessPlan => "https://www.planning-service.example/business-plan";
        public static string MoreInfoTeamRoles => "https://www.planning-service.example/team-roles";

        /// <summary>
        /// API endpoints under the base's '/api/Erix/' path; they switch with Initialize like the
        /// rest.
        /// </summary>
        public static class ErixGenerateProjectApi
        {
            /// <summary>
            /// Built at each read, so if Initialize runs between reading this endpoint and reading
            /// the result endpoint, the two calls go to different bases.
            /// </summary>
            public static string StartGenerateProjectRequestEndpoint => _baseUrl + "/api/Erix/GenerateProject";
            public static string GetGenerateProjectResultApiEndpoint => _baseUrl + "/api/Erix/GenerateProjectResult";
        }

        /// <summary>
        /// Portal addresses, grouped by path prefix: most sit under '/App/', some under '/api/' or
        /// '/Account/', and Home sits directly under the base.
        /// </summary>
        public static class Portal
        {
            /// <summary>
            /// Alias of the current base, read at each access. Every address below is this value
            /// followed by a fixed path.
            /// </summary>
            public static string BaseUrl => _baseUrl;

            /// <summary>
            /// With the beta base chosen, this gives the beta address followed by
            /// '/App/Activities'. With VELVARIO_UPS_URL set and no beta choice, it gives that value
            /// followed by the same path.
            /// </summary>
            public static string Activities => BaseUrl + "/App/Activities";
            public static string AddNewPeople => BaseUrl + "/App/AddNewPeople";
            public static string AddNewTeamMember => BaseUrl + "/App/AddNewTeamMember";
            public static string AddSubscriptionsWhileInTrial => BaseUrl + "/App/AddSubscriptionsWhileInTrial";
            public static string AddSubscriptionsWhileInTrialAutocompleted => BaseUrl + "/App/AddSubscriptionsWhileInTrialAutocompleted";
            public static string AddSubscriptionsWhileInTrialPurchase => BaseUrl + "/App/AddSubscriptionsWhileInTrialPurchase";
            /// <summary>
            /// Members are ordered by name, not by path prefix, so this '/api/' address sits among
            /// the '/App/' pages.
            /// </summary>
            public static string AddTrackTrialEvent => BaseUrl + "/api/Trial/AddTrackTrialEvent";
            public static string Billing => BaseUrl + "/App/Billing";
            public static string CancelSubscription => BaseUrl + "/App/CancelSubscription";
            public static string Categories => BaseUrl + "/App/Categories";
            public static string ChangePassword => BaseUrl + "/App/ChangePassword";
            public static string CreateAccountStore => BaseUrl + "/App/CreateAccountStore";
            public static string CustomFields => BaseUrl + "/App/CustomFields";
            public static string EditPaymentInformation => BaseUrl + "/App/EditPaymentInformation";
            public static string EnterpriseReports => BaseUrl + "/App/EnterpriseReports";
            public static string EnterpriseReportsDelete => BaseUrl + "/App/EnterpriseReportsDelete";
            public static string FewMoreDetails => BaseUrl + "/App/FewMoreDetails";
            public static string FewMoreDetailsLite => BaseUrl + "/App/FewMoreDetailsLite";
            public static string GetCampaignDetailsForTeam => BaseUrl + "/api/Campaign/GetCampaignDetailsForTeam";
            public static string GetSurveyDetails => BaseUrl + "/api/Survey/GetSurveyDetails";
            public static string Home => BaseUrl + "/Home";
            public static string IsTrialStarted => BaseUrl + "/api/Trial/IsTrialStarted";
            public static string KeepAccount => BaseUrl + "/App/KeepAccount";
            public static string KeepAutoRenew => BaseUrl + "/App/KeepAutoRenew";
            public static string Loading => BaseUrl + "/App/Loading";
            public static string ManagePlan => BaseUrl + "/App/ManagePlan";
            public static string MoreDetails => BaseUrl + "/App/MoreDetails";
            public static string MoreDetailsCompleteView => BaseUrl + "/App/MoreDetailsCompleteView";
            public static string MoreDetailsView => BaseUrl + "/App/MoreDetailsView";
            public static string MyTasks => BaseUrl + "/App/MyTasks";
            public static string Onboarding => BaseUrl + "/App/Onboarding";
            /// <summary>
            /// The property name carries an 'Onboarding' prefix that the path's last segment lacks,
            /// so search by path segment when matching it to the server.
            /// </summary>
            public static string OnboardingHasAnsweredAndPerformedFreeAction => BaseUrl + "/api/Onboarding/HasAnsweredAndPerformedFreeAction";
            public static string OnboardingSaveFreeActionMade => BaseUrl + "/api/Onboarding/SaveFreeActionMade";
            public static string OptionsForStartTrial => BaseUrl + "/App/OptionsForStartTrial";
            public static string OrderRejected => BaseUrl + "/App/OrderRejected";
            public static string PasswordWasChanged => BaseUrl + "/App/PasswordWasChanged";
            public static string PaymentInfoForTrial => BaseUrl + "/App/PaymentInfoForTrial";
            public static string PlaceOrder => BaseUrl + "/App/PlaceOrder";
            public static string Portfolios => BaseUrl + "/App/Portfolios";
            public static string PurchaseBusiness => BaseUrl + "/App/PurchaseBusiness";
            public static string PurchaseOptions => BaseUrl + "/App/PurchaseOptions";
            public static string PurchaseStandard => BaseUrl + "/App/PurchaseStandard";
            public static string RenewBusiness => BaseUrl + "/App/RenewBusiness";
            public static string RenewStandard => BaseUrl + "/App/RenewStandard";
            public static string RequestDeleteAccountFromApp => BaseUrl + "/App/RequestDeleteAccountFromApp";
            public static string ResponseDeleteAccountRequest => BaseUrl + "/App/ResponseDeleteAccountRequest";
            public static string SavePaymentInformation => BaseUrl + "/App/SavePaymentInformation";
            public static string ScheduledReports => BaseUrl + "/App/ScheduledReports";
            public static string ScheduledReportsPreview => BaseUrl + "/App/ScheduledReportsPreview";
            public static string ShouldShowSurvey => BaseUrl + "/api/Survey/ShouldShowSurvey";
            public static string SignIn => BaseUrl + "/App/SignIn";
            public static string SignInEnforcementStore => BaseUrl + "/App/SignInEnforcementStore";
            public static string SignInStore => BaseUrl + "/App/SignInStore";
            public static string SignUp => BaseUrl + "/App/SignUp";
            public static string SignUpEnforcementStore => BaseUrl + "/App/SignUpEnforcementStore";
            public static string StartTrial => BaseUrl + "/App/StartTrial";
            public static string StopAutomaticRenewalFromApp => BaseUrl + "/App/StopAutomaticRenewalFromApp";
            public static string StopAutomaticRenewalReasonFromApp => BaseUrl + "/App/StopAutomaticRenewalReasonFromApp";
            /// <summary>
            /// Only '/api/Subscription', with no further segment, unlike the other '/api/' entries.
            /// </summary>
            public static string Subscription => BaseUrl + "/api/Subscription";
            public static string SubscriptionCanceled => BaseUrl + "/App/SubscriptionCanceled";
            public static string SuccessProcessDeleteAccountRequest => BaseUrl + "/App/SuccessProcessDeleteAccountRequest";
            public static string Survey => BaseUrl + "/App/Survey";
            public static string TeamMembers => BaseUrl + "/App/TeamMembers";
            public static string ThankYouPurchase => BaseUrl + "/App/ThankYouPurchase";
            /// <summary>
            /// The provider-specific sign-in addresses below each repeat this path as a literal and
            /// add one more segment, so changing this path means changing all of them.
            /// </summary>
            public static string ThirdPartySignIn => BaseUrl + "/Account/ThirdPartySignIn";
            public static string ThirdPartySignIn_Apple => BaseUrl + "/Account/ThirdPartySignIn/Apple";
            public static string ThirdPartySignIn_EnterEmail => BaseUrl + "/Account/ThirdPartySignIn/EnterEmail";
            public static string ThirdPartySignIn_Google => BaseUrl + "/Account/ThirdPartySignIn/Google";
            public static string ThirdPartySignIn_GoogleFromApps => BaseUrl + "/Account/ThirdPartySignIn/GoogleFromApps";
            public static string ThirdPartySignIn_LinkedIn => BaseUrl + "/Account/ThirdPartySignIn/LinkedIn";
            public static string ThirdPartySignIn_Microsoft => BaseUrl + "/Account/ThirdPartySignIn/Microsoft";
            public static string TimeEntries => BaseUrl + "/App/TimeEntries";
            public static string TimeEntryConfigurations => BaseUrl + "/App/TimeEntryConfigurations";
            public static string TrialCreateAccount => BaseUrl + "/App/TrialCreateAccount";
            public static string TrialLoading => BaseUrl + "/App/TrialLoading";
            public static string UpgradeToBusiness => BaseUrl + "/App/UpgradeToBusiness";
            public static string UpgradeToBusinessWhileInTrial => BaseUrl + "/App/UpgradeToBusinessWhileInTrial";
            public static string UpgradeToBusinessWhileInTrialAutocompleted => BaseUrl + "/App/UpgradeToBusinessWhileInTrialAutocompleted";
            public static string WelcomeSurvey => BaseUrl + "/App/WelcomeSurvey";
            /// <summary>
            /// The only address under '/api/Account/'; the sign-in flows above use '/Account/'
            /// without the '/api' prefix.
            /// </summary>
            public static string WhyUpgradeSignIn => BaseUrl + "/api/Account/WhyUpgradeSignIn";
        }
    }
}
