/*
 * Shows a modal window where the user edits progress values for the tasks selected in the active
 * view: percent complete, actual and remaining duration, actual start and finish, and notes. It
 * then applies them through ProjectUpdate.UpdateTasks. The constructor takes the selection once.
 * awakeFromNib sets the texts and button handlers, and WindowDidLoad fills the editors and only
 * then subscribes their change events. Each change handler copies an editor's text into the shared
 * UpdateTasksModel, and OK re-reads every editor before the update runs. Show runs the modal loop
 * and refreshes the current document when TasksWereUpdated is set.
 */
using System;
using ObjCRuntime;
using Foundation;
using AppKit;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.schedule.ProjectUpdate;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.ProjectUpdate.Models;
using AlveTra;
using System.Collections.Generic;
using SolroTro.Funks;
using ValdeTra.src.util;

namespace Velvario.ProjectMac.Dialogs.UpdateProject
{
	/// <summary>
	/// Register maps this class to the Objective-C name "UpdateTasksDialog", so the nib's
	/// controller object resolves to it.
	/// </summary>
	[Register("UpdateTasksDialog")]
	public class UpdateTasksDialog : NSWindowController, IAttachedMpp
    {
        /// <summary>
        /// Modal session handle from BeginModalSession; ShowDialog uses the same value to run and
        /// then end the session.
        /// </summary>
        nint m_Session;
        /// <summary>
        /// The modal loop in ShowDialog keeps going only while this is true and the session keeps
        /// answering Continue.
        /// </summary>
        bool m_Running;

        public MPPFile MppFile { get; private set; }

        /// <summary>
        /// Set by OK when UpdateTasks returns true, or by the Notes button when the text changed;
        /// Show reads it to decide whether to refresh.
        /// </summary>
        public bool TasksWereUpdated { get; private set; }

        /// <summary>
        /// The empty initializer means the nib-based constructors leave a non-null, empty array,
        /// which every handler treats as no selection.
        /// </summary>
        readonly Task[] m_SelectedTasks = new Task[]{};
        /// <summary>
        /// Shared collector of string values: the editor change handlers, the Notes handler and OK
        /// all write into this one instance before it is passed to UpdateTasks.
        /// </summary>
        readonly UpdateTasksModel m_UpdateModel = new UpdateTasksModel();

		/// <summary>
		/// Used when wrapping an existing native object; no state is set, so MppFile stays null and
		/// the selection stays empty.
		/// </summary>
		public UpdateTasksDialog(NativeHandle handle) : base(handle)
		{
		}

        [Export("initWithCoder:")]
        public UpdateTasksDialog(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// base(string) loads the nib named "UpdateTasksDialog". The selection is read once here,
        /// so later selection changes in the view don't reach this dialog.
        /// </summary>
        public UpdateTasksDialog(MPPFile projectFile) : base("UpdateTasksDialog")
        {
            MppFile = projectFile;

            m_SelectedTasks = GetSelectedTasks();
        }

		/// <summary>
		/// Outlets are connected by the time this runs, so labels and button handlers can be set on
		/// them.
		/// </summary>
		[Export("awakeFromNib")]
        public void AwakeFromNib()
		{
			SetLanguage();
			SetEvents();
		}

		void SetLanguage()
        {
            // Field labels get a colon appended, while window and box titles are used as returned.
            var lang = AppDelegate.lang;

            Window.Title = lang.ValueForKey("kUpdateTasks_Title");

            labelName.StringValue = lang.ValueForKey("kFRMTaskInfo_Name");
            labelDuration.StringValue = lang.ValueForKey("kFRMTaskInfo_Duration");
            labelPercentComplete.StringValue = (lang.ValueForKey("TASK_PERCENT_COMPLETE")) + ":";
            labelActualDuration.StringValue = (lang.ValueForKey("TASK_ACTUAL_DURATION", 10)) + ":";
            labelRemainingDuration.StringValue = (lang.ValueForKey("TASK_REMAINING_DURATION", 13)) + ":";
            boxActual.Title = lang.ValueForKey("kUpdateTasks_Actual");
            boxCurrent.Title = lang.ValueForKey("kUpdateTasks_Current");
            labelActualStart.StringValue = (lang.ValueForKey("TASK_START")) + ":";
            labelFinish.StringValue = (lang.ValueForKey("TASK_FINISH")) + ":";
            labelCurrentStart.StringValue = (lang.ValueForKey("TASK_START")) + ":";
            labelCurrentFinish.StringValue = (lang.ValueForKey("TASK_FINISH")) + ":";

            // Button titles come from the ribbon text table rather than from lang, and the Notes
            // button gets an ellipsis.
            btnHelp.Title = MyDocument.GetRibbonText("kHelp");
            btnNotes.Title = MyDocument.GetRibbonText("kFRMTaskInfo_Notes") + "...";
            btnOk.Title = MyDocument.GetRibbonText("kOK");
            btnCancel.Title = MyDocument.GetRibbonText("kCancel");
        }

        void SetEvents()
        {
            btnHelp.Activated += BtnHelp_Activated;
            btnNotes.Activated += BtnNotes_Activated;
            btnOk.Activated += BtnOk_Activated;
            btnCancel.Activated += BtnCancel_Activated;
        }

        void BtnHelp_Activated(object sender, EventArgs e)
        {
            // Opens the link that ExternalFunkLinkBuilder builds from the fixed id passed here.
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(394));
        }

        void BtnNotes_Activated(object sender, EventArgs e)
        {
            // Notes work only for exactly one task, because the dialog is seeded from that task's
            // text; SetValues also disables the button otherwise.
            if (m_SelectedTasks.Length != 1)
            {
                return;
            }

            // The using block disposes the notes dialog after its modal run ends and its NotesText
            // has been read.
            using (var dlg = new NotesDialog(m_SelectedTasks[0].NotesText))
            {
                dlg.ShowDialog();

                // Only changed notes are written into the model. TasksWereUpdated is set here
                // regardless of whether OK is pressed later.
                if (dlg.NotesChanged)
                {
                    m_UpdateModel.Notes = dlg.NotesText;

                    TasksWereUpdated = true;
                }
            }
        }

		void BtnOk_Activated(object sender, EventArgs e)
        {
            // With no tasks selected, OK returns without closing, so the window stays open.
            if (m_SelectedTasks.Length == 0)
            {
                return;
            }

            // Every editor is re-read into the model, so text that never raised a change event is
            // still captured. The date handlers skip empty text, while the percent and duration
            // handlers store even an empty string.
            ActualStart_DatePickerValueChanged();
            ActualFinish_DatePickerValueChanged();

            PercentComplete_StepperValueChanged();
            ActualDuration_StepperValueChanged();
            RemainingDuration_StepperValueChanged();

            // UpdateTasks applies the one model to all selected tasks. A true result marks
            // app-wide changes and the dialog flag, and the window closes either way.
            if (ProjectUpdate.UpdateTasks(MppFile, m_SelectedTasks, m_UpdateModel))
            {
                Global.app.changesWereMade = true;
                TasksWereUpdated = true;
            }

            Close();
        }
    
        void BtnCancel_Activated(object sender, EventArgs e)
        {
            Close();
        }

		/// <summary>
		/// The selection is cast directly to List&lt;object&gt;, so any other return type throws
		/// InvalidCastException. Items that aren't Task or have IsNull set are dropped, and an
		/// empty selection yields an empty array.
		/// </summary>
		public static Task[] GetSelectedTasks()
        {
            var tasks = new List<Task>();

            var selected = (List<object>)Global.app.activeView.GetSelectedItems();
            foreach (var obj in selected)
            {
                if (obj is Task task && !task.IsNull)
                {
                    tasks.Add((Task)obj);
                }
            }

            return tasks.ToArray();
        }

        public override void WindowDidLoad()
        {
            // The window is centred here and again in ShowDialog.
            base.WindowDidLoad();

            Window.Center();

            Tracking.Track_DialogOpened(GetType().Name);

            // The change handlers are attached only after SetValues, so any change raised while
            // filling the editors doesn't reach the model.
            SetValues();

            percentComplete.StepperValueChanged += PercentComplete_StepperValueChanged;
            actualDuration.StepperValueChanged += ActualDuration_StepperValueChanged;
            remainingDuration.StepperValueChanged += RemainingDuration_StepperValueChanged;
            actualStart.DatePickerValueChanged += ActualStart_DatePickerValueChanged;
            actualFinish.DatePickerValueChanged += ActualFinish_DatePickerValueChanged;
        }

		
        void PercentComplete_StepperValueChanged()
        {
            // Stores the editor's displayed text as-is. This handler and the four below it are
            // also called directly from OK.
            m_UpdateModel.PercentComplete = percentComplete.StringValue;
        }

        void ActualDuration_StepperValueChanged()
        {
            m_UpdateModel.ActualDuration = actualDuration.StringValue;
        }

        void RemainingDuration_StepperValueChanged()
        {
            m_UpdateModel.RemainingDuration = remainingDuration.StringValue;
        }

        void ActualStart_DatePickerValueChanged()
        {
            // An empty date editor means no actual date, so the model keeps its previous value
            // instead of receiving an empty string.
            if (!string.IsNullOrEmpty(actualStart.GetRightStringValue()))
            {
                m_UpdateModel.ActualStart = actualStart.GetRightStringValue();
            }
        }

        void ActualFinish_DatePickerValueChanged()
        {
            if (!string.IsNullOrEmpty(actualFinish.GetRightStringValue()))
            {
                m_UpdateModel.ActualFinish = actualFinish.GetRightStringValue();
            }
        }

        /// <summary>
        /// Exactly one task is prefilled from that task. With zero or several tasks, every field is
        /// blanked so no single task's values are shown for all of them.
        /// </summary>
        void SetValues()
		{
            if (m_SelectedTasks.Length == 1)
            {
                var task = m_SelectedTasks[0];

                tbName.StringValue = task.Name;
                tbDuration.StringValue = $"{task.Duration}";

                // The (int) cast truncates a fractional percent complete, for example 45.9 becomes
                // 45.
                InitMppFieldEditor(percentComplete, new MPPPercent(MppFile, (int)task.PercentComplete), MPPFieldType.MPPPercent);
                InitMppFieldEditor(actualDuration, new MPPDuration(MppFile, task.ActualDuration), MPPFieldType.MPPDuration, true);
                InitMppFieldEditor(remainingDuration, new MPPDuration(MppFile, task.RemainingDuration), MPPFieldType.MPPDuration, true);

                var today = DateTime.Today.Date;

                // A date part equal to DateTime.MinValue means no actual start is recorded. The
                // editor still gets a real date (today at the file's default start time) so it has
                // a value to work from, but its text is then cleared so it shows blank.
                var actualStartScheduled = task.ActualStart.Date != DateTime.MinValue;
                var actualStartDate = actualStartScheduled
                                      ? task.ActualStart.Date
                                      : DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, today, false);
                InitMppFieldEditor(actualStart, new MPPDate(MppFile, actualStartDate), MPPFieldType.MPPDate, displayNoneAsOption: true);
                if (!actualStartScheduled)
                {
                    actualStart.SetText(string.Empty);
                }

                // Same as actual start, but uses the end-of-day default (true flag) and marks the
                // editor as a finish date.
                var actualFinishScheduled = task.ActualFinish.Date != DateTime.MinValue;
                var actualFinishDate = actualFinishScheduled
                                        ? task.ActualFinish.Date
                                        : DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, today, true);
                InitMppFieldEditor(actualFinish, new MPPDate(MppFile, actualFinishDate), MPPFieldType.MPPDate, displayNoneAsOption: true, isForFinishDate: true);
                if (!actualFinishScheduled)
                {
                    actualFinish.SetText(string.Empty);
                }

                tbCurrentStart.StringValue = $"{task.Start}";
                tbCurrentFinish.StringValue = $"{task.Finish}";
                btnNotes.Enabled = true;

                // A null Summary counts as not a summary. For summary tasks, all five editors are
                // disabled while Notes stays enabled, so OK sends the unchanged prefilled values.
                if (task.Summary?.Bool ?? false)
                {
                    percentComplete.Enabled = false;
                    actualDuration.Enabled = false;
                    remainingDuration.Enabled = false;
                    actualStart.Enabled = false;
                    actualFinish.Enabled = false;
                }
            }
            else
            {
                tbName.StringValue = string.Empty;
                tbDuration.StringValue = string.Empty;

                // Each editor still needs a typed value, so it is seeded with zero and then
                // blanked. On OK the empty percent and duration texts are stored as empty strings,
                // while empty dates leave the model untouched.
                InitMppFieldEditor(percentComplete, new MPPPercent(MppFile, 0), MPPFieldType.MPPPercent);
                percentComplete.SetText(string.Empty);

                InitMppFieldEditor(actualDuration, new MPPDuration(MppFile, TimeSpan.Zero), MPPFieldType.MPPDuration, true);
                actualDuration.SetText(string.Empty);

                InitMppFieldEditor(remainingDuration, new MPPDuration(MppFile, TimeSpan.Zero), MPPFieldType.MPPDuration, true);
                remainingDuration.SetText(string.Empty);

                var today = DateTime.Today.Date;
                // Today at the file's default start and end times gives the date editors a
                // starting value even though their text is cleared.
                var todayStartDate = DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, today, false);
                var todayFinishDate = DateUtil.AddDefaultStartOrEndTimeOfDay(MppFile, today, true);

                InitMppFieldEditor(actualStart, new MPPDate(MppFile, todayStartDate), MPPFieldType.MPPDate, displayNoneAsOption: true);
                actualStart.SetText(string.Empty);

                InitMppFieldEditor(actualFinish, new MPPDate(MppFile, todayFinishDate), MPPFieldType.MPPDate, displayNoneAsOption: true, isForFinishDate: true);
                actualFinish.SetText(string.Empty);

                tbCurrentStart.StringValue = string.Empty;
                tbCurrentFinish.StringValue = string.Empty;
                btnNotes.Enabled = false;
            }
        }

        /// <summary>
        /// Binds the editor to this file and a typed value, shows that value's text when it is
        /// non-null, and makes it editable with black text and no placeholder. Callers that want a
        /// blank field call SetText(string.Empty) afterwards, because this method writes the
        /// value's text.
        /// </summary>
        void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool forDuration = false, bool displayNoneAsOption = false, bool isForFinishDate = false)
        {
            fieldEditor.mppData = mppData;
            fieldEditor.mppDataType = type;
            fieldEditor.parentFile = MppFile;
            fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
            if (mppData != null)
            {
                fieldEditor.SetText($"{mppData}");
            }

            fieldEditor.allowKeyboardForLists = true;
            fieldEditor.IsPlaceHolderShown = false;
            fieldEditor.TextColor = NSColor.Black;
            fieldEditor.isEditable = true;
            fieldEditor.IsForFinishDate = isForFinishDate;
        }
        
        /// <summary>
        /// Blocks the caller until the loop ends. Each pass lets the modal session process pending
        /// events, then runs the current run loop in default mode until an input source is handled,
        /// and the session is ended after the loop.
        /// </summary>
        public void ShowDialog()
        {
            m_Running = true;

            m_Session = NSApplication.SharedApplication.BeginModalSession(Window);
            
            var result = (int)NSModalResponse.Continue;
            Window.Center();
            // StopModal, sent from WindowWillClose, makes RunModalSession return a response other
            // than Continue, which ends this loop.
            while (m_Running && result == (int)NSModalResponse.Continue)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(m_Session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(m_Session);
        }

        /// <summary>
        /// Closing the window through OK, Cancel or the title bar arrives here; StopModal is what
        /// lets ShowDialog's loop finish.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        /// <summary>
        /// Static entry point: builds the dialog for the file, blocks until it closes, then
        /// refreshes the current document, if there is one, when tasks were updated.
        /// </summary>
        public static void Show(MPPFile projectFile)
        {
            var dlg = new UpdateTasksDialog(projectFile);

            dlg.ShowDialog();

            if (dlg.TasksWereUpdated)
            {
                MyDocument.CurrentDocument?.RefreshScreen(true);
            }
        }

        #region Designer outlets

        /// <summary>
        /// Outlets connected from the nib. The five MPPFieldEditor ones are the editable inputs
        /// read into the model; the tb text fields are only written by this class.
        /// </summary>
        [Outlet]
        MPPFieldEditor actualDuration { get; set; }

        [Outlet]
        MPPFieldEditor actualFinish { get; set; }

        [Outlet]
        MPPFieldEditor actualStart { get; set; }

        [Outlet]
        NSBox boxActual { get; set; }

        [Outlet]
        NSBox boxCurrent { get; set; }

        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnHelp { get; set; }

        [Outlet]
        NSButton btnNotes { get; set; }

        [Outlet]
        NSButton btnOk { get; set; }

        [Outlet]
        NSTextField labelActualDuration { get; set; }

        [Outlet]
        NSTextField labelActualStart { get; set; }

        [Outlet]
        NSTextField labelCurrentFinish { get; set; }

        [Outlet]
        NSTextField labelCurrentStart { get; set; }

        [Outlet]
        NSTextField labelDuration { get; set; }

        [Outlet]
        NSTextField labelFinish { get; set; }

        [Outlet]
        NSTextField labelName { get; set; }

        [Outlet]
        NSTextField labelPercentComplete { get; set; }

        [Outlet]
        NSTextField labelRemainingDuration { get; set; }

        [Outlet]
        MPPFieldEditor percentComplete { get; set; }

        [Outlet]
        MPPFieldEditor remainingDuration { get; set; }

        [Outlet]
        NSTextField tbCurrentFinish { get; set; }

        [Outlet]
        NSTextField tbCurrentStart { get; set; }

        [Outlet]
        NSTextField tbDuration { get; set; }

        [Outlet]
        NSTextField tbName { get; set; }
		#endregion

		/// <summary>
		/// Disposes each outlet that is still set and nulls it, so a second call finds nothing left
		/// to release.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (actualDuration != null)
			{
				actualDuration.Dispose();
				actualDuration = null;
			}

			if (actualStart != null)
			{
				actualStart.Dispose();
				actualStart = null;
			}

			if (actualFinish != null)
			{
				actualFinish.Dispose();
				actualFinish = null;
			}

			if (boxActual != null)
			{
				boxActual.Dispose();
				boxActual = null;
			}

			if (boxCurrent != null)
			{
				boxCurrent.Dispose();
				boxCurrent = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (btnHelp != null)
			{
				btnHelp.Dispose();
				btnHelp = null;
			}

			if (btnNotes != null)
			{
				btnNotes.Dispose();
				btnNotes = null;
			}

			if (btnOk != null)
			{
				btnOk.Dispose();
				btnOk = null;
			}

			if (labelActualDuration != null)
			{
				labelActualDuration.Dispose();
				labelActualDuration = null;
			}

			if (labelActualStart != null)
			{
				labelActualStart.Dispose();
				labelActualStart = null;
			}

			if (labelCurrentFinish != null)
			{
				labelCurrentFinish.Dispose();
				labelCurrentFinish = null;
			}

			if (labelCurrentStart != null)
			{
				labelCurrentStart.Dispose();
				labelCurrentStart = null;
			}

			if (labelDuration != null)
			{
				labelDuration.Dispose();
				labelDuration = null;
			}

			if (labelFinish != null)
			{
				labelFinish.Dispose();
				labelFinish = null;
			}

			if (labelName != null)
			{
				labelName.Dispose();
				labelName = null;
			}

			if (labelPercentComplete != null)
			{
				labelPercentComplete.Dispose();
				labelPercentComplete = null;
			}

			if (labelRemainingDuration != null)
			{
				labelRemainingDuration.Dispose();
				labelRemainingDuration = null;
			}

			if (percentComplete != null)
			{
				percentComplete.Dispose();
				percentComplete = null;
			}

			if (remainingDuration != null)
			{
				remainingDuration.Dispose();
				remainingDuration = null;
			}

			if (tbCurrentFinish != null)
			{
				tbCurrentFinish.Dispose();
				tbCurrentFinish = null;
			}

			if (tbCurrentStart != null)
			{
				tbCurrentStart.Dispose();
				tbCurrentStart = null;
			}

			if (tbDuration != null)
			{
				tbDuration.Dispose();
				tbDuration = null;
			}

			if (tbName != null)
			{
				tbName.Dispose();
				tbName = null;
			}
		}
	}
}
