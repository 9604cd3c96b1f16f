/*
 * Shows a rotating promotional popup at the bottom right of each document window. Initialize adds
 * a 340x340 host view to the document and starts a background thread that polls every 500 ms while
 * the document has a sheet window. When the shared deadline timeToShow passes, the thread hops to
 * the main thread, picks an ad kind with GetAdType, builds its view with GetAdViewByType and adds
 * it. While an ad is up the deadline is parked at DateTime.MaxValue. The controller's OnDismissed
 * moves it ShowEvery ahead, and OnRemoved makes it due at once. Views are tracked through weak
 * references, so IsAdVisible and Refresh can reach them in every document.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Ads;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    public class BottomPopupAdManager
    {
        /// <summary>
        /// NotSet means no ad is shown. GetAdViewByType maps each of the other kinds to its own
        /// popup controller.
        /// </summary>
        public enum Types
        {
            NotSet,
            StartTrial,
            Download,
            PurchaseProjectPlan365,
            PurchaseCompleteEditor,
            UpgradeToBusiness
        }

        private static BottomPopupAdManager m_Instance = null;
        /// <summary>
        /// Created on first access. The constructor is private, so this property is the only way
        /// in.
        /// </summary>
        public static BottomPopupAdManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new BottomPopupAdManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Delay before the first ad after Initialize and again after each dismissal, which is 5
        /// minutes.
        /// </summary>
        public TimeSpan ShowEvery { get; private set; } = TimeSpan.FromMinutes(5);

        public Types Type { get; private set; }

        public const string DownloadAdWasShownKey = "Ads_Download_WasShown";

        /// <summary>
        /// Once MarkUpgradeToBusinessAdShown stores true under this key, CanShowUpgradeToBusiness
        /// refuses. The upgrade ad therefore appears at most once for as long as the user defaults
        /// keep the flag.
        /// </summary>
        private const string upgradeToBusinessAdShown = "UpgradeToBusinessAdShown";

        private bool WasDownloadAdShown
        {
            get
            {
                return NSUserDefaults.StandardUserDefaults.BoolForKey(DownloadAdWasShownKey);
            }
            set
            {
                NSUserDefaults.StandardUserDefaults.SetBool(value, DownloadAdWasShownKey);
            }
        }

        /// <summary>
        /// Weak references let removed and disposed views be collected even though the list still
        /// holds entries for them. Refresh prunes the dead entries.
        /// </summary>
        private List<WeakReference<AbstractAdView>> m_AdViews = new List<WeakReference<AbstractAdView>>();

        private BottomPopupAdManager()
        {

        }

        /// <summary>
        /// Places a 340x340 frame at y=0, 320 points left of the right edge of embeddedView's
        /// superview. For example, a width of 1200 gives x=880. A visible chat panel 300 wide moves
        /// it further left, to x=580.
        /// </summary>
        private static CGRect GetHostViewFrame(MyDocument hostDocument)
        {
            var x = hostDocument.embeddedView.Superview.Frame.Width - 340 + 20;

            // The panel only counts when it is in a view hierarchy and not hidden. Otherwise the
            // popup would leave an empty gap where the panel would be.
            if (hostDocument.ErixChatMountedView != null && hostDocument.ErixChatMountedView.Superview != null && !hostDocument.ErixChatMountedView.Hidden)
            {
                x -= hostDocument.ErixChatMountedView.Frame.Width;
            }

            return new CGRect(x, 0, 340, 340);
        }

        /// <summary>
        /// Call once per document, after embeddedView has a superview. Enterprise builds get no
        /// host view and no polling thread.
        /// </summary>
        public void Initialize(MyDocument hostDocument)
        {
            if (AppDelegate.Enterprise)
                return;

            NSView hostView = new NSView(GetHostViewFrame(hostDocument));
            // With a flexible left margin and MaxY margin, the host keeps its distance from the
            // right edge and its y origin when the window resizes.
            hostView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxYMargin;
            hostDocument.embeddedView.Superview.AddSubview(hostView);

            // Polling runs off the main thread so the sleeps never block the UI. All AppKit work
            // goes through InvokeOnMainThread.
            Thread thread = new Thread(() =>
            {
                try
                {
                    // The polling loop reads this shared deadline, and the main-thread closures
                    // and the dismiss and remove handlers write it. The first ad can appear no
                    // earlier than ShowEvery after Initialize.
                    var timeToShow = DateTime.UtcNow + ShowEvery;

                    var adType = Types.NotSet;

                    // The loop, and with it the thread, ends once the document no longer has a
                    // sheet window or hostDocument is null. Any exception also ends it silently
                    // through the empty catch.
                    while (hostDocument?.WindowForSheet != null)
                    {
                        if (timeToShow <= DateTime.UtcNow)
                        {
                            hostDocument.InvokeOnMainThread(() =>
                            {
                                AbstractAdView adView = null;
                                var newAdType = GetAdType();
                                if (adType != newAdType)
                                {
                                    if (adView != null)
                                    {
                                        adView.RemoveFromSuperview();
                                    }

                                    adView?.Dispose();
                                    adView = null;
                                }

                                // Returns null for NotSet or when subscription enforcement blocks
                                // the kind. The early return leaves the deadline in the past, so
                                // the next poll 500 ms later tries again.
                                adView = GetAdViewByType(newAdType);
                                if (adView == null)
                                    return;

                                // The frame is recomputed here because the chat panel may have
                                // appeared or vanished since Initialize.
                                hostView.Frame = GetHostViewFrame(hostDocument);

                                adView.ViewController.OnDismissed += (s, e) =>
                                {
                                    timeToShow = DateTime.UtcNow + ShowEvery;
                                };
                                // Remove is reached through Refresh. Making the deadline due now
                                // lets the next poll choose a new ad at once, picking up any
                                // change in license state.
                                adView.ViewController.OnRemoved += (s, e) =>
                                {
                                    timeToShow = DateTime.UtcNow;
                                };
                                adView.Frame = new CGRect(0, 0, 340, 340);
                                hostView.AddSubview(adView);

                                m_AdViews.Add(new WeakReference<AbstractAdView>(adView));

                                // The flag is written only after an upgrade ad was actually built
                                // and added, so a blocked attempt does not use up its single
                                // showing.
                                if (newAdType == Types.UpgradeToBusiness)
                                {
                                    MarkUpgradeToBusinessAdShown();
                                }

                                // Parking the deadline at MaxValue stops further ads while this
                                // one is up. The poll keeps looping, and only the two handlers
                                // above restart the cycle.
                                timeToShow = DateTime.MaxValue;
                            });
                        }
                        Thread.Sleep(500);
                    }
                }
                catch (Exception)
                {
                }
            });

            thread.Start();
        }

        /// <summary>
        /// StringForKey returning null means the key was never written, which counts as not shown.
        /// An exception also reads as not shown.
        /// </summary>
        private bool WasUpgradeToBusinessAdShown()
        {
            try
            {
                if (NSUserDefaults.StandardUserDefaults.StringForKey(upgradeToBusinessAdShown) == null)
                {
                    return false;
                }
                return NSUserDefaults.StandardUserDefaults.BoolForKey(upgradeToBusinessAdShown);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void MarkUpgradeToBusinessAdShown()
        {
            try
            {
                NSUserDefaults.StandardUserDefaults.SetBool(true, upgradeToBusinessAdShown);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// All checks must pass: not Enterprise, never shown, an active standard trial, a known
        /// finish date that is not past and at most 25 days away, and
        /// AppDelegate.CanUpgradeToBusiness. Any exception gives false.
        /// </summary>
        private bool CanShowUpgradeToBusiness()
        {
            try
            {
                if (AppDelegate.Enterprise)
                {
                    return false;
                }
                else if (WasUpgradeToBusinessAdShown())
                {
                    return false;
                }
                else if (!AppDelegate.IsActiveStandardTrial())
                {
                    return false;
                }

                var finishDate = AppDelegate.GetSubscriptionFinishDate();
                // MinValue is treated as "no finish date known", which rules the ad out.
                if (finishDate == DateTime.MinValue)
                {
                    return false;
                }
                else if (finishDate < DateTime.Now)
                {
                    return false;
                }
                else if ((finishDate - DateTime.Now).TotalDays > 25)
                {
                    return false;
                }

                return AppDelegate.CanUpgradeToBusiness();
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Checks run in priority order and the first match wins. The upgrade ad comes first.
        /// Enterprise users, and buyers whose purchase has not expired, get nothing. Logged-out
        /// users who are free or read-only get StartTrial. Store builds then test the viewer and
        /// plan cases, and non-store builds offer the plan purchase when the license is expired,
        /// viewer-free or read-only.
        /// </summary>
        private Types GetAdType()
        {
            if (CanShowUpgradeToBusiness())
            {
                return Types.UpgradeToBusiness;
            }

            // Viewer here means the viewer app running in free subscription mode. The store branch
            // and the non-store branch both reuse it.
            bool isViewer = AppDelegate.IsProjectViewer && AppDelegate.Instance.SubscriptionMode == SubscriptionMode.Free;
            var isExpired = UPSHelper.Instance.IsExpired();
            var isTrialExpired = UPSHelper.Instance.IsTrialExpired();
            // Read-only without a login. Only the non-store check at the end uses it.
            var freeReadOnly = !UPSHelper.Instance.IsLoggedIn() && AppDelegate.LicenseMode == LicenseModeEnum.READONLY;

            if (AppDelegate.Enterprise || (UPSHelper.Instance.IsPurchased() && !UPSHelper.Instance.IsExpired()))
            {
                return Types.NotSet;
            }
            else if (!UPSHelper.Instance.IsLoggedIn())
            {
                // A logged-out user who is neither free nor read-only falls through to the store
                // checks below instead of getting NotSet here.
                if (AppDelegate.Instance.SubscriptionMode == SubscriptionMode.Free || AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
                {
                    return Types.StartTrial;
                }
            }

            if (AppDelegate.InStore)
            {
                if (AppDelegate.IsProjectViewer && isViewer)
                {
                    return Types.PurchaseCompleteEditor;
                }
                else if (AppDelegate.IsProjectPlan && !UPSHelper.Instance.IsAutoRenewEnabled())
                {
                    // Reached only in the plan app with auto-renew off. It still needs one of:
                    // viewer-free, free mode, no purchase, or a free read-only state.
                    if (isViewer || AppDelegate.Instance.SubscriptionMode == SubscriptionMode.Free || !UPSHelper.Instance.IsPurchased() || UPSHelper.Instance.IsFreeReadOnly())
                    {
                        return Types.PurchaseProjectPlan365;
                    }
                }
            }

            if (!AppDelegate.InStore && AppDelegate.IsProjectPlan && (isExpired || isViewer || freeReadOnly))
            {
                return Types.PurchaseProjectPlan365;
            }

            return Types.NotSet;
        }

        /// <summary>
        /// Creates the controller for the kind and returns its nib-loaded view. The controller
        /// stays reachable only through View.ViewController, which its Initialize sets.
        /// Subscription enforcement suppresses every kind except UpgradeToBusiness, and NotSet
        /// falls through to null.
        /// </summary>
        AbstractAdView GetAdViewByType(Types adType)
        {
            switch (adType)
            {
                case Types.StartTrial:
                    {
                        if (AppDelegate.SubscriptionEnforcement)
                            return null;
                        var startTrial = new StartTrialPopup();
                        return startTrial.View;
                    }
                case Types.Download:
                    {
                        if (AppDelegate.SubscriptionEnforcement)
                            return null;
                        var downloadAd = new DownloadPopup();
                        return downloadAd.View;
                    }
                case Types.PurchaseProjectPlan365:
                    {
                        if (AppDelegate.SubscriptionEnforcement)
                            return null;
                        var unsubscribed = new PurchasePP365Popup();
                        return unsubscribed.View;
                    }
                case Types.PurchaseCompleteEditor:
                    {
                        if (AppDelegate.SubscriptionEnforcement)
                            return null;
                        var unsubscribed = new PurchaseCompleteEditorPopup();
                        return unsubscribed.View;
                    }
                case Types.UpgradeToBusiness:
                    {
                        var upgradeToBusiness = new UpgradeToBusinessPopup();
                        return upgradeToBusiness.View;
                    }
            }

            return null;
        }

        /// <summary>
        /// True while an ad is on screen in any document window.
        /// </summary>
        public bool IsAdVisible
        {
            get
            {
                foreach (var refAdView in m_AdViews)
                {
                    // Entries whose view was collected fail TryGetTarget and are skipped. A view
                    // counts only while it sits in a superview and is not hidden.
                    if (refAdView.TryGetTarget(out AbstractAdView adView) && adView.Superview != null && !adView.Hidden)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Drops entries whose view has been collected, so the list does not grow with every ad
        /// shown.
        /// </summary>
        void RemoveInvalidReferences()
        {
            if (m_AdViews.Count == 0)
                return;

            m_AdViews.RemoveAll(adViewRef => adViewRef.TryGetTarget(out AbstractAdView adView) == false);
        }

        /// <summary>
        /// Removal runs first, and each live controller's Remove raises OnRemoved, so every
        /// document's poll re-chooses an ad within 500 ms. Pruning afterwards discards only dead
        /// entries. Exceptions are swallowed.
        /// </summary>
        public void Refresh()
        {
            try
            {
                RemoveAllAds();
                RemoveInvalidReferences();
            }
            catch (Exception)
            {
            }
        }

        private void RemoveAllAds()
        {
            try
            {
                foreach (var refAdView in m_AdViews)
                {
                    AbstractAdView adView = null;
                    if (refAdView.TryGetTarget(out adView))
                    {
                        if (adView != null)
                        {
                            // Goes through the controller instead of removing the view directly,
                            // so OnRemoved fires and the deadline resets.
                            adView.ViewController.Remove();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
