/*
 * Asks the user to confirm removing a password and reports Yes or No. ShowDialog opens the window
 * in a modal session and pumps it in a loop. The Yes and No handlers store Result and call Close.
 * The windowWillClose handler then clears m_Running and stops the modal run, so the loop exits and
 * ShowDialog returns the stored Result.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

using ValdeTra.src.support.Tracking;


namespace Velvario.ProjectMac.Dialogs.MppPassword.RemovePassword
{
    [Register("RemovePasswordDialog")]
    public class RemovePasswordDialog : NSWindowController
    {
        /// <summary>
        /// Token from BeginModalSession, passed to every RunModalSession call and to
        /// EndModalSession.
        /// </summary>
        nint m_Session;
        /// <summary>
        /// Loop flag for ShowDialog; it is set before the session begins and cleared when the
        /// window closes.
        /// </summary>
        bool m_Running;

        #region Results
        /// <summary>
        /// NotSet is the default value, so Result stays NotSet if the window closes without Yes or
        /// No.
        /// </summary>
        public enum Results
        {
            NotSet = 0,
            No = 1,
            Yes = 2
        }
        #endregion

        #region ConstructorsAndDestructor
        public RemovePasswordDialog(NativeHandle handle) : base(handle)
        {
            
        }

        [Export("initWithCoder:")]
        public RemovePasswordDialog(NSCoder coder) : base(coder)
        {
            
        }

        public RemovePasswordDialog() : base("RemovePasswordDialog")
        {
            
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetLanguage();
            SetupEvents();
        }

        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kRemovePassword_Title");

            msgLabel.StringValue = MyDocument.GetRibbonText("kRemovePassword_ConfirmMsg");
            yesButton.Title = MyDocument.GetRibbonText("kBool_yes");
            noButton.Title = MyDocument.GetRibbonText("kBool_no");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");
        }

        private void SetupEvents()
        {
            yesButton.Activated += YesButton_Activated;
            noButton.Activated += NoButton_Activated;
            helpButton.Activated += HelpButton_Activated;
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(374));
        }

        /// <summary>
        /// Result is set before Close because Close leads to WindowWillClose, which ends
        /// ShowDialog's loop.
        /// </summary>
        private void NoButton_Activated(object sender, EventArgs e)
        {
            Result = Results.No;
            Close();
        }

        /// <summary>
        /// Same ordering as No: Result first, then Close.
        /// </summary>
        private void YesButton_Activated(object sender, EventArgs e)
        {
            Result = Results.Yes;
            Close();
        }

        /// <summary>
        /// Clearing m_Running ends ShowDialog's loop, and StopModal ends the modal run.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            m_Running = false;
            NSApplication.SharedApplication.StopModal();
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            // Puts keyboard focus on the content view rather than on a button.
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(GetType().Name);
        }
        #endregion

        public Results Result { get; private set; }

        /// <summary>
        /// RunModalSession handles pending events for the window and returns Continues while the
        /// session is active. RunUntil with DistantFuture then blocks until the next input arrives,
        /// so the loop does not spin. The loop exits when WindowWillClose clears m_Running or the
        /// session stops; EndModalSession is called before Result is returned.
        /// </summary>
        public Results ShowDialog()
        {
            m_Running = true;
            m_Session = AppKit.NSApplication.SharedApplication.BeginModalSession(Window);

            int runResult = (int)NSRunResponse.Continues;
            Window.Center();

            while (m_Running && runResult == (int)NSRunResponse.Continues)
            {
                runResult = (int)NSApplication.SharedApplication.RunModalSession(m_Session);
                if (m_Running && runResult == (int)NSRunResponse.Continues)
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession(m_Session);

            return Result;
        }

        [Outlet]
        private NSButton helpButton { get; set; }

        [Outlet]
        private NSTextField msgLabel { get; set; }

        [Outlet]
        private NSButton noButton { get; set; }

        [Outlet]
        private NSButton yesButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; the null checks skip outlets
        /// that are not set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (msgLabel != null)
            {
                msgLabel.Dispose();
                msgLabel = null;
            }

            if (yesButton != null)
            {
                yesButton.Dispose();
                yesButton = null;
            }

            if (noButton != null)
            {
                noButton.Dispose();
                noButton = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }
        }
    }
}
