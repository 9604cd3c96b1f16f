/*
 * Shows a modal dialog that clears resource levelling, either for the whole project or for a given
 * set of tasks. The caller builds it with the project file, the selected tasks (or null) and the
 * document, then calls ShowDialog. ShowDialog returns at once when the document's rights check for
 * resource levelling fails; otherwise it runs a modal session until the window closes. On OK the
 * chosen scope is cleared on the project file and recorded in its activity history,
 * OKButtonWasPressed is raised and the window closes, and closing ends the modal loop through
 * windowWillClose.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using System.Linq;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    /// <summary>
    /// NSButton that also holds a resource list node in Node; both constructors pass straight to
    /// the base button.
    /// </summary>
    public class ButtonAndResourceNode
    : NSButton
    {

        public ButtonAndResourceNode() : base () { }
        public ButtonAndResourceNode(CoreGraphics.CGRect rect) : base(rect) { }

        public ResourcesListNode Node { get; set; }

    }

    [Register("ClearLevellingDialog")]
    public class ClearLevellingDialog : NSWindowController
    {
        #region Private Variables
        /// <summary>
        /// Project, task list and document are set only by the three-argument constructor; the
        /// handle and coder constructors leave them null, so OK and ShowDialog rely on that
        /// constructor.
        /// </summary>
        private MPPFile _mppFile;
        private List<Task> _selectedTasks;
        private MyDocument _document;
        #endregion

        #region Public Variables
        /// <summary>
        /// Raised after the levelling has been cleared and recorded, just before the window closes;
        /// Cancel does not raise it.
        /// </summary>
        public Action OKButtonWasPressed;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public ClearLevellingDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        public ClearLevellingDialog(MPPFile mppFile, List<Task> selectedTasks, MyDocument myDocument) : base("ClearLevellingDialog")
        {
            _mppFile = mppFile;
            _selectedTasks = selectedTasks;
            _document = myDocument;
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ClearLevellingDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            InitControlsState();
            AddButtonActions();
            SetLanguage();
        }

        /// <summary>
        /// The whole project is the default scope; with no task list the selected-tasks option is
        /// disabled, so the user cannot pick the task scope.
        /// </summary>
        void InitControlsState()
        {
            entireProjectRadio.State = NSCellStateValue.On;

            if (_selectedTasks == null) 
            {
                selectedTasksRadio.Enabled = false;
            }
        }

        void AddButtonActions()
        {
            cancelButton.Activated += (sender, e) => { this.Close(); };
            okButton.Activated += (sender, e) => { OkButtonPressed(); };
            helpButton.Activated += (sender, e) => { ResourceLevelingUtils.OpenHelpLink(); };
        }

        /// <summary>
        /// Any state of the project radio other than On is taken as the selected-tasks scope. The
        /// activity record gets null IDs for the whole project and the tasks' unique IDs otherwise.
        /// </summary>
        void OkButtonPressed()
        {
            if (entireProjectRadio.State == NSCellStateValue.On)
            {
                _mppFile.LevelClear(new LevelingOptions(_mppFile));
                _mppFile.UserActivityHistory.AddClearLevelingActivity(LevelingOptions.LevelingGroup.EntireProject, null);
            }
            else
            {
                _mppFile.LevelClear(new LevelingOptions(_selectedTasks));
                _mppFile.UserActivityHistory.AddClearLevelingActivity(LevelingOptions.LevelingGroup.SelectedTasks, GetSelectedTasksIds());
            }

            OKButtonWasPressed?.Invoke();

            this.Close();
        }

        /// <summary>
        /// Unique IDs in the order of the selected-task list; called only from the task-scope
        /// branch, where the list must be non-null.
        /// </summary>
        List<int> GetSelectedTasksIds()
        {
            return _selectedTasks.Select(task => task.UniqueID).ToList();
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kResourceLveling_ResourceLeveling");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            clearLevelLabel.StringValue = MyDocument.GetRibbonText("kResourceLveling_ClearLeveling_Clear");
            entireProjectRadio.Title = MyDocument.GetRibbonText("kResourceLveling_EntireProject");
            selectedTasksRadio.Title = MyDocument.GetRibbonText("kResourceLveling_SelectedTasks");
        }

        /// <summary>
        /// Gives keyboard focus to the content view rather than to a control, then logs the opening
        /// under the class name.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.MakeFirstResponder(Window.ContentView);
            Tracking.Track_DialogOpened(GetType().Name);
        }

        #region Modal Dialog Code 
        private nint session;
        private bool running;

        public void ShowDialog()
        {
            // When the rights check fails the method returns before any session starts, so the
            // window is never shown.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.resourceLeveling)) { return; }
            Window.Center();
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);

            var result = NSRunResponse.Continues;

            // The loop continues while the window is open or the session still answers Continues;
            // both must change before the session is ended. Each pass runs the session once and
            // then runs the current run loop in default mode.
            while (running || result == NSRunResponse.Continues)
            {
                // idle processing
                result = (NSRunResponse)(long)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Runs as the window closes, after OK or Cancel alike: clears the flag that keeps
            // ShowDialog looping and asks the application to stop the modal run.
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        #endregion
        #region Designer generated code ////////////////////////////////////////////////////////////////////////////////// 
#pragma warning disable 0169
#pragma warning disable 0649
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField clearLevelLabel { get; set; }

        [Outlet]
		AppKit.NSButton entireProjectRadio { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton selectedTasksRadio { get; set; }

		[Action ("radioButtonChanged:")]
		void radioButtonChanged (Foundation.NSObject sender)
		{
		}

		/// <summary>
		/// Disposes each outlet and sets it to null, skipping any that are already null.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (clearLevelLabel != null) {
				clearLevelLabel.Dispose ();
				clearLevelLabel = null;
			}
			if (entireProjectRadio != null) {
				entireProjectRadio.Dispose ();
				entireProjectRadio = null;
			}
			if (selectedTasksRadio != null) {
				selectedTasksRadio.Dispose ();
				selectedTasksRadio = null;
			}
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}
		}
#pragma warning restore 0169
#pragma warning restore 0649
		#endregion
	}
}
