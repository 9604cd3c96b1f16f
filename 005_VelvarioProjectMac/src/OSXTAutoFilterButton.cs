/*
 * Places a small arrow button in a grid column header and, when it is clicked, opens an autofilter
 * popover that lists the values in that column. SetNewPosition creates the button on its first
 * call and colors the arrow by whether the column is filtered. It then moves the button on every
 * call. ButtonActivated collects the tasks or resources that the tree filter's
 * IsItemValidExcepField accepts for this column, and InitAutoFilterPopover hands them to the
 * popover controller, sizes the popover and wires its callbacks. Choices made in the popover flow
 * through ClearAllFiltersClick and Activate. These set the column's selected filter item or tree
 * filter state and end in SwitchToAutoFilter, which reapplies filtering and repaints the grid.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.Autofilter;
using AlveTra.GridControl;
using AlveTra.PseudoInteractions;
using Nevron.Nov.Host.Mac;
using Nevron.Nov.UI;
using AutoFilter = ValdeTra.Mpp.AutoFilter;
using Control = AppKit.NSControl;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
    public class OSXTAutoFilterButton : TAutoFilterButton
    {
        #region Private Variables

        /// <summary>
        /// Created by SetNewPosition on first use; it is null before that and again after Dispose.
        /// </summary>
        private NSButton _button;
        private GridControl _gridControl;

        private MPPFile _file;
        /// <summary>
        /// Copied from the column at construction; fixed columns never get an arrow button.
        /// </summary>
        private bool _fixed;
        /// <summary>
        /// The last popover choice, read by Activate: either a filter menu entry or, after
        /// clearing, the first entry of the column's AllItems.
        /// </summary>
        private Object _selectedItem;
        private int _left, _top;
        private int _width, _height;
        private int _fieldType;
        private ClassType _classType;
        private ScreenTypes _screenType;
        private bool _buttonVisible;
        /// <summary>
        /// Rebuilt on every click with the tasks or resources that the popover lists.
        /// </summary>
        private ArrayList _filterdItems;
        private string _title;

        #endregion

        #region Public Properties

        public NSButton Button
        {
            get { return _button; }
        }

        public override int FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }

        /// <summary>
        /// The flag is stored even before the button exists, but only a button that has been
        /// created is actually hidden or shown.
        /// </summary>
        public override bool ButtonVisible
        {
            get { return _buttonVisible; }
            set
            {
                if (_button != null)
                {
                    _button.Hidden = !value;
                }

                _buttonVisible = value;
            }
        }

        /// <summary>
        /// False for fixed columns and for the assignment indicator, outline level and first custom
        /// text fields, so these never show a filter arrow.
        /// </summary>
        private bool HasAutoFilterButton
        {
            get
            {
                return !_fixed && _fieldType != (int)Fields.AssignIndicatorName && _fieldType != (int)Fields.OutlineLevel &&
                       !(_fieldType == (int)Fields.TaskCustomText1);
            }
        }

        private AutoFilter _autoFilter;
        public AutoFilter AutoFilter
        {
            get { return _autoFilter; }
            set { _autoFilter = value; }
        }

        /// <summary>
        /// Looks up this column's filter by field type; the as cast yields null when that entry is
        /// not a ColumnAutoFilter.
        /// </summary>
        public ColumnAutoFilter ColumnAutoFilter
        {
            get { return _autoFilter.Columns[_fieldType] as ColumnAutoFilter; }
        }

        #endregion

        /// <summary>
        /// Copies the column's field type, class type, title and fixed flag once, and captures the
        /// active view's AutoFilter at construction.
        /// </summary>
        public OSXTAutoFilterButton(GridControl gridControl, TColumn tColumn)
        {
            _autoFilter = Global.app.upperView.View.AutoFilter;

            _gridControl = gridControl;
            _fieldType = tColumn.FieldType;

            _classType = tColumn.ColumnType;
            _screenType = gridControl.ScreenType;

            _title = tColumn.Title;

            _fixed = tColumn.Fixed;

            _file = gridControl.mFile;
        }

        /// <summary>
        /// Called with the header cell's rectangle. Columns without a filter arrow hide it and
        /// return, and their stored position is not updated.
        /// </summary>
        public override void SetNewPosition(int x, int y, int w, int h)
        {
            if (!HasAutoFilterButton)
            {
                ButtonVisible = false;
                return;
            }

            _left = x;
            _top = y;
            _width = w;
            _height = h;

            if (_button == null)
            {
                // First call only: build the button, hook up the click handler and add the button
                // to the native grid.
                _button = new AutoFilterArrowButton();
                _button.Title = "▼";
                _button.Activated += ButtonActivated;

                // The view must have a layer before a layer background color can be assigned.
                _button.WantsLayer = true;

                _button.Layer.BackgroundColor = NSColor.White.CGColor;

                // The arrow is blue when this column has an active autofilter or a tree filter
                // entry. It is black otherwise, including when the column has no entry in Columns.
                if (_autoFilter.Columns.Contains(_fieldType))
                {
                    if (_autoFilter.isActive(_fieldType) || _autoFilter.TreeFilterInstance.IsFilterOn(_fieldType))
                    {
                        var attrString = new NSAttributedString("▼", NSFont.SystemFontOfSize(10), NSColor.Blue);

                        _button.AttributedTitle = attrString;
                    }
                    else
                    {
                        var attrString = new NSAttributedString("▼", NSFont.SystemFontOfSize(10), NSColor.Black);

                        _button.AttributedTitle = attrString;
                    }
                }
                else
                {
                    var attrString = new NSAttributedString("▼", NSFont.SystemFontOfSize(10), NSColor.Black);

                    _button.AttributedTitle = attrString;
                }

                _button.Bordered = false;
                (_gridControl.NativeGrid as NewGridControl).AddSubview(_button);
            }

            // Right-aligns a 15x16 button 17 points in from the cell's right edge, centers it
            // vertically, and measures y from the grid's height downward. Example: x=100, w=80,
            // y=20, h=24 and grid height 500 give the origin (163, 460). (_height - 16) / 2 uses
            // integer division.
            CGRect rect = new CGRect(x + _width - 17,
                _gridControl.Height - y - ((_height - 16) / 2) - 16, 15, 16);

            _button.Frame = rect;
        }

        /// <summary>
        /// Builds the list of candidate items first, because InitAutoFilterPopover reads
        /// _filterdItems. Then shows a popover anchored to the button.
        /// </summary>
        private void ButtonActivated(object sender, EventArgs e)
        {
            _filterdItems = new ArrayList();

            // Grouped views turn GroupActive off; ungrouped views follow the project's
            // show-summary-tasks setting.
            if (!Global.app.upperView.View.HasNoGroup)
            {
                _autoFilter.GroupActive = false;
            }
            else
            {
                _autoFilter.GroupActive = _file.ProjectHeader.ShowSummaryTasks;
            }

            switch (_classType)
            {
                case ClassType.Task:

                    //Fix for CLOUDNEXT-37
                    ArrayList taskList = _gridControl.mView.AllFiltredTasks != null && _gridControl.mView.AllFiltredTasks.Count != 0
                                             ? _gridControl.mView.AllFiltredTasks
                                             : _gridControl.mView.AllTasks;

                    // Uses the view's filtered tasks, or all tasks when that list is null or
                    // empty. The copy lets subproject tasks be appended without adding them to the
                    // view's own list.
                    ArrayList filteredTasks = new ArrayList();
                    foreach (Task task in taskList)
                    {
                        filteredTasks.Add(task);
                    }

                    // Each loaded subproject adds its tasks. The task with UniqueID 0 is first
                    // removed from the subproject's AllTasks list itself.
                    foreach (Task task in taskList)
                    {
                        if (task.IsSubproject && task.IsSubprojectLoaded)
                        {
                            ArrayList subProjTasks = task.SubPrjInfo.subFile.AllTasks;
                            subProjTasks.Remove(subProjTasks.Find(t => ((Task)t).UniqueID == 0));
                            filteredTasks.AddRange(subProjTasks);
                        }
                    }

                    //IsItemValid moved to TreeFilter, because this is a source code common for both MPPS and Cloud
                    foreach (object item in filteredTasks)
                    {
                        object otdtaks = item;
                        // Keeps the items the tree filter accepts for this field. The third
                        // argument is true only when the screen is the project Gantt.
                        if (_file.ActiveViewData.AutoFilter.TreeFilterInstance.IsItemValidExcepField(otdtaks, _fieldType, _screenType == ScreenTypes.ProjectGantt, ClassType.TaskAndAssignment))
                        {
                            _filterdItems.Add(otdtaks);

                            // Climbs the parent chain until it reaches a parent with ID 0 or no
                            // parent, adding each parent not yet listed so that kept tasks keep
                            // their outline path. Contains stops duplicates when siblings share
                            // ancestors.
                            while (((Task)otdtaks).ParentTask != null && ((Task)otdtaks).ParentTask.ID != 0)
                            {
                                if (!_filterdItems.Contains(((Task)otdtaks).ParentTask))
                                {
                                    _filterdItems.Add(((Task)otdtaks).ParentTask);
                                }
                                otdtaks = ((Task)otdtaks).ParentTask;
                            }
                        }
                    }
                    break;

                case ClassType.Resource:

                    //IsItemValid moved to TreeFilter, because this is a source code common for both MPPS and Cloud
                    foreach (object item in _gridControl.mView.AllFiltredResource)
                    {
                        // Resources come only from the view's filtered resource list and get no
                        // subproject or parent handling; this check passes true only on the
                        // resource sheet.
                        if (_file.ActiveViewData.AutoFilter.TreeFilterInstance.IsItemValidExcepField(item, _fieldType, _screenType == ScreenTypes.ResourceSheet, ClassType.TaskAndAssignment))
                        {
                            _filterdItems.Add(item);
                        }
                    }

                    break;
            }

            NSPopover popover = new NSPopover();
            _autofilterPopoverController = new AutoFilterPopoverViewController();
            popover.ContentViewController = _autofilterPopoverController;

            // Closing clears the menu items, closes the popover and returns focus to the grid.
            _autofilterPopoverController.ClosePopover += () =>
            {
                _autofilterPopoverController.MenuBar.Items.Clear();
                _autofilterPopoverController.InvalidateRestorableState();

                popover.Close();
                _gridControl.Focus();
            };

            // Transient popovers close when the user clicks elsewhere. InitAutoFilterPopover must
            // run before ContentSize is read, because it is what sets Size.
            popover.Behavior = NSPopoverBehavior.Transient;
            InitAutoFilterPopover();
            popover.ContentSize = _autofilterPopoverController.Size;
            
            popover.Show(this.Button.Bounds, this.Button, NSRectEdge.MaxYEdge);
        }

        AutoFilterPopoverViewController _autofilterPopoverController;

        /// <summary>
        /// The static TreeViewNodesCreator flags and the controller's class, field and screen types
        /// are set before items are added. Node name lengths are measured only after
        /// AddItemsToOutlineTree.
        /// </summary>
        private void InitAutoFilterPopover()
        {
            TreeViewNodesCreator.IsBlankInTaskName = false;
            TreeViewNodesCreator.ClassType = _classType;

            int maxTitleLength = 0;
            _autofilterPopoverController.ClassType = _classType;
            _autofilterPopoverController.FieldType = _fieldType;
            _autofilterPopoverController.ScreenType = _screenType;
            _autofilterPopoverController.AddItemsToOutlineTree(_filterdItems, _fieldType);

            // Name columns get a clear-all-filters entry; other columns get a clear-filter-from
            // entry that ends with the column title. The five leading spaces count toward the
            // length used for the width.
            if (_fieldType == (Int32)Fields.TaskName || _fieldType == (Int32)Fields.ResourceName)
            {
                var clearAllFilters = "     " + Global.app.Lang.ValueForKey("kAutoFilter_ClearAllFilters");
                _autofilterPopoverController.ClearFiltersText = clearAllFilters;
                maxTitleLength = maxTitleLength < clearAllFilters.Length ? clearAllFilters.Length : maxTitleLength;
            }
            else
            {
                var clearfilterFromColumn = "     " + Global.app.Lang.ValueForKey("kAutoFilter_ClearFilterFrom") +
                                         " " + _title;
                _autofilterPopoverController.ClearFiltersText = clearfilterFromColumn;
                maxTitleLength = maxTitleLength < clearfilterFromColumn.Length ? clearfilterFromColumn.Length : maxTitleLength;
            }

            _autofilterPopoverController.FiltersText = "     " + Global.app.Lang.ValueForKey("kFRMOrganizer_Filters") + " ▶";

            _autofilterPopoverController.OnClearFiltersClicked = ClearAllFiltersClick;
            _autofilterPopoverController.OnOkButtonClicked += () =>
            {
                SwitchToAutoFilter();
            };          

            // The width is estimated from character counts: 7 points per character of the clear
            // text, so 25 characters give 175. Name columns instead use 8 per character of the
            // longest node name when that is longer, else 11 per title character; a longest node
            // of 40 gives 320, and one of 20 with a 25-character title gives 275. The height is
            // fixed at 405.
            _autofilterPopoverController.Size = new CGSize(maxTitleLength*7, 405);
            if (_fieldType == (Int32)Fields.TaskName || _fieldType == (Int32)Fields.ResourceName)
            {
                // 8 - font of tree 
                int maxLength = 0;
                maxLength = GetMaxLengthOfAllNodes(maxLength);

                if (maxLength > maxTitleLength)
                {
                    _autofilterPopoverController.Size = new CGSize(maxLength*8, 405);
                }
                else
                {
                    _autofilterPopoverController.Size = new CGSize(maxTitleLength*11, 405);
                }
            }

            // Filter menu entries come from the column's AllItems. Picking one stores it and calls
            // Activate with the controller, so that a custom filter dialog can close the popover.
            _autofilterPopoverController.AddFiltersMenuItems(ColumnAutoFilter.AllItems);            
            _autofilterPopoverController.OnFiltersMenuItemClicked += obj =>
            {
                _selectedItem = obj;
                Activate(_autofilterPopoverController);
            };

            _autofilterPopoverController.AddOutlineTreeAndButtons();
        }


        /// <summary>
        /// Depth-first pass over every top-level and nested node. It returns the longest Name
        /// length, or the seed value if no name is longer.
        /// </summary>
        private int GetMaxLengthOfAllNodes(int maxLength)
        {
            foreach (TreeNode node in _autofilterPopoverController.DataSource.Nodes)
            {
                if (maxLength < node.Name.Length)
                {
                    maxLength = node.Name.Length;
                }

                maxLength = GetMaxLengthRecursive(maxLength, node);
            }

            return maxLength;
        }

        /// <summary>
        /// Recursive helper over the descendants; a leaf returns maxLength unchanged.
        /// </summary>
        private static int GetMaxLengthRecursive(int maxLength, TreeNode node)
        {
            if (node.ChildNodes.Count > 0)
            {
                foreach (TreeNode subNode in node.ChildNodes)
                {
                    if (maxLength < subNode.Name.Length)
                    {
                        maxLength = subNode.Name.Length;
                    }

                    maxLength = GetMaxLengthRecursive(maxLength, subNode);
                }
            }

            return maxLength;
        }

        /// <summary>
        /// Treats the first AllItems entry as the reset choice. Name columns reset every column's
        /// selection and clear the whole tree filter; other columns drop only this column's tree
        /// filter entry. Activate then applies the reset item.
        /// </summary>
        private void ClearAllFiltersClick()
        {
            _selectedItem = (ColumnAutoFilter.AllItems)[0];
            if (_fieldType == (Int32)Fields.TaskName || _fieldType == (Int32)Fields.ResourceName)
            {
                foreach (ColumnAutoFilter cf in _autoFilter.Columns.Values)
                {
                    // SwitchToAutoFilter runs once per column here and once more through Activate
                    // at the end.
                    cf.SelectedItem = (AutoFilterListItem)((cf.AllItems)[0]);
                    SwitchToAutoFilter();
                }

                switch (_classType)
                {
                    case ClassType.Task:
                        _file.ActiveViewData.AutoFilter.TreeFilterInstance.ClearAllFilters();
                        break;
                    case ClassType.Resource:
                        _file.ActiveViewData.AutoFilter.TreeFilterInstance.ClearAllFilters();
                        break;
                }
            }
            else
            {
                switch (_classType)
                {
                    case ClassType.Task:
                        _file.ActiveViewData.AutoFilter.TreeFilterInstance.RemoveFilter(ColumnAutoFilter.FieldType);
                        break;
                    case ClassType.Resource:
                        _file.ActiveViewData.AutoFilter.TreeFilterInstance.RemoveFilter(ColumnAutoFilter.FieldType);
                        break;
                }
            }

            Activate();
        }

        /// <summary>
        /// An All entry or a value entry becomes the column's selection and refilters. A Custom
        /// entry opens the custom filter dialog, but only when the upper view allows autofiltering.
        /// A null choice or any other type does nothing.
        /// </summary>
        private void Activate(AutoFilterPopoverViewController autoFilterPopoverViewController = null)
        {
            if (_selectedItem != null)
            {
                if (_selectedItem is AutoFilterListItemGenericTag)
                {
                    switch ((_selectedItem as AutoFilterListItemGenericTag).InformationType)
                    {
                        case AutoFilterListItemGenericTag.GenericInformationTypes.All:

                            ColumnAutoFilter.SelectedItem = _selectedItem as AutoFilterListItemGenericTag;
                            SwitchToAutoFilter();
                            break;
                        case AutoFilterListItemGenericTag.GenericInformationTypes.Custom:

                            if (Global.app.upperView.CanAutoFilter)
                            {
                                Dialogs.CustomAutoFilterDialog dlg = new Dialogs.CustomAutoFilterDialog(_file, ColumnAutoFilter,
                                                                                                        _autoFilter);

                                // FillTasks is set and filtering is reapplied only when the dialog
                                // is confirmed.
                                dlg.OnOKWasPressed += () =>
                                {
                                    Global.app.FillTasks = true;
                                    SwitchToAutoFilter();
                                };

                                // Closes the popover before showing the dialog when a controller
                                // was passed; calls from ClearAllFiltersClick pass none.
                                if (autoFilterPopoverViewController != null) autoFilterPopoverViewController.ClosePopover?.Invoke();

                                dlg.BecomeFirstResponder();
                                dlg.showDialog();
                            }

                            break;
                    }
                }
                else if (_selectedItem is AutoFilterListItemValueTag)
                {
                    ColumnAutoFilter.SelectedItem = _selectedItem as AutoFilterListItemValueTag;
                    SwitchToAutoFilter();
                }
            }
        }

        /// <summary>
        /// Reapplies filtering across the application, then repaints the grid.
        /// </summary>
        private void SwitchToAutoFilter()
        {
            Global.app.SwitchToAutoFilter();

            _gridControl.Invalidate(true);
        }

        /// <summary>
        /// Detaches the button and drops it; a later SetNewPosition call creates a new one.
        /// </summary>
        public override void Dispose()
        {
            if (_button != null)
            {
                _button.RemoveFromSuperview();
                _button = null;
            }
        }
    }
}
