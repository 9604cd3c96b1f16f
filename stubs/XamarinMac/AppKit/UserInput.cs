// Stands in for the user at the mouse and keyboard on this host (the events AppKit delivers to views): a line on standard input says where to click and what to type or choose, and the views and controls get it as a Mac user's clicks and keystrokes reach them.
using System;
using System.Globalization;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	internal static class UserInput
	{
		// After the outlet, "[row]" or "[row,column]" clicks a row or a cell of a table, an outline
		// view or a matrix and "@x,y" the point x, y points from the view's top-left corner ("@x,y+shift"
		// with shift held); "=value" then types or chooses value there, or in the control itself.
		internal static bool Act (object target, string place, string value)
		{
			if (place == null)
				return value == null ? Nib.Click (target) : Enter (target, value);
			var shift = place [0] == '@' && place.EndsWith ("+shift", StringComparison.Ordinal);
			if (shift)
				place = place.Substring (0, place.Length - "+shift".Length);
			var numbers = place.Substring (1).TrimEnd (']').Split (',').Select (n => double.TryParse (n, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.NaN).ToArray ();
			if (numbers.Length > 2 || numbers.Any (double.IsNaN))
				return false;
			var row = (nint) numbers [0];
			var column = numbers.Length > 1 ? (nint) numbers [1] : -1;
			switch (target) {
			case NSView view when place [0] == '@' && numbers.Length == 2:
				Press (view, (nfloat) numbers [0], (nfloat) numbers [1], shift ? NSEventModifierMask.ShiftKeyMask : 0);
				return value == null || Type (view, value);
			case NSMatrix matrix when place [0] == '[' && value == null && row >= 0 && row < matrix.Cells.Length:
				matrix.SelectCell (row, column);
				return matrix.PerformClick (null);
			case NSTableView table when place [0] == '[' && row >= 0 && row < table.RowCount && column < table.ColumnCount:
				// A table whose class handles the mouse itself gets the click at the cell's view, which takes the typing.
				if (HandlesMouse (table) && column >= 0 && table.GetView (column, row, true) is NSView cellView && !(cellView is NSControl))
					return value == null ? Nib.Click (cellView) : Enter (cellView, value);
				// A click on a row selects it and sends the table's action; a control in the cell takes the click.
				table.ClickedRow = row;
				table.ClickedColumn = column;
				table.SelectRow (row, false);
				var cell = column < 0 ? null : table.GetView (column, row, true);
				if (value == null)
					return cell is NSControl control ? Nib.Click (control) : table.PerformClick (null);
				if (column < 0)
					return false;
				if (cell != null)
					return Enter ((cell as NSTableCellView)?.TextField ?? (object) cell, value);
				if (table is NSOutlineView outline)
					outline.DataSource?.SetObjectValue (outline, (NSString) value, outline.TableColumns () [column], outline.ItemAtRow (row));
				else
					table.DataSource?.SetObjectValue (table, (NSString) value, table.TableColumns () [column], row);
				return true;
			}
			return false;
		}

		// Typing or choosing a value: a pop-up button or combo box chooses the item of that title, a
		// field takes the text and ends editing as Return does, a checkbox or radio button is clicked
		// until it is "on" or "off", a date picker takes the date; a view that is not a control is
		// clicked in its middle and typed into.
		static bool Enter (object target, string value)
		{
			switch (target) {
			case NSPopUpButton popUp when popUp.IndexOfItem (value) >= 0:
				popUp.SelectItem (value);
				return popUp.PerformClick (null);
			case NSComboBox combo:
				var index = Enumerable.Range (0, (int) combo.Count).FirstOrDefault (i => combo.GetItemObject (i)?.ToString () == value, -1);
				if (index >= 0)
					combo.SelectItem (index);
				return Return (combo, value);
			case NSComboBoxCell comboCell:
				comboCell.StringValue = value;
				return true;
			case NSTextField field:
				return Return (field, value);
			case NSButton button when value == "on" || value == "off":
				return button.State == (value == "on" ? NSCellStateValue.On : NSCellStateValue.Off) || button.PerformClick (null);
			case NSDatePicker picker when DateTime.TryParse (value, out var date):
				picker.DateValue = (NSDate) date;
				return picker.PerformClick (null);
			case NSTextView textView:
				textView.SelectAll (null);
				textView.InsertText (new NSString (value));
				return true;
			case NSControl control when !(control is NSButton || control is NSMatrix || control is NSTableView || control is NSDatePicker):
				control.StringValue = value;
				return control.PerformClick (null);
			case NSView view when !(view is NSControl):
				Press (view, view.Bounds.Width / 2, view.Bounds.Height / 2);
				return Type (view, value);
			}
			return false;
		}

		// The text typed, then Return: the field's editing begins, changes and ends, and its action is sent.
		static bool Return (NSTextField field, string text)
		{
			if (!field.Enabled)
				return false;
			if (field.StringValue != text) {
				field.DidBeginEditing (new NSNotification ("NSTextDidBeginEditingNotification", field, null));
				field.StringValue = text;
				field.DidChange (new NSNotification ("NSTextDidChangeNotification", field, null));
			}
			return EndEditing (field);
		}

		// Return is first offered to the field's delegate as insertNewline:, which may take it.
		static bool EndEditing (NSTextField field)
		{
			if (field.Delegate?.DoCommandBySelector (field, new NSTextView { FieldEditor = true, Value = field.StringValue }, new ObjCRuntime.Selector ("insertNewline:")) == true)
				return true;
			field.DidEndEditing (new NSNotification ("NSTextDidEndEditingNotification", field, new NSDictionary ((NSString) "NSTextMovement", (NSNumber) 16)));
			return field.PerformClick (null);
		}

		// Keystrokes go to the field the view edits in, or else to the view: the first may open one,
		// which takes the rest as typed, or the rest may (keys before it are lost); Return then ends the editing.
		static bool Type (NSView view, string text)
		{
			var field = Editor (view);
			if (field != null)
				return Return (field, text);
			Key (view, text.Length > 1 ? text.Substring (0, 1) : text, 0);
			field = Editor (view);
			if (field != null)
				return Return (field, text);
			if (text.Length > 1)
				Key (view, text.Substring (1), 0);
			field = Editor (view);
			if (field != null)
				return EndEditing (field);
			Key (view, "\r", (ushort) NSKey.Return);
			return true;
		}

		// The field a view opened to edit in: the last editable one among the views in it.
		static NSTextField Editor (NSView view)
		{
			foreach (var subview in view.Subviews.Reverse ()) {
				var field = subview is NSTextField { Editable: true, Enabled: true, Hidden: false } editable ? editable : Editor (subview);
				if (field != null)
					return field;
			}
			return null;
		}

		static double Now => Environment.TickCount64 / 1000.0;

		static void Key (NSView view, string characters, ushort keyCode)
		{
			foreach (var type in new [] { NSEventType.KeyDown, NSEventType.KeyUp }) {
				var theEvent = NSEvent.PassMonitors (NSEvent.KeyEvent (type, CGPoint.Empty, 0, Now, view.Window?.WindowNumber ?? 0, null, characters, characters, false, keyCode));
				if (theEvent == null)
					continue;
				NSApplication.SharedApplication.CurrentEvent = theEvent;
				if (type == NSEventType.KeyDown)
					view.KeyDown (theEvent);
				else
					view.KeyUp (theEvent);
			}
		}

		// The mouse goes down and up at x, y points from the view's top-left corner, to the view under
		// it there, with the modifier keys given held; a button's own MouseDown follows the mouse until it is up.
		internal static void Press (NSView view, nfloat x, nfloat y, NSEventModifierMask modifiers = 0)
		{
			var point = new CGPoint (view.Bounds.X + x, view.IsFlipped ? view.Bounds.Y + y : view.Bounds.Bottom - y);
			var hit = view.HitTest (view.Superview == null ? point : view.ConvertPointToView (point, view.Superview)) ?? view;
			NSEvent.CurrentModifierFlags = modifiers;
			foreach (var type in new [] { NSEventType.LeftMouseDown, NSEventType.LeftMouseUp }) {
				var theEvent = NSEvent.PassMonitors (NSEvent.MouseEvent (type, view.ConvertPointToView (point, null), modifiers, Now, view.Window?.WindowNumber ?? 0, null, 0, 1, 1));
				if (theEvent == null)
					continue;
				NSApplication.SharedApplication.CurrentEvent = theEvent;
				if (type == NSEventType.LeftMouseDown)
					hit.MouseDown (theEvent);
				else if (!(hit is NSButton))
					hit.MouseUp (theEvent);
			}
			NSEvent.CurrentModifierFlags = 0;
		}

		// A class of the application's own that handles the mouse itself.
		internal static bool HandlesMouse (NSView view) =>
			new [] { "MouseDown", "MouseUp" }.Any (name => view.GetType ().GetMethod (name, new [] { typeof (NSEvent) })?.DeclaringType.Assembly != typeof (UserInput).Assembly);
	}
}
