/*
 * Prompts in a modal window for a new name, prefilled with the current one. OK stores the text in
 * NewName only when it is not blank. Cancelling or closing leaves NewName null, so a caller reads
 * it after ShowDialog returns to learn the result.
 */
using System;
using AppKit;
using Foundation;
using System.Linq;
using CoreGraphics;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.Unify.GlobalSettings
{
    [Register ("GlobalSettingsRenameDialog")]
    public class GlobalSettingsRenameDialog : NSWindowController
    {
        #region Properties

        /// <summary>
        /// Stays null unless OK accepted a non-blank name.
        /// </summary>
        public string NewName;
        /// <summary>
        /// Set by the string constructor and copied into newText in AwakeFromNib.
        /// </summary>
        private string OldName;
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public GlobalSettingsRenameDialog(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public GlobalSettingsRenameDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Call to load from the XIB/NIB file
        void Initialize ()
        {
        }

        //Call to load from the XIB/NIB file
        public GlobalSettingsRenameDialog (string name) : base("GlobalSettingsRenameDialog")
        {
	        OldName = name;
        }

        public void ShowDialog()
        {
	        // Blocks until WindowWillClose calls StopModal, which every Close in this class
	        // triggers.
	        NSApplication.SharedApplication.RunModalForWindow(Window);
	        Window.OrderOut(this);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(Foundation.NSNotification notification)
        {
	        NSApplication.SharedApplication.StopModal();
        }

        #endregion
        #region WindowLoaded

        public override void AwakeFromNib()
        {
	        base.AwakeFromNib();
	        SetLanguage();
	        SetActions();
	        // OK is not disabled at this point, so a blank OldName is caught only by the check in
	        // OkButton_Activated.
	        newText.StringValue = OldName;
        }

        private void SetLanguage()
        {
	        Window.Title = MyDocument.GetRibbonText("kGlobalSettings_Rename");
	        okButton.Title = MyDocument.GetRibbonText("kOK");
	        cancelButton.Title = MyDocument.GetRibbonText("kCancel");
	        newLabel.StringValue = MyDocument.GetRibbonText("kGlobalSettings_NewName");
        }

        private void SetActions()
        {
	        okButton.Activated += OkButton_Activated;
	        cancelButton.Activated += CancelButton_Activated;
	        newText.Changed += NewText_Changed;
        }

        private void NewText_Changed(object sender, EventArgs e)
        {
	        // Only a notification whose object is a text field updates OK, disabling it while the
	        // text is empty or whitespace.
	        if ((sender as NSNotification)?.Object is NSTextField)
	        {
		        okButton.Enabled = IsNameValid();
	        }
        }

        private bool IsNameValid()
        {
	        return !string.IsNullOrWhiteSpace(newText.StringValue);
        }

        private void CancelButton_Activated(object sender, EventArgs e)
        {
            Close();
        }

        private void OkButton_Activated(object sender, EventArgs e)
        {

	        // The check is repeated here because OK starts out enabled regardless of the prefilled
	        // text.
	        if (!IsNameValid())
	        {
		        NSAlert alert = new NSAlert
		        {
			        MessageText = AppDelegate.lang.ValueForKeyNewLine("kFRMTable_Msg2")
		        };
		        alert.RunModal();
		        return;
	        }
	        // The text is stored untrimmed, so " Sales " keeps its spaces.
	        NewName = newText.StringValue;
            Close();
        }
        #endregion

        #region Outlets
        [Outlet]
        AppKit.NSButton okButton { get; set; }
        [Outlet]
        AppKit.NSButton cancelButton { get; set; }
        [Outlet]
        AppKit.NSTextField newLabel { get; set; }
        [Outlet]
        AppKit.NSTextField newText { get; set; }

        void ReleaseDesignerOutlets()
        {
	        if (okButton != null)
	        {
		        okButton.Dispose();
		        okButton = null;
	        }
	        if (cancelButton != null)
	        {
		        cancelButton.Dispose();
		        cancelButton = null;
	        }
	        if (newLabel != null)
	        {
		        newLabel.Dispose();
		        newLabel = null;
	        }
	        if (newText != null)
	        {
		        newText.Dispose();
		        newText = null;
	        }
        }
        #endregion
    }
}
