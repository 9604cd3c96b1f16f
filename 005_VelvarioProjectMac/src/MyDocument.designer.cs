using AppKit;
namespace Velvario.ProjectMac {
	partial class MyDocument {
		
		void ReleaseDesignerOutlets ()
		{
			if (otherTasksViewsTriangle != null) {
				otherTasksViewsTriangle.Dispose ();
				otherTasksViewsTriangle = null;
			}

			if (otherTasksViewsDownTriangle != null) {
				otherTasksViewsDownTriangle.Dispose ();
				otherTasksViewsDownTriangle = null;
			}

			if (aboutButton != null) {
				aboutButton.Dispose ();
				aboutButton = null;
			}

			if (addMemberButton != null) {
				addMemberButton.Dispose ();
				addMemberButton = null;
			}

			if (addPeopleToResourcePoolButton != null) {
				addPeopleToResourcePoolButton.Dispose ();
				addPeopleToResourcePoolButton = null;
			}

			if (agileButton != null) {
				agileButton.Dispose ();
				agileButton = null;
			}

			if (agilePopover != null) {
				agilePopover.Dispose ();
				agilePopover = null;
			}

			if (assignDownTriangle != null) {
				assignDownTriangle.Dispose ();
				assignDownTriangle = null;
			}

			if (assignPopover != null) {
				assignPopover.Dispose ();
				assignPopover = null;
			}

			if (assignResourceButtonView != null) {
				assignResourceButtonView.Dispose ();
				assignResourceButtonView = null;
			}

			if (assignResourcesButton != null) {
				assignResourcesButton.Dispose ();
				assignResourcesButton = null;
			}

			if (autoFilterButton != null) {
				autoFilterButton.Dispose ();
				autoFilterButton = null;
			}

			if (backgroundTabsView != null) {
				backgroundTabsView.Dispose ();
				backgroundTabsView = null;
			}

			if (backlogButtonView != null) {
				backlogButtonView.Dispose ();
				backlogButtonView = null;
			}

			if (backlogPopover != null) {
				backlogPopover.Dispose ();
				backlogPopover = null;
			}

			if (barButton != null) {
				barButton.Dispose ();
				barButton = null;
			}

			if (barStylesButton != null) {
				barStylesButton.Dispose ();
				barStylesButton = null;
			}

			if (barStylesLabel != null) {
				barStylesLabel.Dispose ();
				barStylesLabel = null;
			}

			if (barStylesLockImage != null) {
				barStylesLockImage.Dispose ();
				barStylesLockImage = null;
			}

			if (baselineButton != null) {
				baselineButton.Dispose ();
				baselineButton = null;
			}

			if (baselineButtonView != null) {
				baselineButtonView.Dispose ();
				baselineButtonView = null;
			}

			if (baselineDownTriangle != null) {
				baselineDownTriangle.Dispose ();
				baselineDownTriangle = null;
			}

			if (baselinePopover != null) {
				baselinePopover.Dispose ();
				baselinePopover = null;
			}

			if (buildTeamButton != null) {
				buildTeamButton.Dispose ();
				buildTeamButton = null;
			}

			if (calendarDownTriangle != null) {
				calendarDownTriangle.Dispose ();
				calendarDownTriangle = null;
			}

			if (calendarPopover != null) {
				calendarPopover.Dispose ();
				calendarPopover = null;
			}

			if (calendarScreen != null) {
				calendarScreen.Dispose ();
				calendarScreen = null;
			}

			if (changeWorkingTimeButton != null) {
				changeWorkingTimeButton.Dispose ();
				changeWorkingTimeButton = null;
			}

			if (chatWithErixBtn != null) {
				chatWithErixBtn.Dispose ();
				chatWithErixBtn = null;
			}

			if (chatWithErixButton != null) {
				chatWithErixButton.Dispose ();
				chatWithErixButton = null;
			}

			if (collaborativeGanttChartScreen != null) {
				collaborativeGanttChartScreen.Dispose ();
				collaborativeGanttChartScreen = null;
			}

			if (copyButton != null) {
				copyButton.Dispose ();
				copyButton = null;
			}

			if (columnSettingsRibbonButton != null) {
				columnSettingsRibbonButton.Dispose ();
				columnSettingsRibbonButton = null;
			}

			if (copyTimelinePopover != null) {
				copyTimelinePopover.Dispose ();
				copyTimelinePopover = null;
			}

			if (criticalPathButton != null) {
				criticalPathButton.Dispose ();
				criticalPathButton = null;
			}

			if (customFieldsButton != null) {
				customFieldsButton.Dispose ();
				customFieldsButton = null;
			}

			if (cutButton != null) {
				cutButton.Dispose ();
				cutButton = null;
			}

			if (deleteResourceButton != null) {
				deleteResourceButton.Dispose ();
				deleteResourceButton = null;
			}

			if (deleteTaskButton != null) {
				deleteTaskButton.Dispose ();
				deleteTaskButton = null;
			}

			if (designerRibbonBand != null) {
				designerRibbonBand.Dispose ();
				designerRibbonBand = null;
			}

			if (embeddedView != null) {
				embeddedView.Dispose ();
				embeddedView = null;
			}

			if (enhancedCalendarScreen != null) {
				enhancedCalendarScreen.Dispose ();
				enhancedCalendarScreen = null;
			}

			if (enhancedCalendarViewButton != null) {
				enhancedCalendarViewButton.Dispose ();
				enhancedCalendarViewButton = null;
			}

			if (enterpriseTeamPlannerScreen != null) {
				enterpriseTeamPlannerScreen.Dispose ();
				enterpriseTeamPlannerScreen = null;
			}

			if (erixChatMountedView != null) {
				erixChatMountedView.Dispose ();
				erixChatMountedView = null;
			}

			if (exitFullScreen != null) {
				exitFullScreen.Dispose ();
				exitFullScreen = null;
			}

			if (exportDownTriangle != null) {
				exportDownTriangle.Dispose ();
				exportDownTriangle = null;
			}

			if (exportPopover != null) {
				exportPopover.Dispose ();
				exportPopover = null;
			}

			if (fillDownTriangle != null) {
				fillDownTriangle.Dispose ();
				fillDownTriangle = null;
			}

			if (fillPopover != null) {
				fillPopover.Dispose ();
				fillPopover = null;
			}

			if (fillTaskButton != null) {
				fillTaskButton.Dispose ();
				fillTaskButton = null;
			}

			if (fillTaskButtonView != null) {
				fillTaskButtonView.Dispose ();
				fillTaskButtonView = null;
			}

			if (filterButton != null) {
				filterButton.Dispose ();
				filterButton = null;
			}

			if (filterButtonView != null) {
				filterButtonView.Dispose ();
				filterButtonView = null;
			}

			if (filterDownTriangle != null) {
				filterDownTriangle.Dispose ();
				filterDownTriangle = null;
			}

			if (filterResourcesPopover != null) {
				filterResourcesPopover.Dispose ();
				filterResourcesPopover = null;
			}

			if (filterTasksPopover != null) {
				filterTasksPopover.Dispose ();
				filterTasksPopover = null;
			}

			if (findDownTriangle != null) {
				findDownTriangle.Dispose ();
				findDownTriangle = null;
			}

			if (findPopover != null) {
				findPopover.Dispose ();
				findPopover = null;
			}

			if (findTaskButton != null) {
				findTaskButton.Dispose ();
				findTaskButton = null;
			}

			if (findTaskButtonView != null) {
				findTaskButtonView.Dispose ();
				findTaskButtonView = null;
			}

			if (fontControllerFirstSeparator != null) {
				fontControllerFirstSeparator.Dispose ();
				fontControllerFirstSeparator = null;
			}

			if (fontControllerSecondSeparator != null) {
				fontControllerSecondSeparator.Dispose ();
				fontControllerSecondSeparator = null;
			}

			if (fontControllerView != null) {
				fontControllerView.Dispose ();
				fontControllerView = null;
			}

			if (formatTab != null) {
				formatTab.Dispose ();
				formatTab = null;
			}

			if (formatTabScrollView != null) {
				formatTabScrollView.Dispose ();
				formatTabScrollView = null;
			}

			if (fullScreenBar != null) {
				fullScreenBar.Dispose ();
				fullScreenBar = null;
			}

			if (fullScreenButton != null) {
				fullScreenButton.Dispose ();
				fullScreenButton = null;
			}

			if (gantChartButton != null) {
				gantChartButton.Dispose ();
				gantChartButton = null;
			}

			if (ganttChartPopover != null) {
				ganttChartPopover.Dispose ();
				ganttChartPopover = null;
			}

			if (ganttChartScreen != null) {
				ganttChartScreen.Dispose ();
				ganttChartScreen = null;
			}

			if (ganttChartTaskTabButton != null) {
				ganttChartTaskTabButton.Dispose ();
				ganttChartTaskTabButton = null;
			}

			if (ganttChartTaskTabTriangleBtn != null) {
				ganttChartTaskTabTriangleBtn.Dispose ();
				ganttChartTaskTabTriangleBtn = null;
			}

			if (ganttStylesButtonView != null) {
				ganttStylesButtonView.Dispose ();
				ganttStylesButtonView = null;
			}

			if (ganttStylesScrollView != null) {
				ganttStylesScrollView.Dispose ();
				ganttStylesScrollView = null;
			}

			if (goToButton != null) {
				goToButton.Dispose ();
				goToButton = null;
			}

			if (gridHeaderContextMenu != null) {
				gridHeaderContextMenu.Dispose ();
				gridHeaderContextMenu = null;
			}

			if (gridlinesButton != null) {
				gridlinesButton.Dispose ();
				gridlinesButton = null;
			}

			if (groupButton != null) {
				groupButton.Dispose ();
				groupButton = null;
			}

			if (groupButtonView != null) {
				groupButtonView.Dispose ();
				groupButtonView = null;
			}

			if (groupDownTriangle != null) {
				groupDownTriangle.Dispose ();
				groupDownTriangle = null;
			}

			if (groupPopover != null) {
				groupPopover.Dispose ();
				groupPopover = null;
			}

			if (helpRibbonTabScrollView != null) {
				helpRibbonTabScrollView.Dispose ();
				helpRibbonTabScrollView = null;
			}

			if (helpTab != null) {
				helpTab.Dispose ();
				helpTab = null;
			}

			if (hideColumnButton != null) {
				hideColumnButton.Dispose ();
				hideColumnButton = null;
			}

			if (hideColumnContextMenu != null) {
				hideColumnContextMenu.Dispose ();
				hideColumnContextMenu = null;
			}

			if (importTeamButton != null) {
				importTeamButton.Dispose ();
				importTeamButton = null;
			}

			if (indentButton != null) {
				indentButton.Dispose ();
				indentButton = null;
			}

			if (innerViewForGanttStyle != null) {
				innerViewForGanttStyle.Dispose ();
				innerViewForGanttStyle = null;
			}

			if (insertColumnButton != null) {
				insertColumnButton.Dispose ();
				insertColumnButton = null;
			}

			if (insertColumnContextMenu != null) {
				insertColumnContextMenu.Dispose ();
				insertColumnContextMenu = null;
			}

			if (insertDownTriangle != null) {
				insertDownTriangle.Dispose ();
				insertDownTriangle = null;
			}

			if (insertMilestoneButton != null) {
				insertMilestoneButton.Dispose ();
				insertMilestoneButton = null;
			}

			if (insertPopover != null) {
				insertPopover.Dispose ();
				insertPopover = null;
			}

			if (insertRecurringTaskButton != null) {
				insertRecurringTaskButton.Dispose ();
				insertRecurringTaskButton = null;
			}

			if (insertResourceButton != null) {
				insertResourceButton.Dispose ();
				insertResourceButton = null;
			}

			if (insertSummaryButton != null) {
				insertSummaryButton.Dispose ();
				insertSummaryButton = null;
			}

			if (insertTaskButton != null) {
				insertTaskButton.Dispose ();
				insertTaskButton = null;
			}

			if (inviteBarView != null) {
				inviteBarView.Dispose ();
				inviteBarView = null;
			}

			if (kanbanAgileBtn != null) {
				kanbanAgileBtn.Dispose ();
				kanbanAgileBtn = null;
			}

			if (kanbanAllBtn != null) {
				kanbanAllBtn.Dispose ();
				kanbanAllBtn = null;
			}

			if (kanbanBacklogBtn != null) {
				kanbanBacklogBtn.Dispose ();
				kanbanBacklogBtn = null;
			}

			if (kanbanBacklogDownTriangle != null) {
				kanbanBacklogDownTriangle.Dispose ();
				kanbanBacklogDownTriangle = null;
			}

			if (kanbanTab != null) {
				kanbanTab.Dispose ();
				kanbanTab = null;
			}

			if (kanbanTabScrollView != null) {
				kanbanTabScrollView.Dispose ();
				kanbanTabScrollView = null;
			}

			if (layoutButton != null) {
				layoutButton.Dispose ();
				layoutButton = null;
			}

			if (leftScrollView != null) {
				leftScrollView.Dispose ();
				leftScrollView = null;
			}

			if (leftSideViewNameContainer != null) {
				leftSideViewNameContainer.Dispose ();
				leftSideViewNameContainer = null;
			}

			if (linkButton != null) {
				linkButton.Dispose ();
				linkButton = null;
			}

			if (manageAccountButton != null) {
				manageAccountButton.Dispose ();
				manageAccountButton = null;
			}

			if (manageTeamButton != null) {
				manageTeamButton.Dispose ();
				manageTeamButton = null;
			}

			if (markOnTrackButton != null) {
				markOnTrackButton.Dispose ();
				markOnTrackButton = null;
			}

			if (markOnTrackDownTriangle != null) {
				markOnTrackDownTriangle.Dispose ();
				markOnTrackDownTriangle = null;
			}

			if (markOnTrackPopover != null) {
				markOnTrackPopover.Dispose ();
				markOnTrackPopover = null;
			}

			if (moveProjectButton != null) {
				moveProjectButton.Dispose ();
				moveProjectButton = null;
			}

			if (networkDiagramDownTriangle != null) {
				networkDiagramDownTriangle.Dispose ();
				networkDiagramDownTriangle = null;
			}

			if (networkDiagramPopover != null) {
				networkDiagramPopover.Dispose ();
				networkDiagramPopover = null;
			}

			if (networkDiagramScreen != null) {
				networkDiagramScreen.Dispose ();
				networkDiagramScreen = null;
			}

			if (newCalendarScreen != null) {
				newCalendarScreen.Dispose ();
				newCalendarScreen = null;
			}

			if (newGanttChartScreen != null) {
				newGanttChartScreen.Dispose ();
				newGanttChartScreen = null;
			}

			if (newNetworkDiagramScreen != null) {
				newNetworkDiagramScreen.Dispose ();
				newNetworkDiagramScreen = null;
			}

			if (newResourceGraphScreen != null) {
				newResourceGraphScreen.Dispose ();
				newResourceGraphScreen = null;
			}

			if (newResourceSheetScreen != null) {
				newResourceSheetScreen.Dispose ();
				newResourceSheetScreen = null;
			}

			if (newResourceUsageScreen != null) {
				newResourceUsageScreen.Dispose ();
				newResourceUsageScreen = null;
			}

			if (newTaskBoardScreen != null) {
				newTaskBoardScreen.Dispose ();
				newTaskBoardScreen = null;
			}

			if (newTaskSheetScreen != null) {
				newTaskSheetScreen.Dispose ();
				newTaskSheetScreen = null;
			}

			if (newTaskUsageScreen != null) {
				newTaskUsageScreen.Dispose ();
				newTaskUsageScreen = null;
			}

			if (newTeamPlannerScreen != null) {
				newTeamPlannerScreen.Dispose ();
				newTeamPlannerScreen = null;
			}

			if (newTimelineScreen != null) {
				newTimelineScreen.Dispose ();
				newTimelineScreen = null;
			}

			if (newTrackingGanttScreen != null) {
				newTrackingGanttScreen.Dispose ();
				newTrackingGanttScreen = null;
			}

			if (newVisualReportPopover != null) {
				newVisualReportPopover.Dispose ();
				newVisualReportPopover = null;
			}

			if (onlineButton != null) {
				onlineButton.Dispose ();
				onlineButton = null;
			}

			if (otherResourcePopover != null) {
				otherResourcePopover.Dispose ();
				otherResourcePopover = null;
			}

			if (otherResources != null) {
				otherResources.Dispose ();
				otherResources = null;
			}

			if (otherResourcesDownTriangle != null) {
				otherResourcesDownTriangle.Dispose ();
				otherResourcesDownTriangle = null;
			}

			if (otherResourceViewsDownTriangle != null) {
				otherResourceViewsDownTriangle.Dispose ();
				otherResourceViewsDownTriangle = null;
			}

			if (otherTaskViewsPopover != null) {
				otherTaskViewsPopover.Dispose ();
				otherTaskViewsPopover = null;
			}

			if (otherViews != null) {
				otherViews.Dispose ();
				otherViews = null;
			}

			if (outdentButton != null) {
				outdentButton.Dispose ();
				outdentButton = null;
			}

			if (outlineButton != null) {
				outlineButton.Dispose ();
				outlineButton = null;
			}

			if (outlineButtonView != null) {
				outlineButtonView.Dispose ();
				outlineButtonView = null;
			}

			if (outlineDownTriangle != null) {
				outlineDownTriangle.Dispose ();
				outlineDownTriangle = null;
			}

			if (outlineNumberCheckbox != null) {
				outlineNumberCheckbox.Dispose ();
				outlineNumberCheckbox = null;
			}

			if (outlinePopover != null) {
				outlinePopover.Dispose ();
				outlinePopover = null;
			}

			if (pasteButton != null) {
				pasteButton.Dispose ();
				pasteButton = null;
			}

			if (planningButtonView != null) {
				planningButtonView.Dispose ();
				planningButtonView = null;
			}

			if (planningPopover != null) {
				planningPopover.Dispose ();
				planningPopover = null;
			}

			if (presentationStyleButton1 != null) {
				presentationStyleButton1.Dispose ();
				presentationStyleButton1 = null;
			}

			if (presentationStyleButton10 != null) {
				presentationStyleButton10.Dispose ();
				presentationStyleButton10 = null;
			}

			if (presentationStyleButton11 != null) {
				presentationStyleButton11.Dispose ();
				presentationStyleButton11 = null;
			}

			if (presentationStyleButton12 != null) {
				presentationStyleButton12.Dispose ();
				presentationStyleButton12 = null;
			}

			if (presentationStyleButton2 != null) {
				presentationStyleButton2.Dispose ();
				presentationStyleButton2 = null;
			}

			if (presentationStyleButton3 != null) {
				presentationStyleButton3.Dispose ();
				presentationStyleButton3 = null;
			}

			if (presentationStyleButton4 != null) {
				presentationStyleButton4.Dispose ();
				presentationStyleButton4 = null;
			}

			if (presentationStyleButton5 != null) {
				presentationStyleButton5.Dispose ();
				presentationStyleButton5 = null;
			}

			if (presentationStyleButton6 != null) {
				presentationStyleButton6.Dispose ();
				presentationStyleButton6 = null;
			}

			if (presentationStyleButton7 != null) {
				presentationStyleButton7.Dispose ();
				presentationStyleButton7 = null;
			}

			if (presentationStyleButton8 != null) {
				presentationStyleButton8.Dispose ();
				presentationStyleButton8 = null;
			}

			if (presentationStyleButton9 != null) {
				presentationStyleButton9.Dispose ();
				presentationStyleButton9 = null;
			}

			if (progressLinesButton != null) {
				progressLinesButton.Dispose ();
				progressLinesButton = null;
			}

			if (projectGoalsButton != null) {
				projectGoalsButton.Dispose ();
				projectGoalsButton = null;
			}

			if (projectInfoButton != null) {
				projectInfoButton.Dispose ();
				projectInfoButton = null;
			}

			if (projectRibbonTabScrollView != null) {
				projectRibbonTabScrollView.Dispose ();
				projectRibbonTabScrollView = null;
			}

			if (projectSummaryTaskCheckbox != null) {
				projectSummaryTaskCheckbox.Dispose ();
				projectSummaryTaskCheckbox = null;
			}

			if (projectTab != null) {
				projectTab.Dispose ();
				projectTab = null;
			}

			if (projectTabNSView != null) {
				projectTabNSView.Dispose ();
				projectTabNSView = null;
			}

			if (protectPlanButton != null) {
				protectPlanButton.Dispose ();
				protectPlanButton = null;
			}

			if (protectPlanButtonView != null) {
				protectPlanButtonView.Dispose ();
				protectPlanButtonView = null;
			}

			if (protectPlanDownTriangle != null) {
				protectPlanDownTriangle.Dispose ();
				protectPlanDownTriangle = null;
			}

			if (protectPlanPopover != null) {
				protectPlanPopover.Dispose ();
				protectPlanPopover = null;
			}

			if (redoButton != null) {
				redoButton.Dispose ();
				redoButton = null;
			}

			if (registerButton != null) {
				registerButton.Dispose ();
				registerButton = null;
			}

			if (reportDesignerScreen != null) {
				reportDesignerScreen.Dispose ();
				reportDesignerScreen = null;
			}

			if (reportsRibbonBand != null) {
				reportsRibbonBand.Dispose ();
				reportsRibbonBand = null;
			}

			if (resourceInfoButton != null) {
				resourceInfoButton.Dispose ();
				resourceInfoButton = null;
			}

			if (resourceNotesButton != null) {
				resourceNotesButton.Dispose ();
				resourceNotesButton = null;
			}

			if (resourceSheetDownTriangle != null) {
				resourceSheetDownTriangle.Dispose ();
				resourceSheetDownTriangle = null;
			}

			if (resourceSheetPopover != null) {
				resourceSheetPopover.Dispose ();
				resourceSheetPopover = null;
			}

			if (resourceSheetScreen != null) {
				resourceSheetScreen.Dispose ();
				resourceSheetScreen = null;
			}

			if (resourceTab != null) {
				resourceTab.Dispose ();
				resourceTab = null;
			}

			if (resourceUsageDownTriangle != null) {
				resourceUsageDownTriangle.Dispose ();
				resourceUsageDownTriangle = null;
			}

			if (resourceUsagePopover != null) {
				resourceUsagePopover.Dispose ();
				resourceUsagePopover = null;
			}

			if (resourceUsageScreen != null) {
				resourceUsageScreen.Dispose ();
				resourceUsageScreen = null;
			}

			if (ribbonBar != null) {
				ribbonBar.Dispose ();
				ribbonBar = null;
			}

			if (riskBtn != null) {
				riskBtn.Dispose ();
				riskBtn = null;
			}

			if (schedullingStylesButton1 != null) {
				schedullingStylesButton1.Dispose ();
				schedullingStylesButton1 = null;
			}

			if (schedullingStylesButton10 != null) {
				schedullingStylesButton10.Dispose ();
				schedullingStylesButton10 = null;
			}

			if (schedullingStylesButton11 != null) {
				schedullingStylesButton11.Dispose ();
				schedullingStylesButton11 = null;
			}

			if (schedullingStylesButton12 != null) {
				schedullingStylesButton12.Dispose ();
				schedullingStylesButton12 = null;
			}

			if (schedullingStylesButton2 != null) {
				schedullingStylesButton2.Dispose ();
				schedullingStylesButton2 = null;
			}

			if (schedullingStylesButton3 != null) {
				schedullingStylesButton3.Dispose ();
				schedullingStylesButton3 = null;
			}

			if (schedullingStylesButton4 != null) {
				schedullingStylesButton4.Dispose ();
				schedullingStylesButton4 = null;
			}

			if (schedullingStylesButton5 != null) {
				schedullingStylesButton5.Dispose ();
				schedullingStylesButton5 = null;
			}

			if (schedullingStylesButton6 != null) {
				schedullingStylesButton6.Dispose ();
				schedullingStylesButton6 = null;
			}

			if (schedullingStylesButton7 != null) {
				schedullingStylesButton7.Dispose ();
				schedullingStylesButton7 = null;
			}

			if (schedullingStylesButton8 != null) {
				schedullingStylesButton8.Dispose ();
				schedullingStylesButton8 = null;
			}

			if (schedullingStylesButton9 != null) {
				schedullingStylesButton9.Dispose ();
				schedullingStylesButton9 = null;
			}

			if (scrollTabView != null) {
				scrollTabView.Dispose ();
				scrollTabView = null;
			}

			if (scrollToButton != null) {
				scrollToButton.Dispose ();
				scrollToButton = null;
			}

			if (scrumAgileBtn != null) {
				scrumAgileBtn.Dispose ();
				scrumAgileBtn = null;
			}

			if (scrumAllBtn != null) {
				scrumAllBtn.Dispose ();
				scrumAllBtn = null;
			}

			if (scrumManageBtn != null) {
				scrumManageBtn.Dispose ();
				scrumManageBtn = null;
			}

			if (scrumPlanningBtn != null) {
				scrumPlanningBtn.Dispose ();
				scrumPlanningBtn = null;
			}

			if (scrumPlanningDownTriangle != null) {
				scrumPlanningDownTriangle.Dispose ();
				scrumPlanningDownTriangle = null;
			}

			if (scrumSprintBtn != null) {
				scrumSprintBtn.Dispose ();
				scrumSprintBtn = null;
			}

			if (scrumSprintDownTriangle != null) {
				scrumSprintDownTriangle.Dispose ();
				scrumSprintDownTriangle = null;
			}

			if (scrumTab != null) {
				scrumTab.Dispose ();
				scrumTab = null;
			}

			if (scrumTabScrollView != null) {
				scrumTabScrollView.Dispose ();
				scrumTabScrollView = null;
			}

			if (selectAllButton != null) {
				selectAllButton.Dispose ();
				selectAllButton = null;
			}

			if (selectLanguageButton != null) {
				selectLanguageButton.Dispose ();
				selectLanguageButton = null;
			}

			if (shareBarLabel != null) {
				shareBarLabel.Dispose ();
				shareBarLabel = null;
			}

			if (shareBarView != null) {
				shareBarView.Dispose ();
				shareBarView = null;
			}

			if (shareClose != null) {
				shareClose.Dispose ();
				shareClose = null;
			}

			if (shareLinkButton != null) {
				shareLinkButton.Dispose ();
				shareLinkButton = null;
			}

			if (shareProjectButton != null) {
				shareProjectButton.Dispose ();
				shareProjectButton = null;
			}

			if (shareTab != null) {
				shareTab.Dispose ();
				shareTab = null;
			}

			if (shareTabScrollView != null) {
				shareTabScrollView.Dispose ();
				shareTabScrollView = null;
			}

			if (sortButton != null) {
				sortButton.Dispose ();
				sortButton = null;
			}

			if (sortButtonView != null) {
				sortButtonView.Dispose ();
				sortButtonView = null;
			}

			if (sortByColumnContextMenu != null) {
				sortByColumnContextMenu.Dispose ();
				sortByColumnContextMenu = null;
			}

			if (sortDownTriangle != null) {
				sortDownTriangle.Dispose ();
				sortDownTriangle = null;
			}

			if (sortResourcesPopover != null) {
				sortResourcesPopover.Dispose ();
				sortResourcesPopover = null;
			}

			if (sortTasksPopover != null) {
				sortTasksPopover.Dispose ();
				sortTasksPopover = null;
			}

			if (splitTaskButton != null) {
				splitTaskButton.Dispose ();
				splitTaskButton = null;
			}

			if (sprintButtonView != null) {
				sprintButtonView.Dispose ();
				sprintButtonView = null;
			}

			if (sprintPopover != null) {
				sprintPopover.Dispose ();
				sprintPopover = null;
			}

			if (subprojectButton != null) {
				subprojectButton.Dispose ();
				subprojectButton = null;
			}

			if (subprojectButtonView != null) {
				subprojectButtonView.Dispose ();
				subprojectButtonView = null;
			}

			if (subprojectDownTriangle != null) {
				subprojectDownTriangle.Dispose ();
				subprojectDownTriangle = null;
			}

			if (subprojectPopover != null) {
				subprojectPopover.Dispose ();
				subprojectPopover = null;
			}

			if (tablesButton != null) {
				tablesButton.Dispose ();
				tablesButton = null;
			}

			if (tablesButtonView != null) {
				tablesButtonView.Dispose ();
				tablesButtonView = null;
			}

			if (tablesContextMenu != null) {
				tablesContextMenu.Dispose ();
				tablesContextMenu = null;
			}

			if (tablesDownTriangle != null) {
				tablesDownTriangle.Dispose ();
				tablesDownTriangle = null;
			}

			if (tablesResourcesPopover != null) {
				tablesResourcesPopover.Dispose ();
				tablesResourcesPopover = null;
			}

			if (tablesTasksPopover != null) {
				tablesTasksPopover.Dispose ();
				tablesTasksPopover = null;
			}

			if (taskinfoButton != null) {
				taskinfoButton.Dispose ();
				taskinfoButton = null;
			}

			if (taskNotesButton != null) {
				taskNotesButton.Dispose ();
				taskNotesButton = null;
			}

			if (taskRibbonTabScrollView != null) {
				taskRibbonTabScrollView.Dispose ();
				taskRibbonTabScrollView = null;
			}

			if (taskSheetScreen != null) {
				taskSheetScreen.Dispose ();
				taskSheetScreen = null;
			}

			if (taskTab != null) {
				taskTab.Dispose ();
				taskTab = null;
			}

			if (taskTabLeftScroller != null) {
				taskTabLeftScroller.Dispose ();
				taskTabLeftScroller = null;
			}

			if (taskTabRightScroller != null) {
				taskTabRightScroller.Dispose ();
				taskTabRightScroller = null;
			}

			if (taskTabScrollView != null) {
				taskTabScrollView.Dispose ();
				taskTabScrollView = null;
			}

			if (taskUpdateButton != null) {
				taskUpdateButton.Dispose ();
				taskUpdateButton = null;
			}

			if (taskUsageDownTriangle != null) {
				taskUsageDownTriangle.Dispose ();
				taskUsageDownTriangle = null;
			}

			if (taskUsagePopover != null) {
				taskUsagePopover.Dispose ();
				taskUsagePopover = null;
			}

			if (taskUsageScreen != null) {
				taskUsageScreen.Dispose ();
				taskUsageScreen = null;
			}

			if (teamClearLevellingButton != null) {
				teamClearLevellingButton.Dispose ();
				teamClearLevellingButton = null;
			}

			if (teamLevellAllButton != null) {
				teamLevellAllButton.Dispose ();
				teamLevellAllButton = null;
			}

			if (teamLevelResourceButton != null) {
				teamLevelResourceButton.Dispose ();
				teamLevelResourceButton = null;
			}

			if (teamMemberPlannerButton != null) {
				teamMemberPlannerButton.Dispose ();
				teamMemberPlannerButton = null;
			}

			if (teamPlannerDownTriangle != null) {
				teamPlannerDownTriangle.Dispose ();
				teamPlannerDownTriangle = null;
			}

			if (teamPlannerPopover != null) {
				teamPlannerPopover.Dispose ();
				teamPlannerPopover = null;
			}

			if (teamRibbonTabScrollView != null) {
				teamRibbonTabScrollView.Dispose ();
				teamRibbonTabScrollView = null;
			}

			if (teamTab != null) {
				teamTab.Dispose ();
				teamTab = null;
			}

			if (tellMeMorePopover != null) {
				tellMeMorePopover.Dispose ();
				tellMeMorePopover = null;
			}

			if (testLabel != null) {
				testLabel.Dispose ();
				testLabel = null;
			}

			if (textStylesButton != null) {
				textStylesButton.Dispose ();
				textStylesButton = null;
			}

			if (timelineCopyPopover != null) {
				timelineCopyPopover.Dispose ();
				timelineCopyPopover = null;
			}

			if (timelineRibbonBand != null) {
				timelineRibbonBand.Dispose ();
				timelineRibbonBand = null;
			}

			if (timelineScreen != null) {
				timelineScreen.Dispose ();
				timelineScreen = null;
			}

			if (timelineTab != null) {
				timelineTab.Dispose ();
				timelineTab = null;
			}

			if (timescaleButton != null) {
				timescaleButton.Dispose ();
				timescaleButton = null;
			}

			if (timescalePopover != null) {
				timescalePopover.Dispose ();
				timescalePopover = null;
			}

			if (trackingGanttScreen != null) {
				trackingGanttScreen.Dispose ();
				trackingGanttScreen = null;
			}

			if (trainingButton != null) {
				trainingButton.Dispose ();
				trainingButton = null;
			}

			if (TrialInformationView != null) {
				TrialInformationView.Dispose ();
				TrialInformationView = null;
			}

			if (undoButton != null) {
				undoButton.Dispose ();
				undoButton = null;
			}

			if (unlinkButton != null) {
				unlinkButton.Dispose ();
				unlinkButton = null;
			}

			if (updateProjectButton != null) {
				updateProjectButton.Dispose ();
				updateProjectButton = null;
			}

			if (updateProjectButtonView != null) {
				updateProjectButtonView.Dispose ();
				updateProjectButtonView = null;
			}

			if (verticalLineBeforeStyles != null) {
				verticalLineBeforeStyles.Dispose ();
				verticalLineBeforeStyles = null;
			}

			if (viewAgileButton != null) {
				viewAgileButton.Dispose ();
				viewAgileButton = null;
			}

			if (viewAgileDownTriangle != null) {
				viewAgileDownTriangle.Dispose ();
				viewAgileDownTriangle = null;
			}

			if (viewBarButton != null) {
				viewBarButton.Dispose ();
				viewBarButton = null;
			}

			if (viewExportButton != null) {
				viewExportButton.Dispose ();
				viewExportButton = null;
			}

			if (viewGanttChartButton != null) {
				viewGanttChartButton.Dispose ();
				viewGanttChartButton = null;
			}

			if (viewGanttChartTriangleBtn != null) {
				viewGanttChartTriangleBtn.Dispose ();
				viewGanttChartTriangleBtn = null;
			}

			if (viewList != null) {
				viewList.Dispose ();
				viewList = null;
			}

			if (viewNamesPopover != null) {
				viewNamesPopover.Dispose ();
				viewNamesPopover = null;
			}

			if (viewNetworkDiagramButton != null) {
				viewNetworkDiagramButton.Dispose ();
				viewNetworkDiagramButton = null;
			}

			if (viewOtherTaskViewsButton != null) {
				viewOtherTaskViewsButton.Dispose ();
				viewOtherTaskViewsButton = null;
			}

			if (viewResourceSheetButton != null) {
				viewResourceSheetButton.Dispose ();
				viewResourceSheetButton = null;
			}

			if (viewResourceUsageButton != null) {
				viewResourceUsageButton.Dispose ();
				viewResourceUsageButton = null;
			}

			if (viewTab != null) {
				viewTab.Dispose ();
				viewTab = null;
			}

			if (viewTabScrollView != null) {
				viewTabScrollView.Dispose ();
				viewTabScrollView = null;
			}

			if (viewTaskUsageButton != null) {
				viewTaskUsageButton.Dispose ();
				viewTaskUsageButton = null;
			}

			if (viewTeamPlannerButton != null) {
				viewTeamPlannerButton.Dispose ();
				viewTeamPlannerButton = null;
			}

			if (viewTimelineButton != null) {
				viewTimelineButton.Dispose ();
				viewTimelineButton = null;
			}

			if (visualReportsBtn != null) {
				visualReportsBtn.Dispose ();
				visualReportsBtn = null;
			}

			if (windowTab != null) {
				windowTab.Dispose ();
				windowTab = null;
			}

			if (windowTabScrollView != null) {
				windowTabScrollView.Dispose ();
				windowTabScrollView = null;
			}

			if (workScheduleCalendarButton != null) {
				workScheduleCalendarButton.Dispose ();
				workScheduleCalendarButton = null;
			}

			if (zoomButton != null) {
				zoomButton.Dispose ();
				zoomButton = null;
			}

			if (zoomButtonView != null) {
				zoomButtonView.Dispose ();
				zoomButtonView = null;
			}

			if (zoomDownTriangle != null) {
				zoomDownTriangle.Dispose ();
				zoomDownTriangle = null;
			}

			if (zoomInButton != null) {
				zoomInButton.Dispose ();
				zoomInButton = null;
			}

			if (zoomOutButton != null) {
				zoomOutButton.Dispose ();
				zoomOutButton = null;
			}

			if (zoomPopover != null) {
				zoomPopover.Dispose ();
				zoomPopover = null;
			}
						
			if (tellMeMorePopover != null)
			{
				tellMeMorePopover.Dispose();
				tellMeMorePopover = null;
			}


			if (chatWithErixButton != null)
			{
				chatWithErixButton.Dispose();
				chatWithErixButton = null;
			}

			if (viewTabScrollView != null)
			{
				viewTabScrollView.Dispose();
				viewTabScrollView = null;
			}

			if (scrumTabScrollView != null)
			{
				scrumTabScrollView.Dispose();
				scrumTabScrollView = null;
			}

			if (viewTimelineButton != null)
			{
				viewTimelineButton.Dispose();
				viewTimelineButton = null;
			}

			if (kanbanTabScrollView != null)
			{
				kanbanTabScrollView.Dispose();
				kanbanTabScrollView = null;
			}

			if (trainingButton != null)
			{
				trainingButton.Dispose();
				trainingButton = null;
			}

			if (formatTabScrollView != null)
			{
				formatTabScrollView.Dispose();
				formatTabScrollView = null;
			}

			if (outlineNumberCheckbox != null)
			{
				outlineNumberCheckbox.Dispose();
				outlineNumberCheckbox = null;
			}

			if (projectSummaryTaskCheckbox != null)
			{
				projectSummaryTaskCheckbox.Dispose();
				projectSummaryTaskCheckbox = null;
			}

			if (shareTabScrollView != null)
			{
				shareTabScrollView.Dispose();
				shareTabScrollView = null;
			}


			if (otherResourceViewsDownTriangle != null)
			{
				otherResourceViewsDownTriangle.Dispose();
				otherResourceViewsDownTriangle = null;
			}

			if (helpRibbonTabScrollView != null)
			{
				helpRibbonTabScrollView.Dispose();
				helpRibbonTabScrollView = null;
			}

			if (windowTabScrollView != null)
			{
				windowTabScrollView.Dispose();
				windowTabScrollView = null;
			}
		}
	}
}
