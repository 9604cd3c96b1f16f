/*
 * Builds the contents of an auto-filter popover from the stored width and height: a tree of
 * checkable values, OK and Cancel buttons, and a menu bar of filter commands. Callers set Size,
 * ClassType, ScreenType and the menu texts. They then call AddItemsToOutlineTree to create the
 * outline view and its data source, AddOutlineTreeAndButtons to place it, and AddFiltersMenuItems
 * for the menu. OK turns the checked nodes into a filter on the active view's auto filter, or
 * removes that filter when the select-all node is checked. Every command reports back through the
 * Action callbacks and closes the popover through ClosePopover.
 */
using AppKit;
using CoreGraphics;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using Nevron.Nov;
using Nevron.Nov.UI;
using Nevron.Nov.Graphics;
using Foundation;
using AlveTra;
using Nevron.Nov.Mac;
using Nevron.Nov.Dom;

namespace Velvario.ProjectMac
{
    public class AutoFilterPopoverViewController : NSViewController
    {
        int _popoverHeight = 400;
        int _popoverWidth = 400;
        /// <summary>
        /// Holds the tags of checked nodes gathered when OK is clicked, which are handed to
        /// ModifyFilter.
        /// </summary>
        readonly List<object> _checkedObjects = new List<object>();

        /// <summary>
        /// Layout sizes in points; with the default 400 by 400 size they leave 400 - 70 - 30 - 15 =
        /// 285 points of height for the outline view.
        /// </summary>
        const int MenuHeight = 70;
        const int ButtonHeight = 30;
        const int ButtonWidth = 80;
        const int ButtonMargin = 15;

        NSOutlineView _outlineTree;
        public TreeViewDataSource _dataSource;
        NMenuBar _menuBar;
        NSButton okButton;
        NSButton cancelButton;

        public Action ClosePopover;
        public Action OnOkButtonClicked;
        public Action OnClearFiltersClicked;
        public Action<AutoFilterListItem> OnFiltersMenuItemClicked;

        public NMenuBar MenuBar
        {
            get => _menuBar;
        }

        public string ClearFiltersText { get; set; }
        public string FiltersText { get; set; }
        public TreeViewDataSource DataSource
        {
            get => _dataSource;
        }
        public ClassType ClassType { get; set; }
        public int FieldType { get; set; }
        public ScreenTypes ScreenType { get; set; }


        public AutoFilterPopoverViewController() : base() { }

        /// <summary>
        /// The setter also stores the size in the fields that LoadView and the layout methods read,
        /// so it must run before the views are built to affect their layout.
        /// </summary>
        public CGSize Size
        {
            get
            {
                return View.Frame.Size;
            }
            set
            { 
                View.Frame = new CGRect(View.Frame.X, View.Frame.Y, value.Width, value.Height);
                _popoverWidth = (int)value.Width;
                _popoverHeight = (int)value.Height;
            }
        }

        public override void LoadView() 
        {
            View = new NSView(new CGRect(0, 0, _popoverWidth, _popoverHeight));
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        public void AddOutlineTreeAndButtons()
        {
            AddOutlineView();
            AddOkAndCancelButtons();
        }

        /// <summary>
        /// A ClassType other than task or resource leaves the filter unchanged, but the callbacks
        /// still run.
        /// </summary>
        private void OKButtonClicked(object sender, EventArgs e)
        {
            // If user has clicked "All" then clear this filter and update the screen with all tasks
            if (_dataSource.SelectAllNode.State == NodeState.Checked)
            {
                switch (ClassType)
                {
                    case ClassType.ClassTypeTask:
                        Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.RemoveFilter(FieldType);
                        break;
                    case ClassType.ClassTypeResource:
                        Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.RemoveFilter(FieldType);
                        break;
                }
            }
            else
            {
                // If user has not clicked "All", then add the filter and update the screen with the filtered list
                foreach (TreeNode node in _dataSource.Nodes)
                {
                    if (node.State == NodeState.Checked && node.Tag != null)
                        _checkedObjects.Add(node.Tag);
                    PopulateCheckedObjectFromNode(node);
                }
                switch (ClassType)
                {
                    case ClassType.ClassTypeTask:
                        Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.ModifyFilter(FieldType, _checkedObjects);
                        break;
                    case ClassType.ClassTypeResource:
                        Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.ModifyFilter(FieldType, _checkedObjects);
                        break;
                }
            }
            OnOkButtonClicked?.Invoke();
            ClosePopover?.Invoke();
        }

        // This recursive method adds the checked child nodes of this branch
        // until the search through the branch is finished.
        private void PopulateCheckedObjectFromNode(TreeNode parrentNode)
        {
            if (parrentNode == null)
            {
                return;
            }

            foreach (TreeNode childNode in parrentNode.ChildNodes)
            {
                if (childNode.State == NodeState.Checked && childNode.Tag != null)
                {
                    _checkedObjects.Add(childNode.Tag);
                }
                PopulateCheckedObjectFromNode(childNode);
            }
        }
        private void AddOkAndCancelButtons() 
        {
            // The custom view is here to have a background color, which, apparently, is not available without subclassing NSView
            CustomBackgroundNSView viewBox1 = new CustomBackgroundNSView(new CGRect(0, 0, _popoverWidth, 45))
            {
                backgroundColor = NSColor.White,
            };

            View.AddSubview(viewBox1);

            okButton = new NSButton
            {
                Title = "OK",
                BezelStyle = NSBezelStyle.Rounded,
                Frame = new CGRect(_popoverWidth - ButtonWidth - 10, 5, ButtonWidth, ButtonHeight)
            };
            okButton.Activated += OKButtonClicked;
            viewBox1.AddSubview(okButton);

            cancelButton = new NSButton
            {
                Title = "Cancel",
                BezelStyle = NSBezelStyle.Rounded,
                Frame = new CGRect(_popoverWidth - ButtonWidth * 2 - 20, 5, ButtonWidth, ButtonHeight)
            };

            cancelButton.Activated += (object sender, EventArgs e) =>
            {
                ClosePopover?.Invoke();
            };

            viewBox1.AddSubview(cancelButton);
        }

        /// <summary>
        /// Requires AddItemsToOutlineTree to have run first, because _outlineTree is created there;
        /// otherwise the Frame assignment hits a null reference.
        /// </summary>
        void AddOutlineView()
        {
            int topMargin = 45;
            int outlineHeight = _popoverHeight - MenuHeight - ButtonHeight - ButtonMargin;

            _outlineTree.Frame = new CGRect(0, topMargin, _popoverWidth, outlineHeight);
            _outlineTree.IndentationPerLevel = 16;
            _outlineTree.IndentationMarkerFollowsCell = true;
            // Removing the header leaves a single untitled column that shows only the tree.
            _outlineTree.HeaderView = null;
            _outlineTree.AutoresizesSubviews = true;
           
            NSTableColumn column = new NSTableColumn("")
            {
                Editable = false,
                ResizingMask = NSTableColumnResizing.Autoresizing,
                Width = _popoverWidth
            };

            // The only column also becomes the outline column, so the disclosure triangles and
            // indentation appear in it.
            _outlineTree.AddColumn(column);
            _outlineTree.OutlineTableColumn = column;

            NSScrollView scroll = new NSScrollView(new CGRect(0, topMargin, _popoverWidth, outlineHeight))
            {
                HasVerticalScroller = true,
                HasHorizontalScroller = true,
                AutohidesScrollers = false,
                RulersVisible = true,
                DocumentView = _outlineTree
            };
            this.View.AddSubview(scroll);
        }

        /// <summary>
        /// Replaces any previous outline view and data source; the nodes are built from treeItems
        /// with a flag that is true only for the two SOLO team and resource screen types.
        /// </summary>
        public void AddItemsToOutlineTree(ArrayList treeItems, int fieldType)
        {
            _outlineTree = new NSOutlineView();

            _dataSource = new TreeViewDataSource(_outlineTree);
            _dataSource.FieldType = fieldType;
            TreeViewNodesCreator.CreateNodes(treeItems, fieldType, _dataSource, ScreenType == ScreenTypes.ScreenTypeTeamViewSOLO || ScreenType == ScreenTypes.ScreenTypeResourceViewSOLO);

            // OK is disabled whenever the select-all node is fully unchecked; okButton is touched
            // only when a node state changes, by which point the buttons must already exist.
            _dataSource.OnNodeStateChanged += () =>
            {
                okButton.Enabled = _dataSource.SelectAllNode.State != NodeState.UnChecked;
            };

            _outlineTree.DataSource = _dataSource; 
            _outlineTree.Delegate = new TreeViewDelegate(_dataSource); 

            // Expands the rows from Count down to 1 together with their children. Going backwards
            // keeps the rows not yet visited at the same index, because expanding a row only
            // inserts rows below it. Row 0 is not expanded by this loop.
            for (int i = _dataSource.Nodes.Count; i >= 1; i--)
                _outlineTree.ExpandItem(_outlineTree.ItemAtRow(i), true);
        }

        /// <summary>
        /// The menu is hosted along the top 70 points of the view; the first entry clears filters
        /// and the second lists the filter choices from itemsList.
        /// </summary>
        public void AddFiltersMenuItems(ArrayList itemsList)
        {
            _menuBar = new NMenuBar();

            // ClearFilters
            NMenuDropDown clearFilters = new NMenuDropDown(ClearFiltersText)
            {
                PreferredWidth = _popoverWidth - 5,
                Font = new NFont("Arial", 9)
            };
            // Closes the popover before reporting the command.
            clearFilters.Click += delegate (NEventArgs arg)
            {
                ClosePopover?.Invoke();
                OnClearFiltersClicked?.Invoke();
            };
            _menuBar.Items.Add(clearFilters);

            // Filters
            NMenuDropDown filters = new NMenuDropDown(FiltersText)
            {
                AllowDrop = true,
                PreferredWidth = _popoverWidth - 5,
                Font = new NFont("Arial", 9),
                PopupOpenDelay = 50
            };

            foreach (AutoFilterListItem autoFilterItem in itemsList)
            {
                NMenuItem filterItem = new NMenuItem(autoFilterItem.ToString());
                // The entry whose text is exactly "(All)" is left out of the menu.
                if (autoFilterItem.ToString() != "(All)")
                {
                    filterItem.Click += delegate (NEventArgs arg)
                    {
                        ClosePopover?.Invoke();
                        OnFiltersMenuItemClicked?.Invoke(autoFilterItem);
                    };
                    filters.Items.Add(filterItem);
                }
            }

            _menuBar.Items.Add(filters);
            // Submenus open on hover, the vertical orientation stacks the two entries, and hiding
            // the gripper and pendant leaves only the items visible.
            _menuBar.OpenPopupsOnMouseIn = true;
            _menuBar.Orientation = Nevron.Nov.Layout.ENHVOrientation.Vertical;
            _menuBar.Gripper.Visibility = ENVisibility.Hidden;
            _menuBar.Pendant.Visibility = ENVisibility.Hidden;

            NNovWidgetHost widgetHost = new NNovWidgetHost(_menuBar)
            {
                Frame = new CGRect(0, _popoverHeight - MenuHeight, _popoverWidth, MenuHeight)
            };
            View.AddSubview(widgetHost);
        }
    }
}
