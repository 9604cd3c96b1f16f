/*
 * Shows a modal window where the user either sets a baseline or copies an interim plan, for the
 * whole project or for the passed tasks, and applies that choice to the MPPFile. AwakeFromNib
 * localizes captions, fills the three popups from enum values, disables the interim and roll-up
 * controls and wires the buttons. The radio actions then enable or disable control groups. On OK
 * the control states become a SetBaselineModel: if the chosen baseline already has a save date,
 * OverwriteBaselineDialog takes over; otherwise the baseline is set here and OKButtonWasPressed is
 * raised. ShowDialog runs its own modal session until WindowWillClose clears the running flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.MultipleBaselines;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.Baseline;
using ObjCRuntime;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs
{
	[Register ("SetBaselineDialog")]
	public class SetBaselineDialog : NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public SetBaselineDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SetBaselineDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Stores the file, the tasks whose IDs go into the model, and the document that is
		/// refreshed after an overwrite. Controls are only touched from AwakeFromNib onward.
		/// </summary>
		public SetBaselineDialog(MPPFile mppFile, List<Task> selectedTasks, MyDocument myDocument) : base("SetBaselineDialog")
		{
			_file = mppFile;
			_selectedTasks = selectedTasks;
			_document = myDocument;
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		/// <summary>
		/// Opened by the Help button; built once per dialog instance.
		/// </summary>
		private string _helpArticleUrl = ExternalFunkLinkBuilder.GetLink(66);
		/// <summary>
		/// Raised only when the baseline is set directly, not when the overwrite dialog applies the
		/// change.
		/// </summary>
		public Action OKButtonWasPressed;

		MPPFile _file;
		List<Task> _selectedTasks;
		MyDocument _document;

		#region Designer Outlets

		/// <summary>
		///  AwakeFromNib is called when native objects defined in the XIB are loaded into memory
		/// </summary>
		public override void AwakeFromNib ()
		{
			// Popups are filled before OK can read their indexes; entire project is switched on
			// last, which matches the roll-up controls being disabled.
			base.AwakeFromNib();

			//Set language
			SetLanguage();
			//Populate select elements
            PopulateSelectElements();
            //Setting inintial controls state
			SetInitialControlsStates();
            //Add actions to buttons
            AddButtonActions();
            //Set defauld radio state
			entireProjectRadio.State = NSCellStateValue.On;
		}

		//Controls initial state
		private void SetInitialControlsStates()
		{
			// Interim popups, their labels and the roll-up controls start disabled; the baseline
			// popup keeps whatever enabled state it was loaded with.
			SetInterimSelectElementsStates(false);
			SetRollUpState(false);
            SetLabelState(false, interimCopyLabel);
			SetLabelState(false, interimIntoLabel);
        }
        
        //Enable/Disable 'Interim Copy' and 'Interim Into' selects
		private void SetInterimSelectElementsStates(Boolean state)
		{
			// Both popups always change together, because they only apply to the interim plan
			// option.
			interimCopySelect.Enabled = state;
			interimIntoSelect.Enabled = state;
		}

		#endregion

      
		private void SetLanguage()
		{
			// Every caption comes from a GetRibbonText key, so the window follows the application
			// language.
			Window.Title = MyDocument.GetRibbonText("kProject_BaselineSet");
			setBaselineRadio.Title = MyDocument.GetRibbonText("kSetBaseline_SetBaseline");
			setInterimRadio.Title = MyDocument.GetRibbonText("kSetBaseline_SetInterimPlan");

			rollUpLabel.StringValue = MyDocument.GetRibbonText("kSetBaseline_RollUpBaselines");
			interimIntoLabel.StringValue = MyDocument.GetRibbonText("kSetBaseline_Into");
			interimCopyLabel.StringValue = MyDocument.GetRibbonText("kSetBaseline_Copy");

			allSummaryCheck.Title = MyDocument.GetRibbonText("kSetBaseline_ToAllSummaryTasks");
			selectedSummaryCheck.Title = MyDocument.GetRibbonText("kSetBaseline_IntoSelectedSummaryTasks");

			forLabel.StringValue = MyDocument.GetRibbonText("kSetBaseline_For");
			entireProjectRadio.Title = MyDocument.GetRibbonText("kSetBaseline_EntireProject");
			selectedTasksRadio.Title = MyDocument.GetRibbonText("kSetBaseline_SelectedTasks");

			helpButton.Title = MyDocument.GetRibbonText("kHelp");
			okButton.Title = MyDocument.GetRibbonText("kOK");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
		}

		private void AddButtonActions()
		{
            //'Cancel' button
			cancelButton.Activated += delegate
			{
				// Close leads to WindowWillClose, which ends the modal loop in ShowDialog.
				Close();
			};

			////'OK' button
			okButton.Activated += delegate
			{
				OkButtonPressed();
			};

			////'Help' button
			helpButton.Activated += delegate
			{
				MacUtils.OpenUrl(_helpArticleUrl);
			};
		}

        private void PopulateSelectElements()
        {
	        // Cleared first so that any items loaded with the window cannot shift the
	        // index-to-enum mapping used later.
	        baselineSelect.RemoveAllItems();
	        interimCopySelect.RemoveAllItems();
			interimIntoSelect.RemoveAllItems();

			// Items follow Enum.GetValues order, which sorts by underlying value. The selected
			// index is later cast straight back to the enum and used to index
			// BaselineLastSaveDate, so this holds only while the values run 0, 1, 2… without gaps.
			foreach (BaselineFieldsCategory fieldsCategory in Enum.GetValues(typeof(BaselineFieldsCategory)))
	        {
		        var lastSaveDate = _file.BaselineLastSaveDate[(int)fieldsCategory];
		        // MinValue marks a baseline that was never saved, so only the bare enum name is
		        // shown; saved ones also get their date.
		        if (lastSaveDate != DateTime.MinValue)
		        {
					baselineSelect.AddItem(BaselineUtils.GetBaselineNameAndDate(fieldsCategory, lastSaveDate, AppDelegate.lang));
				}
				else
		        {
					baselineSelect.AddItem(fieldsCategory.ToString());
				}
			}

	        foreach (InterimIntoFieldsCategory fieldsCategory in Enum.GetValues(typeof(InterimIntoFieldsCategory)))
	        {
		        // Interim names go through GetCorrectInterimName rather than being shown as raw
		        // enum names.
		        interimIntoSelect.AddItem(BaselineUtils.GetCorrectInterimName(fieldsCategory.ToString()));
	        }

	        foreach (InterimCopyFieldsCategory fieldsCategory in Enum.GetValues(typeof(InterimCopyFieldsCategory)))
	        {
		        interimCopySelect.AddItem(BaselineUtils.GetCorrectInterimName(fieldsCategory.ToString()));
	        }

			// Selection is by position, so index 11 depends on the enum order used above.
			baselineSelect.SelectItem(0); //Baseline #0
			interimCopySelect.SelectItem(11); //Remaining Work
			interimIntoSelect.SelectItem(11); //Start ... Prior Start
		}

		private void OkButtonPressed()
		{
			SetBaselineModel model = CreateSetBaselineModelFromOptions();
	        BaselineUtils.HandleUserActivityForSetBaselineModel(model, _file);

	        // Date of the chosen baseline. For example, if the selected baseline was saved before,
	        // its date is not MinValue and, with Set Baseline on, the overwrite path below runs.
	        var fullLastSaveDate = _file.BaselineLastSaveDate[(int)model.BaselineFieldCategory];

	        if (model.SetBaseline && fullLastSaveDate != DateTime.MinValue)
	        {
				// The overwrite dialog applies the change itself; on Yes this dialog marks the
				// document changed, redraws it and closes.
				var dlg = new OverwriteBaselineDialog(_file, model, fullLastSaveDate, _document);
				dlg.YesWasPressed += delegate
				{
					_document.ChangesWereMade = true;
					_document.RefreshScreen(true);
					Close();
				};
				dlg.ShowDialog();
				// Skips the direct set and does not raise OKButtonWasPressed; the overwrite
				// dialog's Yes handler does the follow-up instead.
				return;
	        }

	        // The model is applied to the file before tracking and before the caller is notified.
	        BaselineHandler.SetParentProjectBaselineBasedOnModel(model, _file);
	        MultipleBaselinesUtils.TrackSetEvents(model);
	        OKButtonWasPressed?.Invoke();
			Close();
        }

        private SetBaselineModel CreateSetBaselineModelFromOptions()
        {
	        List<int> selectedTasksIds = new List<int>();
	        // Null entries are dropped before ID is read; with no selected tasks the list is
	        // empty.
	        var ids = _selectedTasks.Where(i => i != null).Cast<Task>().Select(task => task.ID);
	        if (ids != null)
	        {
		        selectedTasksIds = ids.ToList();
	        }

	        // Each radio in both pairs is copied as its own flag, and the three popup indexes are
	        // cast directly to their enums.
	        var setBaselineModel = new SetBaselineModel
	        {
		        SetBaseline = setBaselineRadio.State == NSCellStateValue.On,
		        SetInterimPlan = setInterimRadio.State == NSCellStateValue.On,
		        CopyFieldCategory = (InterimCopyFieldsCategory) (int) interimCopySelect.IndexOfSelectedItem,
		        IntoFieldCategory = (InterimIntoFieldsCategory) (int) interimIntoSelect.IndexOfSelectedItem,
		        BaselineFieldCategory = (BaselineFieldsCategory) (int) baselineSelect.IndexOfSelectedItem,
		        ForEntireProject = entireProjectRadio.State == NSCellStateValue.On,
		        ForSelectedTasks = selectedTasksRadio.State == NSCellStateValue.On,
		        RollUpToAllSummaryTasks = allSummaryCheck.State == NSCellStateValue.On,
		        RollUpIntoSelectedSummaryTasks = selectedSummaryCheck.State == NSCellStateValue.On,
				SelectedTasksIds = selectedTasksIds
            };

	        return setBaselineModel;
        }

		private void SetLabelState(Boolean state, NSTextField label)
		{
            if (state)
            {
				// Black stands for an active label and gray for an inactive one, since NSTextField
				// labels have no disabled look of their own here.
				label.TextColor = NSColor.Black;
            } else
            {
				label.TextColor = NSColor.Gray;
            }
		}

		private void SetRollUpState(bool state)
		{
			// The label color and both checkboxes always switch together.
			SetLabelState(state, rollUpLabel);
			allSummaryCheck.Enabled = state;
			selectedSummaryCheck.Enabled = state;
		}

		#region NSApplicationDelegate
		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			// Focus starts on the content view rather than on a control.
			Window.MakeFirstResponder(Window.ContentView);
			// Records the dialog's type name as opened.
			Tracking.Track_DialogOpened(GetType().Name);
		}

		/// <summary>
		/// Handle from BeginModalSession; it must be passed to EndModalSession once the loop exits.
		/// </summary>
		nint session;
		/// <summary>
		/// True while the window is open; cleared only by WindowWillClose.
		/// </summary>
		private bool running;
		public void ShowDialog()
		{
			running = true;
			Window.Center();

			// Begin the modal session
			session = NSApplication.SharedApplication.BeginModalSession(Window);
			int modelResponse = (int)NSModalResponse.Continue;

			// The loop ends only when running is false and the session has reported something
			// other than Continue.
			while (running || modelResponse == (int)NSModalResponse.Continue)
			{
				// RunModalSession handles pending events for the window and returns Continue while
				// the session is still open. RunUntil with DistantFuture then waits for the next
				// input source before the loop checks again.
				modelResponse = (int)NSApplication.SharedApplication.RunModalSession(session);

				// Spin the run loop once to process progress updates
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);

			}
			// Ends the session opened above so the application leaves modal mode.
			NSApplication.SharedApplication.EndModalSession(session);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Cancel, OK and Yes on the overwrite dialog all reach here through Close; stopping
			// modal and clearing the flag lets ShowDialog return.
			running = false;
			NSApplication.SharedApplication.StopModal();
		}

		#endregion

        #region Outlets

        [Outlet]
        private AppKit.NSButton allSummaryCheck { get; set; }

        [Outlet]
        private AppKit.NSPopUpButton baselineSelect { get; set; }

        [Outlet]
        private AppKit.NSButton cancelButton { get; set; }

        [Outlet]
        private AppKit.NSButton entireProjectRadio { get; set; }

        [Outlet]
        private AppKit.NSTextField forLabel { get; set; }

        [Outlet]
        private AppKit.NSButton helpButton { get; set; }

        [Outlet]
        private AppKit.NSTextField interimCopyLabel { get; set; }

        [Outlet]
        private AppKit.NSPopUpButton interimCopySelect { get; set; }

        [Outlet]
        private AppKit.NSTextField interimIntoLabel { get; set; }

        [Outlet]
        private AppKit.NSPopUpButton interimIntoSelect { get; set; }

        [Outlet]
        private AppKit.NSButton okButton { get; set; }

        [Outlet]
        private AppKit.NSTextField rollUpLabel { get; set; }

        [Outlet]
        private AppKit.NSButton selectedSummaryCheck { get; set; }

        [Outlet]
        private AppKit.NSButton selectedTasksRadio { get; set; }

        [Outlet]
        private AppKit.NSButton setBaselineRadio { get; set; }

        [Outlet]
        private AppKit.NSButton setInterimRadio { get; set; }

        [Action("SetRadioButtonChanged:")]
        private void SetRadioButtonChanged(NSButton sender)
        {
            // Roll-up controls are enabled only when Set Baseline and Selected Tasks are both on.
            // For example, Set Baseline with Entire Project leaves them disabled.
            if (sender == setBaselineRadio)
            {
                // Set Baseline is being chosen, so roll-up is turned on only if Selected Tasks is
                // already on.
                if (selectedTasksRadio.State == NSCellStateValue.On)
                {
                    SetRollUpState(true);
				}

				baselineSelect.Enabled = true;
				SetInterimSelectElementsStates(false);
				SetLabelState(false, interimCopyLabel);
				SetLabelState(false, interimIntoLabel);
			} else
            {
				SetRollUpState(false);

				// The interim plan option uses the copy and into popups instead of a baseline
				// slot.
				baselineSelect.Enabled = false;
				SetInterimSelectElementsStates(true);
				SetLabelState(true, interimCopyLabel);
				SetLabelState(true, interimIntoLabel);
			}
        }

		[Action("TasksRadioButtonChanged:")]
		private void TasksRadioButtonChanged(NSButton sender)
		{
            // Same roll-up rule seen from the task scope side: Selected Tasks enables roll-up
            // unless the interim plan option is on.
            if (sender == entireProjectRadio)
            {
                SetRollUpState(false); 
            } else
            {
                if (setInterimRadio.State == NSCellStateValue.On)
                {
                    SetRollUpState(false); 
                } else
                {
                    SetRollUpState(true); 
                }
            }
		}
		#endregion

		/// <summary>
		/// Disposes each outlet's native wrapper and nulls it. The null checks let repeated calls
		/// skip outlets that were already released.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
            if (setBaselineRadio != null)
            {
				setBaselineRadio.Dispose();
				setBaselineRadio = null;
            }

            if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

            if (baselineSelect != null)
            {
				baselineSelect.Dispose();
				baselineSelect = null;
            }

            if (entireProjectRadio != null)
            {
				entireProjectRadio.Dispose();
				entireProjectRadio = null;
            }

            if (rollUpLabel != null)
            {
				rollUpLabel.Dispose();
				rollUpLabel = null;
            }

            if (interimIntoSelect != null)
            {
				interimIntoSelect.Dispose();
				interimIntoSelect = null;
            }

            if (interimCopySelect != null)
            {
				interimCopySelect.Dispose();
				interimCopySelect = null;
            }

            if (forLabel != null)
            {
				forLabel.Dispose();
				forLabel = null;
            }

            if (interimCopyLabel != null)
            {
				interimCopyLabel.Dispose();
				interimCopyLabel = null;
            }

            if (interimIntoLabel != null)
            {
				interimIntoLabel.Dispose();
				interimIntoLabel = null;
            }

            if (helpButton != null)
            {
				helpButton.Dispose();
				helpButton = null;
            }

            if (okButton != null)
            {
				okButton.Dispose();
				okButton = null;
            }

            if (setInterimRadio != null)
            {
				setInterimRadio.Dispose();
				setInterimRadio = null;
            }

            if (allSummaryCheck != null)
            {
				allSummaryCheck.Dispose();
				allSummaryCheck = null;
            }

            if (selectedSummaryCheck != null)
            {
				selectedSummaryCheck.Dispose();
				selectedSummaryCheck = null;
            }

            if (selectedTasksRadio != null)
            {
				selectedTasksRadio.Dispose();
				selectedTasksRadio = null;
            }
		}

	}
}
