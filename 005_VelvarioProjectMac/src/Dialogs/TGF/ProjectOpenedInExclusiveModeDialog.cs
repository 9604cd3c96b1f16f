/*
 * Shows a 520 by 344 notice from ProjectOpenedExclusively.html, with {username} replaced by the
 * given user when the HTML is built and again in OnPreparePlaceholders. Its single open-later
 * button closes the dialog. The button caption is set from localized strings after loading.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ProjectOpenedInExclusiveModeDialog : HtmlDialogHost
    {
        readonly string _username;

        public ProjectOpenedInExclusiveModeDialog(string user)
        {
            _username = user;

            Size = new System.Drawing.Size(520, 344);
            Html = ReadHtmlFromProject("ProjectOpenedExclusively.html").Replace("{username}", user);

            ClickHandlersById.Add("open-later", OpenLaterClick);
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
            SetInputValueById("open-later", AppDelegate.lang.ValueForKey("TgfDlg_ProjectOpenedExclusively_Ok"));
        }
    }
}
