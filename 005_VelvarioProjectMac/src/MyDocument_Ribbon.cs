/*
 * Connects every ribbon control of the document window to its behaviour: buttons, the small
 * down-triangles beside them, checkboxes and one keyboard shortcut. Most handlers first record the
 * click with Tracking and then either call a delegate member such as UndoAction, which is set
 * elsewhere and may be null, or run a guarded sequence: a rights check through CheckRightsForFunc,
 * warnings that abort when they return true, and then the actual work. Modal dialogs are wrapped
 * between DisableScreenEvents and EnableScreenEvents. Down-triangles either open a popover
 * anchored to their button or forward to PerformClick, so both halves of a split button share one
 * path. The method also installs a key-down monitor kept in _fullScreenShortcutMonitor.
 */
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.PopoversRibbon;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using AlveTra.GridControl;
using AppKit;
using Foundation;
using System;

namespace Velvario.ProjectMac
{
	//Partial class with ribbon buttons actions
	public partial class MyDocument : IRefreshableUPS
	{
		/// <summary>
		/// Subscribes with += throughout, so each call attaches another copy of every handler; a
		/// second call would make each button run its handler twice and install a second key
		/// monitor.
		/// </summary>
		void InitButtonsEvent()
		{
			undoButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Undo);
				// UndoAction and the similar Action members are nullable delegates assigned
				// outside this method. When one is null, the click is still tracked but nothing
				// else happens.
				if (UndoAction != null)
					UndoAction();
			};

			redoButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Redo);
				if (RedoAction != null)
					RedoAction();
			};

			pasteButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Paste);
				if (PasteAction != null)
					PasteAction();
			};

			cutButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Cut);
				if (CutAction != null)
					CutAction();
			};
			copyButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Copy);
				if (CopyAction != null)
					CopyAction();
			};

			outdentButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Outdent);
				if (OutdentAction != null)
					OutdentAction();
			};
			indentButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Indent);
				if (IndentAction != null)
					IndentAction();
			};

			splitTaskButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_SplitTask);
				// The order matters here: the rights check comes first, then the subproject
				// warning, then the protection warning. Each warning method returns true when the
				// action must stop. Only INewScreen screens get the split.
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.split))
				{
					if (ShowCannotEditSubprojectTask())
						return;
					if (ShowProjectIsProtectedWarning())
						return;
					if (CurrentScreen is INewScreen)
						CurrentScreen.SplitTask();
				}
			};

			linkButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_LinkTask);
				if (LinkAction != null)
					LinkAction();
			};
			unlinkButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_UnlinkTask);
				if (UnlinkAction != null)
					UnlinkAction();
			};

			insertTaskButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_InsertTask);
				if (InsertTaskAction != null)
					InsertTaskAction();
			};

			insertMilestoneButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_InsertMilestone);
				// Invokes InsertMilestoneFromTaskTab with the Milestone member of the timeline
				// controller's TaskType, rather than a parameterless action as the other insert
				// buttons do.
				InsertMilestoneFromTaskTab.Invoke(Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType.Milestone);
			};

			insertSummaryButton.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_InsertSummarytask);
				InsertSummaryTaskAction();
			};

			deleteTaskButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_DeleteTask);
				if (DeleteAction != null)
					DeleteAction();
			};

			selectAllButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_SelectAll);
				if (SelectAllAction != null)
					SelectAllAction();
			};

			taskinfoButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_TaskInfo);
				if (TaskInfoAction != null)
					TaskInfoAction();
			};

			taskNotesButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_TaskNotes);
				if (TaskNotesAction != null)
					TaskNotesAction();
			};

			findTaskButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Find);
				ShowFindDialog();
			};

			scrollToButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_ScrollHere);
				// Only the rights check guards this call; SplitTask is the only action above that
				// also checks the screen type first.
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.scrollTo))
				{
					CurrentScreen.ScrollToTask();
				}
			};

			customFieldsButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_CustomFields);
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.customFields))
				{
					if (ShowProjectIsProtectedWarning())
						return;
					// Screen events are off while the dialog is up and come back as soon as
					// showDialog returns. There is no try/finally, so an exception from the dialog
					// would skip EnableScreenEvents.
					DisableScreenEvents();
					new CustomFieldsDialog().showDialog();
					EnableScreenEvents();
				}
			};

			goToButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_GoTo);
				DisableScreenEvents();
				// GoToDialog receives the loaded file and this document. Unlike Custom Fields, it
				// has no rights or protection check.
				new GoToDialog(mppFile, this).showDialog();
				EnableScreenEvents();
			};

			fillTaskButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Home_Fill);
				// FillDown is invoked only when set, using the null-conditional form in place of
				// an explicit null test.
				FillDown?.Invoke();
			};
			//-------------------------------Tasks-------------------------------
			markOnTrackButton.Activated += MarkOnTrackButton_Activated;
			//-------------------------------Team-------------------------------
			assignResourcesButton.Activated += AssignResourcesButton_Activated;
			assignDownTriangle.OnMouseDown = () =>
			{
				// The triangle acts only when the assign-resources right is granted and the
				// triangle itself is enabled.
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.assignResources) && assignDownTriangle.Enabled)
				{
					if (CurrentScreen is INewScreen)
					{
						// On grid screens, having no selected task ends the click silently. A task
						// whose UniqueID is 0 gets the summary-task alert instead of the popover.
						Task task = GetSelectedTask((INewScreen)CurrentScreen);
						if (task == null)
							return;
						if (task != null && task.UniqueID == 0)
						{
							new NSAlert() { MessageText = "Cannot assign team members to project summary task!" }.RunModal();
							return;
						}
					}
					// Reading View makes the content view controller load its view, so the view
					// exists before the popover is shown.
					_ = assignPopover.ContentViewController.View;
					// The popover is anchored to assignResourcesButton, not to the triangle that
					// was clicked.
					assignPopover.Show(assignResourcesButton.Bounds, assignResourcesButton, NSRectEdge.MaxYEdge);
				}
			};
			importTeamButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ImportTeam);
				// Two separate tracking calls are made: the ribbon click and the ImportTeam event
				// with false. Both happen before any rights, internet or login check.
				Tracking.TrackEvent(Tracking.TrackedEvents.ImportTeam, false);
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.assignResources))
				{
					// The order is: internet availability, then login and license mode, and only
					// then the export dialog. Each failing check ends the handler.
					if (!MacUtils.isInternetAvailable(true))
					{
						new NSAlert() { MessageText = "You need internet connection for this option" }.RunModal();
						return;
					}
					// Being logged out, or running in READONLY license mode, both lead to the
					// editor-required or get-started dialog instead of the import.
					if (!UPSHelper.Instance.IsLoggedIn() || AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
					{
						((AppDelegate)NSApplication.SharedApplication.Delegate).ShowEditorRequiredOrGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_ImportTeam);
						return;
					}
					ShowResourcePoolExportDialog(sender, e);
				}
			};
			// This is the only Team button here that records no Tracking click.
			addPeopleToResourcePoolButton.Activated += (sender, e) => ShowResourcePoolDialog();
			manageTeamButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ManageTeam);
				// Manage Team, Manage Account and Add Member all require a login and all pass the
				// same HPM_WhyUpgrade_ScheduledReports event to the get-started dialog.
				if (!UPSHelper.Instance.IsLoggedIn())
				{
					((AppDelegate)NSApplication.SharedApplication.Delegate).ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_ScheduledReports);
					return;
				}
				ShowManageTeamDialog();
			};
			manageAccountButton.Activated += (sender, e) =>
			{  //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ManageAccount);
				if (!UPSHelper.Instance.IsLoggedIn())
				{
					((AppDelegate)NSApplication.SharedApplication.Delegate).ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_ScheduledReports);
					return;
				}
				// Rights are checked through the ToggleableFunc carried by the button itself, not
				// through a fixed MppPlusUtils value.
				if (!CheckRightsForFunc(manageAccountButton.ToggleableFunc)) return;
				// The condition amounts to IsProjectViewer and (not InStore or a valid advanced
				// viewer subscription). For example, a viewer build inside the store without that
				// subscription falls through to ShowAccountPage.
				if ((AppDelegate.IsProjectViewer && !AppDelegate.InStore) || (AppDelegate.IsProjectViewer && AppDelegate.InStore && UPSHelper.Instance.IsAdvViewerSubscriptionValid()))
				{
					UPSHelper.Instance.ShowAccountInformation();
					return;
				}
				else
				{
					ShowAccountPage();
				}
			};
			addMemberButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_AddMember);
				if (!UPSHelper.Instance.IsLoggedIn())
				{
					((AppDelegate)NSApplication.SharedApplication.Delegate).ShowGetStartedDialog(HTrack.Events.HPM_WhyUpgrade_ScheduledReports);
					return;
				}

				if (ShowProjectIsProtectedWarning())
					return;
				// For an enterprise project-plan build, the click goes straight to
				// InsertResourceAction, skipping the rights and internet checks that the other
				// builds go through before opening the team members dialog.
				if (AppDelegate.IsProjectPlan && AppDelegate.Enterprise)
				{
					if (InsertResourceAction != null)
						InsertResourceAction();
				}
				else if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.assignResources))
				{
					if (!MacUtils.isInternetAvailable(true))
					{
						new NSAlert() { MessageText = "You need internet connection for this option" }.RunModal();
						return;
					}
					((AppDelegate)NSApplication.SharedApplication.Delegate).ShowTeamMembersDialog(true);
				}
			};
			workScheduleCalendarButton.Activated += WorkScheduleCalendarButton_Activated;
			teamMemberPlannerButton.Activated += TeamMemberPlannerButton_Activated;
			deleteResourceButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_DeleteMember);

				// This reuses DeleteAction, the same delegate as the task Delete button, so what
				// gets deleted depends on whatever that delegate is set to at the time.
				DeleteAction?.Invoke();
			};

			resourceInfoButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ResourceInfo);
				if (ResourceInfoAction != null)
					ResourceInfoAction();
			};

			resourceNotesButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ResourceNotes);
				if (ResourceNotesAction != null)
					ResourceNotesAction();
			};

			teamLevellAllButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_LevelAll);
				// ShowBusinessPlanUpgrade returning true ends the click. Each leveling button
				// passes its own upgrade event, so the dialog can tell which feature prompted it.
				if (((AppDelegate)NSApplication.SharedApplication.Delegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_LevelingAll))
					return;
				ShowLevelAllDialog();
			};

			teamLevelResourceButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_LevelResource);
				if (((AppDelegate)NSApplication.SharedApplication.Delegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_LevelingResources))
					return;
				ShowLevelResourceDialog();
			};

			teamClearLevellingButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Team_ClearLeveling);
				if (((AppDelegate)NSApplication.SharedApplication.Delegate).ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_LevelingClear))
					return;
				ShowClearLevellingDialog();
			};
			//-------------------------------Project-------------------------------
			subprojectButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				// The upgrade check runs before the rights check. The button tests its own
				// Enabled, the triangle tests the triangle's Enabled, and both anchor the same
				// popover to subprojectButton.
				if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_Subprojects))
					return;
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.subproject) && subprojectButton.Enabled)
					subprojectPopover.Show(subprojectButton.Bounds, subprojectButton, NSRectEdge.MaxYEdge);
			};
			subprojectDownTriangle.OnMouseDown = () =>
			{
				if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_Subprojects))
					return;
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.subproject) && subprojectDownTriangle.Enabled)
					subprojectPopover.Show(subprojectButton.Bounds, subprojectButton, NSRectEdge.MaxYEdge);
			};

			outlineButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					// Outline, Sort, Filter, AutoFilter and Tables actions receive the sender and
					// event arguments, unlike the parameterless Home actions.
					OutlineAction?.Invoke(sender, e);
				};
			outlineDownTriangle.OnMouseDown = () =>
			{
				// PerformClick raises the button's Activated event, so the triangle follows
				// exactly the same path as clicking the button.
				outlineButton.PerformClick(this);
			};
			sortButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					SortAction?.Invoke(sender, e);
				};
			sortDownTriangle.OnMouseDown = () =>
			{
				sortButton.PerformClick(this);
			};
			filterButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					FilterAction?.Invoke(sender, e);
				};
			filterDownTriangle.OnMouseDown = () =>
			{
				filterButton.PerformClick(this);
			};
			autoFilterButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
                    Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_AutoFilter);
					// The rights check is evaluated first, so the AutoFilter action never runs
					// without the autoFilter right, even when it is set.
					if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.autoFilter) && AutoFilterAction != null)
						AutoFilterAction(sender, e);
				};

			groupButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					((GroupPopover)groupPopover.ContentViewController.View).InitializeView(mppFile.ActiveViewData.ItemsType == ValdeTra.Mpp.ClassType.Task);
					// ContentSize is read from the view's frame after InitializeView, so any size
					// change made there carries over to the popover.
					groupPopover.ContentSize = groupPopover.ContentViewController.View.Frame.Size;
					// The anchor is whatever view raised the event, cast to NSView.
					groupPopover.Show(((NSView)sender).Bounds, (NSView)sender, NSRectEdge.MaxYEdge);
				};
			groupDownTriangle.OnMouseDown = () => { groupButton.PerformClick(this); };

			tablesButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					if (TablesAction != null)
						TablesAction(sender, e);
				};
			tablesDownTriangle.OnMouseDown = () =>
			{
				tablesButton.PerformClick(this);
			};
			//ZOOM BUTTON
			zoomButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_Zoom);
					// When the timeline tab is visible, the zoom popover replaces the screen's own
					// zoom UI. Otherwise, only INewScreen screens respond, and a null screen
					// control is skipped.
					if (_isTimelineTabVisible)
					{
						zoomPopover.Show(zoomButton.Bounds, zoomButton, NSRectEdge.MaxYEdge);
						return;
					}

					if (CurrentScreen is INewScreen)
						((INewScreen)CurrentScreen).GetScreenControl()?.ShowZoom();
				};
			zoomInButton.Activated += (sender, e) =>
				{
					// The as-cast and the null-conditionals make Zoom In and Zoom Out do nothing
					// on other screen types or when there is no screen control.
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MPP_Ribbon_ViewTab_ZoomIn);
					(CurrentScreen as INewScreen)?.GetScreenControl()?.ZoomIn();
				};
			zoomOutButton.Activated += (sender, e) =>
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.MPP_Ribbon_ViewTab_ZoomOut);
					(CurrentScreen as INewScreen)?.GetScreenControl()?.ZoomOut();
				};
			// The risk button is handled by the shared document controller, which is cast to
			// MyDocumentController rather than to this document.
			riskBtn.Activated += ((MyDocumentController)NSDocumentController.SharedDocumentController).RiskBtn_Activated;
			criticalPathButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_CriticalPath);
					if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.criticalPath))
					{
						// The enhanced calendar draws the critical path itself and returns. Every
						// other screen toggles the flag on the active view data and then refreshes
						// with false.
						if (CurrentScreen is EnhancedCalendarScreen)
						{
							((EnhancedCalendarScreen)CurrentScreen).ShowCriticalPath();
							return;
						}
						mppFile.ActiveViewData.ToggleCriticalPath();
						RefreshScreen(false);
					}
				};

			projectInfoButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_ProjectInformation);
					ShowProjectInfo();
				};

			projectGoalsButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_ProjectGoals);
					// This is the only ribbon handler here wrapped in try/catch. Any exception
					// from building or showing the goals dialog goes to ShowErrorDialogAndSave.
					try
					{
						ProjectGoalsDialog dialog = new ProjectGoalsDialog(this);
						dialog.OkButtonActivated += () =>
						{
							// Only the OK path marks the document changed and reapplies the goals;
							// closing any other way leaves both untouched.
							ChangesWereMade = true;
							RefreshDocumentAfterApplyingGlobalSettingsOrProjetGoals();
						};
						dialog.ShowDialog();
					}
					catch (Exception error)
					{
						MainClass.ShowErrorDialogAndSave(error);
					}
				};
            changeWorkingTimeButton.Activated += (sender, e) => {
                Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Advanced_WorkingTime);
                ShowChangeWorkingTime();
            };
            baselineButton.Activated += (sender, e) => {
                ShowBaselinePopover();
            };
            // The triangle returns early for dashboard files, while the Baseline button above
            // opens the popover without that check.
            baselineDownTriangle.OnMouseDown = () => { if (mppFile != null && mppFile.IsDashboardFile) return; ShowBaselinePopover(); };
            agileButton.Activated += (sender, e) =>
                {
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_AgileProject);
					// Rights come from the button's ToggleableFunc. The scrum and kanban agile
					// buttons further down open the same dialog but skip this rights check.
					if (!CheckRightsForFunc(agileButton.ToggleableFunc))
						return;

					if (ShowProjectIsProtectedWarning())
						return;

					DisableScreenEvents();
					var dialog = new AgileMethodology(this);
					dialog.showDialog();
					EnableScreenEvents();

					// Ribbon tab names are reset only when the dialog reports Ok; a cancel leaves
					// the current names in place.
					if (dialog.dialogResult == AgileMethodology.DialogResult.Ok)
						SetRibbonTabNames();
				};
			moveProjectButton.Activated += (sender, e) =>
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Project_MoveProject);
					ShowMoveProjectDialog();
				};
			//-------------------------------Tasks-------------------------------
			markOnTrackDownTriangle.OnMouseDown = () =>
			{
				// The popover opens only with the markOnTrack right and an enabled Mark on Track
				// button, and it is anchored to that button.
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.markOnTrack) && markOnTrackButton.Enabled)
					MarkOnTrackPopover.Show(markOnTrackButton.Bounds, markOnTrackButton, NSRectEdge.MaxYEdge);
			};
			insertDownTriangle.OnMouseDown = () =>
			{
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.insert) && insertTaskButton.Enabled)
					insertPopover.Show(insertTaskButton.Bounds, insertTaskButton, NSRectEdge.MaxYEdge);
			};
			findDownTriangle.OnMouseDown = () =>
			{
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.find) && findTaskButton.Enabled)
				{
					((FindReplacePopover)findPopover.ContentViewController.View).RefreshButtonStates();
					findPopover.Show(insertTaskButton.Bounds, findTaskButton, NSRectEdge.MaxYEdge);
				}
			};

			fillDownTriangle.OnMouseDown = () =>
			{
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.fill) && fillTaskButton.Enabled)
				{
					((FillPopover)fillPopover.ContentViewController.View).RefreshButtonStates();
					fillPopover.Show(fillTaskButton.Bounds, fillTaskButton, NSRectEdge.MaxYEdge);
				}
			};

			// This triangle and viewGanttChartTriangleBtn share one popover. This one anchors it
			// to the tab button, while the view-tab triangle anchors it to itself.
			ganttChartTaskTabTriangleBtn.OnMouseDown = () =>
			{
				if (ganttChartTaskTabButton.Enabled)
				{
					var popover = (GanttChartPopover)ganttChartPopover.ContentViewController.View;
					// Refreshing and then highlighting before Show makes the popover mark the
					// entry for the current view.
					popover.RefreshButtonStates();
					popover.SetHighlightedButton();
					ganttChartPopover.Show(ganttChartTaskTabButton.Bounds, ganttChartTaskTabButton, NSRectEdge.MaxYEdge);
				}
			};

			// Gantt chart task tab button
			ganttChartTaskTabButton.Activated += (s, e) =>
			{
				ViewTabButtonActionSwithToView(ganttChartTaskTabButton);
			};
			viewGanttChartTriangleBtn.OnMouseDown = () =>
			{
				if (viewGanttChartTriangleBtn.Enabled)
				{
					var popover = (GanttChartPopover)ganttChartPopover.ContentViewController.View;
					popover.RefreshButtonStates();
					popover.SetHighlightedButton();
					ganttChartPopover.Show(viewGanttChartTriangleBtn.Bounds, viewGanttChartTriangleBtn, NSRectEdge.MaxYEdge);
				}
			};

			zoomDownTriangle.OnMouseDown = () =>
			{
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.zoom))
				{
					// The timeline tab lets the zoom popover open even while zoomButton is
					// disabled.
					if (_isTimelineTabVisible || zoomButton.Enabled)
						zoomPopover.Show(zoomButton.Bounds, zoomButton, NSRectEdge.MaxYEdge);
				}
			};
			//-------------------------------Project-------------------------------
			updateProjectButton.Activated += UpdateProjectButton_Activated;
			protectPlanButton.Activated += (sender, e) =>
			{
				if (CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.protectPlan) && protectPlanButton.Enabled)
				{
					((PopoversRibbon.ProtectPlanPopover)protectPlanPopover.ContentViewController.View).RefreshButtonStates();
					protectPlanPopover.Show(insertTaskButton.Bounds, protectPlanButton, NSRectEdge.MaxYEdge);
				}
			};
			protectPlanDownTriangle.OnMouseDown = () =>
			{
				protectPlanButton.PerformClick(this);
			};
			viewAgileDownTriangle.OnMouseDown = () =>
			{
				viewAgileButton.PerformClick(this);
			};

			scrumPlanningBtn.Activated += (sender, e) =>
			{
				// Views are looked up by their localized display name from HPVDictionary, so the
				// key must match the name the view was registered under. scrumAllBtn and
				// kanbanAllBtn open the same view.
				var viewName = AppDelegate.lang.HPVDictionary["kView_Sprint_Planning_Board"].ToString();
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			};
			scrumPlanningDownTriangle.OnMouseDown = () =>
			{
				if (scrumPlanningBtn.Enabled)
				{
					var popover = (PlanningPopover)planningPopover.ContentViewController.View;
					popover.RefreshButtonStates();
					popover.SetHighlightedButton();
					planningPopover.Show(scrumPlanningBtn.Bounds, scrumPlanningBtn, NSRectEdge.MaxYEdge);
				}
			};
			scrumSprintBtn.Activated += (sender, e) =>
			{
				var viewName = AppDelegate.lang.HPVDictionary["kView_Current_Sprint_Sheet"].ToString();
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			};
			scrumSprintDownTriangle.OnMouseDown = () =>
			{
				if (scrumSprintBtn.Enabled)
				{
					var popover = (SprintPopover)sprintPopover.ContentViewController.View;
					popover.RefreshButtonStates();
					popover.SetHighlightedButton();
					sprintPopover.Show(scrumSprintBtn.Bounds, scrumSprintBtn, NSRectEdge.MaxYEdge);
				}
			};

			scrumAllBtn.Activated += (sender, e) =>
			{
				var viewName = AppDelegate.lang.HPVDictionary["kView_Agile_Tasks"].ToString();
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			};

			scrumManageBtn.Activated += (sender, e) =>
			{
				if (ShowProjectIsProtectedWarning())
					return;
				DisableScreenEvents();
				ManageSprintsDialog scrumWindow = new ManageSprintsDialog(this);
				scrumWindow.showDialog();
				EnableScreenEvents();
			};

			scrumAgileBtn.Activated += (sender, e) =>
			{
				if (ShowProjectIsProtectedWarning())
					return;

				DisableScreenEvents();
				var dialog = new AgileMethodology(this);
				dialog.showDialog();
				EnableScreenEvents();

				if (dialog.dialogResult == AgileMethodology.DialogResult.Ok)
					SetRibbonTabNames();
			};

			kanbanAllBtn.Activated += (sender, e) =>
			{
				var viewName = AppDelegate.lang.HPVDictionary["kView_Agile_Tasks"].ToString();
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			};
			kanbanBacklogBtn.Activated += (sender, e) =>
			{
				var viewName = AppDelegate.lang.HPVDictionary["kView_Backlog_Board"].ToString();
				SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Ribbon);
			};
			// This one uses += on OnMouseDown, adding to any handler already present, while the
			// other triangles assign with =.
			kanbanBacklogDownTriangle.OnMouseDown += () =>
			{
				if (kanbanBacklogBtn.Enabled)
				{
					var popover = (BacklogPopover)backlogPopover.ContentViewController.View;
					popover.RefreshButtonStates();
					popover.SetHighlightedButton();
					backlogPopover.Show(kanbanBacklogBtn.Bounds, kanbanBacklogBtn, NSRectEdge.MaxYEdge);
				}
			};

			kanbanAgileBtn.Activated += (sender, e) =>
			{
				if (ShowProjectIsProtectedWarning())
					return;
				DisableScreenEvents();
				var dialog = new AgileMethodology(this);
				dialog.showDialog();
				EnableScreenEvents();

				if (dialog.dialogResult == AgileMethodology.DialogResult.Ok)
					SetRibbonTabNames();
			};

			shareLinkButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Share_ShareLink);
				Tracking.Track_Click_Share_ShareProject(Tracking.ShareProjectLocations.Ribbon);

				// Only non-enterprise builds on a PlanningPoker screen get the chooser. None ends
				// the click, Project shares the project link, and View opens the view-share dialog
				// with null.
				if (!AppDelegate.Enterprise && mppFile.ActiveViewData.ScreenType == ScreenTypes.PlanningPoker)
				{
					var dialog = new ShareTypeChooser();
					dialog.ShowDialog();
					if (dialog.ResultShareType == ShareTypeChooser.ShareTypes.None)
						return;
					if (dialog.ResultShareType == ShareTypeChooser.ShareTypes.Project)
						ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Ribbon);
					if (dialog.ResultShareType == ShareTypeChooser.ShareTypes.View)
						ShowShareViewDialog(null);
				}
				else
				{
					ShareLink(HTrack.Events.HPM_WhyUpgrade_Share_Ribbon);
				}
			};
			taskUpdateButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				// Unsaved changes are saved first, with the collaboration flag set beforehand.
				if (ChangesWereMade)
				{
					IsBeforeEnterInRealTimeCollaboration = true;
					SaveDocument(this);
				}
				// The cancel flag is read after SaveDocument, so any value the save leaves in it
				// decides whether task updates are toggled and tracked.
				if (!IsBeforeEnterInRealTimeCollaborationCancelSelect)
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_SwitchView_TaskUpdates);
					Tracking.Track_Click_RealTimeCollab(Tracking.RealTimeCollaborationLocations.Ribbon);
					ToggleTaskUpdates();
				}
			};
			// Brings the task update control in line with the current state once, at wiring time.
			SetTaskUpdateUI();

			insertColumnButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_InsertColumn);
					if (InsertColumnAction != null)
						InsertColumnAction();
				};
			hideColumnButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_HideColumn);
					if (HideColumnAction != null)
						HideColumnAction();
				};
			columnSettingsRibbonButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_ColumnSettings);
					// The focused cell's column is turned into its position in TColumns before
					// being passed to ShowColumnDefinition. ColumnSelectionChanged runs even when
					// the grid is null.
					var grid = ((INewScreen)CurrentScreen).GetGridControl();
					if (grid != null)
					{
						ShowColumnDefinition(grid.TColumns.IndexOf(grid.FocusedCell.PColumn));
					};
					ColumnSelectionChanged();
				};
			timescaleButton.Activated += (sender, e) =>
				{ // NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_Timescale);
					if (TimescaleAction != null)
						TimescaleAction(sender, e);
				};
			textStylesButton.Activated += (sender, e) =>
				{ // NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_TextStyles);
					if (ShowCannotEditSubprojectTask())
						return;
					if (ShowProjectIsProtectedWarning())
						return;
					// Store builds skip the rights check entirely; the && short-circuit means
					// CheckRightsForFunc is called only outside the store.
					if (!AppDelegate.InStore && CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.textStylesWindow) == false)
						return;

					// In task update mode, the font handler is used in place of the styles dialog.
					if (IsInTaskUpdateMode)
					{
						Font_Activated();
						return;
					}

					// The enhanced calendar is recognised by comparing the screen's viewName with
					// the localized view name.
					if (CurrentScreen.viewName == AppDelegate.lang.ValueForKey("kView_EnhancedCalendar"))
						((EnhancedCalendarScreen)CurrentScreen).SetTextStyles();
					else
					{
						DisableScreenEvents();
						new TextStylesDialog(mppFile.ActiveViewData, this)
						{
							// On OK, empty cell styling on the grid is updated before the document
							// is marked changed and redrawn.
							OkButtonWasPressed = () =>
							{
								if (CurrentScreen is INewScreen)
									((INewScreen)CurrentScreen).GetGridControl()?.UpdateEmptyCellsStyle();

								ChangesWereMade = true;
								RefreshScreen();
							}
						}.showDialog();
						EnableScreenEvents();
					}
				};
			barStylesButton.Activated += (sender, e) =>
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_BarStyles);
					ShowBarStylesDialog();
				};
			barButton.Activated += (sender, e) =>
				{ // NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_Bar);
					if (CheckRightsForFunc(barButton.ToggleableFunc))
					{
						if (CurrentScreen is INewScreen)
						{
							// A task whose IsNull flag is set gets an informational message
							// instead of the format bar. When there is no active task, nothing
							// happens.
							Task task = ((INewScreen)CurrentScreen).GetGridControl()?.GetActiveTask();
							if (task != null)
							{
								if (task.IsNull)
								{
									ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kFormatBar_CannotOpen"), NSAlertStyle.Informational);
									return;
								}
								ShowFormatBar(mppFile.ActiveViewData, task);
							}
						}
						else
						{
							// Non-grid screens pass their SelectedItem cast with as, and nothing
							// happens when no item is selected.
							if (CurrentScreen.SelectedItem == null) return;
							ShowFormatBar(mppFile.ActiveViewData, CurrentScreen.SelectedItem as Task);
						}
					}
				};

			selectLanguageButton.Activated += (sender, e) =>
				{
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_SelectLanguage);
					DisableScreenEvents();
					new SelectLanguageDialog().showDialog();
					EnableScreenEvents();
				};

			layoutButton.Activated += (sender, e) =>
				{ // NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_TextLayout);
					ShowLayoutDialog();
				};

			gridlinesButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_GridLines);
					ShowGridlinesDialog();
				};

			progressLinesButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Format_ProgressLines);
					ShowProgressLinesDialog();
				};
			outlineNumberCheckbox.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_ShowTaskIds);
				// Flips the outline-number flag on the project header and refreshes with true.
				mppFile.ProjectHeader.ShowOutlineNumber = !mppFile.ProjectHeader.ShowOutlineNumber;
				RefreshScreen(true);
			};
			projectSummaryTaskCheckbox.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_ShowProjectSummaryTask); ;
				mppFile.ProjectHeader.ShowProjectSummaryTask = !mppFile.ProjectHeader.ShowProjectSummaryTask;
				// Items are re-sorted and re-filtered before the refresh, which the outline-number
				// toggle does not need.
				ResortRefilterAllItems(true);
				RefreshScreen(true);
			};
			fullScreenButton.Title = AppDelegate.lang.ValueForKeyNewLine("kWindow_FullScreenWithNewLine"); ;
			fullScreenButton.Activated += (sender, e) =>
				{ // NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.FullScreen);
					// When the tell-me control and the exit button are both in the view tree, the
					// tell-me view is moved before the toggle. For example, a superview at Y 40
					// places it at Y 43 with height 15, keeping its X and width. Its popover and
					// the sign-in control are hidden.
					if (TellMeControlController != null && exitFullScreen.Superview != null)
					{
						CGRect temp = TellMeControlController.View.Frame;
						TellMeControlController.View.Frame = new CGRect(temp.X, exitFullScreen.Superview.Frame.Y + 3, temp.Width, 15);
						TellMeControlController.HideTellMePopover();
						fullScreenBar.SignInControl.Hidden = true;
					}
					ToggleFullscreen(sender, e);
				};
			exitFullScreen.Title = AppDelegate.lang.ValueForKey("kWindow_FullScreen_Exit");
			exitFullScreen.Activated += (sender, e) => { //NSControl: Button_Activated
				FullScreenOff();
			};

			// A local monitor sees key-down events of this app only. Returning the event lets
			// normal handling continue, so Command+Control+F both toggles full screen and still
			// reaches the responder chain. Each document's monitor acts for the document in front
			// only, and is removed when the document closes.
			_fullScreenShortcutMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, (keyEvent) =>
			{
				// Each test masks the flags and compares with the full bit, so extra modifiers
				// such as Shift do not stop a match. Both Command and Control must be down.
				bool commandKeyPressed = ((int)keyEvent.ModifierFlags & (int)NSEventModifierMask.CommandKeyMask) == (int)NSEventModifierMask.CommandKeyMask;
				bool controlKeyPressed = ((int)keyEvent.ModifierFlags & (int)NSEventModifierMask.ControlKeyMask) == (int)NSEventModifierMask.ControlKeyMask;
				// The check on CurrentDocument keeps background documents from toggling their
				// windows when another document is in front.
				if (commandKeyPressed && controlKeyPressed && CurrentDocument == this)
				{
					if (keyEvent.KeyCode == 3) // F key
					{
						ToggleFullscreen(this, new EventArgs());
					}
				}
				return keyEvent;
			});

			viewBarButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_View_ViewBar); ;
					// The bar and the view-name label swap places according to whether
					// leftScrollView is currently hidden.
					if (leftScrollView.Hidden)
						HideLeftSideViewNameLabelAndDisplayViewBar();
					else HideLeftSideViewBarAndDisplayViewNameLabel();
				};

			onlineButton.Activated += (sender, e) =>
				{ //NSControl: Button_Activated
					Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Performance_OnlineHelp);
					// HPPMode picks which of two online help pages the workspace opens.
					if (AppDelegate.HPPMode)
					{
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("https://www.scheduler-help.example/onlinehelp/"));
					}
					else
					{
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("http://reader-docs.example/onlinehelp/macreader/")); ;
					}
				};

			registerButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
                Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Performance_Register);
				// Register leads to the same account page as the non-viewer branch of Manage
				// Account.
				ShowAccountPage();
			};

			aboutButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Performance_AboutProjectViewer); ;
				DisableScreenEvents();
				new AboutWindowVelvario(false).showDialog();
				EnableScreenEvents();
			};

			trainingButton.Activated += (sender, e) =>
			{ //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Performance_Training);
				// The training address comes from ExternalFunkLinkBuilder for the ribbon-button
				// entry and is opened through MacUtils.
				MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Funks.ExternalFunkLinkBuilder.Funcs.trainingPageFromRibbonButton));
			};

			chatWithErixButton.Activated += (sender, e) =>
            { //NSControl: Button_Activated
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Performance_ChatWithErix);
				// Records the click and then shows the chat view.
				ShowErixView();
			};
		}
	}
}
