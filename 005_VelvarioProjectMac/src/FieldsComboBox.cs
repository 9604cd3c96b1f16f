/*
 * A text field with a popover list of field names, each with a checkbox. The checked names are
 * kept as a comma-separated list in the field's text, capped at five. The items map from caption
 * to checked state backs the table through MyDataSource and MyDelegate, and it backs completion
 * through ComboBoxDataSource. A click on a checkbox or a row goes through UpdateComboBox, which
 * edits the text and can refuse a sixth check; RowChanged then gets the row index. Initialize must
 * run before items or RowChanged are used. The NativeHandle constructor leaves that to
 * AwakeFromNib.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("FieldsComboBox")]
    public class FieldsComboBox : TextFieldWithDropdown
    {
        /// <summary>
        /// Table row n is the nth key in the list's sorted order, so every row index below is a
        /// position in Keys and Values.
        /// </summary>
        SortedList<string, bool> _items;

        public SortedList<string, bool> items
        {
            get { return _items; }
            // Setting the list reloads the table and sizes the popover to popupView's frame, so it
            // needs Initialize to have built listView and popupView.
            set
            {
                _items = value;
                listView.ReloadData();
                popover.ContentViewController.PreferredContentSize = popupView.Frame.Size;
                popover.ContentSize = popupView.Frame.Size;
            }
        }
        NSTableView listView;
        /// <summary>
        /// The callback is stored on the table delegate; before Initialize runs, listView is null
        /// and both accessors throw.
        /// </summary>
        public Action<int> RowChanged
        {
            get
            {
                return (listView.Delegate as MyDelegate).rowActivated;
            }
            set
            {
                (listView.Delegate as MyDelegate).rowActivated = value;
            }
        }

        public int CountCheckedItems()
        {
            if (_items == null)
            {
                return 0;
            }

            // Counts the true values; a null list counts as zero.
            return _items.Count(kv => kv.Value);
        }

        public FieldsComboBox() : base()
        {
            Initialize();
        }
        public FieldsComboBox(CGRect frame) : base(frame)
        {
            Initialize();
        }
        /// <summary>
        /// No Initialize here; for views loaded from a nib, AwakeFromNib runs it.
        /// </summary>
        public FieldsComboBox(NativeHandle handle) : base(handle)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Initialize();
        }

        void Initialize()
        {
            // Completion from the data source is on from here until DidEndEditing turns it off;
            // only Initialize turns it back on.
            Completes = true;
            UsesDataSource = true;

            // This starting frame is replaced by the container's 200x300 frame further down.
            NSScrollView scrollView = new NSScrollView(new CGRect(0, 60, 200, 300))
            {
                BackgroundColor = NSColor.White
            };
            listView = new NSTableView(new CGRect(0, 0, 200, 300))
            {
                BackgroundColor = NSColor.White,
                GridStyleMask = NSTableViewGridStyle.None,
                HeaderView = null
            };
            var column = new NSTableColumn("")
            {
                Editable = false,
                Width = 200,
                ResizingMask = NSTableColumnResizing.Autoresizing
            };

            listView.AddColumn(column);
            // The data source and the delegate each keep a reference back to this control, to read
            // and change items and the text.
            listView.DataSource = new MyDataSource(this);
            listView.Delegate = new MyDelegate(this);
            listView.RefusesFirstResponder = true;

            scrollView.DocumentView = listView;

            CustomBackgroundNSView view = new CustomBackgroundNSView(new CGRect(0, 0, 200, 300));
            view.backgroundColor = NSColor.White;
            scrollView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            listView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            scrollView.Frame = view.Frame;
            view.AddSubview(scrollView);

            // This white 200x300 container is the view whose frame size the items setter copies
            // into the popover.
            popupView = view;

            // Completion and lookups read the keys through this object, whose ItemCount is zero.
            DataSource = new ComboBoxDataSource(this);
        }

        public override void DidEndEditing(NSNotification notification)
        {
            Completes = false;
            UsesDataSource = false;
            base.DidEndEditing(notification);
        }

        /// <summary>
        /// Builds a checkbox-and-label view for each row and keeps the text and items in step when
        /// a row is checked or unchecked.
        /// </summary>
        class MyDelegate : NSTableViewDelegate
        {
            FieldsComboBox combo;
            public Action<int> rowActivated;

            public MyDelegate(FieldsComboBox combo)
            {
                this.combo = combo;
            }
            /// <summary>
            /// A new view is built on every call. The checkbox takes the first 20 points and the
            /// label the next 160, and the checkbox starts from the row's stored value.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                NSView cellView = new CustomCellView();

                NSButton checkBoxButton = new NSButton(new CGRect(0, 0, 20, 20));
                checkBoxButton.SetButtonType(NSButtonType.Switch);
                checkBoxButton.State = combo.items.Values[(int)row] ? NSCellStateValue.On : NSCellStateValue.Off;

                checkBoxButton.Activated += (object sender, EventArgs e) =>
                {
                    // UpdateComboBox must run first. It counts checked items before this row is
                    // marked, and it may refuse the check, which resets the checkbox whose state
                    // the next line then stores.
                    checkBoxButton.State = UpdateComboBox(checkBoxButton.State == NSCellStateValue.On, row) ? NSCellStateValue.On : NSCellStateValue.Off;
                    // Stores the final state, possibly refused, under this row's key, so the next
                    // call to CountCheckedItems includes it.
                    combo.items[combo.items.Keys[(int)row]] = checkBoxButton.State == NSCellStateValue.On;

                    // The callback runs after the text and items are both updated.
                    rowActivated?.Invoke((int)row);
                };

                cellView.AddSubview(checkBoxButton);

                NSTextField textField = new NSTextField(new CGRect(20, 0, 160, 20))
                {
                    StringValue = combo.items.Keys[(int)row],
                    Editable = false,
                    Bordered = false,
                    Bezeled = false,
                    DrawsBackground = false
                };

                cellView.AddSubview(textField);
                cellView.AutoresizingMask = NSViewResizingMask.WidthSizable;

                return cellView;
            }
            public override void SelectionDidChange(NSNotification notification)
            {
                // A negative row means nothing is selected, which happens when the selection is
                // cleared.
                if (combo.listView.SelectedRow < 0)
                {
                    return;
                }
                var selectedRow = combo.listView.SelectedRow;
                // Selecting a row flips its stored value. For example, an unchecked row 2 calls
                // UpdateComboBox(true, 2) and stores whatever that returns.
                combo.items[combo.items.Keys[(int)selectedRow]] = UpdateComboBox(!combo.items.Values[(int)selectedRow], selectedRow);
                rowActivated?.Invoke((int)combo.listView.SelectedRow);
                // Reloading rebuilds the row views so the checkboxes show the new values.
                combo.listView.ReloadData();
            }
            /// <summary>
            /// Adds or removes the row's caption and returns whether the row ends up checked: a
            /// sixth check is refused.
            /// </summary>
            bool UpdateComboBox(bool check, nint row)
            {
                var caption = combo.items.Keys[(int)row];

                if (check)
                {
                    // The row being checked is still false in items at this point, so it is not
                    // counted. With five already checked the count is 5 and the check is refused.
                    if (combo.CountCheckedItems() < 5)
                    {
                        // This compares whole comma-separated entries, so "Start" is still added
                        // when "Start Date" is already listed.
                        if (!combo.StringValue.Split(',').Contains(caption))
                        {
                            // A comma goes in only between entries: "" becomes "Start", and
                            // "Start" becomes "Start,Finish".
                            combo.StringValue += combo.StringValue.Length > 0 ? "," : "";
                            combo.StringValue += caption;
                        }
                    }
                    else
                    {
                        // The refused row is stored as unchecked here, and the caller stores the
                        // same returned false.
                        combo.items[combo.items.Keys[(int)row]] = false;
                        check = false;
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            InformativeText = "You cannot check more than 5 fields.",
                            MessageText = "Warning"
                        };
                        // RunModal blocks until the warning is dismissed, before false is
                        // returned.
                        alert.RunModal();

                    }
                }
                else
                {
                    if (combo.StringValue.Length > 0)
                    {
                        // Every entry that equals the caption is removed, while other entries keep
                        // their order.
                        combo.StringValue = RemoveSubstring(combo.StringValue, caption);
                    }
                }
                return check;
            }

            /// <summary>
            /// Splits on commas with no trimming, so only exact entries match. For example,
            /// "Start,Finish,Start" minus "Start" gives "Finish".
            /// </summary>
            string RemoveSubstring(string input, string substringToRemove)
            {
                string[] elements = input.Split(',');
                elements = Array.FindAll(elements, element => element != substringToRemove);
                return string.Join(",", elements);
            }
        }

        class MyDataSource : NSTableViewDataSource
        {
            FieldsComboBox combo;

            public MyDataSource(FieldsComboBox combo)
            {
                this.combo = combo;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                // The table shows no rows until items has been set.
                if (combo.items == null)
                {
                    return 0;
                }

                return combo.items.Count;
            }
        }

        /// <summary>
        /// Serves lookups and completion for the combo box from the item keys.
        /// </summary>
        class ComboBoxDataSource : NSComboBoxDataSource
        {
            public FieldsComboBox _control;
            public ComboBoxDataSource(FieldsComboBox control)
            {
                _control = control;
            }
            public override nint ItemCount(NSComboBox comboBox)
            {
                // With a count of zero, the combo box offers no list entries of its own.
                return 0;
            }

            public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
            {
                return new NSString(_control.items.Keys[(int)index]);
            }
            public override nint IndexOfItem(NSComboBox comboBox, string value)
            {
                // Returns -1 when the value is not a key.
                return _control.items.Keys.IndexOf(value);
            }

            public override string CompletedString(NSComboBox comboBox, string uncompletedString)
            {
                var possibleNames = _control.items.Keys.ToList();

                if (possibleNames != null && possibleNames.Count > 0)
                {
                    // A case-sensitive prefix match is tried first, and the first key in sorted
                    // order wins.
                    var autocompletedName = possibleNames.FirstOrDefault(n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCulture)) ?? "";

                    if (autocompletedName == "")
                    {
                        // Only with no exact-case match is case ignored. For example, "st" against
                        // "Start" and "Status" gives "Start".
                        autocompletedName = possibleNames.FirstOrDefault(n => n != null && n.StartsWith(uncompletedString, StringComparison.InvariantCultureIgnoreCase)) ?? "";
                    }

                    return autocompletedName;
                }

                // An empty result offers no completion.
                return "";
            }
        }

        /// <summary>
        /// An empty table cell type used only as the container for the checkbox and label.
        /// </summary>
        public class CustomCellView : NSTableCellView
        {
            public CustomCellView()
            {
            }
        }
    }

}
