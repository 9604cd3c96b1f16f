/*
 * Fills and runs the table inside the floating view list. Initialize(document) builds the row
 * models once: task views, a separator, the other views, a separator, a "more views" entry and a
 * "view bar" toggle, with the active view ticked. The data source and the delegate share that one
 * list, so any later change to it reaches both. When a row is clicked, the delegate switches to
 * that view, opens the more views dialog, or toggles the view bar. The owning controller calls
 * RefreshTableViewData each time the list is opened. That call re-ticks rows from the document's
 * state, with the delegate's selection handling held off while the selection is set in code.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using ValdeTra.src.support;
using System.Linq;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.CustomControls;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.ViewNames
{
    [Register(nameof(ViewNamesPopover))]
    public class ViewNamesPopover : NSView
    {
        MyDocument _document;
        /// <summary>
        /// Index of the active view's row, found during GetCells and selected right after the table
        /// is wired up.
        /// </summary>
        int _selectedRow = 0;
        /// <summary>
        /// The same list object is handed to the data source and the delegate, so changes to
        /// IsChecked made here show up in both.
        /// </summary>
        List<ViewNameCellModel> _cellModels;
        /// <summary>
        /// Raised with a view name when the delegate reports a view change; the owning controller
        /// uses it to update its label.
        /// </summary>
        public Action<string> ViewWasChanged;
        public Action ShouldClosePopover;

        public CustomTableViewWithMouseEvents TableView => tableView;

        [Outlet]
        CustomTableViewWithMouseEvents tableView { get; set; }

        [Outlet]
        NSView tableViewHost { get; set; }

        #region Constructors

        // Called when created from unmanaged code
        public ViewNamesPopover(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ViewNamesPopover(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            //NOOP
        }

        #endregion Constructors

        /// <summary>
        /// Must be called before RefreshTableViewData or TableView is used, because it creates the
        /// row models, the data source and the delegate.
        /// </summary>
        public void Initialize(MyDocument document )
        {
            _document = document;

            //Table View
            InitTableViewCustomDelegates();
        }

        private void InitTableViewCustomDelegates()
        {
            // GetCells reads the document's LeftViewItems and mppFile, so the document has to be
            // set first.
            _cellModels = GetCells();

            //Set the custom data source and delegates
            tableView.DataSource = null;
            // Data source and delegate are cleared before new ones are assigned, so the table
            // never uses an old one together with a new one.
            var dataSource = new TableViewNamesSourceCustom(tableView, _cellModels);
            tableView.DataSource = dataSource;

            tableView.Delegate = null;
            var dataDelegate = new TableViewNamesCustomDelegate(_document, tableView, _cellModels);
            dataDelegate.ViewWasChanged = (viewName) =>
            {
                ViewWasChanged?.Invoke(viewName);
            };
            tableView.Delegate = dataDelegate;
            // The selection is set in code here, and the delegate's selection change handling is
            // turned on at this point.
            tableView.SelectRow(_selectedRow, false);

            this.WantsLayer = true;
            this.Layer.BorderWidth = 0;
            this.Layer.BorderColor = NSColor.Clear.CGColor;
            this.Layer.BackgroundColor = NSColor.Clear.CGColor;

            tableViewHost.WantsLayer = true;
            tableViewHost.Layer.BorderWidth = 0.8f;
            tableViewHost.Layer.BorderColor = NSColor.LightGray.CGColor;
            tableViewHost.Layer.BackgroundColor = NSColor.White.CGColor;
            tableViewHost.Layer.CornerRadius = 5;

            this.tableView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            // A click maps to a row through its point in table coordinates; any point outside the
            // rows gives a negative row, which the range check ignores.
            this.tableView.OnMouseDown += (ev) =>
            {
                var point = tableView.ConvertPointFromView(ev.LocationInWindow, null);
                var row = tableView.GetRow(point);
                var isLastRow = false;
                var isSecondLastRow = false;
                var isAllViewChecked = false;
                if (row >= 0 && row < _cellModels.Count)
                {
                    var viewName = _cellModels[(int)row].Name;
                    if (!string.IsNullOrEmpty(viewName))
                    {
                        // Rows are found by their localised text, so the "view bar" and "more
                        // views" rows are recognised by name rather than by position.
                        isLastRow = viewName.Equals(AppDelegate.lang.ValueForKey("LeftView_View_Bar"));
                        isSecondLastRow = viewName.Equals(AppDelegate.lang.ValueForKey("kView_MoreViews"));
                        // The test depends only on the clicked row's name, not on each model's
                        // name: it is true only when every model, separators included, is ticked
                        // and the clicked row is not the view bar row.
                        isAllViewChecked = _cellModels.All(cellModel => cellModel.IsChecked && !viewName.Equals(AppDelegate.lang.ValueForKey("LeftView_View_Bar")));
                    }

                    //Only if the intended view is not the currently displayed one then allow the view change.
                    if (!isAllViewChecked && !isLastRow && !isSecondLastRow)
                    {
                        (tableView.Delegate as TableViewNamesCustomDelegate)?.SwithToViewOnCellClick((int)row);
                    }
                    else
                    {
                        // For the view bar and "more views" rows, a click only closes the list,
                        // and only when that row is ticked.
                        if (_cellModels[(int)row].IsChecked)
                        {
                            ShouldClosePopover?.Invoke();
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Views whose items are tasks go into calenderCells and all other views go into taskCells,
        /// and the first group is listed first. For example, two task views and one other view give
        /// rows: task, task, line, other, line, more views, view bar.
        /// </summary>
        List<ViewNameCellModel> GetCells()
        {
            var cellModels = new List<ViewNameCellModel>();
            var boundary = 0;
            var calenderCells = new List<ViewNameCellModel>();
            var taskCells = new List<ViewNameCellModel>();
            var line = new ViewNameCellModel() { IsLine = true, Name = string.Empty, DisplayName = string.Empty };
            if (_document.LeftViewItems != null && _document.mppFile != null)
            {
                foreach (var leftViewItem in _document.LeftViewItems)
                {
                    // The "more views" item is skipped here because a fixed "more views" row is
                    // always added near the end.
                    if (leftViewItem.Name.Equals(AppDelegate.lang.ValueForKey("kView_MoreViews")))
                    {
                        continue;
                    }
                    var viewData = _document.mppFile.Views[leftViewItem.Name];
                    var displayCalenderName = AppDelegate.GetCorrectDisplayCalendarName(leftViewItem.Name, _document.mppFile.Lang);
                    var veiwModel = new ViewNameCellModel() { IsChecked = false, DisplayName = displayCalenderName, Name = leftViewItem.Name };
                    if (viewData.ItemsType == ClassType.Task)
                    {
                        calenderCells.Add(veiwModel);
                    }
                    else
                    {
                        taskCells.Add(veiwModel);
                    }
                }
            }
            foreach (var calenderView in calenderCells)
            {
                // In dashboard files, the risk view is left out of the first group; the match is
                // made on its display name.
                if (!(_document.mppFile.IsDashboardFile && calenderView.DisplayName == AppDelegate.lang.ValueForKey("kRiskMngRiskView")))
                {
                    cellModels.Add(calenderView);
                }
            }
            // The same separator model is added twice; it is never ticked or renamed, so sharing
            // one instance has no visible effect.
            cellModels.Add(line);
            foreach (var task in taskCells)
            {
                cellModels.Add(task);
            }
            cellModels.Add(line);
            cellModels.Add(new ViewNameCellModel() { IsChecked = false, DisplayName = _document.mppFile.Lang.ValueForKey("kView_MoreViews"), Name = _document.mppFile.Lang.ValueForKey("kView_MoreViews") });
            // The view bar row must stay last, because RefreshTableViewData ticks the final row to
            // show the view bar state.
            cellModels.Add(new ViewNameCellModel() { IsChecked = _document.IsViewBarDisplayed, DisplayName = _document.mppFile.Lang.ValueForKey("LeftView_View_Bar"), Name = _document.mppFile.Lang.ValueForKey("LeftView_View_Bar") });

            // Any row whose name matches the active view is ticked, and its index becomes
            // _selectedRow; if several rows match, the last one is used.
            foreach (var cell in cellModels)
            {
                if (_document.mppFile.ActiveViewData.Name.Equals(cell.Name))
                {
                    this._selectedRow = boundary;
                    cell.IsChecked = true;
                }
                boundary += 1;
            }

            return cellModels;
        }

        /// <summary>
        /// Clears every tick except the active view's row, so the state set when the list was last
        /// opened does not carry over.
        /// </summary>
        public void RefreshTableViewData()
        {
            var index = 0;
            var checkedIndex = -1;
            foreach (var cellModel in _cellModels)
            {
                if (cellModel.Name.Equals(_document.mppFile.ActiveViewData.Name))
                {
                    checkedIndex = index;
                }
                else
                {
                    cellModel.IsChecked = false;
                }
                index += 1;
            }

            // The loop has just unticked the last row (the view bar row) unless it matched the
            // active view, so it is ticked again here when the bar is shown.
            if (_document.IsViewBarDisplayed)
            {
                _cellModels[_cellModels.Count - 1].IsChecked = true;
            }

            if (checkedIndex != -1)
            {
                _cellModels[checkedIndex].IsChecked = true;
            }

            (tableView.Delegate as TableViewNamesCustomDelegate).ShouldRefreshView = false;
            (tableView.DataSource as TableViewNamesSourceCustom).CellModels = _cellModels;
            // ShouldRefreshView was turned off just before this, so the selection change from
            // reloading and from SelectRow does not switch views; the flag is turned back on once
            // the row is selected.
            tableView.ReloadData();
            if (checkedIndex >= 0)
            {
                tableView.SelectRow(checkedIndex, false);
            }
            (tableView.Delegate as TableViewNamesCustomDelegate).ShouldRefreshView = true;
        }

        void ReleaseDesignerOutlets()
        {
            if (tableView != null)
            {
                tableView.Dispose();
                tableView = null;
            }

            if (tableViewHost != null)
            {
                tableViewHost.Dispose();
                tableViewHost = null;
            }
        }
    }

    public class TableViewNamesSourceCustom : NSTableViewDataSource
    {
        public List<ViewNameCellModel> CellModels { get; set; }

        public TableViewNamesSourceCustom(NSTableView tableView, List<ViewNameCellModel> cellModels)
        {
            CellModels = cellModels;
        }

        /// <summary>
        /// The row count follows the shared model list, so separators and the two fixed rows are
        /// counted too.
        /// </summary>
        public override nint GetRowCount(NSTableView tableView)
        {
            return CellModels.Count;
        }

        /// <summary>
        /// Returns a newly built cell view for the row, not a plain value.
        /// </summary>
        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return ViewNamesControlHelper.CreateCell(CellModels[(int)row]);
        }
    }

    public class TableViewNamesCustomDelegate : NSTableViewDelegate
    {
        List<ViewNameCellModel> _cellModels;
        NSTableView _tableView;
        MyDocument _document;
        public Action<string> ViewWasChanged;
        /// <summary>
        /// When false, SelectionDidChange does nothing, which lets code set the selection without
        /// switching views.
        /// </summary>
        public bool ShouldRefreshView = true;

        public TableViewNamesCustomDelegate(MyDocument document, NSTableView tableView, List<ViewNameCellModel> cellModels) : base()
        {
            _tableView = tableView;
            _cellModels = cellModels;
            _document = document;
            // Setting this in the constructor changes the table's style as soon as the delegate is
            // created.
            _tableView.Style = NSTableViewStyle.FullWidth;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return ViewNamesControlHelper.CreateCell(_cellModels[(int)row]);
        }

        /// <summary>
        /// Separator rows are 5 pt high and all other rows 30 pt, which matches the positions used
        /// in CreateCell.
        /// </summary>
        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            if (_cellModels[(int)row].IsLine)
            {
                return 5;
            }
            return 30;
        }

        [Export("tableViewSelectionDidChange:")]
        public void SelectionDidChange(NSNotification n)
        {
            // SelectedRow is -1 when nothing is selected, and SwithToViewOnCellClick ignores any
            // index outside the list.
            if (ShouldRefreshView)
            {
                int selectedRow = (int)_tableView.SelectedRow;
                SwithToViewOnCellClick(selectedRow);
            }
        }

        public void SwithToViewOnCellClick(int selectedRow)
        {
            // Separator rows and indexes outside the list are ignored, so clicks on them change
            // nothing.
            if (selectedRow >= 0 && selectedRow < _cellModels.Count)
            {
                var cellModel = _cellModels[selectedRow];
                if (cellModel.IsLine)
                {
                    return;
                }

                var viewName = cellModel.Name;
                _document.OnMouseDown(new NSEvent(), new MyNSWindow()); //Clear any reference to previous view bar or change date popup
                // "More views" opens a dialog, then reports the active view's display name in
                // upper case once showDialog returns, so the label reflects whatever view is
                // active after the dialog.
                if (viewName.Equals(AppDelegate.lang.ValueForKey("kView_MoreViews")))
                {
                    new MoreViewsDialog(_document, _document.mppFile, _document.CurrentScreen.viewName).showDialog();
                    viewName = AppDelegate.GetCorrectDisplayCalendarName(_document.mppFile.ActiveViewData.Name, _document.mppFile.Lang);
                    ViewWasChanged?.Invoke(viewName.ToUpper());
                    return;
                }
                else if (viewName.Equals(_document.mppFile.Lang.ValueForKey("LeftView_View_Bar")))
                {
                    // The "view bar" row toggles between showing the bar and showing the vertical
                    // name label, and no view is switched.
                    if (_document.IsViewBarDisplayed)
                    {
                        _document.HideLeftSideViewBarAndDisplayViewNameLabel();
                    }
                    else
                    {
                        _document.HideLeftSideViewNameLabelAndDisplayViewBar();
                    }
                    return;
                }
                // Any other row switches the document to that view, with the popup given as the
                // trigger.
                _document.SwitchToView(viewName, true, Tracking.SwitchViewTrigger.Popup);
            }
        }
    }
}
