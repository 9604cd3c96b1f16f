/*
 * Hosts the project's timeline view in the main window. After the nib connects the
 * TimelineScreenView outlet, AwakeFromNib builds a TimelineViewController on that view's web view
 * and passes this screen in as the IApplicationDriver the controller calls back into. Through
 * those callbacks the controller gets the project file, timeline definition and regional settings,
 * and asks for dialogs, tracking, clipboard and ribbon updates, mostly handled by the owning
 * Document. Refresh, zoom-on-resize, printing and PNG or PDF export go the other way, from the app
 * through this screen. GetProjectFile is the shared lookup behind every project read and caches
 * its last document-derived result in _mFile.
 */
using System;
using Foundation;
using AppKit;
using System.Linq;
using Velvario.Graph.Mpp;
using CollaborationService.Shared.Models;
using CoreGraphics;
using ObjCRuntime;
using Velvario.ProjectMac.Dialogs.TimelineDialogs;
using Velvario.Views.Timeline;
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.WebViewCommunication.WebView;
using Data = Velvario.Views.Timeline.src.Data;

namespace Velvario.ProjectMac.TimelineView {
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under the name TimelineScreen, which
    /// lets a nib instantiate it and connect the _timeline outlet.
    /// </summary>
    [Register("TimelineScreen")]
    public class TimelineScreen : AbstractPVScreen, IApplicationDriver {
        /// <summary>
        /// Last project file that GetProjectFile got from a document. It is the fallback when no
        /// document supplies one, and it is not updated when a window controller answers the
        /// lookup.
        /// </summary>
        private ValdeTra.Mpp.MPPFile _mFile;
        /// <summary>
        /// Created once in Initialize and null until AwakeFromNib has run, which is why the
        /// refresh, resize and print-data paths check it for null.
        /// </summary>
        public Velvario.Views.Timeline.TimelineView.TimelineViewController Controller { get; private set; }

        private NSPrintInfo _printInfo;
        /// <summary>
        /// A new list is built on every read, so a caller can change the returned list without
        /// affecting later reads.
        /// </summary>
        public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons => new System.Collections.Generic.List<RibbonButtonEnum>()
        {
            RibbonButtonEnum.Zoom, RibbonButtonEnum.ZoomIn, RibbonButtonEnum.ZoomOut, RibbonButtonEnum.ShareLink
        };

        /// <summary>
        /// In a viewer build that is not the store build, Share Link is disabled; otherwise this
        /// screen disables no button.
        /// </summary>
        public override System.Collections.Generic.List<RibbonButtonEnum> DisableButtons => (AppDelegate.IsProjectViewer && !AppDelegate.InStore) ? new System.Collections.Generic.List<RibbonButtonEnum>() { RibbonButtonEnum.ShareLink } : new System.Collections.Generic.List<RibbonButtonEnum>();
        /// <summary>
        /// On first read, creates a new NSPrintInfo from the shared print info's dictionary, so
        /// page setup changes go to this screen's own object and not to the shared one.
        /// GetPrintOperation uses it when no print info is passed, and so does ShowPageSetup.
        /// </summary>
        public NSPrintInfo PrintInfo {
            get {
                if (_printInfo == null) {
                    PrintInfo = new NSPrintInfo((NSDictionary)NSPrintInfo.SharedPrintInfo.Dictionary);
                }

                return _printInfo;
            }
            set {
                _printInfo = value;
            }
        }

        /// <summary>
        /// Connected from the nib; its WebView drives the controller, and the view itself handles
        /// printing and PDF export.
        /// </summary>
        [Outlet]
        private TimelineScreenView _timeline { get; set; }

        public TimelineScreen(NativeHandle handle) : base(handle) {
            // Note: this .ctor should not contain any initialization logic.
        }

        [Export("initWithCoder:")]
        public TimelineScreen(NSCoder coder) : base(coder) {
            // Note: this .ctor should not contain any initialization logic.
        }

        public TimelineScreen(CGRect rect) : base(rect) {
            // Note: this .ctor should not contain any initialization logic.
        }

        public override void AwakeFromNib() {
            Initialize();
        }

        /// <summary>
        /// Runs from AwakeFromNib, after the _timeline outlet is connected, because the controller
        /// is built on that view's WebView. The static web app protocol is assigned first, so it is
        /// already set when the controller is constructed. Viewer builds get the context menu
        /// without the insert-task functions.
        /// </summary>
        private void Initialize() {
            viewName = AppDelegate.lang.ValueForKey("kView_Timeline");
            Velvario.Views.Timeline.TimelineView.TimelineViewController.WebAppProtocol = "pp365";
            Controller = new Velvario.Views.Timeline.TimelineView.TimelineViewController(this, _timeline.WebView);
            FrameSizeChanged += TimelineScreen_FrameSizeChanged;
            Controller.SetContextMenuInsertTaskFuncsAvailability(!AppDelegate.IsProjectViewer);
        }

        /// <summary>
        /// On each frame size change, zoom-to-screen is applied again if the current timeline
        /// definition has that option on, so the timeline keeps filling the resized screen. Nothing
        /// happens before the controller or its definition exists, and errors are recorded rather
        /// than thrown out of the event handler.
        /// </summary>
        private void TimelineScreen_FrameSizeChanged(object sender, EventArgs e) {
            try {
                if (Controller == null) {
                    return;
                }

                if (Controller.TimelineDefinition == null) {
                    return;
                }

                if (Controller.TimelineDefinition.Options.ZoomToScreen) {
                    Controller.Zoom(Data.TimelineDataExtractor.ZoomType.ToScreen);
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Fill, Populate and FillScreen all end in the same Refresh call. The flag tells the
        /// controller whether an undo or redo is in progress, and it is false when there is no
        /// Document.
        /// </summary>
        public void Fill() {
            Controller?.Refresh(Document?.IsUndoRedoRunning ?? false);
        }

        public override void Populate(bool newItems = true) => Controller?.Refresh(Document?.IsUndoRedoRunning ?? false);

        /// <summary>
        /// Calls Populate with its default of true, which Populate does not use.
        /// </summary>
        public override void FillScreen() => Populate();

        /// <summary>
        /// Maps each timeline editing action reported by the controller to its analytics event; an
        /// action with no case here is not tracked.
        /// </summary>
        public void RegisterTimelineEditingAction(Data.TimelineDataExtractor.TimelineTrackingActions timelineEditingAction) {
            switch (timelineEditingAction) {
                case Data.TimelineDataExtractor.TimelineTrackingActions.DeleteItem:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Delete_Item);
                    break;
                case Data.TimelineDataExtractor.TimelineTrackingActions.CalloutBracketResize:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Callout_Bracket_Resize);
                    break;
                case Data.TimelineDataExtractor.TimelineTrackingActions.ConvertCalloutToTask:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Convert_Callout_To_Task);
                    break;
                case Data.TimelineDataExtractor.TimelineTrackingActions.ConvertTaskToCallout:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Convert_Task_To_Callout);
                    break;
                case Data.TimelineDataExtractor.TimelineTrackingActions.ShowContextMenu:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Show_Context_Menu);
                    break;
                case Data.TimelineDataExtractor.TimelineTrackingActions.ChangeTaskBarRowIndex:
                    ProjectMac.VelvarioTracking.HTrack.TrackEvent(ProjectMac.VelvarioTracking.HTrack.Events.HPM_TM_Change_TaskBar_RowIndex);
                    break;
            }
        }

        /// <summary>
        /// Window controllers that implement IAttachedMpp are tried first: main window, modal
        /// window, the current event's window and that window's parent, then the key window. The
        /// first match's MppFile is returned as it is, even if null, and is not cached. With no
        /// match, the lookup tries the screen's Document and then the current document, and stores
        /// any hit in _mFile. If both are null it reuses the cached file, and last of all asks
        /// AppDelegate for the current project. The result can still be null.
        /// </summary>
        public ValdeTra.Mpp.MPPFile GetProjectFile() {
            var retVal = (ValdeTra.Mpp.MPPFile)null;

            var mainWindow = NSApplication.SharedApplication.MainWindow?.WindowController as IAttachedMpp ??
                             NSApplication.SharedApplication.ModalWindow?.WindowController as IAttachedMpp ??
                             NSApplication.SharedApplication.CurrentEvent?.Window?.WindowController as IAttachedMpp ??
                             NSApplication.SharedApplication.CurrentEvent?.Window?.ParentWindow?.WindowController as IAttachedMpp ??
                             NSApplication.SharedApplication.KeyWindow?.WindowController as IAttachedMpp ??
                             NSApplication.SharedApplication.MainWindow?.WindowController as IAttachedMpp;

            if (mainWindow != null) {
                return mainWindow.MppFile;
            }

            if (retVal == null && Document != null) {
                retVal = Document.mppFile;
            }
            if (retVal == null) {
                retVal = MyDocument.CurrentDocument?.mppFile;
            }

            if (retVal != null) {
                _mFile = retVal;
            } else {
                retVal = _mFile;
            }

            if (retVal == null) {
                retVal = AppDelegate.Instance.GetCurrentProject();
            }

            return retVal;
        }

        /// <summary>
        /// Uses the active view when it is a timeline view, otherwise the first timeline view among
        /// the file's views. A missing project file, active view or timeline view throws
        /// NullReferenceException carrying that step's name. An active view is needed even when the
        /// timeline is a different view.
        /// </summary>
        public TimelineDefinition GetTimelineDefinition() {
            var mppFile = GetProjectFile();
            if (mppFile == null) {
                throw new NullReferenceException("mppFile");
            }
            var currentView = mppFile.ActiveViewData;
            if (currentView == null) {
                throw new NullReferenceException("currentView");
            }
            var timelineView = currentView.ScreenType == ValdeTra.Mpp.ScreenTypes.Timeline
                ? currentView
                : mppFile.Views.Values.FirstOrDefault(vd => vd.ScreenType == ValdeTra.Mpp.ScreenTypes.Timeline);
            if (timelineView == null) {
                throw new NullReferenceException("timelineView");
            }

            return timelineView.TimelineDefinition;
        }

        /// <summary>
        /// Throws NullReferenceException when no project file is found; otherwise the file itself
        /// supplies the settings.
        /// </summary>
        public TimelineRegionalSettings GetRegionalSettings() {
            var mppFile = GetProjectFile();

            if (mppFile == null) {
                throw new NullReferenceException("mppFile");
            }

            return mppFile.GetRegionalSettings();
        }

        /// <summary>
        /// The id -1 stands for no existing task, so a new task bar is inserted instead of opening
        /// a dialog. Ids below SubprojectDelayStartId belong to the main file; an id at or above it
        /// marks a task shown from a subproject, and the dialog is told so. Lookup failures,
        /// including a missing project file, are recorded and not rethrown.
        /// </summary>
        public void ShowTaskInfoDialogForTask(int taskUniqueId) {
            try {
                if (taskUniqueId == -1) {
                    Document?.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.TaskBar);
                    return;
                }

                var task = GetTaskByVisibleUniqueId(taskUniqueId);

                if (task != null) {
                    var isNotSubprojectTask = taskUniqueId < Data.TimelineDataExtractor.SubprojectDelayStartId;

                    Document?.ShowTaskInfoDialog(task, isNotSubprojectTask);
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Same id handling as ShowTaskInfoDialogForTask, except that -1 has no special case and is
        /// looked up like any other id.
        /// </summary>
        public void ShowTaskNotesDialogForTask(int taskUniqueId) {
            try {
                var task = GetTaskByVisibleUniqueId(taskUniqueId);

                if (task != null) {
                    var isNotSubprojectTask = taskUniqueId < Data.TimelineDataExtractor.SubprojectDelayStartId;

                    Document?.ShowTaskNotesDialog(task, isNotSubprojectTask);
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// In HPP mode the visible id is resolved through the extractor, which also gets the tasks
        /// of all subprojects. Otherwise it is a plain id lookup in the main file. With no project
        /// file it throws NullReferenceException, which both callers catch.
        /// </summary>
        private ValdeTra.Mpp.Task GetTaskByVisibleUniqueId(int taskUniqueId) {
            var mppFile = GetProjectFile();

            if (mppFile == null) {
                throw new NullReferenceException("mppFile");
            }

            var subprojectsTasks = Data.TimelineDataExtractor.GetSubprojectsTasks(mppFile);

            return AlveTra.Global.HPPMode ? Data.TimelineDataExtractor.GetTaskFromMainFile(mppFile, subprojectsTasks, taskUniqueId) : mppFile.getTaskByID(taskUniqueId);

        }

        public void ShowTextStylesDialog() {
            Document.GetTimelineRibbonBandInstance().ShowTextStylesDialog();
        }

        /// <summary>
        /// The dialog is seeded with the ids already on the timeline, and the tasks chosen when OK
        /// is pressed are handed to the controller. The dialog is disposed as soon as showDialog
        /// returns.
        /// </summary>
        public void ShowAddExistingTasksDialog() {
            try {
                using (var addExistingTasksDialog = new AddTasksToTimeline(Document)) {
                    addExistingTasksDialog.TimelineTasksIds = Data.TimelineDataExtractor.CreateTimelineUnifiedTasksIdsList(Controller);

                    addExistingTasksDialog.OkButtonWasPressed += (tasks) => {
                        Controller.AddExistingTasksToTimelineDialogAction(tasks);
                    };

                    addExistingTasksDialog.showDialog();
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        public void ShowDateRangeDialog() {
            try {
                // The dialog gets both the controller and the document.
                var changeDateRange = new Dialogs.TimelineDialogs.ChangeDateRange(Controller, Document);
                changeDateRange.showDialog();
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// The three insert methods differ only in the task type passed to the document; without a
        /// Document they do nothing.
        /// </summary>
        public void InsertNewTimelineTask() {
            Document?.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.TaskBar);
        }

        public void InsertNewTimelineCallout() {
            Document?.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Callout);
        }

        public void InsertNewTimelineMilestone() {
            Document?.TimelineViewInsertTaskAction(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Milestone);
        }

        /// <summary>
        /// Throws under the same conditions as GetTimelineDefinition. The definition is then stored
        /// on the timeline view that was looked up.
        /// </summary>
        public void SetTimelineDefinition(TimelineDefinition timelineDefinition) {
            var mppFile = GetProjectFile();
            if (mppFile == null) {
                throw new NullReferenceException("mppFile");
            }
            var currentView = mppFile.ActiveViewData;
            if (currentView == null) {
                throw new NullReferenceException("currentView");
            }
            var timelineView = currentView.ScreenType == ValdeTra.Mpp.ScreenTypes.Timeline
                ? currentView
                : mppFile.Views.Values.FirstOrDefault(vd => vd.ScreenType == ValdeTra.Mpp.ScreenTypes.Timeline);
            if (timelineView == null) {
                throw new NullReferenceException("timelineView");
            }

            timelineView.SetTimelineDefinition(timelineDefinition);
        }

        /// <summary>
        /// The bytes go onto the general pasteboard unchanged as PNG data, with no decoding here.
        /// DeclareTypes first clears the pasteboard and declares PNG as its only type, so earlier
        /// clipboard contents are gone. Only FormatException is caught; other exceptions reach the
        /// caller.
        /// </summary>
        public void CopyImageToClipboard(byte[] base64ImageData) {
            try {
                var pboard = NSPasteboard.GeneralPasteboard;
                var pasteBoardType = new[] { (string)NSPasteboard.NSPasteboardTypePNG };

                pboard.DeclareTypes(pasteBoardType, null);

                var data = NSData.FromArray(base64ImageData);
                pboard.SetDataForType(data, NSPasteboard.NSPasteboardTypePNG);
            } catch (FormatException ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Passing true turns the ribbon's font controls off. The default call lets the ribbon band
        /// set their state itself. Both do nothing when there is no Document or ribbon band.
        /// </summary>
        public void SetFontControllerState(bool disable = false) {
            if (disable) {
                Document?.GetTimelineRibbonBandInstance()?.SetFontControllerAvailability(false);

                return;
            }

            Document?.GetTimelineRibbonBandInstance()?.SetFontControllerState();
        }

        /// <summary>
        /// Falls back to this screen's own PrintInfo when none is given. Each call creates a new
        /// print operation through the timeline view, which also records a print event.
        /// </summary>
        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo = null) {
            if (printInfo == null) {
                printInfo = PrintInfo;
            }
            return _timeline.GetPrintOperation(printInfo);
        }

        /// <summary>
        /// Only printInfo is used; the returned view belongs to a fresh print operation, so a print
        /// event is recorded here too.
        /// </summary>
        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false) {
            return _timeline.GetPrintOperation(printInfo).View;
        }

        /// <summary>
        /// The page layout panel runs modally and edits PrintInfo in place, so later print
        /// operations that get no explicit print info use the chosen settings.
        /// </summary>
        public void ShowPageSetup() {
            using (var pgLayout = new NSPageLayout()) {
                pgLayout.RunModalWithPrintInfo(PrintInfo);
            }

            PrintInfo = PrintInfo;
        }

        /// <summary>
        /// True as soon as any task, callout or milestone in the current definition is marked
        /// OnTimeline, and false before the controller or its definition exists. Both export
        /// methods stop with a message when it is false.
        /// </summary>
        public bool HasPrintData {
            get {
                if (Controller == null) {
                    return false;
                }

                if (Controller.TimelineDefinition == null) {
                    return false;
                }

                if (Controller.TimelineDefinition.Tasks.Any(t => t.OnTimeline)) {
                    return true;
                }

                if (Controller.TimelineDefinition.Callouts.Any(t => t.OnTimeline)) {
                    return true;
                }

                if (Controller.TimelineDefinition.Milestones.Any(t => t.OnTimeline)) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// With nothing on the timeline, the method shows a sheet with the localized no-data
        /// message and returns. It also returns when the save panel is cancelled or gives no URL.
        /// None of these cases shows the failure alert, because the return leaves the method before
        /// that check. The image bytes come from the controller and are written with CreateFile,
        /// whose result sets success. An exception before the write succeeds is recorded and, like
        /// a false result, ends in the critical failure alert.
        /// </summary>
        public async void ExportToPng() {
            var success = false;

            try {
                var projectFile = GetProjectFile();

                if (!HasPrintData) {
                    // Replace turns each two-character backslash-n sequence in the localized text
                    // into a real line break.
                    InvokeOnMainThread(() => {
                        var alert = new NSAlert {
                            MessageText = projectFile.Lang.ValueForKey("kFRMMain_MessageNoDataPrint").Replace("\\n", "\n")
                        };
                        alert.RunSheetModal(Window);
                    });
                    return;
                }

                using (var savePanel = new NSSavePanel()) {
                    savePanel.CanCreateDirectories = true;
                    // The suggested name joins the project tab, the view name and the current tick
                    // count, so a tab named Plan gives Plan-<view name>-<ticks> and repeated
                    // exports get distinct names; the panel allows only the png type.
                    savePanel.NameFieldStringValue =
                        $"{projectFile.ProjectHeader.ProjectTab}-{viewName}-{DateTime.Now.Ticks}";
                    savePanel.AllowsOtherFileTypes = false;
                    savePanel.AllowedFileTypes = new[] {"png"};

                    var saveResult = savePanel.RunModal();
                    // RunModal returns 0 when the user cancels the panel.
                    if (saveResult == 0) {
                        return;
                    }

                    var exportFileUrl = savePanel.Url;
                    if (exportFileUrl == null) {
                        return;
                    }

                    try {
                        // The controller's PNG export is awaited and its bytes are wrapped in
                        // NSData for writing; CreateFile returns false when the file cannot be
                        // created.
                        using (var imageData =
                            NSData.FromArray(await Controller.ExportToPng(true))) {
                            success = NSFileManager.DefaultManager.CreateFile(
                                exportFileUrl.Path, imageData, null);
                        }
                    } catch (Exception) {
                        throw;
                    }
                }

                if (success) {
                    var alert = new NSAlert {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces"),
                    };
                    alert.RunModal();
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }

            if (!success) {
                var alert = new NSAlert {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = "Failed export to image!"
                };
                alert.RunModal();
            }
        }

        /// <summary>
        /// Same flow as ExportToPng, except that the PDF data comes from the web view through
        /// TimelineScreenView. The failure alert also uses a localized message, read through a
        /// fresh GetProjectFile call.
        /// </summary>
        public async void ExportToPdf() {
            var success = false;

            try {
                var projectFile = GetProjectFile();

                if (!HasPrintData) {
                    InvokeOnMainThread(() => {
                        var alert = new NSAlert {
                            MessageText = projectFile
                                .Lang.ValueForKey("kFRMMain_MessageNoDataPrint")
                                .Replace("\\n",
                                    "\n")
                        };
                        alert.RunSheetModal(Window);
                    });
                    return;
                }

                using (var savePanel = new NSSavePanel()) {
                    savePanel.CanCreateDirectories = true;
                    savePanel.NameFieldStringValue =
                        $"{projectFile.ProjectHeader.ProjectTab}-{viewName}-{DateTime.Now.Ticks}";
                    savePanel.AllowsOtherFileTypes = false;
                    savePanel.AllowedFileTypes = new[] {"pdf"};

                    var saveResult = savePanel.RunModal();
                    if (saveResult == 0) {
                        return;
                    }

                    var exportFileUrl = savePanel.Url;
                    if (exportFileUrl == null) {
                        return;
                    }

                    try {
                        // The NSData from the web view is disposed once CreateFile has written it.
                        using (var imageData = await _timeline.ExportToPdf()) {
                            success = NSFileManager.DefaultManager.CreateFile(
                                exportFileUrl.Path, imageData, null);
                        }
                    } catch (Exception) {
                        throw;
                    }
                }

                if (success) {
                    var alert = new NSAlert {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces"),
                    };
                    alert.RunModal();
                }
            } catch (Exception ex) {
                ValdeTra.src.support.Tracking.Tracking.TrackError(ex);
            }

            if (!success) {
                var alert = new NSAlert {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = GetProjectFile().Lang.ValueForKey("kFile_Export_PDF_ErrorMsg")
                };
                alert.RunModal();
            }
        }

        public void Undo() {
        }

        public void Redo() {
        }

        /// <summary>
        /// Disposes the outlet view and clears the field, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets() {
            if (_timeline != null) {
                _timeline.Dispose();
                _timeline = null;
            }
        }
    }
}
