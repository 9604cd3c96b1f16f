/*
 * Shows the task board view and keeps a native vertical NSScroller in step with the board model's
 * own vertical scroll bar. The scroller's FloatValue is a 0..1 fraction, read as vScrollBar.Value
 * divided by vScrollBar.Maximum. Scrolling with the scroller or the wheel writes the scaled value
 * back to the model and resizes the board control, while model-side changes come back through
 * RefreshRealScroll. Fill or GetScreenControl builds the STaskBoard, whichever runs first.
 * WillBeVisible and WillBeHide add and remove a window-resize observer that drives Resize, and
 * BeforePrint and AfterPrint save and restore both scroll positions around a print.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using ValdeTra.Mpp;
using AlveTra;

namespace Velvario.ProjectMac
{
	[Register ("NewTaskBoardScreen")]
	public partial class NewTaskBoardScreen : AbstractPVScreen, INewScreen
	{
		/// <summary>
		/// Stays null until Fill or GetScreenControl runs, so members that read it before then
		/// throw, except DisableButtons and Resize, which check for null.
		/// </summary>
		public STaskBoard STaskBoard;
		NSScroller _vScroller;
		int _sliderWidth = 15;
		/// <summary>
		/// Only the first call to Fill or GetScreenControl builds the board. Later calls reuse it
		/// and only rebind its View.
		/// </summary>
		bool _shouldInitTaskBoard = true;
		int _lastVScrollBarValue;
		int _lastHScrollBarValue;
		/// <summary>
		/// Token returned by AddObserver, kept so that WillBeHide can detach the same observer.
		/// </summary>
		NSObject NSWindowDidResizeNotificationObject;
		/// <summary>
		/// Last Maximum pushed to the native scroller. It starts at 0, so the first
		/// RefreshRealScroll always syncs.
		/// </summary>
		int _scrollMaximimValue;

		#region Constructors

		public NewTaskBoardScreen (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public NewTaskBoardScreen (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{	
			viewName = AppDelegate.lang.HPVDictionary ["kView_Task_Board"].ToString();
			screenFunc = MppPlusUtils.ToggleableFunctionalities.taskBoardScreen;
		}

		/// <summary>
		/// Wheel handler, wired in AwakeFromNib. After the step, the fraction is turned back into
		/// an integer by truncation. For example, 0.5 with Maximum 99 gives 49. The model is
		/// updated only when that integer changes, so tiny deltas build up in the scroller without
		/// repainting.
		/// </summary>
		void DeltaYChange(nfloat deltaY){
			int oldVal = STaskBoard.vScrollBar.Value;
			// Wheel delta is scaled against a tenth of the scroll range, so the step grows with
			// content size. Example: Maximum 99 gives a divisor of 10, and a deltaY of 2 moves the
			// knob by 0.2. The divisor is computed in floating point so small ranges keep a non-zero step.
			_vScroller.FloatValue -= (float)(deltaY / (nfloat)((STaskBoard.vScrollBar.Maximum + 1) / 10f));
			int newVal = (int)(_vScroller.FloatValue * STaskBoard.vScrollBar.Maximum);
			if (oldVal != newVal)
			{
				STaskBoard.vScrollBar.RaiseEvents = true;
				STaskBoard.vScrollBar.Value = newVal;
				STaskBoard.VScrollBar_Scroll(this, new AlveTra.PseudoInteractions.ScrollEventArgs(newVal));
				newTaskBoardControl.Resize();
			}
		}

		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			newTaskBoardControl.OnDeltaYChanged = DeltaYChange;

			// The scroller sits on the right edge of this view, _sliderWidth wide and full height.
			// Resize recomputes the same frame.
			_vScroller = new NSScroller (new CGRect (this.Bounds.Width - _sliderWidth, 0, _sliderWidth, this.Bounds.Height));
			_vScroller.ScrollerStyle = NSScrollerStyle.Legacy;
			this.AddSubview (_vScroller);
			_vScroller.Enabled = true;
			_vScroller.Target = this;
			_vScroller.FloatValue = 0;
		}

		public void WillBeHide(){
			if (NSWindowDidResizeNotificationObject != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
			}
		}
		public void WillBeVisible(){
			// No sender object is passed, so window resize notifications from any window call
			// Resize while this screen is visible.
			NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), ResizeObserver);
		}

		public void ResizeObserver(NSNotification notify){
			Resize ();
		}

		public override List<RibbonButtonEnum> EnableButtons { 
			get {
				// A new list is built on every get.
				return new List<RibbonButtonEnum>()
				{ 
					RibbonButtonEnum.TaskInfo, RibbonButtonEnum.TaskNotes, RibbonButtonEnum.ProjectInfo, 
					RibbonButtonEnum.ProjectGoals, RibbonButtonEnum.ChangeWorkingTime, RibbonButtonEnum.Baseline, 
					RibbonButtonEnum.MoveProject, RibbonButtonEnum.SendAsAttachment, RibbonButtonEnum.EmailLink, 
					RibbonButtonEnum.ImportResourcePool, RibbonButtonEnum.ExportResourcePool, RibbonButtonEnum.Agile, 
					RibbonButtonEnum.ExportToImage, RibbonButtonEnum.Filter, RibbonButtonEnum.AssignResources, 
					RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling
				};
			}
		}
		public override List<RibbonButtonEnum> DisableButtons { 
			get {					
				List<RibbonButtonEnum>buttons = new List<RibbonButtonEnum>()
				{ 
					RibbonButtonEnum.ExportToPDF, RibbonButtonEnum.ExportToExcel, RibbonButtonEnum.Subproject, 
					RibbonButtonEnum.ExportToMyCalendar
				};
				// Filter is disabled only once a board exists and reports that it cannot filter.
				// Before Fill, the list has only the fixed four entries.
				if (STaskBoard != null && !this.STaskBoard.CanFilter)
				{
					buttons.Add(RibbonButtonEnum.Filter);
				}
				return buttons;
			}
		}
		public void DisableEvents()
		{
		}
		public void EnableEvents()
		{
		}

		public void Fill()
		{		
			if (_shouldInitTaskBoard){
				_shouldInitTaskBoard = false;
				// The first board is built from the document's active view data.
				STaskBoard = new STaskBoard (Document.mppFile.ActiveViewData);
			}

			AlveTra.Global.app.mFile = Document.mppFile;
			AlveTra.Global.app.activeView = STaskBoard;
			AlveTra.Global.app.upperView = STaskBoard;
			STaskBoard.View = Document.mppFile.ActiveViewData;		
			STaskBoard.View.MinRowHeight = 22;		
			STaskBoard.Fill (Document.mppFile, viewName);
			newTaskBoardControl.Initialize (STaskBoard, Document, false);
			newTaskBoardControl.OnRefreshScroll += () => { RefreshRealScroll (null, null); };
			// The knob covers one part of the range. For example, a Maximum of 50 gives a knob
			// proportion of 0.02.
			_vScroller.KnobProportion = 1f / STaskBoard.vScrollBar.Maximum;
			// Removing the handler before adding it keeps exactly one VScrollerActivated
			// subscription when Fill runs more than once.
			_vScroller.Activated -= VScrollerActivated;
			_vScroller.Activated += VScrollerActivated;
			STaskBoard.ActionsAfterActivated ();
			STaskBoard.OnInvalidate = () => { newTaskBoardControl.Invalidate(); };

			STaskBoard.vScrollBar.RefreshRealScroll -= RefreshRealScroll;
			STaskBoard.vScrollBar.RefreshRealScroll += RefreshRealScroll;

			// Places the knob at the model's current position. For example, Value 25 with Maximum
			// 100 gives 0.25.
			_vScroller.FloatValue = (float)STaskBoard.vScrollBar.Value / (float)STaskBoard.vScrollBar.Maximum;

			newTaskBoardControl.RefreshRealScroll (this, new EventArgs ());
			Resize();
		}

		public AlveTra.GridControl.GridControl GetGridControl(){
			return null;
		}

		public AlveTra.Screens.ScreenControl GetScreenControl()
		{
			if (_shouldInitTaskBoard){
				_shouldInitTaskBoard = false;
				// The view is looked up by its localized task board name, whereas Fill uses the
				// active view data.
				STaskBoard = new STaskBoard (Document.mppFile.Views [Document.mppFile.Lang.ValueForKey ("kView_Task_Board")]);
			}

			return STaskBoard;
		}

		public override void FillScreen (){
			Fill ();	
		}
		public override void Populate (bool newItems = true) {
			this.STaskBoard.RefreshScreen(newItems, false);
		}
		/// <summary>
		/// Scrolls the model to the top-left so printing starts at the origin. AfterPrint must
		/// follow to restore the saved positions.
		/// </summary>
		public override void BeforePrint ()
		{		
			_lastVScrollBarValue = STaskBoard.vScrollBar.Value;
			_lastHScrollBarValue = STaskBoard.hScrollBar.Value;
			STaskBoard.vScrollBar.Value = 0;			
			STaskBoard.hScrollBar.Value = 0;			
		}

		public override void AfterPrint ()
		{
			STaskBoard.vScrollBar.Value = _lastVScrollBarValue;			
			STaskBoard.hScrollBar.Value = _lastHScrollBarValue;
		}

		/// <summary>
		/// For image export, a fresh board control is sized to the full content: the scroll maximum
		/// plus the visible size in each direction. For example, hScrollBar.Maximum 800 with Width
		/// 400 gives 1200. Otherwise an empty view the size of the paper is returned.
		/// </summary>
		public override NSView Print (NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false) {
			if (forExportToImage)
			{
				int width = this.STaskBoard.hScrollBar.Maximum + this.STaskBoard.Width;
				int height = this.STaskBoard.vScrollBar.Maximum + this.STaskBoard.Height;

				var taskBoard = new NewTaskBoardControl(new CGRect(0, 0, width, height));
				taskBoard.Initialize(STaskBoard, myDocument, true);
				var printView = new CustomPrintView(new CGRect(0,0,width,height));
				printView.AddSubview (taskBoard);
				return printView;
			}

			return new NSView (new CGRect (0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
		}


		/// <summary>
		/// Syncs the knob size and position only when Maximum differs from the last synced value,
		/// so a change in Value alone leaves the scroller where it is.
		/// </summary>
		void RefreshRealScroll(object sender, EventArgs e){
			if(_scrollMaximimValue!= STaskBoard.vScrollBar.Maximum){
				_vScroller.KnobProportion = 1f / STaskBoard.vScrollBar.Maximum;
				_vScroller.FloatValue = (float)STaskBoard.vScrollBar.Value / (float)STaskBoard.vScrollBar.Maximum;

				_scrollMaximimValue = STaskBoard.vScrollBar.Maximum;
			}

		}

		/// <summary>
		/// Runs when the user drags the native scroller. It scales the 0..1 fraction to the model
		/// range with truncation, then resizes the board control.
		/// </summary>
		public void VScrollerActivated(object sender, EventArgs e)
		{
			int value = (int)(_vScroller.FloatValue * STaskBoard.vScrollBar.Maximum);

			STaskBoard.vScrollBar.RaiseEvents = true;
			STaskBoard.vScrollBar.Value = value;
			newTaskBoardControl.Resize ();

		}

		/// <summary>
		/// The scroller frame is always recomputed. The model and control steps run only after a
		/// board exists, because STaskBoard is null before Fill.
		/// </summary>
		public void Resize(){
			_vScroller.Frame = new CGRect (this.Bounds.Width - _sliderWidth, 0, _sliderWidth, this.Bounds.Height);
			if (STaskBoard != null)
			{
				STaskBoard.vScrollBar.Refresh ();
				newTaskBoardControl.Resize ();
				RefreshRealScroll (this, new EventArgs ());
				this.newTaskBoardControl.RefreshRealScroll (this, new EventArgs ());
				STaskBoard.OnResize ();
			}
		}

		public override void GoToID (object mObject, int mID)
		{
			this.STaskBoard.GoToID (mObject, mID);
		}

		public override void GoToDate (DateTime date)
		{
			this.STaskBoard.GoToDate (date);
		}
	}
}
