/*
 * Shows a modal text editor for a notes string and reports back the edited text and whether it was
 * changed. The caller builds it with the starting text and calls ShowDialog, which blocks in a
 * modal session until the window closes. Closing the window calls WindowWillClose, which stops
 * that session. Once the nib is loaded, the labels are localized and the handlers attached, and
 * WindowDidLoad then copies NotesText into the text view. OK copies the view's text back into
 * NotesText, while Cancel clears NotesChanged and leaves NotesText as it was passed in.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using AlveTra;
using System;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Dialogs.UpdateProject
{
    [Register("NotesDialog")]
    public partial class NotesDialog : NSWindowController
    {
        // Stores the identifier of the current modal session.
        nint m_Session;

        // Indicates whether our application is running in modal mode.
        bool m_Running;

        /// <summary>
        /// Holds the starting text until OK replaces it with the text view's contents.
        /// </summary>
        public string NotesText { get; private set; }
        /// <summary>
        /// Set to true by any edit in the text view. Cancel resets it to false, so edits made
        /// before a Cancel don't count as changes.
        /// </summary>
        public bool NotesChanged { get; private set; }

        public NotesDialog(NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NotesDialog(NSCoder coder) : base(coder)
        {
        }

        public NotesDialog(string notesText) : base("NotesDialog")
        {
            // A null argument becomes an empty string, so the NSString built in WindowDidLoad
            // always gets a string.
            NotesText = notesText ?? string.Empty;
        }

        // AwakeFromNib is called after the NIB is loaded.
        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
            SetLanguage();
            SetEvents();
        }

        private void SetLanguage()
        {
            var lang = AppDelegate.lang;
            Window.Title = lang.ValueForKey("kFRMTaskInfo_Notes");
            labelNotes.StringValue = lang.ValueForKey("kFRMTaskInfo_Notes_Notes");
            btnHelp.Title = MyDocument.GetRibbonText("kHelp");
            btnOk.Title = MyDocument.GetRibbonText("kOK");
            btnCancel.Title = MyDocument.GetRibbonText("kCancel");
        }

        private void SetEvents()
        {
            notes.TextDidChange += Notes_TextDidChange;
            btnHelp.Activated += BtnHelp_Activated;
            btnOk.Activated += BtnOk_Activated;
            btnCancel.Activated += BtnCancel_Activated;
        }

        private void Notes_TextDidChange(object sender, EventArgs e)
        {
            // Set on every edit, even if the text ends up the same as the original.
            NotesChanged = true;
        }

        private void BtnHelp_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.WindowName.Notes));
        }

        private void BtnOk_Activated(object sender, EventArgs e)
        {
            NotesText = notes.Value;
            Close();
        }

        private void BtnCancel_Activated(object sender, EventArgs e)
        {
            // NotesText is not touched here, so the caller keeps the original text.
            NotesChanged = false;
            Close();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.Center();

            ValdeTra.src.support.Tracking.Tracking.Track_DialogOpened(this.GetType().Name);

            // The view is filled here rather than in the constructor, because the text view outlet
            // exists only after the window has loaded.
            notes.Value = (string)new NSString(NotesText);
        }

        /// <summary>
        /// Runs its own modal session loop, which exits once StopModal from WindowWillClose ends the
        /// session.
        /// </summary>
        public void ShowDialog()
        {
            m_Running = true;
            m_Session = NSApplication.SharedApplication.BeginModalSession(Window);

            var response = (int)NSModalResponse.Continue;
            Window.Center();
            // RunModalSession keeps returning Continue until StopModal, called from
            // WindowWillClose, ends the session, and then the loop exits.
            while (m_Running && response == (int)NSModalResponse.Continue)
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(m_Session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Pairs with BeginModalSession above and runs however the window was closed.
            NSApplication.SharedApplication.EndModalSession(m_Session);
        }


        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }
    }
}
