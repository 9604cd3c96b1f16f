/*
 * Asks what to do with a division being deleted: cancel, move to root, or delete after a yes/no
 * confirmation. The choice is reported through the OnMoveToRoot and OnDelete callbacks. ShowDialog
 * runs the window modally, and closing the window by any path reaches WindowWillClose, which stops
 * the modal loop.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.Unify;
using SolroTro;

namespace Velvario.ProjectMac.Unify.Divisions
{
	[Register("DivisionDeleteActionRequired")]
	public class DivisionDeleteActionRequired : NSWindowController
	{
		#region Properties

		/// <summary>
		/// Only the DivisionInformation constructor sets this field. SetLanguage in AwakeFromNib
		/// and the delete alert both read its Name, so that constructor is the one that supplies a
		/// name for them.
		/// </summary>
		private DivisionInformation _divisionInformation;

		public Action OnMoveToRoot;
		public Action OnDelete;
		#endregion
		#region Constructors

		// Called when created from unmanaged code
		public DivisionDeleteActionRequired (ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize ();
		}
        
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DivisionDeleteActionRequired (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the nib named after the class; outlets are wired up in AwakeFromNib.
		/// </summary>
		public DivisionDeleteActionRequired (DivisionInformation divisionInformation) : base("DivisionDeleteActionRequired")
		{
			_divisionInformation = divisionInformation;
		}
        
		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

		    SetLanguage();
			SetButtonActions ();
		}

		void SetButtonActions ()
		{
			cancelButton.Activated += (sender, e) => {
				Close ();
			};

			deleteButton.Activated += (sender, e) => {
				ShowDeleteAllFilesAlert();
			};

			// The window closes before the callback runs, so the modal loop has already been told
			// to stop. The callback may be null.
			moveToRootButton.Activated += (sender, e) => {
				Close ();
				if (OnMoveToRoot != null)
					OnMoveToRoot ();
			};
		}	    

	    private void SetLanguage()
	    {
            Window.Title = MyDocument.GetRibbonText("kDivision_DivisionDeleteAction_Title");
	        messageLabel.StringValue = string.Format(MyDocument.GetRibbonText("kDivision_DivisionDeleteAction_Msg"), _divisionInformation.Name);
	        cancelButton.Title =MyDocument.GetRibbonText("kCancel");
            deleteButton.Title = MyDocument.GetRibbonText("kDivision_DivisionDeleteAction_Delete");
	        moveToRootButton.Title = MyDocument.GetRibbonText("kDivision_DivisionDeleteAction_MoveToRoot");

	    }

		void ShowDeleteAllFilesAlert()
		{
            NSAlert mesg = new NSAlert { MessageText = string.Format(AppDelegate.lang.ValueForKey("kDivision_DeleteAllFilesMsg"), _divisionInformation.Name) };
			mesg.AddButton(MyDocument.GetRibbonText("kBool_no"));
			mesg.AddButton(MyDocument.GetRibbonText("kBool_yes"));
			// Alert buttons return First and Second in the order they were added, so Second is
			// Yes. Choosing No leaves this window open for another choice.
			if (mesg.RunModal() == (int)NSAlertButtonReturn.Second)
			{
				Close();
				if (OnDelete != null)
				{
					OnDelete();
				}
			}
		}

		public void ShowDialog()
		{
			// Blocks until WindowWillClose calls StopModal, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow(Window);
			Window.OrderOut(this);
		}

		[Export("windowWillClose:")]
		public void WindowWillClose(Foundation.NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}
		#endregion

		#region Outlets
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }
		[Outlet]
		AppKit.NSButton deleteButton { get; set; }
		[Outlet]
		AppKit.NSTextField messageLabel { get; set; }
		[Outlet]
		AppKit.NSButton moveToRootButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (deleteButton != null)
			{
				deleteButton.Dispose();
				deleteButton = null;
			}
			if (moveToRootButton != null)
			{
				moveToRootButton.Dispose();
				moveToRootButton = null;
			}
			if (messageLabel != null)
			{
				messageLabel.Dispose();
				messageLabel = null;
			}
		}
		#endregion
	}
}
