/*
 * Names trial and onboarding funnel events as string constants whose values equal their field
 * names, so a value read back matches the field that produced it. The groups cover account
 * creation and sign-in, starting a trial, the upgrade screen, page views, and failed transactions.
 * The fields are static but neither const nor readonly, so any code can reassign one, and every
 * later reader sees the new value.
 */
namespace SolroTro.src.Models
{
    public class TrackTrialEvents
    {
        public static string CreateAccount = "CreateAccount";
        public static string SignIn = "SignIn";
        public static string SuccessfulStartTrial = "SuccessfulStartTrial";
        public static string ClickOnStartTrial = "ClickOnStartTrial";
        public static string WhyUpgradeLearnMore = "WhyUpgradeLearnMore";
        public static string WhyUpgradeStartTrial = "WhyUpgradeStartTrial";
        public static string WhyUpgradeOpen = "WhyUpgradeOpen";
        public static string SuccessfulAppRefocus = "SuccessfulAppRefocus";
        public static string CreateAccountPageView = "CreateAccountPageView";
        public static string SignInPageView = "SignInPageView";
        public static string PaymentPageView = "PaymentPageView";
        /// <summary>
        /// Failed-transaction names share one prefix, and the rest of each name tells the source or
        /// cause of the failure apart.
        /// </summary>
        public static string FailedTransactionAuthorizeNetServer = "FailedTransactionAuthorizeNetServer";
        public static string FailedTransactionAuthorizeNetClient = "FailedTransactionAuthorizeNetClient";
        public static string FailedTransactionClient = "FailedTransactionClient";
        public static string FailedTransactionUPS = "FailedTransactionUPS";
        public static string FailedTransactionTrialAlreadyStarted = "FailedTransactionTrialAlreadyStarted";
        public static string FailedTransactionStripe = "FailedTransactionStripe";
        public static string FailedTransactionStripeOrderRejected = "FailedTransactionStripeOrderRejected";
        public static string FailedTransactionStripeUPS = "FailedTransactionStripeUPS";
        public static string UPSActivateClick = "UPSActivateClick";
        public static string UPSStartTrialClick = "UPSStartTrialClick";
        public static string TrialAlreadyStarted = "TrialAlreadyStarted";
    }
}
