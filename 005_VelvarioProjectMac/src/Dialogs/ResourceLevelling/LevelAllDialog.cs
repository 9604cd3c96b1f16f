/*
 * A modal dialog that levels resources either across the whole project or only over the tasks that
 * were selected when it was built. ShowDialog checks the document's right to resource levelling
 * and then runs a modal session for the window. Closing the window, by Cancel or by OK, ends that
 * session through WindowWillClose. On OK the chosen scope becomes LevelingOptions, which are
 * levelled on the MPPFile and logged in the file's activity history. The caller is then told, the
 * window closes, and the result is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    [Register("LevelAllDialog")]
    public class LevelAllDialog : NSWindowController
    {
        #region Private Variables
        private MPPFile _mppFile;
        private List<Task> _selectedTasks;
        private MyDocument _document;
        #endregion

        #region Public Variables
        /// <summary>
        /// Runs on OK after levelling and logging, before the window closes; when it is null,
        /// nobody is told.
        /// </summary>
        public Action OKButtonWasPressed;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public LevelAllDialog(NativeHandle handle) : base(handle)
        {
        }

        /// <summary>
        /// Without selected tasks only the entire project can be levelled.
        /// </summary>
        public LevelAllDialog(MPPFile mppFile, List<Task> selectedTasks, MyDocument myDocument) : base("LevelAllDialog")
        {
            _mppFile = mppFile;
            _selectedTasks = selectedTasks;
            _document = myDocument;
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LevelAllDialog(NSCoder coder) : base(coder)
        {
        }

        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Entire project is on by default, so OK always has a scope. The tasks choice can be
            // picked only when at least one task was passed in.
            entireProjectRadio.State = NSCellStateValue.On;
            selectedTasksRadio.Enabled = _selectedTasks != null && _selectedTasks.Count > 0;

            // Cancel only closes the window: nothing is levelled, and the close still ends the
            // modal session.
            cancelButton.Activated += (sender, e) => { this.Close(); };
            okButton.Activated += (sender, e) => { OkButtonPressed(); };
            helpButton.Activated += (sender, e) => { ResourceLevelingUtils.OpenHelpLink(); };
            SetLanguage();
        }

        /// <summary>
        /// Levels the chosen scope, records it, notifies the caller and closes; the result is shown
        /// after the window is gone.
        /// </summary>
        void OkButtonPressed()
        {
            // The scope comes from the radio state alone. When the entire-project radio is off,
            // the selected tasks are used, and AwakeFromNib allows that only when the list has
            // items.
            LevelingOptions options = entireProjectRadio.State == NSCellStateValue.On ? new LevelingOptions(_mppFile) : new LevelingOptions(_selectedTasks);
            LevelingResult result = _mppFile.LevelProject(options);
            // Task unique IDs are logged only for the SelectedTasks group; for any other group,
            // null is passed.
            _mppFile.UserActivityHistory.AddLevelAllActivity(options.Group,
                options.Group == LevelingOptions.LevelingGroup.SelectedTasks ? _selectedTasks.Select(task => task.UniqueID).ToList() : null);

            OKButtonWasPressed?.Invoke();
            // Closing ends the modal session, and the result is shown after this call, once this
            // window is already closed.
            this.Close();

            ResourceLevelingUtils.ShowLevelingResult(_mppFile, result);
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kResourceLveling_ResourceLeveling");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            okButton.Title = MyDocument.GetRibbonText("kOK");
            levelLabel.StringValue = MyDocument.GetRibbonText("kResourceLveling_LevelAll");
            entireProjectRadio.Title = MyDocument.GetRibbonText("kResourceLveling_EntireProject");
            selectedTasksRadio.Title = MyDocument.GetRibbonText("kResourceLveling_SelectedTasks");
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.MakeFirstResponder(Window.ContentView);
            Tracking.Track_DialogOpened(GetType().Name);
        }

        #region Modal Dialog Code
        public void ShowDialog()
        {
            // Without the resource-levelling right, the window never runs modally and nothing is
            // levelled.
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.resourceLeveling)) { return; }
            Window.Center();
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }
        #endregion

        #region Designer generated code
#pragma warning disable 0169
#pragma warning disable 0649
        [Outlet]
        AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        AppKit.NSTextField levelLabel { get; set; }

        [Outlet]
        AppKit.NSButton entireProjectRadio { get; set; }

        [Outlet]
        AppKit.NSButton helpButton { get; set; }

        [Outlet]
        AppKit.NSButton okButton { get; set; }

        [Outlet]
        AppKit.NSButton selectedTasksRadio { get; set; }

        [Action("radioButtonChanged:")]
        void radioButtonChanged(Foundation.NSObject sender)
        {
            // Keeps the two radios exclusive: the one that sent the action is set on and the other
            // is set off.
            entireProjectRadio.State = sender == entireProjectRadio ? NSCellStateValue.On : NSCellStateValue.Off;
            selectedTasksRadio.State = sender == selectedTasksRadio ? NSCellStateValue.On : NSCellStateValue.Off;
        }
#pragma warning restore 0169
#pragma warning restore 0649
        #endregion
    }
}
