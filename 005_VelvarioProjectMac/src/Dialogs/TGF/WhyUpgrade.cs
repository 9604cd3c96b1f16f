/*
 * An upgrade prompt rendered from embedded HTML. The constructor fetches a sign-in token in the
 * background, fills in the trial-days placeholder, inlines two images as base64 data URIs and
 * registers the handlers for two buttons. It also reports an open event tagged with a per-dialog
 * guid and a trigger name. Each button opens a web page carrying that guid, the app tag, event,
 * trigger, optional token and trial days. It then starts a background watch keyed by the guid.
 * When the watch calls OnFinishSignIn, the dialog signs in with the credentials the watch
 * collected, closes, and hands the current document id to the watch.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using OSPlatform=System.Runtime.InteropServices.OSPlatform;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;
using System.Reflection;

namespace Velvario.ProjectMac.Dialogs.TGF;

public class WhyUpgrade : HtmlDialogHost
{
    /// <summary>
    /// Filled asynchronously. A click that comes before the request finishes opens the page without
    /// a token parameter.
    /// </summary>
    private string _signInToken;
    /// <summary>
    /// The assembly that holds the embedded images, reached through a type defined in it.
    /// </summary>
    private Assembly _assembly;
    private string _triggerEvent;
    /// <summary>
    /// One guid per dialog instance, shared by the open event, both links, the background watch and
    /// the refocus event.
    /// </summary>
    private Guid _trialGuid = Guid.NewGuid();
    private RefocusUtils _refocusUtils = new RefocusUtils();
    /// <summary>
    /// Guid.Empty when no document is open at construction.
    /// </summary>
    private Guid documentFileId;
    
    public bool IsTrialStarted { get; set; }

    public WhyUpgrade(Events triggerEvent = Events.HPM_WhyUpgrade_NonEvent)
    {
        _ = Task.Run(async () => 
            _signInToken = await UPSHelper.Instance.GetSignInTokenRequest());
        _assembly = typeof(SolroTro.AccountClient).GetTypeInfo().Assembly;
        
        Html = ReadHtmlFromProject("WhyUpgrade.WhyUpgrade.html")
            .Replace(AppDelegate.TrialDaysPlaceholder, AppDelegate.TrialDaysValue.ToString());
        Size = new CGSize(900, 600);
        
        Html = EmbedImagesAsBase64(Html);
        
        documentFileId = MyDocument.CurrentDocument != null 
                            ? MyDocument.CurrentDocument.mppFile.ID 
                            : Guid.Empty;
        ClickHandlersById.Add("learnMore", LearnMore_Click);
        ClickHandlersById.Add("startTrial", StartTrial_Click);
        
        // Strips the prefix from the enum name; for example HPM_WhyUpgrade_NonEvent gives
        // "NonEvent". A name shorter than the prefix would make Substring throw.
        _triggerEvent = triggerEvent.ToString().Substring("HPM_WhyUpgrade_".Length);
        _ = Task.Run(async () =>
            await UPSHelper.Instance.MakeTrackApiRequest(_trialGuid.ToString(), SolroTro.src.Models.TrackTrialEvents.WhyUpgradeOpen, _triggerEvent));
        // Clears the shared cloud name each time this dialog is created.
        AppDelegate.WhyUpgradeCloudName = null;
    }

    public void showDialog()
    {
        // Brings the window to the front before the base method shows it.
        Window.OrderFront(this);
        base.showDialog();
    }

    public override void Close()
    {
        // Stopping the timer must not stop the close. TaskCanceledException is not reported; any
        // other error is tracked and the close goes on.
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
        base.Close();
    }
    
    public string ImageToBase64(string imagePath)
    {
        var assembly = _assembly;
        // The resource name is a fixed prefix plus the file name. The whole stream is copied into
        // memory and then encoded.
        using (var resourceStream = assembly.GetManifestResourceStream($"SolroTro.src.LocalDialogs.WhyUpgrade.Images.{imagePath}"))
        using (var memoryStream = new MemoryStream())
        {
            resourceStream.CopyTo(memoryStream);
            return Convert.ToBase64String(memoryStream.ToArray());
        }
    }
    
    private string EmbedImagesAsBase64(string htmlContent)
    {
      var images = new[] { "logo2-Project-Plan-365.png","illustration.png" };

      foreach (var imageName in images)
      {
          string imageBase64 = ImageToBase64(imageName);
          // The data URI type comes from the file extension; for example "illustration.png" gives
          // "data:image/png;base64,...".
          string imageExtension = Path.GetExtension(imageName).TrimStart('.').ToLower();
          
          string imagePath = $"data:image/{imageExtension};base64,{imageBase64}";
          // Only the exact attribute text with a backslash, src="Images\name", is replaced. Any
          // other spelling keeps its original src.
          htmlContent = htmlContent.Replace($"src=\"Images\\{imageName}\"", $"src=\"{imagePath}\"");
      }

      return htmlContent;
    }
    
    private void LearnMore_Click()
    {
        HTrack.TrackEvent(Events.HPM_WhyUpgrade_LearnMoreClick);
        
        // Opening the browser and starting the watch happen off the UI thread.
        Task.Run(() =>
        { 
            var tokenParam = string.IsNullOrEmpty(_signInToken) 
                                ? "" 
                                : "&token=" + _signInToken;
            
            MacUtils.OpenUrl("https://www.vendor-site.example/?page_id=40625&guid=" + _trialGuid.ToString()
                 + "&refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM")
                 + "&eventType=" + SolroTro.src.Models.TrackTrialEvents.WhyUpgradeLearnMore
                 + "&eventTriggerType=" + _triggerEvent
                 + tokenParam
                 + "&trialDays=" + AppDelegate.TrialDaysValue);
            
             _refocusUtils.StartBackgroundTask(_trialGuid.ToString(), OnFinishSignIn);
        });
    }

    private void StartTrial_Click()
    {
        HTrack.TrackEvent(Events.HPM_WhyUpgrade_StartTrialClick);

        Task.Run(() =>
        { 
            var tokenParam = string.IsNullOrEmpty(_signInToken) 
                                ? "" 
                                : "&token=" + _signInToken;
            
            MacUtils.OpenUrl(SolroTro.src.TgfUrls.Portal.TrialCreateAccount + "?guid=" + _trialGuid.ToString()
                + "&refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM")
                + "&eventType=" + SolroTro.src.Models.TrackTrialEvents.WhyUpgradeStartTrial
                + "&eventTriggerType=" + _triggerEvent
                + tokenParam
                + "&trialDays=" + AppDelegate.TrialDaysValue);
            _refocusUtils.StartBackgroundTask(_trialGuid.ToString(), OnFinishSignIn);
        });
    }
    
    public void OnFinishSignIn()
    {
        // The watch calls back from a background thread, so the UI work and Close are moved to the
        // main thread.
        BeginInvokeOnMainThread(() =>
        {
            HTrack.TrackEvent(Events.HPM_WhyUpgrade_AppRefocus);
            _ = Task.Run(async () =>
                 await UPSHelper.Instance.MakeTrackApiRequest(_trialGuid.ToString(), SolroTro.src.Models.TrackTrialEvents.SuccessfulAppRefocus, _triggerEvent));
            
            // Copied before Close so the caller can still read the trial state after the dialog is
            // gone.
            IsTrialStarted = _refocusUtils.IsTrialStarted;
            UPSHelper.Instance.SignInAndRefreshSubscription(_refocusUtils.Email, _refocusUtils.Token);
            Close();
        
            // Runs after Close, using the document id captured at construction.
            _refocusUtils.OnFinishSignIn(documentFileId);
        });
    }
}
