/*
 * Collects a name, start date and finish date in a modal window and appends one new task to the
 * file's active view. The caller passes in the file and an optional start date, then calls
 * showDialog, which blocks until the window closes. AwakeFromNib fills both date editors,
 * localises the labels and wires the buttons. OK creates the task, writes its fields with undo
 * registration paused, closes the window, and leaves the task in NewTask.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
    [Register("EnhancedCalendarAddTask")]
    public partial class EnhancedCalendarAddTask : NSWindowController
    {
        private MPPFile _file;
        private DateTime? _start;
        /// <summary>
        /// Stays null when the dialog is cancelled, so a caller can test it to learn whether a task
        /// was added.
        /// </summary>
        public Task NewTask;
        #region Constructors

		// Called when created from unmanaged code
        public EnhancedCalendarAddTask (NativeHandle handle) : base (handle)
        {
			Initialize();
        }
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EnhancedCalendarAddTask (NSCoder coder) : base (coder)
        {
            Initialize();
        }

		// Call to load from the XIB/NIB file
		public EnhancedCalendarAddTask() : base ("EnhancedCalendarAddTask")
        {
        }

        /// <summary>
        /// The file must be set here, because AwakeFromNib and OK both read it; a null start makes
        /// both dates default to today.
        /// </summary>
        public EnhancedCalendarAddTask(MPPFile file, DateTime? start = null) : base("EnhancedCalendarAddTask")
        {
            _file = file;
            _start = start;

        }
		
		// Shared initialization code
		void Initialize ()
        {
        }
		
		#endregion

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Tracking.Track_DialogOpened(GetType().Name);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Both editors start on the same day, so an untouched dialog yields a task that starts
            // and finishes on that date.
            var dateTime = _start ?? DateTime.Today;
            InitMppFieldEditor(startDateFieldEditor, new MPPDate(_file, dateTime), MPPFieldType.MPPDate);
            InitMppFieldEditor(finishDateFieldEditor, new MPPDate(_file, dateTime), MPPFieldType.MPPDate);
            SetLanguage();
            okButton.Activated += (sender, e) => OKButton_Click();
            cancelButton.Activated += (sender, e) => Close();
        }

        /// <summary>
        /// The editor's text is set only when a value is given; for null it is left as it was.
        /// </summary>
        void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool displayNoneAsOption = false)
        {
            fieldEditor.mppData = mppData;
            fieldEditor.mppDataType = type;
            fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
            fieldEditor.parentFile = _file;

            if (mppData != null)
                fieldEditor.SetText(mppData.ToString());
            fieldEditor.allowKeyboardForLists = true;
            fieldEditor.IsPlaceHolderShown = false;
        }
        void OKButton_Click()
        {
            // Inserting at the index equal to the task count puts the new task after every
            // existing one. The insert runs before registering is paused, so only the later field
            // writes are kept out of the undo history.
            NewTask = _file.ActiveViewData.InsertTask(_file.ActiveViewData.AllTasks.Count);

            // The previous flag is saved and restored rather than reset to false, so an outer
            // pause stays in effect.
            var isRegisteringPaused = _file.undoManager.IsRegisteringPaused;
            _file.undoManager.IsRegisteringPaused = true;

            if (nameField.StringValue.Length == 0)
                NewTask.SetField((int)ColumnID.Name, "<New Task>");
            else
                NewTask.SetField((int)ColumnID.Name, nameField.StringValue);
            // If a date fails to be read or written, an alert shows the error message. The task
            // already exists with its name set, and the dialog still closes.
            try
            {

                NewTask.SetField((int)ColumnID.Start, startDateFieldEditor.GetRightDateValue().ToLongDateString());
                NewTask.SetField((int)ColumnID.Finish, finishDateFieldEditor.GetRightDateValue().ToLongDateString());

            }
            catch (Exception ex)
            {
                var alert = new NSAlert() { InformativeText = ex.Message , AlertStyle = NSAlertStyle.Critical };
                alert.AddButton("OK");
                alert.RunModal();
            }
            _file.undoManager.IsRegisteringPaused = isRegisteringPaused;

            Close();
        }
        public void showDialog()
        {
            // Blocks here until WindowWillClose calls StopModal, then hides the window.
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);

        }
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Have the modal session stop.
            NSApplication.SharedApplication.StopModal();
        }
        void SetLanguage()
        {
            okButton.Title = MyDocument.GetRibbonText("kOK");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");

            nameLabel.StringValue = MyDocument.GetRibbonText("kProjectsExplorer_Name");
            startLabel.StringValue = MyDocument.GetRibbonText("kTaskFieldColumn_Start");
            finishLabel.StringValue = MyDocument.GetRibbonText("kTaskFieldColumn_Finish");

            Window.Title = MyDocument.GetRibbonText("kIOSAddTask");
        }
    }
}
