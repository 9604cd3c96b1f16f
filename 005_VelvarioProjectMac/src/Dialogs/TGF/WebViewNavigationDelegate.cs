/*
 * Follows one web-view navigation at a time for a CreateAccountStoreDialog, sharing
 * _currentNavigation across the WebKit callbacks. On provisional start it creates the telemetry
 * state and arms the dialog's timeout watchdog. It then either lets the URL load, prepares a
 * full-page sign-in, or stops the load and opens the URL in the external browser. Commit re-arms
 * the watchdog. Finish rewrites new-tab links, refreshes layout and cookies, and reports success.
 * Either failure callback reports the failure and shows an error unless it was cancelled. The
 * state is cleared after finish or failure, and each callback logs its own exceptions instead of
 * throwing.
 */
using System;
using AppKit;
using Foundation;
using WebKit;
using Microsoft.AppCenter.Crashes;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using SolroTro.src;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class WebViewNavigationDelegate : WKNavigationDelegate
    {
        /// <summary>
        /// Set when a full-page third-party sign-in starts; cleared by the next finish or failure,
        /// so the dialog's after-navigation hook runs once per such navigation.
        /// </summary>
        bool _onHandleNavigatingToNewFullPageSignin = false;
        /// <summary>
        /// Null between navigations; commit and finish skip their telemetry without it, and failure
        /// falls back to defaults.
        /// </summary>
        CreateAccountStoreDialog.NavigationTelemetryState _currentNavigation;
        CreateAccountStoreDialog _dialog;

        #region Constructors

        public WebViewNavigationDelegate(CreateAccountStoreDialog createAccountStore)
        {
            _dialog = createAccountStore;
        }
        #endregion

        public override void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation)
        {
            // Exceptions from WebKit callbacks propagate into native frames and can trigger AppCenter abort.
            // Keep navigation handling resilient and always clean up dialog state.
            try
            {
                // An empty string when the web view or its URL is null, so the prefix and suffix
                // checks below cannot match.
                var startedUrl = webView?.Url?.AbsoluteString ?? string.Empty;
                _currentNavigation = new CreateAccountStoreDialog.NavigationTelemetryState
                {
                    NavigationId = Guid.NewGuid(),
                    StartedUtc = DateTime.UtcNow,
                    InitialUrl = startedUrl,
                    LastKnownUrl = startedUrl,
                    Phase = "Provisional"
                };
                _dialog.StartNavigationTimeoutWatchdog(startedUrl);

                // Cookies are applied at every start and again at finish, so each page load sees
                // them.
                _dialog.SetNoHeaderFooterCookie();
                _dialog.CheckEmailTokenCookies();
                // Going back to the create-account or sign-in store pages restores the dialog's
                // hidden components.
                if (startedUrl.StartsWith(TgfUrls.Portal.CreateAccountStore, StringComparison.OrdinalIgnoreCase) ||
                    startedUrl.StartsWith(TgfUrls.Portal.SignInStore, StringComparison.OrdinalIgnoreCase))
                {
                    _dialog.ShowAllComponentsIfGoBack();
                }
                // Only the first matching branch runs: full-page sign-in, then the new-tab suffix,
                // then the allowed-URL check.
                if (_dialog.IsFullPageThirdPartySignInUrl(startedUrl))
                {
                    _dialog.OnHandleBeforeNavigatingToNewFullPageSignin();
                    _onHandleNavigatingToNewFullPageSignin = true;
                }
                else if (startedUrl.EndsWith("macnewtab", StringComparison.OrdinalIgnoreCase))
                {
                    // Strips the marker added by the finish script, so "abcmacnewtab" opens "abc"
                    // externally while the in-view load is stopped.
                    MacUtils.OpenUrl(startedUrl.Substring(0, startedUrl.Length - "macnewtab".Length));
                    webView?.StopLoading();
                    _dialog.CompleteNavigationWatchdog();
                    _dialog.StopAnimation();
                }
                else if (!_dialog.IsAllowedUrl(startedUrl))
                {
                    // Disallowed URLs open externally, except those starting with the
                    // ThirdPartySignIn_Google prefix, which are only stopped.
                    if (!startedUrl.StartsWith(TgfUrls.Portal.ThirdPartySignIn_Google, StringComparison.OrdinalIgnoreCase))
                    {
                        string urlToOpen = startedUrl;
                        // A forgot-password link carrying FromAppParam has that parameter removed
                        // before it is opened outside the app.
                        if (urlToOpen.Contains("ForgotPassword") && urlToOpen.Contains(_dialog.FromAppParam))
                        {
                            urlToOpen = urlToOpen.Replace(_dialog.FromAppParam, string.Empty);
                        }
                        MacUtils.OpenUrl(urlToOpen);
                    }
                    // This navigation is abandoned, so the watchdog and the loading animation are
                    // ended here.
                    webView?.StopLoading();
                    _dialog.CompleteNavigationWatchdog();
                    _dialog.StopAnimation();
                }
            }
            catch (Exception ex)
            {
                #region Tracking
                Tracking.TrackError(ex);
                #endregion
                _dialog.CompleteNavigationWatchdog();
                _dialog.StopAnimation();
                // Do not rethrow from WebKit callback path; this can cross native frames and trigger AppCenter abort.
            }
        }

        public override void DidCommitNavigation(WKWebView webView, WKNavigation navigation)
        {
            try
            {
                if (_currentNavigation != null)
                {
                    _currentNavigation.Phase = "Committed";
                    _currentNavigation.LastKnownUrl = webView?.Url?.AbsoluteString ?? _currentNavigation.LastKnownUrl;
                    // Re-arms the timeout from the commit point, using the committed URL, or the
                    // previous one when the URL is null.
                    _dialog.StartNavigationTimeoutWatchdog(_currentNavigation.LastKnownUrl);
                }
            }
            catch (Exception ex)
            {
                #region Tracking
                Tracking.TrackError(ex);
                #endregion
            }
        }

        public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
            try
            {
                // Regardless of client, open new tab will not work on webkit, add a macnewtab suffix to check url and open it
                string scriptSource = @"
                        var allLinks = document.getElementsByTagName('a');
                        if (allLinks) {
                            for (var i = 0; i < allLinks.length; i++) {
                                var link = allLinks[i];
                                var target = link.getAttribute('target');
                                if (target && target === '_blank') {
                                    link.setAttribute('target','_self');
                                    link.href = link.href + 'macnewtab';
                                }
                            }
                        }";
                // Runs with no completion handler, so script errors are not observed; rewritten
                // links carry the suffix that DidStartProvisionalNavigation strips.
                webView.EvaluateJavaScript(scriptSource, null);
                if (_dialog.IsAppleHostedSignInUrl(webView.Url?.AbsoluteString))
                {
                    _dialog.UpdateWebviewPosition();
                }
                _dialog.StopAnimation();

                // Consumes the flag set at provisional start, so the sign-in hook fires once.
                if (_onHandleNavigatingToNewFullPageSignin)
                {
                    _onHandleNavigatingToNewFullPageSignin = false;
                    _dialog.OnHandleNavigatingToNewFullPageSignin();
                }

                // HideBack decides from the final URL whether the back button is shown.
                _dialog.SetBackButtonVisibility(_dialog.HideBack(webView?.Url));
                _dialog.RegisterElementsToFitFontSize();
                _dialog.CompleteNavigationWatchdog();
                _dialog.CheckEmailTokenCookies();
                _dialog.FitFontSizes();
                _dialog.SetNoHeaderFooterCookie();

                if (_currentNavigation != null)
                {
                    _currentNavigation.LastKnownUrl = webView?.Url?.AbsoluteString ?? _currentNavigation.LastKnownUrl;
                    // Time from provisional start to finish; a start 750 ms earlier gives
                    // durationMs 750.
                    var durationMs = (DateTime.UtcNow - _currentNavigation.StartedUtc).TotalMilliseconds;
                    _dialog.TrackWebViewNavigationSuccess(
                        _currentNavigation.Phase,
                        _currentNavigation.InitialUrl,
                        _currentNavigation.LastKnownUrl,
                        durationMs);
                }
            }
            catch (Exception Exp)
            {
                #region Tracking
                Tracking.TrackError(Exp);
                #endregion
                _dialog.CompleteNavigationWatchdog();
                _dialog.StopAnimation();
                // Do not rethrow from WebKit callback path; this can cross native frames and trigger AppCenter abort.
            }
            finally
            {
                // Cleared even if reporting threw, so the next navigation starts with fresh state.
                _currentNavigation = null;
            }
        }

        public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
            HandleFailure(webView, error, "Provisional");
        }

        public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
            HandleFailure(webView, error, "Committed");
        }

        private void HandleFailure(WKWebView webView, NSError error, string fallbackPhase)
        {
            try
            {
                _dialog.CompleteNavigationWatchdog();
                // Without state, phase comes from the caller ("Provisional" or "Committed"), the
                // initial URL is empty, the failed URL falls back to the web view's URL or empty,
                // and duration is 0.
                var phase = _currentNavigation?.Phase ?? fallbackPhase;
                var initialUrl = _currentNavigation?.InitialUrl ?? string.Empty;
                var failedUrl = webView?.Url?.AbsoluteString ?? _currentNavigation?.LastKnownUrl ?? string.Empty;
                var durationMs = _currentNavigation != null ? (DateTime.UtcNow - _currentNavigation.StartedUtc).TotalMilliseconds : 0;

                _dialog.TrackWebViewNavigationFailure(phase, error, initialUrl, failedUrl, durationMs);

                // A pending full-page sign-in hook still runs on failure, so the dialog leaves
                // that mode.
                if (_onHandleNavigatingToNewFullPageSignin)
                {
                    _onHandleNavigatingToNewFullPageSignin = false;
                    _dialog.OnHandleNavigatingToNewFullPageSignin();
                }

                _dialog.StopAnimation();
                // The back button is always hidden after a failure.
                _dialog.SetBackButtonVisibility(false);

                var failureType = CreateAccountStoreDialog.GetFailureType(error);
                // Cancelled navigations are still tracked above but show no message to the user.
                if (failureType != CreateAccountStoreDialog.WebViewFailureType.Cancelled)
                {
                    _dialog.ShowUserFriendlyNavigationError(failureType);
                }
            }
            catch (Exception ex)
            {
                #region Tracking
                Tracking.TrackError(ex);
                #endregion
                _dialog.CompleteNavigationWatchdog();
                _dialog.StopAnimation();
                // Do not rethrow from WebKit callback path; this can cross native frames and trigger AppCenter abort.
            }
            finally
            {
                _currentNavigation = null;
            }
        }
    }
}
