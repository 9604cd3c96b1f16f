/*
 * Runs a modal page-setup window that edits the print settings of the current screen across tabs
 * for view, calendar, scaling, margins, header, footer, legend and timescale. AwakeFromNib first
 * resolves the settings object and view data in SetAdvancedPrint, then loads each tab from them
 * and removes the tabs the view does not support. One shared pair of rich-text editors and preview
 * is moved between the header, footer and legend tabs, and each tab keeps its own
 * left/center/right container. OK and Print run Verify, write every control back through
 * SaveChoices, and keep the window open if any number failed to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra;
using AlveTra.Screens;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
	public partial class PageSetupDialog : NSWindowController
	{
		#region Private Variables
		/// <summary>
		/// Source of the view data and page settings; it must be set by the three-argument
		/// constructor before the nib loads, because SetAdvancedPrint reads it.
		/// </summary>
		ScreenControl _screenControl;
		/// <summary>
		/// The screen's view data, which SaveChoices updates alongside the settings object so both
		/// carry the same choices.
		/// </summary>
		ViewData _data;
		/// <summary>
		/// The settings object edited by the dialog; its Has* flags decide which tabs are kept and
		/// which controls are enabled.
		/// </summary>
		AdvancedPrintSettings _advancedSettings;
		/// <summary>
		/// Project file; it holds the stored timescale range and the project start and finish dates
		/// used as defaults.
		/// </summary>
		MPPFile _file;
		MyDocument _doc;

		/// <summary>
		/// Multiplier between the stored margin values (hundredths) and the values shown in the
		/// margin editors; at 1, a stored 60 shows as 0.6.
		/// </summary>
		decimal _unitRatio = decimal.One;
		/// <summary>
		/// Last accepted timescale start and finish, reused when the date-range radio is chosen
		/// again and compared in the date-change handlers.
		/// </summary>
		DateTime _timescaleDateFrom;
		DateTime _timescaleDateTo;
		/// <summary>
		/// Shared preview and editor pair; SetCommonControlsToRightView moves them into whichever
		/// of the header, footer or legend tabs is selected.
		/// </summary>
		PrintPreview _commonPreview;
		TextViewsControlForPrintController _commonTabView;
		/// <summary>
		/// Per-tab RTF triples; the shared editor points at one of them at a time, and
		/// SetRtfAccordingToSelectedTab stores its container back before a tab switch or a save.
		/// </summary>
		LeftCenterRightContainer _headerLCRContainer;
		LeftCenterRightContainer _footerLCRContainer;
		LeftCenterRightContainer _legendLCRContainer;

		NevronImageHelper _nevronImageHelper;

		/// <summary>
		/// Cleared by ShowParseErrorMessage so that OK or Print leaves the window open; the button
		/// handlers reset it to true for the next attempt.
		/// </summary>
		bool _shouldSave = true;
		/// <summary>
		/// Re-entrancy guards between the date editors and the timescale radio buttons: one is
		/// raised while a picker is applying a date, the other while a radio button is rewriting
		/// both editors.
		/// </summary>
		bool _inDateChange = false;
		bool _inRadioCheck = false;
		bool _isShownFromPrint = false;
		/// <summary>
		/// Last value seen in the first-columns stepper, used to detect a real change before
		/// ticking the matching checkbox.
		/// </summary>
		int _oldViewFirstStepperValue = 0;
		/// <summary>
		/// Raised by any SetValueFor* step whose text does not parse; SaveChoices checks it once at
		/// the end, and SetValueForMargins skips writing margins when it is already set.
		/// </summary>
		bool _shouldDisplayErrorMessage = false;
		#endregion

		/// <summary>
		/// Set to true only by the Print button after a successful save; the caller can read it
		/// after showDialog returns to decide whether to open the print panel.
		/// </summary>
		public bool ShowPrintPanel = false;

		/// <summary>
		/// Read only in AwakeFromNib, so it has to be set before the window loads to pick the first
		/// visible tab.
		/// </summary>
		public PageSetupTabs SelectedTab { get; set; }

		// Called when created from unmanaged code
		public PageSetupDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PageSetupDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Main entry point: captures the screen control, its file and the document before the nib
		/// loads; isShownFromPrint hides the Print button.
		/// </summary>
		public PageSetupDialog(ScreenControl screenControl, MyDocument doc, bool isShownFromPrint = false)
			: base("PageSetupDialog")
		{
			_screenControl = screenControl;
			_file = _screenControl.View.mFile;
			_doc = doc;
			_isShownFromPrint = isShownFromPrint;

			Initialize();
		}

		public PageSetupDialog() : base("PageSetupDialog")
		{
			
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#region Public Methods

		/// <summary>
		/// Blocks in a modal loop until WindowWillClose calls StopModal, then hides the window;
		/// Close from OK, Cancel or Print is what ends the loop.
		/// </summary>
		public void showDialog()
		{
			Window.Center();
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			// Records the opening of the dialog under its type name.
			Tracking.Track_DialogOpened(GetType().Name);
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Wires the buttons, resolves the settings, fills every tab and installs the shared
		/// header/footer/legend controls. The order matters: SetAdvancedPrint must run before any
		/// Init*Tab, and the header, footer and legend containers must exist before
		/// SetCommonControlsToRightView picks one of them.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			#region Initping

			// Chooses the starting tab from SelectedTab; a value not listed here leaves the nib's
			// default selection.
			switch (SelectedTab)
			{
				case PageSetupTabs.View:
					tabView.Select(viewTabItem);
					break;
				case PageSetupTabs.Margins:
					tabView.Select(marginsTabItem);
					break;
				case PageSetupTabs.Header:
					tabView.Select(headerTabItem);
					break;
				case PageSetupTabs.Footer:
					tabView.Select(footerTabItem);
					break;
				case PageSetupTabs.Legend:
					tabView.Select(legendTabItem);
					break;
				case PageSetupTabs.CalendarView:
					tabView.Select(viewCalendarTabItem);
					break;
				case PageSetupTabs.Scaling:
					tabView.Select(scalingTabItem);
					break;
				case PageSetupTabs.Timescale:
					tabView.Select(timescaleTabItem);
					break;
			}

			// OK: validate, save the shared editor's text into the current tab's container, then
			// write everything back. If a number failed to parse, the values already written stay
			// applied, an error message has been shown, and the window stays open.
			buttonOk.Activated += (object sender, EventArgs e) =>
			{
				if (!Verify())
				{
					return;
				}
				SetRtfAccordingToSelectedTab();
				SaveChoices();
				if (!_shouldSave)
				{
					_shouldSave = true;
					return;
				}
				Close();
			};

			// Cancel closes without saving; edits already made to the view data by preview
			// refreshes are not undone here.
			buttonCancel.Activated += (object sender, EventArgs e) =>
			{
				Close();
			};

			helpBtn.Activated += (object sender, EventArgs e) =>
			{
				// Opens in the browser the help URL that ExternalFunkLinkBuilder returns for the
				// given key.
				MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(47));
			};

			// When the dialog is opened from the print flow, the Print button is hidden, so
			// ShowPrintPanel can only be set from a standalone page setup.
			if (_isShownFromPrint)
			{
				printButton.Hidden = true;
			}
			// Same save sequence as OK, but after closing it also sets ShowPrintPanel.
			printButton.Activated += (object sender, EventArgs e) =>
			{
				if (!Verify())
				{
					return;
				}
				SetRtfAccordingToSelectedTab();
				SaveChoices();
				if (!_shouldSave)
				{
					_shouldSave = true;
					return;
				}
				Close();
				ShowPrintPanel = true;
			};

			SetAdvancedPrint();

			_nevronImageHelper = new NevronImageHelper();

			// SetLanguage needs _advancedSettings, so it must come after SetAdvancedPrint.
			SetLanguage();

			InitViewTab();
			InitViewCalendarTab();
			InitScalingTab();
			InitMarginsTab();
			InitHeaderTab();
			InitFooterTab();
			InitLegendTab();
			InitTimescaleTab();

			// Tabs are removed only after all Init*Tab calls, because those calls still configure
			// controls inside the removed tabs; a removed tab's values are then skipped by the
			// matching Has* checks in SaveChoices.
			if (!_advancedSettings.HasLegend)
			{
				tabView.Remove(legendTabItem);
			}
			if (!_advancedSettings.HasViewCalendar)
			{
				tabView.Remove(viewCalendarTabItem);
			}
			if(!_advancedSettings.HasView)
			{
				tabView.Remove(viewTabItem);
				tabView.Remove(scalingTabItem);
			}

			// The shared editor and preview are created after the three LCR containers exist, then
			// attached to the selected tab if it is one of header, footer or legend.
			InitCommonControls();
			SetCommonControlsToRightView();

			// Before a tab switch the edited RTF is stored into the outgoing tab's container;
			// after the switch, cached images are refreshed and the shared controls move to the
			// new tab.
			tabView.WillSelect += (sender, e) =>
			{
				SetRtfAccordingToSelectedTab();
			};
			tabView.DidSelect += (sender, e) =>
			{
				_nevronImageHelper.RefreshCachedImages();
				SetCommonControlsToRightView();
			};

			#endregion
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Moves the single editor view and preview into the selected tab's content and preview
		/// containers, points the editor at that tab's container and redraws the preview. Other
		/// tabs leave the shared controls where they are.
		/// </summary>
		void SetCommonControlsToRightView()
		{
			if(tabView.Selected == headerTabItem)
			{
				_commonTabView.View.RemoveFromSuperview();
				headerContentView.AddSubview(_commonTabView.View);
				_commonPreview.RemoveFromSuperview();				
				headerPreviewContainer.AddSubview(_commonPreview);
				_commonTabView.LeftCenterRightContainer = _headerLCRContainer;
				DrawInPreview(RtfPosition.All);
			}
			else if(tabView.Selected == footerTabItem)
			{
				_commonTabView.View.RemoveFromSuperview();
				footerContentView.AddSubview(_commonTabView.View);
				_commonPreview.RemoveFromSuperview();
				footerPreviewContainer.AddSubview(_commonPreview);
				_commonTabView.LeftCenterRightContainer = _footerLCRContainer;
				DrawInPreview(RtfPosition.All);
			}
			else if(tabView.Selected == legendTabItem)
			{
				_commonTabView.View.RemoveFromSuperview();
				legendContentView.AddSubview(_commonTabView.View);
				_commonPreview.RemoveFromSuperview();
				legendPreviewContainer.AddSubview(_commonPreview);
				_commonTabView.LeftCenterRightContainer = _legendLCRContainer;
				DrawInPreview(RtfPosition.All);
			}
		}

		/// <summary>
		/// Copies the shared editor's current container into the field of the selected tab. It must
		/// run before a tab switch and before SaveChoices, or the last edits on that tab would not
		/// reach SetValueForHeader, SetValueForFooter or SetValueForLegendContent.
		/// </summary>
		void SetRtfAccordingToSelectedTab()
		{
			if(tabView.Selected == headerTabItem)
			{
				_headerLCRContainer = _commonTabView.LeftCenterRightContainer;
			}
			else if(tabView.Selected == footerTabItem)
			{
				_footerLCRContainer = _commonTabView.LeftCenterRightContainer;
			}
			else if(tabView.Selected == legendTabItem)
			{
				_legendLCRContainer = _commonTabView.LeftCenterRightContainer;
			}
		}

		/// <summary>
		/// Creates the shared preview at the header preview container's size, on the assumption
		/// that the header, footer and legend preview containers match in size; each text change
		/// redraws only the part named by RtfPosition.
		/// </summary>
		void InitCommonControls()
		{
			_commonPreview = new PrintPreview();
			_commonPreview.Frame = new CGRect(0, 0, headerPreviewContainer.Frame.Width, headerPreviewContainer.Frame.Height);
			_commonTabView = new TextViewsControlForPrintController(_data);
			_commonTabView.LeftTextViewValueChanged += () =>
			{
				DrawInPreview(RtfPosition.Left);
			};
			_commonTabView.CenterTextViewValueChanged += () =>
			{
				DrawInPreview(RtfPosition.Center);
			};
			_commonTabView.RightTextViewValueChanged += () =>
			{
				DrawInPreview(RtfPosition.Right);
			};
		}

		/// <summary>
		/// Builds fresh settings for the current view and stores them as the screen's PageSettings
		/// only when none exist yet. The dialog itself then edits the view's own
		/// AdvancedPrintSettings, cast to AdvancedPrintSettings, and keeps the view as _data.
		/// </summary>
		void SetAdvancedPrint()
		{			
			var settings = new AdvancedPrintSettings(SettingType.View, _screenControl.View.ScreenType, _screenControl.View);
			settings.ViewData = _screenControl.View;
			settings.mFile = _file;
			var printerSettings = new PrinterSettings();
			settings.PrinterSettings = printerSettings;
			if (_screenControl.PageSettings == null)
			{
				_screenControl.PageSettings = settings;
			}
			_advancedSettings = (AdvancedPrintSettings)_screenControl.View.AdvancedPrintSettings;
			_data = _screenControl.View;
		}

		/// <summary>
		/// Returns false and shows an alert when the timescale applies (HasTimescale or a team
		/// scheduling view) and the From date is after the To date or either date cannot be read.
		/// Exceptions outside the date checks are reported through ErrorHandler and do not stop the
		/// save.
		/// </summary>
		public bool Verify()
		{
			try
			{
				if (_advancedSettings.HasTimescale || (_advancedSettings.ViewData != null && _advancedSettings.ViewData.ScreenType == ScreenTypes.TeamScheduling))
				{
					try
					{
						// ParseDate prefers the MPPDate held by the editor and falls back to
						// DateTime.Parse on the text, which throws on unreadable input and lands
						// in the catch below.
						var from = ParseDate(timescaleFromMppEditor);
						var to = ParseDate(timescaleToMppEditor);

						// Equal dates pass; only a start strictly later than the finish is
						// rejected.
						if (from > to)
						{
							var alert = new NSAlert();
							alert.MessageText = @"The From date must be before the To date.";
							var result = alert.RunModal();
							return false;
						}
					}
					catch
					{
						var alert = new NSAlert();
						alert.MessageText = @"The dates you entered are invalid!";
						var result = alert.RunModal();
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(Window.Title, "Verify", ex);
			}
			return true;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Writes every tab back to _advancedSettings and _data, skipping tabs whose Has* flag is
		/// false. Parse failures only set _shouldDisplayErrorMessage, so one bad field does not
		/// stop later fields from being written; the single error message is shown at the end.
		/// </summary>
		void SaveChoices()
		{
			if (_advancedSettings.HasView)
			{
				SetValueForViewAllColumns();
				SetValueForViewFirstColumns();
				SetValueForViewNotes();
				SetValueForViewBlankPages();
			}
			if (_advancedSettings.HasViewCalendar)
			{
				SetValueForCalendarMonths();
				SetValueForCalendarPrintTitle();
				SetValueForCalendarAdditionalTasks();
				SetValueForCalendarAdditionalTasksType();
			}
			// Only the selected scaling mode is written; with neither radio button on, scaling
			// stays as it was.
			if (scalingFitToRadioButton.State == NSCellStateValue.On)
			{
				SetValueForScalingFitTo();
			}
			else if (scalingAdjustToRadioButton.State == NSCellStateValue.On)
			{
				SetValueForScalingAdjustTo();
			}
			// Margins are written after the view and scaling steps, so a parse failure in those
			// steps also keeps the margins from being saved.
			SetValueForMargins();
			SetValueForMarginsBorder();
			SetValueForHeader();
			SetValueForFooter();
			if (_advancedSettings.HasLegend)
			{
				SetValueForLegendType();
				SetValueForLegendContent();
			}
			// Timescale is stored on the project file rather than on the settings object.
			if (timescaleAllRadioButton.State == NSCellStateValue.On)
			{
				SetValueForTimescaleAll();
			}
			else if (timescaleDatesRadioButton.State == NSCellStateValue.On)
			{
				SetValueForTimescaleDates();
			}

			if (_shouldDisplayErrorMessage)
			{
				ShowParseErrorMessage();
			}
		}

		/// <summary>
		/// Loads the view tab from the settings: each checkbox is enabled only when the matching
		/// Has* flag allows it, and the first-columns stepper is limited to 1–255.
		/// </summary>
		void InitViewTab()
		{
			viewPrintAllCheckBox.Enabled = (_advancedSettings.HasAllColumns);
			viewPrintAllCheckBox.State = _advancedSettings.PrintAllColumns ? NSCellStateValue.On : NSCellStateValue.Off;
			viewPrintFirstMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 1,
				Max = 255,
				Increment = 1,
				Value = _advancedSettings.PrintColumnsCount,
				SpaceBeforeSuffix = false
			};
			viewPrintFirstMppEditor.mppDataType = MPPFieldType.INT;
			viewPrintFirstMppEditor.SetText(_advancedSettings.PrintColumnsCount.ToString());
			viewPrintFirstMppEditor.IsPlaceHolderShown = false;
			viewPrintFirstMppEditor.Editable = _advancedSettings.HasColumns;
			// Typing or stepping a new column count ticks the first-columns checkbox through
			// ViewPrintFirstMppEditorChangedValue.
			viewPrintFirstMppEditor.StepperValueChanged += () =>
			{
				ViewPrintFirstMppEditorChangedValue();
			};
			// Baseline for change detection, so that the initial value does not tick the checkbox
			// by itself.
			_oldViewFirstStepperValue = _advancedSettings.PrintColumnsCount;
			
			viewPrintFirstCheckBox.Enabled = (_advancedSettings.HasColumns);
			viewColumnsLabel.Enabled = _advancedSettings.HasColumns;
			viewColumnsLabel.TextColor = viewColumnsLabel.Enabled ? NSColor.Black : NSColor.Gray;
			viewPrintFirstCheckBox.State = _advancedSettings.PrintColumns ? NSCellStateValue.On : NSCellStateValue.Off;

			viewPrintNotesCheckBox.Enabled = (_advancedSettings.HasNotes);
			viewPrintNotesCheckBox.State = _advancedSettings.PrintNotes ? NSCellStateValue.On : NSCellStateValue.Off;
			viewPrintBlankCheckBox.State = _advancedSettings.PrintBlankPages ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// Reads the column count; if the text is not an integer the error is flagged and neither
		/// the checkbox nor the count is written to the settings or the view data.
		/// </summary>
		void SetValueForViewFirstColumns()
		{
			int viewPrintFirstMppEditorValue;
			if (!Int32.TryParse(viewPrintFirstMppEditor.StringValue, out viewPrintFirstMppEditorValue))
			{
				viewPrintFirstMppEditorValue = 3;
				_shouldDisplayErrorMessage = true;
				return;
			}
			_advancedSettings.PrintColumns = viewPrintFirstCheckBox.State == NSCellStateValue.On;
			_advancedSettings.PrintColumnsCount = viewPrintFirstMppEditorValue;
			_data.PrintFirstColumns = viewPrintFirstCheckBox.State == NSCellStateValue.On;
			_data.PrintFirstXColumns = viewPrintFirstMppEditorValue;
		}

		void SetValueForViewBlankPages()
		{
			_advancedSettings.PrintBlankPages = viewPrintBlankCheckBox.State == NSCellStateValue.On;
			_data.PrintBlankPages = viewPrintBlankCheckBox.State == NSCellStateValue.On;
		}

		void SetValueForViewAllColumns()
		{
			_advancedSettings.PrintAllColumns = viewPrintAllCheckBox.State == NSCellStateValue.On;
			_data.PrintAllSheetColumns = viewPrintAllCheckBox.State == NSCellStateValue.On;
		}

		void SetValueForViewNotes()
		{
			_advancedSettings.PrintNotes = viewPrintNotesCheckBox.State == NSCellStateValue.On;
			_data.PrintNotes = viewPrintNotesCheckBox.State == NSCellStateValue.On;
		}

		/// <summary>
		/// Ticks the first-columns checkbox only when the value really changed. For example, with a
		/// baseline of 3, stepping to 4 ticks the box and moves the baseline to 4; unreadable text
		/// keeps the baseline, changes nothing and flags the error.
		/// </summary>
		void ViewPrintFirstMppEditorChangedValue()
		{
			int viewPrintFirstMppEditorValue;
			if (!Int32.TryParse(viewPrintFirstMppEditor.StringValue, out viewPrintFirstMppEditorValue))
			{
				viewPrintFirstMppEditorValue = _oldViewFirstStepperValue;
				_shouldDisplayErrorMessage = true;
			}
			if (_oldViewFirstStepperValue != viewPrintFirstMppEditorValue)
			{
				viewPrintFirstCheckBox.State = NSCellStateValue.On;
				_oldViewFirstStepperValue = viewPrintFirstMppEditorValue;
			}
		}




		/// <summary>
		/// Loads the calendar tab only when that tab is supported; a months-per-page value other
		/// than 1 or 2 leaves both radio buttons off.
		/// </summary>
		void InitViewCalendarTab()
		{
			if (_advancedSettings.HasViewCalendar)
			{
				calendarOneMonthRadioButton.State = _advancedSettings.PrintMonthsPerPage == 1 ? NSCellStateValue.On : NSCellStateValue.Off;
				calendarTwoMonthsRadioButton.State = _advancedSettings.PrintMonthsPerPage == 2 ? NSCellStateValue.On : NSCellStateValue.Off;
				calendarPrintTitleCheckBox.State = _advancedSettings.PrintTitle ? NSCellStateValue.On : NSCellStateValue.Off;
				calendarShowAdditionalCheckBox.State = _advancedSettings.ShowAdditional ? NSCellStateValue.On : NSCellStateValue.Off;
				calendarAfterEveryRadioButton.State = _advancedSettings.ShowAdditionalType == AdditionalType.AfterEveryPage ? NSCellStateValue.On : NSCellStateValue.Off;
				calendarAfterLastRadioButton.State = _advancedSettings.ShowAdditionalType == AdditionalType.AfterLastPage ? NSCellStateValue.On : NSCellStateValue.Off;

				// The after-every / after-last choices are enabled only while the additional-tasks
				// box is checked.
				EnableCalendarRadioButtonsAdditional();
				calendarShowAdditionalCheckBox.State = _advancedSettings.ShowAdditional ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}

		/// <summary>
		/// Any state other than one month on is saved as two months per page.
		/// </summary>
		void SetValueForCalendarMonths()
		{
			if (calendarOneMonthRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.PrintMonthsPerPage = 1;
			}
			else
			{
				_advancedSettings.PrintMonthsPerPage = 2;
			}
		}

		partial void CalendarMonthsRadioButtonChanged (NSButton sender)
		{
		}

		/// <summary>
		/// Any state other than after-every on is saved as after the last page.
		/// </summary>
		void SetValueForCalendarAdditionalTasksType()
		{
			if (calendarAfterEveryRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.ShowAdditionalType = AdditionalType.AfterEveryPage;
			}
			else
			{
				_advancedSettings.ShowAdditionalType = AdditionalType.AfterLastPage;
			}
		}

		partial void CalendarAdditionalRadioButtonChanged (NSButton sender)
		{

		}

		void SetValueForCalendarPrintTitle()
		{
			_advancedSettings.PrintTitle = calendarPrintTitleCheckBox.State == NSCellStateValue.On;
		}

		/// <summary>
		/// Refreshes the enabled state of the dependent radio buttons before storing the checkbox,
		/// so the controls match the saved value.
		/// </summary>
		void SetValueForCalendarAdditionalTasks()
		{
			EnableCalendarRadioButtonsAdditional();
			_advancedSettings.ShowAdditional = calendarShowAdditionalCheckBox.State == NSCellStateValue.On;
		}

		void EnableCalendarRadioButtonsAdditional()
		{
			calendarAfterEveryRadioButton.Enabled =
				(calendarShowAdditionalCheckBox.State == NSCellStateValue.On);
			calendarAfterLastRadioButton.Enabled =
				(calendarShowAdditionalCheckBox.State == NSCellStateValue.On);
		}




		/// <summary>
		/// Sets up the scaling editors (adjust 10–400 %, fit 1–100 pages each way), then loads them
		/// from the settings when scaling is supported, or disables the whole tab.
		/// </summary>
		void InitScalingTab()
		{
			scalingAdjustToMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 10,
				Max = 400,
				Increment = 1,
				Value = 100,
				SpaceBeforeSuffix = false
			};
			scalingAdjustToMppEditor.mppDataType = MPPFieldType.INT;
			// These texts are placeholders; when HasScaling is true they are replaced from
			// AdjustTo and FitTo below.
			scalingAdjustToMppEditor.SetText(_advancedSettings.PrintColumnsCount.ToString());
			scalingAdjustToMppEditor.IsPlaceHolderShown = false;

			scalingFitWideMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 1,
				Max = 100,
				Increment = 1,
				Value = 1,
				SpaceBeforeSuffix = false
			};
			scalingFitWideMppEditor.mppDataType = MPPFieldType.INT;
			scalingFitWideMppEditor.SetText(_advancedSettings.PrintColumnsCount.ToString());
			scalingFitWideMppEditor.IsPlaceHolderShown = false;

			scalingFitTallMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 1,
				Max = 100,
				Increment = 1,
				Value = 1,
				SpaceBeforeSuffix = false
			};
			scalingFitTallMppEditor.mppDataType = MPPFieldType.INT;
			scalingFitTallMppEditor.SetText(_advancedSettings.PrintColumnsCount.ToString());
			scalingFitTallMppEditor.IsPlaceHolderShown = false;

			if (_advancedSettings.HasScaling)
			{				
				// Default scaling is shown as Adjust to; with the Fit option available, the two
				// radio buttons are then made complements of each other.
				scalingAdjustToRadioButton.State = _advancedSettings.Scaling == ScalingType.Adjust || 
					_advancedSettings.Scaling == ScalingType.Default ? NSCellStateValue.On : NSCellStateValue.Off;
				scalingFitToRadioButton.Enabled = _advancedSettings.HasScalingFitInto;
				if (scalingFitToRadioButton.Enabled)
				{
					scalingFitToRadioButton.State = _advancedSettings.Scaling == ScalingType.Fit ?
						NSCellStateValue.On : NSCellStateValue.Off;
					scalingAdjustToRadioButton.State = scalingFitToRadioButton.State == NSCellStateValue.Off ?
						NSCellStateValue.On : NSCellStateValue.Off;
					scalingAdjustToMppEditor.Enabled = scalingFitToRadioButton.State == NSCellStateValue.Off;
					scalingNormalSizeLabel.Enabled = scalingFitToRadioButton.State == NSCellStateValue.Off;
				}
				scalingAdjustToMppEditor.SetText(_advancedSettings.AdjustTo.ToString());
				scalingFitWideMppEditor.SetText(_advancedSettings.FitTo.Width.ToString());
				scalingFitTallMppEditor.SetText(_advancedSettings.FitTo.Height.ToString());
				// Both calls are needed to set the enabled and gray state of every editor and
				// label; the second call overwrites the first, which gives the same result as long
				// as the two radio buttons are complementary.
				SetScalingUIElements(scalingAdjustToRadioButton);
				SetScalingUIElements(scalingFitToRadioButton);
			}
			else
			{
				scalingAdjustToRadioButton.Enabled = false;
				scalingFitToRadioButton.Enabled = false;
				scalingAdjustToMppEditor.Enabled = false;
				scalingFitWideMppEditor.Enabled = false;
				scalingFitTallMppEditor.Enabled = false;
				scalingNormalSizeLabel.Enabled = false;
				scalingPagesWideLabel.Enabled = false;
				scalingTallLabel.Enabled = false;
			}
		}

		/// <summary>
		/// Enables the editors and labels of the chosen mode and grays out the other mode's, keyed
		/// on which radio button is passed in.
		/// </summary>
		void SetScalingUIElements(NSButton sender)
		{
			if(sender == scalingAdjustToRadioButton)
			{
				scalingAdjustToMppEditor.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.On;
				scalingNormalSizeLabel.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.On;
				scalingNormalSizeLabel.TextColor = scalingNormalSizeLabel.Enabled ? NSColor.Black : NSColor.Gray;
				scalingFitWideMppEditor.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.Off;
				scalingFitTallMppEditor.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.Off;
				scalingPagesWideLabel.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.Off;
				scalingTallLabel.Enabled = scalingAdjustToRadioButton.State == NSCellStateValue.Off;
				scalingPagesWideLabel.TextColor = scalingPagesWideLabel.Enabled ? NSColor.Black : NSColor.Gray;
				scalingTallLabel.TextColor = scalingTallLabel.Enabled ? NSColor.Black : NSColor.Gray;
			}
			else if(sender == scalingFitToRadioButton)
			{
				scalingAdjustToMppEditor.Enabled = scalingFitToRadioButton.State == NSCellStateValue.Off;
				scalingNormalSizeLabel.Enabled = scalingFitToRadioButton.State == NSCellStateValue.Off;
				scalingNormalSizeLabel.TextColor = scalingNormalSizeLabel.Enabled ? NSColor.Black : NSColor.Gray;
				scalingFitWideMppEditor.Enabled = scalingFitToRadioButton.State == NSCellStateValue.On;
				scalingFitTallMppEditor.Enabled = scalingFitToRadioButton.State == NSCellStateValue.On;
				scalingPagesWideLabel.Enabled = scalingFitToRadioButton.State == NSCellStateValue.On;
				scalingTallLabel.Enabled = scalingFitToRadioButton.State == NSCellStateValue.On;
				scalingPagesWideLabel.TextColor = scalingPagesWideLabel.Enabled ? NSColor.Black : NSColor.Gray;
				scalingTallLabel.TextColor = scalingTallLabel.Enabled ? NSColor.Black : NSColor.Gray;
			}
		}

		partial void ScalingRadioButtonChanged (NSButton sender)
		{
			SetScalingUIElements(sender);
		}

		/// <summary>
		/// Called only while Adjust to is on. 100 % is stored as Default scaling and any other
		/// value as Adjust; for example, 150 gives Adjust with AdjustTo 150. Unreadable text flags
		/// the error and stores nothing.
		/// </summary>
		void SetValueForScalingAdjustTo()
		{
			int adjustTo;
			if (!Int32.TryParse(scalingAdjustToMppEditor.StringValue, out adjustTo))
			{
				adjustTo = 100;
				_shouldDisplayErrorMessage = true;
				return;
			}
			if (scalingAdjustToRadioButton.State == NSCellStateValue.On)
			{
				if (adjustTo == 100)
				{
					_advancedSettings.Scaling = ScalingType.Default;
				}
				else
				{
					_advancedSettings.Scaling = ScalingType.Adjust;
				}
				_data.IsScaledToAdjust = true;
			}
			_data.AdjustTo = adjustTo;
			_advancedSettings.AdjustTo = adjustTo;
		}

		/// <summary>
		/// Stores the fit-to pages. Unreadable width or height falls back to 1 page and is still
		/// written, but the flagged error keeps the window open.
		/// </summary>
		void SetValueForScalingFitTo()
		{
			if (scalingFitToRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.Scaling = ScalingType.Fit;
				_data.IsScaledToAdjust = false;
			}
			int width;
			if (!Int32.TryParse(scalingFitWideMppEditor.StringValue, out width))
			{
				width = 1;
				_shouldDisplayErrorMessage = true;
			}
			int height;
			if(!Int32.TryParse(scalingFitTallMppEditor.StringValue, out height))
			{
				height = 1;
				_shouldDisplayErrorMessage = true;
			}
			_advancedSettings.FitTo.Width = width;
			_advancedSettings.FitTo.Height = height;
			_data.FitToXPagesWide = width;
			_data.FitByYTall = height;
		}




		/// <summary>
		/// Without border support the border choice is locked to every page, so
		/// SetValueForMarginsBorder always saves EveryPage in that case.
		/// </summary>
		void InitMarginsTab()
		{
			if (_advancedSettings.HasBorder)
			{
				marginsEveryRadioButton.State = _advancedSettings.Borders == BordersType.EveryPage ? NSCellStateValue.On : NSCellStateValue.Off;
				marginsNoneRadioButton.State = _advancedSettings.Borders == BordersType.None ? NSCellStateValue.On : NSCellStateValue.Off;
			}
			else
			{
				marginsEveryRadioButton.Enabled = false;
				marginsNoneRadioButton.Enabled = false;
				marginsEveryRadioButton.State = NSCellStateValue.On;
			}

			var m = _advancedSettings.GetMargins();

			// Stored margins are hundredths; for example, m.Left = 60 with a ratio of 1 shows as
			// 0.6. The editors allow 0 to 5 in steps of 0.1.
			decimal left = (((decimal)m.Left) / 100) * _unitRatio;
			decimal right = (((decimal)m.Right) / 100) * _unitRatio;
			decimal top = (((decimal)m.Top) / 100) * _unitRatio;
			decimal bottom = (((decimal)m.Bottom) / 100) * _unitRatio;
			
			// Top
			marginsTopMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 0,
				Max = 5,
				Increment = .1,
				Value = (double)top,
				SpaceBeforeSuffix = false
			};
			marginsTopMppEditor.mppDataType = MPPFieldType.INT;
			marginsTopMppEditor.SetText(top.ToString());
			marginsTopMppEditor.IsPlaceHolderShown = false;

			// Right
			marginsRightMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 0,
				Max = 5,
				Increment = .1,
				Value = (double)right,
				SpaceBeforeSuffix = false
			};
			marginsRightMppEditor.mppDataType = MPPFieldType.INT;
			marginsRightMppEditor.SetText(right.ToString());
			marginsRightMppEditor.IsPlaceHolderShown = false;

			// Bottom
			marginsBottomMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 0,
				Max = 5,
				Increment = .1,
				Value = (double)bottom,
				SpaceBeforeSuffix = false
			};
			marginsBottomMppEditor.mppDataType = MPPFieldType.INT;
			marginsBottomMppEditor.SetText(bottom.ToString());
			marginsBottomMppEditor.IsPlaceHolderShown = false;

			// Left
			marginsLeftMppEditor.mppData = new TextFieldWithStepper.StepperModel()
			{
				Min = 0,
				Max = 5,
				Increment = .1,
				Value = (double)left,
				SpaceBeforeSuffix = false
			};
			marginsLeftMppEditor.mppDataType = MPPFieldType.INT;
			marginsLeftMppEditor.SetText(left.ToString());
			marginsLeftMppEditor.IsPlaceHolderShown = false;
		}

		partial void MarginsBorderRadioButtonChanged (NSButton sender)
		{

		}

		/// <summary>
		/// The border radio button sets both the settings enum and the view's flag.
		/// </summary>
		void SetValueForMarginsBorder()
		{
			if (marginsEveryRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.Borders = BordersType.EveryPage;
			}
			else
			{
				_advancedSettings.Borders = BordersType.None;
			}
			_data.BordersAroundEveryPage = marginsEveryRadioButton.State == NSCellStateValue.On;
		}

		/// <summary>
		/// Parses all four margins, then converts back to hundredths only when no parse error has
		/// been flagged so far. For example, 0.75 becomes (int)(0.75 / 1 * 100) = 75; the cast
		/// truncates, so 0.755 also becomes 75.
		/// </summary>
		void SetValueForMargins()
		{
			decimal left;
			if(!decimal.TryParse(marginsLeftMppEditor.StringValue, out left))
			{
				left = 0.6M;
				_shouldDisplayErrorMessage = true;
			}
			decimal right;
			if(!decimal.TryParse(marginsRightMppEditor.StringValue, out right))
			{
				right = 0.6M;
				_shouldDisplayErrorMessage = true;
			}
			decimal top;
			if (!decimal.TryParse(marginsTopMppEditor.StringValue, out top))
			{
				top = 0.6M;
				_shouldDisplayErrorMessage = true;
			}
			decimal bottom;
			if (!decimal.TryParse(marginsBottomMppEditor.StringValue, out bottom))
			{
				bottom = 0.6M;
				_shouldDisplayErrorMessage = true;
			}
			if (!_shouldDisplayErrorMessage)
			{
				int leftMargin = (int)((left / _unitRatio) * 100);
				int rightMargin = (int)((right / _unitRatio) * 100);
				int topMargin = (int)((top / _unitRatio) * 100);
				int bottomMargin = (int)((bottom / _unitRatio) * 100);
				var margins = new Margins(leftMargin, rightMargin, topMargin, bottomMargin);
				_advancedSettings.SetMargins(margins);
			}
		}

		/// <summary>
		/// Shows the localized number error, blocks the close through _shouldSave and clears the
		/// flag so the next OK or Print starts clean.
		/// </summary>
		void ShowParseErrorMessage()
		{
			ErrorHandler.ShowMessage(
				AppDelegate.lang.ValueForKey(new NSString("kNumberParseErrorMessage")),
				NSAlertStyle.Informational);
			_shouldSave = false;
			_shouldDisplayErrorMessage = false;
		}



		/// <summary>
		/// The header tab starts from the view's stored RTF, and the shared editor edits this
		/// container while the header tab is selected.
		/// </summary>
		void InitHeaderTab()
		{
			_headerLCRContainer = new LeftCenterRightContainer()
			{
				LeftRtf = _data.Header_RTF_Left,
				CenterRtf = _data.Header_RTF_Center,
				RightRtf = _data.Header_RTF_Right
			};
		}

		/// <summary>
		/// Copies the header container back to the view; it relies on SetRtfAccordingToSelectedTab
		/// having run first.
		/// </summary>
		void SetValueForHeader()
		{
			_data.Header_RTF_Left = _headerLCRContainer.LeftRtf;
			_data.Header_RTF_Center = _headerLCRContainer.CenterRtf;
			_data.Header_RTF_Right = _headerLCRContainer.RightRtf;
		}

		/// <summary>
		/// Reads the three RTF strings from the shared editor's current container, passes them with
		/// the project file to UpdateFields, and renders the resulting txtTemp* RTF into an image
		/// sized to the preview; rtfPosition names the part that changed, and All is used after a
		/// tab switch.
		/// </summary>
		void DrawInPreview(RtfPosition rtfPosition)
		{
			string tempLeftRtf = this._commonTabView.LeftCenterRightContainer.LeftRtf;
			string tempCenterRtf = this._commonTabView.LeftCenterRightContainer.CenterRtf;
			string tempRightRtf = this._commonTabView.LeftCenterRightContainer.RightRtf;
			_advancedSettings.UpdateFields(_file, tempLeftRtf, tempCenterRtf, tempRightRtf);
			var image = _nevronImageHelper.DrawTextViewsContentOnImage((int)_commonPreview.Frame.Width, (int)_commonPreview.Frame.Height, _advancedSettings.txtTempLeft.Rtf, _advancedSettings.txtTempCenter.Rtf, _advancedSettings.txtTempRight.Rtf, rtfPosition);
			_commonPreview.Image = image.Image;
			_commonPreview.Display();
		}

		void InitFooterTab()
		{
			_footerLCRContainer = new LeftCenterRightContainer()
			{
				LeftRtf = _data.Footer_RTF_Left,
				CenterRtf = _data.Footer_RTF_Center,
				RightRtf = _data.Footer_RTF_Right
			};
		}

		void SetValueForFooter()
		{
			_data.Footer_RTF_Left = _footerLCRContainer.LeftRtf;
			_data.Footer_RTF_Center = _footerLCRContainer.CenterRtf;
			_data.Footer_RTF_Right = _footerLCRContainer.RightRtf;
		}




		/// <summary>
		/// Selects the radio button for the stored legend type; any other value leaves all three
		/// off, and SetValueForLegendType then leaves the type as it was.
		/// </summary>
		void InitLegendTab()
		{
			switch (_advancedSettings.PrintLegend)
			{
				case LegendType.Page:
					legendPageRadioButton.State = NSCellStateValue.On;
					break;
				case LegendType.None:
					legendNoneRadioButton.State = NSCellStateValue.On;
					break;
				case LegendType.Document:
					legendEveryRadioButton.State = NSCellStateValue.On;
					break;
			}

			_legendLCRContainer = new LeftCenterRightContainer()
			{
				LeftRtf = _data.Legend_RTF_Left,
				CenterRtf = _data.Legend_RTF_Center,
				RightRtf = _data.Legend_RTF_Right
			};
		}

		partial void LegendRadioButtonChanged (NSButton sender)
		{

		}

		void SetValueForLegendType()
		{
			if (legendEveryRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.PrintLegend = LegendType.Document;
				_data.LegendType = LegendType.Document;
			}
			else if (legendPageRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.PrintLegend = LegendType.Page;
				_data.LegendType = LegendType.Page;
			}
			else if (legendNoneRadioButton.State == NSCellStateValue.On)
			{
				_advancedSettings.PrintLegend = LegendType.None;
				_data.LegendType = LegendType.None;
			}
		}

		void SetValueForLegendContent()
		{
			_data.Legend_RTF_Left = _legendLCRContainer.LeftRtf;
			_data.Legend_RTF_Center = _legendLCRContainer.CenterRtf;
			_data.Legend_RTF_Right = _legendLCRContainer.RightRtf;
		}





		/// <summary>
		/// The timescale range can be edited only when view data exists, the view has a timescale
		/// or is team scheduling, and it is not a usage report; otherwise it is fixed to the
		/// project start and finish, with All selected.
		/// </summary>
		void InitTimescaleTab()
		{
			var isEnabled = true;
			if (_advancedSettings.ViewData != null && (_advancedSettings.HasTimescale || _advancedSettings.ViewData.ScreenType == ScreenTypes.TeamScheduling) && 
				_advancedSettings.ViewData.ScreenType != ScreenTypes.UsageReport)
			{
				// DateTime.MinValue marks "no stored range", which is what SetValueForTimescaleAll
				// writes, so the editors fall back to the project dates.
				_timescaleDateFrom = _file.PageSetupTimescaleDateRangeStart != DateTime.MinValue ?
					_file.PageSetupTimescaleDateRangeStart : _file.ProjectHeader.StartDate;
				_timescaleDateTo = _file.PageSetupTimescaleDateRangeFinish != DateTime.MinValue ?
					_file.PageSetupTimescaleDateRangeFinish : _file.ProjectHeader.FinishDate;
				timescaleAllRadioButton.State = _file.PageSetupTimescaleType == PageSetupTimescaleType.All ? NSCellStateValue.On : NSCellStateValue.Off;
				timescaleDatesRadioButton.State = _file.PageSetupTimescaleType == PageSetupTimescaleType.DateRange ? NSCellStateValue.On : NSCellStateValue.Off;
			}
			else
			{
				isEnabled = false;
				_timescaleDateFrom = _file.ProjectHeader.StartDate;
				_timescaleDateTo = _file.ProjectHeader.FinishDate;
				timescaleDatesRadioButton.Enabled = false;
				timescaleFromLabel.Enabled = false;
				timescaleFromLabel.TextColor = NSColor.Gray;
				timescaleToLabel.Enabled = false;
				timescaleToLabel.TextColor = NSColor.Gray;
				timescaleAllRadioButton.State = NSCellStateValue.On;
			}

			var date = new MPPDate(_file, _timescaleDateFrom);
			timescaleFromMppEditor.mppData = date;
			timescaleFromMppEditor.mppDataType = MPPFieldType.MPPDate;
			timescaleFromMppEditor.datePickerShowsClock = false;
			timescaleFromMppEditor.DisplayNoneAsOption = false;
			timescaleFromMppEditor.parentFile = _file;
			if (date != null)
			{
				timescaleFromMppEditor.SetText(date.ToString());
			}
			timescaleFromMppEditor.allowKeyboardForLists = true;
			timescaleFromMppEditor.IsPlaceHolderShown = false;
			// Picking a date switches the choice to a date range through FromDatePickerChanged and
			// ToDatePickerChanged.
			timescaleFromMppEditor.DatePickerValueChanged += () =>
			{
				FromDatePickerChanged();
			};
			timescaleFromMppEditor.Editable = isEnabled;

			var date1 = new MPPDate(_file, _timescaleDateTo);
			timescaleToMppEditor.mppData = date1;
			timescaleToMppEditor.mppDataType = MPPFieldType.MPPDate;
			timescaleToMppEditor.datePickerShowsClock = false;
			timescaleToMppEditor.DisplayNoneAsOption = false;
			timescaleToMppEditor.parentFile = _file;
			if (date1 != null)
			{
				timescaleToMppEditor.SetText(date1.ToString());
			}
			timescaleToMppEditor.allowKeyboardForLists = true;
			timescaleToMppEditor.IsPlaceHolderShown = false;
			timescaleToMppEditor.DatePickerValueChanged += () =>
			{
				ToDatePickerChanged();
			};
			timescaleToMppEditor.Editable = isEnabled;
		}

		/// <summary>
		/// Ignored while a radio handler is rewriting the editors. Otherwise it selects the
		/// date-range option, remembers the new start, and warns if the finish is now earlier; the
		/// value is kept, and Verify rejects it later on OK.
		/// </summary>
		void FromDatePickerChanged()
		{
			if(!_inRadioCheck)
			{
				// Raised so that TimescaleRadioButtonChanged does not reload the editors while
				// this handler is changing the radio state.
				_inDateChange = true;
				if (timescaleDatesRadioButton.State == NSCellStateValue.Off)
				{
					timescaleDatesRadioButton.State = NSCellStateValue.On;
				}
				try
				{
					_timescaleDateFrom = ParseDate(timescaleFromMppEditor);
					if (_timescaleDateTo < _timescaleDateFrom)
					{
						var alert = new NSAlert();
						alert.MessageText = @"The From date must be before To date.";
						var result = alert.RunModal();
					}
				}
				catch
				{
					return;
				}
				_inDateChange = false;
			}
		}

		/// <summary>
		/// Mirror of FromDatePickerChanged for the finish date, with the same warning when the
		/// finish falls before the start.
		/// </summary>
		void ToDatePickerChanged()
		{
			if (!_inRadioCheck)
			{
				_inDateChange = true;
				if (timescaleDatesRadioButton.State == NSCellStateValue.Off)
				{
					timescaleDatesRadioButton.State = NSCellStateValue.On;
				}
				try
				{
					_timescaleDateTo = ParseDate(timescaleToMppEditor);
					if (_timescaleDateTo < _timescaleDateFrom)
					{
						var alert = new NSAlert();
						alert.MessageText = @"The From date must be before To date.";
						var result = alert.RunModal();
					}
				}
				catch
				{
					return;
				}
				_inDateChange = false;
			}
		}

		/// <summary>
		/// Dates reloads both editors from the last remembered range; All shows the project start
		/// and finish. _inRadioCheck is raised while the editors are set, so the picker handlers do
		/// not react to those changes.
		/// </summary>
		partial void TimescaleRadioButtonChanged (NSButton sender)
		{
			if(sender == timescaleDatesRadioButton)
			{
				if(timescaleDatesRadioButton.State == NSCellStateValue.On && !_inDateChange)
				{
					_inRadioCheck = true;
					var fromDate = new MPPDate(_file, _timescaleDateFrom);
					timescaleFromMppEditor.SetDate((DateTime)fromDate);
					timescaleFromMppEditor.SetText(fromDate.ToString());
					var toDate = new MPPDate(_file, _timescaleDateTo);
					timescaleToMppEditor.SetDate((DateTime)toDate);
					timescaleToMppEditor.SetText(toDate.ToString());
					_inRadioCheck = false;
				}
			}
			else if(sender == timescaleAllRadioButton)
			{
				if (timescaleAllRadioButton.State == NSCellStateValue.On)
				{
					_inRadioCheck = true;
					var fromDate = new MPPDate(_file, _file.ProjectHeader.StartDate);
					timescaleFromMppEditor.SetDate((DateTime)fromDate);
					timescaleFromMppEditor.SetText(fromDate.ToString());
					var toDate = new MPPDate(_file, _file.ProjectHeader.FinishDate);
					timescaleToMppEditor.SetDate((DateTime)toDate);
					timescaleToMppEditor.SetText(toDate.ToString());
					_inRadioCheck = false;
				}
			}
		}

		/// <summary>
		/// Verify has already parsed both editors under the same condition, so ParseDate is
		/// expected to succeed here.
		/// </summary>
		void SetValueForTimescaleDates()
		{
			if (_advancedSettings.HasTimescale || (_advancedSettings.ViewData != null && _advancedSettings.ViewData.ScreenType == ScreenTypes.TeamScheduling))
			{
				_file.PageSetupTimescaleType = PageSetupTimescaleType.DateRange;
				_file.PageSetupTimescaleDateRangeStart = ParseDate(timescaleFromMppEditor);
				_file.PageSetupTimescaleDateRangeFinish = ParseDate(timescaleToMppEditor);
			}
		}

		/// <summary>
		/// Resets the stored range to MinValue, which InitTimescaleTab reads as "use project
		/// dates".
		/// </summary>
		void SetValueForTimescaleAll()
		{
			if (_advancedSettings.ViewData != null && (_advancedSettings.HasTimescale || _advancedSettings.ViewData.ScreenType == ScreenTypes.TeamScheduling) &&
				_advancedSettings.ViewData.ScreenType != ScreenTypes.UsageReport)
			{
				_file.PageSetupTimescaleType = PageSetupTimescaleType.All;
				_file.PageSetupTimescaleDateRangeStart = DateTime.MinValue;
				_file.PageSetupTimescaleDateRangeFinish = DateTime.MinValue;
			}
		}

		/// <summary>
		/// Returns the date held by the editor's MPPDate when there is one; otherwise it parses the
		/// text and throws if the text is unreadable.
		/// </summary>
		DateTime ParseDate(MPPFieldEditor editor)
		{
			if(editor.mppData != null && editor.mppData is MPPDate)
			{
				return ((MPPDate)editor.mppData).Date;
			}
			return DateTime.Parse(editor.StringValue);
		}

		#endregion

		/// <summary>
		/// Fills every window, tab, button and label title from localized strings; SetName must run
		/// first so that the window title can end with the settings name.
		/// </summary>
		public void SetLanguage()
		{
			_advancedSettings.SetName();
			Window.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_PageSetup")) + " - " + _advancedSettings.Name;
			printButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFile_Print"));
			buttonOk.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kOK"));
			buttonCancel.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kCancel"));
			helpBtn.Title = MyDocument.GetRibbonText(@"kHelp");
			marginsTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins"));
			legendTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Legend"));
			viewTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View"));
			viewCalendarTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View"));
			headerTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Header"));
			footerTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Footer"));
			timescaleTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_Timescale"));
			// Timescale radio titles are replaced only for Tasks or Resources; any other name
			// keeps the titles from the nib.
			if (_advancedSettings.TRName == "Tasks")
			{
				timescaleAllRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Tasks_All"));
				timescaleDatesRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Tasks_Range"));
			}
			else if (_advancedSettings.TRName == "Resources")
			{
				timescaleAllRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Resources_All"));
				timescaleDatesRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Resources_Range"));
			}
			scalingTabItem.Label = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_Scaling"));
			scalingAdjustToRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_AdjustTo"));
			scalingFitToRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_FitTo"));
			scalingNormalSizeLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_NormalSize"));
			scalingPagesWideLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_PagesWideBy"));
			scalingTallLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Page_Tall"));
			marginsLeftLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_Left"));
			marginsTopLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_Top"));
			marginsRightLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_Right"));
			marginsBottomLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_Bottom"));
			marginsBordersAroundLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_BordersAround"));
			marginsEveryRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_EveryPage"));
			marginsNoneRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Margins_None"));
			legendEveryRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Legend_EveryPage"));
			legendPageRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Legend_LegendPage"));
			legendNoneRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Legend_None"));
			viewPrintAllCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintAllSheet"));
			viewPrintFirstCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintFirst"));
			viewColumnsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_ColumnsOnAll"));
			viewPrintNotesCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintNotes"));
			viewPrintBlankCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintBlankPages"));
			calendarMonthsPerPageLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_MonthsPerPage"));
			calendarDetailsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_Details"));
			calendarPrintTitleCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintTitle"));
			calendarShowAdditionalCheckBox.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintAdd"));
			calendarAfterEveryRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintAddEvery"));
			calendarAfterLastRadioButton.Title = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_View_PrintAddLast"));
			timescaleFromLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Tasks_From"));
			timescaleToLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Tasks_To"));
			// All three preview labels share one localized caption.
			footerPreviewLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Header_Preview"));
			headerPreviewLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Header_Preview"));
			legendPreviewLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Header_Preview"));
			legendDetailsLabel.StringValue = MyDocument.ValueForKeyWithoutAmp(new NSString(@"kFRMPageSetup_Legend_AutoLegendTypeText"));
		}
	}
}
