using CoreGraphics;
using Foundation;
using AppKit;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    /// <summary>
    /// Shows a fixed 520x374 store-variant upgrade page where the user can open business-plan
    /// information or continue on the standard plan. A cancel press is tracked.
    /// </summary>
    public class UpgradeToBusinessPlanStoreDialog : HtmlDialogHost
    {
        public UpgradeToBusinessPlanStoreDialog()
        {
            Size = new CGSize(520, 374);
            // Only these two element ids have handlers; other clicks on the page are not handled
            // here.
            ClickHandlersById.Add("moreinfo-business", MoreInfoBusinessPlan);
            ClickHandlersById.Add("continue-standard", ContinueStandard);

            Html = ReadHtmlFromProject("UpgradeToBusinessStoreMac.html");
        }

        private void MoreInfoBusinessPlan()
        {
            MacUtils.OpenUrl(SolroTro.src.TgfUrls.MoreInfoBusinessPlan);
        }


        void ContinueStandard()
        {
            // Continuing on the standard plan just closes the dialog.
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.UpgradeToBusinessPlanDialogCancel);
        }
    }
}
