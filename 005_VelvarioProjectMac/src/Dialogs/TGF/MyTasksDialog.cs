/*
 * Loads the portal task list in an 1100 by 700 dialog with isFromApp=true appended, and allows
 * only addresses that begin with the task list URL.
 */
using SolroTro.src;
using System;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class MyTasksDialog : HtmlDialogHostWK
    {
        public MyTasksDialog()
        {
            Url = TgfUrls.Portal.MyTasks + "?isFromApp=true";
            Size = new CoreGraphics.CGSize(1100, 700);
        }

        public override bool IsAllowedUrl(string url)
        {
            return url.ToString().StartsWith(TgfUrls.Portal.MyTasks);
        }
    }
}
