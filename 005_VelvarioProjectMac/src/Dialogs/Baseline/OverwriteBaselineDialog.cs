/*
 * Asks the user to confirm overwriting a baseline that was already saved, and applies it on Yes.
 * The four-argument constructor stores the project file, the baseline model, the earlier saving
 * date and the document. AwakeFromNib then builds the localized message from the model's category
 * and that date, and wires both buttons. Yes applies the model to the file's parent project
 * baseline, records the set events, refreshes the document screen, closes the window and then
 * calls YesWasPressed, while No only closes. ShowDialog drives its own modal session, which ends
 * once WindowWillClose clears the running flag.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.MultipleBaselines;

namespace Velvario.ProjectMac.Dialogs.Baseline
{
    [Register("OverwriteBaselineDialog")]
    public class OverwriteBaselineDialog : NSWindowController
    {
        private MPPFile _file;
        private MyDocument _document;
        private SetBaselineModel _setBaselineModel;
        private DateTime _lastSavingDate;
        /// <summary>
        /// Called after the Yes path has applied the baseline and closed the window. It is invoked
        /// without a null check, so it must be assigned before Yes can be pressed.
        /// </summary>
        public Action YesWasPressed;

        public OverwriteBaselineDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public OverwriteBaselineDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Loads the nib of the same name. Outlets are only connected later, in AwakeFromNib, so
        /// the values are just stored here. Only this constructor sets the fields that SetLanguage
        /// and the Yes handler read.
        /// </summary>
        public OverwriteBaselineDialog(MPPFile mppFile, SetBaselineModel setBaselineModel, DateTime lastSavingDate, MyDocument myDocument) : base("OverwriteBaselineDialog")
        {
            _file = mppFile;
            _document = myDocument;
            _lastSavingDate = lastSavingDate;
            _setBaselineModel = setBaselineModel;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLanguage();
            AddButtonActions();
        }

        private void AddButtonActions()
        {
            noButton.Activated += (sender, e) => {
                Close();
            };
            yesButton.Activated += (sender, e) =>
            {
                BaselineHandler.SetParentProjectBaselineBasedOnModel(_setBaselineModel, _file);
                MultipleBaselinesUtils.TrackSetEvents(_setBaselineModel);
                _document.RefreshScreen(true);
                Close();
                YesWasPressed.Invoke();
            };
        }

        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kProject_OverwriteBaseline");
            string hasAlreadyBeenUsed = MyDocument.GetRibbonText("kOverwriteBaseline_HasAlreadyBeenUsed");
            string areYouSure = MyDocument.GetRibbonText("kOverwriteBaseline_AreYouSure");
            string categoryName = _setBaselineModel.BaselineFieldCategory.ToString();
            string lastSavingDateText = _lastSavingDate.ToString();
            // Produces "<category> <used text> <date>. <question>", where the date uses DateTime's
            // default format for the current culture.
            string confirmationMessage = $"{categoryName} {hasAlreadyBeenUsed} {lastSavingDateText}. {areYouSure}";
            confirmationLabel.StringValue = confirmationMessage;
            yesButton.Title = MyDocument.GetRibbonText("kBool_yes");
            noButton.Title = MyDocument.GetRibbonText("kBool_no");
        }

        /// <summary>
        /// Both fields are shared with WindowWillClose: session is the modal session handle, and
        /// running keeps the loop in ShowDialog alive.
        /// </summary>
        nint session;
        bool running = false;

        public void ShowDialog()
        {
            running = true;
            Window.Center();
            if (!running) return;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            NSModalResponse response = NSModalResponse.Continue;
            // The loop keeps processing events until running is false and RunModalSession no
            // longer reports Continue. That happens after WindowWillClose calls StopModal.
            while (running || response == NSModalResponse.Continue)
            {
                response = (NSModalResponse)(long)NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        private NSTextField confirmationLabel { get; set; }

        [Outlet]
        private NSButton noButton { get; set; }

        [Outlet]
        private NSButton yesButton { get; set; }

        /// <summary>
        /// Each outlet is null-checked before it is disposed and cleared, so repeated calls dispose
        /// nothing twice.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (noButton != null)
            {
                noButton.Dispose();
                noButton = null;
            }

            if (confirmationLabel != null)
            {
                confirmationLabel.Dispose();
                confirmationLabel = null;
            }

            if (yesButton != null)
            {
                yesButton.Dispose();
                yesButton = null;
            }
        }
    }
}
