/*
 * Drives a calendar screen whose content is a web page hosted in EnhancedCalendarView, with
 * EnhancedCalendarViewController as the bridge to that page. Initialize must run first, because it
 * builds the view and the Controller. Almost every other method calls Controller, and the
 * PrintInfo setter reaches it too. Commands from the ribbon and the driver interface follow one
 * pattern: resolve the current MPPFile through GetProjectFile, read the selection and calendar
 * choice from its EnhancedCalendarDefinition, open native dialogs, and pass the results to the
 * controller. Printing, page setup and PNG or PDF export go through the view, while the paper
 * settings are mirrored into the controller's export properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.EnhancedCalendarView.Web;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.VelvarioTracking;
using Nevron.Nov.Dom;
using ObjCRuntime;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView
{
    [Register(nameof(EnhancedCalendarScreen))]
    public class EnhancedCalendarScreen : AbstractPVScreen, IApplicationEnhancedCalendarDriver
    {
        private EnhancedCalendarView enhancedCalendarView;

        private bool _wasInitialized;

        public EnhancedCalendarViewController Controller { get; private set; }

        /// <summary>
        /// Ribbon buttons this screen turns on. EnableButtons returns this same list instance, so a
        /// change to it shows up there.
        /// </summary>
        protected List<RibbonButtonEnum> _enableButtons = new List<RibbonButtonEnum>()
        {
            RibbonButtonEnum.Paste,
            RibbonButtonEnum.Cut,
            RibbonButtonEnum.Copy,
            RibbonButtonEnum.Filter,
            RibbonButtonEnum.TaskInfo,
            RibbonButtonEnum.TaskNotes,
            RibbonButtonEnum.DeleteTask,
            RibbonButtonEnum.InsertTask,
            RibbonButtonEnum.InsertMilestone,
            RibbonButtonEnum.InsertSummary,
            RibbonButtonEnum.GoTo,
            RibbonButtonEnum.TextStyles,
            RibbonButtonEnum.Sort,
            RibbonButtonEnum.Timescale,
            RibbonButtonEnum.CriticalPath,
            RibbonButtonEnum.ImportResourcePool,
            RibbonButtonEnum.ExportResourcePool,
            RibbonButtonEnum.TeamMemberPlanner,
            RibbonButtonEnum.WorkScheduleCalendar,
            RibbonButtonEnum.ShareLink,
            RibbonButtonEnum.CustomFields,
            RibbonButtonEnum.Agile
        };

        /// <summary>
        /// Builds a new list on every read, so a caller that edits the result doesn't change what
        /// later reads return.
        /// </summary>
        public override List<RibbonButtonEnum> DisableButtons =>
            new List<RibbonButtonEnum>
            {
                RibbonButtonEnum.ColumnSettings,
                RibbonButtonEnum.Subproject
            };


        public override List<RibbonButtonEnum> EnableButtons => _enableButtons;

        public EnhancedCalendarScreen(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public EnhancedCalendarScreen(NSCoder coder) : base(coder)
        {
        }

        public override void FillScreen()
        {
            Populate();
        }

        /// <summary>
        /// Feeds the controller in a fixed order: tasks with the active filter first, then
        /// resources, then the calendar.
        /// </summary>
        public override void Populate(bool newItems = true)
        {
            var projectFile = GetProjectFile();
            // With the "All Tasks" filter the full task list is sent; any other filter name sends
            // the filtered list. The filter name goes along in both cases.
            if (projectFile.ActiveViewData.FilterName != "All Tasks")
            {
                Controller.ApplyFilter(projectFile.ActiveViewData.AllFiltredTasks, projectFile.ActiveViewData.FilterName);
            }
            else
            {
                Controller.ApplyFilter(projectFile.ActiveViewData.AllTasks, projectFile.ActiveViewData.FilterName);
            }
            
            Controller.RefreshResources();
            // Picks the calendar by name; if no calendar matches (it was renamed or deleted), the
            // project calendar is shown.
            var cal = projectFile.Calendars.Cast<MPXCalendar>().ToList().FirstOrDefault(cal => cal.Name == projectFile.EnhancedCalendarDefinition.CalendarName) ?? projectFile.GetProjectCalendar();
            Controller.ChangeCalendar(cal);
        }

        /// <summary>
        /// Turns the app's short language code into the tag passed on. Four codes are rewritten,
        /// such as cz to cs and cn to zh-cn; any other code is returned lowercased, so "DE" becomes
        /// "de".
        /// </summary>
        public string GetGlobalLanguage()
        {
            var lang = AppDelegate.lang.ShortLanguage.ToLowerInvariant();
            switch (lang)
            {
                case "cz":
                    return "cs";
                case "jp":
                    return "ja";
                case "se":
                    return "sv";
                case "cn":
                    return "zh-cn";
                default:
                    return lang;
            }
        }

        /// <summary>
        /// Looks for the project in a fixed order: the app's current project first. Next comes any
        /// window controller implementing IAttachedMpp, on the main window, the modal window, the
        /// current event's window or that window's parent. Then this screen's Document is tried,
        /// and last the current document. A matched IAttachedMpp returns its file at once, even
        /// when that file is null, and the result is null when every source is empty. Callers in
        /// this class use the result without a null check, so they assume a project is reachable.
        /// </summary>
        public MPPFile GetProjectFile()
        {
            var projectFile = AppDelegate.Instance.GetCurrentProject();
            if (projectFile == null)
            {
                var attachedMpp = NSApplication.SharedApplication.MainWindow?.WindowController as IAttachedMpp ?? NSApplication.SharedApplication.ModalWindow?.WindowController as IAttachedMpp ?? NSApplication.SharedApplication.CurrentEvent?.Window?.WindowController as IAttachedMpp ?? NSApplication.SharedApplication.CurrentEvent?.Window?.ParentWindow?.WindowController as IAttachedMpp;
                if (attachedMpp != null)
                {
                    return attachedMpp.MppFile;
                }
            }
            if (projectFile == null && Document != null)
            {
                projectFile = Document.mppFile;
            }

            if (projectFile == null)
            {
                projectFile = MyDocument.CurrentDocument?.mppFile;
            }
            return projectFile;
        }

        public void InsertNewItem()
        {
            // New tasks from this entry point start at the project's earliest start.
            InsertNewTask(GetProjectFile().EarliestStart);
        }

        public void InsertNewTask(DateTime start)
        {
            // In viewer mode, insertion goes ahead only in store builds and only when the document
            // grants the insert right; other viewer builds return without showing the dialog.
            if (AppDelegate.IsProjectViewer)
            {
                if (AppDelegate.InStore)
                {
                    if (!Document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.insert)) return;
                }
                else
                {
                    return;
                }
            }

            // The dialog runs on the main thread, and the controller gets a task only when the
            // dialog produced one.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                var addTaskDialog = new EnhancedCalendarAddTask(GetProjectFile(), start);
                addTaskDialog.showDialog();
                if (addTaskDialog.NewTask != null)
                    Controller.InsertTask(addTaskDialog.NewTask);
            });
        }

        public void SetTextStyles()
        {
	        var projectFile = GetProjectFile();
			NSApplication.SharedApplication.InvokeOnMainThread(() =>
			{
				// The dialog starts from the styles stored in the calendar definition. On OK the
				// controller gets the new styles and the document screen is redrawn.
				var stylesDialog = new EnhnancedCalendarTextStylesDialog(projectFile.ActiveViewData, Document, projectFile.EnhancedCalendarDefinition.Styles);
				stylesDialog.OkButtonWasPressed = () =>
				{
					Controller.SetTaskStyles(stylesDialog.TextStyles);
					Document.RefreshScreen(false);
				};
				stylesDialog.showDialog();
			});
        }

        public void ShowCriticalPath()
        {
            Controller.ShowCriticalPath();
        }

        public bool DeleteItem()
        {
            var projectFile = GetProjectFile();
            // A SelectedEvent of -1 means nothing is selected. The result is then false, and the
            // short-circuit keeps the controller's DeleteTask from being called.
            return projectFile.EnhancedCalendarDefinition.SelectedEvent != -1 && Controller.DeleteTask();
        }

        public void TaskInformation()
        {
            var projectFile = GetProjectFile();
            // SelectedEvent holds a task unique ID, and the controller receives it directly here.
            if (projectFile.EnhancedCalendarDefinition.SelectedEvent != -1)
            {
                Controller.Web_OnTaskInfo(projectFile.EnhancedCalendarDefinition.SelectedEvent);
            }
        }

        /// <summary>
        /// Opens the document's task dialog and returns the same task object it was given.
        /// </summary>
        public Task ShowTaskInfoDialog(Task task)
        {
			Document.ShowTaskInfoDialog(task, true);
            return task;
        }

        public void TaskNotes()
        {
            var projectFile = GetProjectFile();
            if (projectFile.EnhancedCalendarDefinition.SelectedEvent != -1)
            {
                // The selection is a unique ID, so the task is found with getTaskByUniqueID. The
                // controller is then called with the task's ID as well as the task itself.
                var t = projectFile.getTaskByUniqueID(projectFile.EnhancedCalendarDefinition.SelectedEvent);
                Document.ShowTaskNotesDialog(t, true);
                Controller.OnTaskInfo(t.ID, t);
            }
        }

        public void Undo()
        {
            Document?.UndoAction?.Invoke();
        }

        public void Redo()
        {
            Document?.RedoAction?.Invoke();
        }

        /// <summary>
        /// The tracking event fires on every call, while the view and controller are built only
        /// once.
        /// </summary>
        public void Initialize()
        {
            HTrack.TrackEvent(HTrack.Events.HPM_EC_OpenCalendar);

            if (!_wasInitialized)
            {
                viewName = "Enhanced Calendar";
                // "pp365" matches the URL scheme that EnhancedCalendarWebViewManager registers for
                // serving the page's embedded files.
                EnhancedCalendarViewController.WebAppProtocol = "pp365";

                // The view takes the screen's frame size, offset by one point on each axis. The
                // controller is created after the view because it needs the view's WebView.
                enhancedCalendarView = new EnhancedCalendarView(new CGRect(1, -1, Frame.Width, Frame.Height));
                AddSubview(enhancedCalendarView);
                Controller = new EnhancedCalendarViewController(this, enhancedCalendarView.WebView);
                
                // Back-reference so the view can reach this screen.
                enhancedCalendarView.EnhancedCalendar = this;
                _wasInitialized = true;
            }
        }
        
        public bool IsViewEditable()
        {
            // Editing is allowed only when AppDelegate.HPPMode is set.
            return AppDelegate.HPPMode;
        }

        public void Save()
        {
            Document?.SaveDocument(this);
        }

        public void Open()
        {
            (NSApplication.SharedApplication.Delegate as AppDelegate).OpenFromComputer();
        }

        private NSPrintInfo _printInfo;
        public NSPrintInfo PrintInfo
        {
            get
            {
                // Created lazily as a copy of the shared print info's dictionary. Assigning
                // through the setter runs OnPrintInfoUpdated, which uses Controller, so the first
                // read must come after Initialize.
                if (_printInfo == null)
                {
                    PrintInfo = new NSPrintInfo(NSPrintInfo.SharedPrintInfo.Dictionary);
                }

                return _printInfo;
            }
            set
            {
                _printInfo = value;
                OnPrintInfoUpdated();
            }
        }

        public NSPrintOperation GetPrintOperation(NSPrintInfo printInfo = null)
        {
            // A null argument falls back to the lazily created PrintInfo.
            if (printInfo == null) printInfo = PrintInfo;
            return enhancedCalendarView.GetPrintOperation(printInfo);
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            return enhancedCalendarView.GetPrintOperation(printInfo).View;
        }

        public void Print()
        {
            AppDelegate.Instance.Print();
        }

        public void ShowPageSetup()
        {
            using(var pageLayout = new NSPageLayout())
                pageLayout.RunModalWithPrintInfo(this.PrintInfo);
            // Reassigning the same object runs the setter again, so the controller picks up
            // whatever the page layout panel changed.
            PrintInfo = PrintInfo;
        }

        void OnPrintInfoUpdated()
        {
            // Copies orientation and paper size into the controller's export settings. Paper sizes
            // are in points, 72 per inch, so A4 at 595 by 842 gives 8.26 by 11.69 inches, stored
            // rounded as 8 by 12. In landscape the two values are swapped before storing.
            Controller.ExportPaperIsLandscape = PrintInfo.Orientation == NSPrintingOrientation.Landscape;

            var width = PrintInfo.PaperSize.Width / 72;
            var height = PrintInfo.PaperSize.Height / 72;
            if (Controller.ExportPaperIsLandscape)
            {
                var tmp = width;
                width = height;
                height = tmp;
            }
            Controller.ExportPaperSize = new CylaNex.ReportDesigner.Models.PaperSize(PrintInfo.PaperName, Convert.ToInt32(width), Convert.ToInt32(height));
        }

        public override void GoToID(object mObject, int mID)
        {
            var task = GetProjectFile().getTaskByID(mID);

            // Summary tasks are shown by jumping to their start date; other tasks are located by
            // ID.
            if (!task.Summary)
            {
                Controller.GoTo(mID);
            }
            else
            {
                GoToDate(task.Start.Date);
            }
        }

        public override void GoToDate(DateTime date)
        {
            Controller.GoTo(date);
        }

        public void ShowTimescale()
        {
	        var mFile = GetProjectFile();
	        var cal = mFile.Calendars.Cast<MPXCalendar>().ToList()
		        .FirstOrDefault(cal => cal.Name == mFile.EnhancedCalendarDefinition.CalendarName) ?? mFile.GetProjectCalendar();
	        // A result of 0 means the dialog was cancelled. A stored name that matches no calendar
	        // starts the dialog on the project calendar.
	        var newCalUniqeId = Document.ShowCalendarTimescale(mFile.Calendars, mFile.GetProjectCalendar().UniqueID,
		        cal.UniqueID);

	        // Nothing changes when the dialog is cancelled or returns the calendar already shown.
	        // Otherwise the chosen calendar is looked up by unique ID and sent to the controller.
	        if (newCalUniqeId == 0 || newCalUniqeId == cal.UniqueID)
	        {
		        return;
	        }
	        else
	        {
		        cal = mFile.getCalendarByUniqueID(newCalUniqeId);
		        Controller.ChangeCalendar(cal);
	        }
		}

        public async void ExportToPng()
        {
            bool success = false;
            try
            {
                // The suggested file name is the project tab plus the current tick count, so names
                // differ between exports.
                using (NSSavePanel savePanel = new NSSavePanel()
                {
                    CanCreateDirectories = true,
                    NameFieldStringValue = $"{GetProjectFile().ProjectHeader.ProjectTab}-{DateTime.Now.Ticks}",
                    AllowsOtherFileTypes = false,
                    AllowedFileTypes = new[] { "png" }
                })
                {
                    var result = savePanel.RunModal();
                    
                    // Cancelling, or getting no URL, returns straight away and never reaches the
                    // failure alert below.
                    if (result == (int)NSPanelButtonType.Cancel)
                        return;
                
                    NSUrl exportFileUrl = savePanel.Url;
                    if (exportFileUrl == null)
                        return;
                    
                    // ToggleSideView(true) is called before the capture, and ToggleSideView(false)
                    // after the file is written.
                    Controller.ToggleSideView(true);
                    try
                    {
                        // The captured image becomes PNG bytes through a bitmap representation and
                        // is written to the chosen path; success records whether the file was
                        // created.
                        using (var nsImage = await enhancedCalendarView.ExportToPng())
                        using (var bitmapImage = new NSBitmapImageRep(nsImage.CGImage))
                        using (var nsData = bitmapImage.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png))
                        {
                            success = NSFileManager.DefaultManager.CreateFile(exportFileUrl.Path, nsData, null);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                
                    Controller.ToggleSideView(false);
                }
                if (success)
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces")
                    }.RunModal();
                }
            }
            catch (Exception ex)
            {
                // Because the method is async void and nothing awaits it, errors are caught here.
                // Any error is recorded, and since success is still false, the failure alert
                // follows.
                Tracking.TrackError(ex);
            }

            if (!success)
            {
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = "Failed export to image!"
                }.RunModal();
            }
        }

        public async void ExportToPdf()
        {
            bool success = false;
            try
            {
                // Unlike the PNG export, ToggleSideView(true) comes before the save panel. That is
                // why each exit path below calls ToggleSideView(false): cancel, no URL, success
                // and failure.
                Controller.ToggleSideView(true);

                using (NSSavePanel savePanel = new NSSavePanel()
                {
                    CanCreateDirectories = true,
                    NameFieldStringValue = $"{GetProjectFile().ProjectHeader.ProjectTab}-{DateTime.Now.Ticks}",
                    AllowsOtherFileTypes = false,
                    AllowedFileTypes = new[] { "pdf" }
                })
                {
                    var result = savePanel.RunModal();
                    
                    if (result == (int)NSPanelButtonType.Cancel)
                    {
                        Controller.ToggleSideView(false);
                        return;
                    }
                
                    NSUrl exportFileUrl = savePanel.Url;
                    if (exportFileUrl == null)
                    {
                        Controller.ToggleSideView(false);
                        return;
                    }
                    
                    try
                    {
                        using (var nsData = await enhancedCalendarView.ExportToPdf())
                        {
                            // The PDF bytes from the view are written to the chosen path, and
                            // success records whether the file was created.
                            success = NSFileManager.DefaultManager.CreateFile(exportFileUrl.Path, nsData as NSData, null);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                    
                if (success)
                {
                    Controller.ToggleSideView(false);
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = GetProjectFile().Lang.ValueForKey("kReportMessageSucces")
                    }.RunModal();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            // Reached after an error or when the file was not created; a cancelled panel has
            // already returned.
            if (!success)
            {
                Controller.ToggleSideView(false);
                new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = GetProjectFile().Lang.ValueForKey("kFile_Export_PDF_ErrorMsg")
                }.RunModal();
            }
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
