/*
 * A blocking upgrade prompt with at most one open instance, kept in a static field. The static
 * ShowDialog focuses the instance that is already open or creates and shows a new one. While it is
 * open, the menu items are disabled, and Close enables them again and clears the static field. Its
 * two buttons open trial pages and start a background watch keyed by a per-dialog guid. When
 * sign-in finishes, the dialog signs in, closes and may show the surveys. A sign-out link is added
 * to the window, and the close button hands control to the application's enforcement close.
 */
using System;
using System.Drawing;
using System.Net.Http;
using AppKit;
using Foundation;
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using SolroTro;
using SolroTro.src.Models;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Velvario.ProjectMac.VelvarioTracking;
using OSPlatform=System.Runtime.InteropServices.OSPlatform;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;

namespace Velvario.ProjectMac.Dialogs.TGF;

public class WhyUpgradeEnforcement : HtmlDialogHost
{
    private string _signInToken;
    /// <summary>
    /// Kept as a string, so the ToString calls on it below return the same text.
    /// </summary>
    private string _trialGuid = Guid.NewGuid().ToString();
    private RefocusUtils _refocusUtils = new RefocusUtils();
    private Guid documentFileId;

    /// <summary>
    /// Set by the constructor and cleared by Close. ShowDialog uses it to reuse the open window
    /// instead of opening a second one.
    /// </summary>
    private static WhyUpgradeEnforcement _dialog;

    public WhyUpgradeEnforcement()
    {
        // Registered before any other work, so a ShowDialog call made during construction finds
        // this instance.
        _dialog = this;
        _ = Task.Run(async () => 
            _signInToken = await UPSHelper.Instance.GetSignInTokenRequest());
        
        Size = new CGSize(900, 580);
        ClickHandlersById.Add("learnMore", LearnMore_Click);
        ClickHandlersById.Add("startTrial", StartTrial_Click);
        
        documentFileId = MyDocument.CurrentDocument != null 
                            ? MyDocument.CurrentDocument.mppFile.ID 
                            : Guid.Empty;
        Html = ReadHtmlFromProject("WhyUpgradeEnforcement.html")
                .Replace(AppDelegate.TrialDaysPlaceholder, AppDelegate.TrialDaysValue.ToString());
        
        _ = Task.Run(async () =>
            await UPSHelper.Instance.MakeTrackApiRequest(_trialGuid.ToString(), SolroTro.src.Models.TrackTrialEvents.WhyUpgradeOpen, "WhyUpgradeEnforcement"));
        
        // The menu items stay disabled for the life of the dialog; Close turns them back on.
        AppDelegate.SetMenuItems(false);
    }
    
    public override bool IsAllowedUrl(string url)
    {
        // Any navigation is allowed; no address is filtered.
        return true;
    }

    public override void AwakeFromNib()
    {
        base.AwakeFromNib();
        SetSignOutButton();
    }
    
    private void SetSignOutButton()
    {
        // Placed from the dialog Size: for 900 by 580 the frame starts at x 780 and y 535, with
        // the bottom-left origin AppKit uses, so it sits near the top-right corner.
        NSButton signOutBtn = new NSButton()
        {
            Frame = new CGRect(Size.Width - 120, Size.Height - 45, 70, 30),
            Title = "Sign Out",
            Font = NSFont.SystemFontOfSize(14),
            AttributedTitle = new NSAttributedString("Sign Out",
                NSFont.SystemFontOfSize(14), NSColor.Blue, null, null, null, null, 
                NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle()
                    {Alignment = NSTextAlignment.Left}),
            Alignment = NSTextAlignment.Right,
            Bordered = false
        };
        
        signOutBtn.Activated += (sender, e) => SignOutButtonClick();
        // Added to the window's content view on top of the HTML content.
        Window.ContentView.AddSubview(signOutBtn);
    }

    private void LearnMore_Click()
    {
        Tracking.Track_WhyUpgradeEnforcement(Tracking.TrackEnforcementAction.LearnMoreClicked);
        Task.Run(() =>
        { 
            var tokenParam = string.IsNullOrEmpty(_signInToken) 
                                ? "" 
                                : "&token=" + _signInToken;
            MacUtils.OpenUrl("https://www.vendor-site.example/free-trial?&guid=" + _trialGuid.ToString()
                 + "&refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM")
                 + "&eventType=" + SolroTro.src.Models.TrackTrialEvents.WhyUpgradeLearnMore
                 + "&eventTriggerType=WhyUpgradeEnforcement" 
                 + tokenParam
                 + "&trialDays=" + AppDelegate.TrialDaysValue);
             
             // The watch reports back through OnFinishSignIn.
             _refocusUtils.StartBackgroundTask(_trialGuid, OnFinishSignIn);
        });
    }

    private void StartTrial_Click()
    {
        Tracking.Track_WhyUpgradeEnforcement(Tracking.TrackEnforcementAction.StartTrialClicked);
        Task.Run(() =>
        {
            var tokenParam = string.IsNullOrEmpty(_signInToken) 
                                ? "" 
                                : "&token=" + _signInToken;
            MacUtils.OpenUrl(SolroTro.src.TgfUrls.Portal.TrialCreateAccount + "?guid=" + _trialGuid.ToString()
                + "&refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM")
                + "&eventType=" + SolroTro.src.Models.TrackTrialEvents.WhyUpgradeStartTrial
                + "&eventTriggerType=WhyUpgradeEnforcement"
                + tokenParam
                + "&trialDays=" + AppDelegate.TrialDaysValue);
            
            _refocusUtils.StartBackgroundTask(_trialGuid, OnFinishSignIn);
        });
    }

    private void SignOutButtonClick()
    {
        Tracking.Track_WhyUpgradeEnforcement(Tracking.TrackEnforcementAction.SignOutClicked);
        // Closing first re-enables the menus and clears the static instance before the sign-out
        // runs.
        Close();
        UPSHelper.Instance.SignOut();
    }

    public override void OnClosePressed()
    {
        Tracking.Track_WhyUpgradeEnforcement(Tracking.TrackEnforcementAction.KeepReadOnlyClicked);
        // The action is tracked before the base close handling, and the application's enforcement
        // close runs after it.
        base.OnClosePressed();
        AppDelegate.CloseInEnforcement();
    }

    public override void Close()
    {
        try
        {
            _refocusUtils.DisposeOfTimer();
        }
        catch (Exception ex)
        {
            if (ex is not TaskCanceledException)
            {
                Tracking.TrackError(ex);
            }
        }
        // Done after the timer cleanup, so the menus come back even if that cleanup throws.
        AppDelegate.SetMenuItems(true);
        // Clearing the field lets the next ShowDialog call create a fresh dialog.
        _dialog = null;
        base.Close();
    }

    public void FocusWindow()
    {
        // May be called from any thread. Activation and ordering run on the main thread and are
        // skipped if the window is already gone.
        BeginInvokeOnMainThread(() =>
        {
            if (Window != null)
            {
                NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                Window.MakeKeyAndOrderFront(null);
            }
        });
    }

    public static WhyUpgradeEnforcement ShowDialog()
    {
        // A second request brings the existing window forward and returns that same instance.
        if (_dialog != null)
        {
            _dialog.FocusWindow();
            return _dialog;
        }
        else
        {
            var dialog = new WhyUpgradeEnforcement();
            dialog.showDialog();
            return dialog;
        }
    }
    
    public void OnFinishSignIn()
    {
        BeginInvokeOnMainThread(() =>
        {
            _ = Task.Run(async () =>
                await UPSHelper.Instance.MakeTrackApiRequest(_trialGuid.ToString(), SolroTro.src.Models.TrackTrialEvents.SuccessfulAppRefocus, "WhyUpgradeEnforcement"));
           
            // Uses the email and token that the background watch collected.
            UPSHelper.Instance.SignInAndRefreshSubscription(_refocusUtils.Email, _refocusUtils.Token);
            Close();
            _refocusUtils.OnFinishSignIn(documentFileId);
            
            // The surveys appear only when the team subscription is valid, a survey is due and the
            // build is not enterprise. They run after this dialog has closed. The project survey
            // opens only if the welcome survey reports that opening it was chosen.
            if (UPSHelper.Instance.IsTeamSubscriptionValid() 
                && UPSHelper.Instance.ShouldShowSurvey()
                && !AppDelegate.Enterprise)
            {
                SurveyDialog surveyDialog = new SurveyDialog();
                surveyDialog.showDialog();
                var welcomeSurvey = new WelcomeSurvey();
                welcomeSurvey.showDialog();
                if (welcomeSurvey.SurveyOpenWasSelected)
                {
                    if (NSApplication.SharedApplication.Delegate is AppDelegate app)
                    {
                        app.OpenExistingProjectSurvey();
                    }
                }
            }
        });
    }

}
