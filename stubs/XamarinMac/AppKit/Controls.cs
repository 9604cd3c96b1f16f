// Stands in for Apple's AppKit framework (pop-up buttons, combo boxes, segmented controls, date pickers, steppers, sliders, color wells, progress indicators, search fields, path controls and their cells) on this host: values set are kept, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// Keeps each control's values in fields and lists, and raises the control's own events where a
	/// value changes. Pop-up buttons select through their NSMenu's items by index. Combo boxes read
	/// either their own list or the data source. Segmented controls and matrices hold per-segment
	/// and per-cell state. Sliders clamp their values and steppers do not.
	/// </summary>
	public enum NSCellType : ulong
	{
		Null,
		Text,
		Image,
	}

	[Register ("NSActionCell", true)]
	public class NSActionCell : NSCell
	{
		public NSActionCell ()
		{
		}

		public NSActionCell (string aString) : base (aString)
		{
		}

		protected internal NSActionCell (NativeHandle handle) : base (handle)
		{
		}

		public event EventHandler Activated;

		// Fires the cell's action, as a click in it would.
		public virtual void PerformClick (NSObject sender) => Activated?.Invoke (this, EventArgs.Empty);
	}

	[Register ("NSTextFieldCell", true)]
	public class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell ()
		{
		}

		public NSTextFieldCell (string aString) : base (aString)
		{
		}

		protected internal NSTextFieldCell (NativeHandle handle) : base (handle)
		{
		}

		public NSTextFieldCell (NSCoder coder) : base ()
		{
		}

		public virtual NSColor TextColor { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSAttributedString PlaceholderAttributedString { get; set; }
		public virtual bool DrawsBackground { get; set; }
	}

	[Register ("NSButtonCell", true)]
	public class NSButtonCell : NSActionCell
	{
		public NSButtonCell ()
		{
		}

		public NSButtonCell (string aString) : base (aString)
		{
		}

		protected internal NSButtonCell (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSBezelStyle BezelStyle { get; set; }
		public virtual NSCellImagePosition ImagePosition { get; set; }
		public virtual NSImageScale ImageScaling { get; set; }

		/// <summary>
		/// This does nothing here, so the cell keeps its behavior; AppKit switches it to the given
		/// kind, such as a checkbox or a radio button.
		/// </summary>
		public virtual void SetButtonType (NSButtonType aType)
		{
		}
	}

	[Register ("NSImageCell", true)]
	public class NSImageCell : NSCell
	{
		public NSImageCell ()
		{
		}

		protected internal NSImageCell (NativeHandle handle) : base (handle)
		{
		}

		public virtual NSImageScale ImageScaling { get; set; }
	}

	[Register ("NSPopUpButton", true)]
	public class NSPopUpButton : NSButton
	{
		NSMenu menu = new NSMenu ();
		nint selected = -1;

		public NSPopUpButton ()
		{
		}

		public NSPopUpButton (CGRect frameRect) : base (frameRect)
		{
		}

		public NSPopUpButton (CGRect buttonFrame, bool pullsDown) : base (buttonFrame)
		{
			PullsDown = pullsDown;
		}

		protected NSPopUpButton (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSPopUpButton (NativeHandle handle) : base (handle)
		{
		}

		public NSPopUpButton (NSCoder coder) : base (coder)
		{
		}

		public virtual bool PullsDown { get; set; }
		public virtual bool AutoenablesItems { get; set; } = true;

		public virtual NSMenu Menu {
			get => menu;
			set => menu = value ?? new NSMenu ();
		}

		public virtual NSMenuItem [] Items () => menu.Items;

		public virtual nint ItemCount => menu.Count;

		public virtual string [] ItemTitles => menu.Items.Select (i => i.Title).ToArray ();

		public virtual void AddItem (string title) => menu.AddItem (new NSMenuItem (title));

		public virtual void AddItems (string [] itemTitles)
		{
			foreach (var title in itemTitles)
				AddItem (title);
		}

		public virtual void InsertItem (string title, nint index) => menu.InsertItem (new NSMenuItem (title), index);

		public virtual void RemoveItem (string title) => menu.RemoveItem (menu.ItemWithTitle (title));

		public virtual void RemoveItem (nint index) => menu.RemoveItemAt (index);

		public virtual void RemoveAllItems ()
		{
			menu.RemoveAllItems ();
			selected = -1;
		}

		public virtual NSMenuItem ItemAtIndex (nint index) => menu.ItemAt (index);

		public virtual NSMenuItem ItemWithTitle (string title) => menu.ItemWithTitle (title);

		public virtual string ItemTitle (nint index) => menu.ItemAt (index)?.Title;

		public virtual nint IndexOfItem (NSMenuItem item) => menu.IndexOf (item);

		public virtual nint IndexOfItem (string title) => menu.IndexOf (menu.ItemWithTitle (title));

		public virtual nint IndexOfItem (nint tag) => menu.IndexOf (menu.ItemWithTag (tag));

		public virtual nint IndexOfSelectedItem => selected < menu.Count ? selected : -1;

		public virtual NSMenuItem SelectedItem => menu.ItemAt (IndexOfSelectedItem);

		public virtual string TitleOfSelectedItem => SelectedItem?.Title;

		public override string Title {
			get => SelectedItem?.Title ?? base.Title;
			// Here setting the title only selects the item that has it; for a pop-up (not
			// pull-down) button, AppKit adds an item with that title when none has it.
			set => SelectItem (value);
		}

		public virtual void SelectItem (nint index) => selected = index >= 0 && index < menu.Count ? index : -1;

		public virtual void SelectItem (string title) => SelectItem (IndexOfItem (title));

		public virtual void SelectItem (NSMenuItem item) => SelectItem (menu.IndexOf (item));

		public virtual bool SelectItemWithTag (nint tag)
		{
			SelectItem (IndexOfItem (tag));
			return selected >= 0;
		}

		public virtual NSMenuItem LastItem => menu.ItemAt (menu.Count - 1);

		public virtual void SynchronizeTitleAndSelectedItem ()
		{
		}

		// A choice from the menu selects the item and fires the button's action.
		public override bool PerformClick (NSObject sender)
		{
			if (!Enabled)
				return false;
			return base.PerformClick (sender);
		}
	}

	[Register ("NSComboBoxDataSource", false)]
	[Model]
	[Protocol]
	public class NSComboBoxDataSource : NSObject
	{
		public NSComboBoxDataSource ()
		{
		}

		protected NSComboBoxDataSource (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSComboBoxDataSource (NativeHandle handle) : base (handle)
		{
		}

		public virtual nint ItemCount (NSComboBox comboBox) => 0;
		public virtual NSObject ObjectValueForItem (NSComboBox comboBox, nint index) => null;
		public virtual nint IndexOfItem (NSComboBox comboBox, string value) => -1;
		public virtual string CompletedString (NSComboBox comboBox, string uncompletedString) => null;
	}

	[Register ("NSComboBoxCell", true)]
	public class NSComboBoxCell : NSTextFieldCell
	{
		public NSComboBoxCell ()
		{
		}

		protected internal NSComboBoxCell (NativeHandle handle) : base (handle)
		{
		}

		readonly List<NSObject> items = new List<NSObject> ();

		public virtual nint Count => items.Count;

		public virtual void Add (NSObject value) => items.Add (value);

		public virtual void SelectItem (nint itemIndex)
		{
			if (itemIndex >= 0 && itemIndex < items.Count)
				StringValue = items [(int) itemIndex]?.ToString () ?? "";
		}
	}

	// The box's list is its own items, or the data source's when UsesDataSource is set.
	[Register ("NSComboBox", true)]
	public class NSComboBox : NSTextField
	{
		readonly List<NSObject> items = new List<NSObject> ();
		nint selected = -1;

		public NSComboBox ()
		{
		}

		public NSComboBox (CGRect frameRect) : base (frameRect)
		{
		}

		protected NSComboBox (NSObjectFlag t) : base (t)
		{
		}

		protected internal NSComboBox (NativeHandle handle) : base (handle)
		{
		}

		public NSComboBox (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler SelectionChanged;
		// Raised with the notification as sender, as AppKit's comboBoxSelectionIsChanging: hands it on.
		public event EventHandler SelectionIsChanging;
		public event EventHandler WillPopUp;
		public event EventHandler WillDismiss;

		public virtual bool UsesDataSource { get; set; }
		// A combo box given a data source is one its nib marks as using it.
		NSComboBoxDataSource dataSource;
		public virtual NSComboBoxDataSource DataSource {
			get => dataSource;
			set {
				dataSource = value;
				UsesDataSource |= value != null;
			}
		}
		public virtual bool Completes { get; set; }
		public virtual bool HasVerticalScroller { get; set; } = true;
		public virtual nint VisibleItems { get; set; } = 5;
		public virtual nfloat ItemHeight { get; set; } = 16;
		public virtual bool IsButtonBordered { get; set; } = true;

		public virtual nint Count => UsesDataSource ? DataSource?.ItemCount (this) ?? 0 : items.Count;

		public virtual NSObject [] Values => items.ToArray ();

		public virtual void Add (NSObject value) => items.Add (value);

		public virtual void Add (NSObject [] items)
		{
			foreach (var item in items)
				Add (item);
		}

		public virtual void Insert (NSObject value, nint index) => items.Insert ((int) index, value);

		public virtual void Remove (NSObject value) => items.Remove (value);

		public virtual void RemoveAt (nint index) => items.RemoveAt ((int) index);

		public virtual void RemoveAll ()
		{
			items.Clear ();
			selected = -1;
		}

		public virtual NSObject GetItemObject (nint index) =>
			UsesDataSource ? DataSource?.ObjectValueForItem (this, index) : index >= 0 && index < items.Count ? items [(int) index] : null;

		/// <summary>
		/// This matches by ToString rather than isEqual and answers -1 on a miss, where AppKit
		/// answers NSNotFound.
		/// </summary>
		public virtual nint IndexOf (NSObject value) => items.FindIndex (i => i?.ToString () == value?.ToString ());

		public virtual nint SelectedIndex => selected < Count ? selected : -1;

		public virtual NSObject SelectedValue => GetItemObject (SelectedIndex);

		// Choosing an item puts it in the field and tells the listeners; an index out of range chooses none and tells no one.
		public virtual void SelectItem (nint itemIndex)
		{
			if (itemIndex < 0 || itemIndex >= Count) {
				selected = -1;
				return;
			}
			SelectionIsChanging?.Invoke (new NSNotification ("NSComboBoxSelectionIsChangingNotification", this, null), EventArgs.Empty);
			selected = itemIndex;
			StringValue = GetItemObject (selected)?.ToString () ?? "";
			SelectionChanged?.Invoke (new NSNotification ("NSComboBoxSelectionDidChangeNotification", this, null), EventArgs.Empty);
		}

		public virtual void DeselectItem (nint itemIndex)
		{
			if (selected == itemIndex)
				selected = -1;
		}

		public virtual void ReloadData ()
		{
		}

		public virtual void ScrollItemAtIndexToTop (nint scrollItemIndex)
		{
		}

		public virtual void ScrollItemAtIndexToVisible (nint scrollItemIndex)
		{
		}

		public virtual void NoteNumberOfItemsChanged ()
		{
		}
	}

	public enum NSSegmentSwitchTracking : ulong
	{
		SelectOne,
		SelectAny,
		Momentary,
		MomentaryAccelerator,
	}

	public enum NSSegmentStyle : long
	{
		Automatic,
		Rounded,
		TexturedRounded,
		RoundRect,
		TexturedSquare,
		Capsule,
		SmallSquare,
		Separated = 8,
	}

	[Register ("NSSegmentedControl", true)]
	public class NSSegmentedControl : NSControl
	{
		class Segment
		{
			public string Label;
			public NSImage Image;
			public bool Selected;
			public bool Enabled = true;
			public nfloat Width;
			public nint Tag;
			public NSMenu Menu;
		}

		readonly List<Segment> segments = new List<Segment> ();

		public NSSegmentedControl ()
		{
		}

		public NSSegmentedControl (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSSegmentedControl (NativeHandle handle) : base (handle)
		{
		}

		public NSSegmentedControl (NSCoder coder) : base (coder)
		{
		}

		public virtual NSSegmentSwitchTracking TrackingMode { get; set; }
		public virtual NSSegmentStyle SegmentStyle { get; set; }

		public virtual nint SegmentCount {
			get => segments.Count;
			set {
				while (segments.Count < value)
					segments.Add (new Segment ());
				while (segments.Count > value)
					segments.RemoveAt (segments.Count - 1);
			}
		}

		public virtual nint SelectedSegment {
			get => segments.FindIndex (s => s.Selected);
			set {
				for (int i = 0; i < segments.Count; i++)
					segments [i].Selected = i == value;
			}
		}

		Segment At (nint segment) => segment >= 0 && segment < segments.Count ? segments [(int) segment] : new Segment ();

		public virtual void SetLabel (string label, nint segment) => At (segment).Label = label;
		public virtual string GetLabel (nint segment) => At (segment).Label;
		public virtual void SetImage (NSImage image, nint segment) => At (segment).Image = image;
		public virtual NSImage GetImage (nint segment) => At (segment).Image;
		/// <summary>
		/// The other segments stay selected here whatever the tracking mode; in SelectOne mode
		/// AppKit deselects them.
		/// </summary>
		public virtual void SetSelected (bool selected, nint segment) => At (segment).Selected = selected;
		public virtual bool IsSelectedForSegment (nint segment) => At (segment).Selected;
		public virtual void SetEnabled (bool enabled, nint segment) => At (segment).Enabled = enabled;
		public virtual bool IsEnabled (nint segment) => At (segment).Enabled;
		public virtual void SetWidth (nfloat width, nint segment) => At (segment).Width = width;
		public virtual nfloat GetWidth (nint segment) => At (segment).Width;
		public virtual void SetTag (nint tag, nint segment) => At (segment).Tag = tag;
		public virtual void SetMenu (NSMenu menu, nint forSegment) => At (forSegment).Menu = menu;

		public virtual void SetToolTip (string toolTip, nint segment)
		{
		}

		public virtual void UnselectAllSegments () => SelectedSegment = -1;

		public virtual bool SelectSegment (nint tag)
		{
			var index = segments.FindIndex (s => s.Tag == tag);
			SelectedSegment = index;
			return index >= 0;
		}
	}

	public enum NSDatePickerStyle : ulong
	{
		TextFieldAndStepper,
		ClockAndCalendar,
		TextField,
	}

	public enum NSDatePickerMode : ulong
	{
		Single,
		Range,
	}

	[Flags]
	public enum NSDatePickerElementFlags : ulong
	{
		HourMinute = 0xc,
		HourMinuteSecond = 0xe,
		TimeZone = 0x10,
		YearMonthDate = 0xc0,
		YearMonthDateDay = 0xe0,
		Era = 0x100,
	}

	public class NSDatePickerValidatorEventArgs : EventArgs
	{
		public NSDatePickerValidatorEventArgs (NSDate proposedDateValue, double proposedTimeInterval)
		{
			ProposedDateValue = proposedDateValue;
			ProposedTimeInterval = proposedTimeInterval;
		}

		public NSDate ProposedDateValue { get; set; }
		public double ProposedTimeInterval { get; set; }
	}

	[Register ("NSDatePicker", true)]
	public class NSDatePicker : NSControl
	{
		NSDate dateValue;

		public NSDatePicker ()
		{
		}

		public NSDatePicker (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSDatePicker (NativeHandle handle) : base (handle)
		{
		}

		public NSDatePicker (NSCoder coder) : base (coder)
		{
		}

		public event EventHandler<NSDatePickerValidatorEventArgs> ValidateProposedDateValue;

		public virtual NSDatePickerStyle DatePickerStyle { get; set; }
		public virtual NSDatePickerMode DatePickerMode { get; set; }
		public virtual NSDatePickerElementFlags DatePickerElements { get; set; }
		public virtual NSDate MinDate { get; set; }
		public virtual NSDate MaxDate { get; set; }
		public virtual double TimeInterval { get; set; }
		public virtual bool Bezeled { get; set; } = true;
		public virtual bool Bordered { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }

		// A date set goes through the validator first, as an edit would.
		public virtual NSDate DateValue {
			get => dateValue;
			set {
				var args = new NSDatePickerValidatorEventArgs (value, TimeInterval);
				ValidateProposedDateValue?.Invoke (this, args);
				dateValue = args.ProposedDateValue;
			}
		}
	}

	[Register ("NSStepper", true)]
	public class NSStepper : NSControl
	{
		double value;

		public NSStepper ()
		{
		}

		public NSStepper (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSStepper (NativeHandle handle) : base (handle)
		{
		}

		public NSStepper (NSCoder coder) : base (coder)
		{
		}

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 59;
		public virtual double Increment { get; set; } = 1;
		public virtual bool ValueWraps { get; set; } = true;
		public virtual bool Autorepeat { get; set; } = true;

		public override double DoubleValue { get => value; set => this.value = value; }
		public override nint IntValue { get => (nint) value; set => this.value = value; }
		public override float FloatValue { get => (float) value; set => this.value = value; }
		public override string StringValue { get => value.ToString (); set => double.TryParse (value, out this.value); }
	}

	[Register ("NSSlider", true)]
	public class NSSlider : NSControl
	{
		double value;

		public NSSlider ()
		{
		}

		public NSSlider (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSSlider (NativeHandle handle) : base (handle)
		{
		}

		public NSSlider (NSCoder coder) : base (coder)
		{
		}

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 1;
		public virtual nint TickMarksCount { get; set; }
		public virtual bool AllowsTickMarkValuesOnly { get; set; }
		public virtual bool IsVertical { get; set; }

		public override double DoubleValue { get => value; set => this.value = Math.Min (Math.Max (value, MinValue), MaxValue); }
		public override nint IntValue { get => (nint) value; set => DoubleValue = value; }
		public override float FloatValue { get => (float) value; set => DoubleValue = value; }
		public override string StringValue { get => value.ToString (); set => DoubleValue = double.TryParse (value, out var v) ? v : 0; }
	}

	[Register ("NSColorWell", true)]
	public class NSColorWell : NSControl
	{
		public NSColorWell ()
		{
		}

		public NSColorWell (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSColorWell (NativeHandle handle) : base (handle)
		{
		}

		public NSColorWell (NSCoder coder) : base (coder)
		{
		}

		public virtual NSColor Color { get; set; } = NSColor.White;
		public virtual bool Bordered { get; set; } = true;
		public virtual bool IsActive { get; private set; }

		/// <summary>
		/// This only sets a flag here, so other wells stay active even when exclusive is true;
		/// AppKit deactivates them for an exclusive activation.
		/// </summary>
		public virtual void Activate (bool exclusive) => IsActive = true;

		public virtual void Deactivate () => IsActive = false;
	}

	public enum NSProgressIndicatorStyle : ulong
	{
		Bar,
		Spinning,
	}

	[Register ("NSProgressIndicator", true)]
	public class NSProgressIndicator : NSView
	{
		public NSProgressIndicator ()
		{
		}

		public NSProgressIndicator (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSProgressIndicator (NativeHandle handle) : base (handle)
		{
		}

		public NSProgressIndicator (NSCoder coder) : base (coder)
		{
		}

		public virtual double DoubleValue { get; set; }
		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 100;
		public virtual bool Indeterminate { get; set; } = true;
		public virtual bool UsesThreadedAnimation { get; set; }
		public virtual bool IsDisplayedWhenStopped { get; set; } = true;
		public virtual NSProgressIndicatorStyle Style { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual bool Animating { get; private set; }

		public virtual void StartAnimation (NSObject sender) => Animating = true;

		public virtual void StopAnimation (NSObject sender) => Animating = false;

		public virtual void IncrementBy (double delta) => DoubleValue += delta;
	}

	public enum NSControlSize : ulong
	{
		Regular,
		Small,
		Mini,
		Large,
	}

	[Register ("NSSearchField", true)]
	public class NSSearchField : NSTextField
	{
		public NSSearchField ()
		{
		}

		public NSSearchField (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSSearchField (NativeHandle handle) : base (handle)
		{
		}

		public NSSearchField (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// This stub never raises either event; AppKit raises them as the user starts and ends a
		/// search.
		/// </summary>
		public event EventHandler SearchingStarted;
		public event EventHandler SearchingEnded;

		public virtual bool SendsSearchStringImmediately { get; set; }
		public virtual bool SendsWholeSearchString { get; set; }
		public virtual string [] RecentSearches { get; set; } = new string [0];
		public virtual NSMenu SearchMenuTemplate { get; set; }
	}

	[Register ("NSPathControlItem", true)]
	public class NSPathControlItem : NSObject
	{
		public virtual string Title { get; set; }
		public virtual NSAttributedString AttributedTitle { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSUrl Url { get; set; }
	}

	[Register ("NSPathControl", true)]
	public class NSPathControl : NSControl
	{
		public NSPathControl ()
		{
		}

		public NSPathControl (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSPathControl (NativeHandle handle) : base (handle)
		{
		}

		public NSPathControl (NSCoder coder) : base (coder)
		{
		}

		public virtual NSPathControlItem [] PathItems { get; set; } = new NSPathControlItem [0];
		public virtual NSPathControlItem ClickedPathItem { get; set; }
		/// <summary>
		/// Setting the URL here leaves PathItems as they were; AppKit rebuilds the items from the
		/// URL's path components.
		/// </summary>
		public virtual NSUrl Url { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
	}

	public enum NSMatrixMode : ulong
	{
		Radio,
		Highlight,
		List,
		Track,
	}

	[Register ("NSMatrix", true)]
	public class NSMatrix : NSControl
	{
		public NSMatrix ()
		{
		}

		public NSMatrix (CGRect frameRect) : base (frameRect)
		{
		}

		protected internal NSMatrix (NativeHandle handle) : base (handle)
		{
		}

		// A matrix from a nib is the radio group its library gives: two radio buttons, the first on.
		public NSMatrix (NSCoder coder) : base (coder)
		{
			Cells = new NSCell [] { new NSButtonCell { State = NSCellStateValue.On }, new NSButtonCell () };
			SelectedCell = Cells [0];
		}

		public virtual NSCell [] Cells { get; set; } = new NSCell [0];
		public virtual NSMatrixMode Mode { get; set; }
		public virtual NSCell SelectedCell { get; private set; }
		public virtual nint SelectedRow => Array.IndexOf (Cells, SelectedCell);
		public virtual nint SelectedTag => SelectedCell?.Tag ?? -1;

		public virtual bool SelectCellWithTag (nint tag)
		{
			SelectedCell = Cells.FirstOrDefault (c => c.Tag == tag);
			return SelectedCell != null;
		}

		/// <summary>
		/// The column is ignored here and in SetState, and the cells form one flat list with one
		/// cell per row, whereas AppKit's matrix is a grid of rows and columns.
		/// </summary>
		public virtual void SelectCell (nint row, nint column)
		{
			SelectedCell = row >= 0 && row < Cells.Length ? Cells [row] : null;
			if (Mode == NSMatrixMode.Radio && SelectedCell != null)
				SetState (1, row, column);
		}

		// In a radio matrix, turning one cell on turns the others off.
		public virtual void SetState (nint value, nint row, nint column)
		{
			if (row < 0 || row >= Cells.Length)
				return;
			if (Mode == NSMatrixMode.Radio && value != 0) {
				foreach (var cell in Cells)
					cell.State = NSCellStateValue.Off;
				SelectedCell = Cells [row];
			}
			Cells [row].State = (NSCellStateValue) (long) value;
		}
	}
}
