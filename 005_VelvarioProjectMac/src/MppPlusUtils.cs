/*
 * Decides, for each functionality the app can lock, whether the standard viewer has it or a
 * subscription is needed. The enum names the functionalities, and standardViewerFunctionalities
 * lists the ones the viewer keeps. BuildFunctionalities runs once, at type initialization, and
 * turns these into the mppPlusFunctionalities lookup, which has an entry for every enum value. The
 * plan-name constants and LockableViews are plain data.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The functionalities the ribbon, the popovers and the dialogs can lock, and for each whether the
/// standard viewer has it or it needs a subscription (Advanced Viewer and above).
/// </summary>
public static class MppPlusUtils
{
	public const string ViewerPlusName = "Advanced Viewer";
	public const string EditorPlusName = "Standard Editor";
	public const string StandardName = "Standard";
	public const string BusinessName = "Business";
	/// <summary>
	/// Holds the same text as BusinessName, so the two constants cannot be told apart by value.
	/// </summary>
	public const string BusinessPlusName = "Business";

	/// <summary>
	/// Only two tiers exist: anything not on the standard viewer counts as subscription.
	/// </summary>
	public enum FunctionalityStatus
	{
		OnStandardViewer,
		OnSubscription
	}

	/// <summary>
	/// A new member maps to OnSubscription unless it is also added to
	/// standardViewerFunctionalities.
	/// </summary>
	public enum ToggleableFunctionalities
	{
		free, about, agile, assignResources, autoFilter, backlogBoardScreen, backlogSheetScreen, backstagePages,
		barStylesWindow, baseline, calendarScreen, changeWorkingTimeWindow, collabGantChartScreen,
		columnDefinitionsWindow, copy, copyTimeline, criticalPath, currentSprintBoardScreen,
		currentSprintSheetScreen, customFields, cut, delete, exportDashboard, exportToExcel, exportToImage,
		exportToMPP, exportToPDF, exportToXML, fill, filter, find, fontWindow, formatBarWindow, fullScreen,
		ganttChartScreen, goTo, gridlines, group, hideColumnFunc, importExcel, indent, insert, insertColumn,
		language, layout, link, manageAccount, markOnTrack, moreFiltersWindow, moreTablesWindow, moreViews,
		moveProject, networkDiagramScreen, newProject, online, optionsWindow, organizer, outdent, outline,
		paste, print, progressLines, projectInfoWindow, projectgoals, protectPlan, recurringTask, redo,
		register, replace, reports, resourceFilters, resourceGraphScreen, resourceInfo, resourceLeveling,
		resourceNotes, resourceSheetScreen, resourceUsageScreen, riskViewScreen, save, scrollTo, selectall,
		setBarColor, shareLink, sort, sortByWindow, split, sprintPlanningBoardscreen, sprintPlanningSheetscreen,
		subproject, table, taskBoardScreen, taskFilters, taskInfo, taskNotes, taskSheetScreen,
		taskSort_costButton, taskSort_finishButton, taskSort_idButton, taskSort_priorityButton,
		taskSort_startButton, taskUpdate, taskUsageScreen, teamMemberPlanner, teamPlannerScreen,
		textStylesWindow, timelineScreen, timescale, timescaleWindow, trackingGanttScreen, undo, unlink,
		updateProject, userActivity, viewBar, visualReports, workScheduleCalendar, zoom
	}

	/// <summary>
	/// Must stay above mppPlusFunctionalities, because static initializers run in textual order. If
	/// this array were still null, Array.IndexOf in BuildFunctionalities would throw.
	/// </summary>
	static readonly ToggleableFunctionalities[] standardViewerFunctionalities = {
		ToggleableFunctionalities.free, ToggleableFunctionalities.about, ToggleableFunctionalities.backstagePages,
		ToggleableFunctionalities.copy, ToggleableFunctionalities.copyTimeline, ToggleableFunctionalities.filter,
		ToggleableFunctionalities.find, ToggleableFunctionalities.fullScreen, ToggleableFunctionalities.ganttChartScreen,
		ToggleableFunctionalities.goTo, ToggleableFunctionalities.language, ToggleableFunctionalities.manageAccount,
		ToggleableFunctionalities.newProject, ToggleableFunctionalities.online, ToggleableFunctionalities.optionsWindow,
		ToggleableFunctionalities.outline, ToggleableFunctionalities.projectInfoWindow, ToggleableFunctionalities.register,
		ToggleableFunctionalities.resourceInfo, ToggleableFunctionalities.resourceNotes, ToggleableFunctionalities.scrollTo,
		ToggleableFunctionalities.selectall, ToggleableFunctionalities.sort, ToggleableFunctionalities.table,
		ToggleableFunctionalities.taskInfo, ToggleableFunctionalities.taskNotes, ToggleableFunctionalities.taskSheetScreen,
		ToggleableFunctionalities.taskSort_idButton, ToggleableFunctionalities.timelineScreen, ToggleableFunctionalities.viewBar,
		ToggleableFunctionalities.zoom
	};

	/// <summary>
	/// The view names (as the project's views name them) that show a lock in the free tier.
	/// </summary>
	public static readonly List<string> LockableViews = new List<string> {
		"Calendar", "Network Diagram", "Task Usage", "Tracking Gantt", "Resource Sheet", "Resource Usage",
		"Resource Graph", "Team Planner"
	};

	/// <summary>
	/// Filled at type initialization, so every later lookup finds all enum values.
	/// </summary>
	public static readonly Dictionary<ToggleableFunctionalities, FunctionalityStatus> mppPlusFunctionalities = BuildFunctionalities();

	static Dictionary<ToggleableFunctionalities, FunctionalityStatus> BuildFunctionalities()
	{
		var functionalities = new Dictionary<ToggleableFunctionalities, FunctionalityStatus>();
		// Each enum value is searched for in the array. For example, zoom is found and maps to
		// OnStandardViewer, while resourceLeveling is not found and maps to OnSubscription. A
		// value listed twice changes nothing.
		foreach (ToggleableFunctionalities func in Enum.GetValues(typeof(ToggleableFunctionalities)))
			functionalities[func] = Array.IndexOf(standardViewerFunctionalities, func) >= 0 ? FunctionalityStatus.OnStandardViewer : FunctionalityStatus.OnSubscription;
		return functionalities;
	}
}
