/*
 * Hosts an HTML form where the user enters a project name, description and start date, generates a
 * project from them through CreateProjectWithErixClient, and then regenerates or accepts it.
 * Native code and the page talk only through CallJavascriptFunctionAsync, which carries input
 * reads, error messages, progress signals and the final project JSON. Generation attempts are
 * counted, and once the limit is reached a regenerate click closes the dialog as a blank-project
 * choice. The outcome is left in DialogAction and, on accept, in CreateProjectResult for the
 * caller to read after closing. A green header with a title and subtitle is laid over the web view
 * when the nib awakes.
 */
using System;
using System.Threading.Tasks;

using AppKit;
using CoreGraphics;
using Newtonsoft.Json;

using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.CustomControls ;
using SolroTro.src;
using SolroTro.src.Models.Onboarding;

namespace Velvario.ProjectMac.Dialogs.Onboarding
{
  /// <summary>
  /// Dialog to [re]generate a new project with erix.ai content
  /// </summary>
  public sealed class ObCreateWithErixDialog : HtmlDialogHostWK
  {
    public ObCreateWithErixDialogActions DialogAction { get; private set; }

    /// <summary>
    /// Set only on accept. It is null when the page's JSON could not be read or deserialized, so a
    /// caller must check it even when DialogAction is AcceptProject.
    /// </summary>
    public CreateProjectWithErixResultModel CreateProjectResult { get; private set; }

    /// <summary>
    /// Counts generation requests that passed input validation. It is increased in
    /// OnStartGenerateProjectAsync and never reset.
    /// </summary>
    int _attempts = 0;
    const int _maxAttempts = 3;

    /// <summary>
    /// Applied while sizing in the constructor and again after AwakeFromNib has built the header.
    /// </summary>
    bool _hideCloseButton;

    public ObCreateWithErixDialog(bool hideCloseButton = false) : base()
    {
      this._hideCloseButton = hideCloseButton;
      IsUPSDialog = true;

      Html = ReadHtmlFromVelvarioLocalDialogs("Onboarding.CreateWithErix.html");
      InitDialogSize();
      SetupHtmlClickEventHandlers();
    }

    private void InitDialogSize()
    {
      Size = new CGSize(500, 560);

      // Same clamping as the other onboarding dialog: with a 500-point visible height, 500×560
      // becomes 500×470.
      var width = Size.Width > Window.Screen.VisibleFrame.Size.Width ? Window.Screen.VisibleFrame.Size.Width : Size.Width;
      var height = Size.Height > Window.Screen.VisibleFrame.Size.Height ? Window.Screen.VisibleFrame.Size.Height - 30 : Size.Height;

      if (Size.Width != width || Size.Height != height)
        Size = new CGSize(width, height);

      if (this._hideCloseButton)
        HideCloseButton();
    }

    private void SetupHtmlClickEventHandlers()
    {
      ClickHandlersById.Add("btn-generate-project", new Action(OnClickGenerateProject));
      ClickHandlersById.Add("btn-regenerate-project", new Action(OnClickRegenerateProject));
      ClickHandlersById.Add("btn-accept-project", new Action(OnClickAcceptProject));
      ClickHandlersById.Add("btn-skip", new Action(OnClickSkip));
    }

    /// <summary>
    /// This is an async void handler, so nothing awaits it; the try/catch keeps exceptions from
    /// escaping unobserved.
    /// </summary>
    private async void OnClickGenerateProject()
    {
      try
      {
        UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "ClickGenerateProject");
        // Earlier validation messages are cleared first, so only errors from this attempt are
        // shown.
        await Erix_ClearErrorsAsync();
        CreateProjectWithErixResultModel resultModel = await CreateProjectWithErix();

        // A null result means validation failed or generation threw, and in both cases the page
        // has already received the matching error.
        if (resultModel != null)
          await Erix_OnGenerateProjectDoneAsync(resultModel);
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    private async void OnClickRegenerateProject()
    {
      try
      {
        // With _maxAttempts at 3, a regenerate click after the third counted generation closes the
        // dialog with CreateBlankProject instead of asking the page again.
        if (_attempts >= _maxAttempts)
          OnClickCreateBlankProject();
        else
        {
          UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "ClickRegenerateProject");
          await Erix_OnClickRegenerateProjectAsync();
        }
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Call javascript function OnClickRegenerateProject
    /// </summary>
    private async Task Erix_OnClickRegenerateProjectAsync()
    {
      try
      {
        await CallJavascriptFunctionAsync("OnClickRegenerateProject");
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Call javascript function OnGenerateProjectDone
    /// </summary>
    private async Task Erix_OnGenerateProjectDoneAsync(CreateProjectWithErixResultModel projectModel)
    {
      try
      {
        await CallJavascriptFunctionAsync("OnGenerateProjectDone", projectModel);
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Call javascript function OnStartGenerateProject
    /// </summary>
    private async Task OnStartGenerateProjectAsync()
    {
      try
      {
        _attempts++;
        await CallJavascriptFunctionAsync("OnStartGenerateProject");
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Validates the inputs in order: name, then description. The first empty field gets its own
    /// error and returns null before any attempt is counted.
    /// </summary>
    private async Task<CreateProjectWithErixResultModel> CreateProjectWithErix()
    {
      try
      {
        using (CreateProjectWithErixClient createProjectWithErixClient = new CreateProjectWithErixClient(UPSHelper.Instance))
        {
          string projectName = await CallJavascriptFunctionAsync("GetProjectNameInputValue");
          if (string.IsNullOrEmpty(projectName))
          {
            await Erix_SetProjectNameErrorAsync("Please provide a project name.");
            return null;
          }

          string projectDescription = await CallJavascriptFunctionAsync("GetProjectDescriptionInputValue");
          if (string.IsNullOrEmpty(projectDescription))
          {
            await Erix_SetProjectDescriptionErrorAsync("Please provide a brief project description.");
            return null;
          }

          // An empty or unparsable start date falls back to today at local midnight.
          if (!DateTime.TryParse(await CallJavascriptFunctionAsync("GetProjectStartInputValue"), out var projectStart))
            projectStart = DateTime.Now.Date;

          // The attempt is counted and signalled to the page before the request, so it still
          // counts if generation then throws.
          await OnStartGenerateProjectAsync();

          return await createProjectWithErixClient.GenerateProjectAsync(projectName, projectStart, projectDescription);
        }
      }
      catch (Exception exception)
      {
        // Any failure, including one inside the client, is reported to the page as a generic
        // message, and null is returned.
        await Erix_ReplyWithErrorAsync("There was an error. Please try again.");
        Tracking.TrackError(exception);
      } //catch

      return null;
    }

    /// <summary>
    /// Call erix web function OnProjectNameError to set the project name input error
    /// </summary>
    private async Task Erix_SetProjectNameErrorAsync(string errorMessage)
    {
      try
      {
        await CallJavascriptFunctionAsync("OnProjectNameError", errorMessage);
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Call erix web function OnProjectDescriptionError to set the project description input error
    /// </summary>
    private async Task Erix_SetProjectDescriptionErrorAsync(string errorMessage)
    {
      try
      {
        await CallJavascriptFunctionAsync("OnProjectDescriptionError", errorMessage);
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Call erix javascript function ErixReplyWithError to reply to erix that something went wrong
    /// </summary>
    private async Task Erix_ReplyWithErrorAsync(string errorMessage)
    {
      try
      {
        await CallJavascriptFunctionAsync("ErixReplyWithError", errorMessage);
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    private async Task Erix_ClearErrorsAsync()
    {
      try
      {
        await CallJavascriptFunctionAsync("ClearErrors");
      }
      catch (Exception ex)
      {
        Tracking.TrackError(ex);
      }
    }

    /// <summary>
    /// Extract the last example json that was used to construct the project from erix
    /// </summary>
    private async Task<bool> ExtractCreateProjectResultFromWebAsync()
    {
      try
      {
        // The project is read back from the page rather than taken from the CreateProjectWithErix
        // result, so the caller gets whatever data the page currently holds.
        var extractedProjectText = await CallJavascriptFunctionAsync("GetCurrentProjectData");
        CreateProjectResult = JsonConvert.DeserializeObject<CreateProjectWithErixResultModel>(extractedProjectText);

        return true;
      } //try
      catch (Exception exception)
      {
        Tracking.TrackError(exception);
      } //catch

      CreateProjectResult = null;
      return false;
    }

    private async void OnClickAcceptProject()
    {
      try
      {
        UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "AcceptProjectFromErix");
        // The success flag is discarded, so the dialog closes as AcceptProject even if extraction
        // failed and CreateProjectResult is null.
        _ = await ExtractCreateProjectResultFromWebAsync();
        DialogAction = ObCreateWithErixDialogActions.AcceptProject;
        Close();
      }
      catch (Exception exception)
      {
        Tracking.TrackError(exception);
      }
    }

    private void OnClickCreateBlankProject()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "CreateBlankProject");
      DialogAction = ObCreateWithErixDialogActions.CreateBlankProject;
      Close();
    }

    private void OnClickSkip()
    {
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "ClickSkip");
      DialogAction = ObCreateWithErixDialogActions.Skip;
      Close();
    }

    public override void OnClosePressed()
    {
      base.OnClosePressed();
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "DismissDialog");
    }

    public override void AwakeFromNib()
    {
      base.AwakeFromNib();
      UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, action: "OpenDialog");

      // Runs after base.AwakeFromNib, relying on BackgroundView, WebView and CloseButton existing
      // by then.
      SetupErixHeader();

      if (_hideCloseButton)
        HideCloseButton();
    }

    void SetupErixHeader()
    {
      const int erix_header_height = 56;
      const int erix_headertext_y = 40;
      const int erix_headersubtext_height = 20;
      const int erix_title_space = 4;

      HeaderColor = NSColor.FromRgb(67, 115, 51); // #437333

      // This is the vertical middle of the 56-point header band. With a 560-point background,
      // returnY is 532, the title sits at y 528 and the subtitle at y 512, each 20 points high.
      var returnY = BackgroundView.Frame.Height - (erix_header_height / 2);

      // Both labels use erix_headertext_y as a 40-point inset on each side. They stretch with the
      // width while their bottom and side margins flex.
      TransparentTextField tfTitle = new TransparentTextField()
      {
        StringValue = "✨ Erix.AI",
        Editable = false,
        UsesSingleLineMode = true,
        Alignment = NSTextAlignment.Center,
        TextColor = NSColor.White,
        Frame = new CGRect(erix_headertext_y, returnY - erix_title_space, BackgroundView.Frame.Width - 2 * erix_headertext_y, erix_headersubtext_height),
        AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin
      };

      BackgroundView.AddSubview(tfTitle);

      TransparentTextField tfSubtitle = new TransparentTextField()
      {
        StringValue = "Your Project Management Assistant",
        Editable = false,
        UsesSingleLineMode = true,
        Alignment = NSTextAlignment.Center,
        TextColor = NSColor.White,
        Frame = new CGRect(erix_headertext_y, returnY - erix_headersubtext_height, BackgroundView.Frame.Width - 2 * erix_headertext_y, erix_headersubtext_height),
        AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinXMargin
      };

      BackgroundView.AddSubview(tfSubtitle);

      // The web view is shortened by the header height so the labels are not covered; a 560-point
      // background leaves a 504-point web view.
      WebView.Frame = new CGRect(WebView.Frame.X, WebView.Frame.Y, WebView.Frame.Width, BackgroundView.Frame.Height - erix_header_height);

      // A white close image is used so it shows against the green header.
      CloseButton.Image = MacUtils.loadImageFromBundle("Images/closeButtonTGF-white.png");
    }
  }
}
