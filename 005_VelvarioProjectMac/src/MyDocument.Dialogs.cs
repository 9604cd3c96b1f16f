using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.TimelineView;
using Velvario.ProjectMac.VelvarioTracking;
using System.Collections.Generic;
using System.IO;
using Foundation;
using AlveTra.Collaborative_Gantt_Chart;
using SolroTro;
using SolroTro.src;
using SolroTro.src.Models;
using Velvario.HPV_Solo.Screens.Calendar;
using Velvario.HPV_Solo.Screens.Resource_Graph;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.Dialogs.AssignResources;
using Velvario.ProjectMac.Dialogs.GridlinesDialog;
using Velvario.ProjectMac.Dialogs.LayoutDialog;
using Velvario.ProjectMac.Dialogs.Onboarding;
using Velvario.ProjectMac.Dialogs.ProgressLinesDialog;
using Velvario.ProjectMac.Dialogs.TGF;
using Velvario.ProjectMac.PVScreens.AiStatusReport;
using Velvario.ProjectMac.ReportDesigner;
using Velvario.ProjectMac.Unify.Divisions;
using Velvario.ProjectMac.Unify.GlobalSettings;
using Velvario.ProjectMac.Unify.Team;
using Task = ValdeTra.Mpp.Task;
using ArrayList = ValdeTra.Support.Collections.ArrayList;

namespace Velvario.ProjectMac
{
	public partial class MyDocument : NSDocument
	{
		/// <summary>
		/// Height of the bars (share, invite, trial) last stacked above the embedded view.
		/// </summary>
		nfloat _barsHeight;

		#region Texts and alerts

		/// <summary>
		/// The localized title of a ribbon button, on one line and without its ampersand.
		/// </summary>
		public static string GetRibbonButtonTitle(string key)
		{
			return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
		}

		public static void ShowAlert(string message)
		{
			var alert = new NSAlert
			{
				AlertStyle = NSAlertStyle.Warning,
				InformativeText = message
			};
			alert.AddButton("Ok");
			alert.RunModal();
		}

		/// <summary>
		/// Turns on or off the prompt to save the document when it closes.
		/// </summary>
		public void SetFileAlert(bool show)
		{
			AppDelegate.ShouldDisplaySaveAlert = show;
		}

		#endregion

		#region Changes and refresh

		public void SetDirty()
		{
			ChangesWereMade = true;
		}

		/// <summary>
		/// Refills the current screen; newItems when rows were added or removed.
		/// </summary>
		public void RefreshScreen(bool newItems = true)
		{
			CurrentScreen?.Populate(newItems);
		}

		public void ColumnSelectionChanged()
		{
			RefreshEnableDisableButtons();
		}

		/// <summary>
		/// Stacks the bars now shown (share, invite, then the trial bar) on top of the embedded
		/// view, which takes the rest of the height they had together.
		/// </summary>
		public void RefreshEmbeddedViewAndBarsPosition()
		{
			var bars = new NSView[] { shareBarView, inviteBarView, TrialInformationView }.Where(bar => bar != null).ToList();
			nfloat bottom = embeddedView.Frame.Y;
			nfloat top = bottom + embeddedView.Frame.Height + _barsHeight;
			foreach (var bar in bars.Where(bar => bar.Superview != null && bar.Frame.Y >= bottom))
				top = (nfloat)Math.Max(top, bar.Frame.Y + bar.Frame.Height);

			var shown = bars.Where(bar => bar.Superview != null).ToList();
			_barsHeight = 0;
			foreach (var bar in shown)
				_barsHeight += bar.Frame.Height;

			embeddedView.SetFrameSize(new CGSize(embeddedView.Frame.Width, (nfloat)Math.Max(0, top - bottom - _barsHeight)));
			nfloat y = bottom + embeddedView.Frame.Height;
			foreach (var bar in shown)
			{
				bar.Frame = new CGRect(bar.Frame.X, y, bar.Frame.Width, bar.Frame.Height);
				y += bar.Frame.Height;
			}

			if (_currentScreen != null)
				_currentScreen.Frame = embeddedView.Bounds;
		}

		/// <summary>
		/// Starts, once, the periodic check that reloads subprojects changed since they were read.
		/// </summary>
		void SetSubprojectsTimer()
		{
			if (subprojectsUpdater != null)
				return;
			subprojectsLastCheckTime = DateTime.Now;
			SetTimerTask();
		}

		#endregion

		#region Screens

		public void SwitchToTimelineScreen()
		{
			string viewName = AppDelegate.lang.ValueForKey("kView_Timeline");
			if (mppFile.Views.ContainsKey(viewName) && pvScreens.ContainsKey(viewName))
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			else
				ShowScreen(timelineScreen, true);
			SetRibbonTabNames(showTimelineTab: true);
		}

		/// <summary>
		/// Shows the report designer with the Design tab; reload refills it (a report was just
		/// opened or created), else it shows again as it was left.
		/// </summary>
		public void SwitchToReportDesignerScreen(bool reload)
		{
			ShowScreen(reportDesignerScreen, reload || _currentScreen != reportDesignerScreen);
			SetRibbonTabNames(showDesignTab: true);
		}

		/// <summary>
		/// Puts a screen that shows no view of the project (report designer, timeline) in the
		/// document's window.
		/// </summary>
		void ShowScreen(AbstractPVScreen screen, bool fill)
		{
			if (screen == null)
				return;
			if (_currentScreen != screen)
			{
				if (_currentScreen is INewScreen hidden)
					hidden.WillBeHide();
				_currentScreen?.RemoveFromSuperview();
				screen.Frame = embeddedView.Bounds;
				embeddedView.AddSubview(screen);
				_currentScreen = screen;
				if (screen is INewScreen shown)
					shown.WillBeVisible();
			}
			if (fill)
				FillChildScreen(screen);
			RefreshEnableDisableButtons();
		}

		#endregion

		#region Dialogs

		public void ShowTaskInfoDialog(Task task, bool isEditable = true)
		{
			if (task == null)
				return;
			var dialog = new TaskInfoDialog(task, this, isEditable);
			dialog.TaskWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			dialog.showDialog();
		}

		public void ShowFormatBar(ViewData view, Task task)
		{
			if (task == null)
				return;
			var dialog = new FormatBarDialog(view, task, this);
			dialog.OkWasPressed = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(false);
			};
			dialog.showDialog();
		}

		/// <summary>
		/// Opens the column definition for the column at columnIndex of the current table (a new
		/// column there in insertMode); true when the user pressed OK.
		/// </summary>
		public bool ShowColumnDefinition(int columnIndex, bool insertMode = false)
		{
			var dialog = new ColumnDefinitionWindow(this, columnIndex, insertMode);
			dialog.showDialog();
			if (dialog.OkWasPressed)
			{
				ChangesWereMade = true;
				if (!insertMode)
					RefreshScreen(true);
			}
			return dialog.OkWasPressed;
		}

		/// <summary>
		/// Asks for the values an interactive filter reads from the user; false when the user
		/// cancelled.
		/// </summary>
		public bool ShowFilterValuesDialogIfNcessary(Filter filter)
		{
			if (filter == null || !filter.IsInteractive)
				return true;
			return new FilterValues(mppFile, filter).ShowDialog();
		}

		/// <summary>
		/// The prompt a read-only licence gets on save as, tracked for the place it saves to
		/// (iCloud Drive when no cloud is named); retry runs once the user can edit.
		/// </summary>
		public void ShowEditorRequiredOrWhyUpgradeForSaveAs(bool dashboardMode, Action retry, string cloudName = null)
		{
			HTrack.Events triggerEvent;
			switch (cloudName?.ToLower())
			{
				case null: triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsiCloud_Backstage; break;
				case "drive365": triggerEvent = dashboardMode ? HTrack.Events.HPM_WhyUpgrade_SaveAsDrive365_Dashboard : HTrack.Events.HPM_WhyUpgrade_SaveAsDrive365_Backstage; break;
				case "dropbox": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsDropbox_Backstage; break;
				case "box": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsBox_Backstage; break;
				case "onedrive":
				case "onedrive(business)": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsOneDrive_Backstage; break;
				case "googledrive": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsGoogleDrive_Backstage; break;
				case "projectonline": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsProjectOnline_Backstage; break;
				case "sharepoint": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsSharePoint_Backstage; break;
				case "basecamp": triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsBaseCamp_Backstage; break;
				default: triggerEvent = HTrack.Events.HPM_WhyUpgrade_SaveAsComputer_Backstage; break;
			}
			AppDelegate.Instance.ShowEditorRequiredOrGetStartedDialog(triggerEvent, retry);
		}

		#endregion

		/// <summary>
		/// Adds the cloud folder the project was just saved to to the recent folders.
		/// </summary>
		void CreateCloudRecentFolder(string folderName, string folderPath, bool isDefaultLocation)
		{
			AppDelegate.AddRecentFolder(new RecentFolderItem
			{
				FolderName = folderName,
				FolderPath = folderPath,
				CloudName = fileLocation?.cloudConsumer?.ToLower(),
				IsFromCloud = true,
				IsDefaultLocation = isDefaultLocation
			});
		}

		#region Screens and bands

		public Velvario.ProjectMac.TimelineView.TimelineScreen TimelineScreen => timelineScreen;

		public ReportDesignerScreen ReportDesigner => reportDesignerScreen;

		public TimelineRibbonBand GetTimelineRibbonBandInstance() => timelineRibbonBand;

		public NSPopover GetTimelineCopyPopover() => timelineCopyPopover;

		public bool IsCurrentScreenReportDesign() => _currentScreen is ReportDesignerScreen;

		public void SwitchToGantt()
		{
			SwitchToView(AppDelegate.lang.ValueForKey("kView_Gantt_Chart"), false, Tracking.SwitchViewTrigger.Other);
		}

		public void SetTimescaleScroll(DateTime date)
		{
			CurrentScreen?.GoToDate(date);
		}

		public void ToggleTaskUpdates()
		{
			if (IsInTaskUpdateMode)
				CollaborationManager.Instance.DisconnectAndExitFromTaskUpdate();
			else
				SwitchToTaskUpdate();
		}

		void ToggleFullscreen(object sender, EventArgs e)
		{
			if (isInFullScreenMode)
				FullScreenOff();
			else
				FullScreen(sender, e);
		}

		/// <summary>
		/// Names the windows after the file (its cloud name when fromLocation) .
		/// </summary>
		public void UpdateTitle(bool fromLocation)
		{
			string title = fromLocation && fileLocation?.Name != null ? Path.GetFileNameWithoutExtension(fileLocation.Name) : DisplayName;
			foreach (var controller in WindowControllers)
				controller.Window.Title = title;
		}

		/// <summary>
		/// The tables of the active view's kind, the current one checked; choosing one applies it.
		/// </summary>
		public void RefreshTablesContextMenu()
		{
			tablesContextMenu.RemoveAllItems();
			foreach (string name in new MoreTablesWindow.TablesDataSource(mppFile, mppFile.ActiveViewData.ItemsType == ClassType.TASKS).tables)
			{
				var item = new NSMenuItem(name) { State = name == mppFile.ActiveViewData.TableName ? NSCellStateValue.On : NSCellStateValue.Off };
				item.Activated += (sender, e) => SwitchToTable(name, true);
				tablesContextMenu.AddItem(item);
			}
		}

		/// <summary>
		/// Reloads the current screen and the ribbon after the project's settings or goals changed
		/// under it; a report on screen gives way to the default view.
		/// </summary>
		public void RefreshDocumentAfterApplyingGlobalSettingsOrProjetGoals()
		{
			if (IsCurrentScreenReportDesign())
				SwitchToView(mppFile.DefaultViewName, false, Tracking.SwitchViewTrigger.SwitchViewDefault);
			ConstructViews();
			InitLeftSideViews(true);
			FillScreen(true);
			RefreshEnableDisableButtons();
		}

		#endregion

		#region Bars

		public bool IsShareInviteBarViewsVisible()
		{
			return shareBarView?.Superview != null || inviteBarView?.Superview != null;
		}

		public bool IsTrialExpiredBarVisible()
		{
			return TrialInformationView != null && TrialInformationView.Superview != null && !TrialInformationView.Hidden;
		}

		/// <summary>
		/// Shows the trial-expired bar over the view while the trial has run out, removes it else.
		/// </summary>
		public void RefreshTrialExpired()
		{
			if (!UPSHelper.Instance.IsTrialExpired())
			{
				RemoveTrialInformation();
				return;
			}
			if (TrialInformationView == null || TrialInformationView.Superview != null)
				return;
			embeddedView.Superview.AddSubview(TrialInformationView);
			RefreshEmbeddedViewAndBarsPosition();
		}

		OnboardingActivationBarView _onboardingBar;

		/// <summary>
		/// The activation bar offering the free trial, at the top of the view, once per document.
		/// </summary>
		public void ShowOnboardingBar()
		{
			if (_onboardingBar == null)
			{
				_onboardingBar = new OnboardingActivationBarView(new CoreGraphics.CGRect(embeddedView.Frame.X, embeddedView.Frame.Bottom - 40, embeddedView.Frame.Width, 40));
				embeddedView.Superview.AddSubview(_onboardingBar);
				embeddedView.SetFrameSize(new CoreGraphics.CGSize(embeddedView.Frame.Width, embeddedView.Frame.Height - 40));
			}
			_onboardingBar.SetMessage();
			_onboardingBar.Hidden = false;
		}

		CampaignBar _campaignBar;

		/// <summary>
		/// Asks the account service which campaign the signed-in team has and shows its banner over
		/// the view, as long as the campaign may still be shown; hides it otherwise.
		/// </summary>
		public void RefreshCampaignBanner()
		{
			var campaign = UPSHelper.Instance.IsLoggedIn() ? new CampaignClient().GetCampaignBannerInfo(UPSHelper.Instance.Email, UPSHelper.Instance.Token) : null;
			if (campaign == null || !CampaignsUtils.ShouldShowCampaign(campaign.CampaignType))
			{
				if (_campaignBar != null)
					_campaignBar.IsVisible = false;
				return;
			}
			if (_campaignBar == null)
			{
				_campaignBar = new CampaignBar(new CoreGraphics.CGRect(0, 0, embeddedView.Frame.Width, 40));
				_campaignBar.SetFrameOrigin(new CoreGraphics.CGPoint(embeddedView.Frame.X, embeddedView.Frame.Bottom - 40));
				_campaignBar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
				embeddedView.Superview.AddSubview(_campaignBar);
			}
			_campaignBar.SetupCampaign(campaign);
			CampaignsUtils.RegisterCampaignShown(campaign.CampaignType);
		}

		#endregion

		#region Task and resource dialogs

		public void ShowTaskNotesDialog(Task task, bool isEditable) => ShowTaskInfoTab(task, TaskInfoEnum.Notes, isEditable);

		public void ShowTaskPredecessorsDialog(Task task, bool isEditable) => ShowTaskInfoTab(task, TaskInfoEnum.Predecessors, isEditable);

		public void ShowTaskNotificationDialog(Task task, bool isEditable) => ShowTaskInfoTab(task, TaskInfoEnum.Notification, isEditable);

		void ShowTaskInfoTab(Task task, TaskInfoEnum tab, bool isEditable)
		{
			if (task == null)
				return;
			var dialog = new TaskInfoDialog(task, tab, this, isEditable);
			dialog.TaskWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			dialog.showDialog();
		}

		public void ShowResourceInfoDialog(Resource resource, bool isEditable = true) => ShowResourceInfoTab(resource, ResourceInfoEnum.General, isEditable);

		public void ShowResourceNotesDialog(Resource resource, bool isEditable = true) => ShowResourceInfoTab(resource, ResourceInfoEnum.Notes, isEditable);

		void ShowResourceInfoTab(Resource resource, ResourceInfoEnum tab, bool isEditable)
		{
			if (resource == null)
				return;
			var dialog = new ResourceInfoDialog(resource, tab, isEditable) { MyDocument = this };
			dialog.ResourceWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			dialog.showDialog();
		}

		/// <summary>
		/// The information dialog of a task, resource or assignment (rows of the usage views).
		/// </summary>
		public void ShowInfoDialogForItem(object item, bool isEditable = true)
		{
			if (item is Task task)
				ShowTaskInfoDialog(task, isEditable);
			else if (item is Resource resource)
				ShowResourceInfoDialog(resource, isEditable);
			else if (item is ResourceAssignment assignment)
				ShowAssignmentInfoTab(assignment, ResourceAssignmentInfoEnum.General);
		}

		public void ShowNotesDialogForItem(object item, bool isEditable = true)
		{
			if (item is Task task)
				ShowTaskNotesDialog(task, isEditable);
			else if (item is Resource resource)
				ShowResourceNotesDialog(resource, isEditable);
			else if (item is ResourceAssignment assignment)
				ShowAssignmentInfoTab(assignment, ResourceAssignmentInfoEnum.Notes);
		}

		void ShowAssignmentInfoTab(ResourceAssignment assignment, ResourceAssignmentInfoEnum tab)
		{
			new ResourceAssignmentInfoDialog(assignment, tab).showDialog();
			ChangesWereMade = true;
			RefreshScreen(false);
		}

		public void ShowNewRecurringTaskInfo()
		{
			ShowRecurringTaskInfo(new RecurringTaskInfo(mppFile, true, this));
		}

		public void ShowExistingRecurringTaskInfo(Task task, bool readOnly)
		{
			ShowRecurringTaskInfo(new RecurringTaskInfo(mppFile, task, readOnly, this));
		}

		void ShowRecurringTaskInfo(RecurringTaskInfo dialog)
		{
			dialog.TaskWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		public void ShowTaskDependency(Task from, Task to)
		{
			var dialog = new TaskDependencyWindow(mppFile, from, to);
			dialog.RelationWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(false);
			};
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		public void ShowAssignResources(MPPFile file, ArrayList tasksList, bool isEditable)
		{
			DisableScreenEvents();
			new AssignResourcesDialog(this, file, tasksList, isEditable).ShowDialog();
			EnableScreenEvents();
		}

		#endregion

		#region Format and view dialogs

		public void ShowBarStylesDialog()
		{
			var dialog = new BarStylesDialog(mppFile.ActiveViewData, this);
			dialog.OkWasPressed = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(false);
			};
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		public void ShowGridlinesDialog()
		{
			DisableScreenEvents();
			new GridlinesDialog(mppFile.ActiveViewData, this).showDialog();
			EnableScreenEvents();
		}

		public void ShowLayoutDialog()
		{
			DisableScreenEvents();
			new LayoutDialog(mppFile.ActiveViewData, this).showDialog();
			EnableScreenEvents();
		}

		public void ShowProgressLinesDialog()
		{
			var dialog = new ProgressLinesDialog(mppFile.ActiveViewData.ProgressLines ?? new ProgressLines(mppFile), mppFile, this);
			dialog.OkWasPressed = progressLines =>
			{
				mppFile.ActiveViewData.ProgressLines = progressLines;
				ChangesWereMade = true;
				RefreshScreen(false);
			};
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		/// <summary>
		/// The timescale dialog opened on the given tab (1 timescale tiers ... 4 nonworking time).
		/// </summary>
		public void ShowTimeScaleDialog(int tab)
		{
			DisableScreenEvents();
			new TimescaleDialog(this, tab).showDialog();
			EnableScreenEvents();
		}

		/// <summary>
		/// The zoom dialog of the timescale views; the number of bottom-tier units to scroll by, or
		/// int.MinValue when nothing is to scroll.
		/// </summary>
		public int ShowZoom(Timescale timescale, MPPDatePattern datePattern, ArrayList tasks, DateTime earliestStart, DateTime projectFinish, int width, bool usageView, bool isForTimeline)
		{
			var dialog = new ZoomGanttDialog(timescale, datePattern, tasks, earliestStart, projectFinish, width, usageView, this, isForTimeline);
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
			return dialog.unitsOffset;
		}

		/// <summary>
		/// The calendar the calendar view shades; 0 when the dialog was cancelled.
		/// </summary>
		public int ShowCalendarTimescale(ArrayList calendars, int projectCalendar, int currentCalendar)
		{
			var dialog = new CalendarTimescaleDialog(calendars, projectCalendar, currentCalendar);
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
			return dialog.SelectedCalendar;
		}

		public CalendarZoomModel ShowZoomCalendar(DateTime startDate, int weeks, MPPFile file)
		{
			var dialog = new CalendarZoomDialog(startDate, weeks, file);
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
			return dialog.ZoomCalendarModel;
		}

		public double ShowZoomResourceGraph(Unit unit, int viewSize, double currentLevel)
		{
			var dialog = new ResourceGraphZoomDialog(unit, viewSize, currentLevel);
			DisableScreenEvents();
			dialog.ShowDialog();
			EnableScreenEvents();
			return dialog.currentLevel;
		}

		/// <summary>
		/// Edits the resource graph's timescale through the graph's own timescale dialog.
		/// </summary>
		public void ShowResourceGraphTimescale(Timescale timescale)
		{
			var unit = new Unit(mppFile, DateTime.Now, true);
			unit.FromTimescale(timescale);
			DisableScreenEvents();
			new ResourceGraphTimescaleDialog(unit).ShowDialog();
			EnableScreenEvents();
			unit.ToTimescale(timescale);
		}

		#endregion

		#region Project dialogs

		public void ShowChangeWorkingTime()
		{
			ShowChangeWorkingTimeForCalendar(null, false);
		}

		public void ShowChangeWorkingTimeForCalendar(MPXCalendar calendar, bool isForResource)
		{
			var dialog = new ChangeWorkingTime(mppFile, this, false, calendar, isForResource);
			dialog.ToRefreshScreen = () => RefreshScreen(false);
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		public void ShowMoveProjectDialog()
		{
			var dialog = new MoveProjectDialog(mppFile, this);
			dialog.ProjectWasChanged = () =>
			{
				ChangesWereMade = true;
				RefreshScreen(true);
			};
			DisableScreenEvents();
			dialog.showDialog();
			EnableScreenEvents();
		}

		public void ShowManageTeamDialog()
		{
			// The File tab's Team box calls this with nobody signed in: the team needs an account.
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog();
				return;
			}
			new TeamDialog().ShowDialog();
		}

		public void ShowDivisionsDialog()
		{
			new DivisionsDialog().ShowDialog();
		}

		public void ShowGlobalSettingsDialog()
		{
			var dialog = new GlobalSettingsDialog(mppFile, this);
			dialog.ShowDialog();
			if (dialog.UpdateVisualReport && IsCurrentScreenReportDesign())
				SwitchToView(mppFile.DefaultViewName, false, Tracking.SwitchViewTrigger.SwitchViewDefault);
		}

		/// <summary>
		/// Shares the current view with team members: the link opens the project from its cloud
		/// location (shareParams as in ShareLink).
		/// </summary>
		public void ShowShareViewDialog(string shareParams = null)
		{
			if (!CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.shareLink))
				return;
			if (shareParams == null)
			{
				if (fileLocation?.cloudConsumer == null || !AppDelegate.clouds.ContainsKey(fileLocation.cloudConsumer.ToLowerInvariant()))
				{
					new NSAlert { MessageText = GetRibbonText("kDashboard_SaveFileDrive365") }.RunModal();
					return;
				}
				shareParams = AppDelegate.clouds[fileLocation.cloudConsumer.ToLowerInvariant()].GenerateShareUrlParam(fileLocation);
			}
			new ShareViewDialog(this, UPSHelper.Instance.TeamMembers, GetShareLink(shareParams)).showDialog();
		}

		#endregion

		#region Backstage, templates and files

		public void ShowBackstageNewTab()
		{
			if (WindowForSheet.ContentView != backStageController.View)
			{
				previousContentView = WindowForSheet.ContentView;
				WindowForSheet.ContentView = backStageController.View;
				backStageController.View.BecomeVisible();
			}
			backStageController.View.SelectBackstagePage(BackStagePage.New);
		}

		/// <summary>
		/// Opens a new project from a template (a bundled one by name, or an online one by its
		/// address), moved to start on startDate, with the organisation's settings and the chosen
		/// team members when asked.
		/// </summary>
		public void NewFromTemplate(string title, string mppUrl, DateTime startDate, bool useGlobalSettings, HashSet<string> teamMembers, bool isOnline)
		{
			try
			{
				Stream stream = isOnline
					? new System.Net.Http.HttpClient().GetStreamAsync(mppUrl).Result
					: File.OpenRead(MPPFile.AppPath + "Templates/" + mppUrl + ".mpp");
				var newDoc = new MyDocument();
				newDoc.MakeWindowControllers();
				newDoc.fileLocation = new PrinoZa.CloudItem { FullPath = mppUrl, Name = title, cloudConsumer = isOnline ? "url" : null, isTemplate = true };
				NSDocumentController.SharedDocumentController.AddDocument(newDoc);
				AppDelegate.OpenFromTemplateFlag = true;
				using (stream)
					newDoc.ReadFromData(NSData.FromStream(stream), "mpp", out NSError error);
				AppDelegate.OpenFromTemplateFlag = false;
				newDoc.mppFile.MoveProject(startDate, true);
				if (useGlobalSettings)
					UPSHelper.Instance.ApplyGlobalSettings(newDoc.mppFile);
				if (teamMembers != null)
					foreach (var member in UPSHelper.Instance.TeamMembers.Where(m => teamMembers.Contains(m.Email)))
						newDoc.mppFile.AddResource(member.Email, member.Name);
				newDoc.WindowControllers[0].ShowWindow(this);
			}
			catch (Exception ex)
			{
				AppDelegate.OpenFromTemplateFlag = false;
				Tracking.TrackError(ex);
				new NSAlert { MessageText = ex.Message }.RunModal();
			}
		}

		/// <summary>
		/// Prints the current view into a PDF file in a temporary folder; its path, or null when
		/// nothing was printed.
		/// </summary>
		public string CreatePdfAttachment()
		{
			var printView = CurrentScreen?.Print(NSPrintOperation.FromView(new NSView()).PrintInfo, this, false);
			if (printView == null)
				return null;
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, (string.IsNullOrEmpty(mppFile.ProjectHeader.ProjectTab) ? DisplayName : mppFile.ProjectHeader.ProjectTab) + ".pdf");
			var printOperation = NSPrintOperation.FromView(printView, new NSPrintInfo(PrintInfo.Dictionary));
			printOperation.PrintInfo.JobDisposition = "NSPrintSaveJob";
			printOperation.PrintInfo.Dictionary[new NSString("NSJobSavingURL")] = NSUrl.FromFilename(path);
			printOperation.ShowsPrintPanel = false;
			return printOperation.RunOperation() && File.Exists(path) ? path : null;
		}

		/// <summary>
		/// Saves the project the onboarding made under fileName in Drive365.
		/// </summary>
		public void ObSaveFileInDrive365(string fileName)
		{
			SaveAsToCloud("drive365", false, false, fileName, null);
		}

		#endregion

		#region Erix and AI status report

		public void StartCreateWithErixFlow(ObCreateWithErixWebDialog.ObCreateWithErixFlowInitiator initiator)
		{
			ObCreateWithErixWebDialog.Show(this, initiator);
		}

		/// <summary>
		/// Opens the Erix chat beside the project Erix just made, greeting with message.
		/// </summary>
		public void ShowErixAssistantAfterCreateWithErix(string message, bool afterOnboarding)
		{
			ShowErixView();
			Tracking.TrackEvent(afterOnboarding ? "ErixAssistantAfterOnboarding" : "ErixAssistantAfterCreate");
			erixView?.webview?.EvaluateJavaScript("window.postMessage({ action: 'ShowAssistantMessage', data: { Message: " + Newtonsoft.Json.JsonConvert.SerializeObject(message) + " } }, '*');", null);
		}

		AiStatusReportScreen _aiStatusReportScreen;

		public void ShowAiStatusReportScreen(bool isMinimalView, AIStatusReportHookType source)
		{
			if (_aiStatusReportScreen == null)
				_aiStatusReportScreen = new AiStatusReportScreen(embeddedView.Bounds);
			ShowScreen(_aiStatusReportScreen, false);
			_aiStatusReportScreen.InitializeWebView(isMinimalView, source);
		}

		/// <summary>
		/// The status each AI status report prompt last reached for this user; a prompt not yet
		/// shown, accepted or dismissed is pending.
		/// </summary>
		static string HookKey(AIStatusReportHookType hookType) => "AIStatusReportHook_" + UPSHelper.Instance.Email + "_" + hookType;

		public void UpdateAIStatusReportHookAndReload(AIStatusReportHookType hookType, AIStatusReportHookStatus status)
		{
			NSUserDefaults.StandardUserDefaults.SetString(status.ToString(), HookKey(hookType));
			NSUserDefaults.StandardUserDefaults.Synchronize();
		}

		public System.Threading.Tasks.Task<bool> IsHookPendingAsync(AIStatusReportHookType hookType)
		{
			return System.Threading.Tasks.Task.FromResult(string.IsNullOrEmpty(NSUserDefaults.StandardUserDefaults.StringForKey(HookKey(hookType))));
		}

		#endregion

		/// <summary>
		/// The project's resources with an e-mail address that are not yet members of the
		/// organisation, one per address; null when the members could not be read.
		/// </summary>
		List<MembersResponse.MemberModel> GetResourcePoolForExport(MembersClient client)
		{
			var response = client.GetOrganizationMembers(new MembersRequest { Email = UPSHelper.Instance.Email, Token = UPSHelper.Instance.Token });
			if (response?.MembersList == null)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey(response?.MessageKey ?? "kUPS_PleaseCheckInternet"));
				return null;
			}
			var emails = new HashSet<string>(response.MembersList.Where(m => m.Email != null).Select(m => m.Email.ToLowerInvariant()));
			return mppFile.AllResources.Cast<Resource>()
				.Where(r => !string.IsNullOrEmpty(r.EmailAddress) && emails.Add(r.EmailAddress.ToLowerInvariant()))
				.Select(r => new MembersResponse.MemberModel { Name = r.Name, Email = r.EmailAddress }).ToList();
		}

		/// <summary>
		/// Add People to Resource Pool: the project's work resources that are not yet members of
		/// the organisation, to add to it with their e-mail addresses.
		/// </summary>
		void ShowResourcePoolDialog()
		{
			if (!UPSHelper.Instance.IsLoggedIn())
			{
				AppDelegate.Instance.ShowGetStartedOrSignUpInStoreDialog(HTrack.Events.HPM_WhyUpgrade_ExportTeam);
				return;
			}
			var client = new MembersClient();
			var response = client.GetOrganizationMembers(new MembersRequest { Email = UPSHelper.Instance.Email, Token = UPSHelper.Instance.Token });
			if (response?.MembersList == null)
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey(response?.MessageKey ?? "kUPS_PleaseCheckInternet"));
				return;
			}
			var pool = mppFile.MergePoolExport(response.MembersList.Select(m => new PoolResource(m.Name, m.Email)).ToList());
			new ResourcePoolDialog(mppFile, pool, client, this, true).ShowDialog();
		}

		/// <summary>
		/// The warnings a cloud save asks the user to accept first; none stops a project's save.
		/// </summary>
		bool ShowSaveWarnings()
		{
			return true;
		}
	}
}
