/*
 * Hosts an HTML page for sharing the project's active view by email, routing clicks by element id
 * to copying the link, adding a team member or sending the share. ShareView reads recipients and a
 * message from the page. After a short pause it calls the view-share service on a worker thread
 * with the view name and the document's file location id, then posts page updates to the main
 * thread. The PDF, MPP and back handling only change size, page mode and _shareAs, which no share
 * code here reads. showDialog runs a modal loop until Close or the window-closing notification
 * clears running.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Unify;
using Velvario.ProjectMac.Unify.Team;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using AlveTra;
using static SolroTro.Models.GetTeamMembersInfoResponse;
using static SolroTro.SubscriptionResponse;
using static ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ShareViewDialog : HtmlDialogHost
    {
        public enum ShareAs
        {
            Link,
            Pdf,
            Mpp
        }

        private readonly TeamMember[] _teamMembers;
        private readonly string _link;
        private readonly bool _fromSaveForShare;
        /// <summary>
        /// Set by the constructor, SendAsPdf, SendAsMpp and OnBackPressed; it only picks the view
        /// OnFinishedLoad opens.
        /// </summary>
        private ShareAs _shareAs;
        private MyDocument _document;
        private readonly CoreGraphics.CGSize _defaultSize = new CoreGraphics.CGSize(600, 600);
        private readonly CoreGraphics.CGSize _minDialogSize = new CoreGraphics.CGSize(600, 440);
        private readonly bool _shouldHideAttachmentAlternativeOptions;
        public string FileName = string.Empty;
        IntPtr session;
        bool running;

        public ShareViewDialog(MyDocument document, TeamMember[] teamMembers, string link, ShareAs shareAs = ShareAs.Link, bool fromSaveForShare = false, bool shouldHideAttachmentAlternativeOptions = false)
        {
            _document = document;
            _teamMembers = teamMembers;
            _link = link;
            _fromSaveForShare = fromSaveForShare;
            _shareAs = shareAs;
            _shouldHideAttachmentAlternativeOptions = shouldHideAttachmentAlternativeOptions;

            Size = _defaultSize;
            // No ids map to SendAsPdf or SendAsMpp here, so only OnFinishedLoad calls them.
            ClickHandlersById.Add("copy-link", CopyLink);
            ClickHandlersById.Add("share-view", ShareView);
            ClickHandlersById.Add("TgfDlg_Share_Close_ShareSucceed_Btn", () => Close());
            ClickHandlersById.Add("TgfDlg_Yes", AddTeamMember);
            Html = ReadHtmlFromProject("ShareView.html");
        }

        public override void OnBackPressed()
        {
            Size = _defaultSize;
            CallJavascript("sendAsEmail()");
            _shareAs = ShareAs.Link;
            BackButton.Hidden = true;
        }

        /// <summary>
        /// Closes the add-member modal first, so an empty email ends here. Otherwise a member
        /// dialog opens, and on success the page list is updated and the settings are saved.
        /// </summary>
        private void AddTeamMember()
        {
            CallJavascript("CloseAddTeamMemberModal()");

            var newMemberEmail = CallJavascript("GetAddTeamMemberEmailString()");

            if (newMemberEmail == null || newMemberEmail == string.Empty)
            {
                return;
            }

            var teamMemberInfo = new TeamMemberInfo
            {
                Email = newMemberEmail,
                Name = string.Empty,
                Role = TeamMemberInformationViewController.GetDefaultRole()
            };

            var addTeamMemberDialog = new TeamInformationDialog(teamMemberInfo, true);
            addTeamMemberDialog.IsFromShare = true;

            addTeamMemberDialog.OnTeamMemberAdded += async () =>
            {
				InvokeOnMainThread(() => {
					var teamMember = new TeamMember
					{
						Email = addTeamMemberDialog.TeamMemberInfo.Email,
						Role = addTeamMemberDialog.TeamMemberInfo.GetRole(),
						Name = addTeamMemberDialog.TeamMemberInfo.Name
					};

					var jsonTeamMemberString = JsonConvert.SerializeObject(teamMember);

					// Backslashes are doubled before quotes are escaped, so the JSON stays intact
					// inside the single-quoted JavaScript literal.
					CallJavascript($"updateAddedTeamMember('{JsonConvert.SerializeObject(teamMember).Replace("\\", "\\\\").Replace("'", "\\'")}')");
				});

				await UPSHelper.Instance.SaveGlobalSettingsAsync(addTeamMemberDialog.Options);
            };

			addTeamMemberDialog.ShowDialog();
        }

        /// <summary>
        /// Validation and form reads run synchronously on the click. The await covers only the 300
        /// ms delay and the main-thread post, not the upload started by Task.Run.
        /// </summary>
        private async void ShareView()
        {
            Tracking.TrackEvent(TrackedEvents.ShareView);

            if (CallJavascript("isShareProjectValid()") != "true")
            {
                return;
            }

            var emails = CallJavascript("getEmailsString()");
            var message = CallJavascript("getMessageString()");
            CallJavascript("showWaitSharingProject()");
            await Task.Delay(300).ContinueWith(task => InvokeOnMainThread(() =>
            {
                Task.Run(() =>
                {
                    if (string.IsNullOrEmpty(FileName))
                    {
                        FileName = Global.app.mFile.ProjectHeader.ProjectTab;
                    }

                    // The active view's name and the document's file location id are sent along
                    // with the fixed string "Timeline", and no file is attached.
                    var viewName = Global.app.mFile.ActiveViewData.Name;

                    // Blocks the worker thread until the service answers.
                    var success = UPSHelper.Instance.ShareView(emails, message, "Timeline", viewName, _document.fileLocation.Id, FileName, AppDelegate.AppCode);
					InvokeOnMainThread(() =>
                    {
                        CallJavascript("hideWaitSharingProject()");

                    });

                    // On failure the page shows its error and the dialog stays open. On success it
                    // confirms and closes itself 2 seconds later.
                    if (!success)
                    {
                        InvokeOnMainThread(() => CallJavascript("showShareFailed()"));
                        return;
                    }

                    InvokeOnMainThread(async () =>
                    {
                        CallJavascript("showShareSucceed()");
                        await Task.Delay(2000).ContinueWith(closing_task => InvokeOnMainThread(() => Close()));
                    });
                });
            }));
        }

        /// <summary>
        /// Runs after the page loads: it sends the member list, optionally hides the attachment
        /// alternatives, and for save-for-share switches to the file view and hides the back
        /// button.
        /// </summary>
        public override void OnFinishedLoad(string url)
        {
            CallJavascript($"setMembers('{JsonConvert.SerializeObject(_teamMembers).Replace("\\", "\\\\").Replace("'", "\\'")}')");

            if (_shouldHideAttachmentAlternativeOptions)
            {
                CallJavascript("HideAttachmentAlternativeOptions()");
            }

            if (_fromSaveForShare)
            {
                if (_shareAs == ShareAs.Pdf)
                {
                    SendAsPdf();
                }
                else if (_shareAs == ShareAs.Mpp)
                {
                    SendAsMpp();
                }

                BackButton.Hidden = true;
            }
        }

        /// <summary>
        /// Writes the link under three pasteboard text types. Any exception is swallowed, and the
        /// page's copied notice is skipped.
        /// </summary>
        private void CopyLink()
        {
            Tracking.Track_Click_Share_CopyLink("");
            try
            {
                NSPasteboard.GeneralPasteboard.ClearContents();
                NSPasteboard.GeneralPasteboard.SetStringForType(_link, "text/plain;charset=utf-8");
                NSPasteboard.GeneralPasteboard.SetStringForType(_link, "STRING");
                NSPasteboard.GeneralPasteboard.SetStringForType(_link, "public.utf8-plain-text");
                CallJavascript("linkWasCopied()");
            }
            catch (Exception)
            {
            }
        }

        private void SendAsMpp()
        {
            Tracking.Track_Click_Share_SendAsMpp("");
            BackButton.Hidden = false;
            Size = _minDialogSize;
            CallJavascript("sendAsMpp()");
            _shareAs = ShareAs.Mpp;
        }

        private void SendAsPdf()
        {
            Tracking.Track_Click_Share_SendAsPdf("");
            BackButton.Hidden = false;
            Size = _minDialogSize;
            CallJavascript("sendAsPdf()");
            _shareAs = ShareAs.Pdf;
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(TrackedEvents.ShareCancel);
        }

        /// <summary>
        /// Centers the window at the current Size and pumps a modal session. Each pass blocks the
        /// run loop until an input source fires, so the loop sees a cleared running flag only after
        /// that wait returns.
        /// </summary>
        public void showDialog()
        {
            running = true;
            Window.SetFrame(new CoreGraphics.CGRect(Window.Screen.Frame.Width / 2 - Size.Width / 2, Window.Screen.Frame.Height / 2 - Size.Height / 2, Size.Width, Size.Height), true);
            session = AppKit.NSApplication.SharedApplication.BeginModalSession(Window);
            _windowIsShowing = true;
            while (running)
            {
                AppKit.NSApplication.SharedApplication.RunModalSession(session);
                Foundation.NSRunLoop.Current.RunUntil(Foundation.NSRunLoopMode.Default, Foundation.NSDate.DistantFuture);
            }
            AppKit.NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Clearing running first lets showDialog leave its loop and end the modal session.
        /// </summary>
        public override void Close()
        {
            running = false;
            base.Close();
        }

        /// <summary>
        /// Covers the window closing by any route: it stops the modal state and clears running, so
        /// showDialog's loop ends.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            AppKit.NSApplication.SharedApplication.StopModal();
            running = false;
        }
    }
}
