using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using CoreGraphics;
using ValdeTra.Mpp;
using System.Collections.Generic;
using ValdeTra.src.support.Tracking;
using System;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.ExportToMyCalendar
{
    [Register("EventsDialog")]
	public class EventsDialog : AppKit.NSWindow
	{
        public EventsDialog(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public EventsDialog(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }


    [Register("EventsDialogController")]
    public class EventsDialogController : NSWindowController
    {
        private TimeSpan reminder;
        private bool includeName;
        private bool includeNotes;
        private bool includeResources;
        private MPPFile file;

        private EventsTableDataSource DataSource { get; set; }
        public List<Task> events = new List<Task>();
        public EventsDialogController(MPPFile _file, List<Task> list, TimeSpan _reminder, bool _name, bool _notes, bool _res) : base("EventsDialog") 
        {
            file = _file;
            events = list;
            reminder = _reminder;
            includeName = _name;
            includeNotes = _notes;
            includeResources = _res;
        }

        #region Constructors

        // Called when created from unmanaged code
        public EventsDialogController(NativeHandle handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EventsDialogController(NSCoder coder) : base(coder)
		{
		}

		// Call to load from the XIB/NIB file
		public EventsDialogController() : base("EventsDialog")
		{
		}

		// Strongly typed window accessor
		public new EventsDialog Window
		{
			get { return (EventsDialog)base.Window; }
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();

            SetEvents();

            DataSource = new EventsTableDataSource();
            DataSource.events = events;
            eventsTable.DataSource = DataSource;
            eventsTable.Delegate = new EventsTableDelegate(DataSource, reminder);

        }

        void SetLanguage() {
            Window.Title = MyDocument.GetRibbonText("kInfo_Events");
            infoLabel.StringValue = MyDocument.GetRibbonText("kInfo_Events_Description");


            okButton.Title = MyDocument.GetRibbonText("kOK");

            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
        }

        void SetEvents() {
            cancelButton.Activated += (sender, e) =>
            {
                Close();
            };

            okButton.Activated += (sender, e) => {
                var selectedTasks = GetSelectedTasks();
                if (selectedTasks.Count > 0) {
                    AppDelegate.OpenCalendar(file.GetCalendarStream(selectedTasks, reminder, true, includeName, includeNotes, includeResources));
                }
                Close();
            };
        }

        public List<Task> GetSelectedTasks()
        {
            List<Task> list = new List<Task>();
            for (int row = 0; row < eventsTable.RowCount; row++) 
            {
                var cellView = (EventCellView)eventsTable.GetView(0, row, true);
                if (cellView.IsSelected)
                {
                    list.Add(cellView.Task);
                }
            }
            return list;
        }

        // MODAL

        #region Modal

        public void ShowDialog()
        {
            _running = true;

            _session = NSApplication.SharedApplication.BeginModalSession(Window);

            var button = (int)NSModalResponse.Continue;
            while (_running && button == (int)NSModalResponse.Continue)
            {
                button = (int)NSApplication.SharedApplication.RunModalSession(_session);

                // Run the main loop for a while
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(_session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
            _running = false;
        }

        private nint _session;
        private bool _running;

        #endregion

        [Outlet]
        private NSButton cancelButton { get; set; }

        [Outlet]
        private NSTableView eventsTable { get; set; }

        [Outlet]
        private NSTextField infoLabel { get; set; }

        [Outlet]
        private NSButton okButton { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (eventsTable != null)
            {
                eventsTable.Dispose();
                eventsTable = null;
            }

            if (infoLabel != null)
            {
                infoLabel.Dispose();
                infoLabel = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }
        }
    }

    [Register("ExportToMyCalendarDialog")]
    public class ExportToMyCalendarDialog : NSWindow
    {
        public ExportToMyCalendarDialog(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ExportToMyCalendarDialog(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }
}
