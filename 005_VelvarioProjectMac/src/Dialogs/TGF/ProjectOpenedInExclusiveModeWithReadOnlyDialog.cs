/*
 * Shows a 520 by 404 variant of the exclusive-mode notice with two buttons. open-read-only sets
 * OpenProjectInReadOnly and closes; open-later only closes. OpenProjectInReadOnly is the dialog's
 * result, and it stays false unless the read-only button was clicked. Both captions are set from
 * localized strings once loading finishes, and {username} is filled both in the template and
 * through OnPreparePlaceholders.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ProjectOpenedInExclusiveModeWithReadOnlyDialog : HtmlDialogHost
    {
        readonly string _username;
        public bool OpenProjectInReadOnly;

        public ProjectOpenedInExclusiveModeWithReadOnlyDialog(string user)
        {
            _username = user;

            Size = new System.Drawing.Size(520, 404);
            Html = ReadHtmlFromProject("ProjectOpenedExclusivelyWithReadOnly.html").Replace("{username}", user);

            ClickHandlersById.Add("open-read-only", OpenReadOnly);
            ClickHandlersById.Add("open-later", OpenLaterClick);
        }

        void OpenReadOnly()
        {
            // The flag is set before Close, so it is already true by the time the dialog is
            // dismissed.
            OpenProjectInReadOnly = true;
            Close();
        }

        void OpenLaterClick()
        {
            Close();
        }

        public override void OnPreparePlaceholders()
        {
            SetPlaceholder("{username}", _username);
        }

        public override void OnFinishedLoad(string url)
        {
            SetInputValueById("open-read-only", AppDelegate.lang.ValueForKey("kLocalEditConcurrency_ReadOnly"));
            SetInputValueById("open-later", AppDelegate.lang.ValueForKey("TgfDlg_Cancel"));
        }
    }
}
