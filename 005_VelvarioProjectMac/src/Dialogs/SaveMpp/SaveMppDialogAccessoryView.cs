/*
 * An accessory view whose Options button opens the save-options dialog modally for the current
 * project and, when the user confirms with OK, writes the resulting password back to that project
 * file. Every constructor path calls Initialize, so the project is captured when the view is
 * created. The button handler is attached later, in AwakeFromNib. A matching view controller loads
 * this view from the nib of the same name and exposes it with its own type.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using Velvario.ProjectMac.Dialogs.SaveMpp.SaveOptions;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using static Velvario.ProjectMac.VelvarioTracking.HTrack;

namespace Velvario.ProjectMac.Dialogs.SaveMpp
{
	[Register ("SaveMppDialogAccessoryView")]
	public class SaveMppDialogAccessoryView : NSView
	{
        /// <summary>
        /// Captured once in Initialize, so a later change of the current project does not change
        /// the file this view edits.
        /// </summary>
        private MPPFile m_MppFile;

		[Outlet]
		private NSButton btnOptions { get; set; }

		public SaveMppDialogAccessoryView ()
		{
			Initialize ();
		}

		public SaveMppDialogAccessoryView (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SaveMppDialogAccessoryView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
            m_MppFile = AppDelegate.Instance.GetCurrentProject();
		}

		[Export ("awakeFromNib")]
		public override void AwakeFromNib ()
		{
			// Outlets are connected only by the time awakeFromNib runs, so the handler is attached
			// here rather than in a constructor.
			btnOptions.Activated += BtnOptions_Activated;
		}

		private void BtnOptions_Activated (object sender, EventArgs e)
		{
            SaveOptionsDialog saveOptionsDialog = new SaveOptionsDialog(m_MppFile);
            saveOptionsDialog.ShowDialog();

            // Only OK applies the password; Cancel or NotSet leaves the file's protection as it
            // was.
            if (saveOptionsDialog.Result == SaveOptionsDialog.Results.Ok)
            {
                string newPassword = saveOptionsDialog.Password;
                // An empty password is stored as null, meaning no protection. For example,
                // clearing the field gives "" and stores null, which the options dialog later
                // shows as an empty field.
                m_MppFile.PasswordProtection = string.IsNullOrEmpty(newPassword) ? null : newPassword;
            }
        }

		private void ReleaseDesignerOutlets ()
		{
			if (btnOptions != null)
			{
				btnOptions.Dispose ();
				btnOptions = null;
			}
		}
	}

    [Register("SaveMppDialogAccessoryViewController")]
    public class SaveMppDialogAccessoryViewController : NSViewController
    {
        public SaveMppDialogAccessoryViewController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SaveMppDialogAccessoryViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the view from the nib named "SaveMppDialogAccessoryView" in the main bundle.
        /// </summary>
        public SaveMppDialogAccessoryViewController() : base("SaveMppDialogAccessoryView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public new SaveMppDialogAccessoryView View
        {
            // The cast throws InvalidCastException if the nib's root view is not a
            // SaveMppDialogAccessoryView.
            get { return (SaveMppDialogAccessoryView)base.View; }
        }
    }

}
