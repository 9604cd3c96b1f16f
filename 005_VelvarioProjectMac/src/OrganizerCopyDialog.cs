/*
 * Asks the user how to handle copying an item onto a target file and reports the choice (yes, no
 * or rename) through the public result field. The caller builds the dialog with the item and file
 * names and then calls showDialog, which blocks in a modal loop. Each button stores its Result and
 * closes the window, and closing fires windowWillClose, which stops the loop. showDialog then
 * hides the window, and the caller reads result.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	public partial class OrganizerCopyDialog : NSWindowController
	{
		public enum Result
		{
			yes,
			no,
			rename
		}

		private string sItem;
		private string sItemName;
		private string sFileFrom;
		private string sFileTo;

		/// <summary>
		/// Starts as no, so closing the window without pressing a button reads as no.
		/// </summary>
		public Result result = Result.no;

		#region Constructors

		public OrganizerCopyDialog(string Item, string ItemName, string FileFrom, string FileTo) : base("OrganizerCopyDialog")
		{
			this.sItem = Item;
			this.sItemName = ItemName;
			this.sFileFrom = FileFrom;
			this.sFileTo = FileTo;
		}

		// Called when created from unmanaged code
		public OrganizerCopyDialog(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public OrganizerCopyDialog(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Wires the three buttons; each sets result before Close because Close leads to StopModal,
		/// and the caller reads result as soon as showDialog returns.
		/// </summary>
		void Initialize()
		{
			SetLanguage();
			yesButton.Activated += (sender, e) =>
			{
				result = Result.yes;
				this.Close();
			};

			renameButton.Activated += (sender, e) =>
			{
				result = Result.rename;
				this.Close();
			};

			noButton.Activated += (sender, e) =>
			{
				result = Result.no;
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
			// Any exception from the base call is discarded, so the buttons are still wired and
			// labelled.
			try { base.AwakeFromNib(); } catch (Exception) { }
			this.Initialize();
		}

		public void showDialog()
		{
			// Blocks until WindowWillClose calls StopModal; OrderOut then hides the window that
			// Close already ended.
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
			yesButton.Title = AppDelegate.lang.HPVDictionary["kBool_yes"].ToString();
			noButton.Title = AppDelegate.lang.HPVDictionary["kBool_no"].ToString();
			renameButton.Title = AppDelegate.lang.HPVDictionary["kFRMOrganizer_Rename"].ToString();

			// Reads the names stored by the four-string constructor, so those fields must be set
			// before Initialize runs.
			this.infoLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMOrganizerCopy_Info"].ToString().Replace("$ITEM$", this.sItem).Replace("$ITEMNAME$", this.sItemName).Replace("$FILETO$", this.sFileTo);
			this.questionLabel.StringValue = AppDelegate.lang.HPVDictionary["kFRMOrganizerCopy_Question"].ToString().Replace("$ITEM$", this.sItem).Replace("$ITEMNAME$", this.sItemName).Replace("$FILEFROM$", this.sFileFrom).Replace("$FILETO$", this.sFileTo);
		}
	}
}
