/*
 * Presents the bundled get-started page offering a trial, read-only use or sign-in, and records
 * the choice in DialogResult before closing. The constructor writes the trial-day count into the
 * HTML and, for the viewer app, swaps the page's text keys for viewer variants. OnFinishedLoad
 * then writes the trial length into the start button and the top message through JavaScript. Each
 * button handler tracks plan or viewer events, sets DialogResult and calls Close. The Close
 * override tracks a close event and can save a don't-show-again choice in user defaults.
 */
namespace Velvario.ProjectMac.Dialogs.TGF
{
  using Foundation;
  using ValdeTra.src.support.Tracking;
  using Velvario.ProjectMac.VelvarioTracking;
  using System;
  using System.Drawing;

  public class GetStartedDialog : HtmlDialogHost
  {
    #region Properties
    /// <summary>
    /// Stays NotSet unless a click handler or OnClosePressed runs before Close.
    /// </summary>
    public DialogResults DialogResult { get; private set; }
    /// <summary>
    /// Read by OnFinishedLoad and Close. When true, the page shows the don't-show-again box and
    /// Close saves the box's value.
    /// </summary>
    private bool _dontShowAgainBox;
    #endregion

    #region Private Variables
    /// <summary>
    /// The default of 30 is replaced in the constructor by AppDelegate.TrialDaysValue.
    /// </summary>
    private int _trialDays = 30;
    #endregion

    public GetStartedDialog(bool dontShowAgainBox = false)
    {
      _dontShowAgainBox = false;
      Size = new CoreGraphics.CGSize(520, 644);
      _trialDays = AppDelegate.TrialDaysValue;

      // Add the javascript handlers
      ClickHandlersById.Add("start-trial", StartClick);
      ClickHandlersById.Add("continue-free-readonly", ContinueReadonlyClick);
      ClickHandlersById.Add("sign-in", SignInClick);
      ClickHandlersById.Add("terms-of-use-link", TermsOfUseClick);
      ClickHandlersById.Add("privacy-policy-link", PrivacyPolicyClick);


      // Read and update the HTML of the dialog
      Html = ReadHtmlFromProject("GetStarted.html")
      .Replace(AppDelegate.TrialDaysPlaceholder, _trialDays.ToString());

      // For the viewer app, each Replace rewrites every occurrence of a plan text key to its
      // viewer key.
      if(AppDelegate.IsProjectViewer)
      {
        Html = Html.Replace("TgfDlg_GetStarted_Title2", "TgfDlg_GetStarted_Viewer_Title2");
        Html = Html.Replace("TgfDlg_GetStarted_TopMsg", "TgfDlg_GetStarted_Viewer_TopMsg");
        Html = Html.Replace("TgfDlg_GetStarted_Install", "TgfDlg_GetStarted_Viewer_Install");
        Html = Html.Replace("TgfDlg_GetStarted_Unlock", "TgfDlg_GetStarted_Viewer_Unlock");
        Html = Html.Replace("TgfDlg_GetStarted_Collaborate", "TgfDlg_GetStarted_Viewer_Collaborate");
        Html = Html.Replace("TgfDlg_GetStarted_ReadOnlyRestrictions", "TgfDlg_GetStarted_Viewer_ReadOnlyRestrictions");
      }
    }

    public enum DialogResults
    {
      NotSet,
      Canceled,
      StartTrial,
      ContinuedReadOnly,
      SignIn,
      Restore
    }

    public override void OnFinishedLoad(string url)
    {
      // The custom script below runs afterwards and sets the same button's value again whenever
      // the element exists, so its text is what remains.
      SetInputValueById("start-trial", AppDelegate.GetReplacedTextWithTrialDuration("TgfDlg_GetStarted_StartTrial_Dynamic_Duration"));

      if (_dontShowAgainBox)
      {
        CallJavascript("ShowDontShowAgainBox()");
      }

      // _trialDays is concatenated into the script as a number. With 14, the script reads "var
      // trialDuration = 14;" and the button reads "Start your free 14 Days Trial Now". JavaScript
      // replace with a string pattern changes only the first {trial-days} in the message.
      RunCustomJs(@"
                var trialDuration = " + _trialDays + @"; 
                var startTrialBtn = document.getElementById('start-trial');
                if (startTrialBtn) {
                    startTrialBtn.value = 'Start your free ' + trialDuration + ' Days Trial Now';
                }

                var element = document.getElementById('TgfDlg_GetStarted_TopMsg_Dynamic_Duration');
                if (element && element.innerHTML.includes('{trial-days}')) {
                    element.innerHTML = element.innerHTML.replace('{trial-days}', trialDuration);
                }
            ");
    }

    /// <summary>
    /// This runs on every close, including closes from the click handlers, so a button click
    /// records both its own event and this close event.
    /// </summary>
    public override void Close()
    {
      if (AppDelegate.IsProjectPlan)
      {
        HTrack.TrackEvent(HTrack.Events.HPM_GetStarted_Close);
      }
      else
      {
        HTrack.TrackEvent(HTrack.Events.PVM_GetStarted_Close);
      }

      if (_dontShowAgainBox)
      {
        var res = false;
        // The page's answer must parse as a boolean, such as "true" or "false" in any case. Any
        // other text leaves res false, and nothing is saved.
        var success = bool.TryParse(CallJavascript("GetDontShowAgainValue()"), out res);

        if (res && success)
        {
          // The choice is saved as the string "true" under GetStarted_DontShowAgain and flushed at
          // once with Synchronize.
          NSUserDefaults.StandardUserDefaults.SetString("true", "GetStarted_DontShowAgain");
          NSUserDefaults.StandardUserDefaults.Synchronize();
        }
      }

      base.Close();
    }

    /// <summary>
    /// The terms and privacy links open the plan or viewer page depending on
    /// AppDelegate.IsProjectPlan, and they do not close the dialog or change DialogResult.
    /// </summary>
    private void TermsOfUseClick()
    {
      if (AppDelegate.IsProjectPlan)
      {
        MacUtils.OpenUrl("https://www.example-scheduler.example/terms/");
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_ClickTermsOfUse);
      }
      else
      {
        MacUtils.OpenUrl("https://example-reader.example/terms/");
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_ClickTermsOfUse);
      }

    }

    private void PrivacyPolicyClick()
    {
      if (AppDelegate.IsProjectPlan)
      {
        MacUtils.OpenUrl("https://www.example-scheduler.example/privacy/");
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_ClickPrivacyPolicy);
      }
      else
      {
        MacUtils.OpenUrl("https://example-reader.example/privacy/");
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_ClickPrivacyPolicy);
      }
    }

    private void StartClick()
    {
      if (AppDelegate.IsProjectPlan)
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_GetStarted_StartTrial);
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_ClickStartTrial);
      }
      else
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_PVM_GetStarted_StartTrial);
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_ClickStartTrial);
      }
      // The result is set before Close, so the caller sees StartTrial once the dialog is gone.
      DialogResult = DialogResults.StartTrial;
      Close();
    }

    private void ContinueReadonlyClick()
    {
      if (AppDelegate.IsProjectPlan)
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_GetStarted_ContinueFreeReadonly);
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_ClickContinue);
      }
      else
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_PVM_GetStarted_ContinueFreeReadonly);
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_ClickContinue);
      }
      DialogResult = DialogResults.ContinuedReadOnly;
      Close();
    }

    private void SignInClick()
    {
      if (AppDelegate.IsProjectPlan)
      {
        // Sign-in is tracked with a source that names the plan or viewer home page as the
        // destination.
        Tracking.Track_SignIn(Tracking.SignInSources.FromGetStartedToPlanHomePage);
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_ClickSignIn);
      }
      else
      {
        Tracking.Track_SignIn(Tracking.SignInSources.FromGetStartedToViewerHomePage);
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_ClickSignIn);
      }

      DialogResult = DialogResults.SignIn;
      Close();
    }

    /// <summary>
    /// The close button counts as Canceled. Because Close is overridden, the close event is tracked
    /// as well as the dismiss event.
    /// </summary>
    public override void OnClosePressed()
    {
      if (AppDelegate.IsProjectPlan)
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_GetStarted_Close);
        HTrack.TrackEvent(HTrack.Events.HPM_Ads_GetStarted_Dismiss);
      }
      else
      {
        Tracking.TrackEvent(Tracking.TrackedEvents.Tracking_TGF_PVM_GetStarted_Close);
        HTrack.TrackEvent(HTrack.Events.PVM_Ads_GetStarted_Dismiss);
      }
      DialogResult = DialogResults.Canceled;
      Close();
    }

    /// <summary>
    /// The new modifier hides rather than overrides the base showDialog, so the window is brought
    /// to the front only when the call goes through a GetStartedDialog-typed reference.
    /// </summary>
    public new void showDialog()
    {
      Window.OrderFront(this);

      base.showDialog();
    }


  }

}
