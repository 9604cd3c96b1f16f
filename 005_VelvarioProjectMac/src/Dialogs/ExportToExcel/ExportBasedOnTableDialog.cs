/*
 * Shows a modal window that lists the task or resource tables of an MPP file and, on OK, passes
 * the chosen Table to the OkWasPressed callback. The constructor stores the file and the
 * task/resource choice, and AwakeFromNib sets the localized texts, wires the buttons and fills the
 * list from TablesDataSource. ShowDialog runs a modal session loop that WindowWillClose ends, so
 * OkWasPressed should be assigned before calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using static Velvario.ProjectMac.MoreTablesWindow;
using CoreGraphics;
using Tracking = ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
    [Register ("ExportBasedOnTableDialog")]
    public partial class ExportBasedOnTableDialog : NSWindowController
    {
		private MPPFile _file;
		/// <summary>
		/// True selects task tables and false selects resource tables; it drives both the list
		/// contents and the ResourceFlag test in GetSelectedTable.
		/// </summary>
		private bool _isForTasks;
		List<string> _tableNames = new List<string>();

        public ExportBasedOnTableDialog (MPPFile file, bool isForTasks) 
			: base("ExportBasedOnTableDialog")
        {
			_file = file;
			_isForTasks = isForTasks;
        }
        
        // Called when created from unmanaged code
        public ExportBasedOnTableDialog (NativeHandle handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public ExportBasedOnTableDialog (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

		public Action<Table> OkWasPressed;

		/// <summary>
		/// Shared between ShowDialog, which opens the session and loops while running is true, and
		/// WindowWillClose, which clears it.
		/// </summary>
		nint session;
		bool running;

        void Initialize ()
        {
        }

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(GetType().Name);
		}

		public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

			SetLanguage();
			SetButtonsActions();

			InitTablesList();
        }

		void InitTablesList()
		{
			tablesList.DataSource = new TablesDataSource(_file, _isForTasks);
			// Preselecting the first row lets OK return a table without the user clicking one.
			tablesList.SelectRow(0, false);
		}

		void SetLanguage()
		{
			Window.Title = AppDelegate.lang.ValueForKey("kExportExcel_SelectBaseTable");

			if (_isForTasks)
			{
				detailsLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_TaskTables");
			}
			else
			{
				detailsLabel.StringValue = AppDelegate.lang.ValueForKey("kExportExcel_ResourceTables");
			}

			okButton.Title = MyDocument.GetRibbonItemText("kOK", 15);
			cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
		}

		void SetButtonsActions()
		{
			cancelButton.Activated += (sender, e) =>
			{
				Close();
			};

			okButton.Activated += (sender, e) =>
			{
				// The callback fires before Close and is skipped when no handler is assigned; it
				// receives null when no row is selected or no table matches.
				OkWasPressed?.Invoke(GetSelectedTable());
				Close();
			};
		}

		Table GetSelectedTable()
		{
			if (tablesList.SelectedRow < 0)
				return null;
			var tableName = (tablesList.DataSource as TablesDataSource).tables[(int)tablesList.SelectedRow];
			// The match also requires ResourceFlag to equal !_isForTasks, so for task tables
			// (true) only entries with ResourceFlag false qualify.
			return _file.Tables.Find(t => ((Table)t).Name == tableName && ((Table)t).ResourceFlag == !_isForTasks) as Table;
		}

        public void ShowDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);

            nint result = (int)NSModalResponse.Continue;
            // Leaves once WindowWillClose clears running or RunModalSession returns anything other
            // than Continue.
            while (running && result == (int)NSModalResponse.Continue)
            {
                result = NSApplication.SharedApplication.RunModalSession(session);
                // Waits for run-loop input in the default mode before polling the session again.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            
            NSApplication.SharedApplication.EndModalSession(session);
        }
        
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }
	}
}
