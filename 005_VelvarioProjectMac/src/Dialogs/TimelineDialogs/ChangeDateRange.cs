/*
 * Lets the user choose the date range shown on a timeline: either the project's earliest start and
 * finish, or two custom dates. It serves two kinds of caller. With a plain STimeline view, the
 * chosen dates are written into the view and its changeDateRangeAction is invoked. With a
 * TimelineViewController, the dates go to UpDateDefinitionDates, and a pair of DateTime.MinValue
 * stands for "use project dates". Custom dates are checked in the order empty, unparseable, then
 * start after finish before anything is applied. showDialog runs the window modally, and the modal
 * session ends when the window closes.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

using Velvario.Views.Timeline.TimelineView;
using Velvario.HPV_Solo.Sources.Screens.Timeline;
using SolroTro;
using ValdeTra.Mpp;

using ValdeTra.src.support.Tracking;


namespace Velvario.ProjectMac.Dialogs.TimelineDialogs
{
	/// <summary>
	/// The registered name lets the nib instantiate this controller, and base("ChangeDateRange")
	/// loads the nib of the same name.
	/// </summary>
	[Register ("ChangeDateRange")]
	public class ChangeDateRange : NSWindowController
	{
		MyDocument _document;

		DateTime _startDate;
		DateTime _finishDate;

		STimeline _timelineView;

		TimelineViewController _timelineViewController;

		bool _isEnhancedTimeline;

		/// <summary>
		/// Plain-timeline mode: the initial dates are taken from the view itself.
		/// </summary>
		public ChangeDateRange (STimeline timelineView) : base ("ChangeDateRange")
		{
			_timelineView = timelineView;
			_startDate = _timelineView.startDate;
			_finishDate = _timelineView.finishDate;
			Initialize ();
		}

		/// <summary>
		/// Enhanced mode: the initial dates come from the first timeline bar.
		/// </summary>
		public ChangeDateRange (TimelineViewController timelineViewController,MyDocument document) : base ("ChangeDateRange")
		{
			_document = document;
			_timelineViewController = timelineViewController;
			_isEnhancedTimeline = true;
			// A bar with a null start or finish makes .Value throw, which falls back to the
			// project's earliest start and finish. With no bars, both dates stay at DateTime's
			// default.
			try
			{
				if (timelineViewController.TimelineDefinition.TimelineBars.Count > 0)
				{
					var timelineBar = _timelineViewController.TimelineDefinition.TimelineBars[0];
					_startDate = timelineBar.StartDate.Value;
					_finishDate = timelineBar.FinishDate.Value;
				}
			}
			catch (Exception)
			{
				_startDate = AlveTra.Global.app.mFile.EarliestStart;
				_finishDate = AlveTra.Global.app.mFile.ProjectHeader.FinishDate;
			}

			Initialize ();
		}

		// Called when created from unmanaged code
		public ChangeDateRange (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ChangeDateRange (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}


		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened (this.GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// The outlets are wired here rather than in the constructor, because they are only
			// connected once the nib has loaded.
			var cachedStartDate = (DateTime)startDatePicker.DateValue;
			var cachedFinishDate = (DateTime)finishDatePicker.DateValue;

			// Closing the window triggers WindowWillClose, which ends the modal loop started by
			// showDialog.
			cancelButton.Activated += (sender, e) => {
				Close();
			};

			helpBtn.Activated += (sender, e) => {
				MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(146));
			};

			okButton.Activated += (sender, e) => {
				if(_isEnhancedTimeline)
				{
					OkButtonActivatedOnEnhancedTimelineView();
				} else {
					OkButtonActivated();
				}
			};

			// The two check buttons act as a radio pair: turning one on clears the other, and the
			// date pickers are enabled only for the custom choice.
			customCheckButton.Activated += (sender, e) => {
				projectStartCheckButton.State = NSCellStateValue.Off;
				SetStateForDatePickers(true);
			};

			projectStartCheckButton.Activated += (sender, e) => {
				customCheckButton.State = NSCellStateValue.Off;
				SetStateForDatePickers(false);
			};


			// In plain mode, any difference from the project's span preselects custom dates. For
			// example, a view set to the exact earliest start and finish opens with "use project
			// dates" selected and blank, disabled pickers.
			if(_isEnhancedTimeline)
			{
				SetFieldsValuesEnhancedTimeline();
			}
			else if (_startDate != AlveTra.Global.app.mFile.EarliestStart || _finishDate != AlveTra.Global.app.mFile.ProjectHeader.FinishDate) {
				customCheckButton.State = NSCellStateValue.On;
				projectStartCheckButton.State = NSCellStateValue.Off;

				InitMppFieldEditor (startDatePicker, new MPPDate (AlveTra.Global.app.mFile, _startDate), MPPFieldType.MPPDate, true);
				InitMppFieldEditor (finishDatePicker, new MPPDate (AlveTra.Global.app.mFile, _finishDate), MPPFieldType.MPPDate, true);

				SetStateForDatePickers (true);
			} else {
				customCheckButton.State = NSCellStateValue.Off;
				projectStartCheckButton.State = NSCellStateValue.On;

				// The pickers are bound to today's date so that they hold a valid value, but their
				// text is cleared so they appear empty.
				InitMppFieldEditor (startDatePicker, new MPPDate (AlveTra.Global.app.mFile, DateTime.Today), MPPFieldType.MPPDate, true);
				InitMppFieldEditor (finishDatePicker, new MPPDate (AlveTra.Global.app.mFile, DateTime.Today), MPPFieldType.MPPDate, true);

				startDatePicker.SetText (string.Empty);
				finishDatePicker.SetText (string.Empty);

				SetStateForDatePickers (false);
			}

			SetLanguage ();
		}

		void SetFieldsValuesEnhancedTimeline()
		{
			if(!_isEnhancedTimeline)
			{
				return;
			}

			// With no controller or no bars, the check buttons and pickers stay as the nib defines
			// them.
			if((_timelineViewController?.TimelineDefinition.TimelineBars.Count ?? 0) <= 0)
			{
				return;
			}

			if (_timelineViewController.TimelineDefinition.TimelineBars[0].UseCustomDates) {
				customCheckButton.State = NSCellStateValue.On;
				projectStartCheckButton.State = NSCellStateValue.Off;

				InitMppFieldEditor(startDatePicker, new MPPDate(AlveTra.Global.app.mFile, _startDate), MPPFieldType.MPPDate, true);
				InitMppFieldEditor(finishDatePicker, new MPPDate(AlveTra.Global.app.mFile, _finishDate), MPPFieldType.MPPDate, true);
			} else {
				customCheckButton.State = NSCellStateValue.Off;
				projectStartCheckButton.State = NSCellStateValue.On;

				InitMppFieldEditor(startDatePicker, new MPPDate(AlveTra.Global.app.mFile, DateTime.Today), MPPFieldType.MPPDate, true);
				InitMppFieldEditor(finishDatePicker, new MPPDate(AlveTra.Global.app.mFile, DateTime.Today), MPPFieldType.MPPDate, true);

				startDatePicker.SetText(string.Empty);
				finishDatePicker.SetText(string.Empty);

				SetStateForDatePickers(false);
			}
		}

		void OkButtonActivated()
		{
			// An invalid custom range shows an alert and keeps the dialog open. Choosing project
			// dates always applies them and closes.
			if (customCheckButton.State == NSCellStateValue.On) {
				if (CheckValidDates ()) {
					_timelineView.startDate = (DateTime)startDatePicker.DateValue;
					_timelineView.finishDate = (DateTime)finishDatePicker.DateValue;
					_timelineView.changeDateRangeAction?.Invoke();
					Close ();
				}
			} else {
				_timelineView.startDate = AlveTra.Global.app.mFile.EarliestStart;
				_timelineView.finishDate = AlveTra.Global.app.mFile.ProjectHeader.FinishDate;
				_timelineView.changeDateRangeAction?.Invoke();
				Close ();
			}
		}

		void OkButtonActivatedOnEnhancedTimelineView()
		{
			if (customCheckButton.State == NSCellStateValue.On) {
			if (!CheckValidDates ()) {
			return;
			}

				_timelineViewController.UpDateDefinitionDates((DateTime)startDatePicker.DateValue,(DateTime)finishDatePicker.DateValue);
			} else {
				// DateTime.MinValue for both dates is the value passed for "use project dates".
				_timelineViewController.UpDateDefinitionDates(DateTime.MinValue,DateTime.MinValue);
			}
				Close ();
		}

		/// <summary>
		/// The checks run in a fixed order and stop at the first failure, so each failure shows
		/// exactly one alert.
		/// </summary>
		bool CheckValidDates(){
			if(startDatePicker.StringValue == string.Empty || finishDatePicker.StringValue == string.Empty)
			{
				ShowAlertMessage("kTimeline_DateRange_EmptyDates");
				return false;
			}	

			if(!CheckValidPickerStringValue(startDatePicker) || !CheckValidPickerStringValue(finishDatePicker))
			{
				ShowAlertMessage("kTimeline_DateRange_IncorrectDate_Alert");
				return false;
			}

			// Only the day parts are compared, so a start and finish on the same day pass whatever
			// their times are. A start of 5 March with a finish of 3 March fails.
			if (startDatePicker.DateValue.Date > finishDatePicker.DateValue.Date)
			{
				ShowAlertMessage ("kTimeline_DateRange_StartGreater");
				return false;
			}

			return true;
		}

		bool CheckValidPickerStringValue(MPPFieldEditor picker)
		{
			if(picker.StringValue == string.Empty)
			{
				return false;
			}

			DateTime tmp;
			// A plain DateTime parse with the current culture is tried first. The project-aware
			// parser is used only when it fails.
			if (DateTime.TryParse (picker.StringValue, out tmp))
			{
				return true;
			}

			if (TryParseToMPPDate(picker.StringValue) != DateTime.MinValue)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns DateTime.MinValue to signal failure, which CheckValidPickerStringValue treats as
		/// invalid.
		/// </summary>
		DateTime TryParseToMPPDate(string stringDate)
		{
			var file = AlveTra.Global.app.mFile;
			// The document's own project file is preferred over the global one, so parsing follows
			// that file's settings.
			if (_document != null)	file = _document.mppFile;

			DateTime parsedDate;
			try
			{
				// A throwaway field editor bound to the file performs the parse. Any exception
				// becomes MinValue, so the MPPDate fallback below is tried next.
				new MPPFieldEditor (this.Handle) {
					parentFile = file
				}.ParseDate (stringDate, out parsedDate, false);
			}
			catch (Exception) { parsedDate = DateTime.MinValue; }

			if (parsedDate != DateTime.MinValue) {
				return parsedDate;
			}

			var mppDate = new MPPDate(file, stringDate, false);
			return mppDate.Date;
		}

		void ShowAlertMessage(string key)
		{
			var alert = new NSAlert{ AlertStyle = NSAlertStyle.Critical, InformativeText = AlveTra.Global.lang.ValueForKey(key) };
			alert.RunModal();
		}

		/// <summary>
		/// The editor's parentFile is always the global project file, even when a document was
		/// passed in.
		/// </summary>
		void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool displayNoneAsOption = false)
		{
			fieldEditor.mppData = mppData;
			fieldEditor.mppDataType = type;
			fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
			fieldEditor.parentFile = AlveTra.Global.app.mFile;

			// Null data shows the localized "none" text only for calendar fields. Other null
			// fields keep their current text.
			if (mppData != null) {
				fieldEditor.SetText (mppData.ToString ());
			} else if (type == MPPFieldType.MPXCalendar){
				fieldEditor.SetText (AppDelegate.lang.ValueForKey("kcalendar_none"));
			}

			fieldEditor.allowKeyboardForLists = true;
			fieldEditor.IsPlaceHolderShown = false;
		}

		void SetStateForDatePickers(bool shouldEnable)
		{
			// The labels are dimmed together with their pickers, so the disabled state is visible
			// for both.
			startDatePicker.Enabled = shouldEnable;
			finishDatePicker.Enabled= shouldEnable;
			startLabel.Enabled = shouldEnable;
			finishLabel.Enabled = shouldEnable;
		}

		void SetLanguage()
		{
			projectStartCheckButton.Title = AlveTra.Global.lang.ValueForKey("kTimeline_DateRange_UseStartAndFinish");
			customCheckButton.Title = AlveTra.Global.lang.ValueForKey("kTimeline_DateRange_SetCustomDates");
			view.Title = AlveTra.Global.lang.ValueForKey("kTimeline_DateRange_SetTimeline");

			startLabel.StringValue = AlveTra.Global.lang.ValueForKey("kFRMTaskInfo_Gen_Start");
			finishLabel.StringValue = AlveTra.Global.lang.ValueForKey("kFRMTaskInfo_Gen_Finish");

			cancelButton.Title = ValdeTra.Mpp.MPPUtility.RemoveAmp(AlveTra.Global.lang.ValueForKey("kCancel"));
			okButton.Title = ValdeTra.Mpp.MPPUtility.RemoveAmp(AlveTra.Global.lang.ValueForKey("kOK"));
			helpBtn.Title = ValdeTra.Mpp.MPPUtility.RemoveAmp(AlveTra.Global.lang.ValueForKey("kHelp"));
		}

		#region DesignerOutlets

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton customCheckButton { get; set; }

		[Outlet]
		MPPFieldEditor finishDatePicker { get; set; }

		[Outlet]
		NSTextField finishLabel { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSButton projectStartCheckButton { get; set; }

		[Outlet]
		MPPFieldEditor startDatePicker { get; set; }

		[Outlet]
		NSTextField startLabel { get; set; }

		[Outlet]
		NSWindow view { get; set; }
		
		[Outlet]
		NSButton helpBtn { get; set; }


		/// <summary>
		/// Each outlet is disposed and then set to null, and the null checks make a second call do
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}
			if (customCheckButton != null) {
				customCheckButton.Dispose ();
				customCheckButton = null;
			}
			if (finishDatePicker != null) {
				finishDatePicker.Dispose ();
				finishDatePicker = null;
			}
			if (finishLabel != null) {
				finishLabel.Dispose ();
				finishLabel = null;
			}
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
			if (projectStartCheckButton != null) {
				projectStartCheckButton.Dispose ();
				projectStartCheckButton = null;
			}
			if (startDatePicker != null) {
				startDatePicker.Dispose ();
				startDatePicker = null;
			}
			if (startLabel != null) {
				startLabel.Dispose ();
				startLabel = null;
			}
			if (view != null) {
				view.Dispose ();
				view = null;
			}
			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}


		#endregion

		/// <summary>
		/// RunModalForWindow blocks until StopModal is called, and only then is the window hidden.
		/// </summary>
		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow (this.Window);
			this.Window.OrderOut (this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}
	}
}
