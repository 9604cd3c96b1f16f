/*
 * A web dialog that opens the portal's time entries page with the app's auth cookies and limits
 * navigation to a few portal sections.
 */
using System;

namespace QuasaZo.Dialogs.TGF
{
	public class TimeEntriesDialog : Velvario.ProjectMac.Dialogs.HtmlDialogHostWK
	{
		public TimeEntriesDialog()
		{
			this.Url = SolroTro.src.TgfUrls.Portal.TimeEntries + "?isFromApp=true";
			this.SetAuthCookies = true;
			this.Size = new CoreGraphics.CGSize(1100, 700);
		}

		public override bool IsAllowedUrl(string url)
		{
			// Only URLs that begin with one of these five portal prefixes are allowed; every other
			// URL returns false.
			if (url.StartsWith(SolroTro.src.TgfUrls.Portal.TimeEntries) 
			    || url.StartsWith(SolroTro.src.TgfUrls.Portal.TimeEntryConfigurations)
			    || url.StartsWith(SolroTro.src.TgfUrls.Portal.Activities)
			    || url.StartsWith(SolroTro.src.TgfUrls.Portal.Categories)
			    || url.StartsWith(SolroTro.src.TgfUrls.Portal.CustomFields)
			   )
				return true;

			return false;
		}
	}
}
