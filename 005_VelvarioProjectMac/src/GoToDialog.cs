/*
 * Runs a modal dialog that takes an ID and/or a date and moves the document's current screen to
 * the matching task or resource, or to that date. showDialog checks rights, then runs the window
 * modally until WindowWillClose stops the modal loop; AwakeFromNib sets up the date editor, the
 * localized texts and the button handlers. On OK, ButtonOkClicked turns the date text into a value
 * and picks by screen type whether to pass it on. GoTo then checks the ID against tasks or
 * resources through GetID before calling GoToID or GoToDate. Every warning GoTo shows sets
 * alertDialogRaised, which makes ButtonOkClicked clear both fields and keep the dialog open
 * instead of closing it.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using SolroTro.Funks;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("GoToDialog")]
	public class GoToDialog : NSWindowController
	{
		/// <summary>
		/// Project file whose active view supplies the screen type, tasks and resources;
		/// AwakeFromNib reads _file.ActiveViewData, so it needs a file set through the two-argument
		/// constructor.
		/// </summary>
		private MPPFile _file = null;
		private MyDocument _document;
		/// <summary>
		/// Localized warning texts filled by SetLanguage: message1 for empty input, message2 for an
		/// ID that is not an integer, message3 when going to the date throws, message4 for an ID
		/// with no match.
		/// </summary>
		string message1, 
			   message2, 
			   message3, 
			   message4;

        /// <summary>
        /// Set by GoTo each time it shows a warning; ButtonOkClicked reads it and resets it to
        /// decide between clearing the fields and closing.
        /// </summary>
        private bool alertDialogRaised;

        #region Constructors
        public GoToDialog() : base ("GoToDialog")
        {
        }

        public GoToDialog(MPPFile file,  MyDocument document) : base ("GoToDialog")
		{
			_file = file;
			_document = document;
		}

        #region early constructors
        // Called when created from unmanaged code
        public GoToDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GoToDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		// Shared initialization code
		void Initialize ()
		{
		}
        #endregion

        /// <summary>
        /// RunModalForWindow in showDialog returns only after StopModal, so every way of closing
        /// the window ends the modal run here.
        /// </summary>
        [Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			Tracking.Track_DialogOpened(this.GetType().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// The date editor starts from today's date, wrapped as an MPPDate tied to this file.
			InitMppFieldEditor (dateFieldEditor, new MPPDate (_file, DateTime.Today), MPPFieldType.MPPDate);
			SetLanguage();
			// GroupBy, TrackGantt and ImportExport screens disable the date field, so only an ID
			// can be entered there; ButtonOkClicked passes a null date for the same screens.
			switch(_file.ActiveViewData.ScreenType)
			{
				case ScreenTypes.GroupBy:
				case ScreenTypes.TrackGantt:
				case ScreenTypes.ImportExport:
					dateLabel.Enabled = false;
					dateFieldEditor.Editable = false;
					break;
			}

			okButton.Activated += (sender, e) =>
			{
                ButtonOkClicked();
			};
			
			cancelButton.Activated += (sender, e) =>
			{
			
				Close ();
				
			};
			
			helpBtn.Activated += (sender, e) =>
			{

                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(106));
				
									
			};

		}

        /// <summary>
        /// The date text becomes GoTo's argument: null when empty, a DateTime when it parses as a
        /// valid MPPDate, DateTime.MinValue for "NA", and null for any other text that does not
        /// parse.
        /// </summary>
        private void ButtonOkClicked () {
            var id = idTextField.StringValue;
            object date = null;
            string tempDate = dateFieldEditor.StringValue;
            if (tempDate.Length > 0) {
                MPPDate _tempDate = new MPPDate(_file, tempDate, false);
                if (_tempDate.correct && _tempDate.IsValid()) {
                    DateTime _datetime = _tempDate.Date;
                    // A parsed date that differs from the editor's DateValue wins; for example,
                    // typed text parsing to 3 March while DateValue still holds today passes 3
                    // March.
                    if (_datetime != dateFieldEditor.DateValue.Date) {
                        date = _datetime;
                    }
                    else {
                        date = dateFieldEditor.DateValue.Date;
                    }
                }
                else if (tempDate.ToUpperInvariant() == "NA") {
                    date = DateTime.MinValue;
                }
            }
            else {
                date = null;
            }

            // Screen types outside this switch make no GoTo call; alertDialogRaised then stays
            // false and the dialog closes.
            switch(_file.ActiveViewData.ScreenType) {
                case ScreenTypes.Gantt: {
                    GoTo(id, date);
                }
                break;
                case ScreenTypes.GroupBy: {
                    GoTo(id, null);
                }
                break;
                case ScreenTypes.Sheet: {
                    GoTo(id, date);
                }
                break;
                case ScreenTypes.TrackGantt: {
                    GoTo(id,null);
                }
                break;
                case ScreenTypes.ImportExport:
                {
                    GoTo(id,null);
                }
                break;

                case ScreenTypes.Portfolio:
                {
                    GoTo(id, date);
                }
                break;

                case ScreenTypes.Status:
                {
                    GoTo(id, date);
                }
                break;
                case ScreenTypes.Usage:
                {
                    GoTo (id, date);
                }
                break;

            }
            // After a warning the dialog stays open with cleared fields for another try; otherwise
            // Close fires WindowWillClose, which ends the modal run.
            if(alertDialogRaised) {
                dateFieldEditor.SetText("");
                idTextField.StringValue = "";
                alertDialogRaised = false;
            }
            else {
                Close();
            }
        }

        #region Get ID
        /// <summary>
        /// A task counts as hidden if any ancestor is collapsed; a collapsed task with no parent
        /// stays visible. This walks up the tree recursively, so each level of nesting adds one call.
        /// </summary>
        private bool isTaskHidden(Task mTask) {
            if (mTask == null )
                return false;
            if (mTask.ParentTask == null)
                return false;
            return mTask.ParentTask.Collapsed || isTaskHidden(mTask.ParentTask);
        }
      
        /// <summary>
        /// Returns the first task in AllTasks whose VisibleID equals mID and that sits under no
        /// collapsed ancestor, or null. A hidden task is skipped, so a later visible task with the
        /// same VisibleID can still match.
        /// </summary>
        private Task GetTaskID(int mID)
        {
            Task result = null;
            foreach(Task _task in _file.ActiveViewData.AllTasks)
            {
                if(_task.VisibleID == mID && !isTaskHidden(_task) )
                {
                    result = _task;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Resources match on ID rather than VisibleID, and no collapse check applies; returns the
        /// first match or null.
        /// </summary>
        private Resource GetResourceID(int mID)
        {
            Resource result = null;
            foreach(Resource _res in _file.ActiveViewData.AllResources)
            {
                if(_res.ID == mID)
                {
                    result = _res;
                    break;
                }
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Task-based screens (Gantt, Sheet, TrackGantt, GroupBy, Status) search tasks; Usage,
        /// ImportExport, Portfolio and PortfolioAnalyzer search resources.
        /// </summary>
        private object GetID(int mID)
        {
            object result = false;
            switch(_file.ActiveViewData.ScreenType)
            {
                case ScreenTypes.Gantt:
				case ScreenTypes.Sheet:
                case ScreenTypes.TrackGantt:
				case ScreenTypes.GroupBy:
				case ScreenTypes.Status:
					result = GetTaskID(mID);
					break;
				case ScreenTypes.Usage:
				case ScreenTypes.ImportExport:
				case ScreenTypes.Portfolio:
                case ScreenTypes.PortfolioAnalyzer:
                    result = GetResourceID(mID);
					break;
            }            
            return result;
        }

		public void GoTo(string mID, object oDate)
		{
			// Defaults to now; any DateTime passed in replaces it, including DateTime.MinValue for
			// "NA".
			DateTime date = DateTime.Now;
			if(oDate is DateTime)
			{
				date = (DateTime)oDate;
			}
            // With nothing usable entered and an editable date field, message1 is shown. When the
            // date field is disabled, empty input skips every branch and the dialog closes
            // silently.
            if(mID.Length == 0 && oDate == null && dateFieldEditor.Editable) {

                alertDialogRaised = true;
                var alert = new NSAlert
                {
                   
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message1
                };
                alert.AddButton("Ok");
                alert.RunSheetModal(Window);
                alert = null;
                return;
			}
			else
			if(mID.Length > 0 )
			{
				int id;
				try
				{
					// int.Parse throws on text such as "12a" or on values beyond the Int32 range
					// such as "3000000000", and the catch shows message2.
					id = int.Parse(mID);
				}
				catch(Exception)
				{
                    alertDialogRaised = true;
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = message2
                    };
                    alert.AddButton("Ok");
                    alert.RunSheetModal(Window);
                    alert = null;
                    return;

				}
				// message4 is shown when GetID finds no visible task or resource with this number.
				if(GetID(id) == null){
					
					alertDialogRaised = true;
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = message4
                    };
                    alert.AddButton("Ok");
                    alert.RunSheetModal(Window);
                    alert = null;
                    return;
				}
				
				_document.CurrentScreen.GoToID(null, id);

			}
			// The date jump runs only when the ID box is empty, so an ID takes priority over a
			// date. Reaching here with an empty ID means oDate was a DateTime, because the empty
			// case returned above.
			if(dateFieldEditor.Editable && dateFieldEditor.DateValue.ToString().Length > 0 && idTextField.StringValue == "" )
			{
				try 
				{
					// An exception from GoToDate is turned into the message3 warning rather than
					// propagated.
					_document.CurrentScreen.GoToDate(date);
				}
				catch(Exception)
				{
					alertDialogRaised = true;
                    var alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = message3
                    };
                    alert.AddButton("Ok");
                    alert.RunSheetModal(Window);
                    alert = null;
                    return;
				}
				
			}
		}

		#region Language Localization
		/// <summary>
		/// Binds the editor to this file and data type. Only the MPXCalendar type pre-fills the
		/// editor, with the localized "none" text; this dialog calls it with MPPDate.
		/// </summary>
		private void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool displayNoneAsOption = false)
		{
			fieldEditor.mppDataType = type;
			fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
			fieldEditor.parentFile = _file;
			if(type == MPPFieldType.MPXCalendar )
			{
				fieldEditor.SetText(AppDelegate.lang.ValueForKey("kcalendar_none"));
			}
			fieldEditor.allowKeyboardForLists = true;
			fieldEditor.IsPlaceHolderShown = false;
		}

		private void SetLanguage()
		{
			// Control titles are replaced only for languages other than "En", so English keeps the
			// nib's texts.
			if(AppDelegate.lang.ShortLanguage != "En")
			{
				Window.Title = AppDelegate.lang.ValueForKey("kFRMGoTo");
				idLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMGoTo_ID");
				dateLabel.StringValue = AppDelegate.lang.ValueForKey("kFRMGoTo_Date");

                okButton.Title = MyDocument.GetRibbonText("kOK");
				cancelButton.Title = MyDocument.GetRibbonText("kCancel");
				helpBtn.Title = MyDocument.GetRibbonText("kHelp");
			}

			// Alert texts are loaded in every language, and literal backslash-n pairs are turned
			// into real line breaks so the alerts can span several lines.
			message1 = AppDelegate.lang.ValueForKey("kFRMGoTo_Message1").Replace("\\n","\n");
			message2 = AppDelegate.lang.ValueForKey("kFRMGoTo_Message2").Replace("\\n","\n");
			message3 = AppDelegate.lang.ValueForKey("kFRMGoTo_Message3").Replace("\\n","\n");
			message4 = AppDelegate.lang.ValueForKey("kFRMGoTo_Message4").Replace("\\n","\n");

		}
		#endregion


		/// <summary>
		/// Returns without showing anything if the rights check fails; otherwise it blocks until
		/// WindowWillClose calls StopModal, then OrderOut hides the window.
		/// </summary>
		public void showDialog()
		{
            if (!_document.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.goTo))
            {
                return;
            }
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
		}

		#region Outlets
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		MPPFieldEditor dateFieldEditor { get; set; }

		[Outlet]
		AppKit.NSTextField dateLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField idLabel { get; set; }

		[Outlet]
		AppKit.NSTextField idTextField { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (dateFieldEditor != null) {
				dateFieldEditor.Dispose ();
				dateFieldEditor = null;
			}

			if (dateLabel != null) {
				dateLabel.Dispose ();
				dateLabel = null;
			}

			if (idLabel != null) {
				idLabel.Dispose ();
				idLabel = null;
			}

			if (idTextField != null) {
				idTextField.Dispose ();
				idTextField = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
		#endregion
	}
}
