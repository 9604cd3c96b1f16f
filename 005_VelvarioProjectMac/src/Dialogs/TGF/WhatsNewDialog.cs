/*
 * An HTML-hosted dialog that loads a given page with a query flag appended, refuses navigation to
 * any other address, and records tracking events when it closes. The close button also sets the
 * dialog result to Canceled before closing.
 */
using System;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;

namespace Velvario.ProjectMac.Dialogs.TGF;

public class WhatsNewDialog : HtmlDialogHost
{
    public DialogResults DialogResult { get; private set; }

    public enum DialogResults
    {
        NotSet,
        Canceled,
        Update
    }

    public Action OnClose;
    private string noFooterHeaderFlag = "?noHeaderFooter=true";
    private string baseUrl;

    public WhatsNewDialog(string _whatsNewUrl) : base()
    {
        // The dialog is 560 by 694 points.
        Size = new CGSize(560, 694);
        // The flag starts with "?", so it is added as the first query parameter. For example, "x"
        // becomes "x?noHeaderFooter=true".
        Url = _whatsNewUrl + noFooterHeaderFlag;
        baseUrl = Url;
    }

    public override bool IsAllowedUrl(string url)
    {
        // This is an exact string comparison, so any other link, including the same page with a
        // fragment or extra parameters, is refused.
        if (!url.ToString().Equals(baseUrl))
        {
            return false;
        }

        return true;
    }

    public override void OnFinishedLoad(string url)
    {
        RegisterElementsToFitFontSize();
    }

    public override void Close()
    {
        // Every way of closing comes through here, so the close event is recorded each time, while
        // Dismiss is recorded only by the close button.
        HTrack.TrackEvent(Events.HPM_WhatsNew_Close);

        // The callback runs before the base close.
        OnClose?.Invoke();
        base.Close();
    }

    public override void OnClosePressed()
    {
        Tracking.TrackEvent(Tracking.TrackedEvents.WhatsNewCloseButtonPressed);
        HTrack.TrackEvent(Events.HPM_WhatsNew_Dismiss);

        // Only the close button sets a result; any other way of closing leaves it NotSet.
        DialogResult = DialogResults.Canceled;

        Close();
    }
}
