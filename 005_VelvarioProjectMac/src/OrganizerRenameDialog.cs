/*
 * Prompts for a new name for an item, prefilled with its current name, and hands back NewName and
 * isOk to the caller. showDialog blocks in a modal loop until a button closes the window. Closing
 * fires windowWillClose, which stops the loop, and the caller then reads the two public fields.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	public partial class OrganizerRenameDialog : NSWindowController
	{
		/// <summary>
		/// Set only when OK is pressed; after cancel or closing the window it keeps its previous
		/// value, which is null on a new dialog.
		/// </summary>
		public String NewName;
		public bool isOk;

		private string sFile;
		private string sItem;
		private string sItemName;

		#region Constructors

		public OrganizerRenameDialog(string File, string Item, string ItemName) : base("OrganizerRenameDialog")
		{
			this.sFile = File;
			this.sItem = Item;
			this.sItemName = ItemName;
		}

		// Called when created from unmanaged code
		public OrganizerRenameDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public OrganizerRenameDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			SetLanguage();
			okButton.Activated += (sender, e) =>
			{
				// Copied before Close because the caller reads NewName once showDialog returns.
				this.NewName = this.newNameTextField.StringValue;
				this.isOk = true;
				this.Close();
			};
			cancelButton.Activated += (sender, e) =>
			{
				this.isOk = false;
				this.Close();
			};
		}
		#endregion

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();

			Tracking.Track_DialogOpened(GetType().Name);
		}

		public override void AwakeFromNib()
		{
			try { base.AwakeFromNib(); } catch (Exception) { }
			this.Initialize();
		}

		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(this.Window);
			Window.OrderOut(this);

		}

		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		/// <summary>
		/// Sets the GUI elements language relevant dependent content.
		/// </summary>
		private void SetLanguage()
		{
			this.Window.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizerRename"].ToString();
			this.newNameLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMOrganizerRename_NewName"].ToString().Replace("$ITEM$", this.sItem).Replace("$FILE$", this.sFile);
			// Prefills the field with the current name, which OK returns unchanged if the user
			// does not edit it.
			this.newNameTextField.StringValue = sItemName;
			okButton.Title = AppDelegate.lang.HPVDictionary["kFRMCustomAutoFilter_Ok"].ToString();
			cancelButton.Title = AppDelegate.lang.HPVDictionary["kFRMCustomAutoFilter_Cancel"].ToString();
		}
	}
}
