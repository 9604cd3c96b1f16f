/*
 * Shows the task sheet grid and mirrors its vertical scroll position in a native NSScroller placed
 * just right of the grid. Init, called by every constructor, creates the STaskSheet and routes its
 * task dialogs to the Document. Fill then binds the sheet to the active view, sizes the model grid
 * from the native grid, and links the scroller both ways. The scroller's FloatValue is a 0..1
 * fraction of vScrollBar.Maximum, and wheel scrolling is ignored and the scroller is disabled
 * while a cell edit control is open. Printing sets a static cell print flag and zeroes three
 * separate scroll positions, which AfterPrint restores.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Task_Sheet;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

using static MppPlusUtils;

namespace Velvario.ProjectMac
{
	[Register ("NewTaskSheetScreen")]
	public partial class NewTaskSheetScreen : AbstractPVScreen, INewScreen
	{
		/// <summary>
		/// Created in Init on every constructor path, so it is never null after construction.
		/// </summary>
		public STaskSheet STaskSheet;
		NSScroller vScroller;
		NSObject NSWindowDidResizeNotificationObject;

		/// <summary>
		/// These hold the three scroll positions zeroed by BeforePrint, kept so AfterPrint can put
		/// them back.
		/// </summary>
		int lastVScrollBarValue;
		int lastmVScrollBar_Value_Real;
		int lastvScrollBar_Value;

		public AlveTra.Screens.ScreenControl GetScreenControl()
		{
			return STaskSheet;
		}

		int sliderWidth = 15;

		/// <summary>
		/// EnableButtons returns this same list instance on every get, so changes made by a caller
		/// carry over to later reads.
		/// </summary>
		protected List<RibbonButtonEnum> _enableButtons = new List<RibbonButtonEnum> (){
			RibbonButtonEnum.Paste, RibbonButtonEnum.Cut, RibbonButtonEnum.Copy, 
			RibbonButtonEnum.Outdent, RibbonButtonEnum.Indent, RibbonButtonEnum.Link, RibbonButtonEnum.Unlink, 
			RibbonButtonEnum.InsertTask, RibbonButtonEnum.InsertMilestone, RibbonButtonEnum.InsertSummary, RibbonButtonEnum.DeleteTask,
			RibbonButtonEnum.SelectAll, 
			RibbonButtonEnum.TaskInfo, RibbonButtonEnum.TaskNotes, 
			RibbonButtonEnum.Sort, RibbonButtonEnum.Filter, RibbonButtonEnum.Outline, RibbonButtonEnum.Tables, RibbonButtonEnum.InsertColumn, 
			RibbonButtonEnum.GoTo,
			RibbonButtonEnum.AssignResources, RibbonButtonEnum.SendAsAttachment, RibbonButtonEnum.EmailLink, RibbonButtonEnum.ShareLink,
			RibbonButtonEnum.Find, RibbonButtonEnum.AutoFilter, RibbonButtonEnum.ImportResourcePool, RibbonButtonEnum.CustomFields, 
			RibbonButtonEnum.Font, RibbonButtonEnum.TextStyles, RibbonButtonEnum.Group,
			RibbonButtonEnum.Agile,
			RibbonButtonEnum.ExportResourcePool, 
			RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling, RibbonButtonEnum.WorkScheduleCalendar,
			RibbonButtonEnum.TeamMemberPlanner, RibbonButtonEnum.MarkOnTrack, RibbonButtonEnum.UpdateProject, RibbonButtonEnum.Fill
		};

		#region Constructors
		public NewTaskSheetScreen (NativeHandle handle) : base (handle)
		{
			Init ();
		}

		[Export ("initWithCoder:")]
		public NewTaskSheetScreen (NSCoder coder) : base (coder)
		{
			Init ();
		}

		public NewTaskSheetScreen (CGRect rect) : base (rect)
		{
			Init ();
		}

		public virtual void Init ()
		{	
			viewName = AppDelegate.lang.HPVDictionary ["kView_Task_Sheet"].ToString();
			screenFunc = ToggleableFunctionalities.taskSheetScreen;

			STaskSheet = new STaskSheet ();

			// These handlers read Document when they fire, not when Init runs.
			STaskSheet.ShowTaskInfo = (Task task) => { Document.ShowTaskInfoDialog (task, true); };
			STaskSheet.ShowTaskNotification = (Task task) => { Document.ShowTaskNotificationDialog (task, true); };
			STaskSheet.ShowTaskInfoNotes = (Task task) => { Document.ShowTaskNotesDialog (task, true); };
			STaskSheet.ShowRecurringTaskInfo = (Task task, bool readOnly) => { Document.ShowExistingRecurringTaskInfo (task, readOnly); };
			STaskSheet.ShowAssignResources = (MPPFile mppFile, ArrayList tasksList) => { Document.ShowAssignResources (mppFile, tasksList, true); };
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			gridControl.OnDeltaYChanged = DeltaYChange;
			// The scroller stays disabled while the grid shows an edit control, matching the early
			// return in DeltaYChange.
			gridControl.OnEditControlChanged = () => {
				vScroller.Enabled = gridControl.EditControl == null;
			};
			// The scroller's x position is the grid's width rather than this view's right edge, so
			// it must be recomputed after the grid resizes.
			vScroller = new NSScroller (new CGRect (gridControl.Bounds.Width, 0,sliderWidth, this.Bounds.Height));
			vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			this.AddSubview (vScroller);
			vScroller.Enabled = true;
			vScroller.Target = this;
			vScroller.FloatValue = 0;
		}

		public void WillBeHide(){
			if (NSWindowDidResizeNotificationObject != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
			}
		}
		public void WillBeVisible(){
			NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), ResizeObserver);
		}

		public void ResizeObserver(NSNotification notify){
			Resize ();
		}

		public void Resize(){
			// The grid is resized first because the next line uses its new width.
			gridControl.Resize();
			vScroller.Frame = new CGRect (gridControl.Bounds.Width, 0, sliderWidth, this.Bounds.Height);
		}

		void DeltaYChange(nfloat deltaY){
			if (gridControl.EditControl != null)
			{
				return;
			}
			int oldVal = STaskSheet.vScrollBar.Value;
			// The wheel delta is divided by twice the range. For example, Maximum 100 and deltaY 4
			// take 0.02 off the fraction. The product is computed in integers before it is
			// converted.
			vScroller.FloatValue -= (float)(deltaY / (nfloat)(STaskSheet.vScrollBar.Maximum * 2));
			// Continuing the example, a fraction of 0.02 with Maximum 100 gives row value 2 after
			// truncation.
			int newVal = (int)(vScroller.FloatValue * STaskSheet.vScrollBar.Maximum);
			if (oldVal != newVal)
			{
				STaskSheet.vScrollBar.RaiseEvents = true;
				STaskSheet.vScrollBar.Value = newVal;
			}
		}
		

		public override List<RibbonButtonEnum> EnableButtons { 
			get {
				return _enableButtons;
			}
		}
		public override List<RibbonButtonEnum> DisableButtons { 
			get {
				List<RibbonButtonEnum>buttons = new List<RibbonButtonEnum>();
				if (STaskSheet != null && !this.STaskSheet.CanFilter)
				{
					buttons.Add(RibbonButtonEnum.Filter);
				}
				return buttons;
			}
		}

		public override void FillScreen ()
		{
			// Only refreshes the model through Populate. Rebinding to a view and rewiring the
			// scroller happen in Fill.
			this.Populate ();
		}

		public override void Populate (bool newItems = true)
		{			
			STaskSheet.RefreshScreen(newItems, false);
		}

		public void Fill()
		{	
			// An open editor is removed first, so the refill does not leave a stale edit control
			// over the grid.
			if (gridControl.EditControl != null)
			{
				gridControl.RemoveEditControl();
			}
			nfloat width = gridControl.Frame.Width;
			nfloat height = gridControl.Frame.Height;
			AlveTra.Global.app.mFile = Document.mppFile;
			AlveTra.Global.app.activeView = STaskSheet;
			AlveTra.Global.app.upperView = STaskSheet;
			// The model grid takes its pixel size from the native grid before Fill, so the sheet
			// lays out rows for the visible area.
			STaskSheet.gridControl.Size = new AlveTra.PseudoDrawing.Size((int)width, (int)height);			
			STaskSheet.View = Document.mppFile.ActiveViewData;			
			STaskSheet.View.MinRowHeight = 22;
			STaskSheet.Fill (Document.mppFile, viewName);						
			gridControl.Initialize (STaskSheet, Document, false, null, true, true);
			vScroller.KnobProportion = 1f / STaskSheet.vScrollBar.Maximum;
			// Removing the handler before adding it keeps one subscription when Fill is repeated.
			vScroller.Activated -= VScrollerActivated;
			vScroller.Activated += VScrollerActivated;
			STaskSheet.ActionsAfterActivated ();
			STaskSheet.OnInvalidate = () => { gridControl.Invalidate (); };
			STaskSheet.vScrollBar.RefreshRealScroll -= RefreshRealScroll;
			STaskSheet.vScrollBar.RefreshRealScroll += RefreshRealScroll;
			STaskSheet.gridControl.Focus ();
			Resize();
			// The knob position is set after Resize, once the scroller has its final frame.
			vScroller.FloatValue = (float)STaskSheet.vScrollBar.Value / (float)STaskSheet.vScrollBar.Maximum;
		}	

		/// <summary>
		/// Recomputes the knob size and position on every notification from the model scroll bar.
		/// </summary>
		void RefreshRealScroll(object sender, EventArgs e){
			vScroller.KnobProportion = 1f / STaskSheet.vScrollBar.Maximum;
			vScroller.FloatValue = (float)STaskSheet.vScrollBar.Value / (float)STaskSheet.vScrollBar.Maximum;
		}
		public void VScrollerActivated(object sender, EventArgs e)
		{			
			// Scales the scroller's 0..1 fraction to the model range with truncation. For example,
			// 0.5 with Maximum 99 gives 49.
			int value = (int)(vScroller.FloatValue * STaskSheet.vScrollBar.Maximum);

			STaskSheet.vScrollBar.RaiseEvents = true;
			STaskSheet.vScrollBar.Value = value;
		}
		public override void BeforePrint ()
		{		
			// IsForPrint is a static flag, so it affects every cell until AfterPrint clears it.
			AlveTra.GridControl.TCell.IsForPrint = true;
			lastVScrollBarValue = STaskSheet.vScrollBar.Value;
			lastmVScrollBar_Value_Real = STaskSheet.gridControl.mVScrollBar_Value_Real;
			lastvScrollBar_Value = STaskSheet.gridControl.vScrollBar_Value;
			STaskSheet.vScrollBar.Value = 0;
			STaskSheet.gridControl.mVScrollBar_Value_Real = 0;
			STaskSheet.gridControl.vScrollBar_Value = 0;
		}

		public override void AfterPrint ()
		{
			AlveTra.GridControl.TCell.IsForPrint = false;
			STaskSheet.vScrollBar.Value = lastVScrollBarValue;
			STaskSheet.gridControl.mVScrollBar_Value_Real = lastmVScrollBar_Value_Real;
			STaskSheet.gridControl.vScrollBar_Value = lastvScrollBar_Value;
		}

		public override NSView Print (NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false) {			
			if (forExportToImage)
			{
				// The image height is all row heights plus the timescale header, and the width is
				// the sum of the column widths. For example, columns of 100, 150 and 200 give 450.
				int height = this.STaskSheet.gridControl.TotalHeightOfTheRows + this.STaskSheet.View.Timescale.Height;
				int width = 0;
				foreach (var col in this.STaskSheet.gridControl.TColumns)
				{
					width += col.Width;
				}
				return new NewGridControl (new CGRect(0, 0, width, height), this.STaskSheet, myDocument, true, null);
			}

			return new NSPrintView (this.STaskSheet, this.STaskSheet, printInfo, new CGRect (0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
		}

		public override void GoToID (object mObject, int mID)
		{
			this.STaskSheet.GoToID (mObject, mID);
		}

		public AlveTra.GridControl.GridControl GetGridControl()
		{
			// Returns the model's grid, not the native gridControl outlet.
			return this.STaskSheet.gridControl;
		}

		public void DisableEvents()
		{
			// Sets and clears the native grid's DisableEvents flag, so calls to DisableEvents and
			// EnableEvents should be paired.
			gridControl.DisableEvents = true;
		}
		public void EnableEvents()
		{
			gridControl.DisableEvents = false;
		}
	}
}
