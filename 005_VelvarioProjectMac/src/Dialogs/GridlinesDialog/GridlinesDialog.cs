/*
 * Lets the user edit the gridline settings of one view, one line kind per table row. The dialog
 * loads the view's fourteen GGridlines entries into a 14×5 int array. Each row holds the normal
 * type, normal color, interval, interval type and interval color. Selecting a row copies it into
 * the controls, and each control change writes back to that row of the array. OK copies every row
 * back into GGridlines and refreshes a Gantt screen; Cancel only closes, so array edits are
 * dropped. GridlinesDataSource supplies the row labels, which SetLanguage must build before the
 * table asks for them.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra;
using AlveTra.Common;
using AlveTra.PseudoDrawing;
using AlveTra.Screens;
using static AlveTra.TimescaleDialog;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using System.Linq;
using GridlinesDetails = ValdeTra.Mpp.Gridlines.Line;

namespace Velvario.ProjectMac.Dialogs.GridlinesDialog
{
	[Register ("GridlinesDialog")]
	public class GridlinesDialog : NSWindowController{
		/// <summary>
		/// Sixteen named colors, indexed 0..15. When the gridlines are not flagged as RGB, a stored
		/// color is one of these indexes, and SetUIArrayEntry translates it. The names are read
		/// from the language dictionary when the class is first used.
		/// </summary>
		public static ColorItem[] ColorItems =
			{
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Black"].ToString (), Color.Black),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Red"].ToString (), Color.Red),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Yellow"].ToString (), Color.Yellow),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Lime"].ToString (), Color.Lime),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Aqua"].ToString (), Color.Aqua),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Blue"].ToString (), Color.Blue),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Fuchsia"].ToString (), Color.Fuchsia),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_White"].ToString (), Color.White),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Maroon"].ToString (), Color.Maroon),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Green"].ToString (), Color.Green),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Olive"].ToString (), Color.Olive),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Navy"].ToString (), Color.Navy),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Purple"].ToString (), Color.Purple),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Teal"].ToString (), Color.Teal),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Gray"].ToString (), Color.Gray),
				new ColorItem (AppDelegate.lang.HPVDictionary ["kColor_Silver"].ToString (), Color.Silver)
			};

		/// <summary>
		/// Row labels for the table, built by SetLanguage. Their order must match the row indexes
		/// used by SetUIArray and SetGridlinesFromUIArray.
		/// </summary>
		List<string> _lineToChangeList;
		/// <summary>
		/// Working copy of the settings, created in AwakeFromNib as int[14,5]. The row is the line
		/// index. Columns are 0 normal type, 1 normal color, 2 interval, 3 interval type and 4
		/// interval color. Nothing reaches the view until OK.
		/// </summary>
		Array _values;
		/// <summary>
		/// Source of GGridlines, ScreenType and mFile. Only the (view, document) constructor sets
		/// this and _document; the other constructors leave both null.
		/// </summary>
		ViewData _view;
		MyDocument _document;

		/// <summary>
		/// Read by GridlinesDataSource for the row count and each row's text.
		/// </summary>
		public List<string> LineItems {
			get{ return _lineToChangeList; }
			set{ _lineToChangeList = value; }
		}

		#region Outlets

		[Outlet]
		NSBox atIntervalBox { get; set; }

		[Outlet]
		NSTextField atIntervalColorLabel { get; set; }

		[Outlet]
		NSColorWell atIntervalColorPicker { get; set; }

		[Outlet]
		NSPopUpButton atIntervalTypeComboBox { get; set; }

		[Outlet]
		NSTextField atIntervalTypeLabel { get; set; }

		[Outlet]
		NSButton cancelButton { get; set; }

		[Outlet]
		NSButton helpBtn { get; set; }

		[Outlet]
		NSBox lineToChangeBox { get; set; }

		[Outlet]
		NSTableView listView { get; set; }

		[Outlet]
		NSBox normalBox { get; set; }

		[Outlet]
		NSTextField normalColorLabel { get; set; }

		[Outlet]
		NSColorWell normalColorPicker { get; set; }

		[Outlet]
		NSPopUpButton normalTypeComboBox { get; set; }

		[Outlet]
		NSTextField normalTypeLabel { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		MPPFieldEditor otherStepper { get; set; }

		[Outlet]
		NSButton radioButton2 { get; set; }

		[Outlet]
		NSButton radioButton3 { get; set; }

		[Outlet]
		NSButton radioButton4 { get; set; }

		[Outlet]
		NSButton radioButtonNone { get; set; }

		[Outlet]
		NSButton radioButtonOther { get; set; }

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public GridlinesDialog (NativeHandle handle) : base(handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public GridlinesDialog (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public GridlinesDialog (ViewData view,MyDocument document) : base("GridlinesDialog")
		{
			_view = view;
			_document = document;
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		public override void WindowDidLoad(){
			base.WindowDidLoad ();
			// Records that this dialog was opened, keyed by the class name.
			Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Must run before the data source is assigned, because GetRowCount reads the list that
			// SetLanguage creates.
			SetLanguage ();
			_values = Array.CreateInstance (typeof(int), 14, 5);

			SetUpStepper ();
			SetUpLineTypeComboBox (normalTypeComboBox);
			SetUpLineTypeComboBox (atIntervalTypeComboBox);

			listView.DataSource = new GridlinesDataSource (this);

			// Fills the array before a row is selected, since the selection handler reads from it.
			SetUIArray ();
			SetUpControlEventHandlers ();

			// Starts with the first line (Gantt rows) selected.
			listView.SelectRow (0, false);
		}

		void SetUpControlEventHandlers ()
		{
			listView.SelectionDidChange += (sender, e) => {
				// SelectedRow is -1 when nothing is selected, and the handler then leaves the
				// controls as they are.
				var sr = (int)listView.SelectedRow;
				if (sr < 0)
					return;
				// Only rows 0 (Gantt rows), 5 (sheet rows) and 6 (sheet columns) get the interval
				// controls enabled.
				bool isSpecial = sr == 0 || sr == 5 || sr == 6;
				SetArrayToScreen (isSpecial,sr);
			};

			normalTypeComboBox.Activated += (sender, e) => NormalTypeComboBoxSelectedIndexChanged ();

			atIntervalTypeComboBox.Activated += (sender, e) => AtIntervalTypeComboBoxSelectedIndexChanged ();

			normalColorPicker.Activated += (sender, e) => NormalColorPickerColorChanged ();

			atIntervalColorPicker.Activated += (sender, e) => AtIntervalColorPickerColorChanged ();

			// Writes the array to the view before closing. Cancel below closes without writing,
			// which discards every edit made in the dialog.
			okButton.Activated += (sender, e) => {
				OkButtonActivated ();
				Close();
			};

			cancelButton.Activated += (sender, e) => {
				Close();
			};
			helpBtn.Activated += (object sender, EventArgs e) => {
				MacUtils.OpenUrl (SolroTro.Funks.ExternalFunkLinkBuilder.GetLink (131));
			};
		}

		void SetUpStepper ()
		{
			// The interval stepper accepts whole numbers from 0 to 100 in steps of 1 and starts at
			// 0.
			otherStepper.mppData = new TextFieldWithStepper.StepperModel{ Min = 0, Max = 100, Increment = 1, Value = 0, SpaceBeforeSuffix = false };
			otherStepper.mppDataType = MPPFieldType.INT;
			otherStepper.parentFile = _view.mFile;
			otherStepper.SetText (otherStepper.mppData.ToString ());
			otherStepper.IsPlaceHolderShown = false;
			otherStepper.StepperValueChanged += () => OtherStepperValueChanged();
		}

		void NormalColorPickerColorChanged(){
			// Stores the picked color as a packed int in column 1 of the selected row, the same
			// form SetUIArrayEntry produces on load.
			_values.SetValue(MacUtils.GetColorAsInt (normalColorPicker.Color),(int)listView.SelectedRow, 1);
		}

		void AtIntervalColorPickerColorChanged(){
			_values.SetValue(MacUtils.GetColorAsInt (atIntervalColorPicker.Color),(int)listView.SelectedRow, 4);
		}

		void OkButtonActivated(){
			// Copies all rows into the model first. On a Gantt screen it then invalidates the
			// active view's grid and refreshes its chart so the new lines show.
			SetGridlinesFromUIArray ();
			if (_view.ScreenType == ScreenTypes.Gantt) {
				var gantt = (SGanttChart)Global.app.activeView;
				gantt.gridControl.Invalidate (true);
				gantt.ganttControl.Refresh ();
			}
		}
		void NormalTypeComboBoxSelectedIndexChanged(){
			_values.SetValue((int)normalTypeComboBox.IndexOfSelectedItem, (int)listView.SelectedRow, 0);
		}

		void AtIntervalTypeComboBoxSelectedIndexChanged(){
			_values.SetValue((int)atIntervalTypeComboBox.IndexOfSelectedItem,(int)listView.SelectedRow, 3);

		}

		void OtherStepperValueChanged(){
			// The stepper text is parsed as a float and truncated, so "7.9" is stored as 7.
			_values.SetValue((int)Convert.ToSingle (otherStepper.StringValue),(int)listView.SelectedRow, 2);

		}

		/// <summary>
		/// Copies one gridline into array row index. With mColorRGB the colors are stored
		/// unchanged. Otherwise they are palette indexes: 1 maps to ColorItems[1] (Red) packed by
		/// SetColor, and anything outside 0..15 becomes black.
		/// </summary>
		void SetUIArrayEntry(GridlinesDetails line, int index,bool mColorRGB){
			_values.SetValue (line.Type, index, 0);

			int ncl = mColorRGB ? line.Color : (line.Color >= 0 && line.Color <= 15 ? SetColor (ColorItems [line.Color].Color) : SetColor (Color.Black));
			_values.SetValue (ncl, index, 1);
			_values.SetValue(line.SInterval,index, 2);
			_values.SetValue(line.SType,index,3);

			int icl = mColorRGB ? line.SColor : (line.SColor >= 0 && line.SColor <= 15 ? SetColor (ColorItems [line.SColor].Color) : SetColor (Color.Black));

			_values.SetValue(icl,index, 4);
		}
		void SetUIArray(){
			// The RGB flag is read once and applies to every row.
			var mColorRGB = _view.GGridlines.ColorRGB;

			SetUIArrayEntry (_view.GGridlines.GanttRows, 0, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.BarRows, 1, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.MiddleTierColumn, 2, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.BottomTierColumn, 3, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.CurrentDate, 4, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.SheetRows, 5, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.SheetColumns, 6, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.TitleVertical, 7, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.TitleHorizontal, 8, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.PageBreaks, 9, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.ProjectStart, 10, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.ProjectFinish, 11, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.StatusDate, 12, mColorRGB);
			SetUIArrayEntry (_view.GGridlines.TopTierColumn, 13, mColorRGB);
		}

		/// <summary>
		/// Shows array row index in the controls. The five radio buttons are cleared first, so
		/// exactly one ends up on for special rows and none for the others.
		/// </summary>
		void SetArrayToScreen(bool mSpecial,int index){
			normalTypeComboBox.SelectItem ((nint)(int)_values.GetValue(index, 0));
			normalColorPicker.Color = MacUtils.GetColorAsNSColor ((int)_values.GetValue (index, 1));

			// Deselect all the radio boxes
			radioButtonNone.State = radioButton2.State = radioButton3.State = radioButton4.State = radioButtonOther.State = NSCellStateValue.Off;
			otherStepper.Enabled = false;

			atIntervalTypeComboBox.SelectItem ((nint)(int)_values.GetValue(index, 3));
			atIntervalColorPicker.Color = MacUtils.GetColorAsNSColor ((int)_values.GetValue (index, 4));

			if (mSpecial) {
				SetAtIntervalControlsState (true);
				int gvi;
				// Intervals 0, 2, 3 and 4 have their own radio buttons. Any other value selects
				// Other and is shown in the stepper; for example, 7 gives Other with the stepper
				// at "7".
				switch (gvi = (int)_values.GetValue (index, 2)) {
					case 0:
						radioButtonNone.State = NSCellStateValue.On;
						break;
					case 2:
						radioButton2.State = NSCellStateValue.On;
						break;
					case 3:
						radioButton3.State = NSCellStateValue.On;
						break;
					case 4:
						radioButton4.State = NSCellStateValue.On;
						break;
					default:
						radioButtonOther.State = NSCellStateValue.On;
						// ReSharper disable once PossibleInvalidCastException
						otherStepper.SetText ((int)_values.GetValue (index, 2)+"");
						otherStepper.Enabled = true;
						break;
				}
				// Re-syncs column 2 from the radio state, and the handler ignores the sender. A
				// stored interval below 5 that landed on Other, such as 1, is raised to 5 here,
				// both in the stepper and in the array.
				radioButtonsStateChanged (radioButtonNone);
			} else {
				// Non-special rows show 0 and disabled interval controls, but their column 2 value
				// is left untouched.
				otherStepper.SetText ("0");
				SetAtIntervalControlsState (false);
			}
		}
		/// <summary>
		/// Copies all five columns of a row back onto the line passed by reference. The colors go
		/// back as packed ints, not palette indexes.
		/// </summary>
		void SetGridlineFromUIArrayEntry(ref GridlinesDetails line, int index){
			line.Type = (int)_values.GetValue(index, 0);
			line.Color = (int)_values.GetValue(index, 1);
			line.SInterval = (int)_values.GetValue(index, 2);
			line.SType = (int)_values.GetValue(index, 3);
			line.SColor = (int)_values.GetValue(index, 4);
		}

		void SetGridlinesFromUIArray(){
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.GanttRows, 0);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.BarRows, 1);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.MiddleTierColumn, 2);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.BottomTierColumn, 3);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.CurrentDate, 4);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.SheetRows, 5);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.SheetColumns, 6);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.TitleVertical, 7);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.TitleHorizontal, 8);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.PageBreaks, 9);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.ProjectStart, 10);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.ProjectFinish, 11);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.StatusDate, 12);
			SetGridlineFromUIArrayEntry (ref _view.GGridlines.TopTierColumn, 13);
			// The array's colors were converted to packed ints on load, so the flag is set. The
			// next load then reads them as-is instead of as palette indexes.
			_view.GGridlines.ColorRGB = true;
		}
		public void SetLanguage ()
		{
			Window.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines"].ToString ().RemoveAmp ();
			lineToChangeBox.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines_LineToChange"].ToString ().RemoveAmp ();

			normalBox.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Normal"].ToString ().RemoveAmp ();
			normalTypeLabel.StringValue = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Type"].ToString ().RemoveAmp ();
			atIntervalTypeLabel.StringValue = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Type"].ToString ().RemoveAmp ();
			normalColorLabel.StringValue = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Color"].ToString ().RemoveAmp ();
			atIntervalColorLabel.StringValue = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Color"].ToString ().RemoveAmp ();

			atIntervalBox.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Interval"].ToString ().RemoveAmp ();

			radioButtonOther.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines_Other"].ToString ().RemoveAmp ();
			radioButtonNone.Title = AppDelegate.lang.HPVDictionary ["kFRMGridlines_None"].ToString ().RemoveAmp ();

			okButton.Title = AppDelegate.lang.HPVDictionary ["kOK"].ToString ().RemoveAmp ();
			cancelButton.Title = AppDelegate.lang.HPVDictionary ["kCancel"].ToString ().RemoveAmp ();
			helpBtn.Title = MyDocument.GetRibbonText ("kHelp");

			// Fourteen labels in the same order as the array rows 0..13.
			_lineToChangeList = new List<string>{
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_GanttRows"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_BarRows"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_MiddleTierColumn"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_BottomTierColumn"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_CurrentDate"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_SheetRows"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_SheetColumns"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_TitleVertical"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_TitleHorizontal"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_PageBreaks"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_ProjectStart"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_ProjectFinish"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_StatusDate"].ToString ().RemoveAmp (),
				AppDelegate.lang.HPVDictionary ["kFRMGridlines_TopTierColumn"].ToString ().RemoveAmp ()
			};
		}
		void SetAtIntervalControlsState(bool enabled){
			// Enables or disables every interval control together and greys their labels when
			// disabled.
			radioButtonNone.Enabled = radioButton2.Enabled = radioButton3.Enabled = radioButton4.Enabled = radioButtonOther.Enabled = atIntervalTypeComboBox.Enabled = atIntervalColorPicker.Enabled = enabled;
			atIntervalTypeLabel.TextColor = enabled ? NSColor.Black : NSColor.LightGray;
			atIntervalColorLabel.TextColor = enabled ? NSColor.Black : NSColor.LightGray;
		}

		/// <summary>
		/// Rebuilds the popup with five items tagged 0..4, each showing a drawn sample of that line
		/// shape. The selected item index is stored directly as the line type, so the item order
		/// must match the shape numbers.
		/// </summary>
		void SetUpLineTypeComboBox (NSPopUpButton control){
			control.Menu.RemoveAllItems ();
			for (int i = 0; i < 5; i++) {
				var menuItem = new NSMenuItem ("");
				menuItem.Tag = (nint)i;
				// The image is sized from the popup's frame at load time, with y set to half the
				// height so the sample line is horizontal and centred.
				menuItem.Image = BuildLineType (0, (int)control.Frame.Height / 2, (int)control.Frame.Width, (int)control.Frame.Height, i);
				control.Menu.AddItem (menuItem);
			}
		}

		int SetColor (Color c){
			// Packs red into the low byte, then green and blue above it. For example,
			// R=255,G=0,B=0 gives 255, and R=0,G=0,B=255 gives 255<<16 = 16711680.
			return c.R + (c.G << 8) + (c.B << 16);
		}
		public static NSImage BuildLineType(int x,int y, int width, int height, int shape){
			// Gets the pen for the given shape and draws into an offscreen image between LockFocus
			// and UnlockFocus. The line runs from (x,y) to (width,height/2).
			var pen = AlveTra.Common.DrawShape.ScreenGantt.GetPen(0, shape, false);

			var img = new NSImage(new CGSize(width, height));
			img.LockFocus();

			var g = new OSXGraphics(new CGRect(0, 0, width, height));

			g.DrawLine(pen,x,y, width, height/2);

			img.UnlockFocus();

			return img;
		}
		public void showDialog(){
			// Without the rights for this feature, the method returns without showing anything.
			if (!_document.CheckRightsForFunc (MppPlusUtils.ToggleableFunctionalities.gridlines)) {
				return;
			}
			Window.Center ();
			// Blocks here until StopModal is called from WindowWillClose, then hides the window.
			NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			// Ends the modal loop started in showDialog. Closing through OK or Cancel reaches this
			// through the window's close.
			NSApplication.SharedApplication.StopModal ();
		}

		public override void Close ()
		{
			// Also closes the shared color panel, which the color wells can open and which would
			// otherwise stay on screen after the dialog.
			if (NSColorPanel.SharedColorPanel != null) {
				NSColorPanel.SharedColorPanel.Close ();
			}
			base.Close ();
		}
		#region -	Actions	-

		[Action ("radioButtonsStateChanged:")]
		void radioButtonsStateChanged (NSObject sender)
		{
			// Maps the checked fixed button to an interval of 0, 2, 3 or 4 in column 2 of the
			// selected row. With Other checked, column 2 keeps its value until the block below.
			if (radioButtonNone.State == NSCellStateValue.On) {
				_values.SetValue ((int)0, (int)listView.SelectedRow, 2);
			} else if (radioButton2.State == NSCellStateValue.On) {
				_values.SetValue ((int)2, (int)listView.SelectedRow, 2);
			} else if (radioButton3.State == NSCellStateValue.On) {
				_values.SetValue ((int)3, (int)listView.SelectedRow, 2);
			} else if (radioButton4.State == NSCellStateValue.On) {
				_values.SetValue ((int)4, (int)listView.SelectedRow, 2);
			}

			// The stepper always shows the current interval, even when it is disabled.
			otherStepper.SetText (_values.GetValue ((int)listView.SelectedRow, 2) + "");

			if (radioButtonOther.State == NSCellStateValue.On) {
				otherStepper.Enabled = true;
				// Other means an interval of at least 5. A lower value, for example 2 left over
				// from the "2" button, is replaced by 5 and then stored from the stepper text.
				if ((int)_values.GetValue ((int)listView.SelectedRow, 2) < 5) {
					otherStepper.SetText ("5");
				}
                _values.SetValue((int)Convert.ToSingle(otherStepper.StringValue),(int)listView.SelectedRow,2);
			} else {
				otherStepper.Enabled = false;
			}
		}

		#endregion

		void ReleaseDesignerOutlets ()
		{
			if (atIntervalBox != null) {
				atIntervalBox.Dispose ();
				atIntervalBox = null;
			}

			if (atIntervalColorLabel != null) {
				atIntervalColorLabel.Dispose ();
				atIntervalColorLabel = null;
			}

			if (atIntervalColorPicker != null) {
				atIntervalColorPicker.Dispose ();
				atIntervalColorPicker = null;
			}

			if (atIntervalTypeComboBox != null) {
				atIntervalTypeComboBox.Dispose ();
				atIntervalTypeComboBox = null;
			}

			if (atIntervalTypeLabel != null) {
				atIntervalTypeLabel.Dispose ();
				atIntervalTypeLabel = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (lineToChangeBox != null) {
				lineToChangeBox.Dispose ();
				lineToChangeBox = null;
			}

			if (listView != null) {
				listView.Dispose ();
				listView = null;
			}

			if (normalBox != null) {
				normalBox.Dispose ();
				normalBox = null;
			}

			if (normalColorLabel != null) {
				normalColorLabel.Dispose ();
				normalColorLabel = null;
			}

			if (normalColorPicker != null) {
				normalColorPicker.Dispose ();
				normalColorPicker = null;
			}

			if (normalTypeComboBox != null) {
				normalTypeComboBox.Dispose ();
				normalTypeComboBox = null;
			}

			if (normalTypeLabel != null) {
				normalTypeLabel.Dispose ();
				normalTypeLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (otherStepper != null) {
				otherStepper.Dispose ();
				otherStepper = null;
			}

			if (radioButton2 != null) {
				radioButton2.Dispose ();
				radioButton2 = null;
			}

			if (radioButton3 != null) {
				radioButton3.Dispose ();
				radioButton3 = null;
			}

			if (radioButton4 != null) {
				radioButton4.Dispose ();
				radioButton4 = null;
			}

			if (radioButtonNone != null) {
				radioButtonNone.Dispose ();
				radioButtonNone = null;
			}

			if (radioButtonOther != null) {
				radioButtonOther.Dispose ();
				radioButtonOther = null;
			}
			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}

		}
	}
	/// <summary>
	/// Feeds the gridline table from the dialog's LineItems, so the dialog's SetLanguage must have
	/// built that list before the table loads.
	/// </summary>
	public class GridlinesDataSource : NSTableViewDataSource{
		GridlinesDialog gridLinesDialog;
		public GridlinesDataSource (GridlinesDialog gridLinesDialog)
		{
			this.gridLinesDialog = gridLinesDialog;
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			return gridLinesDialog.LineItems.Count;
		}

		public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// Returns the same label for any column; the row index picks the entry in LineItems.
			return new NSString(gridLinesDialog.LineItems[(int)row]);

		}
	}

}
