/*
 * Shows a modal window saying an email address is already in a team, with a choice to invite it
 * anyway or cancel. The string constructor loads the nib and stores the address; AwakeFromNib
 * fills localized text, inserts the address and wires the buttons to the SendInvitation and
 * CancelInvitation callbacks. ShowDialog blocks in a modal session until WindowWillClose ends it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using ObjCRuntime;

namespace Velvario.ProjectMac.Unify.Team
{
	[Register ("UserAlreadyInTeamDialog")]
	public partial class UserAlreadyInTeamDialog : NSWindowController
	{
		#region ctor
        /// <summary>
        /// Set only by the string constructor; the nib-based constructors leave it null.
        /// </summary>
        string _email;
        public UserAlreadyInTeamDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public UserAlreadyInTeamDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public UserAlreadyInTeamDialog(string email) : base("UserAlreadyInTeamDialog")
        {
            _email = email;
		}

        void Initialize ()
		{
		}
		#endregion

        #region events
        public Action<string> SendInvitation;
        public Action CancelInvitation;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Must run before the format below, because it puts the localized template holding the
            // address placeholder into line1Label.
            SetLanguage();
            
            // adding values inside strings
            line1Label.StringValue = string.Format(line1Label.StringValue, _email);

            //Added all the event handlers below
            cancelButton.Activated += CancelButton_Activated;
            inviteButton.Activated += InviteButton_Activated;
        }

        private void InviteButton_Activated(object sender, EventArgs e)
        {
            SendInvitation?.Invoke(_email);
            Close();
        }

        private void CancelButton_Activated(object sender, EventArgs e)
        {
            CancelInvitation?.Invoke();
            Close();
        }

        void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kUPS_UserAlreadyInTeamTitle");
            titleLabel.StringValue = MyDocument.GetRibbonText("kUPS_UserAlreadyInTeamTitle");
            line1Label.StringValue = MyDocument.GetRibbonText("kUPS_UserAlreadyInTeamMsgLine1");
            line2Label.StringValue = MyDocument.GetRibbonText("kUPS_UserAlreadyInTeamMsgLine2");
            inviteButton.Title = MyDocument.GetRibbonText("kUPS_UserAlreadyInTeamInvite");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
        }

        bool running;
        nint session;
        
        public void ShowDialog()
        {
            running = true;
	    session = NSApplication.SharedApplication.BeginModalSession(Window);
            var ret = (nint)(int)NSRunResponse.Continues;

            // Each pass lets the modal session handle events, then blocks the run loop until a
            // source fires; the loop ends once running is false and the session stops reporting
            // Continues.
            while (running || ret == (nint)(int)NSRunResponse.Continues) {
                ret = (nint)NSApplication.SharedApplication.RunModalSession (session);
                NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            NSApplication.SharedApplication.EndModalSession (session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // Clearing running and calling StopModal together let the ShowDialog loop exit and end
            // the session.
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        #endregion

        #region windowdidload

        public override void WindowDidLoad ()
		{
			// Focus then moves to the content view so no text field starts focused, and the
			// opening is tracked under the class name.
			base.WindowDidLoad ();

			// remove focus from first text field
			Window.MakeFirstResponder (Window.ContentView);

			// track 
			Tracking.Track_DialogOpened(this.GetType().Name);
		}
		#endregion
	}
}
