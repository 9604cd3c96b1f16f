/*
 * Builds and hands out the printable reports for one project file. InitAssociations pairs each
 * localized standard report name with a ReportsStandardEnum value in two tables, one per
 * direction. Each Add_ method configures one report (a SimpleReport, VisualTableReport,
 * UsageReport, VisualReport or a dedicated type) from localized table and filter names plus sort
 * rules. GetReport resolves a name first against the file's own custom reports and then through
 * ReportsNames, and turns an enum into a freshly built report. Each Add_ call appends its result
 * to ReportsList, so Init and every successful standard lookup grow that list. The constructor
 * must run first because it sets the shared Global.lang that every name lookup reads.
 */
using PrileFen.Reports.NewVisualReports;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.PseudoDrawing;
using PrileFen.Reports;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp;
using System;
using System.Collections.Generic;
using System.Linq;
using src = ValdeTra.src;

namespace CylaNex
{
	/// <summary>
	/// Keeps one project file, one print-settings object and the two name tables, and acts as a
	/// factory. Each public Add_ method builds a report, records it in m_ReportsList and returns
	/// it, so a caller may use the return value or read ReportsList afterwards. Dispose empties and
	/// nulls the collections, after which members that touch them meet null.
	/// </summary>
	public class HReports
	{
		/// <summary>
		/// Grows with every Add_ call and is never deduplicated. Calling Init twice, or asking
		/// GetReport for the same standard report twice, leaves two separate report objects with
		/// the same name in it.
		/// </summary>
		private List<ReportBase> m_ReportsList;

		/// <summary>
		/// Exposes the live list itself, so a caller that adds or removes items changes what this
		/// instance holds; after Dispose it returns null.
		/// </summary>
		public List<ReportBase> ReportsList => m_ReportsList;

		/// <summary>
		/// GetReport, IsCustomizableReport and the risk Add_ methods go through this property
		/// rather than m_ParentFile; both give the same object.
		/// </summary>
		public MPPFile ParentFile => m_ParentFile;

		/// <summary>
		/// The 23 standard report kinds that CanBeCustomized accepts. BaseCalendar and Crosstab are
		/// listed although InitAssociations gives them no name and GetReport(ReportsStandardEnum)
		/// has no case for them, so they can only be tested by calling CanBeCustomized directly.
		/// Cash flow, usage, summary, status, working-day, who-does-what-when, risk and visual
		/// kinds are absent, so they count as not customizable.
		/// </summary>
		private readonly ReportsStandardEnum[] m_CustomizableStandardReports = new ReportsStandardEnum[23]
		{
			ReportsStandardEnum.BaseCalendar,
			ReportsStandardEnum.BudgetReport,
			ReportsStandardEnum.CompletedTasks,
			ReportsStandardEnum.CriticalTasks,
			ReportsStandardEnum.LateTasks,
			ReportsStandardEnum.Crosstab,
			ReportsStandardEnum.EarnedValue,
			ReportsStandardEnum.Milestones,
			ReportsStandardEnum.OverallocatedResource,
			ReportsStandardEnum.OverbudgetResources,
			ReportsStandardEnum.OverbudgetTasks,
			ReportsStandardEnum.Resource,
			ReportsStandardEnum.ResourceMaterial,
			ReportsStandardEnum.ResourceWork,
			ReportsStandardEnum.ShouldHaveStartedTasks,
			ReportsStandardEnum.SlippingTasks,
			ReportsStandardEnum.Task,
			ReportsStandardEnum.TasksInProgress,
			ReportsStandardEnum.TasksStartingSoon,
			ReportsStandardEnum.ToDoList,
			ReportsStandardEnum.TopLevelTasks,
			ReportsStandardEnum.UnstartedTasks,
			ReportsStandardEnum.WhoDoesWhat
		};

		/// <summary>
		/// Set once by the constructor and passed to every report built here. Init does nothing
		/// when it is null, but GetReport and the Add_ methods use it without a check.
		/// </summary>
		private MPPFile m_ParentFile;

		/// <summary>
		/// This one settings object is handed to every report this class builds; the constructor
		/// sets its Borders to EveryPage before any report is made.
		/// </summary>
		private AdvancedPrintSettings m_ReportsPrintSettings;

		/// <summary>
		/// Maps a displayed report name to its ReportsStandardEnum value, for GetReport(string) and
		/// IsCustomizableReport. Keys are the exact text, including any trailing space or " (Risk)"
		/// suffix.
		/// </summary>
		public Hashtable ReportsNames;

		/// <summary>
		/// The reverse of ReportsNames: maps each ReportsStandardEnum value to the same displayed
		/// name. InitAssociations fills both tables in the same step, so their pairs match.
		/// </summary>
		public Hashtable ReportsKeys;

		/// <summary>
		/// Must come before any name is looked up, since InitAssociations and every Add_ method
		/// read Global.lang, which this constructor replaces. A second HReports built with another
		/// language therefore changes the text the first one builds its names from afterwards.
		/// </summary>
		public HReports(MPPFile _parent, AdvancedPrintSettings _APS, Lang _lang)
		{
			// Both the Lang object and its short language code are written to Global, so the
			// dictionary lookups below and any code reading Global.Language see the language of
			// this instance.
			Global.lang = _lang;
			Global.Language = _lang.ShortLanguage;
			m_ParentFile = _parent;
			m_ReportsPrintSettings = _APS;
			// Forces borders on every page for all reports built from these settings, whatever the
			// caller's settings said before.
			m_ReportsPrintSettings.Borders = BordersType.EveryPage;
			m_ReportsList = new List<ReportBase>();
			ReportsNames = new Hashtable();
			ReportsKeys = new Hashtable();
			// Runs last, after Global.lang is set, because every key it adds is looked up in that
			// language.
			InitAssociations();
		}

		/// <summary>
		/// Fills ReportsNames and ReportsKeys with one pair for each of 34 report kinds. It runs
		/// from the constructor; all names must differ in the active language, because each pair is
		/// added as a new key. A name added here has to equal, character for character, the Name
		/// the matching Add_ method gives its report, or that Name will not lead back to its enum
		/// through GetReport(string).
		/// </summary>
		public void InitAssociations()
		{
			// HPVDictionary returns an object, so each entry is turned into a string once for
			// ReportsNames and again for ReportsKeys; the two calls must yield the same text for
			// the tables to mirror each other.
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_BudgetReport"].ToString(), ReportsStandardEnum.BudgetReport);
			ReportsKeys.Add(ReportsStandardEnum.BudgetReport, Global.lang.HPVDictionary["kFRMRep_BudgetReport"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_CashFlow"].ToString(), ReportsStandardEnum.CashFlow);
			ReportsKeys.Add(ReportsStandardEnum.CashFlow, Global.lang.HPVDictionary["kFRMRep_CashFlow"].ToString());
			// As for Milestones below, the trailing space is part of these keys and must match the
			// Name given in Add_CompletedTasks_Report and Add_CriticalTasks_Report.
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_CompletedTasks"].ToString() + " ", ReportsStandardEnum.CompletedTasks);
			ReportsKeys.Add(ReportsStandardEnum.CompletedTasks, Global.lang.HPVDictionary["kFRMRep_CompletedTasks"].ToString() + " ");
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_CriticalTasks"].ToString() + " ", ReportsStandardEnum.CriticalTasks);
			ReportsKeys.Add(ReportsStandardEnum.CriticalTasks, Global.lang.HPVDictionary["kFRMRep_CriticalTasks"].ToString() + " ");
			// Late Tasks is the one standard name not looked up in a dictionary;
			// Add_LateTasks_Report uses the same literal, so both must change together.
			ReportsNames.Add("Late Tasks", ReportsStandardEnum.LateTasks);
			ReportsKeys.Add(ReportsStandardEnum.LateTasks, "Late Tasks");
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_EarnedValue"].ToString(), ReportsStandardEnum.EarnedValue);
			ReportsKeys.Add(ReportsStandardEnum.EarnedValue, Global.lang.HPVDictionary["kFRMRep_EarnedValue"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_Milestones"].ToString() + " ", ReportsStandardEnum.Milestones);
			ReportsKeys.Add(ReportsStandardEnum.Milestones, Global.lang.HPVDictionary["kFRMRep_Milestones"].ToString() + " ");
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_OverallocatedResource"].ToString(), ReportsStandardEnum.OverallocatedResource);
			ReportsKeys.Add(ReportsStandardEnum.OverallocatedResource, Global.lang.HPVDictionary["kFRMRep_OverallocatedResource"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_OverbudgetResources"].ToString(), ReportsStandardEnum.OverbudgetResources);
			ReportsKeys.Add(ReportsStandardEnum.OverbudgetResources, Global.lang.HPVDictionary["kFRMRep_OverbudgetResources"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_OverbudgetTasks"].ToString(), ReportsStandardEnum.OverbudgetTasks);
			ReportsKeys.Add(ReportsStandardEnum.OverbudgetTasks, Global.lang.HPVDictionary["kFRMRep_OverbudgetTasks"].ToString());
			// WorkingDays, ProjectSummary and ProjectStatus get names here and cases in GetReport,
			// but are not in m_CustomizableStandardReports, so IsCustomizableReport answers false
			// for them.
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_WorkingDays"].ToString(), ReportsStandardEnum.WorkingDays);
			ReportsKeys.Add(ReportsStandardEnum.WorkingDays, Global.lang.HPVDictionary["kFRMRep_WorkingDays"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ProjectSummary"].ToString(), ReportsStandardEnum.ProjectSummary);
			ReportsKeys.Add(ReportsStandardEnum.ProjectSummary, Global.lang.HPVDictionary["kFRMRep_ProjectSummary"].ToString());
			// The project status name comes from a key outside the kFRMRep_ family;
			// Add_ProjectStatus_Report looks up the same key.
			ReportsNames.Add(Global.lang.HPVDictionary["kProject_Status_Report"].ToString(), ReportsStandardEnum.ProjectStatus);
			ReportsKeys.Add(ReportsStandardEnum.ProjectStatus, Global.lang.HPVDictionary["kProject_Status_Report"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_Resource"].ToString(), ReportsStandardEnum.Resource);
			ReportsKeys.Add(ReportsStandardEnum.Resource, Global.lang.HPVDictionary["kFRMRep_Resource"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ResourceMaterial"].ToString(), ReportsStandardEnum.ResourceMaterial);
			ReportsKeys.Add(ReportsStandardEnum.ResourceMaterial, Global.lang.HPVDictionary["kFRMRep_ResourceMaterial"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ResourceWork"].ToString(), ReportsStandardEnum.ResourceWork);
			ReportsKeys.Add(ReportsStandardEnum.ResourceWork, Global.lang.HPVDictionary["kFRMRep_ResourceWork"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ResourceUsage"].ToString(), ReportsStandardEnum.ResourceUsage);
			ReportsKeys.Add(ReportsStandardEnum.ResourceUsage, Global.lang.HPVDictionary["kFRMRep_ResourceUsage"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ShouldHaveStartedTasks"].ToString(), ReportsStandardEnum.ShouldHaveStartedTasks);
			ReportsKeys.Add(ReportsStandardEnum.ShouldHaveStartedTasks, Global.lang.HPVDictionary["kFRMRep_ShouldHaveStartedTasks"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_SlippingTasks"].ToString(), ReportsStandardEnum.SlippingTasks);
			ReportsKeys.Add(ReportsStandardEnum.SlippingTasks, Global.lang.HPVDictionary["kFRMRep_SlippingTasks"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_Task"].ToString(), ReportsStandardEnum.Task);
			ReportsKeys.Add(ReportsStandardEnum.Task, Global.lang.HPVDictionary["kFRMRep_Task"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_TaskUsage"].ToString(), ReportsStandardEnum.TaskUsage);
			ReportsKeys.Add(ReportsStandardEnum.TaskUsage, Global.lang.HPVDictionary["kFRMRep_TaskUsage"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_TasksInProgress"].ToString(), ReportsStandardEnum.TasksInProgress);
			ReportsKeys.Add(ReportsStandardEnum.TasksInProgress, Global.lang.HPVDictionary["kFRMRep_TasksInProgress"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_TasksStartingSoon"].ToString(), ReportsStandardEnum.TasksStartingSoon);
			ReportsKeys.Add(ReportsStandardEnum.TasksStartingSoon, Global.lang.HPVDictionary["kFRMRep_TasksStartingSoon"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_ToDoList"].ToString(), ReportsStandardEnum.ToDoList);
			ReportsKeys.Add(ReportsStandardEnum.ToDoList, Global.lang.HPVDictionary["kFRMRep_ToDoList"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_TopLevelTasks"].ToString(), ReportsStandardEnum.TopLevelTasks);
			ReportsKeys.Add(ReportsStandardEnum.TopLevelTasks, Global.lang.HPVDictionary["kFRMRep_TopLevelTasks"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_UnstartedTasks"].ToString(), ReportsStandardEnum.UnstartedTasks);
			ReportsKeys.Add(ReportsStandardEnum.UnstartedTasks, Global.lang.HPVDictionary["kFRMRep_UnstartedTasks"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_WhoDoesWhat"].ToString(), ReportsStandardEnum.WhoDoesWhat);
			ReportsKeys.Add(ReportsStandardEnum.WhoDoesWhat, Global.lang.HPVDictionary["kFRMRep_WhoDoesWhat"].ToString());
			ReportsNames.Add(Global.lang.HPVDictionary["kFRMRep_WhoDoesWhatWhen"].ToString(), ReportsStandardEnum.WhoDoesWhatWhen);
			ReportsKeys.Add(ReportsStandardEnum.WhoDoesWhatWhen, Global.lang.HPVDictionary["kFRMRep_WhoDoesWhatWhen"].ToString());
			// The four risk names reuse the text of ordinary reports through ValueForKey and add
			// the literal " (Risk)", which gives each a name distinct from the plain report of the
			// same kind listed above. The Add_Risk builders append the same suffix to the same
			// keys.
			ReportsNames.Add(Global.lang.ValueForKey("kFRMReports_Overview") + " (Risk)", ReportsStandardEnum.RiskOverview);
			ReportsKeys.Add(ReportsStandardEnum.RiskOverview, Global.lang.ValueForKey("kFRMReports_Overview") + " (Risk)");
			ReportsNames.Add(Global.lang.ValueForKey("kFRMRep_UnstartedTasks") + " (Risk)", ReportsStandardEnum.RiskUnstarted);
			ReportsKeys.Add(ReportsStandardEnum.RiskUnstarted, Global.lang.ValueForKey("kFRMRep_UnstartedTasks") + " (Risk)");
			ReportsNames.Add(Global.lang.ValueForKey("kFRMRep_ShouldHaveStartedTasks") + " (Risk)", ReportsStandardEnum.RiskShouldHaveStarted);
			ReportsKeys.Add(ReportsStandardEnum.RiskShouldHaveStarted, Global.lang.ValueForKey("kFRMRep_ShouldHaveStartedTasks") + " (Risk)");
			ReportsNames.Add(Global.lang.ValueForKey("kFRMRep_CompletedTasks") + " (Risk)", ReportsStandardEnum.RiskCompleted);
			ReportsKeys.Add(ReportsStandardEnum.RiskCompleted, Global.lang.ValueForKey("kFRMRep_CompletedTasks") + " (Risk)");
			// The two visual report names are read through Global.lang here, while
			// Add_VisualReport_Burndown_Report and Add_VisualReport_SCurve_Report title themselves
			// through m_ParentFile.Lang; the two Lang objects need to agree for the title to equal
			// this key.
			ReportsNames.Add(Global.lang.ValueForKey("kBurndownReport"), ReportsStandardEnum.VR_Burndown);
			ReportsKeys.Add(ReportsStandardEnum.VR_Burndown, Global.lang.ValueForKey("kBurndownReport"));
			ReportsNames.Add(Global.lang.ValueForKey("kSCurveReport"), ReportsStandardEnum.VR_SCurve);
			ReportsKeys.Add(ReportsStandardEnum.VR_SCurve, Global.lang.ValueForKey("kSCurveReport"));
		}

		/// <summary>
		/// Builds 22 standard reports into ReportsList in a fixed order, which is the order a
		/// caller walking ReportsList will see. Cash flow, task and resource usage, top-level
		/// tasks, who-does-what, who-does-what-when, risk and visual reports are not built here;
		/// they come only from GetReport(ReportsStandardEnum) or direct Add_ calls.
		/// </summary>
		public void Init()
		{
			// With no project file Init leaves ReportsList empty instead of building reports that
			// need one.
			if (m_ParentFile != null)
			{
				// The return values are dropped; each report survives only through the append its
				// Add_ method makes.
				Add_BudgetReport_Report();
				Add_CompletedTasks_Report();
				Add_CriticalTasks_Report();
				Add_LateTasks_Report();
				Add_EarnedValue_Report();
				Add_Milestones_Report();
				Add_OverallocatedResources_Report();
				Add_OverbudgetResources_Report();
				Add_OverbudgetTasks_Report();
				Add_Resource_Report();
				Add_ResourceMaterial_Report();
				Add_ResourceWork_Report();
				Add_ShouldHaveStartedTasks_Report();
				Add_SlippingTasks_Report();
				Add_Task_Report();
				Add_TasksInProgress_Report();
				Add_TasksStartingSoon_Report();
				Add_ToDoList_Report();
				Add_UnstartedTasks_Report();
				Add_WorkingDays_Report();
				Add_ProjectSummary_Report();
				Add_ProjectStatus_Report();
			}
		}

		/// <summary>
		/// Resolves a display name in two steps. A custom report stored in the project file under
		/// exactly this name wins and is wrapped in a new VisualTableReport; otherwise ReportsNames
		/// turns the name into a ReportsStandardEnum and the enum overload builds the standard
		/// report. An unknown name gives null. Example: with no custom reports, "Late Tasks" maps
		/// to LateTasks and yields a newly built VisualTableReport.
		/// </summary>
		public ReportBase GetReport(string _ReportName)
		{
			ReportBase result = null;
			// FirstOrDefault stops at the first match, so of two custom reports with the same name
			// only the earlier one in CustomReports is returned, and a custom report named like a
			// standard one hides the standard one.
			src.mpp.Report report = ParentFile.CustomReports.FirstOrDefault((src.mpp.Report r) => r.Name.Equals(_ReportName));
			if (report != null)
			{
				// This path returns at once and, unlike the standard path, does not add the
				// wrapper to ReportsList, so repeated calls give separate objects the list never
				// holds.
				return new VisualTableReport(ParentFile, m_ReportsPrintSettings, report);
			}
			// Names are matched exactly, including trailing spaces, so the Completed Tasks, Critical
			// Tasks and Milestones names must be passed with their appended space to be found here.
			if (ReportsNames.ContainsKey(_ReportName))
			{
				// InitAssociations stores only ReportsStandardEnum values as ReportsNames values,
				// which this cast unboxes.
				ReportsStandardEnum reportType = (ReportsStandardEnum)ReportsNames[_ReportName];
				result = GetReport(reportType);
			}
			return result;
		}

		/// <summary>
		/// Builds a new report of the given kind by calling its Add_ method, so each call appends
		/// another instance to ReportsList even when one of that kind is there already. Kinds with
		/// no case, such as BaseCalendar and Crosstab, give null and add nothing.
		/// </summary>
		public ReportBase GetReport(ReportsStandardEnum _ReportType)
		{
			ReportBase reportBase = null;
			if (reportBase == null)
			{
				// The switch has a case for each of the 34 kinds named in InitAssociations; a kind
				// added there needs a case here and an Add_ method before it can be built by name.
				switch (_ReportType)
				{
				case ReportsStandardEnum.BudgetReport:
					reportBase = Add_BudgetReport_Report();
					break;
				case ReportsStandardEnum.CashFlow:
					reportBase = Add_CashFlow_Report();
					break;
				case ReportsStandardEnum.CompletedTasks:
					reportBase = Add_CompletedTasks_Report();
					break;
				case ReportsStandardEnum.CriticalTasks:
					reportBase = Add_CriticalTasks_Report();
					break;
				case ReportsStandardEnum.LateTasks:
					reportBase = Add_LateTasks_Report();
					break;
				case ReportsStandardEnum.EarnedValue:
					reportBase = Add_EarnedValue_Report();
					break;
				case ReportsStandardEnum.Milestones:
					reportBase = Add_Milestones_Report();
					break;
				case ReportsStandardEnum.OverallocatedResource:
					reportBase = Add_OverallocatedResources_Report();
					break;
				case ReportsStandardEnum.OverbudgetResources:
					reportBase = Add_OverbudgetResources_Report();
					break;
				case ReportsStandardEnum.OverbudgetTasks:
					reportBase = Add_OverbudgetTasks_Report();
					break;
				case ReportsStandardEnum.ProjectSummary:
					reportBase = Add_ProjectSummary_Report();
					break;
				case ReportsStandardEnum.ProjectStatus:
					reportBase = Add_ProjectStatus_Report();
					break;
				case ReportsStandardEnum.WorkingDays:
					reportBase = Add_WorkingDays_Report();
					break;
				case ReportsStandardEnum.Resource:
					reportBase = Add_Resource_Report();
					break;
				case ReportsStandardEnum.ResourceMaterial:
					reportBase = Add_ResourceMaterial_Report();
					break;
				case ReportsStandardEnum.ResourceWork:
					reportBase = Add_ResourceWork_Report();
					break;
				case ReportsStandardEnum.ResourceUsage:
					reportBase = Add_ResourceUsage_Report();
					break;
				case ReportsStandardEnum.ShouldHaveStartedTasks:
					reportBase = Add_ShouldHaveStartedTasks_Report();
					break;
				case ReportsStandardEnum.SlippingTasks:
					reportBase = Add_SlippingTasks_Report();
					break;
				case ReportsStandardEnum.Task:
					reportBase = Add_Task_Report();
					break;
				case ReportsStandardEnum.TasksInProgress:
					reportBase = Add_TasksInProgress_Report();
					break;
				case ReportsStandardEnum.TasksStartingSoon:
					reportBase = Add_TasksStartingSoon_Report();
					break;
				case ReportsStandardEnum.TaskUsage:
					reportBase = Add_TaskUsage_Report();
					break;
				case ReportsStandardEnum.ToDoList:
					reportBase = Add_ToDoList_Report();
					break;
				case ReportsStandardEnum.TopLevelTasks:
					reportBase = Add_TopLevelTasks_Report();
					break;
				case ReportsStandardEnum.UnstartedTasks:
					reportBase = Add_UnstartedTasks_Report();
					break;
				case ReportsStandardEnum.WhoDoesWhat:
					reportBase = Add_WhoDoesWhat_Report();
					break;
				case ReportsStandardEnum.WhoDoesWhatWhen:
					reportBase = Add_WhoDoesWhatWhen_Report();
					break;
				case ReportsStandardEnum.RiskOverview:
					reportBase = Add_RiskOverview_Report();
					break;
				case ReportsStandardEnum.RiskUnstarted:
					reportBase = Add_RiskUnstarted_Report();
					break;
				case ReportsStandardEnum.RiskShouldHaveStarted:
					reportBase = Add_RiskShouldHaveStarted_Report();
					break;
				case ReportsStandardEnum.RiskCompleted:
					reportBase = Add_RiskCompleted_Report();
					break;
				case ReportsStandardEnum.VR_Burndown:
					reportBase = Add_VisualReport_Burndown_Report();
					break;
				case ReportsStandardEnum.VR_SCurve:
					reportBase = Add_VisualReport_SCurve_Report();
					break;
				}
			}
			// Null here means the kind had no case, since each Add_ method returns the object it
			// constructed.
			return reportBase;
		}

		/// <summary>
		/// Lists all tasks in the cost table with totals and a report summary, most expensive
		/// first. Like the other SimpleReport builders it fills an rpDefinition, an rpDetails and a
		/// Sort, then passes all three to SimpleReport together with the shared file and print
		/// settings.
		/// </summary>
		public ReportBase Add_BudgetReport_Report()
		{
			// The definition starts from default, so fields not set below, such as
			// ShowProjectSummaryTask, keep their default value.
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_BudgetReport"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			// Table and filter are passed as localized display names rather than ids, so they
			// depend on the language set in the constructor.
			definition.Table = Global.lang.HPVDictionary["kTable_Cost"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_AllTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			// All detail options are off except ShowTotals, so no notes, objects, predecessors,
			// successors or assignment details are requested, only totals.
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = true;
			// Rows are ordered by cost descending, ties broken by task ID ascending. Example: task
			// 9 costing 800 and tasks 7 and 3 costing 500 each come out as 9, 3, 7.
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_COST,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = Column.TASK_ID,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			// No ClassType is passed here, unlike the resource builders that add
			// ClassType.Resource; GetFilterForReport later matches a filter's Type against the
			// ReportClassType the report ends up with.
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Task usage is a UsageReport that needs only a name and the project's Company text; it is
		/// reached through GetReport, since Init does not call it.
		/// </summary>
		public ReportBase Add_TaskUsage_Report()
		{
			UsageReport.rpDefinition definition = default(UsageReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_TaskUsage"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			UsageReport usageReport = new UsageReport(m_ParentFile, m_ReportsPrintSettings, definition);
			m_ReportsList.Add(usageReport);
			return usageReport;
		}

		/// <summary>
		/// Identical to the task usage builder except for ClassType.Resource, which alone makes
		/// this report resource-based.
		/// </summary>
		public ReportBase Add_ResourceUsage_Report()
		{
			UsageReport.rpDefinition definition = default(UsageReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ResourceUsage"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			UsageReport usageReport = new UsageReport(m_ParentFile, m_ReportsPrintSettings, definition, ClassType.Resource);
			m_ReportsList.Add(usageReport);
			return usageReport;
		}

		/// <summary>
		/// Builds a table-and-chart report over completed tasks: seven columns sorted by ID, plus a
		/// Status pie and a Work Burndown line chart. It describes the report as a src.mpp.Report,
		/// the type the file keeps its custom reports in, and wraps it in VisualTableReport just as
		/// GetReport does for a custom report.
		/// </summary>
		public ReportBase Add_CompletedTasks_Report()
		{
			// Id -1 marks a report built in code, not one read from the file's custom reports. The
			// trailing space on Name must match the key used in ReportsNames.
			src.mpp.Report report = new src.mpp.Report
			{
				ParentFile = m_ParentFile,
				Id = -1,
				Name = Global.lang.ValueForKey("kFRMRep_CompletedTasks") + " ",
				Fields = new HashSet<int>(new int[7]
				{
					Column.TASK_ID,
					Column.TASK_NAME,
					Column.TASK_START,
					Column.TASK_FINISH,
					Column.TASK_PERCENT_COMPLETE,
					Column.TASK_REMAINING_WORK,
					Column.TASK_RESOURCE_NAMES
				}),
				FilterName = Global.lang.ValueForKey("kFRMFilter_Filters_CompletedTasks"),
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				IsResourceReport = false,
				ShowHierarchy = false
			};
			// Chart titles here are English literals that do not follow the language set in the
			// constructor, while the chart's filter and group names do. The chart uses the
			// active-task filter, not the completed-task filter of the table.
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Status",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				GroupName = Global.lang.ValueForKey("kGroup_CompleteIncomplete_Task"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Pie,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Name,
						Field = 0
					}
				}
			});
			// This chart has no GroupName and plots a single timephased series, remaining
			// cumulative work, against time.
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Work Burndown",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Line,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Time,
						Field = (int)TaskTimephasedFields.RemainingCumulativeWork
					}
				}
			});
			VisualTableReport visualTableReport = new VisualTableReport(m_ParentFile, m_ReportsPrintSettings, report);
			m_ReportsList.Add(visualTableReport);
			return visualTableReport;
		}

		/// <summary>
		/// Same columns, ID sort and Id -1 as the completed-tasks report, filtered to critical
		/// tasks. Its Name again carries the trailing space that its ReportsNames key has.
		/// </summary>
		public ReportBase Add_CriticalTasks_Report()
		{
			src.mpp.Report report = new src.mpp.Report
			{
				ParentFile = m_ParentFile,
				Id = -1,
				Name = Global.lang.ValueForKey("kFRMRep_CriticalTasks") + " ",
				Fields = new HashSet<int>(new int[7]
				{
					Column.TASK_ID,
					Column.TASK_NAME,
					Column.TASK_START,
					Column.TASK_FINISH,
					Column.TASK_PERCENT_COMPLETE,
					Column.TASK_REMAINING_WORK,
					Column.TASK_RESOURCE_NAMES
				}),
				FilterName = Global.lang.ValueForKey("kFRMFilter_Filters_Critical"),
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				IsResourceReport = false,
				ShowHierarchy = false
			};
			// The first pie is grouped by the critical group and the second, below, by the status
			// group; both chart over active tasks, not only critical ones.
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Critical Tasks",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				GroupName = Global.lang.ValueForKey("kGroup_Critical"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Pie,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Name,
						Field = 29
					}
				}
			});
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Status",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				GroupName = Global.lang.ValueForKey("kGroup_Status"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Pie,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Name,
						Field = 0
					}
				}
			});
			VisualTableReport visualTableReport = new VisualTableReport(m_ParentFile, m_ReportsPrintSettings, report);
			m_ReportsList.Add(visualTableReport);
			return visualTableReport;
		}

		/// <summary>
		/// Uses the same seven columns and ID sort as the completed and critical builders but only
		/// one chart, a Status pie. Its Name is a literal with no trailing space, matching its key
		/// in InitAssociations.
		/// </summary>
		public ReportBase Add_LateTasks_Report()
		{
			src.mpp.Report report = new src.mpp.Report
			{
				ParentFile = m_ParentFile,
				Id = -1,
				Name = "Late Tasks",
				Fields = new HashSet<int>(new int[7]
				{
					Column.TASK_ID,
					Column.TASK_NAME,
					Column.TASK_START,
					Column.TASK_FINISH,
					Column.TASK_PERCENT_COMPLETE,
					Column.TASK_REMAINING_WORK,
					Column.TASK_RESOURCE_NAMES
				}),
				FilterName = Global.lang.ValueForKey("kFilter_Late_Tasks"),
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				IsResourceReport = false,
				ShowHierarchy = false
			};
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Status",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				GroupName = Global.lang.ValueForKey("kGroup_Status"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Pie,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Name,
						Field = 0
					}
				}
			});
			VisualTableReport visualTableReport = new VisualTableReport(m_ParentFile, m_ReportsPrintSettings, report);
			m_ReportsList.Add(visualTableReport);
			return visualTableReport;
		}

		/// <summary>
		/// Lists all tasks in the earned value table sorted by ID alone, with totals and a report
		/// summary; KeepOutlineStructure is true here, unlike the budget report.
		/// </summary>
		public ReportBase Add_EarnedValue_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_EarnedValue"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Earned_Value"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_AllTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = true;
			// Only the first criterion is a column here; the other two carry the value 65535, as
			// in most builders below.
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = true
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Keeps four columns, with finish and status in place of start, percent complete,
		/// remaining work and resource names, and draws one chart holding two bar series. Its Name
		/// carries the same trailing space as its ReportsNames key.
		/// </summary>
		public ReportBase Add_Milestones_Report()
		{
			src.mpp.Report report = new src.mpp.Report
			{
				ParentFile = m_ParentFile,
				Id = -1,
				Name = Global.lang.ValueForKey("kFRMRep_Milestones") + " ",
				Fields = new HashSet<int>(new int[4]
				{
					Column.TASK_ID,
					Column.TASK_NAME,
					Column.TASK_FINISH,
					Column.TASK_STATUS
				}),
				FilterName = Global.lang.ValueForKey("kFRMFilter_Filters_Milestones"),
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				IsResourceReport = false,
				ShowHierarchy = false
			};
			report.Charts.Add(new src.mpp.Report.ChartDefinition
			{
				Title = "Tasks Burndown",
				FilterName = Global.lang.ValueForKey("kFilter_Active_Tasks"),
				Series = 
				{
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						// Both series share the Bar type and the Task_Time category, remaining
						// tasks and remaining actual tasks, so they are plotted against the same
						// time axis.
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Bar,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Time,
						Field = (int)TaskTimephasedFields.RemainingTasks
					},
					new src.mpp.Report.ChartDefinition.DataSeries
					{
						Type = src.mpp.Report.ChartDefinition.DataSeries.Types.Bar,
						FieldCategory = src.mpp.Report.ChartDefinition.DataSeries.Categories.Task_Time,
						Field = (int)TaskTimephasedFields.RemainingActualTasks
					}
				}
			});
			VisualTableReport visualTableReport = new VisualTableReport(m_ParentFile, m_ReportsPrintSettings, report);
			m_ReportsList.Add(visualTableReport);
			return visualTableReport;
		}

		/// <summary>
		/// Resource-based (ClassType.Resource) and sorted by resource name on the usage table, with
		/// the assignment schedule detail on. ShowReportSummary is not set and stays at its
		/// default.
		/// </summary>
		public ReportBase Add_OverallocatedResources_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_OverallocatedResource"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Usage"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_OverallocatedResources"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = true;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = true;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_NAME,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = true
			};
			// ClassType.Resource here makes GetFilterForReport look for a resource filter bearing
			// this filter name.
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation, ClassType.Resource);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Shares the cost table and the over-budget filter name with Add_OverbudgetTasks_Report;
		/// the two differ only in ClassType and in sorting by resource rather than task cost
		/// variance.
		/// </summary>
		public ReportBase Add_OverbudgetResources_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_OverbudgetResources"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Cost"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_CostOverbudget"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = true;
			// Cost variance descending puts the largest overrun first: variances 200, 50 and -10
			// come out in that order.
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_COST_VARIANCE,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation, ClassType.Resource);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Task-based twin of the over-budget resources report, built without a ClassType.
		/// </summary>
		public ReportBase Add_OverbudgetTasks_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_OverbudgetTasks"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Cost"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_CostOverbudget"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = true;
			// Same descending variance order as the resource version, but on the task cost
			// variance column.
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_COST_VARIANCE,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Builds a SummaryReport from its name, the header's Company text and a list of five
		/// fonts, Arial at 8 and 9 points, passed in this fixed order.
		/// </summary>
		public ReportBase Add_ProjectSummary_Report()
		{
			SummaryReport.rpDefinition definition = default(SummaryReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ProjectSummary"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			definition.ArrFonts = new ArrayList();
			definition.ArrFonts.AddRange(new Font[5]
			{
				new Font("Arial", 8f),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 8f, FontStyle.Regular)
			});
			SummaryReport summaryReport = new SummaryReport(m_ParentFile, m_ReportsPrintSettings, definition);
			m_ReportsList.Add(summaryReport);
			return summaryReport;
		}

		/// <summary>
		/// Reuses the summary report's five fonts, but fills the Company field from the project
		/// header's Subject instead of its Company.
		/// </summary>
		public ReportBase Add_ProjectStatus_Report()
		{
			ProjectStatusReport.rpDefinition definition = default(ProjectStatusReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kProject_Status_Report"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Subject;
			definition.ArrFonts = new ArrayList();
			definition.ArrFonts.AddRange(new Font[5]
			{
				new Font("Arial", 8f),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 9f, FontStyle.Bold),
				new Font("Arial", 8f, FontStyle.Regular)
			});
			ProjectStatusReport projectStatusReport = new ProjectStatusReport(m_ParentFile, m_ReportsPrintSettings, definition);
			m_ReportsList.Add(projectStatusReport);
			return projectStatusReport;
		}

		/// <summary>
		/// Needs only its name and Company; Init builds it, though it is not in the customizable
		/// list.
		/// </summary>
		public ReportBase Add_WorkingDays_Report()
		{
			WorkingDays.rpDefinition definition = default(WorkingDays.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_WorkingDays"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			WorkingDays workingDays = new WorkingDays(m_ParentFile, m_ReportsPrintSettings, definition);
			m_ReportsList.Add(workingDays);
			return workingDays;
		}

		/// <summary>
		/// Resource, material resource and work resource reports are resource-based tables sorted
		/// by resource ID that differ only in table and filter names; none ask for totals.
		/// </summary>
		public ReportBase Add_Resource_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_Resource"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_AllResources"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation, ClassType.Resource);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Same layout as the resource report, with the material-resources table and filter.
		/// </summary>
		public ReportBase Add_ResourceMaterial_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ResourceMaterial"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry_Material_Resources"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_ResourcesMaterial"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation, ClassType.Resource);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Same layout as the resource report, with the work-resources table and filter.
		/// </summary>
		public ReportBase Add_ResourceWork_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ResourceWork"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry_Work_Resources"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_ResourcesWork"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation, ClassType.Resource);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Uses the variance table with summary tasks shown and task notes and successors included,
		/// sorted by start and then ID.
		/// </summary>
		public ReportBase Add_ShouldHaveStartedTasks_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ShouldHaveStartedTasks"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Variance"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_ShouldStartBy"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = true;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = true;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			// Start then ID: two tasks with the same start come out in ID order, so IDs 12 and 4
			// give 4, 12.
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = Column.TASK_ID,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Matches the should-have-started report in table and detail options but sorts on start
		/// alone, so tasks with equal starts have no further criterion.
		/// </summary>
		public ReportBase Add_SlippingTasks_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_SlippingTasks"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Variance"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_SlippingTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = true;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = true;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Lists all tasks in the entry table by ID with KeepOutlineStructure on and no details.
		/// </summary>
		public ReportBase Add_Task_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_Task"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_AllTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = true
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// The only builder here with a monthly Period; assignment schedules are on, and rows are
		/// sorted by start then ID.
		/// </summary>
		public ReportBase Add_TasksInProgress_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_TasksInProgress"].ToString();
			definition.Period = rpDurationEnum.rpdMonths;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_InProgressTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = true;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = Column.TASK_ID,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// The date-range filter is referenced by name only; no dates are set on the definition
		/// here. Task notes and assignment schedules are requested.
		/// </summary>
		public ReportBase Add_TasksStartingSoon_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_TasksStartingSoon"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_DateRange"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = true;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = Column.TASK_ID,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Uses a weekly Period and the using-resource filter, sorted by start alone.
		/// </summary>
		public ReportBase Add_ToDoList_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_ToDoList"].ToString();
			definition.Period = rpDurationEnum.rpdWeeks;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_UsingResource"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// The only builder here that sets ShowProjectSummaryTask, alongside ShowSummaryTasks,
		/// using the summary table and the outline-keeping ID sort.
		/// </summary>
		public ReportBase Add_TopLevelTasks_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_TopLevelTasks"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Summary"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_TopLevelTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = true;
			definition.ShowProjectSummaryTask = true;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = true
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		public ReportBase Add_UnstartedTasks_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_UnstartedTasks"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Entry"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_UnstartedTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = true;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sortInformation = new Sort
			{
				Sort_Criteria_1 = Column.TASK_START,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = Column.TASK_ID,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sortInformation);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Resource-based, on the usage table with the work-resources filter and assignment
		/// schedules on, sorted by resource ID. It is reached only through GetReport or a direct
		/// call.
		/// </summary>
		public ReportBase Add_WhoDoesWhat_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_WhoDoesWhat"].ToString();
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = Global.lang.HPVDictionary["kTable_Usage"].ToString();
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_ResourcesWork"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = false;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = true;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sort = new Sort
			{
				Sort_Criteria_1 = Column.RESOURCE_ID,
				Sort_Criteria_1_Ascending = true,
				Sort_Criteria_2 = 65535,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = 65535,
				Sort_Criteria_3_Ascending = true,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sort, ClassType.Resource);
			simpleReport.Sort = sort;
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// A dedicated report type given its name, the Company text and ClassType.Resource.
		/// </summary>
		public ReportBase Add_WhoDoesWhatWhen_Report()
		{
			WhoDoesWhatWhenReport.rpDefinition definition = default(WhoDoesWhatWhenReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_WhoDoesWhatWhen"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			WhoDoesWhatWhenReport whoDoesWhatWhenReport = new WhoDoesWhatWhenReport(m_ParentFile, m_ReportsPrintSettings, definition, ClassType.Resource);
			m_ReportsList.Add(whoDoesWhatWhenReport);
			return whoDoesWhatWhenReport;
		}

		/// <summary>
		/// The four risk builders share a table named by the literal "Risk Report Table", which is
		/// not localized, and a sort led by the project's risk field descending, then start
		/// ascending, then ID. They differ in filter and in whether ShowReportSummary is set.
		/// </summary>
		public ReportBase Add_RiskOverview_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.ValueForKey("kFRMReports_Overview") + " (Risk)";
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = "Risk Report Table";
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_AllTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			// RiskFieldId is read from ParentFile.RiskManagement each time the report is built, so
			// the sort follows the file's risk field at that moment. Example: two tasks with risk
			// 9 starting on day 2 and day 1 and one with risk 4 come out as the day-1 task, the
			// day-2 task, then the risk-4 task.
			Sort sort = new Sort
			{
				Sort_Criteria_1 = ParentFile.RiskManagement.RiskFieldId,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = Column.TASK_START,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = Column.TASK_ID,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sort);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Same as the risk overview but with the unstarted-tasks filter.
		/// </summary>
		public ReportBase Add_RiskUnstarted_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.ValueForKey("kFRMRep_UnstartedTasks") + " (Risk)";
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = "Risk Report Table";
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_UnstartedTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sort = new Sort
			{
				Sort_Criteria_1 = ParentFile.RiskManagement.RiskFieldId,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = Column.TASK_START,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = Column.TASK_ID,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sort);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Same as the risk overview but with the completed-tasks filter.
		/// </summary>
		public ReportBase Add_RiskCompleted_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.ValueForKey("kFRMRep_CompletedTasks") + " (Risk)";
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = "Risk Report Table";
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_CompletedTasks"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			definition.ShowReportSummary = true;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sort = new Sort
			{
				Sort_Criteria_1 = ParentFile.RiskManagement.RiskFieldId,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = Column.TASK_START,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = Column.TASK_ID,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sort);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// Unlike the other three risk builders, this one leaves ShowReportSummary unset; its
		/// filter is the should-start-by one.
		/// </summary>
		public ReportBase Add_RiskShouldHaveStarted_Report()
		{
			SimpleReport.rpDefinition definition = default(SimpleReport.rpDefinition);
			definition.Name = Global.lang.ValueForKey("kFRMRep_ShouldHaveStartedTasks") + " (Risk)";
			definition.Period = rpDurationEnum.rpdEntireProject;
			definition.Count = 1;
			definition.Table = "Risk Report Table";
			definition.Filter = Global.lang.HPVDictionary["kFRMFilter_Filters_ShouldStartBy"].ToString();
			definition.Highlight = false;
			definition.ShowSummaryTasks = false;
			definition.GrayBands = false;
			SimpleReport.rpDetails details = default(SimpleReport.rpDetails);
			details.TaskNotes = true;
			details.TaskObjects = false;
			details.TaskPredecessors = false;
			details.TaskSuccessors = false;
			details.AssignmentNotes = false;
			details.AssignmentsSchedule = false;
			details.AssignmentCost = false;
			details.AssignmentsWork = false;
			details.BorderAroundDetails = false;
			details.GridlinesBetweenDetails = false;
			details.ShowTotals = false;
			Sort sort = new Sort
			{
				Sort_Criteria_1 = ParentFile.RiskManagement.RiskFieldId,
				Sort_Criteria_1_Ascending = false,
				Sort_Criteria_2 = Column.TASK_START,
				Sort_Criteria_2_Ascending = true,
				Sort_Criteria_3 = Column.TASK_ID,
				KeepOutlineStructure = false
			};
			SimpleReport simpleReport = new SimpleReport(m_ParentFile, m_ReportsPrintSettings, definition, details, sort);
			m_ReportsList.Add(simpleReport);
			return simpleReport;
		}

		/// <summary>
		/// A dedicated report type given only its name and Company; reached through GetReport, not
		/// Init.
		/// </summary>
		public ReportBase Add_CashFlow_Report()
		{
			CashFlowReport.rpDefinition definition = default(CashFlowReport.rpDefinition);
			definition.Name = Global.lang.HPVDictionary["kFRMRep_CashFlow"].ToString();
			definition.Company = m_ParentFile.ProjectHeader.Company;
			CashFlowReport cashFlowReport = new CashFlowReport(m_ParentFile, m_ReportsPrintSettings, definition);
			m_ReportsList.Add(cashFlowReport);
			return cashFlowReport;
		}

		/// <summary>
		/// Builds a two-chart burndown spanning the project's start to finish dates with no top
		/// section, the final null. Titles come from m_ParentFile.Lang, not Global.lang.
		/// </summary>
		public ReportBase Add_VisualReport_Burndown_Report()
		{
			VisualReport visualReport = new VisualReport(m_ParentFile, m_ParentFile.Lang.ValueForKey("kBurndownReport"), m_ReportsPrintSettings, new VisualReport.ChartInfo[2]
			{
				new VisualReport.ChartInfo
				{
					// Work values are taken as hours: FormatYValue turns 7.5 into
					// TimeSpan.FromHours(7.5), that is 7 h 30 min, and formats it through MPPWork;
					// the second chart prints whole task counts as plain numbers.
					Title = m_ParentFile.Lang.ValueForKey("kWorkBurndown"),
					Datasets = new VisualReport.ChartInfo.DatasetInfo[3]
					{
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.BaselineRemainingWork, Color.Blue),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.RemainingWork, Color.OrangeRed),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.ActualWork, Color.Gray)
					},
					FormatYValue = (float val) => new MPPWork(m_ParentFile, TimeSpan.FromHours(val)).ToString()
				},
				new VisualReport.ChartInfo
				{
					Title = m_ParentFile.Lang.ValueForKey("kTaskBurndown"),
					WholeNumbersOnly = true,
					Datasets = new VisualReport.ChartInfo.DatasetInfo[3]
					{
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.ActualTasks, Color.Gray),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.BaselineRemainingTasks, Color.Blue),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.RemainingTasks, Color.OrangeRed)
					},
					FormatYValue = (float val) => val.ToString()
				}
			}, m_ParentFile.ProjectHeader.StartDate, m_ParentFile.ProjectHeader.FinishDate, null);
			m_ReportsList.Add(visualReport);
			return visualReport;
		}

		/// <summary>
		/// Builds three charts over the project span (earned value costs, schedule and cost
		/// variance, and the two indices) with an SCurveTopSection passed as the top section.
		/// </summary>
		public ReportBase Add_VisualReport_SCurve_Report()
		{
			VisualReport visualReport = new VisualReport(m_ParentFile, m_ParentFile.Lang.ValueForKey("kSCurveReport"), m_ReportsPrintSettings, new VisualReport.ChartInfo[3]
			{
				new VisualReport.ChartInfo
				{
					// Cost values are cast from float to decimal before MPPCost formats them; the
					// variance chart formats through ToStringNegative instead of ToString, and the
					// indices chart prints the raw float.
					Title = m_ParentFile.Lang.ValueForKey("kEarnedValue"),
					Datasets = new VisualReport.ChartInfo.DatasetInfo[3]
					{
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.BCWPCost, Color.Blue),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.BCWSCost, Color.OrangeRed),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.ACWPCost, Color.Gray)
					},
					FormatYValue = (float val) => new MPPCost(m_ParentFile, (decimal)val).ToString()
				},
				new VisualReport.ChartInfo
				{
					Title = m_ParentFile.Lang.ValueForKey("kVariance"),
					Datasets = new VisualReport.ChartInfo.DatasetInfo[2]
					{
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.SVCost, Color.Blue),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.CVCost, Color.OrangeRed)
					},
					FormatYValue = (float val) => new MPPCost(m_ParentFile, (decimal)val).ToStringNegative()
				},
				new VisualReport.ChartInfo
				{
					Title = m_ParentFile.Lang.ValueForKey("kIndices"),
					Datasets = new VisualReport.ChartInfo.DatasetInfo[2]
					{
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.SPI, Color.Blue),
						new VisualReport.ChartInfo.DatasetInfo(TaskTimephasedFields.CPI, Color.OrangeRed)
					},
					FormatYValue = (float val) => val.ToString()
				}
			}, m_ParentFile.ProjectHeader.StartDate, m_ParentFile.ProjectHeader.FinishDate, new SCurveTopSection(m_ParentFile, 60f));
			// Like every Add_ method, the visual report is appended before it is returned.
			m_ReportsList.Add(visualReport);
			return visualReport;
		}

		/// <summary>
		/// Clears and drops ReportsList and both name tables but keeps the file and print settings;
		/// afterwards ReportsList is null, and GetReport, the Add_ methods and IsCustomizableReport
		/// reach null collections.
		/// </summary>
		public void Dispose()
		{
			m_ReportsList.Clear();
			m_ReportsList = null;
			ReportsNames.Clear();
			ReportsNames = null;
			ReportsKeys.Clear();
			ReportsKeys = null;
		}

		/// <summary>
		/// True when the name belongs to a custom report in the file, else when ReportsNames maps
		/// it to a kind in m_CustomizableStandardReports. Example: "Late Tasks" maps to LateTasks,
		/// which is listed, so true; the cash-flow name maps to CashFlow, which is not, so false.
		/// The name must be a custom report name or a ReportsNames key.
		/// </summary>
		public bool IsCustomizableReport(string reportName)
		{
			// Uses == here and Equals in GetReport(string); both are exact, case-sensitive string
			// comparisons, so the two lookups agree.
			if (ParentFile.CustomReports.Any((src.mpp.Report r) => r.Name == reportName))
			{
				return true;
			}
			if (CanBeCustomized((ReportsStandardEnum)ReportsNames[reportName]))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Plain membership test, a linear scan over the 23 entries of the fixed array.
		/// </summary>
		public bool CanBeCustomized(ReportsStandardEnum reportType)
		{
			if (m_CustomizableStandardReports.Contains(reportType))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the project filter that a built report names: the Filter text of a SimpleReport's
		/// or VisualTableReport's Definition, matched by exact name and by Type equal to the
		/// report's ReportClassType. Other report kinds, and no match, give null. Being static, it
		/// works on any report and any file passed in.
		/// </summary>
		public static ValdeTra.Mpp.Filter GetFilterForReport(ReportBase _Report, MPPFile mFile)
		{
			if (_Report is SimpleReport)
			{
				SimpleReport simpleReport = _Report as SimpleReport;
				if (simpleReport == null)
				{
					return null;
				}
				_ = simpleReport.Definition.Filter;
				foreach (ValdeTra.Mpp.Filter filter in mFile.Filters)
				{
					// Name and class type must both match, so a task filter and a resource filter
					// sharing a name stay apart; the first such filter in mFile.Filters wins.
					if (filter.Name == simpleReport.Definition.Filter && filter.Type == _Report.ReportClassType)
					{
						return filter;
					}
				}
			}
			else if (_Report is VisualTableReport)
			{
				// Same search as the SimpleReport branch, using the VisualTableReport's
				// Definition.Filter.
				VisualTableReport visualTableReport = _Report as VisualTableReport;
				if (visualTableReport == null)
				{
					return null;
				}
				_ = visualTableReport.Definition.Filter;
				foreach (ValdeTra.Mpp.Filter filter in mFile.Filters)
				{
					if (filter.Name == visualTableReport.Definition.Filter && filter.Type == _Report.ReportClassType)
					{
						return filter;
					}
				}
			}
			// Reached for report types other than the two table kinds, and when no filter matches.
			return null;
		}
	}
}
