/*
 * Asks for a file name before saving the current project for collaboration, using
 * SaveForCollaboration.html with the project tab name as the default. The save caption is fixed
 * English text when the short language is En and a localized ribbon string otherwise. Save records
 * a tracking event, copies the FileName input into saveFileName and closes. Cancel and the close
 * button only track and close, leaving saveFileName null.
 */
using AppKit;
using Foundation;
using System;
using System.Drawing;

using AlveTra;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class SaveForCollaborationDialog : HtmlDialogHost
    {
        /// <summary>
        /// This is the dialog's result: null unless Save was clicked, otherwise the FileName
        /// input's text, which may be empty.
        /// </summary>
        public string saveFileName;

        public SaveForCollaborationDialog()
        {
            Size = new System.Drawing.Size(550, 484);
            Html = ReadHtmlFromProject("SaveForCollaboration.html").Replace("{project-name}", Global.app.mFile.ProjectHeader.ProjectTab);

            ClickHandlersById.Add("save", SaveClick);
            ClickHandlersById.Add("cancel", CancelClick);
        }

        public override void OnFinishedLoad(string url)
        {
            try
            {
                SetInputValueById("FileName", Global.app.mFile.ProjectHeader.ProjectTab);

                if (AppDelegate.lang.ShortLanguage == "En")
                {
                    SetInputValueById("save", "Save to Drive 365");
                }
                else
                {
                    SetInputValueById("save",
                        MyDocument.GetRibbonText("kDashboard_SaveFileDrive365"));
                }                
            }
            catch (Exception)
            {
                
            }
        }

        void SaveClick()
        {
            Tracking.Track_Click_SaveToDrive365(Tracking.SaveToDrive365Sources.FROM_SHARE);
            saveFileName = GetValueFromInputById("FileName");
            Close();
        }

        void CancelClick()
        {
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_TO_DRIVE365);
            Close();
        }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_SAVE_TO_DRIVE365);
        }
    }
}
