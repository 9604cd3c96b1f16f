/*
 * Hosts an HTML share page for the open project and routes its clicks, keyed by element id, to
 * methods that copy the link, switch the page between link, PDF and MPP modes, add a team member,
 * or send the share. The current mode lives in _shareAs: SendAsPdf, SendAsMpp and OnBackPressed
 * set it, and ShareProject reads it. ShareProject reads the form, builds any PDF or MPP bytes on
 * the main thread, uploads on a worker thread, and posts page updates back to the main thread.
 * showDialog runs its own modal loop until Close or the window-closing notification clears
 * running.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Unify.Team;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using AlveTra;
using static SolroTro.Models.GetTeamMembersInfoResponse;
using static SolroTro.SubscriptionResponse;
using static ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ShareDialog : HtmlDialogHost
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
        /// Starts from the constructor argument, and ShareProject reads it only when its delayed
        /// work runs, not at the click.
        /// </summary>
        private ShareAs _shareAs;
        private MyDocument _document;
        /// <summary>
        /// Full size for the link view; the PDF and MPP views shrink the dialog to 600 by 440, and
        /// OnBackPressed restores this size.
        /// </summary>
        private readonly CoreGraphics.CGSize _defaultSize = new CoreGraphics.CGSize(600, 600);
        private readonly CoreGraphics.CGSize _minDialogSize = new CoreGraphics.CGSize(600, 440);
        private readonly bool _shouldHideAttachmentAlternativeOptions;
        /// <summary>
        /// If this is still empty when a share runs, it is filled from the project header's
        /// ProjectTab and kept for later shares.
        /// </summary>
        public string FileName = string.Empty;
        /// <summary>
        /// session and running drive the loop in showDialog; Close and WindowWillClose clear
        /// running.
        /// </summary>
        IntPtr session;
        bool running;

        public ShareDialog(MyDocument document, TeamMember[] teamMembers, string link, ShareAs shareAs = ShareAs.Link, bool fromSaveForShare = false, bool shouldHideAttachmentAlternativeOptions = false) {
            _document = document;
            _teamMembers = teamMembers;
            _link = link;
            _fromSaveForShare = fromSaveForShare;
            _shareAs = shareAs;
            _shouldHideAttachmentAlternativeOptions = shouldHideAttachmentAlternativeOptions;

            Size = _defaultSize;
            // Each key is an element id in Share.html, and a click on that element calls the
            // mapped method.
            ClickHandlersById.Add("copy-link", CopyLink);
            ClickHandlersById.Add("send-as-pdf", SendAsPdf);
            ClickHandlersById.Add("send-as-mpp", SendAsMpp);
            ClickHandlersById.Add("share-project", ShareProject);
            ClickHandlersById.Add("TgfDlg_Share_Close_ShareSucceed_Btn", () => Close());
            ClickHandlersById.Add("TgfDlg_Yes", AddTeamMember);
            Html = ReadHtmlFromProject("Share.html");
        }

        /// <summary>
        /// Returns from the file view to the link view and resets the mode to Link, so a later
        /// share sends no attachment.
        /// </summary>
        public override void OnBackPressed()
        {
            Size = _defaultSize;
            CallJavascript("sendAsEmail()");
            _shareAs = ShareAs.Link;
            BackButton.Hidden = true;
        }

        /// <summary>
        /// Closes the page's add-member modal first, so an empty or null email just ends here.
        /// Otherwise it opens TeamInformationDialog with that email and the default role.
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

            // On success the new member is added to the page's list on the main thread, and then
            // the dialog's Options are saved as global settings.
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

                    // Backslashes are doubled before single quotes are escaped, so the JSON
                    // survives inside the single-quoted JavaScript literal. For example, O'Neil
                    // becomes O\'Neil.
                    CallJavascript($"updateAddedTeamMember('{JsonConvert.SerializeObject(teamMember).Replace("\\", "\\\\").Replace("'", "\\'")}')");
                });

                await UPSHelper.Instance.SaveGlobalSettingsAsync(addTeamMemberDialog.Options);
            };

            addTeamMemberDialog.ShowDialog();
        }

        private void ShareProject(){

            Tracking.TrackEvent(TrackedEvents.ShareView);

            // The page validates the form itself; any result except the exact string "true" stops
            // the share before the wait indicator appears.
            if (CallJavascript("isShareProjectValid()") != "true")
            {
                return;
            }
            
            var emails = CallJavascript("getEmailsString()");
            var message = CallJavascript("getMessageString()");
            CallJavascript("showWaitSharingProject()");

            // After 300 ms the work resumes on the main thread, where the attachment is built. The
            // upload then moves to a worker thread.
            Task.Delay(300).ContinueWith(task => InvokeOnMainThread(() =>
            {
                MemoryStream stream = null;
                string shareAs = null;

                // Maps the mode to the type string the share call takes. Only Pdf and Mpp produce
                // a stream, so stream stays null for Link.
                switch(_shareAs){
                    case ShareAs.Link:
                        shareAs = "link";
                        break;

                    case ShareAs.Pdf:
                        shareAs = "pdf";
                        stream = GetPdfStream();
                        break;

                    case ShareAs.Mpp:
                        shareAs = "mpp";
                        stream = GetMppStream();
                        break;

                    default:
                        break;
                }

                Task.Run(() =>
                {
                    
                    // A null stream in a file mode means the build failed and its error has
                    // already been shown, so the indicator is hidden and nothing is sent.
                    if (stream == null && shareAs != "link")
                    {
                        InvokeOnMainThread(() => {
                            CallJavascript("hideWaitSharingProject()");
                        });
                        return;
                    }

                    if (string.IsNullOrEmpty(FileName)) {
                        FileName = Global.app.mFile.ProjectHeader.ProjectTab;
                    }

                    // Blocks this worker thread until the share returns; any stream is disposed
                    // only afterwards.
                    var success = UPSHelper.Instance.Share(shareAs, stream, emails, FileName, _link, message, AppDelegate.AppCode);

                    InvokeOnMainThread(() => {
                        CallJavascript("hideWaitSharingProject()");

                    });

                    stream?.Dispose();

                    if (!success)
                    {

                        InvokeOnMainThread(() => {
                            CallJavascript("showShareFailed()");
                        });
                        return;
                    }

                    // After the confirmation shows, the dialog closes itself 2 seconds later on
                    // the main thread.
                    InvokeOnMainThread(() =>
                    {
                        CallJavascript("showShareSucceed()");
                        Task.Delay(2000).ContinueWith(closing_task => InvokeOnMainThread(() => Close()));
                    });

                    
                });

            }));
        }

        /// <summary>
        /// Saves the project as MPP and returns the bytes, ignoring the reported path. An
        /// MPXException shows its message, looked up as a language key, and returns null.
        /// </summary>
        private MemoryStream GetMppStream()
        {
            var path = "";
            try{
                    return Global.app.mFile.Save("mpp",out path);
            }catch(ValdeTra.Mpp.MPXException mex){
                InvokeOnMainThread(()=>{
                    ErrorHandler.ShowMessage(Global.app.Lang.ValueForKey(mex.Message), NSAlertStyle.Informational);
                });
                return null;
            }
        }

        /// <summary>
        /// Creates a PDF attachment file and copies it into memory. A null path shows the export
        /// error alert, and any exception returns null with no message.
        /// </summary>
        private MemoryStream GetPdfStream()
        {
            try
            {
                string path = _document.CreatePdfAttachment();

                if (path == null) {
                    InvokeOnMainThread(() => {
                        new AppKit.NSAlert() { 
                            MessageText = Global.lang.ValueForKey("kFile_Export_PDF_ErrorMsg")
                        }.RunModal();
                    });
                    return null;
                }

                var memoryStream = new MemoryStream();
                var stream = new FileStream(path, FileMode.Open);
                stream.CopyTo(memoryStream);
                stream.Dispose();

                return memoryStream;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the member list to the page and hides the alternative attachment options if asked.
        /// When opened from save-for-share, it jumps straight to the PDF or MPP view.
        /// </summary>
        public override void OnFinishedLoad(string url)
        {
            CallJavascript($"setMembers('{JsonConvert.SerializeObject(_teamMembers).Replace("\\", "\\\\").Replace("'", "\\'")}')");

            if (_shouldHideAttachmentAlternativeOptions) 
            {
                CallJavascript("HideAttachmentAlternativeOptions()");
            }

            if(_fromSaveForShare){
                if(_shareAs== ShareAs.Pdf){
                    SendAsPdf();
                }else if(_shareAs== ShareAs.Mpp)
                {
                    SendAsMpp();
                }   
        
                // Hidden again after SendAsPdf or SendAsMpp showed it, so a save-for-share dialog
                // cannot go back to the link view.
                BackButton.Hidden = true;
            }
        }

        /// <summary>
        /// Writes the link under three pasteboard text types. If anything throws, the error is
        /// swallowed and the page never shows its copied notice.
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

        /// <summary>
        /// Tracks ShareCancel only for the close button, not when a successful share calls Close.
        /// </summary>
        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(TrackedEvents.ShareCancel);
        }

        /// <summary>
        /// Centers the window at the current Size; for example, 600 by 600 on a 1440 by 900 screen
        /// gives an origin of (420, 150). Each pass handles pending modal events, then blocks the
        /// run loop until an input source fires, so a cleared running flag is noticed only after
        /// that wait.
        /// </summary>
        public void showDialog(){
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
        /// Clears running before the base close, so showDialog leaves its loop and ends the modal
        /// session.
        /// </summary>
        public override void Close()
        {
            running = false;
            base.Close();
        }
        
		              /// <summary>
		              /// Covers windows closed by any route other than Close, so the loop in
		              /// showDialog still ends.
		              /// </summary>
		              [Export ("windowWillClose:")]
		              public void WindowWillClose (NSNotification notification) {
						  AppKit.NSApplication.SharedApplication.StopModal();
                          running = false;
		              }
        
    }
}
