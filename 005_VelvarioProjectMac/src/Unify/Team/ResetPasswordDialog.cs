/*
 * Collects a new password for a team member and, optionally, the recipients of a mail about it.
 * The recipients field starts with the member's email, plus the admin email when the two differ.
 * Ticking the send box shows that field and grows the window, and unticking hides it again. OK
 * validates and only then records success, while ShowDialog runs the window modally until close
 * and returns that flag. Afterwards the caller reads GetPassword, GetRecipients or GetMemberInfo,
 * which read the fields live.
 */
using System;
using System.Text.RegularExpressions;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using SolroTro.Models;
using SolroTro.Funks;

namespace Velvario.ProjectMac.Unify.Team
{
	[Register ("ResetPasswordDialog")]
	public partial class ResetPasswordDialog : NSWindowController
	{
		GetTeamMembersInfoResponse.TeamMemberInfo memberInfo;

		string msgPasswordReq;
		string msgPasswordInvalid;
		string msgRecipientsReq;
		string msgRecipientsInvalid;

		string adminEmail;

		/// <summary>
		/// Stays false unless OK passes validation, so closing by any other path reports a cancel.
		/// </summary>
		bool dialogResult;

		public ResetPasswordDialog (NativeHandle handle) : base (handle)
		{		
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ResetPasswordDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize () {			
		}


		public ResetPasswordDialog (GetTeamMembersInfoResponse.TeamMemberInfo info, string email) : base ("ResetPasswordDialog") {
			memberInfo = info;
			adminEmail = email;
		}

		public bool ShowDialog () {
			// Blocks until WindowWillClose stops the modal loop; OrderOut then hides the window.
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);

			return dialogResult;
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal ();
		}


		// Загрузка интерфейса
		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			SetLanguage ();
			SetFields ();
			SetActions ();
		}

		void SetFields () {
			txtEmail.StringValue = memberInfo.Email;
			txtRecipients.StringValue = memberInfo.Email;

			// The admin is added as a second recipient only when it differs from the member's
			// address, joined by "; ", which the recipient check accepts.
			if (memberInfo.Email != adminEmail) {
				txtRecipients.StringValue = txtRecipients.StringValue + "; " + adminEmail;
			}
		}

		void SetActions () {
			btnOk.Activated += BtnOk_Activated;
			btnCancel.Activated += BtnCancel_Activated;

			chkSend.Activated += ChkSend_Activated;
		}

		// Показать/сбросить доп.строку
		void ChkSend_Activated (object sender, EventArgs e)
		{
			// Visibility follows the checkbox state after the click.
			lblRecipients.Hidden = txtRecipients.Hidden = !sendValue;

			// Grows by 60 points when ticked and shrinks by 60 when unticked; e.g. a
			// 200-point-high window becomes 260 and back to 200. The origin is kept, so the top
			// edge moves.
			int indentY = 60 * (sendValue ? 1 : -1);
			Window.SetFrame (new CGRect (
				x:      Window.Frame.X,
				y:      Window.Frame.Y,
				width:  Window.Frame.Width,
				height: Window.Frame.Height + indentY
			), true, true);
		}

		void BtnCancel_Activated (object sender, EventArgs e) {
			Close ();
		}

		void BtnOk_Activated (object sender, EventArgs e) {
			string errMsg;
			// On failure an alert shows the first failing rule, and the dialog stays open.
			if (!Validate (out errMsg)) {
				var alert = new NSAlert {
					MessageText = errMsg
				};
				alert.RunModal ();
				return;
			}

			dialogResult = true;

			Close ();
		}

		// Задает язык для элементов
		void SetLanguage () {
			Window.Title = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_ResetPassword");

			btnOk.Title = MyDocument.GetRibbonText ("kFRMSort_Reset");
			btnCancel.Title = MyDocument.GetRibbonText ("kCancel");

			lblEmail.StringValue = MyDocument.GetRibbonText ("kResourceInfo_Email");
			lblPassword.StringValue = MyDocument.GetRibbonText ("kFRMPassword_pass");
			lblPasswordMsg.StringValue = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_PasswordInvalidMsg");
			lblRecipients.StringValue = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_RecipientsReq");

			chkSend.Title = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_SendPassword");

			// internal data, not showed in form
			msgPasswordReq = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_PasswordReqMsg");
			msgPasswordInvalid = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_PasswordInvalidMsg");
			msgRecipientsReq = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_RecipientsReqMsg");
			msgRecipientsInvalid = MyDocument.GetRibbonText ("TgfDlg_AddNewMember_RecipientsInvalidMsg");
		}


		// Проверка валидности введенных значений
		public bool Validate (out string errMsg) {
			// Rules run in order and only the first failure is reported: password present, length
			// 6 to 30, then recipients only when sending is ticked. E.g. a 5-character password
			// gets the invalid message without recipients being looked at.
			errMsg = "";
			string password = txtPassword.StringValue;
			string recipients = txtRecipients.StringValue;
			bool sendLetter = sendValue;

			if (string.IsNullOrEmpty (password)) {
				errMsg = msgPasswordReq; //"Введите пароль"
			} else if (password.Length < 6) {
				errMsg = msgPasswordInvalid; //"Длина пароля должна быть не менее 6 и не более 30 символов и не содержать пробелы"
			} else if (password.Length > 30) {
				errMsg = msgPasswordInvalid;
			} else if (sendLetter) {
				// Recipients must be addresses separated by ';' or '.', with optional whitespace
				// around the separator.
				if (string.IsNullOrEmpty (recipients)) {
					errMsg = msgRecipientsReq; //"Укажите хотя бы одного получателя письма"
				} else {
					// check validate emails
					if (!Regex.IsMatch (recipients, "^(([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-\\.]+)\\.([a-zA-Z]{2,5}){1,25})+(\\s*[;.]\\s*(([a-zA-Z0-9_\\-\\.]+)@([a-zA-Z0-9_\\-\\.]+)\\.([a-zA-Z]{2,5}){1,25})+)*$")) {
						errMsg = msgRecipientsInvalid; //"Указаны невалидные адреса электронной почты в получателях письма"
					}
				}
			}

			// An empty message means every rule passed.
			return string.IsNullOrEmpty (errMsg);
		}


		/// <summary>
		/// Read from the checkbox on each access, so it reflects the current tick.
		/// </summary>
		bool sendValue => chkSend.State == NSCellStateValue.On;


		// Выбранное значение пароля
		public string GetPassword () {
			return txtPassword.StringValue;
		}

		// Выбранное значение получателей
		public string GetRecipients () {
			// Returns empty when sending is off, even if the field still holds text.
			if (!sendValue) {
				return string.Empty;
			}

			return txtRecipients.StringValue;
		}

		// Получить измененный контакт
		public GetTeamMembersInfoResponse.TeamMemberInfo GetMemberInfo () {
			// The password is set on the result of Clone rather than on memberInfo itself.
			var info = memberInfo.Clone ();
			info.Password = txtPassword.StringValue;
			return info;
		}
	}
}
