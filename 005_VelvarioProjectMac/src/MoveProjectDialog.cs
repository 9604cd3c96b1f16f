/*
 * Shifts the whole project to a new start date chosen in a modal dialog. AwakeFromNib localizes
 * the labels, seeds the date editor with the current project start and shows that start formatted
 * with the file's default date pattern. OK parses the entered date, warns and keeps the dialog
 * open if parsing fails, and otherwise moves the project, optionally including deadlines, raises
 * ProjectWasChanged and closes. showDialog checks rights first and blocks until closing the window
 * stops the modal session.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs;
using SolroTro.Funks;

namespace Velvario.ProjectMac {
    [Register ("MoveProjectDialog")]
    public partial class MoveProjectDialog : NSWindowController {
        MPPFile _mFile;
        MyDocument _mDocument;
        public Action ProjectWasChanged;

        #region Constructors

        public MoveProjectDialog () : base ("MoveProjectDialog")
        {
        }

        // Call to load from the XIB/NIB file
        public MoveProjectDialog (MPPFile file, MyDocument document) : base ("MoveProjectDialog")
        {
            // AwakeFromNib reads _mFile, so this is the constructor that yields a working dialog;
            // the others leave both fields null.
            this._mFile = file;
            this._mDocument = document;
        }

        // Called when created from unmanaged code
        public MoveProjectDialog(NativeHandle handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public MoveProjectDialog(NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }


        #endregion

        #region Override Methods

        void SetLanguage() {
            // Only non-English languages are relabeled; for English the texts from the NIB stay as
            // they are.
            if (AppDelegate.lang.ShortLanguage != "En") {
                originalStartDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kProject_MoveProjectOrignalStartDate");
                newStartDateLabel.StringValue = MyDocument.ValueForKeyWithoutAmp("kProject_MoveProjectNewStartDate");

                cancelButton.Title = MyDocument.ValueForKeyWithoutAmp("kCancel");
                okButton.Title = MyDocument.ValueForKeyWithoutAmp("kOK");

                Window.Title = MyDocument.ValueForKeyWithoutAmp("kProject_MoveProject");
                moveDeadlinesCheckBox.Title = MyDocument.ValueForKeyWithoutAmp("kProject_MoveDeadlines");

                helpBtn.Title = MyDocument.GetRibbonText("kHelp");
            }
        }

        public override void WindowDidLoad ()
        {
            base.WindowDidLoad ();

            Tracking.Track_DialogOpened (this.GetType ().Name);
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();

            this.SetLanguage ();

            // The editor gets an MPPDate built from the current start date, so it opens showing
            // that date as text.
            InitMppFieldEditor (newStartDateFieldEditor, new MPPDate(_mFile, _mFile.ProjectHeader.StartDate), MPPFieldType.MPPDate);

            okButton.Activated += (sender, e) => {
                ButtonOKClick ();
            };

            cancelButton.Activated += (sender, e) => {
                Close ();
            };

            // Default is an index into Patterns, and the pattern found there formats the current
            // start date label.
            var dateFormatString = _mFile.OptionsViewDate.Patterns[_mFile.OptionsViewDate.Default].ToString();
            projectStartDateLabel.StringValue = _mFile.ProjectHeader.StartDate.ToString(dateFormatString);
            
            helpBtn.Activated += (sender, e) => {
                MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(90));
            };
        }

        void InitMppFieldEditor(MPPFieldEditor fieldEditor, object mppData, MPPFieldType type, bool displayNoneAsOption = false)
        {
            fieldEditor.mppData = mppData;
            fieldEditor.mppDataType = type;
            fieldEditor.DisplayNoneAsOption = displayNoneAsOption;
            fieldEditor.parentFile = _mFile;
            // Non-null data is shown through its ToString; null data shows the localized none text
            // only for text lists, and for other types no text is set.
            if (mppData != null)
                fieldEditor.SetText (mppData.ToString ());
            else if (type == MPPFieldType.MPPTextList)
                fieldEditor.SetText (MyDocument.ValueForKeyWithoutAmp ("kcalendar_none"));
            fieldEditor.allowKeyboardForLists = true;
            fieldEditor.IsPlaceHolderShown = false;
        }

        void ButtonOKClick() {
            DateTime dt = DateTime.MinValue;
            // A failed parse shows a warning and returns, leaving the dialog open so the user can
            // correct the date.
            if (!newStartDateFieldEditor.ParseDate(newStartDateFieldEditor.StringValue, out dt))
            {
                var alert = new NSAlert () {
                    MessageText = Global.app.Lang.ValueForKeyNewLine ("kWarning_DateNotInRange")
                };
                alert.RunModal ();
                return;
            }

            // .Date drops the time of day, and the checkbox decides whether deadlines move along
            // with the project.
            Global.app.mFile.MoveProject(newStartDateFieldEditor.DateValue.Date, moveDeadlinesCheckBox.State == NSCellStateValue.On);
            // Raised after the move and before Close, so the owner can refresh from the moved
            // project.
            ProjectWasChanged.Invoke();

            Close();
        }

        public void showDialog()
        {
            // Without rights for this feature the method returns and no window is shown.
            if (!_mDocument.CheckRightsForFunc(MppPlusUtils.ToggleableFunctionalities.moveProject))
            {
                return;
            }
            // Blocks until WindowWillClose calls StopModal; OrderOut then hides the window.
            NSApplication.SharedApplication.RunModalForWindow (this.Window);
            this.Window.OrderOut (this);
        }

        [Export ("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal ();
        }

            #endregion
    }
}
