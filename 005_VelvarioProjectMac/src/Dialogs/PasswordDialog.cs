/*
 * Asks the user for the password of a protected file and, once the password is accepted, exposes
 * the decrypted content. The filename constructor shortens the name for display and wraps the
 * stream in an MPPPassword checker. AwakeFromNib then fills in the localized texts and wires up
 * the three buttons. ShowDialog blocks in a modal loop that ends when the window closes, whether
 * from OK or Cancel. Afterwards, callers read decrypted, decryptedStream and Password.
 */
using System;
using Newtonsoft.Json.Linq;
using AppKit;
using Foundation;
using System.IO;
using Velvario.Crypto;
using ValdeTra.src.support.Tracking;
using ObjCRuntime;
using CoreGraphics;
using SolroTro.Funks;
using System.Security.Cryptography;

namespace Velvario.ProjectMac.Dialogs
{
	[Register("PasswordDialog")]
    public partial class PasswordDialog : AppKit.NSWindowController
    {
	    #region Private Variables

	    private Stream mStream;

	    private string mPasswordEmpty;
	    private string mPasswordIncorrect;

	    private Velvario.Crypto.MPPPassword pass;

	    public Stream decryptedStream;

	    /// <summary>
	    /// Shortened file name shown in the path label; it stays empty unless the filename
	    /// constructor was used.
	    /// </summary>
	    private string disp = "";

	    /// <summary>
	    /// Set only when the password checks out and decryption returns without throwing, so after
	    /// ShowDialog it tells success apart from cancel.
	    /// </summary>
	    public bool decrypted = false;

	    #endregion

	    #region Public Variables

	    public string Password
	    {
		    get; private set;
	    }

	    #endregion

	    #region Constructors

	    // Called when created from unmanaged code
	    public PasswordDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PasswordDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public PasswordDialog(string filename, Stream stream) : base("PasswordDialog")
        {
            // Names over 42 characters keep only their last 39 after an ellipsis, so a
            // 50-character name becomes "..." plus its characters 11 to 49, 42 in all.
            if (filename.Length > 42)
            {
	            disp = "..." + filename.Substring(filename.Length - 39);
            }
            else
            {
	            disp = filename;
            }

	        pass = new MPPPassword(stream);
        }

	    void Initialize()
        {
        }

	    #endregion
	    #region Window Functions

	    public void ShowDialog()
	    {
		    // Blocks until WindowWillClose calls StopModal; the window is then hidden, not
		    // released.
		    NSApplication.SharedApplication.RunModalForWindow(Window);

		    Window.OrderOut(this);
	    }

	    #endregion

	    #region Events

	    [Export("windowWillClose:")]
	    public void WindowWillClose(NSNotification notification)
	    {
		    // Ends the modal loop started in ShowDialog, whichever button closed the window.
		    NSApplication.SharedApplication.StopModal();
	    }

	    #endregion

	    #region Overrides

	    public override void WindowDidLoad()
	    {
		    base.WindowDidLoad();

		    Tracking.Track_DialogOpened(this.GetType().Name);
	    }

	    public override void AwakeFromNib()
	    {
		    base.AwakeFromNib();

		    SetLanguage();

		    SetActions();
	    }

	    #endregion
	    #region Private Methods

	    private void SetLanguage()
	    {
		    Window.Title = MyDocument.GetRibbonText("kFRMPassword");

		    okButton.Title = MyDocument.GetRibbonText("kOK");
		    cancelButton.Title = MyDocument.GetRibbonText("kCancel");
		    helpButton.Title = MyDocument.GetRibbonText("kHelp");
		    passwordLabel.StringValue = MyDocument.GetRibbonText("kFRMPassword_pass");
		    // The $FILE$ placeholder in the localized text is replaced with the shortened name.
		    pathLabel.StringValue = MyDocument.GetRibbonText("kFRMPassword_FileIsProtected").Replace("$FILE$", disp);
		    mPasswordEmpty = MyDocument.GetRibbonText("kFRMPassword_pass_empty");
		    mPasswordIncorrect = AppDelegate.lang.ValueForKeyNewLine("kException_IncorectPass");
	    }
	    private void SetActions()
	    {
		    okButton.Activated += OkButton_Activated;
		    cancelButton.Activated += CancelButton_Activated;
		    helpButton.Activated += HelpButton_Activated;
	    }

	    #endregion
	    #region Events

	    private void HelpButton_Activated(object sender, EventArgs e)
	    {
		    MacUtils.OpenUrl(ExternalFunkLinkBuilder.GetLink(334));
	    }
	    private void CancelButton_Activated(object sender, EventArgs e)
	    {
		    Close();
	    }
	    private void OkButton_Activated(object sender, EventArgs e)
	    {
		    string text = passwordText.StringValue;
		    if (text != "")
		    {
			    // Any exception while checking or decrypting is reported as a wrong password, and
			    // decrypted stays false.
			    try
			    {
				    if (pass.IsCorrect(text))
				    {
					    decryptedStream = pass.Decrypt();
					    decrypted = true;
					    Password = text;
                        Close();
				    }
				    else
				    {
					    ShowMessageBox(mPasswordIncorrect);
					    passwordText.StringValue = "";
				    }
			    }
			    catch
			    {
				    ShowMessageBox(mPasswordIncorrect);
				    passwordText.StringValue = "";
			    }
		    }
		    else
		    {
			    // An empty entry is rejected without consulting the checker, and the dialog stays
			    // open.
			    ShowMessageBox(mPasswordEmpty);
		    }
	    }

	    private void ShowMessageBox(string message)
	    {
		    NSAlert al = new NSAlert();
		    al.MessageText = message;

		    al.RunModal();
	    }

	    public bool IsEncrypted()
	    {
		    // Delegates to the checker built from the stream, so callers can ask before showing
		    // the dialog.
		    return pass.IsProtected();
	    }

	    #endregion
    }
}
