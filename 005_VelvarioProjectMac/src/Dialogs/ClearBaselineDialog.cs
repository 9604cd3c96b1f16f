/*
 * Modal dialog that clears either one baseline or one interim plan, for the entire project or only
 * for the tasks the caller passed in. AwakeFromNib localises the texts, fills the baseline and
 * interim pop-ups in enum order, disables the interim pop-up and wires the buttons. The clear-type
 * radio handler then enables whichever pop-up matches the chosen plan kind. On OK the controls are
 * read into a ClearBaselineModel, which is tracked, recorded as user activity and applied to the
 * project file before OKButtonWasPressed fires and the window closes. ShowDialog runs the modal
 * loop only if the document grants baseline rights.
 */
using System;

using Foundation;
using AppKit;
using ValdeTra.src.schedule.MultipleBaselines;
using ValdeTra.Mpp;
using System.Collections.Generic;
using ValdeTra.src.support.Tracking;
using System.Linq;


namespace Velvario.ProjectMac.Dialogs
{
	[Register ("ClearBaselineDialog")]
	public class ClearBaselineDialog : NSWindowController
	{
		#region Strings

		/// <summary>
		/// The help link is fetched once per dialog instance, when the field initialiser runs.
		/// </summary>
		string helpArticleUrl = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(66);

		#endregion

		MPPFile _file;
		/// <summary>
		/// May be null, in which case CreateClearBaselineModelFromOptions passes null as the
		/// selected task IDs.
		/// </summary>
		List<Task> _selectedTasks;
		MyDocument _document;
		/// <summary>
		/// Optional callback, raised after the baseline has been cleared and before the window
		/// closes. Cancel does not raise it.
		/// </summary>
		public Action OKButtonWasPressed;

		#region Constructors

		// Called when created from unmanaged code
		public ClearBaselineDialog (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ClearBaselineDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// This constructor stores the file, tasks and document that the rest of the class reads.
		/// The nib named "ClearBaselineDialog" is loaded the first time Window is used.
		/// </summary>
		public ClearBaselineDialog (MPPFile mppFile, List<Task> selectedTasks, MyDocument myDocument) 
			: base ("ClearBaselineDialog")
		{
			this._file = mppFile;
			this._selectedTasks = selectedTasks;
			this._document = myDocument;
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			SetLanguage ();
			PopulateSelectElements ();
			// The interim pop-up stays disabled until ClearRadioButtonChanged runs for a radio
			// button other than clearBaselineRadio.
			SetSelectElementState (interimSelect, false);
			AddButtonActions ();
			entireProjectRadio.State = NSCellStateValue.On;
		}

		void PopulateSelectElements()
		{
			baselineSelect.RemoveAllItems();
			interimSelect.RemoveAllItems();
			// Items are added in Enum.GetValues order, and CreateClearBaselineModelFromOptions
			// casts the selected index straight back to the enum. Index i must therefore match
			// enum value i: with values 0, 1, 2 and so on, the third item maps to value 2.
			foreach(BaselineFieldsCategory category in Enum.GetValues(typeof(BaselineFieldsCategory)))
			{
				// BaselineLastSaveDate is indexed by the category's integer value.
				// DateTime.MinValue marks a baseline that was never saved, and such a baseline is
				// listed by its bare enum name instead of its name and date.
				var lastSaveTime = _file.BaselineLastSaveDate[(int)category];
				if (lastSaveTime != DateTime.MinValue)
					baselineSelect.AddItem(BaselineUtils.GetBaselineNameAndDate(category, lastSaveTime, AppDelegate.lang));
				else
					baselineSelect.AddItem(category.ToString());
			}
			foreach(InterimIntoFieldsCategory interim in Enum.GetValues(typeof(InterimIntoFieldsCategory)))
			{
				interimSelect.AddItem(BaselineUtils.GetCorrectInterimName(interim.ToString()));
			}
			baselineSelect.SelectItem(0);
			// If the user leaves the interim pop-up alone, index 11 becomes the
			// InterimFieldCategory cast in CreateClearBaselineModelFromOptions.
			interimSelect.SelectItem(11);
		}

		void SetSelectElementState(NSPopUpButton select, bool state)
		{
			select.Enabled = state;
		}

		void SetLanguage()
		{
			this.Window.Title = MyDocument.GetRibbonText("kProject_BaselineClear");
			clearBaselineRadio.Title = MyDocument.GetRibbonText("kClearBaseline_ClearBaselinePlan");
			clearInterimRadio.Title = MyDocument.GetRibbonText("kClearBaseline_ClearInterimPlan");
			forLabel.StringValue = MyDocument.GetRibbonText("kSetBaseline_For");
			entireProjectRadio.Title = MyDocument.GetRibbonText("kSetBaseline_EntireProject");
			selectedTasksRadio.Title = MyDocument.GetRibbonText("kSetBaseline_SelectedTasks");
			helpButton.Title = MyDocument.GetRibbonText("kHelp");
			okButton.Title = MyDocument.GetRibbonText("kOK");
			cancelButton.Title = MyDocument.GetRibbonText("kCancel");
		}

		void AddButtonActions()
		{
			cancelButton.Activated += (sender, e) =>
			{
				Close();
			};
			okButton.Activated += (sender, e) =>
			{
				OkButtonPressed();
			};
			helpButton.Activated += (sender, e) =>
			{
				MacUtils.OpenUrl(helpArticleUrl);
			};
		}

		/// <summary>
		/// Builds the model, tracks it, records the user activity and then applies the clear to
		/// _file. The callback runs only after the clear has returned, and Close then ends the
		/// modal loop through WindowWillClose.
		/// </summary>
		void OkButtonPressed()
		{
			var clearBaselineModel = CreateClearBaselineModelFromOptions();

			MultipleBaselinesUtils.TrackClearEvents (clearBaselineModel);
			BaselineUtils.HandleUserActivityForClearBaselineModel (clearBaselineModel, _file);
			BaselineHandler.ClearParentProjectBaselineBasedOnModel (clearBaselineModel, _file);
			OKButtonWasPressed?.Invoke ();
			Close();
		}

		ClearBaselineModel CreateClearBaselineModelFromOptions()
		{
			// Drops null entries and collects the task IDs. If _selectedTasks itself is null, the
			// ?. chain yields null rather than an empty list.
			var taskIds = _selectedTasks?.Where(i => i != null).Cast<Task>().Select(task => task.ID).ToList();
			return new ClearBaselineModel()
			{
                ClearBaseline = clearBaselineRadio.State == NSCellStateValue.On,
                ClearInterimPlan = clearInterimRadio.State == NSCellStateValue.On,
				InterimFieldCategory = (InterimIntoFieldsCategory)(int)interimSelect.IndexOfSelectedItem,
				BaselineFieldCategory = (BaselineFieldsCategory)(int)baselineSelect.IndexOfSelectedItem,
				ForEntireProject = entireProjectRadio.State == NSCellStateValue.On,
				ForSelectedTasks = selectedTasksRadio.State == NSCellStateValue.On,
				SelectedTasksIds = taskIds
			};
		}

		public override void WindowDidLoad ()
		{
			// Centres the window before the base call. Making the content view first responder
			// means no control holds keyboard focus when the window opens.
			Window.Center ();
			base.WindowDidLoad();
			Window.MakeFirstResponder(Window.ContentView);
			Tracking.Track_DialogOpened (this.GetType ().Name);
		}

		/// <summary>
		/// Without baseline rights the method returns at once and the window is never shown.
		/// Otherwise it blocks until WindowWillClose stops the modal session, then hides the
		/// window.
		/// </summary>
		public void ShowDialog()
		{
			if (!_document.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.baseline))
				return;

			NSApplication.SharedApplication.RunModalForWindow(this.Window);
			this.Window.OrderOut(this);
		}

		/// <summary>
		/// Runs when the window closes through OK, Cancel or the title bar. Stopping the modal
		/// session here lets ShowDialog continue.
		/// </summary>
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		[Outlet]
		AppKit.NSPopUpButton baselineSelect { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton clearBaselineRadio { get; set; }

		[Outlet]
		AppKit.NSButton clearInterimRadio { get; set; }

		[Outlet]
		AppKit.NSButton entireProjectRadio { get; set; }

		[Outlet]
		AppKit.NSTextField forLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSPopUpButton interimSelect { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton selectedTasksRadio { get; set; }

		/// <summary>
		/// Connected from the nib to the clear-type radio buttons. clearBaselineRadio enables only
		/// the baseline pop-up and any other sender enables only the interim pop-up, so exactly one
		/// pop-up is active afterwards.
		/// </summary>
		[Action ("ClearRadioButtonChanged:")]
		void ClearRadioButtonChanged (AppKit.NSButton sender)
		{
			if (sender == clearBaselineRadio) {
				SetSelectElementState (interimSelect, false);
				SetSelectElementState (baselineSelect, true);
			}
			else {
				SetSelectElementState (interimSelect, true);
				SetSelectElementState (baselineSelect, false);
			}
		}

		[Action ("TasksRadioButtonChanged:")]
		void TasksRadioButtonChanged (AppKit.NSButton sender)
		{
		}

		/// <summary>
		/// Disposes and nulls each outlet that is set.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (entireProjectRadio != null) {
				entireProjectRadio.Dispose ();
				entireProjectRadio = null;
			}

			if (forLabel != null) {
				forLabel.Dispose ();
				forLabel = null;
			}

			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (selectedTasksRadio != null) {
				selectedTasksRadio.Dispose ();
				selectedTasksRadio = null;
			}

			if (clearBaselineRadio != null) {
				clearBaselineRadio.Dispose ();
				clearBaselineRadio = null;
			}

			if (clearInterimRadio != null) {
				clearInterimRadio.Dispose ();
				clearInterimRadio = null;
			}

			if (baselineSelect != null) {
				baselineSelect.Dispose ();
				baselineSelect = null;
			}

			if (interimSelect != null) {
				interimSelect.Dispose ();
				interimSelect = null;
			}
		}
	}
}
