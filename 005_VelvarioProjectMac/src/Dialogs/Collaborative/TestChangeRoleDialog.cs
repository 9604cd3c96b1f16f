/*
 * Shows a modal picker of license modes that switches the current document between them. Each mode
 * button closes the window, assigns the global AppDelegate.LicenseMode and then calls ChangeMode
 * on the document given to the constructor; editor and editorOld both choose EDIT. The remaining
 * button instead calls InitOpenAndSaveAs(false) without changing the mode. showDialog blocks until
 * windowWillClose: stops the modal loop.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.Dialogs.Collaborative
{
	[Register("TestChangeRoleDialog")]
	public class TestChangeRoleDialog : NSWindowController
	{
		/// <summary>
		/// Set only by the document constructor; the nib-based constructors leave it null.
		/// </summary>
		private MyDocument _document;

		public TestChangeRoleDialog(MyDocument document) : base("TestChangeRoleDialog")
		{
			_document = document;
		}

		public TestChangeRoleDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public TestChangeRoleDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			viewerButton.Activated += (sender, e) => {
				// Close comes first. StopModal only takes effect once the current event has been
				// handled, so the mode change below still runs before showDialog returns.
				Close();
				AppDelegate.LicenseMode = LicenseModeEnum.ADV;
				_document.ChangeMode();
			};
			collaborator.Activated += (sender, e) => {
				Close();
				AppDelegate.LicenseMode = LicenseModeEnum.TASKUPDATE;
				_document.ChangeMode();
			};
			editorOld.Activated += (sender, e) => {
				Close();
				AppDelegate.LicenseMode = LicenseModeEnum.EDIT;
				_document.ChangeMode();
			};
			removeDrive365Button.Activated += (sender, e) => {
				Close();
				_document.InitOpenAndSaveAs(false);
			};
			readOnly.Activated += (sender, e) => {
				Close();
				AppDelegate.LicenseMode = LicenseModeEnum.READONLY;
				_document.ChangeMode();
			};
			editor.Activated += (sender, e) => {
				Close();
				AppDelegate.LicenseMode = LicenseModeEnum.EDIT;
				_document.ChangeMode();
			};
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
		private NSButton collaborator { get; set; }

		[Outlet]
		private NSButton editor { get; set; }

		[Outlet]
		private NSButton editorOld { get; set; }

		[Outlet]
		private NSButton readOnly { get; set; }

		[Outlet]
		private NSButton removeDrive365Button { get; set; }

		[Outlet]
		private NSButton viewerButton { get; set; }

		/// <summary>
		/// Disposes the native wrappers of all six buttons and clears them. The null checks let it
		/// run more than once.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (collaborator != null)
			{
				collaborator.Dispose();
				collaborator = null;
			}

			if (editorOld != null)
			{
				editorOld.Dispose();
				editorOld = null;
			}

			if (removeDrive365Button != null)
			{
				removeDrive365Button.Dispose();
				removeDrive365Button = null;
			}

			if (viewerButton != null)
			{
				viewerButton.Dispose();
				viewerButton = null;
			}

			if (readOnly != null)
			{
				readOnly.Dispose();
				readOnly = null;
			}

			if (editor != null)
			{
				editor.Dispose();
				editor = null;
			}
		}
	}
}
