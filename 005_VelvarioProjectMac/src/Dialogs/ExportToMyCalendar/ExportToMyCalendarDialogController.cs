/*
 * Collects calendar-export options from a modal window and passes the chosen tasks and settings to
 * EventsDialogController. The constructor keeps the document, and AwakeFromNib localizes the texts
 * and wires the buttons only when the static FeatureAvailable flag is true. On OK, the handler
 * reads the reminder offset and the three include checkboxes. It then builds the task list from
 * the project, the active view or the grid selection, drops null tasks and applies the milestone
 * or future-task criterion. Finally it closes this window and opens the events dialog. ShowDialog
 * and WindowWillClose share _session and _running to run and end the modal loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;
using SolroTro.Funks;
using Mpp = ValdeTra.Mpp;
using Tracking = ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac.Dialogs.ExportToMyCalendar
{
    [Register ("ExportToMyCalendarDialogController")]
    public partial class ExportToMyCalendarDialogController : NSWindowController
    {
		MyDocument _document;
		/// <summary>
		/// Static, so it governs every instance; while it is false, AwakeFromNib returns early and
		/// no texts or button handlers are set.
		/// </summary>
		public static bool FeatureAvailable = false;

		nint _session;
		bool _running = false;

		public ExportToMyCalendarDialogController (MyDocument document) : base ("ExportToMyCalendarDialog")
        {
			_document = document;
        }

		#region Constructors

		// Called when created from unmanaged code
		public ExportToMyCalendarDialogController (NativeHandle handle) : base (handle)
		{
			
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ExportToMyCalendarDialogController (NSCoder coder) : base (coder)
		{ }

		public ExportToMyCalendarDialogController () : base ("ExportToMyCalendarDialog")
		{ }

		#endregion

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			Tracking.Track_DialogOpened(GetType().Name);
		}

		public override void AwakeFromNib ()
        {
			base.AwakeFromNib();
			if (!FeatureAvailable)
			{
				return;
			}

			SetLanguage();
			SetActions();
		}

		void SetLanguage()
		{
			Window.Title = MyDocument.GetRibbonText("kFile_ExportToCalendar");

			reminderLabel.StringValue = MyDocument.GetRibbonText("kInfo_Notification_Alert");
			detailsLabel.StringValue = MyDocument.GetRibbonText("kInfo_Notification_Details");

			beforeRadio.Title = MyDocument.GetRibbonText("kInfo_Notification_Before");
			startRadio.Title = MyDocument.GetRibbonText("kInfo_Notification_Start");
			noneRadio.Title = MyDocument.GetRibbonText("kTimescaleLabel_None");

			taskNamesCheckBox.Title = MyDocument.GetRibbonText("kTaskFieldColumn_Name");
			notesCheckBox.Title = MyDocument.GetRibbonText("kTask_TaskNotes");
			resourceNamesCheckBox.Title = MyDocument.GetRibbonText("kInsertColumn_ResourceNames");

			itemsLabel.StringValue = MyDocument.GetRibbonText("kFile_ExportToCalendar_Items");

			projectRadio.Title = MyDocument.GetRibbonText("kProject");
			viewRadio.Title = MyDocument.GetRibbonText("kView");
			selectedRadio.Title = MyDocument.GetRibbonText("kFile_ExportToCalendar_Selected");

			criteriaLabel.StringValue = MyDocument.GetRibbonText("kFile_ExportToCalendar_Criteria");

			criteriaRadio.Title = MyDocument.GetRibbonText("kFile_ExportToCalendar_NoCriteria");
			milestoneRadio.Title = MyDocument.GetRibbonText("kFile_ExportToCalendar_Milestones");
			futureRadio.Title = MyDocument.GetRibbonText("kFile_ExportToCalendar_Future");

			okButton.Title = MyDocument.GetRibbonText("kOK");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
			helpBtn.Title = MyDocument.GetRibbonText("kHelp");
		}

		void SetActions()
		{
			cancelButton.Activated += (sender, e) =>
			{
				Close();
			};

			okButton.Activated += (sender, e) =>
			{
				// collect items

				var mpp = _document.mppFile;

				TimeSpan offset;
				// Start gives a zero offset and before gives -15 minutes; any other state, such as
				// the none radio, yields TimeSpan.MinValue.
				if (startRadio.State == NSCellStateValue.On)
				{
					offset = TimeSpan.Zero;
				} else if (beforeRadio.State == NSCellStateValue.On)
				{
					offset = TimeSpan.FromMinutes(-15);
				}
				else
				{
					offset = TimeSpan.MinValue;
				}

				bool taskNamesChecked = taskNamesCheckBox.State == NSCellStateValue.On;
				bool notesChecked = notesCheckBox.State == NSCellStateValue.On;
				bool resourceNamesChecked = resourceNamesCheckBox.State == NSCellStateValue.On;

				// The three source checks are separate ifs, not else-if, so if more than one radio
				// were on, the last one would win; with none on, the list stays empty.
				var tasks = new List<Mpp.Task>();
				if (projectRadio.State == NSCellStateValue.On)
				{
					tasks = mpp.GetAllTasks().Cast<Mpp.Task>().ToList();
				}
				if (viewRadio.State == NSCellStateValue.On)
				{
					tasks = mpp.ActiveViewData.AllTasks.Cast<Mpp.Task>().ToList();
				}
				if (selectedRadio.State == NSCellStateValue.On)
				{
					tasks = _document.CurrentScreen.gridView.GetSelectedItems().Cast<Mpp.Task>().ToList();
				}

				// Null placeholder tasks are removed before the criteria filters read Milestone or
				// Status.
				tasks = tasks.Where(t => !t.IsNull).ToList();

				if (milestoneRadio.State == NSCellStateValue.On)
				{
					// Milestone and Status are null-checked, so a task with no value is excluded
					// rather than causing a failure.
					tasks = tasks.Where(t => t.Milestone != null && t.Milestone.Bool).ToList();
				}
				if (futureRadio.State == NSCellStateValue.On)
				{
					tasks = tasks.Where(t => t.Status != null && t.Status.StatusType == Mpp.MPPStatusTypeEnum.FUTURE_TASK).ToList();
				}

				// done with window
				Close();

				// Close has already run, so this window's modal loop is told to stop before the
				// events dialog starts its own modal session.
				var window = new EventsDialogController(mpp, tasks, offset, taskNamesChecked, notesChecked, resourceNamesChecked);
				window.ShowDialog();
			};

			helpBtn.Activated += (sender, e) =>
			{
				// Opens the help link that ExternalFunkLinkBuilder returns for the fixed id.
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(352));
			};
		}

		partial void CriteriaChanged(NSObject sender)
		{
		}

		partial void ItemsChanged(NSObject sender)
		{
		}

		partial void ReminderChanged(NSObject sender)
		{
		}

		public void ShowDialog()
        {
            _running = true;
            _session = NSApplication.SharedApplication.BeginModalSession(Window);

            nint result = (int)NSModalResponse.Continue;
            // The loop runs while _running is true and RunModalSession keeps returning Continue. Any
            // other response, or WindowWillClose, ends it.
            while (_running && result == (int)NSModalResponse.Continue)
            {
                result = NSApplication.SharedApplication.RunModalSession(_session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(_session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Stopping the modal run and clearing _running ends the loop in ShowDialog, which then
            // calls EndModalSession.
            NSApplication.SharedApplication.StopModal();
            _running = false;
        }

		//strongly typed window accessor
		public new ExportToMyCalendarDialog Window
		{
			get
			{
				// Casts the base window; if the XIB's window is not an ExportToMyCalendarDialog,
				// the cast throws InvalidCastException.
				return (ExportToMyCalendarDialog)base.Window;
			}
		}
	}
}
