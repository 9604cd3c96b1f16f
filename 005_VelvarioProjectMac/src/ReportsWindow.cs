using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using CylaNex;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Lists the classic reports of one group of the Reports menu; the chosen report is printed
	/// through its renderer, or exported.
	/// </summary>
	[Register("ReportsWindow")]
	public class ReportsWindow : NSWindowController
	{
		protected MyDocument _document;
		protected List<ReportsStandardEnum> _reports = new List<ReportsStandardEnum>();
		readonly bool _selectProjectStatus;

		static readonly Dictionary<rpGroups, ReportsStandardEnum[]> GroupReports = new Dictionary<rpGroups, ReportsStandardEnum[]> {
			{ rpGroups.rpgOverview, new[] { ReportsStandardEnum.ProjectSummary, ReportsStandardEnum.TopLevelTasks, ReportsStandardEnum.CriticalTasks, ReportsStandardEnum.Milestones, ReportsStandardEnum.WorkingDays, ReportsStandardEnum.ProjectStatus } },
			{ rpGroups.rpgCurrentActivities, new[] { ReportsStandardEnum.UnstartedTasks, ReportsStandardEnum.TasksStartingSoon, ReportsStandardEnum.TasksInProgress, ReportsStandardEnum.CompletedTasks, ReportsStandardEnum.ShouldHaveStartedTasks, ReportsStandardEnum.SlippingTasks, ReportsStandardEnum.LateTasks } },
			{ rpGroups.rpgCosts, new[] { ReportsStandardEnum.CashFlow, ReportsStandardEnum.BudgetReport, ReportsStandardEnum.OverbudgetTasks, ReportsStandardEnum.OverbudgetResources, ReportsStandardEnum.EarnedValue } },
			{ rpGroups.rpgAssignments, new[] { ReportsStandardEnum.WhoDoesWhat, ReportsStandardEnum.WhoDoesWhatWhen, ReportsStandardEnum.ToDoList, ReportsStandardEnum.OverallocatedResource } },
			{ rpGroups.rpgWorkload, new[] { ReportsStandardEnum.TaskUsage, ReportsStandardEnum.ResourceUsage } },
			{ rpGroups.rpgCustom, new[] { ReportsStandardEnum.Task, ReportsStandardEnum.Resource, ReportsStandardEnum.ResourceMaterial, ReportsStandardEnum.ResourceWork, ReportsStandardEnum.TaskUsage, ReportsStandardEnum.ResourceUsage } },
			{ rpGroups.rpgRisk, new[] { ReportsStandardEnum.RiskOverview, ReportsStandardEnum.RiskUnstarted, ReportsStandardEnum.RiskShouldHaveStarted, ReportsStandardEnum.RiskCompleted } },
			{ rpGroups.rpgVisualReports, new[] { ReportsStandardEnum.VR_Burndown, ReportsStandardEnum.VR_SCurve } },
			{ rpGroups.rpgProjectStatus, new[] { ReportsStandardEnum.ProjectStatus } },
		};

		public ReportsWindow(MyDocument document, rpGroups group, bool selectProjectStatus) : base("ReportsWindow")
		{
			_document = document;
			_reports.AddRange(GroupReports[group]);
			_selectProjectStatus = selectProjectStatus;
		}

		// Called when created from unmanaged code
		public ReportsWindow(NativeHandle handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ReportsWindow(NSCoder coder) : base(coder)
		{
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(GetType().Name);

			Window.Title = MyDocument.GetRibbonItemText("kReports", 15);
			selectButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
			cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);

			var names = _reports.Select(r => _document.m_Reports.ReportsKeys[r]?.ToString() ?? r.ToString()).ToArray();
			listView.DataSource = new ReportsDataSource(names);
			listView.ReloadData();
			var selected = _selectProjectStatus ? _reports.IndexOf(ReportsStandardEnum.ProjectStatus) : 0;
			if (_reports.Count > 0)
				listView.SelectRow(Math.Max(selected, 0), false);

			exportButton.Title = MyDocument.GetRibbonItemText("kExport", 15);
			listView.DoubleClick += (s, e) => PrintSelectedReport();
			selectButton.Activated += (s, e) => PrintSelectedReport();
			exportButton.Activated += (s, e) => ExportSelectedReport();
			cancelButton.Activated += (s, e) => Close();
		}

		public void showDialog()
		{
			if (_document?.m_Reports == null)
				return;
			Window.Center();
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		/// <summary>
		/// An empty project has nothing to print: the user is told so and the window stays open.
		/// </summary>
		void PrintSelectedReport()
		{
			var row = (int)listView.SelectedRow;
			if (row < 0 || row >= _reports.Count)
				return;
			if (AppDelegate.IsEmptyProject(_document.mppFile))
			{
				new NSAlert { AlertStyle = NSAlertStyle.Warning, MessageText = MyDocument.GetRibbonItemText("kFRMMain_MessageNoDataPrint").Replace("\\n", "\n") }.RunModal();
				return;
			}
			var report = _document.m_Reports.GetReport(_reports[row]);
			var renderer = report == null ? null : ReportRenderer.DispatchReportRenderer(report);
			if (renderer == null || !AskFilterValues(report))
				return;
			Close();
			NSPrintOperation.FromView(renderer, renderer.printInfo).RunOperation();
		}

		/// <summary>
		/// The chosen report is saved in the format picked among those its renderer writes.
		/// </summary>
		void ExportSelectedReport()
		{
			// Exports need an editor's licence, as the File menu's exports do.
			if (AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
			{
				AppDelegate.Instance.ShowEditorRequiredOrGetStartedDialog();
				return;
			}
			var row = (int)listView.SelectedRow;
			if (row < 0 || row >= _reports.Count)
				return;
			var report = _document.m_Reports.GetReport(_reports[row]);
			var renderer = report == null ? null : ReportRenderer.GetReportForExport(report);
			if (renderer == null || !AskFilterValues(report))
				return;
			var types = new List<string>();
			if (renderer.CanExportPDF)
				types.Add("PDF");
			if (renderer.CanExportCSV)
				types.Add("CSV");
			if (renderer.CanExportXML)
				types.Add("XML");
			_document._report = report;
			new ChooseReportExportType(types) { OkWasPressed = type => _document.SaveAs(type, MyDocument.GetRibbonItemText("kExport", 15), true) }.showDialog();
		}

		/// <summary>
		/// The values the report's filter asks for (the filter it lists its rows with: the project's,
		/// else the global template's), asked as the Filter ribbon asks them, and the report's rows
		/// listed again with them; false when cancelled.
		/// </summary>
		bool AskFilterValues(ReportBase report)
		{
			var simple = report as SimpleReport;
			if (simple == null)
				return true;
			if (!_document.ShowFilterValuesDialogIfNcessary(ReportBase.WithGlobal<ValdeTra.Mpp.Filter>(_document.mppFile, f => f.Filters)
				.FirstOrDefault(f => f.Name == simple.Definition.Filter && f.Type == simple.ReportClassType)))
				return false;
			simple.Init();
			return true;
		}

		[Outlet]
		protected NSTableView listView { get; set; }

		[Outlet]
		protected NSButton exportButton { get; set; }

		[Outlet]
		protected NSButton selectButton { get; set; }

		[Outlet]
		protected NSButton cancelButton { get; set; }

		sealed class ReportsDataSource : NSTableViewDataSource
		{
			readonly string[] _names;

			public ReportsDataSource(string[] names)
			{
				_names = names;
			}

			public override nint GetRowCount(NSTableView tableView) => _names.Length;

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => new NSString(_names[(int)row]);
		}
	}

	/// <summary>
	/// The Custom reports of the Reports menu: the task and resource reports a user adapts.
	/// </summary>
	[Register("MoreReportsWindow")]
	public class MoreReportsWindow : ReportsWindow
	{
		public MoreReportsWindow(MyDocument document) : base(document, rpGroups.rpgCustom, false)
		{
		}
	}
}
