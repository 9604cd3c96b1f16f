using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using ObjCRuntime;
using static Velvario.CommonAppLogic.NetworkDiagramViewModelPackage;

namespace Velvario.ProjectMac
{
	[Register("NetworkDiagramView")]
	public class NetworkDiagramView : NSView
	{
		public NetworkDiagramView(NativeHandle handle) : base(handle)
		{
		}
		
		public NetworkDiagramView() : base()
		{
		}
		
		public NetworkDiagramNode selectedTask;
		private int lineCurveRadius = 10;
		private int nodeHorizontalSpacing = 72;
		private int nodeVerticalSpacing = 30;
		private int arrowRadius = 10;
		#region Class Vars
		public NetworkDiagramViewModel diagramModel = new NetworkDiagramViewModel(AppDelegate.lang);
		public List<NetworkDiagramNode> taskNodes;
		private Dictionary<NetworkDiagramNodeViewModelPackage, NetworkDiagramNode> packagesToNodes;
		private CGSize sizeBeforeResize;
		private NFloat verticalTranslateFix = 0;
		private Dictionary<Tuple<NetworkDiagramNodeViewModelPackage, NetworkDiagramNodeViewModelPackage>, NSBezierPath> linePaths;
		private HashSet<NetworkDiagramNodeViewModelPackage> nodesWithPredecessors;
		#endregion
		
		
		public void Populate(MPPFile mppFile, NetworkDiagramViewModelPackage package)
		{
			//remove the old subviews
			foreach (var subview in Subviews)
			{
				subview.RemoveFromSuperview();
			}
			linePaths = null;
			nodesWithPredecessors = null;
			verticalTranslateFix = 0;

			//create node views for each node, save them in a dict with the model data
			taskNodes = new List<NetworkDiagramNode>();
			packagesToNodes = new Dictionary<NetworkDiagramNodeViewModelPackage, NetworkDiagramNode>();
			foreach (var node in package.nodes)
			{
				NetworkDiagramNode newNode = NetworkDiagramNode.CreateView(this, node);
				//give it its frame
				newNode.Frame = new CGRect(new CGPoint(node.gridCoordinates.X * (newNode.Frame.Width + nodeHorizontalSpacing) 
												+ nodeHorizontalSpacing,
												(node.gridCoordinates.Y + 1) * (newNode.Frame.Height + nodeVerticalSpacing))
															,newNode.Frame.Size); 
				packagesToNodes[node] = newNode;
				taskNodes.Add(newNode);
			}
			
			//start to convert CGRect to OSX's Flippped Rect
			var rect = VisibleRect();
			// The visible rect is saved with its Y measured from the top, so the scroll position
			// can be restored after the frame height changes below.
			rect.Y = Frame.Height - rect.Bottom;
				
			//Find the frame's size
			var clipViewFrameSize = EnclosingScrollView.Bounds.Size; //the overall visible width and height for the superview, this is to make it fit nicely in the window
			foreach (var node in taskNodes)
			{
				if (clipViewFrameSize.Width < node.Frame.Right)
					clipViewFrameSize.Width = node.Frame.Right;
				if (clipViewFrameSize.Height < node.Frame.Bottom)
					clipViewFrameSize.Height = node.Frame.Bottom;
			}
			// Only the width gets padding; the bottom row already sits a full row step below its
			// grid position.
			clipViewFrameSize.Width += nodeHorizontalSpacing; //add some extra space
			Frame = new CGRect(new CGPoint(0, 0), clipViewFrameSize); //set the frame size
			
			//add subviews and convert to flipped rect
			foreach (var n in taskNodes)
			{
				//flip y cord
				n.Frame = new CGRect(n.Frame.Left, clipViewFrameSize.Height - n.Frame.Top, n.Frame.Width, n.Frame.Height); //make flipped rect
				AddSubview(n); //add view
			}
			
			//fix the flip thing again
			rect.Y = Frame.Height - rect.Bottom;
			ScrollRectToVisible(rect); //move scroll point
			
			
			//BEGIN CREATING LINE PATHS
			linePaths = new Dictionary<Tuple<NetworkDiagramNodeViewModelPackage, NetworkDiagramNodeViewModelPackage>, NSBezierPath>();
			nodesWithPredecessors = new HashSet<NetworkDiagramNodeViewModelPackage>();
			//go through each link, and then create a bezier path with curves using MoveTo, then LineTo, then addArc or something like that
			foreach (var link in package.links)
			{
				// Every link target gets an arrowhead in DrawRect, even when several links end at
				// the same node.
				nodesWithPredecessors.Add(link.Item2);
				
				NSBezierPath path = new NSBezierPath();
				
				//start and up to differentiate potential up or down move
				CGPoint start = packagesToNodes[link.Item2].connectionPoint;
				CGPoint up = packagesToNodes[link.Item1].connectionPoint;
				
				path.MoveTo(up); //begin with the point
				
				// Same row: one straight segment. Otherwise the line jogs right, curves, runs
				// vertically, curves again and runs right into the target.
				if (start.Y == up.Y)
				{
					//this goes straight to second target node
					path.LineTo(start);
				}
					
				else
				{
					//this makes the line first go straight horizontally to the middle point between spacings
					up.X = packagesToNodes[link.Item1].Frame.Right + nodeHorizontalSpacing / 3 - lineCurveRadius;
					path.LineTo(up);
					
					//this creates a curve right here, and then goes straight verticall (either up, or down)
					up.X += lineCurveRadius;
					// The sign sends the curve towards the target row: down (-Y) when the target
					// is lower on screen, up otherwise.
					CGPoint curvePoint = up; curvePoint.Y += lineCurveRadius * ((up.Y > start.Y) ? -1 : 1);
					path.AppendPathWithArc(up, curvePoint, lineCurveRadius);
					
					// The vertical run stops one radius short of the target row, leaving room for
					// the second curve.
					up = curvePoint; up.Y = start.Y - (lineCurveRadius * ((up.Y > start.Y) ? -1 : 1));
					path.LineTo(up);
					up.Y = start.Y; //fix potential accuracy issue
					
					//this creates another curve towards the destination row
					CGPoint endCurvePoint = up; endCurvePoint.X += lineCurveRadius;
					path.AppendPathWithArc(up, endCurvePoint, lineCurveRadius);
					
					//move towards the destination
					up = endCurvePoint;
					up.X = start.X;
					path.LineTo(up);
				}
				
				linePaths[link] = path;
				path.LineWidth = 1.5f;
			}
			
			NeedsDisplay = true; //redraw the image
		}
		
		public override void ViewWillStartLiveResize()
		{
			base.ViewWillStartLiveResize();
			sizeBeforeResize = Bounds.Size;
		}
		
		public override void ViewDidEndLiveResize()
		{
			base.ViewDidEndLiveResize();
			// The height change from each resize is added up, so the link lines stay aligned with
			// subviews that keep their place from the top.
			verticalTranslateFix += Bounds.Height - sizeBeforeResize.Height;
		}
		
		public override void DrawRect(CGRect dirtyRect)
		{
			
			var translateTransform = new NSAffineTransform();
			translateTransform.Translate(0, verticalTranslateFix);
			if (InLiveResize)
			{
				// During a live resize the change so far is applied too, since it is only added to
				// verticalTranslateFix when the resize ends.
				translateTransform.Translate(0, Bounds.Height - sizeBeforeResize.Height);
			}
			translateTransform.Concat();
			//this keeps track of the nodes touched by the critical path
			var nodesUsedInCriticalPath = new HashSet<NetworkDiagramNodeViewModelPackage>();
			if (linePaths != null)
			{
				foreach (var bezierPath in linePaths) //linePaths is a Dict<NodeToNode, NSBezierPath>
				{
					NSColor.Black.SetStroke();
					// A link is red only when both ends are critical; its target is recorded so
					// that node's arrowhead is also red. Critical is cast straight to bool, so it
					// must not be null.
					if ((bool)bezierPath.Key.Item1.task.Critical && (bool)bezierPath.Key.Item2.task.Critical)
					{
						NSColor.Red.SetStroke();
						nodesUsedInCriticalPath.Add(bezierPath.Key.Item2);
					}
					bezierPath.Value.Stroke();
				}
			}

			// The translation is undone before arrowheads are drawn, so they use the untranslated
			// node positions.
			translateTransform.Invert();
			translateTransform.Concat();

	// draw ararows
			if (nodesWithPredecessors != null)
			{
				//Draw arrpw heads
				foreach (var node in nodesWithPredecessors)
				{
					var currentCP = packagesToNodes[node].connectionPoint;
					currentCP.X = packagesToNodes[node].Frame.X;
					if ((bool)node.task.Summary)
					{
						// Summary nodes move the arrow tip right by half of the first subview's
						// left inset; this assumes the node has at least one subview.
						currentCP.X += packagesToNodes[node].Subviews[0].Frame.Left / 2;
					}
					NSColor.Black.SetFill();
					if (nodesUsedInCriticalPath.Contains(node))
						NSColor.Red.SetFill();
					var path = new NSBezierPath();
					path.MoveTo(currentCP);
					currentCP.X -= arrowRadius;
					// The tip is at the node's left edge; the base sits arrowRadius to the left
					// and spans arrowRadius in height (5 up and 5 down).
					currentCP.Y -= arrowRadius / 2;
					path.LineTo(currentCP);
					currentCP.Y += arrowRadius;
					path.LineTo(currentCP);
					path.ClosePath();
					path.Fill(); //we have to use a different draw method here
				}
			}
			
			//initial drawing machine
			base.DrawRect(dirtyRect);

		
		}
		
	}
}
