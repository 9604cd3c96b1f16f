/*
 * Updates task progress or reschedules tasks of an MPP project against a chosen date, either for
 * the whole project or for the tasks selected in the active view. Show builds the dialog, suspends
 * the current screen's events and blocks in ShowDialog's modal loop. Afterwards it refills and
 * refreshes the active view, but only if ProjectUpdated was set. WindowDidLoad seeds both date
 * editors and clicks the default options so that their handlers set up the enabled states. The
 * option handlers keep the radio groups exclusive by switching the sibling buttons off themselves.
 * OK collects the tasks, the action, the split flag and the date, and passes them to
 * ProjectUpdate.UpdateProject.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.ProjectUpdate;
using ValdeTra.src.schedule.ProjectUpdate.Models;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using AlveTra;
using System;
using System.Collections.Generic;
using System.Linq;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.UpdateProject
{
    [Register("UpdateProjectDialog")]
    public partial class UpdateProjectDialog : NSWindowController, IAttachedMpp
    {
        // Stores the identifier of the current modal session.
        nint m_Session;

        // Indicates whether our application is running in modal mode.
        bool m_Running;

        /// <summary>
        /// The project being updated. It is passed to UpdateProject and later used by Show to
        /// refill the view.
        /// </summary>
        public MPPFile MppFile { get; private set; }
        /// <summary>
        /// True only after UpdateProject returns a non-null result. Show reads it to decide whether
        /// to refill the view.
        /// </summary>
        public bool ProjectUpdated { get; private set; }

        public UpdateProjectDialog(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public UpdateProjectDialog(NSCoder coder) : base(coder)
        {
        }

        public UpdateProjectDialog(MPPFile projectFile) : base("UpdateProjectDialog")
        {
            MppFile = projectFile;
        }

        // AwakeFromNib is called after the NIB is loaded.
        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
            SetLanguage();
            SetEvents();
        }

        private void SetLanguage()
        {
            var lang = AppDelegate.lang;
            Window.Title = lang.ValueForKey("kUpdateProject_Title");
            rbUpdateWork.Title = lang.ValueForKey("kUpdateProject_UpdateWork") + ":";
            rbUpdate0to100.Title = lang.ValueForKey("kUpdateProject_0to100");
            rbUpdate0or100.Title = lang.ValueForKey("kUpdateProject_0or100");
            rbReschedule.Title = lang.ValueForKey("kUpdateProject_Reschedule") + ":";
            cbSplitInProgress.Title = lang.ValueForKey("kUpdateProject_SplitInProgress");
            labelFor.StringValue = lang.ValueForKey("kUpdateProject_For") + ":";
            rbEntireProject.Title = lang.ValueForKey("kUpdateProject_EntireProject");
            rbSelectedTasks.Title = lang.ValueForKey("kUpdateProject_SelectedTasks");
            btnHelp.Title = MyDocument.GetRibbonText("kHelp");
            btnOk.Title = MyDocument.GetRibbonText("kOK");
            btnCancel.Title = MyDocument.GetRibbonText("kCancel");
        }

        private void SetEvents()
        {
            rbUpdateWork.Activated += RbUpdateWork_Activated;
            rbUpdate0to100.Activated += RbUpdate0to100_Activated;
            rbUpdate0or100.Activated += RbUpdate0or100_Activated;
            rbReschedule.Activated += RbReschedule_Activated;
            rbEntireProject.Activated += RbEntireProject_Activated;
            rbSelectedTasks.Activated += RbSelectedTasks_Activated;
            btnHelp.Activated += BtnHelp_Activated;
            btnOk.Activated += BtnOk_Activated;
            btnCancel.Activated += BtnCancel_Activated;
        }

        /// <summary>
        /// Switches to update-work mode. Reschedule is turned off by hand, the work sub-options and
        /// the update date are enabled, and the reschedule-only controls are disabled.
        /// </summary>
        private void RbUpdateWork_Activated(object sender, EventArgs e)
        {
            rbReschedule.State = NSCellStateValue.Off;
            rbUpdate0to100.Enabled = true;
            rbUpdate0or100.Enabled = true;
            dpUpdateDate.Enabled = true;

            cbSplitInProgress.Enabled = false;
            dpRescheduleDate.Enabled = false;
        }

        /// <summary>
        /// Choosing a sub-option also turns its parent option on without running the parent's
        /// handler. The sub-options are disabled in reschedule mode, so they can only be clicked
        /// once update-work mode has already set the enabled states.
        /// </summary>
        private void RbUpdate0to100_Activated(object sender, EventArgs e)
        {
            rbUpdateWork.State = NSCellStateValue.On;
            rbUpdate0or100.State = NSCellStateValue.Off;
        }

        private void RbUpdate0or100_Activated(object sender, EventArgs e)
        {
            rbUpdateWork.State = NSCellStateValue.On;
            rbUpdate0to100.State = NSCellStateValue.Off;
        }

        /// <summary>
        /// The mirror of RbUpdateWork_Activated: update-work controls are disabled and the split
        /// checkbox and reschedule date are enabled.
        /// </summary>
        private void RbReschedule_Activated(object sender, EventArgs e)
        {
            rbUpdateWork.State = NSCellStateValue.Off;
            rbUpdate0to100.Enabled = false;
            rbUpdate0or100.Enabled = false;
            dpUpdateDate.Enabled = false;

            cbSplitInProgress.Enabled = true;
            dpRescheduleDate.Enabled = true;
        }

        private void RbEntireProject_Activated(object sender, EventArgs e)
        {
            rbSelectedTasks.State = NSCellStateValue.Off;
        }

        private void RbSelectedTasks_Activated(object sender, EventArgs e)
        {
            rbEntireProject.State = NSCellStateValue.Off;
        }

        private void BtnHelp_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.WindowName.UpdateTasks));
        }

        private void BtnOk_Activated(object sender, EventArgs e)
        {
            var tasks = GetSelectedTasks();
            var action = GetProjectUpdateAction();
            // The split flag counts only in reschedule mode. A checkbox left checked after
            // switching to update-work mode is disabled but keeps its state, and it is ignored
            // here.
            var splitInProgress = rbReschedule.State == NSCellStateValue.On && cbSplitInProgress.State == NSCellStateValue.On;
            var date = GetUpdateDate();

            // Only the selected-tasks scope is checked for subproject tasks. If any selected task
            // belongs to a subproject, a message is shown and the dialog closes with
            // ProjectUpdated false and nothing updated.
            if (rbSelectedTasks.State == NSCellStateValue.On)
            {
                if (tasks.Any(t => t.IsSubprojectTask))
                {
                    MyDocument.CurrentDocument?.ShowCannotEditSubprojectTask();
                    ProjectUpdated = false;
                    Close();
                    return;
                }
            }

            // The last argument is true when the whole project is the scope.
            var result = ProjectUpdate.UpdateProject(MppFile, tasks, date, action, splitInProgress, rbEntireProject.State == NSCellStateValue.On);
            // A null result leaves ProjectUpdated false, so Show skips the refill, and the dialog
            // still closes.
            if (result != null)
            {
                // If any task's result is ShouldHaveConstraints, one warning is shown modally over
                // the dialog before it closes.
                if (result.TaskUpdateResults.Any(r => r.Result == TaskUpdateResults.ShouldHaveConstraints))
                {
                    var alert = new NSAlert() { MessageText = AppDelegate.lang.ValueForKey("kUpdateProject_ConstraintsWarning") };
                    alert.RunModal();
                }
                // Marks the document as changed so the edit is not lost.
                Global.app.changesWereMade = true;
                ProjectUpdated = true;
            }
            Close();
        }

        private void BtnCancel_Activated(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Collects Task instances from either the whole project or the active view's selection and
        /// skips any other item type. If neither scope is on, the result is an empty array.
        /// </summary>
        private Task[] GetSelectedTasks()
        {
            var tasks = new List<Task>();

            if (rbEntireProject.State == NSCellStateValue.On)
            {
                foreach (var o in (List<object>)MppFile.AllTasks)
                    if (o is Task)
                    {
                        tasks.Add((Task)o);
                    }
            }
            else if (rbSelectedTasks.State == NSCellStateValue.On)
            {
                foreach (var o in (List<object>)Global.app.activeView.GetSelectedItems())
                    if (o is Task)
                    {
                        tasks.Add((Task)o);
                    }
            }

            return tasks.ToArray();
        }

        /// <summary>
        /// Reads the editor that matches the current mode. If the project's default date format
        /// shows no time, DateUtil adds the project's default time of day, so a date-only entry
        /// still gets a time.
        /// </summary>
        private DateTime GetUpdateDate()
        {
            DateTime date;
            if (rbReschedule.State == NSCellStateValue.On)
            {
                date = dpRescheduleDate.GetRightDateValue();
            }
            else
            {
                date = dpUpdateDate.GetRightDateValue();
            }

            // The default format is found by indexing Patterns with OptionsViewDate.Default.
            if (!((DateFormat)MppFile.OptionsViewDate.Patterns[MppFile.OptionsViewDate.Default]).HasTime)
            {
                date = DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, date, false);
            }

            return date;
        }

        /// <summary>
        /// Update work with 0-or-100 gives Update0Or100, update work otherwise gives Update0To100,
        /// and Reschedule gives Reschedule. If no mode is on, it falls back to Update0To100.
        /// </summary>
        private ProjectUpdateActions GetProjectUpdateAction()
        {
            if (rbUpdateWork.State == NSCellStateValue.On)
            {
                if (rbUpdate0or100.State == NSCellStateValue.On)
                {
                    return ProjectUpdateActions.Update0Or100;
                }
                else
                {
                    return ProjectUpdateActions.Update0To100;
                }
            }
            else if (rbReschedule.State == NSCellStateValue.On)
            {
                return ProjectUpdateActions.Reschedule;
            }
            else
            {
                return ProjectUpdateActions.Update0To100;
            }
        }

        /// <summary>
        /// Binds an editor to its value, its field type and the project. Text is set only for
        /// non-null data, so a null value leaves the editor's text as it is.
        /// </summary>
        private void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool forDuration = false, bool displayNoneAsOption = false)
        {
            fieldEditor.mppData = mppData;
            fieldEditor.mppDataType = type;
            fieldEditor.parentFile = MppFile;
            fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
            if (mppData != null)
            {
                fieldEditor.SetText(mppData.ToString());
            }
            fieldEditor.allowKeyboardForLists = true;
            fieldEditor.IsPlaceHolderShown = false;
            fieldEditor.TextColor = NSColor.Black;
            fieldEditor.isEditable = true;
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.Center();

            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);

            // A StatusDate of MinValue means no status date is set. Both editors then fall back to
            // the date part of CurrentDate plus the default time of day.
            if (MppFile.ProjectHeader.StatusDate != DateTime.MinValue)
            {
                InitMppFieldEditor(dpUpdateDate, new MPPDate(MppFile, MppFile.ProjectHeader.StatusDate), MPPFieldType.MPPDate);
                InitMppFieldEditor(dpRescheduleDate, new MPPDate(MppFile, MppFile.ProjectHeader.StatusDate), MPPFieldType.MPPDate);
            }
            else
            {
                var today = MppFile.ProjectHeader.CurrentDate.Date;
                today = DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, today, false);
                InitMppFieldEditor(dpUpdateDate, new MPPDate(MppFile, today), MPPFieldType.MPPDate);
                InitMppFieldEditor(dpRescheduleDate, new MPPDate(MppFile, today), MPPFieldType.MPPDate);
            }

            // PerformClick runs the same handlers as a user's click. Update work is clicked first
            // so that its sub-options are enabled before 0-to-100 is clicked, and the scope
            // defaults to the entire project.
            rbUpdateWork.PerformClick(this);
            rbUpdate0to100.PerformClick(this);
            rbEntireProject.PerformClick(this);
        }

        public void ShowDialog()
        {
            m_Running = true;
            m_Session = NSApplication.SharedApplication.BeginModalSession(Window);

            var response = (int)NSModalResponse.Continue;
            Window.Center();
            // Runs the same loop as NotesDialog.ShowDialog. It blocks until WindowWillClose calls
            // StopModal.
            while (m_Running && response == (int)NSModalResponse.Continue)
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(m_Session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(m_Session);
        }


        /// <summary>
        /// The window closes on OK, on Cancel and on the close button, so every way out stops the
        /// modal session.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        public static void Show(MPPFile projectFile)
        {
            // The using block disposes the controller once the result has been read.
            using (var dlg = new UpdateProjectDialog(projectFile))
            {
                var currentDoc = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
                var currentScreen = currentDoc?.CurrentScreen as INewScreen;
                // The current screen's events are suspended while the dialog runs and restored
                // afterwards. If there is no current document, or its screen is not an INewScreen,
                // this step is skipped.
                currentScreen?.DisableEvents();

                dlg.ShowDialog();

                currentScreen?.EnableEvents();

                // The active view is refilled with its current view name and redrawn only after a
                // successful update.
                if (dlg.ProjectUpdated)
                {
                    Global.app.SwitchFill = true;
                    Global.app.activeView.Fill(dlg.MppFile, Global.app.activeView.View.Name);
                    Global.app.activeView.RefreshScreen(true);
                }
            }
        }
    }
}
