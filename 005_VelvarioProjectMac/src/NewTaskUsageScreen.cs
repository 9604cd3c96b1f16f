/*
 * Lays out a task usage view on macOS, with a grid and a usage chart in a split view and a legacy
 * NSScroller down the right edge. The scroller is kept in step with STaskUsage.vScrollBarTaskUsage
 * in both directions. Dragging the knob or a wheel delta from either control sets the integer
 * Value, and RefreshRealScroll moves the knob when the model changes. Fill needs the vScroller
 * that AwakeFromNib creates; it binds global app state, sizes and fills the model, then
 * initializes both controls. BeforePrint and AfterPrint save and restore four scroll positions
 * around a print.
 */
using System;

using System.Collections.Generic;
using AppKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Task_Usage;
using AlveTra;
using AlveTra.Screens;
using AlveTra.GridControl;
using AlveTra.Gantt_Chart;

namespace Velvario.ProjectMac
{
	[Register ("NewTaskUsageScreen")]
	public class NewTaskUsageScreen : AbstractPVScreen, INewScreen
	{
		/// <summary>
		/// Model behind both controls, created in Initialize so it exists before AwakeFromNib wires
		/// its dialog callbacks.
		/// </summary>
		public STaskUsage STaskUsage;

		NSScroller vScroller;
		/// <summary>
		/// These four hold the scroll positions saved by BeforePrint and written back by
		/// AfterPrint.
		/// </summary>
		int lastVScrollBarValue;
		int lastmVScrollBar_Value_Real;
		int lastvScrollBar_Value;
		int lastvScroll;

		public NewTaskUsageScreen(NativeHandle handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public NewTaskUsageScreen(NSCoder coder) : base (coder)
		{
			Initialize();
		}

		/// <summary>
		/// Called from both constructors so the view name, screen function and model are set
		/// however the view is created.
		/// </summary>
		void Initialize()
		{
			viewName = AppDelegate.lang.HPVDictionary["kView_Task_Usage"].ToString();
			screenFunc = MppPlusUtils.ToggleableFunctionalities.taskUsageScreen;
			STaskUsage = new STaskUsage();
		}

		/// <summary>
		/// Scroller width in points, used both when the scroller is created and in Resize.
		/// </summary>
		const int sliderWidth = 15;

		/// <summary>
		/// Turns a wheel delta into a knob move and then a model Value, but does nothing while a
		/// cell editor is open. Example with Maximum 50, knob at 0.5 and deltaY 10: the knob drops
		/// by 10/100 = 0.1 to 0.4, giving Value (int)(0.4*50) = 20. Value is only assigned when the
		/// truncated integer actually changes.
		/// </summary>
		void DeltaYChange(nfloat deltaY)
		{
			if (gridControl.EditControl != null)
				return;

			int lastvScrollBarValue = STaskUsage.vScrollBarTaskUsage.Value;
			vScroller.FloatValue -= (float)(deltaY / (STaskUsage.vScrollBarTaskUsage.Maximum * 2));
			int vScrollBarValue = (int)(vScroller.FloatValue * STaskUsage.vScrollBarTaskUsage.Maximum);
			if (lastvScrollBarValue != vScrollBarValue)
			{
				// RaiseEvents is set before Value here, as in VScrollerActivated.
				STaskUsage.vScrollBarTaskUsage.RaiseEvents = true;
				STaskUsage.vScrollBarTaskUsage.Value = vScrollBarValue;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			CustomSplitViewDelegate splitViewDelegate = new CustomSplitViewDelegate();
			// On split resize, the scroller and both controls are relaid out and the view's Split
			// follows the grid's new width.
			splitViewDelegate.OnResize = () => {
				Resize();
				if (STaskUsage.View != null)
					STaskUsage.View.Split = (int)gridControl.Frame.Width;
            };

			gridControl.OnDeltaYChanged = DeltaYChange;
			// Keeps the scroller disabled while an edit control is open, matching the early return
			// in DeltaYChange.
			gridControl.OnEditControlChanged = () => {
				vScroller.Enabled = gridControl.EditControl == null;
            };
			taskUsageControl.OnDeltaYChanged = DeltaYChange;

			splitView.Delegate = splitViewDelegate;

			// Placed just right of the split view and spanning the full height; its Activated
			// handler is attached in Fill, not here.
			vScroller = new NSScroller(new CGRect(splitView.Bounds.Width, 0, sliderWidth, Bounds.Height));
			vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			AddSubview(vScroller);
			vScroller.Enabled = true;
			vScroller.Target = this;
			vScroller.FloatValue = 0;

			STaskUsage.ShowInfoDialog = (task) => {
				Document.ShowInfoDialogForItem(task, AppDelegate.HPPMode);
            };
			STaskUsage.ShowNotesDialog = (task) => {
				Document.ShowNotesDialogForItem(task, AppDelegate.HPPMode);
			};
		}

		#region IScreen

		public override List<RibbonButtonEnum> EnableButtons
		{
			get
			{
				return new List<RibbonButtonEnum> {
					RibbonButtonEnum.SelectAll,

					RibbonButtonEnum.TaskInfo,
					RibbonButtonEnum.TaskNotes,

					RibbonButtonEnum.GoTo,
					RibbonButtonEnum.ScrollToTask,

					RibbonButtonEnum.Sort,
					RibbonButtonEnum.Filter,
					RibbonButtonEnum.Outline,
					RibbonButtonEnum.Tables,

					RibbonButtonEnum.Zoom,
					RibbonButtonEnum.InsertColumn,
					RibbonButtonEnum.Timescale,

					RibbonButtonEnum.SendAsAttachment,
					RibbonButtonEnum.EmailLink,
					RibbonButtonEnum.ShareLink,

					RibbonButtonEnum.Find,

					RibbonButtonEnum.AutoFilter,

					RibbonButtonEnum.ImportResourcePool,

					RibbonButtonEnum.Agile,

					RibbonButtonEnum.LevelAll,
					RibbonButtonEnum.LevelResources,
					RibbonButtonEnum.ClearLevelling
				};
			}
		}

		public override List<RibbonButtonEnum> DisableButtons
		{
			get
			{
				return new List<RibbonButtonEnum> {
					RibbonButtonEnum.Subproject,
					RibbonButtonEnum.ExportToMyCalendar
				};
			}
		}

		public void DisableEvents()
		{

		}

		public void EnableEvents()
		{

		}

		/// <summary>
		/// Must run after AwakeFromNib, since it uses vScroller and the outlets. Any open editor is
		/// closed before the model is refilled.
		/// </summary>
		public void Fill()
		{
			if (gridControl.EditControl != null)
				gridControl.RemoveEditControl();

			nfloat width = gridControl.Frame.Width;
			nfloat height = gridControl.Frame.Height;

			// Points the global app state at this document and this view before the model is
			// filled.
			Global.app.mFile = Document.mppFile;
			Global.app.activeView = STaskUsage;
			Global.app.upperView = STaskUsage;

			STaskUsage.mppTree.Size = new AlveTra.PseudoDrawing.Size((int)width, (int)height);
			STaskUsage.panelTaskUsage.Size = new AlveTra.PseudoDrawing.Size((int)width, (int)height);

			STaskUsage.View = Document.mppFile.ActiveViewData;
			STaskUsage.View.MinRowHeight = 22;
			STaskUsage.Fill(Document.mppFile, viewName);

			gridControl.Initialize(STaskUsage, Document, false, null, true, true);
			taskUsageControl.Initialize(STaskUsage, Document, gridControl);
			// Knob size is 1/Maximum, so Maximum 40 gives a knob 0.025 of the track.
			vScroller.KnobProportion = 1f / STaskUsage.vScrollBarTaskUsage.Maximum;

			// Removing the handler before adding it keeps repeated Fill calls from attaching it
			// more than once; the same is done for RefreshRealScroll below.
			vScroller.Activated -= VScrollerActivated;
			vScroller.Activated += VScrollerActivated;


			STaskUsage.ActionsAfterActivated();

			STaskUsage.OnInvalidate = () => {
				gridControl.Invalidate();
				taskUsageControl.Invalidate();
			};

			STaskUsage.vScrollBarTaskUsage.RefreshRealScroll -= RefreshRealScroll;
			STaskUsage.vScrollBarTaskUsage.RefreshRealScroll += RefreshRealScroll;

			STaskUsage.mppTree.Focus();
			gridControl.Resize();
			taskUsageControl.Resize();

			// Knob position is Value/Maximum, so Value 10 of 40 puts it at 0.25.
			vScroller.FloatValue = (float)STaskUsage.vScrollBarTaskUsage.Value / STaskUsage.vScrollBarTaskUsage.Maximum;
		}

		/// <summary>
		/// Runs when the model's scroll changes and reapplies the same knob size and position
		/// mapping that Fill uses.
		/// </summary>
		void RefreshRealScroll(object sender, EventArgs e)
		{
			vScroller.KnobProportion = 1f / STaskUsage.vScrollBarTaskUsage.Maximum;
			vScroller.FloatValue = (float)STaskUsage.vScrollBarTaskUsage.Value / STaskUsage.vScrollBarTaskUsage.Maximum;
		}

		/// <summary>
		/// Reverse of the knob mapping, truncated: a knob at 0.26 with Maximum 40 gives (int)10.4 =
		/// 10.
		/// </summary>
		public void VScrollerActivated(object sender, EventArgs e)
		{
			int vScrollBarValue = (int)(vScroller.FloatValue * STaskUsage.vScrollBarTaskUsage.Maximum);
			STaskUsage.vScrollBarTaskUsage.RaiseEvents = true;
			STaskUsage.vScrollBarTaskUsage.Value = vScrollBarValue;
		}

		public GridControl GetGridControl()
		{
			return STaskUsage.mppTree;
		}

		public ScreenControl GetScreenControl()
		{
			return STaskUsage;
		}

		public override void FillScreen()
		{
			Fill();
		}

		public override void Populate(bool newItems = true)
		{
			STaskUsage.RefreshScreen(newItems);
		}

		/// <summary>
		/// Flags cells for printing and zeroes every scroll offset so output starts at the first
		/// row. AfterPrint must follow to restore the saved values.
		/// </summary>
		public override void BeforePrint()
		{
			TCell.IsForPrint = true;
			lastVScrollBarValue = STaskUsage.vScrollBarTaskUsage.Value;
			lastmVScrollBar_Value_Real = STaskUsage.mppTree.mVScrollBar_Value_Real;
			lastvScrollBar_Value = STaskUsage.mppTree.vScrollBar_Value;
			lastvScroll = STaskUsage.taskUsage.vScroll;
			STaskUsage.vScrollBarTaskUsage.Value = 0;
			STaskUsage.mppTree.mVScrollBar_Value_Real = 0;
			STaskUsage.mppTree.vScrollBar_Value = 0;
			STaskUsage.taskUsage.vScroll = 0;
		}

		/// <summary>
		/// Restores the same four positions that BeforePrint saved, and clears the print flag.
		/// </summary>
		public override void AfterPrint()
		{
			TCell.IsForPrint = false;
			STaskUsage.vScrollBarTaskUsage.Value = lastVScrollBarValue;
			STaskUsage.mppTree.mVScrollBar_Value_Real = lastmVScrollBar_Value_Real;
			STaskUsage.mppTree.vScrollBar_Value = lastvScrollBar_Value;
			STaskUsage.taskUsage.vScroll = lastvScroll;
		}

		/// <summary>
		/// For image export, builds a new grid and chart sized to the whole project instead of the
		/// visible area. Grid width is the sum of the column widths, and height is all row heights
		/// plus the timescale height. Chart width is the unit size times hScrollBar.Maximum, and
		/// the chart is placed at x equal to the grid width. Otherwise a paper-sized NSPrintView is
		/// returned.
		/// </summary>
		public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
		{
			if (forExportToImage)
			{
				int height = STaskUsage.mppTree.TotalHeightOfTheRows + STaskUsage.View.Timescale.Height;

				int width = 0;
				foreach (TColumn col in STaskUsage.mppTree.TColumns)
					width += col.Width;
				NewGridControl newGrid = new NewGridControl(new CGRect(0, 0, width, height), STaskUsage, myDocument, true);
				float width2 =
						  GanttUnit.GetUnitSize(STaskUsage.taskUsage.mTimescale, myDocument.mppFile.DatePattern, STaskUsage.taskUsage.ZoomX) * STaskUsage.taskUsage.hScrollBar.Maximum;
				var taskUsageControl = new NewTaskUsageControl(new CGRect(0, 0, width2, height));
				taskUsageControl.Initialize(STaskUsage, myDocument, newGrid, true);
				CustomPrintView printView = new CustomPrintView(new CGRect(0, 0, width + width2, newGrid.Frame.Height));
				taskUsageControl.Frame = new CGRect(width, 0, width2, height);
				printView.AddSubview(newGrid);
				printView.AddSubview(taskUsageControl);
				return printView;
			}

			return new NSPrintView(STaskUsage, STaskUsage, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
		}

		public void WillBeHide()
		{
		}

		public void WillBeVisible()
		{
		}

		/// <summary>
		/// Moves the scroller to the split view's current right edge, then relays out both
		/// controls.
		/// </summary>
		public void Resize()
		{
			vScroller.Frame = new CGRect(splitView.Bounds.Width, 0, sliderWidth, Bounds.Height);
			gridControl.Resize();
			taskUsageControl.Resize();
		}

		#endregion

		public override void GoToID(object mObject, int mID)
		{
			STaskUsage.GoToID(mObject, mID);
		}

		public override void GoToDate(DateTime date)
		{
			STaskUsage.GoToDate(date);
		}

		public override void ScrollToTask()
		{
			STaskUsage.ScrollToTask();
		}

		[Outlet]
		NewGridControl gridControl { get; set; }

		[Outlet]
		NSSplitView splitView { get; set; }

		[Outlet]
		NewTaskUsageControl taskUsageControl { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (gridControl != null)
			{
				gridControl.Dispose();
				gridControl = null;
			}

			if (splitView != null)
			{
				splitView.Dispose();
				splitView = null;
			}

			if (taskUsageControl != null)
			{
				taskUsageControl.Dispose();
				taskUsageControl = null;
			}
		}
    }
}
