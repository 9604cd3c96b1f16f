/*
 * Hosts the portal survey page in a dialog that has no header and no close button, with a native
 * Skip link as its exit. Each Skip press asks the page whether to close. The answer "true" closes
 * the dialog, "false" advances to the next question, and anything unparseable or a thrown error
 * closes it with an error event tracked. Navigation is limited to the survey URL, and reaching the
 * portal loading URL closes the dialog. Menus are disabled while it is open and re-enabled in
 * Close.
 */
using System;
using CoreGraphics;
using Foundation;
using SolroTro.src;
using WebKit;
using ValdeTra.src.support.Tracking;
using System.Drawing;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class SurveyDialog : HtmlDialogHost
	{
		public SurveyDialog()
		{
			Url = TgfUrls.Portal.Survey;
			Size = new CGSize(500, 550);
			SetAuthCookies = true;
			AppDelegate.SetMenuItems(false);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			SetSkipButton();
		}

		void SetSkipButton()
		{
			// The close button and header are removed, so besides navigating to the loading URL,
			// this Skip link is the user's only way out.
			HideCloseButton();
			ChangeWebViewFrameToRemoveHeader(0);
			// The frame spans the full 500-point width in a 30-point strip 10 points above the
			// bottom edge, with the title centered.
			var toViewButton = new NSButton(new CoreGraphics.CGRect(0, 10, this.Size.Width, 30))
			{
				Title = "Skip",
				Font = NSFont.SystemFontOfSize(14),
			};
			var style = new NSMutableParagraphStyle();
			style.Alignment = NSTextAlignment.Center;
			toViewButton.AttributedTitle = new NSAttributedString(toViewButton.Title, toViewButton.Font, AppDelegate.themeColor,
					paragraphStyle: style,
					strokeColor: null,
					backgroundColor: null,
					underlineColor: null,
					strikethroughColor: null,
					underlineStyle: NSUnderlineStyle.Single,
					strikethroughStyle: 0
			);
			toViewButton.Alignment = NSTextAlignment.Center;
			toViewButton.Bordered = false;


			toViewButton.Activated += (sender, e) =>
			{
				SkipButtonClick();

			};
			this.Window.ContentView.AddSubview(toViewButton);
		}

		void SkipButtonClick()
		{
			try
			{
				bool shouldClose;
				// The page answers as a string. Only a value bool.TryParse accepts decides between
				// closing and moving to the next question.
				if (bool.TryParse(CallJavascript("returnShouldClose()"), out shouldClose))
				{
					if (shouldClose)
					{
						Tracking.TrackEvent(Tracking.TrackedEvents.SurveyClose, showInDebug: false);
						Close();
					}
					else
					{
						CallJavascript("nextQuestion()");
					}
				}
				else
				{
					Tracking.TrackEvent(Tracking.TrackedEvents.SurveyCloseError, showInDebug: false);
					Close();
				}
			}
			catch(Exception ex)
			{
				Tracking.TrackEvent(Tracking.TrackedEvents.SurveyCloseError, showInDebug: false);
				Tracking.TrackError(ex);
				Close();
			}
		}

		public override bool IsAllowedUrl(string url)
		{
			// Prefix matching lets survey URLs with paths or query strings through.
			if (url.ToString().StartsWith(TgfUrls.Portal.Survey))
			{
				return true;
			}
			if (url.ToString().StartsWith(TgfUrls.Portal.Loading))
			{
				// Hitting the loading page means the survey flow ended, so the dialog closes while
				// the URL is still accepted.
				Close();
				return true;
			}
			return false;
		}

		public override void Close()
		{
			AppDelegate.SetMenuItems(true);
			base.Close();
		}
	}
}
