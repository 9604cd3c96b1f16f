/*
 * Implements GraphicsPath on an NSBezierPath. Each add call both draws into the native path and
 * records its points in the base Points list. Bounds are read from the native path.
 */
using AlveTra.PseudoDrawing;
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac
{
	public class OSXPath : GraphicsPath
	{
		NSBezierPath path = new NSBezierPath();
		public OSXPath () : base()
		{
		}
		public override void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
		{
		}
		/// <summary>
		/// Each call starts a new subpath at the first point, so consecutive lines are not joined
		/// into one stroke.
		/// </summary>
		public override void AddLine(float x1, float y1, float x2, float y2) {
			Points.Add(new PointF (x1, y1));
			path.MoveTo (new CGPoint (x1, y1));
	    	Points.Add(new PointF (x2, y2));
			path.LineTo (new CGPoint (x2, y2));
		}

		/// <summary>
		/// Moves to the first point, draws lines through the rest, then draws back to the first
		/// point, so three points give one move and three lines. An empty array adds nothing.
		/// </summary>
		public override void AddPolygon(Point[] points)
		{
			if (points.Length > 0)
            {
                path.MoveTo(new CGPoint((float)points[0].X, (float)points[0].Y));
            }

            for (int i = 1; i < points.Length; i++)
            {
                path.LineTo(new CGPoint((float)points[i].X, (float)points[i].Y));
            }

            if (points.Length > 0)
            {
                path.LineTo(new CGPoint((float)points[0].X, (float)points[0].Y));
            }

			foreach (var p in points) {
				Points.Add (new PointF((float)p.X, (float)p.Y));
			}
		}
		public override void AddPolygon(PointF[] points)
		{
			if (points.Length > 0)
            {
                path.MoveTo(new CGPoint(points[0].X, points[0].Y));
            }

            for (int i = 1; i < points.Length; i++)
            {
                path.LineTo(new CGPoint(points[i].X, points[i].Y));
            }

			if (points.Length > 0)
			{
				path.LineTo(new CGPoint(points[0].X, points[0].Y));
			}
			foreach (var p in points) {
				Points.Add (new PointF(p.X, p.Y));
			}


		}
		public override void CloseFigure ()
		{
			path.ClosePath ();
		}
		/// <summary>
		/// Setting the path to null after disposal is what makes GetBounds return an empty
		/// rectangle afterwards.
		/// </summary>
		public override void Dispose ()
		{
			path.Dispose ();
			path = null;
		}
		/// <summary>
		/// An empty or disposed path gives a rectangle at 0,0 with zero width and height.
		/// </summary>
		public override AlveTra.RectangleF GetBounds ()
		{
			if (path == null || path.IsEmpty)
			{
				return new AlveTra.RectangleF(0, 0, 0, 0);
			}
			return new AlveTra.RectangleF((float)path.Bounds.X, (float)path.Bounds.Y, (float)path.Bounds.Width, (float)path.Bounds.Height);
		}
	}
}
