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

		public override bool ReadFromUrl(NSUrl url, string typeName, out NSError outError)
		{
			using (var stream = File.OpenRead(url.Path))
				return ReadFromStream(stream, url.Path, typeName, out outError);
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
					file = new MPPFile(stream, IsNewFile ? "Project1" : fileName, AppDelegate.lang, false, AppDelegate.GetGlobalMPP()) { IsNewFile = IsNewFile };
					ImportWithDateFormat(file);
				}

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
		/// The bytes AppKit writes for a save: MS Project XML for the XML types, an .mpp otherwise.
		/// </summary>
		public override NSData GetAsData(string documentType, out NSError outError)
		{
			outError = null;
			string type = (documentType ?? "").ToLowerInvariant();
			using (var stream = new MemoryStream())
			{
				mppFile.Save(stream, type == "public.xml" || type == "xml" ? "XML" : "MPP");
				return NSData.FromArray(stream.ToArray());
			}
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
			SwitchToView(mppFile.ActiveViewData?.Name ?? AppDelegate.lang.ValueForKey("kView_Gantt_Chart"));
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
			InsertResourceAction = edit(() => control?.InsertNewItem());
			InsertAction = edit(() => control?.InsertNewItem());
			IndentAction = edit(() => control?.Indent());
			OutdentAction = edit(() => control?.Outdent());
			DeleteAction = edit(() => control?.DeleteItem());
			FillDown = edit(() => control?.FillInGrid(ValdeTra.support.Fill.FillType.Down));
			FillUp = edit(() => control?.FillInGrid(ValdeTra.support.Fill.FillType.Up));
			InsertColumnAction = () => control?.InsertColumn();
			HideColumnAction = () => control?.HideColumn();
			TaskInfoAction = () => control?.TaskInformation();
			TaskNotesAction = () => control?.TaskNotes();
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

		public void ShowPageSetup(bool isShownFromPrint, PageSetupTabs selectedTab)
		{
			ScreenControl screenControl = (CurrentScreen as INewScreen)?.GetScreenControl();
			if (screenControl == null)
				return;
			new PageSetupDialog(screenControl, this, isShownFromPrint) { SelectedTab = selectedTab }.showDialog();
		}

		public void ShowCompareProjectsDialog()
		{
			new CompareProjectsDialog(this, mppFile).ShowDialog();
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

			var document = new MyDocument();
			document.MakeWindowControllers();
			NSDocumentController.SharedDocumentController.AddDocument(document);
			if (AppDelegate.Instance.FileOpenDashboard(openPanel.Url.Path, document))
				document.WindowControllers[0].ShowWindow(this);
			else
				document.Close();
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
					new NSAlert { MessageText = GetRibbonText("kDashboard_SaveFileDrive") }.RunModal();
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
				new NSAlert { MessageText = GetRibbonText("kDashboard_SaveFileDrive") }.RunModal();
				return;
			}
			string link = GetShareLink(AppDelegate.clouds[fileLocation.cloudConsumer.ToLowerInvariant()].GenerateShareUrlParam(fileLocation));
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("mailto:?subject=" + Uri.EscapeDataString(DisplayName) + "&body=" + Uri.EscapeDataString(link)));
		}

		#endregion
	}
}
