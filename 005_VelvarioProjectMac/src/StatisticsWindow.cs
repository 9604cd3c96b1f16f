/*
 * Shows a modal statistics window for one task of an MPP file, the task with unique ID 0.
 * AwakeFromNib reads that task's dates, durations, work, costs and percentages, turns each into a
 * string, and fills two read-only tables and two text fields. Each table gets a data source
 * holding a list of row items. It also gets a delegate that shares that same list and builds a
 * text-field cell for each column by matching the column title. The MPPFile constructor must be
 * used, since AwakeFromNib dereferences _mppFile. showDialog then blocks until windowWillClose:
 * stops the modal session.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("StatisticsWindow")]
	public class StatisticsWindow : NSWindowController
	{
		/// <summary>
		/// This is the project file whose task with unique ID 0 supplies every value shown. Only
		/// the MPPFile constructor sets it, so with the other constructors it is still null when
		/// AwakeFromNib reads it.
		/// </summary>
		MPPFile _mppFile;

		#region Constructor

		public StatisticsWindow () : base("StatisticsWindow")
		{
		}

		public StatisticsWindow (MPPFile mppFile) : base("StatisticsWindow")
		{
			_mppFile = mppFile;
		}

		public StatisticsWindow (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public StatisticsWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#endregion

		#region public void showDialog()
		/// <summary>
		/// RunModalForWindow blocks here until StopModal is called from WindowWillClose. Its return
		/// code is discarded.
		/// </summary>
		public void showDialog()
		{
			_ = NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);  // hide window
		}
		#endregion

		#region do something when the window has closed
		/// <summary>
		/// when the window has been closed,
		/// don't wait for more inputs
		/// </summary>
		/// <param name="notification">Notification.</param>
		[Export ("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Ending the modal session here is what lets RunModalForWindow in showDialog return.
			// Without it the application would stay in the modal loop after the window closes.
			NSApplication.SharedApplication.StopModal();
		}
		#endregion

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			// Reports the opening under the class name "StatisticsWindow".
			Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Close button
			closeButton.Activated += (sender, e) =>
			{
				// Close leads to WindowWillClose, which stops the modal loop begun in showDialog.
				this.Close();
			};

			startFinishTable.AllowsEmptySelection = true;
			durationWorkCostTable.AllowsEmptySelection = true;

			// The unique ID is fixed at 0, so the window always reports on that one task of the
			// file.
			Task task = _mppFile.getTaskByUniqueID (0);

			// With no such task the method returns before any title is localized and before either
			// table gets a data source or delegate. The window then keeps its nib texts and the
			// tables stay empty.
			if (task == null) {
				return;
			}

			var lang = AppDelegate.lang;

			Window.Title = MyDocument.GetRibbonText ("kFile_Statistics");
			this.closeButton.Title = MyDocument.GetRibbonText ("kFile_Close");
			this.percentCombpleteBox.Title = MyDocument.GetRibbonText ("kFRMTaskInfo_Gen_PercCompl");
			this.durationLabel.StringValue = MyDocument.GetRibbonText ("kFRMFormViews_Controls_Duration");
			this.workLabel.StringValue = MyDocument.GetRibbonText ("kFRMStatistics_Work");

			// data for start/finish table
			var startFinishDataSource = new StartFinishDataSource ();

			// Row 0 holds the column headings as data, with an empty Type cell. The delegates
			// center this row and right-align all later rows.
			startFinishDataSource.Items.Add (new StartFinishItem ("", MyDocument.GetRibbonText("kTaskFieldColumn_Start"), MyDocument.GetRibbonText("kTaskFieldColumn_Finish")));
			startFinishDataSource.Items.Add (new StartFinishItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Current"), task.Start.ToString (), task.Finish.ToString ()));
			// A null baseline start or finish is shown as "NA".
			startFinishDataSource.Items.Add (new StartFinishItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Baseline"), task.BaselineStart != null ? task.BaselineStart.ToString() : "NA", task.BaselineFinish != null ? task.BaselineFinish.ToString() : "NA"));
			startFinishDataSource.Items.Add (new StartFinishItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Actual"), task.ActualStart.ToString(), task.ActualFinish.ToString()));
			// Null variances likewise show as "NA".
			startFinishDataSource.Items.Add (new StartFinishItem (MyDocument.GetRibbonText ("kTable_Variance"), task.StartVariance != null ? task.StartVariance.ToString() : "NA", task.FinishVariance != null ? task.FinishVariance.ToString() : "NA"));

			startFinishTable.DataSource = startFinishDataSource;
			// The delegate gets the same data source instance, so the Items it reads by row index
			// match the rows counted by GetRowCount.
			startFinishTable.Delegate = new StartFinishTableDelegate (startFinishDataSource);

			// data for Duration/Work/Cost table
			var durationWorkCostDataSource = new DurationWorkCostDataSource ();

			durationWorkCostDataSource.Items.Add (new DurationWorkCostItem ("", MyDocument.GetRibbonText("kTaskFieldColumn_Duration"), MyDocument.GetRibbonText("kFRMFormViews_ListColumn_Work"), MyDocument.GetRibbonText("kFRMFormViews_ListColumn_Cost")));
			durationWorkCostDataSource.Items.Add (new DurationWorkCostItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Current"), task.Duration.ToString(), task.Work.ToString(), task.Cost.ToString()));
			// Unlike the date table, a null baseline duration, work or cost is shown as "0" rather
			// than "NA".
			durationWorkCostDataSource.Items.Add (new DurationWorkCostItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Baseline"), task.BaselineDuration != null ? task.BaselineDuration.ToString() : "0", task.BaselineWork != null ? task.BaselineWork.ToString() : "0", task.BaselineCost != null ? task.BaselineCost.ToString() : "0"));
			durationWorkCostDataSource.Items.Add (new DurationWorkCostItem (MyDocument.GetRibbonText ("kFRMFormViews_Controls_Actual"), task.ActualDuration.ToString(), task.ActualWork.ToString(), task.ActualCost.ToString()));
			durationWorkCostDataSource.Items.Add (new DurationWorkCostItem (MyDocument.GetRibbonText ("kFRMStatistics_Remaining"), task.RemainingDuration.ToString(), task.RemainingWork.ToString(), task.RemainingCost.ToString()));

			durationWorkCostTable.DataSource = durationWorkCostDataSource;
			durationWorkCostTable.Delegate = new DurationWorkCostTableDelegate (durationWorkCostDataSource);

			// Percentages are shown as plain ToString text, with no percent sign added here.
			this.durationPercentComplete.StringValue = task.PercentComplete.ToString ();
			this.workPercentComplete.StringValue = task.PercentWorkComplete.ToString ();
		}

		#region outlets
		[Outlet]
		NSButton closeButton { get; set; }

		[Outlet]
		NSTextField durationLabel { get; set; }

		[Outlet]
		NSTextField durationPercentComplete { get; set; }

		[Outlet]
		NSTableView durationWorkCostTable { get; set; }

		[Outlet]
		NSBox percentCombpleteBox { get; set; }

		[Outlet]
		NSTableView startFinishTable { get; set; }

		[Outlet]
		NSTextField workLabel { get; set; }

		[Outlet]
		NSTextField workPercentComplete { get; set; }

		/// <summary>
		/// Disposes each outlet's managed wrapper and nulls the property, so a repeated call skips
		/// it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (closeButton != null) {
				closeButton.Dispose ();
				closeButton = null;
			}

			if (durationPercentComplete != null) {
				durationPercentComplete.Dispose ();
				durationPercentComplete = null;
			}

			if (durationWorkCostTable != null) {
				durationWorkCostTable.Dispose ();
				durationWorkCostTable = null;
			}

			if (startFinishTable != null) {
				startFinishTable.Dispose ();
				startFinishTable = null;
			}

			if (workPercentComplete != null) {
				workPercentComplete.Dispose ();
				workPercentComplete = null;
			}

			if (durationLabel != null) {
				durationLabel.Dispose ();
				durationLabel = null;
			}

			if (percentCombpleteBox != null) {
				percentCombpleteBox.Dispose ();
				percentCombpleteBox = null;
			}

			if (workLabel != null) {
				workLabel.Dispose ();
				workLabel = null;
			}
		}
		#endregion

		#region helper classes
		/// <summary>
		/// One row of the duration/work/cost grid. All four fields are display strings already
		/// formatted by AwakeFromNib, and Type holds the row label.
		/// </summary>
		public class DurationWorkCostItem
		{
			public DurationWorkCostItem()
			{

			}

			public String Type { get; set; }
			public String Duration { get; set; }
			public String Work { get; set; }
			public String Cost { get; set; }

			public DurationWorkCostItem (String type, String duration, String work, String cost)
			{
				this.Type = type;
				this.Duration = duration;
				this.Work = work;
				this.Cost = cost;
			}
		}

		public class DurationWorkCostDataSource : NSTableViewDataSource
		{
			/// <summary>
			/// AwakeFromNib fills this list in display order, and the list index is the table row
			/// index. The delegate reads this same list.
			/// </summary>
			public List<DurationWorkCostItem> Items = new List<DurationWorkCostItem>();

			public DurationWorkCostDataSource() { }
			/// <summary>
			/// The row count comes straight from Items, so the table shows five rows once
			/// AwakeFromNib has added them.
			/// </summary>
			public override nint GetRowCount (NSTableView tableView) => Items.Count;
		}

		public class DurationWorkCostTableDelegate : NSTableViewDelegate
		{
			private const string CellIdentifier = "DurationWorkCostCell";
			private DurationWorkCostDataSource DataSource;
			public DurationWorkCostTableDelegate(DurationWorkCostDataSource dataSource) 
			{
				DataSource = dataSource;
			}

			/// <summary>
			/// Reuses a cell registered under CellIdentifier when the table has one. Otherwise it
			/// creates a borderless, non-editable, non-selectable text field with a clear
			/// background and tags it with that identifier so later calls can reuse it.
			/// </summary>
			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = (NSTextField)tableView.MakeView (CellIdentifier, this);

				if (view == null) {
					view = new NSTextField ();
					view.Identifier = CellIdentifier;
					view.BackgroundColor = NSColor.Clear;
					view.Bordered = false;
					view.Selectable = false;
					view.Editable = false;
				}

				// Row 0 is the heading row and is centered, while data rows are right-aligned.
				if (row == 0) {
					view.Alignment = NSTextAlignment.Center;
				} else {
					view.Alignment = NSTextAlignment.Right;
				}

				// Columns are told apart by their Title text, so the nib titles must be exactly
				// "Type", "Duration", "Work" and "Cost". A column with any other title gets its
				// view back without new text. Type cells are left-aligned in every row, overriding
				// the alignment chosen above. For example, row 2's Type cell "Baseline" is
				// left-aligned while its Duration cell is right-aligned.
				if (tableColumn.Title == "Type") {
					view.Alignment = NSTextAlignment.Left;
					view.StringValue = DataSource.Items [(int)row].Type;
				} else if (tableColumn.Title == "Duration") {
					view.StringValue = DataSource.Items [(int)row].Duration;
				} else if (tableColumn.Title == "Work") {
					view.StringValue = DataSource.Items [(int)row].Work;
				} else if (tableColumn.Title == "Cost") {
					view.StringValue = DataSource.Items [(int)row].Cost;
				}

				return view;
			}

			/// <summary>
			/// Returning false blocks every selection change, so clicks never highlight a row.
			/// </summary>
			public override bool SelectionShouldChange (NSTableView tableView)
			{
				return false;
			}
		}

		public class StartFinishItem
		{
			public StartFinishItem()
			{

			}

			public String Type { get; set; }
			public String Start { get; set; }
			public String Finish { get; set; }

			public StartFinishItem (String type, String start, String finish)
			{
				this.Type = type;
				this.Start = start;
				this.Finish = finish;
			}
		}

		public class StartFinishDataSource : NSTableViewDataSource
		{
			public List<StartFinishItem> Items = new List<StartFinishItem>();

			public StartFinishDataSource() { }
			public override nint GetRowCount (NSTableView tableView) => Items.Count;
		}


		public class StartFinishTableDelegate : NSTableViewDelegate
		{
			private const string CellIdentifier = "StartFinishCell";
			private StartFinishDataSource DataSource;
			public StartFinishTableDelegate(StartFinishDataSource dataSource) 
			{
				DataSource = dataSource;
			}

			/// <summary>
			/// Follows the same cell reuse and alignment rules as DurationWorkCostTableDelegate,
			/// but matches only the "Type", "Start" and "Finish" column titles.
			/// </summary>
			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = (NSTextField)tableView.MakeView (CellIdentifier, this);

				if (view == null) {
					view = new NSTextField ();
					view.Identifier = CellIdentifier;
					view.BackgroundColor = NSColor.Clear;
					view.Bordered = false;
					view.Selectable = false;
					view.Editable = false;
				}

				if (row == 0) {
					view.Alignment = NSTextAlignment.Center;
				} else {
					view.Alignment = NSTextAlignment.Right;
				}

				if (tableColumn.Title == "Type") {
					view.Alignment = NSTextAlignment.Left;
					view.StringValue = DataSource.Items [(int)row].Type;
				} else if (tableColumn.Title == "Start") {
					view.StringValue = DataSource.Items [(int)row].Start;
				} else if (tableColumn.Title == "Finish") {
					view.StringValue = DataSource.Items [(int)row].Finish;
				}

				return view;
			}

			public override bool SelectionShouldChange (NSTableView tableView)
			{
				return false;
			}
		}
		#endregion
	}
}
