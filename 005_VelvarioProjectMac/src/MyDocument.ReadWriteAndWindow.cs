using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Foundation;
using AlveTra;
using AlveTra.Screens;
using CylaNex;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.CompareProjects;
using Velvario.ProjectMac.PVScreens;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument
	{
		#region Reading and writing

		/// <summary>
		/// A document read from a file on this computer is located by its file URL (the save prompt
		/// names it, new-from-existing rewrites it, Open Recent opens it); one opened from a cloud has
		/// its location already.
		/// </summary>
		public override bool ReadFromUrl(NSUrl url, string typeName, out NSError outError)
		{
			fileLocation ??= new PrinoZa.CloudItem { FullPath = url.AbsoluteString, Name = IsNewFile ? "Project1" : Path.GetFileName(url.Path) };
			using (var stream = File.OpenRead(url.Path))
				return ReadFromStream(stream, url.Path, typeName, out outError);
		}

		/// <summary>
		/// AppKit sets the file's URL when the document is read from the file and after each save
		/// to it: the file was saved. The document is then at the file's location with no unsaved
		/// changes, and the file and its folder go to the recent lists. DoNotTriggerFileWasSaved
		/// sets the URL alone.
		/// </summary>
		public override NSUrl FileUrl
		{
			get => base.FileUrl;
			set
			{
				base.FileUrl = value;
				if (value == null || DoNotTriggerFileWasSaved)
					return;
				fileLocation = new PrinoZa.CloudItem { FullPath = value.AbsoluteString, Name = value.LastPathComponent };
				ChangesWereMade = false;
				SaveWithSuccesFromCloud = true;
				if (_shouldAddFileToRecentList)
					AppDelegate.addRecentFile(fileLocation);
				if (_shouldAddRecentFolder)
					AppDelegate.AddRecentFolder(new RecentFolderItem { FolderName = Path.GetFileName(Path.GetDirectoryName(value.Path)), FolderPath = Path.GetDirectoryName(value.Path) });
			}
		}

		public override bool ReadFromData(NSData data, string typeName, out NSError outError)
		{
			return ReadFromStream(data.AsStream(), fileLocation?.Name ?? "", typeName, out outError);
		}

		/// <summary>
		/// "mpp" (and the start templates, which give a new "Project1") are read by the engine and
		/// scheduled with the user's date format, "public.xml" is imported into a new project, and a
		/// workbook or CSV ("cloud.excel") gives an empty project that the Excel import fills once
		/// the window shows.
		/// </summary>
		bool ReadFromStream(Stream stream, string fileName, string typeName, out NSError outError)
		{
			outError = null;
			string type = (typeName ?? "").ToLowerInvariant();
			string extension = Path.GetExtension(fileName).ToLowerInvariant();
			try
			{
				MPPFile file;
				if (type == "public.xml" || type == "xml")
				{
					file = new MPPFile(AppDelegate.lang, true, AppDelegate.GetGlobalMPP());
					file.ImportFromXML(stream);
					ImportWithDateFormat(file);
				}
				else if (type == "cloud.excel" || extension == ".xlsx" || extension == ".xls" || extension == ".csv")
				{
					file = new MPPFile(AppDelegate.lang, true, AppDelegate.GetGlobalMPP(), false, false);
					_wasExcelOpened = true;
				}
				else
				{
					// A file with a password opens with the one the user gives, and saves with it again.
					var passwordDialog = new Dialogs.PasswordDialog(fileName, stream);
					if (passwordDialog.IsEncrypted())
					{
						passwordDialog.ShowDialog();
						if (!passwordDialog.decrypted)
							return false;
						stream = passwordDialog.decryptedStream;
					}
					// The check read the file: it is read again from its start.
					if (stream.CanSeek)
						stream.Seek(0, SeekOrigin.Begin);
					file = new MPPFile(stream, IsNewFile ? "Project1" : fileName, AppDelegate.lang, false, AppDelegate.GetGlobalMPP()) { IsNewFile = IsNewFile, PasswordProtection = passwordDialog.Password };
					if (passwordDialog.decrypted)
						file.UserActivityHistory.AddPasswordActivity();
					// A new project is of the methodology it was made for (Scrum, Kanban or Waterfall).
					if (IsNewFile)
						file.AgileMethodology = Methodology;
					ImportWithDateFormat(file);
				}

				file.alert = AskNonWorkingDate;
				mppFile = file;
				UnassignedRes = new Resource(mppFile, true);

				ViewData printViewData = new ViewData() { mFile = mppFile };
				AdvancedPrintSettings advPrintSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.Unavailable, printViewData)
				{
					HasBorder = true,
					HasPageNumber = true,
					HasPrintButton = true,
					HasPrintPreviewButton = true,
					HasScalingFitInto = false,
					HasScaling = true
				};
				printViewData.AdvancedPrintSettings = advPrintSettings;
				m_Reports = new HReports(mppFile, advPrintSettings, AppDelegate.lang);
				return true;
			}
			catch (Exception ex)
			{
				Tracking.TrackError(ex);
				outError = new NSError(new NSString(nameof(MyDocument)), 0, NSDictionary.FromObjectsAndKeys(
					new NSObject[] { new NSString(ex is MPXException ? AppDelegate.lang.ValueForKeyNewLine("kException_InvalidFile") : ex.Message) },
					new NSObject[] { new NSString("NSLocalizedDescription") }));
				return false;
			}
		}

		/// <summary>
		/// The project read is shown with the user's date format and scheduled.
		/// </summary>
		static void ImportWithDateFormat(MPPFile file)
		{
			file.OptionsViewDate = new OptionsViewDate(file.Lang) { Default = (int)NSUserDefaults.StandardUserDefaults.IntForKey("dateFormat") };
			file.Import(true);
		}

		/// <summary>
		/// The engine's question when a task's date falls on a non-working day or before the project
		/// starts: Continue (1), for a non-working day also Make it a working day (2), or Cancel (0).
		/// </summary>
		static int AskNonWorkingDate(MPPFile.AlertType type)
		{
			bool nonWorking = type != MPPFile.AlertType.START_BEFOREPROJECTSTART;
			var alert = new NSAlert
			{
				MessageText = AppDelegate.lang.ValueForKey("kFRMPlanningWizard"),
				InformativeText = type == MPPFile.AlertType.START_NONWORKINGDAY ? "The task starts on a non-working day."
					: type == MPPFile.AlertType.FINISH_NONWORKINGDAY ? "The task finishes on a non-working day."
					: "The task starts before the project starts."
			};
			alert.AddButton("Continue");
			if (nonWorking)
				alert.AddButton("Make it a working day");
			alert.AddButton("Cancel");
			nint answer = alert.RunModal();
			return answer == (int)NSAlertButtonReturn.First ? 1 : nonWorking && answer == (int)NSAlertButtonReturn.Second ? 2 : 0;
		}

		/// <summary>
		/// The bytes AppKit writes for a save: the Excel export's workbook for "xlsx", the current
		/// screen's image for "png", the report chosen for export for "pdf-report", "csv-report" and
		/// "xml-report", MS Project XML for the XML types (a dashboard's definition for a dashboard),
		/// an .mpp otherwise.
		/// </summary>
		public override NSData GetAsData(string documentType, out NSError outError)
		{
			outError = null;
			string type = (documentType ?? "").ToLowerInvariant();
			if (type == "xlsx")
				return NSData.FromArray(_excelStream.ToArray());
			if (type == "png")
				return new NSBitmapImageRep(MacUtils.ConvertToNSImage(CurrentScreen.Print(PrintInfo, this, true)).CGImage).RepresentationUsingTypeProperties(NSBitmapImageFileType.Png);
			if (type == "pdf-report")
				return ReportAsPdf();
			using (var stream = new MemoryStream())
			{
				if (type == "xml-report")
				{
					ReportRenderer.GetReportForExport(_report).ExportXML(stream);
					return NSData.FromArray(stream.ToArray());
				}
				if (type == "csv-report")
				{
					_report.Export(_report.Name + ".csv", stream);
					return NSData.FromArray(stream.ToArray());
				}
				if (mppFile.IsDashboardFile && (type == "public.xml" || type == "xml"))
					mppFile.ExportDashboardToXML(stream);
				else
					mppFile.Save(stream, type == "public.xml" || type == "xml" ? "XML" : "MPP");
				return NSData.FromArray(stream.ToArray());
			}
		}

		/// <summary>
		/// The report chosen for export printed into a PDF file, as its renderer prints it; null when
		/// nothing was printed.
		/// </summary>
		NSData ReportAsPdf()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
			var renderer = ReportRenderer.DispatchReportRenderer(_report);
			var printOperation = NSPrintOperation.FromView(renderer, renderer.printInfo);
			printOperation.PrintInfo.JobDisposition = "NSPrintSaveJob";
			printOperation.PrintInfo.Dictionary[new NSString("NSJobSavingURL")] = NSUrl.FromFilename(path);
			printOperation.ShowsPrintPanel = false;
			return printOperation.RunOperation() && File.Exists(path) ? NSData.FromFile(path) : null;
		}

		/// <summary>
		/// The save panel has the Options button that sets the password the project is saved with.
		/// A dashboard cannot be saved, as the File tab's Save As tells (it is exported instead).
		/// </summary>
		public override bool PrepareSavePanel(NSSavePanel savePanel)
		{
			if (mppFile.IsDashboardFile)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDashboard_CannotSave"), NSAlertStyle.Informational);
				return false;
			}
			savePanel.AccessoryView = new Dialogs.SaveMpp.SaveMppDialogAccessoryViewController().View;
			return true;
		}

		public static string GetCorrectFileName(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return fileName;
			return Uri.UnescapeDataString(fileName.Substring(fileName.LastIndexOf('/') + 1));
		}

		#endregion

		#region Window

		public override string WindowNibName => "MyDocument";

		/// <summary>
		/// The document's window is up: the ribbon, its tabs and buttons, the backstage and the bars
		/// are set up, the project's views get their screens and the active view is shown. A
		/// workbook or CSV opened as a document goes on to the Excel import.
		/// </summary>
		public override void WindowControllerDidLoadNib(NSWindowController windowController)
		{
			base.WindowControllerDidLoadNib(windowController);
			((MyNSWindow)windowController.Window).MyDocument = this;
			erixChatMountedView.Hidden = true;
			_ribbonScrollingManager = new RibbonScrollerManager(this, scrollTabView.Frame.Location, (int)windowController.Window.ContentView.Frame.Width, 74);
			fontControler = new CustomViews.FontController.FontViewController(this);
			fontControllerView.AddSubview(fontControler.View);
			SetupLanguage();
			SetUpTaskTab();
			SetUpProjectTab();
			SetUpViewTab();
			SetUpFormatTab();
			SetUpReportsTab();
			SetUpDesignerTab();
			SetUpTimelineTab();
			SetUpScrumTab();
			SetUpKanbanTab();
			SetUpShareTab();
			SetUpWindowTab();
			SetUpHelpTab();
			InitRibbonBar();
			InitButtonsEvent();
			InitButtonsEventForGanttStyles();
			InitBackStage();
			InitShareBar();
			SetEmbeddedViewLayout();
			InitLeftSideViewNameLabel();
			InitTellMeMoreControlController();
			StoreRibbonBarsSize();
			StoreRibbonBarsItemsFrames();
			CustomViews.ColumnTooltips.ColumnTooltipManager.Instance.Initialize(this);

			ConstructViews();
			// a file opens on the view it was saved on
			var firstView = mppFile.ActiveViewData?.Name ?? mppFile.DefaultViewName;
			SwitchToView(pvScreens.ContainsKey(firstView ?? "") && mppFile.Views.ContainsKey(firstView) ? firstView : AppDelegate.lang.ValueForKey("kView_Gantt_Chart"));
			if (_wasExcelOpened)
				OnOpenExcelFile(AppDelegate.Instance);
		}

		/// <summary>
		/// The Kanban tab, where a project of no methodology opens, shows its board's buttons as the
		/// Scrum tab does.
		/// </summary>
		void SetUpKanbanTab()
		{
			kanbanTab.Title = "Kanban";
			kanbanTabScrollView.Title = "Kanban";
			kanbanTabScrollView.Document = this;
			kanbanTab.ScrollView = kanbanTabScrollView;
			if (!RibbonTabsDictionary.ContainsKey(TabType.Kanban))
				RibbonTabsDictionary.Add(TabType.Kanban, kanbanTab);
		}

		/// <summary>
		/// The ribbon's and the menus' commands act on the screen shown; those that edit the project
		/// mark the document changed.
		/// </summary>
		void BindScreenActions(AbstractPVScreen screen)
		{
			ScreenControl control = (screen as INewScreen)?.GetScreenControl();
			Action edit(Action change) => () => { change(); ChangesWereMade = true; };
			UndoAction = () => UndoActionImpl(screen);
			RedoAction = () => RedoActionImpl(screen);
			CutAction = edit(() => control?.CutToClipboard());
			CopyAction = () => control?.CopyToClipboard();
			PasteAction = edit(() => control?.PasteFromClipboard());
			SelectAllAction = () =>
			{
				if ((screen as INewScreen)?.GetGridControl() is AlveTra.GridControl.GridControl grid)
					grid.SelectAll(true);
				else
					control?.SelectAll();
			};
			LinkAction = edit(() => control?.Link());
			UnlinkAction = edit(() => control?.Unlink());
			InsertTaskAction = edit(() => control?.InsertNewItem());
			InsertBlankTaskAction = edit(() => control?.InsertBlankItem());
			InsertSummaryTaskAction = edit(() => control?.InsertSummaryTask());
			InsertMilestoneFromTaskTab = type => edit(() => control?.InsertMilestone())();
			TimelineViewInsertTaskAction = type => edit(() =>
			{
				// One undo step takes back the task and its place on the timeline: the rows, kept as Insert Task keeps them, and the timeline's definition.
				Guid step = Guid.NewGuid();
				mppFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, bulkOperationGuid: step);
				mppFile.undoManager.RegisterAction(UndoRedo.ActionType.Style, timelineScreen.Controller.TimelineDefinition, bulkOperationGuid: step);
				mppFile.undoManager.Pause();
				Task task = mppFile.AddTaskAtEnd();
				if (type == Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Milestone)
					task.SetField(Column.TASK_DURATION, "0d");
				timelineScreen.Controller.AddNewTasksToTimeline(new List<Task> { task }, type);
				mppFile.undoManager.Resume();
			})();
			InsertResourceAction = edit(() => control?.InsertNewItem());
			InsertAction = edit(() => control?.InsertNewItem());
			IndentAction = () => control?.Indent();
			OutdentAction = () => control?.Outdent();
			DeleteAction = edit(() => control?.DeleteItem());
			FillDown = edit(() => control?.FillInGrid(ValdeTra.support.Fill.FillType.Down));
			FillUp = edit(() => control?.FillInGrid(ValdeTra.support.Fill.FillType.Up));
			InsertColumnAction = () => control?.InsertColumn();
			HideColumnAction = () => control?.HideColumn();
			TaskInfoAction = () => control?.TaskInformation();
			TaskNotesAction = () => control?.TaskNotes();
			ResourceInfoAction = () => control?.TaskInformation();
			ResourceNotesAction = () => control?.TaskNotes();
			bool tasks = mppFile.ActiveViewData.ItemsType == ClassType.Task;
			void show(NSPopover popover, Action refresh, object sender)
			{
				refresh();
				popover.Show(((NSView)sender).Bounds, (NSView)sender, NSRectEdge.MaxYEdge);
			}
			SortAction = (sender, e) =>
			{
				if (tasks)
					show(sortTasksPopover, ((SortTasksPopover)sortTasksPopover.ContentViewController.View).RefreshButtonStates, sender);
				else
					new SortByWindow(this).showDialog();
			};
			FilterAction = (sender, e) =>
			{
				if (tasks)
					show(filterTasksPopover, ((FilterTasksPopover)filterTasksPopover.ContentViewController.View).RefreshButtonStates, sender);
				else
					show(filterResourcesPopover, ((FilterResourcesPopover)filterResourcesPopover.ContentViewController.View).RefreshButtonStates, sender);
			};
			OutlineAction = (sender, e) => show(outlinePopover, ((OutlinePopoverVelvario)outlinePopover.ContentViewController.View).RefreshButtonStates, sender);
			AutoFilterAction = (sender, e) => edit(() => control?.AutoFilterActivate(mppFile.AutoFilterActive = !mppFile.AutoFilterActive))();
			TablesAction = ShowMoreTablesWindow;
			TimescaleAction = (sender, e) => ShowTimeScaleDialog(1);
		}

		#endregion

		#region Views

		/// <summary>
		/// Gives each view of the project the screen that shows its kind; views no screen shows
		/// (forms, combination views) are left out, as the left view list leaves them out.
		/// </summary>
		public void ConstructViews()
		{
			foreach (var view in mppFile.Views)
			{
				if (pvScreens.TryGetValue(view.Key, out var current) && current == collaborativeGanttChartScreen)
					continue;
				AbstractPVScreen screen = ScreenForView(view.Value);
				if (screen != null)
					pvScreens[view.Key] = screen;
				else
					pvScreens.Remove(view.Key);
			}
		}

		AbstractPVScreen ScreenForView(ViewData view)
		{
			switch (view.ScreenType)
			{
				case ScreenTypes.GANTT_CHART:
					return view.Name == AppDelegate.lang.ValueForKey("kView_Tracking_Gantt") || view.EnglishName == "Tracking Gantt"
						? newTrackingGanttScreen : newGanttChartScreen;
				case ScreenTypes.NETWORK_DIAGRAM: return newNetworkDiagramScreen;
				case ScreenTypes.TASK_SHEET: return newTaskSheetScreen;
				case ScreenTypes.RESOURCE_SHEET: return newResourceSheetScreen;
				case ScreenTypes.RESOURCE_GRAPH: return newResourceGraphScreen;
				case ScreenTypes.CALENDAR:
					return view.EnglishName == EnglishViewNames.EnhancedCalendarName ? enhancedCalendarScreen : newCalendarScreen;
				case ScreenTypes.TASK_USAGE: return newTaskUsageScreen;
				case ScreenTypes.RESOURCE_USAGE: return newResourceUsageScreen;
				case ScreenTypes.TIMELINE: return timelineScreen;
				case ScreenTypes.TEAM_PLANNER: return newTeamPlannerScreen;
				case ScreenTypes.TASK_BOARD: return newTaskBoardScreen;
				case ScreenTypes.RES_POOL_PLANNER_SCREEN: return enterpriseTeamPlannerScreen;
				default: return null;
			}
		}

		/// <summary>
		/// Shows the view in the document's window; trackSwitch sends the switch with its trigger
		/// to the tracking (callers that tracked the click themselves pass false).
		/// </summary>
		public void SwitchToView(string viewName, bool trackSwitch = false, Tracking.SwitchViewTrigger trigger = Tracking.SwitchViewTrigger.Other)
		{
			displayChildController(viewName, embeddedView, trackSwitch, trigger);
		}

		void displayChildController(string viewName, NSView container, bool trackSwitch, Tracking.SwitchViewTrigger trigger)
		{
			if (viewName == null || !pvScreens.TryGetValue(viewName, out var screen) || screen == null || !mppFile.Views.ContainsKey(viewName))
				return;

			if (trackSwitch)
				Tracking.TrackEvent("SwitchView", new Dictionary<string, string> { { "View", viewName }, { "Trigger", trigger.ToString() } });

			if (_currentScreen is INewScreen hidden && _currentScreen != screen)
				hidden.WillBeHide();
			_currentScreen?.RemoveFromSuperview();

			mppFile.ActiveViewData = mppFile.Views[viewName];
			if (mppFile.ActiveViewData.ItemsType == ClassType.Resource)
				mppFile.reprocessResourceData();

			screen.viewName = viewName;
			screen.Frame = container.Bounds;
			container.AddSubview(screen);
			_currentScreen = screen;

			if (screen is INewScreen shown)
				shown.WillBeVisible();
			BindScreenActions(screen);
			(screen as EnhancedCalendarScreen)?.Initialize();
			FillChildScreen(screen);
			RefreshEnableDisableButtons();
		}

		#endregion

		#region Rights and dialogs

		/// <summary>
		/// True when the functionality is free in the standard viewer or the subscription covers
		/// it; otherwise the editor-required or get-started prompt is shown.
		/// </summary>
		public bool CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities func)
		{
			if (AppDelegate.IsFuncActiveOnViewer(func))
				return true;
			AppDelegate.Instance.ShowEditorRequiredOrGetStartedDialog();
			return false;
		}

		public void ShowOptionsDialog(bool isShownFromChangeWorkingTime)
		{
			new OptionsDialog(mppFile, this, isShownFromChangeWorkingTime ? Tab.SCHEDULE : Tab.GENERAL_SETTINGS, isShownFromChangeWorkingTime).ShowDialog();
		}

		public void ShowProjectInfo()
		{
			new ProjectInfoWindow(mppFile, this).showDialog();
		}

		/// <summary>
		/// The page setup is kept in the view's print settings; its Print button goes on to print.
		/// </summary>
		public void ShowPageSetup(bool isShownFromPrint, PageSetupTabs selectedTab)
		{
			ScreenControl screenControl = (CurrentScreen as INewScreen)?.GetScreenControl();
			if (screenControl == null)
				return;
			var dialog = new PageSetupDialog(screenControl, this, isShownFromPrint) { SelectedTab = selectedTab };
			dialog.showDialog();
			if (dialog.ShowPrintPanel && CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.print))
				PrintDocument(this);
		}

		/// <summary>
		/// File > Print: the current screen's print view, its pages laid out by a print operation
		/// with the document's print info.
		/// </summary>
		public override void PrintDocument(NSObject sender)
		{
			var printView = CurrentScreen?.Print(PrintInfo, this, false);
			if (printView != null)
				NSPrintOperation.FromView(printView, PrintInfo).RunOperation();
		}

		/// <summary>
		/// The two projects compared are shown in the Task Sheet, in the comparison table of the
		/// table chosen.
		/// </summary>
		public void ShowCompareProjectsDialog()
		{
			var dialog = new CompareProjectsDialog(this, mppFile);
			dialog.ShowDialog();
			if (dialog.DialogResult != CompareProjectsDialog.DialogResults.Ok)
				return;
			ViewData view = mppFile.Views[AppDelegate.lang.ValueForKey("kView_Task_Sheet")];
			view.Table = new Table(dialog.TableName, false, mppFile.Lang);
			SwitchToView(view.Name);
		}

		/// <summary>
		/// Lets the user pick a dashboard definition (.xml) and opens it in a new document.
		/// </summary>
		public void ShowDashboardDialog()
		{
			var openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowsMultipleSelection = false;
			openPanel.AllowedFileTypes = new[] { "xml" };
			if (openPanel.RunModal() != (nint)(int)NSModalResponse.OK || openPanel.Url == null)
				return;

			// The dashboard is read first: a file that is none leaves the open projects as they are.
			var document = new MyDocument();
			document.MakeWindowControllers();
			if (!AppDelegate.Instance.FileOpenDashboard(openPanel.Url.Path, document))
				return;
			NSDocumentController.SharedDocumentController.AddDocument(document);
			document.WindowControllers[0].ShowWindow(this);
		}

		#endregion

		#region Sharing

		/// <summary>
		/// Shows the link that opens the project from its cloud location. shareParams is the
		/// cloud's share parameter of the file (the document's own location when null).
		/// </summary>
		public void ShareLink(HTrack.Events triggerEvent, string shareParams = null, string fileName = null)
		{
			if (!CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.shareLink))
				return;
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(triggerEvent);
				return;
			}
			if (shareParams == null)
			{
				if (fileLocation?.cloudConsumer == null || !AppDelegate.clouds.ContainsKey(fileLocation.cloudConsumer.ToLowerInvariant()))
				{
					new NSAlert { MessageText = GetRibbonText("kDashboard_SaveFileDrive365") }.RunModal();
					return;
				}
				shareParams = AppDelegate.clouds[fileLocation.cloudConsumer.ToLowerInvariant()].GenerateShareUrlParam(fileLocation);
			}
			new ShareLinkDialog(GetShareLink(shareParams)).showDialog();
		}

		static string GetShareLink(string shareParams)
		{
			return UPSHelper.Instance.GetShareLinkBaseUrl() + "?mppFile=" + Uri.EscapeDataString(shareParams);
		}

		/// <summary>
		/// Saves the project as an .mpp in a temporary folder and hands it to the mail composer.
		/// </summary>
		public void SendEmailWithAttachment()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, (string.IsNullOrEmpty(mppFile.ProjectHeader.ProjectTab) ? DisplayName : mppFile.ProjectHeader.ProjectTab) + ".mpp");
			using (var stream = File.Create(path))
				mppFile.Save(stream, "MPP");
			NSSharingService.GetSharingService(NSSharingServiceName.ComposeEmail).PerformWithItems(new NSObject[] { NSUrl.FromFilename(path) });
		}

		/// <summary>
		/// Opens a new mail holding the project's share link.
		/// </summary>
		public void SendEmailLink()
		{
			if (fileLocation?.cloudConsumer == null || !AppDelegate.clouds.ContainsKey(fileLocation.cloudConsumer.ToLowerInvariant()))
			{
				new NSAlert { MessageText = GetRibbonText("kDashboard_SaveFileDrive365") }.RunModal();
				return;
			}
			string link = GetShareLink(AppDelegate.clouds[fileLocation.cloudConsumer.ToLowerInvariant()].GenerateShareUrlParam(fileLocation));
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("mailto:?subject=" + Uri.EscapeDataString(DisplayName) + "&body=" + Uri.EscapeDataString(link)));
		}

		#endregion
	}
}
