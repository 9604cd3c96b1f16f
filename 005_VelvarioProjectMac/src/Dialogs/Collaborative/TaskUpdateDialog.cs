/*
 * Shows a modal notice with a localized description and an OK button. showDialog blocks in
 * RunModalForWindow until windowWillClose: calls StopModal. OK closes the window, which leads
 * there, and the window is then hidden with OrderOut.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.Collaborative
{
	[Register("TaskUpdateDialog")]
	public class TaskUpdateDialog : NSWindowController
	{
		public TaskUpdateDialog() : base("TaskUpdateDialog")
		{
		}

		public TaskUpdateDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TaskUpdateDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			okButton.Activated += (sender, e) => {
				Close();
			};
			// Set in AwakeFromNib because the outlet is not connected before the nib has loaded.
			descriptionLabel.StringValue = AppDelegate.lang.ValueForKey("kCollaborate_InsertSelectColumnsOfData");
		}

		public void showDialog (){
			Window.Center();
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification){
			NSApplication.SharedApplication.StopModal ();
		}

		[Outlet]
		private NSTextField descriptionLabel { get; set; }

		[Outlet]
		private NSButton okButton { get; set; }

		/// <summary>
		/// Each outlet is null-checked and then set to null, so a second call disposes nothing
		/// twice.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (descriptionLabel != null)
			{
				descriptionLabel.Dispose();
				descriptionLabel = null;
			}

			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}
		}
	}
}
