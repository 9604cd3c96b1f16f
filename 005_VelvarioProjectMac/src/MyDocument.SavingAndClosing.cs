/*
 * Handles saving, closing and a few window-level tasks for a project document. The save-as paths
 * open an NSSavePanel and write through the WriteToUrl override, which renames the project from
 * the chosen URL unless the wasInSave flag asks it to skip once. Closing runs through
 * CanCloseDocument and Close: these prompt for unsaved changes, pick a local, cloud or "don't
 * save" path, call base.Close, and release monitors, timers and the subproject poller once the
 * document controller no longer lists this document. The rest covers the backstage view, ribbon
 * tab selection, opening subprojects, periodic subproject refresh checks and filling the
 * pasteboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Exceptionless.Models;
using Foundation;
using Velvario.Graph.Mpp;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using Velvario.HPV_Solo.Screens.Resource_Sheet;
using Velvario.HPV_Solo.Screens.Task_Sheet;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.CopyPasteCutDelete;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using CylaNex;
using CylaNex.SharedModels;
using Velvario.TeamScheduling;
using PrinoZa;
using Velvario.Crypto;
using AlveTra;
using AlveTra.Collaborative_Gantt_Chart;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using CylaNex;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Nevron.Nov.Graphics;
using ObjCRuntime;
using SolroTro;
using SolroTro.src.Models.Subprojects;
using Task = System.Threading.Tasks.Task;
using Global = AlveTra.Global;

namespace Velvario.ProjectMac
{
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        #region Public Methods

        /// <summary>
        /// Shows the  network diagram  zoom dlg.
        /// </summary>
        /// <param name="panelNetwork">Panel network.</param>
        /// <param name="networkDiagram">Network diagram.</param>
        /// <param name="file">Mpp file.</param>
        /// <returns>int means action to set zoom</returns>
        public int ShowZoomNetworkDiagram(PanelNetwork panelNetwork, NetworkDiagram networkDiagram, MPPFile file)
        {
            // Screen events are turned off while the modal zoom dialog runs and turned back on
            // after it returns, so the screen does not react to input meant for the dialog.
            DisableScreenEvents();
            NetworkDiagramZoomDialog dlg = new NetworkDiagramZoomDialog(panelNetwork, networkDiagram, file);
            dlg.showDialog();
            EnableScreenEvents();
            // The caller applies the zoom level that the dialog picked.
            return dlg.Zoom;
        }

        /// <summary>
        /// A null CurrentScreen does nothing: it is neither an INewScreen nor reached by the
        /// null-conditional Populate call.
        /// </summary>
        public void FillScreen(bool switchFill = false)
        {
            if (CurrentScreen is INewScreen)
            {
                var screen = (INewScreen)CurrentScreen;
                // The global SwitchFill flag is set only for the length of Fill and then cleared,
                // so it affects only this one fill.
                if (switchFill)
                    Global.app.SwitchFill = true;
                screen.Fill();
                if (switchFill)
                    Global.app.SwitchFill = false;
            }
            else
            {
                // Screens that don't implement INewScreen are refreshed through Populate(true)
                // instead of Fill.
                CurrentScreen?.Populate(true);
            }
        }

        public void SaveAs(string type, string panelTitle, bool forReports = false)
        {
            var saveDialog = NSSavePanel.SavePanel;
            saveDialog.Title = panelTitle;
            // The project tab name is offered as the default file name.
            saveDialog.NameFieldStringValue = mppFile.ProjectHeader.ProjectTab;
            saveDialog.AllowsOtherFileTypes = false;
            // The extension is lowercased, so a type such as "MPP" limits the panel to ".mpp"
            // files.
            saveDialog.AllowedFileTypes = new[] { type.ToLower() };

            // Nothing is written if the user cancels or the panel returns no URL.
            if (saveDialog.RunModal() == (nint)(int)NSModalResponse.OK && saveDialog.Url != null)
            {                
                if (forReports)
                {
                    // The "-report" suffix selects the report export type for the same file
                    // extension; the project keeps its name.
                    wasInSave = true;
                    WriteToUrl(saveDialog.Url, type + "-report", out _);
                    return;
                }

                WriteToUrl(saveDialog.Url, type, out _);
            }
        }

        /// <summary>
        /// Works like SaveAs for MPP, but can start in a recent folder, and on success rebinds the
        /// document to the new file.
        /// </summary>
        public void SaveAsInRecentFolder(string path, string fileName = null)
        {
            var saveDialog = NSSavePanel.SavePanel;
            saveDialog.Title = "Save As";
            saveDialog.NameFieldStringValue = fileName ?? mppFile.ProjectHeader.ProjectTab;
            saveDialog.AllowsOtherFileTypes = false;
            saveDialog.AllowedFileTypes = new[] { "mpp" };
            // If path can't become a directory URL, the error is tracked and the panel still opens
            // at its default location.
            if (path != null)
            {
                try
                {
                    saveDialog.DirectoryUrl = NSUrl.CreateFileUrl(path, null);
                }
                catch (Exception exRecent)
                {
                    Tracking.TrackError(exRecent);
                }
            }

            if (saveDialog.RunModal() == (nint)(int)NSModalResponse.OK && saveDialog.Url != null)
            {
                // The "MPP" type name goes to NSDocument's WriteToUrl through the override, which
                // renames the project from the chosen URL first.
                WriteToUrl(saveDialog.Url, "MPP", out NSError error);

                if (error == null)
                {
                    // Update the file information for the document, as would happen using the system save As panel. 
                    FileUrl = saveDialog.Url;
                    // Clearing ChangesWereMade and adopting the new FileUrl stop the close paths
                    // from asking to save again.
                    ChangesWereMade = false;
                    mppFile.IsFromHPP = true;
                    mppFile.UserActivityHistory.AddSaveActivity("mpp", "Local Device");
                    // If the save was started from the backstage view, that view is closed and the
                    // previous content returns.
                    if (WindowForSheet.ContentView == backStageController.View)
                        CloseBackStage();
                }
                else
                {
                    // On failure the document keeps its old FileUrl and change flag; the error is
                    // tracked and shown in an alert.
                    Tracking.TrackError(new Exception(error.DebugDescription));

                    var messageDialog = new NSAlert();
                    messageDialog.MessageText = error.DebugDescription;
                    messageDialog.RunModal();
                }
            }
        }


        /// <summary>
        /// Every write through this document passes here, whether from the save-as helpers above or
        /// from NSDocument's own save flow.
        /// </summary>
        public override bool WriteToUrl(NSUrl url, string typeName, out NSError outError)
        {
            if (!wasInSave)
            {
                // The URL is turned into a project name by flipping slashes to backslashes and
                // decoding "%20" as a space; the second argument comes from whether the project
                // task name was changed by hand.
                mppFile.SetProjectName(url.ToString().Replace("/", "\\").Replace("%20", " "), !mppFile.projectTaskNameChanged);
            }
            else
            {
                // The flag is one-shot: resetting it here means the next write renames the project
                // again.
                wasInSave = false;
            }

            return base.WriteToUrl(url, typeName, out outError);
        }

        public void SaveAsToICloudDrive()
        {
            // A read-only license shows the upgrade or editor prompt first, and the callback
            // re-enters this method, so the save runs once the license check passes.
            if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
            {
                ShowEditorRequiredOrWhyUpgradeForSaveAs(false, () =>
                {
                    SaveAsToICloudDrive();
                });
            }
            else
            {
                // Dashboard files cannot be saved, so the user gets a message and no panel opens.
                if (mppFile.IsDashboardFile)
                {
                    ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDashboard_CannotSave"), NSAlertStyle.Informational);
                    return;
                }
                // The panel starts in the user's iCloud Drive folder, found under Library/Mobile
                // Documents/com~apple~CloudDocs in the user's library directory.
                var iCloudDriveUrl = new NSUrl(NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.LibraryDirectory, NSSearchPathDomain.User)[0].Path + "/Mobile Documents/com~apple~CloudDocs/", true);
                var printType = "MPP";
                var saveDialog = NSSavePanel.SavePanel;
                saveDialog.Title = "Save As";
                saveDialog.NameFieldStringValue = mppFile.ProjectHeader.ProjectTab;
                saveDialog.AllowsOtherFileTypes = false;
                saveDialog.AllowedFileTypes = new[] { printType.ToLower() };
                saveDialog.DirectoryUrl = iCloudDriveUrl;
                if (saveDialog.RunModal() == (nint)(int)NSModalResponse.OK && saveDialog.Url != null)
                {
                    // The document state below is updated only when the write succeeds.
                    WriteToUrl(saveDialog.Url, printType, out NSError error);
                    // Unlike SaveAsInRecentFolder, this path records no save activity, leaves the
                    // backstage view open and shows nothing on failure.
                    if (error == null)
                    {
                        // Update the file information for the document, as would happen using the system save As panel. 
                        FileUrl = saveDialog.Url;
                        ChangesWereMade = false;
                        mppFile.IsFromHPP = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text between the last '/' and the last '.', with "%20" decoded as a space.
        /// For "/Users/a/My%20Plan.mpp" the indexes give "My%20Plan", which becomes "My Plan".
        /// </summary>
        public string GetProjectFromPath(string path)
        {
            string result = path;
            if (!string.IsNullOrEmpty(path))
            {
                int index = path.LastIndexOf(".");
                int lastindex = path.LastIndexOf("/");
                // If there is no slash, or the last dot comes before the last slash (as in
                // "a.b/c"), the whole path is kept and only "%20" is replaced.
                if ((index > lastindex) && (lastindex > -1))
                {
                    result = path.Substring(lastindex + 1, index - lastindex - 1);
                }
            }

            return result.Replace("%20", " ");
        }

        /// <summary>
        /// Closes the document, first asking about unsaved changes where needed. The cleanup at the
        /// end runs only if the document has really left the document controller.
        /// </summary>
        public override void Close()
        {
            AppDelegate appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
            // For a drive365 file whose exclusive-mode connection was sent, the online-users
            // client stops sending requests for this file id. The consumer name is compared in
            // lowercase.
            if (AppDelegate.ExclusiveModeConnectionWasSent && fileLocation != null &&
                fileLocation.cloudConsumer != null && fileLocation.cloudConsumer.ToLower() == "drive365")
            {
                appDelegate.Drive365OnlineUsersClientInstance.StopSendingRequests(new HashSet<string>() { fileLocation.Id });
            }

            // A task-update session is disconnected before any save prompt, and that mode also
            // keeps the prompt below from showing.
            if (IsInTaskUpdateMode)
            {
                CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
            }

            // The prompt shows only while ShouldDisplaySaveAlert is set, and the flag is cleared
            // at once, so a second Close does not prompt again.
            if (ChangesWereMade && !IsInTaskUpdateMode && AppDelegate.ShouldDisplaySaveAlert)
            {
                AppDelegate.ShouldDisplaySaveAlert = false;
                if (ShouldShowSaveThisProjectDialog())
                {
                    // The SaveThisProject dialog has one handler per choice. Each save handler
                    // saves to the chosen local, cloud or normal-flow target and then calls
                    // base.Close directly.
                    var dialog = new SaveThisProject(DisplayName)
                    {
                        CloseProjectMode = true
                    };
                    dialog.DontSaveProject += () => DoDontSaveActions();
                    dialog.ShowBackstageSaveAs += () =>
                    {
                        if (backStageController != null && backStageController.View != null)
                        {
                            backStageController.View.ShowOtherLocationsExpanded = true;
                            ShowBackstageSaveAsTab();
                            backStageController.View.ShowOtherLocationsExpanded = false;
                        }
                    };
                    dialog.SaveLocalProject += (RecentFolderItem recentFolderItem, string url, string fileName) =>
                    {
                        // SaveDocumentAs is passed to the local recent-folder save as its
                        // callback.
                        SaveFileInLocalRecentFolder(recentFolderItem, url, fileName, () =>
                        {
                            SaveDocumentAs(this);
                        });
                        base.Close();
                    };
                    dialog.SaveCloudProject += (RecentFolderItem recentFolderItem, string fileName, CloudItem existingItem) =>
                    {
                        SaveFileInCloudRecentFolder(recentFolderItem, fileName, existingItem);
                        base.Close();
                    };
                    dialog.UseNormalSaveFlow += (string cloudName, string folderName) =>
                    {
                        SaveAsToCloud(cloudName, false, false, null, folderName);
                        base.Close();
                    };
                    dialog.ShowDialog();
                }
                else
                {
                    // Without the SaveThisProject dialog, a plain sheet alert offers Save or Don't
                    // save. The message uses fileLocation.Name.
                    NSAlert messageDialog = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = $"Do you want to save the changes made to the document \"{fileLocation.Name}\"?",
                        InformativeText = "Your changes will be lost if you don't save them.",
                    };
                    messageDialog.AddButton("Save");
                    messageDialog.AddButton("Don't save");
                    var actionResult = messageDialog.RunSheetModal(WindowForSheet);
                    // Save takes DoSaveActions, which closes only if the save reports success;
                    // Don't save throws the changes away and closes.
                    if (actionResult == (int)NSAlertButtonReturn.First)
                    {
                        DoSaveActions();
                    }
                    if (actionResult == (int)NSAlertButtonReturn.Second)
                    {
                        DoDontSaveActions();
                    }
                }
            }
            else
            {
                // With no prompt needed, the document closes and its files are checked in right
                // away.
                base.Close();
                CheckInFiles();
            }
            // These cleanups run only once the document has actually been closed.
            if (NSDocumentController.SharedDocumentController.Documents.Contains(this))
                return;
            // From here on the document is gone: the shared color panel is closed and team
            // scheduling is told the project closed.
            NSColorPanel.SharedColorPanel?.Close();
            TeamWorkSchedule.Instance.OnProjectClosed(true);
            if (autoCloseTimer != null)
            {
                autoCloseTimer.Stop();
            }

            if (autoCloseMonitor != null)
            {
                autoCloseMonitor.StopMonitoring();
            }

            if (_eventMonitor != null)
            {
                // Both local NSEvent monitors are removed so they stop firing after the document
                // is gone.
                NSEvent.RemoveMonitor(_eventMonitor);
            }

            if (_fullScreenShortcutMonitor != null)
            {
                NSEvent.RemoveMonitor(_fullScreenShortcutMonitor);
            }

            // Cancelling the token stops the PeriodicAsync loop that SetTimerTask started, though
            // only at its next loop check.
            subprojectsUpdaterCancellation?.Cancel();
        }

        /// <summary>
        /// Closes only if SaveDocument reports success through SaveWithSuccesFromCloud. Otherwise
        /// the document stays open, and Close returns early because the controller still lists it.
        /// </summary>
        private void DoSaveActions()
        {
            SaveWithSuccesFromCloud = false; //used to check if the file should be closed if it was local or we got a new event in the sse connection
            SaveDocument(this);
            if (SaveWithSuccesFromCloud)
            {
                ChangesWereMade = false;
                base.Close();
                CheckInFiles();
            };
        }

        /// <summary>
        /// ChangesWereMade is cleared before base.Close so no later path sees unsaved changes, and
        /// then the files are checked in.
        /// </summary>
        private void DoDontSaveActions()
        {
            ChangesWereMade = false;
            base.Close();
            CheckInFiles();
        }

        /// <summary>
        /// Applies only when cloudConsumer is exactly "Drive365", with that case. It collects the
        /// cloud file ids of subproject tasks whose info is marked IsFromCloud.
        /// </summary>
        private void SaveSubprojectsInfo()
        {
            if (fileLocation != null && fileLocation.cloudConsumer == "Drive365")
            {
                var subprojects = mppFile.AllTasks.Where(task => ((ValdeTra.Mpp.Task)task).IsSubproject);
                if (subprojects.Count() != 0)
                {
                    List<string> cloudSubprojectsIds = new List<string>();
                    foreach (ValdeTra.Mpp.Task subproject in subprojects)
                    {
                        if (subproject.SubPrjInfo != null && subproject.SubPrjInfo.IsFromCloud)
                        {
                            cloudSubprojectsIds.Add(subproject.SubPrjInfo.CloudFileId);
                        }
                    }
                    // The helper is called only if at least one cloud subproject id was found.
                    if (cloudSubprojectsIds.Count != 0)
                    {
                        UPSHelper.Instance.SaveSubprojectInfo(fileLocation.Id, cloudSubprojectsIds);
                    }
                }
            }
        }

        /// <summary>
        /// In task-update mode the session is just disconnected and nothing is offered for saving.
        /// </summary>
        public void SaveDialogBeforeEnforcement()
        {
            if (IsInTaskUpdateMode)
            {
                CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
            }
            else if (ChangesWereMade)
            {
                NSAlert messageDialog = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    MessageText = $"Do you want to save the changes made to the document \"{fileLocation.Name}\"?",
                    InformativeText = "Your changes will be lost if you don't save them.",
                };
                messageDialog.AddButton("Save");
                messageDialog.AddButton("Cancel");
                messageDialog.AddButton("Don't save");
                // RunModal returns 1000 for the first button, Save. Cancel (1001) and Don't save
                // (1002) both fall through and do nothing here.
                var actionResult = messageDialog.RunModal();
                if (actionResult == 1000)
                {
                    // The save goes through the local recent-folder path with no folder item or
                    // URL, the current file name, and SaveDocumentAs as the callback.
                    SaveFileInLocalRecentFolder(null, null, fileLocation.Name, () =>
                    {
                        SaveDocumentAs(this);
                    });
                }
            }
        }

        /// <summary>
        /// Like SaveDialogBeforeEnforcement but with no prompt: unsaved changes go straight to the
        /// local recent-folder save.
        /// </summary>
        public void SaveBeforeClosingEnforcementDialog()
        {
            if (ChangesWereMade)
            {
                SaveFileInLocalRecentFolder(null, null, fileLocation.Name, () =>
                {
                    SaveDocumentAs(this);
                });
            }
        }

        /// <summary>
        /// Holds the outcome of the latest CanCloseDocument run: reset to false at its start and
        /// set to the final shouldClose at its end.
        /// </summary>
        public bool WillBeClosed { get; set; }

        /// <summary>
        /// NSDocument calls this before closing. It decides whether to prompt and then reports back
        /// to the caller's selector. shouldClose decides whether this method calls Close itself.
        /// doNotSave feeds the flag sent to the delegate.
        /// </summary>
        public override void CanCloseDocument(NSObject delegateObject, Selector shouldCloseSelector, nint contextInfo)
        {
            WillBeClosed = false;
            var shouldClose = false;
            var doNotSave = false;
            SaveAllSelectedInCanCloseDocument = false;

            // A dashboard cannot be saved (it has no file location): it closes without the prompt.
            if (ChangesWereMade && !mppFile.IsDashboardFile)
            {
                // Captured before any prompt, so the report designer screen can be shown again if
                // the document stays open.
                bool isCurrentScreenReportDesign = IsCurrentScreenReportDesign();

                // Projects with subprojects get a Yes/No/Cancel prompt whose message puts the
                // project name, taken from the file name through GetProjectFromPath, in place of
                // %PROJECTNAME%.
                if (mppFile.HasSubsprojects())
                {
                    this.mppFile.Project = this.GetProjectFromPath(mppFile.FileName);
                    string messageText = AppDelegate.lang.ValueForKey("kConfirmation").Replace("%PROJECTNAME%", mppFile.Project);
                    NSAlert messageDialog = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = messageText,
                        InformativeText = "Your changes will be lost if you don't save them.",
                    };

                    messageDialog.AddButton("Yes");
                    messageDialog.AddButton("No");
                    messageDialog.AddButton("Cancel");

                    var actionResult = messageDialog.RunSheetModal(WindowForSheet);
                    if (actionResult == (int)NSAlertButtonReturn.First)
                    {
                        // User clicked "Yes"
                        SaveDocument(this);
                        // Yes saves and then calls the overridden Close, which may prompt again or
                        // clean up. shouldClose stays false, so the Close call at the end does not
                        // run a second time.
                        Close();
                    }
                    else if (actionResult == (int)NSAlertButtonReturn.Second)
                    {
                        // User clicked "No"
                        doNotSave = true;
                        shouldClose = true;
                    }
                }
                else if (fileLocation.cloudConsumer == "url" && !AppDelegate.AllowLastSave)
                {
                    if (ShouldShowSaveThisProjectDialog())
                    {
                        var dialog = new SaveThisProject(DisplayName)
                        {
                            CloseProjectMode = true
                        };
                        dialog.ShowBackstageSaveAs += () =>
                        {
                            if (backStageController != null && backStageController.View != null)
                            {
                                backStageController.View.ShowOtherLocationsExpanded = true;
                                ShowBackstageSaveAsTab();
                                backStageController.View.ShowOtherLocationsExpanded = false;
                            }
                        };
                        dialog.SaveLocalProject += (RecentFolderItem recentFolderItem, string url, string fileName) =>
                        {
                            SaveFileInLocalRecentFolder(recentFolderItem, url, fileName, () =>
                            {
                                SaveDocumentAs(this);
                            });
                            shouldClose = true;
                        };
                        dialog.SaveCloudProject += (RecentFolderItem recentFolderItem, string fileName, CloudItem existingItem) =>
                        {
                            SaveFileInCloudRecentFolder(recentFolderItem, fileName, existingItem);
                            shouldClose = true;
                        };
                        dialog.UseNormalSaveFlow += (string cloudName, string folderName) =>
                        {
                            SaveAsToCloud(cloudName, false, false, null, folderName);
                            shouldClose = true;
                        };
                        dialog.DontSaveProject += (() =>
                        {
                            doNotSave = true;
                            shouldClose = true;
                        });
                        dialog.CloseDialogActivated += (() =>
                        {
                            // Closing the dialog without choosing clears the flag, so the report
                            // designer screen is not restored afterward.
                            isCurrentScreenReportDesign = false;
                        });
                        

                        dialog.ShowDialog();
                    }
                    else
                    {
                        // Without the dialog, NSDocument's own close handling takes over, the
                        // report designer screen is restored if needed, and this method returns
                        // before WillBeClosed or the delegate callback are touched.
                        base.CanCloseDocument(delegateObject, shouldCloseSelector, contextInfo);
                        if (isCurrentScreenReportDesign && !IsInTaskUpdateMode)
                            SwitchToReportDesignerScreen(false);
                        return;
                    }
                }
                else if (!IsInTaskUpdateMode)
                {
                    // The flag is cleared so the overridden Close, called later, does not ask a
                    // second time.
                    AppDelegate.ShouldDisplaySaveAlert = false;
                    NSAlert messageDialog = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = $"Do you want to save the changes made to the document \"{fileLocation.Name}\"?",
                        InformativeText = "Your changes will be lost if you don't save them."
                    };
                    messageDialog.AddButton("Save");
                    messageDialog.AddButton("Cancel");
                    messageDialog.AddButton("Don't save");
                    var actionResult = messageDialog.RunSheetModal(WindowForSheet);
                    if (actionResult == (int)NSAlertButtonReturn.First)
                    {
                        // When AllowLastSave is set, Save goes to the local recent folder and the
                        // document is marked to close right away.
                        if (AppDelegate.AllowLastSave)
                        {
                            SaveFileInLocalRecentFolder(null, null, fileLocation.Name, () =>
                            {
                                SaveDocumentAs(this);
                            });
                            shouldClose = true;
                        }
                        else
                        {
                            // Otherwise the normal save runs, and the document closes only if
                            // SaveWithSuccesFromCloud comes back true.
                            SaveWithSuccesFromCloud = false; //used to check if the file should be closed if it was local or we got a new event in the sse connection
                            SaveDocument(this);
                            if (SaveWithSuccesFromCloud)
                            {
                                shouldClose = true;
                            };
                        }
                    }

                    // AllowLastSave lasts for one prompt only; it is cleared whatever button was
                    // pressed.
                    AppDelegate.AllowLastSave = false;

                    if (actionResult == (int)NSAlertButtonReturn.Third)
                    {
                        doNotSave = true;
                        shouldClose = true;
                    }

                    // 1001 is the second button, Cancel, which opens the enforcement dialog
                    // through UPSHelper.
                    if (actionResult == 1001)
                    {
                        UPSHelper.Instance.ShowEnforcementDialog();
                    }
                }
                else
                {
                    // With changes in task-update mode, the document closes without a prompt.
                    shouldClose = true;
                }

                // If the document stays open, the report designer screen that was active before
                // the prompt is shown again.
                if (isCurrentScreenReportDesign && !shouldClose && !IsInTaskUpdateMode)
                {
                    SwitchToReportDesignerScreen(false);
                }
            }
            else
            {
                // No unsaved changes, or a dashboard file: close at once.
                shouldClose = true;
            }

            WillBeClosed = shouldClose;

            if (delegateObject != null && shouldCloseSelector != null)
            {
                // The delegate is told to close when the lowercase changesWereMade field is false
                // or the user chose not to save, for example after Don't save, even though the
                // local close below also runs.
                bool flag = (!changesWereMade) | doNotSave;

                // This calls the selector the caller passed in, with the document, the decision
                // and contextInfo, as NSDocument's close protocol expects.
                Messaging.Intptr_objc_msgSend(delegateObject.Handle, shouldCloseSelector.Handle, this.Handle, flag, contextInfo);
            }

            if (shouldClose)
            {
                Close();
            }
        }

        #region Backstage      

        /// <summary>
        /// Exposes the backstage controller that InitBackStage creates.
        /// </summary>
        public BackStageViewController BackStage => backStageController;

        /// <summary>
        /// Back and Options both close the backstage view first, and Options then opens the options
        /// dialog. The close button goes through AppDelegate.CloseDocument.
        /// </summary>
        void InitBackStage()
        {
            backStageController = new BackStageViewController(this);

            backStageController.BackButtonActivated += (NSButton buttonSender) => { CloseBackStage(); };

            backStageController.OptionsActivated = () => { CloseBackStage(); ShowOptionsDialog(false); };
            backStageController.CloseButtonActivated = () =>
            {
                var appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
                appDelegate.CloseDocument();
            };
        }

        /// <summary>
        /// The backstage flag is always cleared. The old view comes back only if one was saved in
        /// previousContentView.
        /// </summary>
        public void CloseBackStage()
        {
            AppDelegate.BackstageOpen = false;

            if (previousContentView != null)
            {
                if (WindowForSheet != null)
                    WindowForSheet.ContentView = previousContentView;

                // Events turned off while the backstage showed are turned back on, and the grid,
                // if any, gets focus.
                if (CurrentScreen is INewScreen)
                {
                    ((INewScreen)CurrentScreen).EnableEvents();
                    ((INewScreen)CurrentScreen).GetGridControl()?.Focus();
                }
                // Ribbon tab sizes are adjusted again because the window content changed.
                ribbonBar.AdjustRibbonTabsSizeOnWindowResize(this);
            }
        }

        /// <summary>
        /// Reports false when no window exists yet, without touching backStageController.
        /// </summary>
        public bool IsBackStageOpened()
        {
            if (WindowForSheet == null)
                return false;
            // The backstage view counts as open only while it is the window's content view.
            return WindowForSheet.ContentView == backStageController.View;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Setting the tab also switches CurrentTab through SetCurrentTab, so the stored value and
        /// the ribbon stay in step.
        /// </summary>
        public RibbonTabType SelectedTabType
        {
            get
            {
                return _ribbonTabType;
            }
            set
            {
                _ribbonTabType = value;
                SetCurrentTab(_ribbonTabType);

            } //used for the Window menu ribbon option Window\NEW WINDOW that creates a new window with the same ribbon as this
        }

        public NSPopover NewVisualReporsPopover => newVisualReportPopover;
        #endregion 

        #region Private Methods
        void SetCurrentTab(RibbonTabType tabType)
        {
            // An enum value with no case here leaves CurrentTab unchanged, though the arrow and
            // tooltip updates at the end still run.
            switch (tabType)
            {
                case RibbonTabType.Task:
                    CurrentTab = taskTab;
                    break;
                case RibbonTabType.Team:
                    CurrentTab = teamTab;
                    break;
                case RibbonTabType.Report:
                    CurrentTab = reportsRibbonBand;
                    break;
                case RibbonTabType.Design:
                    CurrentTab = designerRibbonBand;
                    break;
                case RibbonTabType.Project:
                    CurrentTab = projectTab;
                    break;
                case RibbonTabType.View:
                    CurrentTab = viewTab;
                    break;
                case RibbonTabType.Share:
                    CurrentTab = shareTab;
                    break;
                case RibbonTabType.Format:
                    CurrentTab = formatTab;
                    break;
                case RibbonTabType.Help:
                    CurrentTab = helpTab;
                    break;
                case RibbonTabType.Window:
                    CurrentTab = windowTab;
                    break;
                case RibbonTabType.Kanban:
                    CurrentTab = kanbanTab;
                    break;
                case RibbonTabType.Scrum:
                    CurrentTab = scrumTab;
                    break;
                case RibbonTabType.Timeline:
                    CurrentTab = timelineRibbonBand;
                    break;
            }

            if (CurrentTab == formatTab)
            {
                // On the Format tab, the Gantt styles button is hidden on the enhanced calendar
                // screen and in task-update mode.
                bool shouldHideGanttStylesButton = CurrentScreen is EnhancedCalendarScreen || IsInTaskUpdateMode;

                // Buttons are rearranged only when the hidden state really changes, so switching
                // back to the same tab triggers no layout work.
                if (ganttStylesButtonView.Hidden != shouldHideGanttStylesButton)
                {
                    ganttStylesButtonView.Hidden = shouldHideGanttStylesButton;
                    RibbonScrollingManager?.RearrangeButtonsIfNeed(this, formatTab);
                }
            }

            // Scroll arrows and any open custom tooltip are updated on every tab change.
            RibbonScrollingManager?.UpdateArrowPositionsOnWindowResize(this);
            CustomButtonTooltip?.HideTooltip();
        }

        public CustomRibbonTab GetCurrentCustomRibbonTab()
        {

            // Returns null when the current tab is not a CustomRibbonTab.
            var customTab = CurrentTab as CustomRibbonTab;
            if (customTab != null) return customTab;
            return null;
        }

        private void DisableAllButons()
        {
            // Turns off every button in the Buttons map.
            foreach (var button in Buttons.Values)
            {
                button.Enabled = false;
            }
        }


        /// <summary>
        /// Shows the cannot edit subproject task.
        /// </summary>
        /// <returns><c>true</c>, if cannot edit subproject task was shown, <c>false</c> otherwise.</returns>
        public bool ShowCannotEditSubprojectTask()
        {
            // Returns true whenever the selected task belongs to a subproject, whatever the user
            // answers, so the caller can block the edit.
            if (CurrentScreen is INewScreen)
            {
                var selectedTask = GetSelectedTaskForSubprojectChecks((INewScreen)CurrentScreen);
                if ((selectedTask != null) && selectedTask.IsSubprojectTask)
                {
                    var msg = AppDelegate.lang.ValueForKey("kSubprojects_OpenFileInNewWindow");
                    // The message names the subproject through the first task in the subproject's
                    // own file.
                    msg = String.Format(msg, ((ValdeTra.Mpp.Task)selectedTask.ParentFile.AllTasks[0]).Name);

                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = msg
                    };
                    alert.AddButton(AppDelegate.lang.ValueForKey("kBool_yes"));
                    alert.AddButton(AppDelegate.lang.ValueForKey("kBool_no"));
                    if (alert.RunSheetModal(WindowForSheet) == (int)NSAlertButtonReturn.First)
                    {
                        // The master task that holds the subproject link is looked up by its
                        // unique id in this project.
                        ValdeTra.Mpp.Task subprojectTask = mppFile.getTaskByUniqueID(selectedTask.MasterTaskUniqueId);
                        SubprojectInfo subprojectInfo = subprojectTask.SubPrjInfo;
                        if (subprojectInfo != null)
                        {
                            if (subprojectInfo.IsFromCloud)
                            {
                                // A cloud subproject is opened through Drive365. A null item means
                                // nothing opens.
                                var cloudItem = AppDelegate.Instance.OpenDrive365(subprojectInfo.VisiblePath);
                                if (cloudItem != null)
                                {
                                    MyDocument document = new MyDocument();

                                    // The new document gets window controllers and joins the
                                    // shared controller before its data is read, so its window
                                    // exists when it is shown.
                                    document.MakeWindowControllers();
                                    NSError error = null;
                                    NSDocumentController.SharedDocumentController.AddDocument(document);
                                    document.fileLocation = cloudItem;
                                    document.SubprojectPath = subprojectInfo.CloudFileId;
                                    // The stream is rewound to its start before it is wrapped in
                                    // NSData, so the whole file is read.
                                    cloudItem.stream.Seek(0, SeekOrigin.Begin);
                                    document.ReadFromData(NSData.FromStream(cloudItem.stream), "mpp", out error);
                                    document.WindowControllers[0].ShowWindow(this);
                                    // After opening, the app sends connecting requests for the
                                    // item and marks the exclusive-mode connection as sent, which
                                    // Close uses later to stop the requests.
                                    AppDelegate.Instance.Drive365OnlineUsersClientInstance.SendConnectingRequests(cloudItem.Id);
                                    AppDelegate.ExclusiveModeConnectionWasSent = true;
                                }
                            }
                            else
                            {
                                string url = Uri.EscapeUriString("file://" + subprojectInfo.LongPathAbs);
                                AppDelegate.Instance.OpenFromUrl(url, false, subprojectInfo.LongPathAbs);
                            }

                        }
                        // The open-subproject event is tracked each time the user answers yes,
                        // even when no subproject info was found.
                        Tracking.TrackEvent(Tracking.TrackedEvents.OPEN_SUBPROJECT, false);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Flags subproject tasks whose source changed since subprojectsLastCheckTime. Local files
        /// are checked by write time and cloud files through UPSHelper. The screen is refreshed
        /// once if anything was flagged.
        /// </summary>
        private async Task CheckIfSubprojectsShouldBeRefreshed()
        {
            // logic for local subprojects
            bool shouldRefreshScreen = false;
            Dictionary<string, int> tasksAndCloudSubprojects = new Dictionary<string, int>();
            var subprojects = mppFile.AllTasks.Where(task => ((ValdeTra.Mpp.Task)task).IsSubproject);
            if (subprojects.Count() != 0)
            {
                foreach (ValdeTra.Mpp.Task subproject in subprojects)
                {
                    if (subproject.SubPrjInfo != null && !subproject.SubPrjInfo.IsFromCloud)
                    {
                        // A local subproject counts as changed when its file exists and was
                        // written after the last check. A missing file is skipped.
                        if (File.Exists(subproject.SubPrjInfo.LongPathAbs) &&
                            new FileInfo(subproject.SubPrjInfo.LongPathAbs).LastWriteTime > subprojectsLastCheckTime)
                        {
                            mppFile.getTaskByUniqueID(subproject.UniqueID).ShouldRefreshSubproject = true;
                            shouldRefreshScreen = true;
                        }
                    }
                    else
                    {
                        // Cloud subprojects are gathered as cloud file id mapped to task unique
                        // id. Add throws on a repeated id, which ends this check; SetTimerTask's
                        // catch swallows the exception.
                        tasksAndCloudSubprojects.Add(subproject.SubPrjInfo.CloudFileId, subproject.UniqueID);
                    }
                }

                // logic for cloud subprojects
                if (tasksAndCloudSubprojects.Count != 0)
                {
                    // One request asks about all cloud ids at once. The returned guids are looked
                    // up in the same map to find the tasks to flag.
                    List<SubprojectsRefresh> subprojectsRefresh = await UPSHelper.Instance.GetShouldRefreshSubprojects(tasksAndCloudSubprojects.Keys.ToList(), subprojectsLastCheckTime);
                    if (subprojectsRefresh != null)
                    {
                        foreach (var subproject in subprojectsRefresh)
                        {
                            if (subproject.ShouldBeRefreshed)
                            {
                                mppFile.getTaskByUniqueID(tasksAndCloudSubprojects[subproject.SubprojectGuid]).ShouldRefreshSubproject = true;
                                shouldRefreshScreen = true;
                            }
                        }
                    }
                }

                if (shouldRefreshScreen)
                {
                    RefreshScreen(true);
                }
                // The check time moves forward only when the project has subprojects, so a project
                // without them keeps comparing against the old time.
                subprojectsLastCheckTime = DateTime.Now;
            }
        }

        private CancellationTokenSource subprojectsUpdaterCancellation;

        /// <summary>
        /// Starts the background subproject check on a fixed interval. The token is kept so Close
        /// can cancel it.
        /// </summary>
        private void SetTimerTask()
        {
            subprojectsUpdaterCancellation = new CancellationTokenSource();
            subprojectsUpdater = PeriodicAsync(async () =>
            {
                // Exceptions are swallowed so that one failed check does not end the periodic
                // loop.
                try
                {
                    await CheckIfSubprojectsShouldBeRefreshed();
                }
                catch (Exception)
                {
                }
            }, TimeSpan.FromSeconds(refreshSubprojectsIntervalInSeconds), subprojectsUpdaterCancellation.Token);
        }

        /// <summary>
        /// Ends an open cell edit only on the Gantt chart, resource sheet and task sheet screens.
        /// Other screens, or an INewScreen with no screen control, are left alone.
        /// </summary>
        public void EndCurrentEditingGridCellIfNeed()
        {
            if (_currentScreen != null)
            {
                if (_currentScreen is INewScreen)
                {
                    var screen = ((INewScreen)_currentScreen).GetScreenControl();
                    if (screen == null)
                    {
                        return;
                    }
                    if (IsCurrentScreenWithGrid(screen))
                    {
                        screen.CloseEditControl();
                    }
                }
            }
        }

        private bool IsCurrentScreenWithGrid(ScreenControl screen)
        {
            return (screen is SGanttChart || screen is SResourceSheet || screen is STaskSheet);
        }

        /// <summary>
        /// Loops delay, then action, until the token is cancelled. Cancellation is checked only at
        /// the top of each loop and the delay ignores the token, so a cancel during the wait still
        /// lets the action run once more. For example, with a 30 s interval and a cancel at 10 s,
        /// the action runs at 30 s and the loop then ends.
        /// </summary>
        public static async Task PeriodicAsync(Func<Task> action, TimeSpan interval, CancellationToken cancellationToken = default)
        {
            await Task.Run(async () =>
            {
                // the periodic logic runs in a thread pool thread hence if the action has actual blocking behavior (e.g. console reading)
                // it requires an own thread so it doesn't block other periodic actions
                while (true)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    await Task.Delay(interval);
                    await action();
                }
            }, cancellationToken);
        }

        private void SetPasteBoard(ClipboardData clipboardData)
        {
            NSPasteboard pb = NSPasteboard.GeneralPasteboard;
            // The pasteboard must be cleared before new items are written; this also drops
            // whatever another app placed there.
            pb.ClearContents();
            // The same plain text goes under three type names so both UTI-aware and older readers
            // can paste it.
            pb.SetStringForType(clipboardData.UnicodeText, "text/plain;charset=utf-8");
            pb.SetStringForType(clipboardData.UnicodeText, "STRING");
            pb.SetStringForType(clipboardData.UnicodeText, "public.utf8-plain-text");

            // The app's own JSON format and the HTML version are added only when present, so a
            // paste elsewhere falls back to plain text.
            if (clipboardData.ClipboardFormatJson != null)
            {
                pb.SetStringForType(clipboardData.ClipboardFormatJson, "HppFormat");
            }

            if (clipboardData.HTMLFormat != null)
            {
                pb.SetStringForType(clipboardData.HTMLFormat, "public.html");
            }
        }

        #endregion
        #endregion
    }
}
