/*
 * Shows the project's tasks in a single grid with no chart beside it. Populate generates a
 * GridViewModelPackage from the document's mpp file through the grid's own view model and gives it
 * back to the same grid. Print and GoToID also work only on that grid outlet.
 */
using System;
using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using ObjCRuntime;
using System.Collections.Generic;
using AppKit;

namespace Velvario.ProjectMac {
	[Register ("TaskSheetScreen")]
	public class TaskSheetScreen : AbstractPVScreen {
		

		public TaskSheetScreen (NativeHandle handle) : base (handle) {
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public TaskSheetScreen (NSCoder coder) : base (coder) {
			Initialize ();
		}

		/// <summary>
		/// Both constructors call this, so the localized name and the functionality id are set
		/// whichever way the screen is created.
		/// </summary>
		private void Initialize () {
			viewName = AppDelegate.lang.HPVDictionary ["kView_Task_Sheet"].ToString ();

			screenFunc = MppPlusUtils.ToggleableFunctionalities.taskSheetScreen;
		}

		public override void FillScreen () {
            Populate();
        }

		public override void AwakeFromNib () {
			base.AwakeFromNib ();
			// Gives the outlet to the base class's gridView member, so code in the base class
			// works on this grid.
			base.gridView = this.gridView;
		}

		public override void Populate (bool newItems = true) {
			try {
				// The third argument is fixed at 30 here, whereas the usage screens compute it as
				// the number of timescale tiers times 15.
				gridView.Populate (this.Document.mppFile, gridView.gridViewModel.GenerateViewModelPackage (this.Document.mppFile) as GridViewModelPackage, 30);
				this.isDirty = false;
			} catch (Exception e) {
				Console.WriteLine (e.StackTrace);
				NSAlert alert = new NSAlert () { MessageText = "Error: " + e.Message };
				alert.Window.SetContentSize (new CGSize (600, 300));
				alert.RunSheetModal (this.Window);
				NSDocumentController.SharedDocumentController.DocumentForWindow (this.Window).Close ();
			}
		}



		public override List<RibbonButtonEnum> EnableButtons {
			get {
				return new List<RibbonButtonEnum>()
				{
                    RibbonButtonEnum.InsertTask,
                    RibbonButtonEnum.InsertMilestone,
                    RibbonButtonEnum.InsertSummary,
					RibbonButtonEnum.Sort,
					RibbonButtonEnum.Filter,
					RibbonButtonEnum.Outline,					
                    RibbonButtonEnum.Tables,
					RibbonButtonEnum.InsertColumn,				
					RibbonButtonEnum.AutoFilter,
					RibbonButtonEnum.LevelAll,
					RibbonButtonEnum.LevelResources,
					RibbonButtonEnum.ClearLevelling,
                    RibbonButtonEnum.DeleteTask,
					RibbonButtonEnum.Fill,
				};
			}
		}

		public override NSView Print (NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false) {
			MyDocument theDoc = this.Window == null ? myDocument : this.Document;

			// The printout is just the copied grid, and a null copy is returned unchanged.
			return AppDelegate.CopyGridForPrint(this.gridView, theDoc);
        }

		public override void GoToID (object mObject, int mID)
		{
			var gridContent = gridView.gridContent;
			if (gridContent.Count > 0)
			{
				for (int i = 0; i < gridContent.Count; i++)
				{
					var row = gridContent[i];
					// Matches on the VisibleID of the task in each row's first cell. A matching
					// row is scrolled into view and becomes the only selected row.
					if ((row[0].mppItem as Task).VisibleID == mID)
					{
						gridView.ScrollRowToVisible (i);
                        gridView.selectionMatrix.SetAll(false);
                        gridView.selectionMatrix.SetRow(i, true);
                        gridView.NeedsDisplay = true;
					}
				}
			}
		}

		[Outlet]
		public GridView gridView { get; private set; }

		/// <summary>
		/// Disposes the grid outlet if it is connected and clears the reference, so a second call
		/// does nothing.
		/// </summary>
		void ReleaseDesignerOutlets () {
			if (gridView != null) {
				gridView.Dispose ();
				gridView = null;
			}
		}
	}
}
