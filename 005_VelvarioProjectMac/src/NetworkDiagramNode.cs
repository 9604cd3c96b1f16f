/*
 * Shows one task as a box in a network diagram. CreateView loads the node from its nib and
 * attaches the view-model package and the owning diagram view. Initialize then reads the first
 * subview's frame to size an outline path shaped by summary or milestone status, adds an optional
 * strike-through overlay and fills the labels. DrawRect paints that path in the package colors
 * with separator lines, and draws a thicker outline for the node held in the diagram view's
 * selectedTask. MouseUp sets that selection on a single click and opens the task's info dialog on
 * a double click.
 */
using System;
using System.Drawing;

using Foundation;
using AppKit;
using Velvario.CommonAppLogic;
using CoreGraphics;

namespace Velvario.ProjectMac
{
    [Register("NetworkDiagramNode")]
    public class NetworkDiagramNode : NSView
    {
        public NetworkDiagramView diagramView;
        public NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage package;
        public NetworkDiagramNode Parent;

        /// <summary>
        /// Takes the first top-level nib object that is a NetworkDiagramNode. The package and owner
        /// must be assigned before Initialize because it reads both.
        /// </summary>
        public static NetworkDiagramNode CreateView(NetworkDiagramView owner, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage nodePackage)
        {
            NSArray objects;
            var nib = new NSNib("NetworkDiagramNode", null);
            nib.InstantiateNibWithOwner(owner, out objects);
            NetworkDiagramNode view = null;
            for (var i = 0; i < (int)objects.Count; i++)
            {
                if (objects.GetItem<NSObject>((nuint)i) is NetworkDiagramNode)
                {
                    view = objects.GetItem<NetworkDiagramNode>((nuint)i);
                    break;
                }
            }
            view.package = nodePackage;
            view.diagramView = owner;
            view.Initialize();
            return view;
        }

        public NetworkDiagramNode(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public NetworkDiagramNode(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Outline geometry comes from the first subview: its left offset becomes the side margin
        /// and its height the outline height. The path is built once in Initialize and reused by
        /// every DrawRect.
        /// </summary>
        float nodeMarginWidths;
        float topMargin;
        NSBezierPath path;

        private void Initialize()
        {
            // Example used below: a first subview at x=10 with height 60, in a node 120 wide,
            // gives margin 10 and topMargin 60.
            nodeMarginWidths = (float)Subviews[0].Frame.Left;
            topMargin = (float)Subviews[0].Frame.Height;
            path = new NSBezierPath();

            if (package.task.Summary)
            {
                colexpButton.Hidden = false;
                colexpButton.Image = package.task.Collapsed ? MacUtils.loadImageFromBundle("Images/plus.png") : MacUtils.loadImageFromBundle("Images/minus.png");
                // Toggling marks the document dirty and rebuilds the diagram from a freshly
                // generated package for the task's file, so the new collapse state shows in the
                // layout.
                colexpButton.Activated += (sender, e) => {
                    package.task.Collapsed = !package.task.Collapsed;
                    (NSDocumentController.SharedDocumentController.DocumentForWindow(diagramView.Window) as MyDocument).SetDirty();
                    diagramView.Populate(package.task.ParentFile, diagramView.diagramModel.GenerateViewModelPackage(package.task.ParentFile) as NetworkDiagramViewModelPackage);
                };

                // The summary outline is a slanted four-sided shape: with the example numbers its
                // corners are (0,0), (10,60), (120,60) and (110,0).
                path.MoveTo(new CGPoint(0, 0));
                path.LineTo(new CGPoint(nodeMarginWidths, topMargin));
                path.LineTo(new CGPoint(Frame.Width, topMargin));
                path.LineTo(new CGPoint(Frame.Width - nodeMarginWidths, 0));
            }
            else if (package.task.Milestone)
            {
                // The milestone outline is a six-sided shape pointed at mid-height: (0,30),
                // (10,60), (110,60), (120,30), (110,0), (10,0).
                path.MoveTo(new CGPoint(0, topMargin / 2));
                path.LineTo(new CGPoint(nodeMarginWidths, topMargin));
                path.LineTo(new CGPoint(Frame.Width - nodeMarginWidths, topMargin));
                path.LineTo(new CGPoint(Frame.Width, topMargin / 2));
                path.LineTo(new CGPoint(Frame.Width - nodeMarginWidths, 0));
                path.LineTo(new CGPoint(nodeMarginWidths, 0));
            }
            else
            {
                // Other tasks get a plain rectangle of full width and topMargin height.
                path.MoveTo(new CGPoint(0, 0));
                path.LineTo(new CGPoint(0, topMargin));
                path.LineTo(new CGPoint(Frame.Width, topMargin));
                path.LineTo(new CGPoint(Frame.Width, 0));
            }

            // Closes the last side back to the first point so Fill and Stroke cover a complete
            // outline.
            path.ClosePath();

            if (package.stroked)
            {
                // The overlay matches the first subview's frame, and a double stroke adds the
                // second diagonal to form an X. Color channels stored as 0-255 are scaled to 0-1.
                var stroke = new StrokeThroughView(Subviews[0].Frame);
                if (package.doubleStroked)
                    stroke.xStroke = true;
                stroke.strokeColor = NSColor.FromCalibratedRgba((nfloat)(package.strokeColor.R / 255f), (nfloat)(package.strokeColor.G / 255f), (nfloat)(package.strokeColor.B / 255f), 1);
                AddSubview(stroke);
            }

            // Slots 0 to 2 hold name, start and ID for every task. Slots 3 to 5 are read only for
            // non-milestones, and null entries show as empty text.
            taskName.StringValue = package.textStrings[0] ?? "";
            taskStart.StringValue = package.textStrings[1] ?? "";
            taskId.StringValue = package.textStrings[2] ?? "";

            if (!package.task.Milestone)
            {
                taskFinish.StringValue = package.textStrings[3] ?? "";
                taskDuration.StringValue = package.textStrings[4] ?? "";
                taskPercentOrResources.StringValue = package.textStrings[5] ?? "";
            }
            else
            {
                // For milestones the name label moves down by its own height and grows by half,
                // e.g. y 40 and height 20 become y 20 and height 30. Start and ID are then placed
                // below it at the name's width and centered, and the other three labels are
                // hidden.
                taskName.Frame = new CGRect(0, taskName.Frame.Top - taskName.Frame.Height, taskName.Frame.Width, taskName.Frame.Height + taskName.Frame.Height / 2);
                taskStart.Frame = new CGRect(0, taskName.Frame.Top - taskStart.Frame.Height, taskName.Frame.Width, taskStart.Frame.Height);
                taskId.Frame = new CGRect(0, 0, taskName.Frame.Width, taskStart.Frame.Height);

                taskName.Alignment = NSTextAlignment.Center;
                taskStart.Alignment = NSTextAlignment.Center;
                taskId.Alignment = NSTextAlignment.Center;

                taskFinish.Hidden = true;
                taskDuration.Hidden = true;
                taskPercentOrResources.Hidden = true;
            }

        }

        public override void DrawRect(CGRect dirtyRect)
        {

            var context = NSGraphicsContext.CurrentContext.GraphicsPort;
            // The colors are set on the current graphics context, so path.Fill, path.Stroke and
            // the StrokeLine calls below all use the package colors.
            context.SetStrokeColor(NSColor.FromCalibratedRgba((nfloat)(package.strokeColor.R / 255f), (nfloat)(package.strokeColor.G / 255f), (nfloat)(package.strokeColor.B / 255f), 1).CGColor);
            context.SetFillColor(NSColor.FromCalibratedRgba((nfloat)(package.fillColor.R / 255f), (nfloat)(package.fillColor.G / 255f), (nfloat)(package.fillColor.B / 255f), 1).CGColor);
            path.Fill();
            path.Stroke();

            if (diagramView.selectedTask != null && diagramView.selectedTask.package.task == package.task)
            {
                // For the selected node the outline is stroked again at width 4 with round joins.
                // The defaults are then restored so the next draw of this path is thin again.
                path.LineWidth = 4;
                path.LineJoinStyle = NSLineJoinStyle.Round;
                path.Stroke();
                path.LineWidth = NSBezierPath.DefaultLineWidth;
                path.LineJoinStyle = NSBezierPath.DefaultLineJoinStyle;
            }

            // Separator lines start at the name label's y and step down by the start label's
            // height, shifted right by the side margin; e.g. y 60 and height 20 give lines at 60,
            // 40 and 20.
            var point = (float)taskName.Frame.Top;
            NSBezierPath.StrokeLine(new CGPoint(nodeMarginWidths + taskName.Frame.Left, point), new CGPoint(nodeMarginWidths + taskName.Frame.Right, point));

            point -= (float)taskStart.Frame.Height;
            NSBezierPath.StrokeLine(new CGPoint(nodeMarginWidths + taskName.Frame.Left, point), new CGPoint(nodeMarginWidths + taskName.Frame.Right, point));

            point -= (float)taskStart.Frame.Height;

            // Don't draw the fourth line for milestones.
            if (point > 0)
            {
                NSBezierPath.StrokeLine(new CGPoint(nodeMarginWidths + taskName.Frame.Left, point), new CGPoint(nodeMarginWidths + taskName.Frame.Right, point));
            }
            
            base.DrawRect(dirtyRect);
        }

        public CGPoint connectionPoint
        {
            get
            {
                // Horizontal center of the node and middle of the outline's height, in the
                // superview's coordinates; e.g. frame origin (200,100), width 120 and topMargin 60
                // give (260,130).
                return new CGPoint(Frame.Left + Frame.Width / 2, Frame.Top + (float)(topMargin / 2));
            }
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            if (theEvent.ClickCount == 2)
            {
                MyDocument.CurrentDocument?.ShowInfoDialogForItem(package.task, false);
            }
            else if (theEvent.ClickCount == 1)
            {
                // The previously selected node is redrawn so its thick outline disappears. This
                // node then becomes selected, and the task info button state is refreshed on the
                // document's NetworkDiagramScreen. Click counts above 2 do nothing.
                var task = diagramView.selectedTask;
                if (task != null)
                    task.NeedsDisplay = true;
                diagramView.selectedTask = this;
                NeedsDisplay = true;
                (((NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).embeddedView.Subviews[0] as NetworkDiagramScreen)).refreshTaskInfoButtonState();
            }
        }

        [Outlet]
        NSButton colexpButton { get; set; }

        [Outlet]
        NSTextField taskDuration { get; set; }

        [Outlet]
        NSTextField taskFinish { get; set; }

        [Outlet]
        NSTextField taskId { get; set; }

        [Outlet]
        NSTextField taskName { get; set; }

        [Outlet]
        NSTextField taskPercentOrResources { get; set; }

        [Outlet]
        NSTextField taskStart { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the reference.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (colexpButton != null)
            {
                colexpButton.Dispose();
                colexpButton = null;
            }

            if (taskDuration != null)
            {
                taskDuration.Dispose();
                taskDuration = null;
            }

            if (taskFinish != null)
            {
                taskFinish.Dispose();
                taskFinish = null;
            }

            if (taskId != null)
            {
                taskId.Dispose();
                taskId = null;
            }

            if (taskName != null)
            {
                taskName.Dispose();
                taskName = null;
            }

            if (taskPercentOrResources != null)
            {
                taskPercentOrResources.Dispose();
                taskPercentOrResources = null;
            }

            if (taskStart != null)
            {
                taskStart.Dispose();
                taskStart = null;
            }
        }

        /// <summary>
        /// Overlay that draws a diagonal strike, or an X, across a node's first subview area.
        /// </summary>
        class StrokeThroughView : NSView
        {
            public bool xStroke = false;
            public NSColor strokeColor;

            public StrokeThroughView(CGRect frame) : base(frame)
            { }

            public override void DrawRect(CGRect dirtyRect)
            {
                base.DrawRect(dirtyRect);

                strokeColor.SetStroke();
                
                // The first diagonal runs from the (minX,maxY) corner to (maxX,minY); xStroke adds
                // the opposite diagonal.
                NSBezierPath.StrokeLine(new CGPoint(Bounds.Left, Bounds.Bottom), new CGPoint(Bounds.Right, Bounds.Top));
                if (xStroke)
                    NSBezierPath.StrokeLine(new CGPoint(Bounds.Left, Bounds.Top), new CGPoint(Bounds.Right, Bounds.Bottom));
            }

            public override NSView HitTest(CGPoint aPoint)
            {
                // Returning null means the overlay never takes clicks, so selection and double
                // click still reach the views beneath it.
                return null;
            }
        }
    }
}
