/*
 * A side panel that lists seven project views as rows of a table, each row built from a "DataCell"
 * template that holds a button with a title and an icon. AwakeFromNib builds the item list, wraps
 * it in a data source that reports the row count, and gives a delegate the items and a callback.
 * The delegate fills each row's button and wires its click to that callback. The callback sets
 * CurrentButton, which clears the old button's highlight and colours the new one.
 */
using AppKit;
using Foundation;
using ObjCRuntime;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

namespace Velvario.ProjectMac
{
    [Register("LeftSideViews")]
    public class LeftSideViews : NSView
    {
        /// <summary>
        /// The delegate receives this delegate object at construction, so assigning a new action
        /// here later does not change what row clicks call.
        /// </summary>
        public Action<NSButton> buttonActivated;

        public LeftSideViews(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LeftSideViews(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        private NSButton _currentButton;
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            var dataSourceList = new List<LeftViewItem>();
            dataSourceList.Add(new LeftViewItem("Calendar", "Images/ViewIcons/Calendar.png"));
            dataSourceList.Add(new LeftViewItem("Gantt Chart", "Images/ViewIcons/GanttChart.png"));
            // The embedded newlines split these titles over two lines in the row button.
            dataSourceList.Add(new LeftViewItem("Network \n Diagram", "Images/ViewIcons/NetworkDiagram.png"));
            dataSourceList.Add(new LeftViewItem("Task Sheet", "Images/ViewIcons/TaskSheet.png"));
            dataSourceList.Add(new LeftViewItem("Task Usage", "Images/ViewIcons/TaskUsage.png"));
            dataSourceList.Add(new LeftViewItem("Resource \n Sheet", "Images/ViewIcons/ResourceSheet.png"));
            dataSourceList.Add(new LeftViewItem("Resource \n Usage", "Images/ViewIcons/ResourceUsage.png"));

            //Data binding
            var dataSource = new LeftViewDataSource();
            dataSource.Items = dataSourceList;

            buttonActivated = (sender) =>
            {
                CurrentButton = sender; 
            };

            var del = new LeftViewDelegate(dataSource, buttonActivated);

            viewList.DataSource = dataSource;
            viewList.Delegate = del;
            // Table selection is not drawn; the current row is shown only through the button
            // background set by CurrentButton.
            viewList.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
        }

        public NSButton CurrentButton 
        { 
            get{
                return _currentButton;
            }
            // The previous button is reset to white before the new one is coloured. Setting the
            // same button again leaves it highlighted, and a null value fails when it is
            // dereferenced.
            set{
                if (_currentButton != null){
                    CurrentButton.Cell.BackgroundColor = NSColor.White;
                }
                _currentButton = value;
                _currentButton.Cell.BackgroundColor = AppDelegate.themeColorLight;
            }
        }

        [Outlet]
        NSTableView viewList { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (viewList != null)
            {
                viewList.Dispose();
                viewList = null;
            }
        }

        public class LeftViewItem
        {
            public LeftViewItem(string title, string imagePath)
            {
                this.Title = title;
                this.ImagePath = imagePath;
            }

            public string Title { get; set; }
            public string ImagePath { get; set; }
        }

        public class LeftViewDataSource : NSTableViewDataSource
        {
            /// <summary>
            /// Starts empty, so the table reports zero rows until AwakeFromNib replaces the list.
            /// </summary>
            public List<LeftViewItem> Items = new List<LeftViewItem>();

            public LeftViewDataSource()
            {

            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return Items.Count();
            }
        }

        public class LeftViewDelegate : NSTableViewDelegate
        {
            private const string CellIdentifier = "DataCell";

            private LeftViewDataSource DataSource;
            private Action<NSButton> buttonActivated;

            public LeftViewDelegate(LeftViewDataSource dataSource, Action<NSButton> buttonActivated)
            {
                this.DataSource = dataSource;
                this.buttonActivated = buttonActivated;
            }

            /// <summary>
            /// The cell template must hold a button with tag 1, or the cast or the title assignment
            /// fails. The row index selects the title and image, and the icon is resized to 40x40.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                NSView view = (NSTableCellView)tableView.MakeView(CellIdentifier, this);

                NSButton field = (NSButton)view.ViewWithTag(1);
                field.Title = DataSource.Items[(int)row].Title;
                field.Image = MacUtils.loadImageFromBundle(DataSource.Items[(int)row].ImagePath);
                field.Image.Size = new CGSize(40, 40);
                field.Bordered = false;
             
                // Each call adds a click handler that forwards the clicked button to the callback,
                // if one was given.
                field.Activated += (object sender, EventArgs e) =>
                {
                    if(buttonActivated != null){
                        buttonActivated((NSButton)sender);    
                    }
                };

                return view;
            }
            public override bool SelectionShouldChange(NSTableView tableView)
            {
                return true;
            }
        }

    }
}
