/*
 * Runs a multi-step macOS wizard that gathers export settings into one shared ExportToExcelModel
 * and, on Finish, turns the project file into an Excel workbook delivered as a MemoryStream
 * through FinishWasPressed. Every page controller gets the same model instance, so choices made on
 * one page are seen by the others and by ExportToExcelProcess. Navigation uses two stacks: pages
 * still ahead sit on the next stack and visited pages on the back stack, while contentView holds
 * one page view at a time. Mapping pages are created when the options page is left, in an order
 * set by the model's export flags. ShowDialog pumps a modal session until WindowWillClose ends it.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ObjCRuntime;
using JalveZo;
using ValdeTra.Mpp;
using SolroTro.Funks;
using System.IO;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
		[Register("ExportToExcelDialog")]
		public partial class ExportToExcelDialog : NSWindowController
		{
				/// <summary>
				/// Pages still to be shown; the top is the page Next will display. It starts with
				/// only the options page and is rebuilt when the options page is left.
				/// </summary>
				private Stack<WizardController> _viewsStackForNext = new Stack<WizardController>();
				/// <summary>
				/// Pages already passed; Back pops the most recent one. When it is empty the first
				/// page is showing, so Back is disabled.
				/// </summary>
				private Stack<WizardController> _viewsStackForBack = new Stack<WizardController>();

				/// <summary>
				/// Set only by AddControlToControlPanel; validation and KeyDown act on whichever
				/// page this holds.
				/// </summary>
				private WizardController _currentControl;

				private ExportToExcelDataControlController _exportDataControl;
				private ExportToExcelOptionsControlController _exportOptionsControl;

				/// <summary>
				/// Mapping pages stay null until their export type is chosen; null pages are
				/// skipped when sheet names and grid columns are read at Finish.
				/// </summary>
				private ExportToExcelMappingControlController _exportTasksMappingControl;
				private ExportToExcelMappingControlController _exportResourcesMappingControl;
				private ExportToExcelMappingControlController _exportAssignmentsMappingControl;

				private ExportToExcelProcess _exportToExcelProcess;

				private ExportToExcelModel _exportToExcelModel;

				MPPFile _file = null;

				/// <summary>
				/// Receives the generated workbook stream after a successful export, before the
				/// window closes.
				/// </summary>
				public Action<MemoryStream> FinishWasPressed;

				#region Constructors

				/// <summary>
				/// Headers are exported by default and the platform is set on the model here, since
				/// the pages built in AwakeFromNib share this same model.
				/// </summary>
				public ExportToExcelDialog(MPPFile file) : base("ExportToExcelDialog")
				{
						_file = file;
						_exportToExcelModel = new ExportToExcelModel();
						_exportToExcelModel.ShouldExportIncludeHeaders = true;

						_exportToExcelModel.Platform = JalveZo.Platform.Mac;
				}

				// Called when created from unmanaged code
				public ExportToExcelDialog(NativeHandle handle) : base(handle)
				{
						Initialize();
				}
				// Called when created directly from a XIB file
				[Export("initWithCoder:")]
				public ExportToExcelDialog(NSCoder coder) : base(coder)
				{
						Initialize();
				}

				// Shared initialization code
				void Initialize()
				{
				}

				#endregion

				#region Override

				public override void WindowDidLoad()
				{
						base.WindowDidLoad();
						Tracking.Track_DialogOpened(GetType().Name);
				}

				/// <summary>
				/// Titles and button handlers are set on the outlets before the first page is
				/// shown; the window title is then set by AddControlToControlPanel.
				/// </summary>
				public override void AwakeFromNib()
				{
						base.AwakeFromNib();
						SetLanguage();
						SetButtonActions();
						AddExportControlsToDialog();
				}

				private void AddExportControlsToDialog()
				{
						CreateExportControls();

						// we only need to add exportDataControl for the first display, others controls will be added to a stack.
						AddControlToControlPanel(_exportDataControl);
						// The options page is the only pending page until the user leaves it;
						// mapping pages are pushed later by AddExportControlsToStack.
						_viewsStackForNext.Push(_exportOptionsControl);
				}

				private void CreateExportControls()
				{
						CreateExportDataControl();
						CreateExportOptionsControl();
				}
				
				private void SetButtonActions()
				{
						// Nothing lies behind the first page, and Finish stays off until the data
						// page raises EnableFinishButton or the last mapping page is reached.
						backButton.Enabled = false;
						finishButton.Enabled = false;

						cancelButton.Activated += (sender, e) => Close();
						finishButton.Activated += FinishButtonActivated;
						nextButton.Activated += NextButtonActivated;
						backButton.Activated += BackButtonActivated;
						helpButton.Activated += (sender, e) => MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(39));
				}

				private void SetLanguage()
				{
						backButton.Title = AppDelegate.lang.ValueForKey("kImportExcel_Back");
						nextButton.Title = AppDelegate.lang.ValueForKey("kImportExcel_Next");
						finishButton.Title = AppDelegate.lang.ValueForKey("kImportExcel_Finish");
						cancelButton.Title = MyDocument.GetRibbonItemText("kCancel", 15);
						helpButton.Title = MyDocument.GetRibbonItemText("kHelp", 15);
				}

				private void CreateExportDataControl()
				{
						_exportDataControl = new ExportToExcelDataControlController(_exportToExcelModel);
						// The data page switches between Finish and Next as its choice changes; at
						// most one of the two buttons is enabled.
						_exportDataControl.EnableFinishButton += () =>
						{
								finishButton.Enabled = true;
								nextButton.Enabled = false;
						};

						_exportDataControl.EnableNextButton += () =>
						{
								finishButton.Enabled = false;
								nextButton.Enabled = true;
						};

						_exportDataControl.ControlTitle = AppDelegate.lang.ValueForKey("kExportExcel_Data");
				}

				private void CreateExportOptionsControl()
				{
						_exportOptionsControl = new ExportToExcelOptionsControlController(_exportToExcelModel);
						_exportOptionsControl.ControlTitle = AppDelegate.lang.ValueForKey("kExportExcel_Options");
				}

				private void CreateExportTasksMappingControls()
				{
						_exportTasksMappingControl = new ExportToExcelMappingControlController(_file, ExportToExcelMappingType.Tasks, _exportToExcelModel);
						_exportTasksMappingControl.ControlTitle = AppDelegate.lang.ValueForKey("kExportExcel_TasksMapping");
				}

				private void CreateExportResourcesMappingControl()
				{
						_exportResourcesMappingControl = new ExportToExcelMappingControlController(_file, ExportToExcelMappingType.Resources, _exportToExcelModel);
						_exportResourcesMappingControl.ControlTitle = AppDelegate.lang.ValueForKey("kExportExcel_ResourcesMapping");
				}

				private void CreateExportAssignmentsMappingControl()
				{
						_exportAssignmentsMappingControl = new ExportToExcelMappingControlController(_file, ExportToExcelMappingType.Assignments, _exportToExcelModel);
						_exportAssignmentsMappingControl.ControlTitle = AppDelegate.lang.ValueForKey("kExportExcel_AssignmentsMapping");
				}

				/// <summary>
				/// Returns true when the current page must not be left, after showing why. On the
				/// options page a Yes/No question about assignment rows is asked only if
				/// CanContinueExport passed; any answer but Yes clears the option in both the
				/// checkbox and the model yet still lets the wizard go on. On a mapping page all
				/// three checks run, so several messages can appear in a row.
				/// </summary>
				private bool DisplayMessageIfShouldNotContinueWithExport()
				{
						bool ret = false;

						if (_currentControl is ExportToExcelOptionsControlController && !_exportOptionsControl.CanContinueExport())
						{
								ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kExportExcel_MessageNoFieldMapping"), NSAlertStyle.Informational);
								ret = true;
						}

						// The !ret test keeps the question from appearing once the no-mapping
						// message has already blocked navigation.
						if (!ret && _currentControl is ExportToExcelOptionsControlController && _exportToExcelModel.ShouldExportIncludeAssignmentRows)
						{
								NSAlert alert = new NSAlert()
								{
										MessageText = AppDelegate.lang.ValueForKey("kExportExcel_MessageIncludeAssignmentRows")
								};
								alert.AddButton(AppDelegate.lang.ValueForKey("kBool_yes"));
								alert.AddButton(AppDelegate.lang.ValueForKey("kBool_no"));

								nint button = alert.RunModal();

								// Yes is the first button added, so only NSAlertButtonReturn.First
								// counts as Yes.
								if (button != (nint)NSAlertButtonReturn.First)
								{
										_exportOptionsControl.UncheckIncludeAssignmentRows();
										_exportToExcelModel.ShouldExportIncludeAssignmentRows = false;
								}
						}

						if (_currentControl is ExportToExcelMappingControlController)
						{
								ExportToExcelMappingControlController mappingControl = (ExportToExcelMappingControlController)_currentControl;
								if (mappingControl.ShouldDisplayEmptyGridMessage())
								{
										ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kExportExcel_MessageNoFieldMapping"), NSAlertStyle.Informational);
										ret = true;
								}

								if (mappingControl.ShouldDisplayTooManyFieldsMessage())
								{
										// The message is a format string filled with the mapping
										// page's FieldsCount.
										ErrorHandler.ShowMessage(string.Format(AppDelegate.lang.ValueForKey("kExportExcel_MessageTooManyFields"), mappingControl.FieldsCount), NSAlertStyle.Informational);
										ret = true;
								}

								if (mappingControl.ShouldDisplayEmptyDestinationSheetMessage())
								{
										ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kExportExcel_MessageWorkSheetRequired"), NSAlertStyle.Informational);
										ret = true;
								}
						}

						return ret;
				}

				/// <summary>
				/// The current page goes onto the next stack so Next can return to it, and the
				/// previous page is popped from the back stack. Finish is turned off because a
				/// later page is always ahead after stepping back.
				/// </summary>
				private void BackButtonActivated(object sender, EventArgs e)
				{
						_viewsStackForNext.Push(_currentControl);
						RemoveControlsFromView();

						WizardController control = _viewsStackForBack.Pop();
						AddControlToControlPanel(control);

						if (_viewsStackForBack.Count == 0) //descendo o stack e chegando no fim, botao back deve ser desativado
						{
								backButton.Enabled = false;
						}

						if (_viewsStackForNext.Count != 0) //se não chegar no final do stack, nextButton deve continuar ativa.
						{
								nextButton.Enabled = true;
						}

						finishButton.Enabled = false;
				}

				/// <summary>
				/// Leaving the options page rebuilds the next stack from the model flags, so going
				/// back, changing export types and moving forward again yields the matching set of
				/// mapping pages.
				/// </summary>
				private void NextButtonActivated(object sender, EventArgs e)
				{

						if (DisplayMessageIfShouldNotContinueWithExport())
						{
								return;
						}

						if (_currentControl is ExportToExcelOptionsControlController)
						{
								AddExportControlsToStack();
						}

						// The current page is pushed before the view swap so Back can restore it.
						_viewsStackForBack.Push(_currentControl);
						RemoveControlsFromView();
						WizardController control = _viewsStackForNext.Pop();
						AddControlToControlPanel(control);

						if (_viewsStackForBack.Count != 0) //se o stack de back não estiver vazio, botao back deve estar ativado
						{
								backButton.Enabled = true;
						}

						// Example: with Tasks and Resources chosen, the next stack holds Resources
						// under Tasks; Next shows Tasks with one page left, then Resources with
						// none, which enables Finish.
						if (control is ExportToExcelMappingControlController && _viewsStackForNext.Count == 0) // if we are in the last wizard step
						{
								nextButton.Enabled = false;
								finishButton.Enabled = true;
						}
				}

				/// <summary>
				/// Copies sheet names and grid columns from every created mapping page into the
				/// model, lets the user fill interactive filters, then builds the workbook. A
				/// cancelled filter popup makes the export ignore that filter instead of stopping
				/// it. An exception is shown as a message, and the window closes either way.
				/// </summary>
				private void FinishButtonActivated(object sender, EventArgs e)
				{
						if (DisplayMessageIfShouldNotContinueWithExport())
						{
								return;
						}

						// Pages created earlier but deselected later are still read here, since
						// only null pages are skipped.
						SetDestinationSheetNames();
						GetGridItems();

						try
						{
								if (_exportToExcelModel.TaskFilter != null && _exportToExcelModel.TaskFilter.IsInteractive)
								{
										var filterPopup = new FilterValues(_file, _exportToExcelModel.TaskFilter);

										if (!filterPopup.ShowDialog())
										{
												_exportToExcelModel.ShouldIgnoreTaskFilter = true;
										}
								}

								if (_exportToExcelModel.ResourceFilter != null && _exportToExcelModel.ResourceFilter.IsInteractive)
								{
										var filterPopup = new FilterValues(_file, _exportToExcelModel.ResourceFilter);

										if (!filterPopup.ShowDialog())
										{
												_exportToExcelModel.ShouldIgnoreResourceFilter = true;
										}
								}

								_exportToExcelProcess = new ExportToExcelProcess();
								// CreateExcel reads the file together with the fully populated
								// model, including the filter-ignore flags set just above.
								MemoryStream ms = _exportToExcelProcess.CreateExcel(_file, _exportToExcelModel);
								FinishWasPressed(ms);
						}
						catch (Exception ex)
						{
								ErrorHandler.ShowMessage(ex.Message, NSAlertStyle.Informational);
						}

						Close();
				}

				//grid column names are used to set the property TasksExportFieldsMapping in ExportModel.
				private void GetGridItems()
				{
						if (_exportTasksMappingControl != null)
						{
								_exportTasksMappingControl.GetColumnNamesFromGrid();
						}

						if (_exportResourcesMappingControl != null)
						{
								_exportResourcesMappingControl.GetColumnNamesFromGrid();
						}

						if (_exportAssignmentsMappingControl != null)
						{
								_exportAssignmentsMappingControl.GetColumnNamesFromGrid();
						}
				}

				private void RemoveControlsFromView()
				{
						// Every subview is removed so only the next page's view remains in
						// contentView.
						foreach (var subview in contentView.Subviews)
						{
								subview.RemoveFromSuperview();
						}
				}

				/// <summary>
				/// Sets the current page and the window title together, so validation, KeyDown and
				/// the title all follow the visible page; the title is the wizard name, a dash,
				/// then the page title.
				/// </summary>
				private void AddControlToControlPanel(WizardController control)
				{
						_currentControl = control;
						contentView.AddSubview(control.View);
						Window.Title = AppDelegate.lang.ValueForKey("kExportExcel_Wizard") + " - " + control.ControlTitle;
				}

				private void AddExportControlsToStack()
				{
						// Stacks pop last in, first out, so pushing Assignments, Resources, then
						// Tasks shows Tasks, Resources, Assignments. Existing pages are reused so
						// their grid state survives going back and forward; clearing first drops
						// pages for deselected types.
						_viewsStackForNext.Clear();

						if (_exportToExcelModel.ShouldExportAssignments)
						{
								if (_exportAssignmentsMappingControl == null)
								{
										CreateExportAssignmentsMappingControl();
								}
								_viewsStackForNext.Push(_exportAssignmentsMappingControl);
						}
						if (_exportToExcelModel.ShouldExportResources)
						{
								if (_exportResourcesMappingControl == null)
								{
										CreateExportResourcesMappingControl();
								}
								_viewsStackForNext.Push(_exportResourcesMappingControl);
						}
						if (_exportToExcelModel.ShouldExportTasks)
						{
								if (_exportTasksMappingControl == null)
								{
										CreateExportTasksMappingControls();
								}
								_viewsStackForNext.Push(_exportTasksMappingControl);
						}
				}

				// Sets the model with the worksheets names choosen by the user.
				private void SetDestinationSheetNames()
				{
						if (_exportTasksMappingControl != null)
						{
								_exportToExcelModel.TasksSheetName = _exportTasksMappingControl.DestinationSheetName;
						}

						if (_exportResourcesMappingControl != null)
						{
								_exportToExcelModel.ResourcesSheetName = _exportResourcesMappingControl.DestinationSheetName;
						}

						if (_exportAssignmentsMappingControl != null)
						{
								_exportToExcelModel.AssignmentsSheetName = _exportAssignmentsMappingControl.DestinationSheetName;
						}
				}

				/// <summary>
				/// Handle from BeginModalSession, ended after the loop in ShowDialog.
				/// </summary>
				nint session;
				/// <summary>
				/// Cleared by WindowWillClose so the ShowDialog loop can end.
				/// </summary>
				Boolean running = false;

				public override void KeyDown(NSEvent theEvent)
				{
						// The current page sees the key first; true means it handled the event,
						// otherwise the base responder gets it.
						if (_currentControl.PerformKeyDown(theEvent))
						{
								return;
						}

						base.KeyDown(theEvent);
				}


				/// <summary>
				/// Blocks the caller by pumping the modal session and the run loop until the window
				/// closes. The loop runs while running is true or the last session result is
				/// Continues; p starts as Continues, so the body runs at least once.
				/// </summary>
				public void ShowDialog()
				{
						this.running = true;
						this.session = NSApplication.SharedApplication.BeginModalSession(this.Window);

						nint p = (nint)(int)NSRunResponse.Continues;
						while (this.running || p == (nint)(int)NSRunResponse.Continues)
						{
								p = NSApplication.SharedApplication.RunModalSession(session);
								NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
						}
						NSApplication.SharedApplication.EndModalSession(session);
				}

				[Export("windowWillClose:")]
				public void WindowWillClose(NSNotification notification)
				{
						this.running = false;
						NSApplication.SharedApplication.StopModal();
				}

				#endregion
		}
}
