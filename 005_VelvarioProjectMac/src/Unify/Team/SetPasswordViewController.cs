/*
 * Drives a panel that chooses how a new member gets a password: an activation link or a typed
 * password, optionally sent to recipients. The two radio buttons are kept mutually exclusive in
 * code, and each mode switch or send toggle grows or shrinks the view, stores the delta in
 * HeightDifference and raises HeightWasChanged so the host can adjust. Validate, GetPassword and
 * GetRecipients read the controls afterwards, and AddEmail extends the default recipient list.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Text.RegularExpressions;

namespace Velvario.ProjectMac.Unify.Team
{
    [Register("SetPasswordViewController")]
    public partial class SetPasswordViewController : NSViewController
    {
        string msgPasswordReq, msgPasswordInvalid, msgRecipientsReq, msgRecipientsInvalid;
        string adminEmail;


        /// <summary>
        /// Raised after every resize; the handler reads HeightDifference for the change just
        /// applied.
        /// </summary>
        public Action HeightWasChanged;

        /// <summary>
        /// Signed change of the most recent resize only, not a running total: ±60, ±90 or ±150.
        /// </summary>
        public nfloat HeightDifference;

        public SetPasswordViewController(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SetPasswordViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public SetPasswordViewController() : base("SetPasswordView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }

        /// <summary>
        /// Narrows the base View to SetPasswordView; the cast throws if the loaded view is of
        /// another type.
        /// </summary>
        public new SetPasswordView View => (SetPasswordView)base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            SetActions();
            SetFields();
            SetLanguage();
        }

        void SetActions()
        {
            radioLink.Activated += RadioLink_Activated;
            radioPassword.Activated += RadioPassword_Activated;
            chkSend.Activated += ChkSend_Activated;
        }

        private void ChkSend_Activated(object sender, EventArgs e)
        {
            // Checking send adds 60 for the recipients field; unchecking removes 60.
            var verticalAdjust = (sendValue ? 60 : -60);
            ResizeView(verticalAdjust);
        }

        void ResizeView(float height)
        {
            this.View.Frame = new CGRect(this.View.Frame.X, this.View.Frame.Y, this.View.Frame.Width, this.View.Frame.Height + height);
            HeightDifference = height;
            HeightWasChanged?.Invoke();
        }

        void RadioPassword_Activated(object sender, EventArgs e)
        {
            // Returns when link mode is already off, so a repeated click in password mode does not
            // add the height again.
            if (radioLink.State == NSCellStateValue.Off)
                return;

            radioLink.State = NSCellStateValue.Off;

            // 90 for the password fields plus 60 when send is checked; with send on the view grows
            // by 150.
            float verticalAdjust = 90 + (sendValue ? 60 : 0);
            ResizeView(verticalAdjust);
        }

        void RadioLink_Activated(object sender, EventArgs e)
        {
            radioPassword.State = NSCellStateValue.Off;

            // Subtracts what RadioPassword adds: 90, or 150 when send is checked.
            float verticalAdjust = -90 - (sendValue ? 60 : 0);
            ResizeView(verticalAdjust);
        }

        /// <summary>
        /// Switches to link mode from code and applies the same shrink, passing null sender and
        /// arguments.
        /// </summary>
        public void TogglePasswordView()
        {
            this.radioLink.State = NSCellStateValue.On;
            RadioLink_Activated(null, null);
        }

        void SetFields()
        {
            // The recipients field defaults to the admin email, and the stored copy lets AddEmail
            // detect whether the user has edited it; link mode is on by default.
            adminEmail = UPSHelper.Instance.Email;
            this.txtRecipients.StringValue = adminEmail;
            this.radioLink.State = NSCellStateValue.On;
        }

        void SetLanguage()
        {
            lblSettings.StringValue = MyDocument.GetRibbonText("TgfDlg_AddNewMember_PasswordSettings");
            radioLink.Title = MyDocument.GetRibbonText("TgfDlg_AddNewMember_ActivationLink");
            radioPassword.Title = MyDocument.GetRibbonText("TgfDlg_AddNewMember_SetPassword");
            lblPassword.StringValue = MyDocument.GetRibbonText("kFRMPassword_pass");
            lblPasswordMsg.StringValue = MyDocument.GetRibbonText("TgfDlg_AddNewMember_PasswordInvalidMsg");
            lblRecipients.StringValue = MyDocument.GetRibbonText("TgfDlg_AddNewMember_RecipientsReq");
            chkSend.Title = MyDocument.GetRibbonText("TgfDlg_AddNewMember_SendPassword");

            msgPasswordReq = MyDocument.GetRibbonText("TgfDlg_AddNewMember_PasswordReqMsg");
            msgPasswordInvalid = MyDocument.GetRibbonText("TgfDlg_AddNewMember_PasswordInvalidMsg");
            msgRecipientsReq = MyDocument.GetRibbonText("TgfDlg_AddNewMember_RecipientsReqMsg");
            msgRecipientsInvalid = MyDocument.GetRibbonText("TgfDlg_AddNewMember_RecipientsInvalidMsg");
        }

        /// <summary>
        /// Link mode is always valid with an empty message. Otherwise checks run in order and only
        /// the first failure is kept: empty password, length under 6 or over 30, then, only when
        /// send is checked, empty or malformed recipients. For example "abc" yields
        /// msgPasswordInvalid and false; returns true only when errMsg stays empty.
        /// </summary>
        public bool Validate(out string errMsg)
        {
            errMsg = "";
            var linkValue = this.linkValue;
            if (linkValue)
            {
                return true;
            }

            var password = txtPassword.StringValue;
            var recipients = txtRecipients.StringValue;

            var send = sendValue;

            //Mandatory validation
            if (string.IsNullOrEmpty(password))
            {
                errMsg = this.msgPasswordReq;
            }
            else if (password.Length < 6)            
                errMsg = this.msgPasswordInvalid;             
            else if (password.Length > 30)
                errMsg = this.msgPasswordInvalid;
            else if (send)
            {             
                // Recipients must be one or more name@domain addresses ending in a letters-only
                // suffix, separated by ';' or '.' with optional spaces, so the ';' that AddEmail
                // inserts passes.
                if (string.IsNullOrEmpty(recipients))                
                    errMsg = this.msgRecipientsReq;       
                else if (!Regex.IsMatch(recipients, "^(([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-\\.]+)\\.([a-zA-Z]{2,5}){1,25})+(\\s*[;.]\\s*(([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-\\.]+)\\.([a-zA-Z]{2,5}){1,25})+)*$"))
                    errMsg = this.msgRecipientsInvalid;            
            }

            return string.IsNullOrEmpty(errMsg);
        }

        /// <summary>
        /// Appends only while the field still equals the admin default; after one append it no
        /// longer does, so later calls also return. For example, AddEmail(x) gives "admin;x", and a
        /// following AddEmail(y) leaves that text unchanged.
        /// </summary>
        public void AddEmail(string email)
        {
            //if admin changed the original email, stop this operation
            if (this.txtRecipients.StringValue != this.adminEmail)
                return;

            //if email is the same as the admin account, stop this operation
            if (email == this.adminEmail)
                return;

            this.txtRecipients.StringValue += ";" + email;
        }

        /// <summary>
        /// Both are read from the control state on every access rather than cached.
        /// </summary>
        bool sendValue { get { return chkSend.State == NSCellStateValue.On; } }
        bool linkValue { get { return radioLink.State == NSCellStateValue.On; } }

        public string GetPassword()
        {
            // Empty in link mode, so callers need not check the mode themselves.
            return this.linkValue == false ? txtPassword.StringValue : string.Empty;
        }

        public string GetRecipients()
        {
            // Empty unless password mode is on and send is checked.
            return this.sendValue == false || this.linkValue ? string.Empty : txtRecipients.StringValue;
        }






    }
}
