/*
 * Limits sharing to saving. It loads SaveForShareView.html with the project tab name filled in,
 * sets the save caption by language, and calls HideAlternativeOptions after every load. Save
 * tracks the click, reads the FileName input, closes, then stores the name in saveFileName. Cancel
 * and the close button record a close event instead.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class SaveForShareView : HtmlDialogHost
    {
        /// <summary>
        /// This stays null until Save is clicked.
        /// </summary>
        public string saveFileName;

        public SaveForShareView()
        {
            Size = new System.Drawing.Size(550, 624);
            Html = ReadHtmlFromProject("SaveForShareView.html").Replace("{project-name}", Global.app.mFile.ProjectHeader.ProjectTab);

            ClickHandlersById.Add("save", SaveClick);
            ClickHandlersById.Add("cancel", CancelClick);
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

            // This runs unconditionally here, whereas the share dialog runs it only when its flag
            // is set.
            CallJavascript("HideAlternativeOptions()");
        }

        void SaveClick()
        {
            Tracking.Track_Click_SaveToDrive365(Tracking.SaveToDrive365Sources.FROM_VIEW);
            string name = GetValueFromInputById("FileName");
            Close();
            saveFileName = name;
        }

        void CancelClick()
        {
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_FOR_SHARE);
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_FOR_SHARE);
        }
    }
}
