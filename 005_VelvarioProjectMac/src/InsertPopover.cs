/*
 * Connects a popover's three insert buttons (a task, a recurring task and a blank row) to the
 * matching document actions. AwakeFromNib sets icons and localized titles, attaches click handlers
 * that log the click and close the popover before acting, and tags each button with its ribbon
 * item type and owning document.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.util;

namespace Velvario.ProjectMac
{
	[Register ("InsertPopover")]
	public class InsertPopover : NSView
	{
		public InsertPopover (NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public InsertPopover (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		private void Initialize(){
		}


		public override void AwakeFromNib(){
			base.AwakeFromNib();

			insertButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/InsertTask.png");
			insertRecurringButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/RecurringTaskInsert.png");
			insertBlankButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/BlankRowInsert.png");

			insertButton.Title = MyDocument.GetRibbonItemText("kInsert", 15);
			insertRecurringButton.Title = MyDocument.GetRibbonItemText("kRecurring_Recurring_Task", 15);
			insertBlankButton.Title = MyDocument.GetRibbonItemText("kBlankRow", 15);

			// Only the plain insert refreshes the screen afterward. The recurring insert hands off
			// to ShowNewRecurringTaskInfo, and the blank insert to InsertBlankTaskAction.
			insertButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.insertButton_Click);
				// Each handler closes the popover before the document action runs.
				document.InsertPopover.Close();
				document.InsertTaskAction();
				document.RefreshScreen(true);
			};
			insertRecurringButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.insertRecurringButton_Click);
				document.InsertPopover.Close();
				document.ShowNewRecurringTaskInfo();
			};
			insertBlankButton.Activated += (sender, e) => {
				Tracking.Track_ClickFromRibbon (Tracking.RibbonButtons.insertBlankButton_Click);
				document.InsertPopover.Close();
				document.InsertBlankTaskAction();
			};

			// Ribbon metadata is assigned to each button behind its own null check.
			if (insertBlankButton != null) {
				insertBlankButton.ParentDocument = document;
				insertBlankButton.IsRibbonFunctionality = true;
				insertBlankButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RibbonButton_Insert_Blank;
			}
			if (insertRecurringButton != null) {
				insertRecurringButton.ParentDocument = document;
				insertRecurringButton.IsRibbonFunctionality = true;
				insertRecurringButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RibbonButton_Insert_Recurring;
			}
			if (insertButton != null) {
				insertButton.ParentDocument = document;
				insertButton.IsRibbonFunctionality = true;
				insertButton.ButtonTypeProperty = RibbonButtonItemsManager.RibbonButtonItemType.RibbonButton_Insert;
			}
		}

		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton insertBlankButton { get; set; }

		[Outlet]
		LockableButton insertButton { get; set; }

		[Outlet]
		LockableButton insertRecurringButton { get; set; }

		/// <summary>
		/// Disposes each outlet that is set, the document included, and nulls the field so a
		/// repeated call skips it.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (insertBlankButton != null) {
				insertBlankButton.Dispose ();
				insertBlankButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (insertButton != null) {
				insertButton.Dispose ();
				insertButton = null;
			}

			if (insertRecurringButton != null) {
				insertRecurringButton.Dispose ();
				insertRecurringButton = null;
			}
		}
	}
}
