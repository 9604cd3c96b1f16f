/*
 * Lets the user mark the selected tasks as on track, or open the task update dialog, from a ribbon
 * popover. AwakeFromNib sets 31-point images, localized titles and ribbon metadata, and hooks up
 * the two click handlers. Each handler records the click, ends any grid cell edit in progress and
 * closes the popover before acting. MarkOnTrack reads the selection and refreshes through
 * Global.app, not through the file it is given, so it acts on whatever view is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

using AlveTra;

using ValdeTra.Mpp;
using ValdeTra.src.schedule.ProjectUpdate.Models;
using ValdeTra.src.schedule.ProjectUpdate;

using Velvario.ProjectMac.Dialogs.UpdateProject;

using ValdeTra.src.util;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("MarkOnTrackPopover")]
	public class MarkOnTrackPopover : NSView
	{
		public MarkOnTrackPopover(ObjCRuntime.NativeHandle handle) : base(handle) => Initialize();

		[Export("initWithCoder:")]
		public MarkOnTrackPopover(NSCoder coder) : base(coder) => Initialize();

		void Initialize()
		{
		}
        
		public override void AwakeFromNib()
		{
            base.AwakeFromNib();

			// Each image is rebuilt from its CGImage at 31 by 31 points, so the button shows it at
			// that size whatever the size of the bundled image.
			markOnTrackButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Task_MarkOnTrack.png").CGImage, new CGSize(31, 31));
			updateTasksButton.Image = new NSImage(MacUtils.loadImageFromBundle("Images/Ribbon/Task_UpdateTasks.png").CGImage, new CGSize(31, 31));

			markOnTrackButton.Title = MyDocument.GetRibbonItemText("kMarkOnTrack", 15);
			updateTasksButton.Title = MyDocument.GetRibbonItemText("kUpdateTasks_Title", 15);

			markOnTrackButton.Activated += MarkOnTrackButton_Activated;
			updateTasksButton.Activated += UpdateTasksButton_Activated;


            if (markOnTrackButton != null)
            {
                markOnTrackButton.ParentDocument = document;
                markOnTrackButton.IsRibbonFunctionality = true;
                markOnTrackButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Ribbon_MarkOnTrack;
            }

            if (updateTasksButton != null)
            {
                updateTasksButton.ParentDocument = document;
                updateTasksButton.IsRibbonFunctionality = true;
                updateTasksButton.ButtonTypeProperty = ValdeTra.src.util.RibbonButtonItemsManager.RibbonButtonItemType.Ribbon_MarkOnTrack_UpdateTasks;
            }

		}
        
		/// <summary>
		/// Keeps only the selected items that are Task instances, in the order GetSelectedItems
		/// yields them. Other objects are dropped, and an empty selection gives an empty array.
		/// </summary>
		public static Task[] GetSelectedTasks()
		{
			List<Task> selectedTasks = new List<Task>();
			foreach (var obj in Global.app.activeView.GetSelectedItems())
			{
				if (obj is Task)
				{
					selectedTasks.Add((Task)obj);
				}
			}

			return selectedTasks.ToArray();
		}

		void MarkOnTrackButton_Activated(object sender, EventArgs e)
		{
			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Tasks_MarkOnTrack);
            // Any grid cell still being edited is ended before the selection is read and the tasks
            // are updated.
            document.EndCurrentEditingGridCellIfNeed();
			document.MarkOnTrackPopover.Close();
			MarkOnTrack(document.mppFile);
		}

		public static void MarkOnTrack(MPPFile projectFile)
		{
			var tasks = GetSelectedTasks();

			ProjectUpdateResult result = ProjectUpdate.MarkOnTrack(projectFile, tasks);

			// The project is flagged as changed and the view redrawn only when at least one task
			// update reports Success; otherwise nothing is marked.
			if (result.TaskUpdateResults.Any(r => r.Result == TaskUpdateResults.Success))
			{
				Global.app.changesWereMade = true;
				Global.app.activeView.RefreshScreen(true);
			}
		}

		void UpdateTasksButton_Activated(object sender, EventArgs e)
		{
			Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Ribbon_Tasks_UpdateTask);

            document.EndCurrentEditingGridCellIfNeed();

			document.MarkOnTrackPopover.Close();

			// The dialog opens only when its own selection check finds at least one task;
			// otherwise the click only closes the popover.
			if (UpdateTasksDialog.GetSelectedTasks().Length > 0)
			{
				UpdateTasksDialog.Show(document.mppFile);
			}
		}

		[Outlet]
		MyDocument document { get; set; }

        [Outlet]
		LockableButton markOnTrackButton { get; set; }

		[Outlet]
		LockableButton updateTasksButton { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (markOnTrackButton != null)
            {
				markOnTrackButton.Dispose();
                markOnTrackButton = null;
			}

            if (updateTasksButton != null)
			{
				updateTasksButton.Dispose();
                updateTasksButton = null;
			}
		}
    }
}
