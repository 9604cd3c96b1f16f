/*
 * Shows a read-only text field that summarizes which divisions are checked. Clicking the rightmost
 * 20 points of the field opens a popover holding a two-column checkbox table and an Add New
 * Division button. State lives in a sorted list mapping division name to checked flag.
 * SetDivisions rebuilds that list from a DivisionInformation array, the items setter reloads and
 * resizes the table, and GetCheckedDivisions maps checked names back to division objects. The
 * nested data source and delegate read the list row by row and write toggles back into it.
 * Initialize must run before items or rowChanged are used, because both reach through listView.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using SolroTro;

namespace Velvario.ProjectMac.Unify.Divisions
{
    [Register("ComboBoxWithDivisions")]
    public class ComboBoxWithDivisions : TextFieldWithDropdown
    {
        /// <summary>
        /// Maps division name to checked flag, kept in key order by the default string comparer.
        /// Table rows and GetCheckedDivisions results therefore come out sorted by name, not in the
        /// order the divisions were supplied.
        /// </summary>
        SortedList<string, bool> _items;
        /// <summary>
        /// Holds the full array from the last SetDivisions call, and GetCheckedDivisions looks
        /// names up here. It stays null until that call, which causes no lookup only while items is
        /// empty.
        /// </summary>
        DivisionInformation[] _divisions;
        DivisionInformation[] _checkedDivisions;
        NSTableView listView;
        public SortedList<string, bool> items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                listView.ReloadData();

                // The reload comes first so rows exist, then each name cell is measured and column
                // 1 is widened to the widest fitting width, with a floor of 150 points. For
                // example, names fitting at 90 and 180 give 180, and names all under 150 give 150.
                int width = 0;
                for (var i = 0; i < listView.RowCount; i++)
                {
                    // Passing true for makeIfNecessary creates views for rows not yet on screen,
                    // so every name is measured. The int cast drops fractional widths.
                    width = (int)Math.Max(listView.GetView(1, i, true).FittingSize.Width, width);
                }

                if (width < 150)
                {
                    width = 150;
                }
                listView.TableColumns()[1].Width = width;
                // Copies the popup view's frame size to both the controller's preferred size and
                // the popover's content size.
                popover.ContentViewController.PreferredContentSize = popupView.Frame.Size;
                popover.ContentSize = popupView.Frame.Size;
            }
        }

        /// <summary>
        /// Forwards to the delegate's rowActivated, which receives the row index after a checkbox
        /// click or a row click toggles a division. The cast requires listView's delegate to still
        /// be a MyDelegate.
        /// </summary>
        public Action<int> rowChanged
        {
            get
            {
                return ((listView.Delegate) as MyDelegate).rowActivated;
            }
            set
            {
                ((listView.Delegate) as MyDelegate).rowActivated = value;
            }
        }

        /// <summary>
        /// Seed list for Initialize; SetDivisions replaces it with a fresh instance on each call.
        /// </summary>
        SortedList<string, bool> _newItems = new SortedList<string, bool>();

        public ComboBoxWithDivisions() : base()
        {
            Initialize();
        }
        public ComboBoxWithDivisions(CGRect frame) : base(frame)
        {
            Initialize();
        }
        /// <summary>
        /// Native-handle construction skips Initialize, and the control is built later in
        /// AwakeFromNib.
        /// </summary>
        public ComboBoxWithDivisions(ObjCRuntime.NativeHandle handle) : base(handle)  {}

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // With editing off, the field's text comes only from UpdateText.
            Editable = false;
            Initialize();
        }

        private bool ShouldDivisionBeChecked(DivisionInformation division, DivisionInformation[] checkedDivisions)
        {
            return checkedDivisions != null && checkedDivisions.Contains(division);
        }

        /// <summary>
        /// Rebuilds the summary from GetCheckedDivisions. No checked divisions gives the fixed
        /// placeholder, one gives its name, and several give the names joined by commas with no
        /// spaces; for example, Alpha, Beta and Gamma checked gives "Alpha,Beta,Gamma".
        /// </summary>
        public void UpdateText()
        {
            StringValue = string.Empty;
            var checkedDivisions = GetCheckedDivisions();
            if (checkedDivisions.Count() == 0)
            {
                StringValue = "No divisions selected";
                return;
            }
            if (checkedDivisions.Count() == 1)
            {
                StringValue = checkedDivisions[0].Name;
                return;
            }
            // Every name but the last is appended with a trailing comma, then the last is appended
            // alone, so no comma is left at the end.
            for (int i = 0; i < checkedDivisions.Count() - 1; i++)
            {
                StringValue += checkedDivisions[i].Name + ",";
            }
            StringValue += checkedDivisions[checkedDivisions.Count() - 1].Name;
        }

        private void Initialize()
        {
            // DidEndEditing turns both of these back off.
            this.Completes = true;
            this.UsesDataSource = true;
            var scroll = new NSScrollView(new CGRect(0,30, 170, 200));
            scroll.BackgroundColor = NSColor.White;
            listView = new NSTableView(new CGRect(0, 0, 170, 200));
            listView.BackgroundColor = NSColor.White;
            listView.GridStyleMask = NSTableViewGridStyle.None;
            listView.HeaderView = null;
            // Column "0" is a fixed 20-point checkbox column. Column "1" holds the names and is
            // the one the items setter resizes. GetViewForItem tells the two apart by these
            // identifiers.
            listView.AddColumn(new NSTableColumn("0")
            {
                Width = 20,
                MinWidth =20,
                MaxWidth = 20,
                ResizingMask = NSTableColumnResizing.None,
            });
            listView.AddColumn(new NSTableColumn("1")
            {
                Width = 150,
                ResizingMask = NSTableColumnResizing.Autoresizing,

            });
            listView.DataSource = new MyDataSource(this);
            listView.Delegate = new MyDelegate(this);
            listView.RefusesFirstResponder = true;
            scroll.DocumentView = listView;
            
            
            // The popup is 200 by 230 points, with a 28-point button strip at y 0 and the
            // 200-point-tall list starting at y 30.
            CustomBackgroundNSView popup = new CustomBackgroundNSView(new CGRect(0, 0, 200, 230));
            popup.backgroundColor = NSColor.White;
            NSButton addButton = new NSButton(new CGRect(0, 0, 200,28));
            addButton.Title = "Add New Division";
            addButton.Bordered = false;
            addButton.Alignment = NSTextAlignment.Center;
            addButton.Cell.BackgroundColor = NSColor.LightGray;
            addButton.AttributedTitle = new NSAttributedString(
	            addButton.Title,
	            addButton.Font,
	            NSColor.Black,
	            paragraphStyle: new NSMutableParagraphStyle() {Alignment = NSTextAlignment.Center});
            addButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            // Opens the division dialog. After a division is created, the list is rebuilt from the
            // global division array, passing the divisions checked at that moment so their checks
            // are kept.
            addButton.Activated += (sender, e) => {
                var window = new DivisionInformationDialog(null, true);
                window.OnDivisionCreated += () => {
					SetDivisions(UPSHelper.Instance.Divisions,GetCheckedDivisions());
                };
                window.ShowDialog();
            };
            scroll.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            listView.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin;
            popup.AddSubview(addButton);
            popup.AddSubview(scroll);
            popupView = popup;
            // Assigning the empty list runs the setter, which sets column 1 to its 150-point floor
            // and sizes the popover to the popup frame.
            items = _newItems;

        }

        /// <summary>
        /// Duplicate names make SortedList.Add throw ArgumentException. Checked state comes from
        /// Contains on checkedDivisions, which uses DivisionInformation equality, and a null
        /// checked array leaves every row unchecked.
        /// </summary>
        public void SetDivisions(DivisionInformation[] allDivisions, DivisionInformation[] checkedDivisions)
        {
            _divisions = allDivisions;
            _newItems = new SortedList<string, bool>();
            foreach (var division in _divisions)
            {
                _newItems.Add(division.Name, ShouldDivisionBeChecked(division, checkedDivisions));
            }
            items = _newItems;
            UpdateText();
        }

        public DivisionInformation[] GetCheckedDivisions()
        {
            var list = new List<DivisionInformation>();
            // Walks the keys in sorted order and, for each checked name, takes the first division
            // with exactly that name. The result is sorted by name, and First throws if a name has
            // no match in _divisions.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[items.Keys[i]])
                {
                    list.Add(_divisions.First(div => div.Name.Equals(items.Keys[i])));
                }
            }
            return list.ToArray();
        }

        public override void DidEndEditing(NSNotification notification)
        {
            // Completion and data-source lookup are switched off before the base end-editing
            // handling runs.
            Completes = false;
            UsesDataSource = false;
            base.DidEndEditing(notification);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Each gate ends the click. An invalid subscription shows the trial-over or the
            // expired dialog, a required business-plan upgrade stops the click, and non-admins get
            // an informational message.
            if (!UPSHelper.Instance.IsSubscriptionValid())
            {
                if (UPSHelper.Instance.SubscriptionResponse.IsTrial)
                {
                    AppDelegate.Instance.ShowTrialOverDialog();
                    return;
                }
                else
                {
                    AppDelegate.Instance.ShowSubscriptionExpiredDialog();
                    return;
                }
            }
            //return if you need to upgrade.
            if (
                AppDelegate.Instance.ShowBusinessPlanUpgrade(
                    Velvario.ProjectMac.VelvarioTracking.HTrack.Events.HPM_WhyUpgrade_DivisionsPicker)
               ) return;

            if (!UPSHelper.Instance.IsAdmin())
            {
	            ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kDivisions_OnlyAdminMsg1"), NSAlertStyle.Informational);
                return;
            }
            // The point is converted from window to local coordinates. Clicks left of the
            // rightmost 20 points get normal text field handling; for example, with a width of
            // 200, only x from 180 up opens the popover, and only while the control is Enabled.
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            if (location.X < (Bounds.Width - 20))
            {
                base.MouseDown(theEvent);
                return;
            }
            if (Enabled)
            {
                popover.Show(Frame, PopupContainer, NSRectEdge.MinYEdge);
            }
        }

        class MyDataSource : NSTableViewDataSource
        {
            ComboBoxWithDivisions combo;
            public MyDataSource(ComboBoxWithDivisions combo)
            {
                this.combo = combo;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                // Null items gives an empty table instead of an exception.
                if(combo.items == null)
                {
                    return 0;
                }
                return combo.items.Count;
            }
        }

        class MyDelegate : NSTableViewDelegate
        {
            ComboBoxWithDivisions combo;
            public Action<int> rowActivated;
            public MyDelegate(ComboBoxWithDivisions combo)
            {
                this.combo = combo;
            }
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Views are built fresh on each call. Column "1" gets a read-only label showing
                // the row's key, and every other column gets a switch showing the row's flag.
                if(tableColumn.Identifier == "1")
                {
                    return new NSTextField
                    {
                        StringValue = combo.items.Keys[(int)row],
                        Editable = false,
                        Bordered = false,
                        Bezeled = false,
                        DrawsBackground = true,
                    };
                }
                var button = new NSButton();
                button.SetButtonType(NSButtonType.Switch);
                button.State = combo.items.Values[(int)row] ? NSCellStateValue.On : NSCellStateValue.Off;
                // The handler captures row, so it writes to whatever key sits at that index when
                // clicked. It stores the switch state, refreshes the summary text, then notifies
                // rowChanged.
                button.Activated += (sender, e) => {
                    combo.items[combo.items.Keys[(int)row]] = button.State == NSCellStateValue.On;
                    combo.UpdateText();
                    if(rowActivated != null)
                    {
                        rowActivated((int)row);
                    }
                };
                return button;
            }
            public override void SelectionDidChange(NSNotification notification)
            {
                // Clicking a row body toggles its flag. A negative SelectedRow means nothing is
                // selected, which is also the state after DeselectAll below.
                if (combo.listView.SelectedRow < 0)
                {
                    return;
                }
                combo.items[combo.items.Keys[(int)combo.listView.SelectedRow]] = !combo.items.Values[(int)combo.listView.SelectedRow];
                if(rowActivated != null)
                {
                    rowActivated((int)combo.listView.SelectedRow);
                }
                // The reload redraws the switch with the new flag. Deselecting lets the same row
                // be clicked again to toggle it back.
                combo.listView.ReloadData();
                combo.listView.DeselectAll(null);
            }
        }
    }
}
