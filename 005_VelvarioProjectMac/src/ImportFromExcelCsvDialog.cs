/*
 * Runs a wizard that imports an Excel or CSV source into a project file. Its pages are an options
 * page followed by task and/or resource column-mapping pages, shown one at a time in contentView.
 * AwakeFromNib builds one ImportFromExcelCsv helper from either a stream or a file name and hands
 * it to every page, so choices made on one page reach the others. Next and Back move pages between
 * two stacks; leaving the options page with Next rebuilds the forward stack from the helper's
 * ImportTasks and ImportResources flags. Finish runs the import and raises callbacks; showDialog
 * pumps a modal session until WindowWillClose clears running.
 */
using System;
using System.IO;
using CoreFoundation;
using Foundation;
using AppKit;
using ObjCRuntime;
using VelvaRa;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;
using System.Collections.Generic;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	[Register ("ImportFromExcelCsvDialog")]
	public class ImportFromExcelCsvDialog : NSWindowController
	{
		private string _excelFileName;
		private MPPFile _mppFile;
		private ImportFromExcelCsv _importHelper;
		/// <summary>
		/// Pages still ahead, with the next one on top. When it is empty the current page is the
		/// last, so Finish is offered instead of Next.
		/// </summary>
		private Stack<WizardController> _viewsStackForNext = new Stack<WizardController>();
		/// <summary>
		/// Pages already visited; Back pops the most recent one.
		/// </summary>
		private Stack<WizardController> _viewsStackForBack = new Stack<WizardController>();
		private bool _canAppendToProject;
		private WizardController _currentControl;
		private ImportOptionsControlController _importOptionsControl;
		private ImportMappingControlController _importMappingControlForTasks;
		private ImportMappingControlController _importMappingControlForResources;

		public string FileName
		{
			get
			{
				return _excelFileName;
			}
			set
			{
				_excelFileName = value;
			}
		}

		public MPPFile MppFile
		{
			get
			{
				return _mppFile;
			}
			set
			{
				_mppFile = value;
			}
		}

		/// <summary>
		/// NewFileMustBeCreated is raised before ImportFromExcel when AsNewProject is set;
		/// FinishWasPressed and CancelWasPressed are raised after Close.
		/// </summary>
		public Action NewFileMustBeCreated;
		public Action FinishWasPressed;
		public Action CancelWasPressed;

		#region Constructors
		public ImportFromExcelCsvDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ImportFromExcelCsvDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private Stream _stream;
		private bool _openCsvFromCloud;

		public ImportFromExcelCsvDialog(MPPFile file, Stream stream, string fileName, bool canAppendToProject) : base("ImportFromExcelCsvDialog")
		{
			_mppFile = file;
			_stream = stream;
			_excelFileName = fileName;
			_canAppendToProject = canAppendToProject;
			// This flag makes AwakeFromNib build the helper from the stream instead of the file
			// name.
			_openCsvFromCloud = true;
		}

		public ImportFromExcelCsvDialog(MPPFile file,  string fileName, bool canAppendToProject) : base ("ImportFromExcelCsvDialog")
		{
			_mppFile = file;
			// Encoded spaces are restored, so "My%20Plan.csv" becomes "My Plan.csv".
			_excelFileName = fileName.Replace("%20", " ");

			_canAppendToProject = canAppendToProject;
		}

		void Initialize()
		{
		}

        #endregion


        [Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			AppKit.NSApplication.SharedApplication.StopModal();
			// Clearing running lets the loop in showDialog exit.
			running = false;
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			Tracking.Track_DialogOpened(this.GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// If the helper or the pages cannot be built, the message is shown and Close is queued
			// on the main queue, so it runs after AwakeFromNib has returned.
			try
            {
                if (_openCsvFromCloud && _stream != null)
                {
                    _importHelper = new ImportFromExcelCsv(_stream, _excelFileName, _openCsvFromCloud);
                } 
                else
                {
                    _importHelper = new ImportFromExcelCsv(_excelFileName);
                }

				SetButtonActions();
				SetLanguage();
				AddImportControlsToDialog();

			}
			catch (Exception ex)
			{
				ErrorHandler.ShowMessage(ex.Message, NSAlertStyle.Informational);
				DispatchQueue.MainQueue.DispatchAsync(() =>
				{
					InvokeOnMainThread(() =>
					{
						Close();
					});
				});
			}
		}

		private void SetLanguage()
		{
			backButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Back"].ToString();
			nextButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Next"].ToString();
			finishButton.Title = AppDelegate.lang.HPVDictionary["kImportExcel_Finish"].ToString();
			cancelButton.Title = AppDelegate.lang.HPVDictionary["kCancel"].ToString().Replace("&", string.Empty);
            helpButton.Title = MyDocument.GetRibbonItemText("kHelp", 15);
        }

		#region Add/Remove controls to/from view

		private void SetButtonActions()
		{
			// Back starts disabled because the first page has no predecessor.
			backButton.Enabled = false;
			cancelButton.Activated += (sender, e) =>
			{
				Close();
				CancelWasPressed?.Invoke();
			};
			finishButton.Activated += FinishButtonActivated;
			nextButton.Activated += NextButtonActivated;
			backButton.Activated += BackButtonActivated;
			helpButton.Activated += (sender, e) =>
			{
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(27));
			};
		}

		private void AddImportControlsToDialog()
		{
			GetImportControls();
			RemoveControlsFromView();
			// The options page is pushed onto the forward stack as well as shown, so the stack is
			// not empty and the first page offers Next rather than Finish. The first Next clears
			// the stack before popping from it.
			_viewsStackForNext.Push(_importOptionsControl);
			AddControlToControlPanel(_importOptionsControl);
		}

		private void GetImportControls()
		{
			_importMappingControlForResources = GetMappingControl(true);
			_importMappingControlForTasks = GetMappingControl(false);
			_importOptionsControl = GetImportOptionsControl();
		}

		/// <summary>
		/// Each page's view is added to contentView as soon as it is created;
		/// RemoveControlsFromView detaches all of them before the first page is shown.
		/// </summary>
		private ImportMappingControlController GetMappingControl(bool isForResources)
		{
			var controller = new ImportMappingControlController(_importHelper, _mppFile, isForResources);
			contentView.AddSubview(controller.View);
			return controller;
		}

		private ImportOptionsControlController GetImportOptionsControl()
		{
			var controller = new ImportOptionsControlController(_importHelper, _canAppendToProject);
			// Changing the header flag, the delimiter or the encoding refreshes both mapping
			// pages.
			controller.HeaderFlagHasChanged += RefreshMappingControls;
			controller.TextDelimiterHasChanged += RefreshMappingControls;
			controller.FileEncodingHasChanged += RefreshMappingControls;
			contentView.AddSubview(controller.View);
			return controller;
		}

		private void RemoveControlsFromView()
		{
			foreach (var control in contentView.Subviews)
			{
				control.RemoveFromSuperview();
			}
		}

		/// <summary>
		/// Attaching the validity handler also sets Next and Finish right away for the new page;
		/// the title reads as the import title, " - ", then the page title.
		/// </summary>
		private void AddControlToControlPanel(WizardController control)
		{
			_currentControl = control;
			AddValidityChangedHandlers(control);
			contentView.AddSubview(control.View);
			Window.Title = AppDelegate.lang.HPVDictionary["kImportExcel_ImportTitle"] + " - " + control.ControlTitle;
			
		}

		#endregion

		#region Button click methods

		private void BackButtonActivated(object sender, EventArgs e)
		{
			UpdateMappingGridCellValuesIfNeeded();
			if (DisplayMessageForDuplicateFieldsIfShould())
			{
				return;
			}
			// The current page goes back onto the forward stack, so Next returns to it later.
			_viewsStackForNext.Push(_currentControl);
			RemoveControlsFromView();
			var control = _viewsStackForBack.Pop();
			AddControlToControlPanel(control);
			if (_viewsStackForBack.Count == 0)
			{
				backButton.Enabled = false;
			}
			if (_viewsStackForNext.Count != 0)
			{
				nextButton.Enabled = true;
			}
		}

		/// <summary>
		/// Example: with both ImportResources and ImportTasks set, the first Next shows the task
		/// mapping and the second shows the resource mapping. The forward stack is then empty, so
		/// Finish is enabled there.
		/// </summary>
		private void NextButtonActivated(object sender, EventArgs e)
		{
			UpdateMappingGridCellValuesIfNeeded();
			if (DisplayMessageForDuplicateFieldsIfShould())
			{
				return;
			}
			if (_currentControl is ImportOptionsControlController)
			{
				AddImportControlsToStack();
			}
			_viewsStackForBack.Push(_currentControl);
			RemoveControlsFromView();
			var control = _viewsStackForNext.Pop();
			AddControlToControlPanel(control);
			if (_viewsStackForBack.Count != 0)
			{
				backButton.Enabled = true;
			}
		}

		private void UpdateMappingGridCellValuesIfNeeded()
		{
			_importMappingControlForTasks.UpdateSelectedCellValueIfNeeded();
			_importMappingControlForResources.UpdateSelectedCellValueIfNeeded();
		}

		private void AddImportControlsToStack()
		{
			// Pages are pushed in reverse of the order they are shown, because the last one pushed
			// is popped first.
			_viewsStackForNext.Clear();
			if (_importHelper.Model.ImportResources)
			{
				_viewsStackForNext.Push(_importMappingControlForResources);
			}
			if (_importHelper.Model.ImportTasks)
			{
				_viewsStackForNext.Push(_importMappingControlForTasks);
			}
		}

		private void FinishButtonActivated(object sender, EventArgs e)
		{
			UpdateMappingGridCellValuesIfNeeded();
			if (DisplayMessageForDuplicateFieldsIfShould())
			{
				return;
			}
			// The new-file callback must run before ImportFromExcel so the import targets the file
			// it produces.
			if (_importHelper.Model.AsNewProject)
			{
				NewFileMustBeCreated?.Invoke();
			}
			_importHelper.ImportFromExcel(_mppFile);

			Close();
			FinishWasPressed?.Invoke();

		}
		#endregion

		private void AddValidityChangedHandlers(WizardController control)
		{
			// Removing before adding keeps exactly one subscription when a page is shown again
			// after Back.
			control.ValidityChanged -= CurrentControlValidityChanged;
			control.ValidityChanged += CurrentControlValidityChanged;
			CurrentControlValidityChanged(control, new System.EventArgs());
		}

		private void CurrentControlValidityChanged(object sender, EventArgs e)
		{
			// Next needs a valid page with pages ahead, and Finish needs a valid last page, so the
			// two are never enabled together.
			nextButton.Enabled = ((WizardController)sender).Valid && _viewsStackForNext.Count != 0;
			finishButton.Enabled = ((WizardController)sender).Valid && _viewsStackForNext.Count == 0;
		}

		private bool DisplayMessageForDuplicateFieldsIfShould()
		{
			// Both mapping pages are checked whatever page is current; returning true blocks Back,
			// Next and Finish.
			if (!_importMappingControlForResources.AreMappedColumnsValid() ||
			   !_importMappingControlForTasks.AreMappedColumnsValid())
			{
				ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kImportExcel_SameColumnNames"), NSAlertStyle.Informational);
				return true;
			}
			return false;
		}

		private void RefreshMappingControls()
		{
			_importMappingControlForTasks?.RefreshControl();
			_importMappingControlForResources?.RefreshControl();
			nextButton.Enabled = true;
		}

		#region Load dialog
		bool running = false;
        IntPtr session;

        public void showDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            var result = NSRunResponse.Continues;
            // Each pass runs the modal session once, then runs the current run loop in the default
            // mode. The loop ends when running is cleared or the session reports something other
            // than Continues.
            while (running && result == NSRunResponse.Continues)
            {
                result = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoop.NSDefaultRunLoopMode, NSDate.DistantFuture);
            }
            AppKit.NSApplication.SharedApplication.EndModalSession(session);
           
        }

        #endregion

		#region Outlets
		[Outlet]
		AppKit.NSButton backButton { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSView contentView { get; set; }

		[Outlet]
		AppKit.NSButton finishButton { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSButton nextButton { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make repeated calls do
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (backButton != null) {
				backButton.Dispose ();
				backButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (contentView != null) {
				contentView.Dispose ();
				contentView = null;
			}

			if (finishButton != null) {
				finishButton.Dispose ();
				finishButton = null;
			}

			if (nextButton != null) {
				nextButton.Dispose ();
				nextButton = null;
			}
		}
		#endregion
    }
}
