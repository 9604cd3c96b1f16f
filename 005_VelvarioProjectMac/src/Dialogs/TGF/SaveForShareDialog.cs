/*
 * Offers sharing choices for the current project from SaveForShare.html: save under a name, share
 * as PDF, or share the MPP file. Each choice is reported through a public field set by its button.
 * With shouldHideAlternatives, the page script HideAlternativeOptions runs after loading. Cancel
 * and the close button record the same close event and set no result.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class SaveForShareDialog : HtmlDialogHost
    {
        /// <summary>
        /// This stays null unless Save was clicked.
        /// </summary>
        public string saveFileName;

        readonly bool _shouldHideAlternatives;

        /// <summary>
        /// SharePdf and ShareMPP are each set only by their own button, and both stay false on
        /// cancel or close.
        /// </summary>
        public bool SharePdf;
        public bool ShareMPP;

        // nueva propiedad solo para la app en modo read only
        public SaveForShareDialog(bool shouldHideAlternatives = false)
        {
            Size = new System.Drawing.Size(550, 624);
            _shouldHideAlternatives = shouldHideAlternatives;
            Html = ReadHtmlFromProject("SaveForShare.html").Replace("{project-name}", Global.app.mFile.ProjectHeader.ProjectTab);

            ClickHandlersById.Add("save", SaveClick);
            ClickHandlersById.Add("cancel", CancelClick);
            ClickHandlersById.Add("share-pdf", SharePdfClick);
            ClickHandlersById.Add("share-mpp", ShareMppClick);
        }

        public override void OnFinishedLoad(string url)
        {
            if (AppDelegate.lang.ShortLanguage == "En")
            {
                SetInputValueById("save", "Save to Drive 365");
            }
            else
            {
                SetInputValueById("save", MyDocument.GetRibbonText("kDashboard_SaveFileDrive365"));
            }

            if (_shouldHideAlternatives)
            {
                CallJavascript("HideAlternativeOptions()");
            }
        }

        void SaveClick()
        {
            Tracking.Track_Click_SaveToDrive365(Tracking.SaveToDrive365Sources.FROM_VIEW);
            // The input is read before Close, but saveFileName is assigned only after Close has
            // been called.
            string name = GetValueFromInputById("FileName");
            Close();
            saveFileName = name;
        }

        void CancelClick()
        {
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_FOR_SHARE);
            Close();
        }

        void SharePdfClick()
        {
            Close();
            SharePdf = true;
        }

        void ShareMppClick()
        {
            Close();
            ShareMPP = true;
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_FOR_SHARE);
        }
    }
}
