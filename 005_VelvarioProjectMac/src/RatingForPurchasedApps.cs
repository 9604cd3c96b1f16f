/*
 * Shows a modal prompt at most about once a year asking paying users to rate the app in the Mac
 * App Store. ShowRatingAlert returns early for Free and Trial modes. Otherwise ShouldDisplayAlert
 * requires the subscription end to be fewer than seven calendar months away and at least twelve
 * months since the last prompt. The prompt date is saved to user defaults as an OLE Automation
 * double before the modal runs. Choosing the first button opens the store review page built from
 * the app id.
 */
using System;
using AppKit;
using Foundation;
using SolroTro.src;

namespace Velvario.ProjectMac
{
    public class RatingForPurchasedApps
    {
        private int _appId;
       
        private string _message;
        private string _appName;
        private string _messageTitle;

        private string _cancelButton;
        private string _rateButton;

        private const string RATED_CURRENT_VERSION_DATE = "DateOfLastRating";

        private const string TEMPLATE_REVIEW_URL_MAC = "macappstore://itunes.apple.com/app/id{0}?mt=12";

        private const string TEMPLATE_ALERT_MESAGE = "If you enjoy using {0}, would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support!";
        private const string TEMPLATE_ALERT_TITLE = "Rate {0}";
        private const string CANCEL_BUTTON_TITLE = "No, Thanks";
        private const string RATE_BUTTON_TITLE = "Rate {0}";

        /// <summary>
        /// All alert texts are built once here, so the rate button reads, for example, "Rate Foo"
        /// for an app named Foo.
        /// </summary>
        public RatingForPurchasedApps(int appId, string appName)
        {
            _appId = appId;
            _appName = appName;

            _message = string.Format(TEMPLATE_ALERT_MESAGE, _appName);
            _messageTitle = string.Format(TEMPLATE_ALERT_TITLE, _appName);
            _cancelButton = CANCEL_BUTTON_TITLE;
            _rateButton = string.Format(RATE_BUTTON_TITLE, _appName);
        }

        /// <summary>
        /// Counts calendar-month boundaries and ignores days: 31 Jan to 1 Feb gives 1, while 1 Jan
        /// to 31 Jan gives 0. The result is negative when lValue is the earlier date.
        /// </summary>
        private int MonthDifference(DateTime lValue, DateTime rValue)
        {
            return (lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year);
        }

        public void ShowRatingAlert()
        {
            var delegateApp = NSApplication.SharedApplication.Delegate as AppDelegate;
            if (delegateApp.SubscriptionMode == SubscriptionMode.Free ||
                 delegateApp.SubscriptionMode == SubscriptionMode.Trial)
                return;

            if (ShouldDisplayAlert())
            {
                DisplayRatingAlert();
            }

        }

        private bool ShouldDisplayAlert()
        {
            var endСredit = GetSubscriptionFinishDate();

            // End on 15 June and now on 20 January of the same year gives 5, which is below 7, so
            // the alert may show. A DateTime.MaxValue end date gives a huge difference and
            // suppresses it.
            if (MonthDifference(endСredit, DateTime.Now) < 7 && HasEnoughTimePassedSinceLastDisplay())
                return true;

            return false;
        }

        private bool HasEnoughTimePassedSinceLastDisplay()
        {
            // NSUserDefaults returns 0 for a missing double key, and FromOADate(0) is 30 Dec 1899,
            // so that date means no prompt has been recorded yet.
            var lastRatingDate = DateTime.FromOADate(NSUserDefaults.StandardUserDefaults.DoubleForKey(RATED_CURRENT_VERSION_DATE));
            
            if (lastRatingDate.Equals(new DateTime(1899, 12, 30)))
                return true;

            // More than 11 means at least 12 month boundaries; for example, last shown in March
            // and now March of the following year gives 12.
            if (MonthDifference(DateTime.Now, lastRatingDate) > 11)
                return true;

            return false;
        }

        private void DisplayRatingAlert()
        {
            var alert = new NSAlert()
            {
                InformativeText = _message,
                MessageText = _messageTitle
            };

            alert.AddButton(_rateButton);
            alert.AddButton(_cancelButton);

            // The date is saved before RunModal, so it is recorded whichever button is chosen,
            // cancel included.
            SetDateToNSUserDefault();

            // AppKit returns 1000 for the first added button, which is the rate button added
            // above.
            if ((long) alert.RunModal() - 1000 == 0)
                RateApp();

        }
        
        /// <summary>
        /// Prefers the end date from a valid live subscription. Otherwise a stored string is
        /// decrypted and split on spaces, and its second field is read as milliseconds since the
        /// Unix epoch in UTC, then converted to local time. MaxValue is returned when neither
        /// source is available.
        /// </summary>
        private DateTime GetSubscriptionFinishDate()
        {
            var subscriptionDeserialized = NSUserDefaults.StandardUserDefaults.StringForKey("mpp+");
            
            var endСredit = DateTime.MaxValue;

            if (UPSHelper.Instance.IsSubscriptionValid())
            {
                endСredit = UPSHelper.Instance.SubscriptionResponse.FinishDate.Value;
            }
            else if (subscriptionDeserialized != null)
            {
                subscriptionDeserialized = AppDelegate.Decrypt(subscriptionDeserialized);
                var dates = subscriptionDeserialized.Split(' ');
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // A missing second field throws IndexOutOfRangeException and a non-numeric one
                // throws FormatException, and both propagate out of ShowRatingAlert.
                dt = dt.AddMilliseconds(double.Parse(dates[1]));
                endСredit = dt.ToLocalTime();
            }

            return endСredit;
        }

        private void RateApp()
        {
            var reviewUrl = string.Format(TEMPLATE_REVIEW_URL_MAC, _appId);
            
            NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromString(reviewUrl));
        }

        private void SetDateToNSUserDefault()
        {
            var save = NSUserDefaults.StandardUserDefaults;
            // Today is midnight of the current day, so the stored value carries no time of day.
            save.SetDouble(DateTime.Today.ToOADate(), RATED_CURRENT_VERSION_DATE);
            save.Synchronize();
        }
        
    }
}
