/*
 * Shows a first-run welcome page asking whether the user wants to create a new project or open a
 * file. The choice, or a close, is posted to the portal in the background and tracked. Menus are
 * disabled while the dialog is open. Open sets SurveyOpenWasSelected for the caller. New may open
 * a fresh document.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using Newtonsoft.Json;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class WelcomeSurvey : HtmlDialogHost
	{
		/// <summary>
		/// Set only by OpenClick, after closing, so the caller knows to show a file-open flow.
		/// </summary>
		public bool SurveyOpenWasSelected { get; set; }
		

		public WelcomeSurvey()
		{
			Size = new CGSize(550, 380);
			Html = ReadHtmlFromProject("WelcomeSurvey.html");
			ClickHandlersById.Add("create-btn", NewClick);
			ClickHandlersById.Add("open-btn", OpenClick);

			AppDelegate.SetMenuItems(false);
		}

		public override bool IsAllowedUrl(string url)
		{
			// Every URL is accepted, so links in the page are never blocked.
			return true;
		}

		void NewClick()
		{
			Tracking.TrackEvent(Tracking.TrackedEvents.WelcomeSurvey_NewTask);
			// Fire-and-forget: the POST runs on a worker thread and the dialog closes without
			// waiting for it.
			Task.Run(async () => await SaveAction("New"));
			Close();

			// A new document is opened only when the current one exists and is not itself a new
			// file; if the current document is already a new file, it is reused.
			if (MyDocument.CurrentDocument != null && !MyDocument.CurrentDocument.IsNewFile)
			{
				(NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
			}
		}

		void OpenClick()
		{
			Tracking.TrackEvent(Tracking.TrackedEvents.WelcomeSurvey_OpenFile);
			Task.Run(async () => await SaveAction("Open"));
			Close();
			SurveyOpenWasSelected = true;
		}

		/// <summary>
		/// Posts the user's email, token and chosen action as JSON to the welcome-survey URL. Any
		/// exception is tracked and swallowed, and the response is not read.
		/// </summary>
		private async Task SaveAction(string firstAction)
		{
			try
			{
				HttpClient httpClient = new HttpClient();
				var content = new StringContent(JsonConvert.SerializeObject(new SurveyRequest
				{
					Email = UPSHelper.Instance.Email,
					Token = UPSHelper.Instance.Token,
					FirstAction = firstAction
				}), Encoding.UTF8, "application/json");
				var response = await httpClient.PostAsync(SolroTro.src.TgfUrls.Portal.WelcomeSurvey, content);
			}
			catch(Exception ex)
			{
				Tracking.TrackError(ex);
			}
		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			Tracking.TrackEvent(Tracking.TrackedEvents.WelcomeSurvey_Closed);
			// Closing the dialog is also recorded, with the action "Close".
			Task.Run(async () => await SaveAction("Close"));
		}

		public override void Close()
		{
			// Re-enables the menus turned off in the constructor.
			AppDelegate.SetMenuItems(true);
			base.Close();
		}
	}
}
